/*
 * Gives the remote options page a command that opens the Windows Internet Options control panel
 * applet (inetcpl.cpl) through rundll32, with every path taken from the system directory. Launch
 * failures are logged and do not propagate. The page keeps no settings of its own, so LoadData and
 * SaveData report success without doing anything and Dispose has nothing to release.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using System.Windows;
using static TalriZa.NLogger.LogHelper;
using static TalriZa.Helper;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// Page Remote View Model
    /// </summary>
    public class PageRemoteNewViewModel : GlobalOptionViewModelBase, IDisposable
    {
        #region Properties
        /// <summary>
        /// Gets or sets change proxy setting command.
        /// </summary>
        public ICommand ChangeProxySettingCommand { get; private set; }
        #endregion

        #region Constructors

        public PageRemoteNewViewModel()
        {
            InitCommand();
        }
        #endregion

        #region Private Methods

        private void InitCommand()
        {
            // Whether the command can run is decided by CanExcute on the base class, and the
            // execute handler ignores the parameter the binding passes.
            this.ChangeProxySettingCommand = new DelegateCommand<object>(this.OnChangeProxySetting, this.CanExcute);
        }

        private void OnChangeProxySetting(object parameter)
        {
            string explorerFolder = Environment.SystemDirectory;
            // All three paths are rooted in Environment.SystemDirectory, so no PATH lookup decides
            // which rundll32 or applet is used.
            string rundll32path = Alphaleonis.Win32.Filesystem.Path.Combine(explorerFolder, @"rundll32.exe");
            string shell32Path = Alphaleonis.Win32.Filesystem.Path.Combine(explorerFolder, "shell32.dll");
            string inetCplPath = Alphaleonis.Win32.Filesystem.Path.Combine(explorerFolder, @"inetcpl.cpl");

            // Placeholder {0} is never referenced, so the argument starts with the shell32 path.
            // With a system directory of C:\Windows\System32 it reads
            // C:\Windows\System32\shell32.dll,Control_RunDLL C:\Windows\System32\inetcpl.cpl,,4,
            // and rundll32path is passed separately as the executable.
            string argument = String.Format(@"{1},Control_RunDLL {2},,4", rundll32path, shell32Path, inetCplPath);

            try
            {
                Process.Start(rundll32path, argument);
            }
            catch (Exception ex)
            {
                // The error is only logged, so a failed launch never reaches the UI as an
                // exception.
                UILogger.Error("OnChangeProxySetting Failed", ex);
            }
        }


        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
        }
        #endregion

        #region Overrided Methods

        /// <summary>
        /// Nothing is read, and the method returns true unconditionally.
        /// </summary>
        public override bool LoadData()
        {
            return true;
        }

        public override bool SaveData()
        {
            return true;
        }
        #endregion
    }
}
