/*
 * Dialog whose repair command starts the installed launcher application and then closes with a
 * true result. The window is its own DataContext, so the XAML binds to AppTitle and
 * RepairNowCommand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Ellemex.License;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using TalriZa.NLogger;
using TalriZa.Theme.CustomControl;

namespace TalriZa.Dialog
{
    /// <summary>
    /// Interaction logic for NeedRepairDialog.xaml
    /// </summary>
    public partial class NeedRepairDialog : NormalWindow
    {
        public string AppTitle { get; private set; }

        public ICommand RepairNowCommand { get; set; }

        public NeedRepairDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            AppTitle = "Ellemex TalriZa";
            RepairNowCommand = new DelegateCommand(OnRepairNow);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnRepairNow()
        {
            try
            {
                EllemexApplicationId launcherAppId = EllemexLicenseManager.Instance.EllemexLauncherAppId;
                // The launcher starts only when it is reported installed and its path is non-empty
                // and exists on disk; otherwise nothing is launched and no message is shown.
                if (EllemexHelper.IsApplicationInstalled(launcherAppId))
                {
                    string launcherPath = EllemexHelper.GetEllemexApplicationPath(launcherAppId);
                    if (!string.IsNullOrEmpty(launcherPath) && File.Exists(launcherPath))
                    {
                        Process.Start(launcherPath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }

            // Reached whether the launch succeeded, was skipped or threw, so a true DialogResult
            // does not mean the launcher ran; setting it requires the window to have been shown
            // with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }
    }
}
