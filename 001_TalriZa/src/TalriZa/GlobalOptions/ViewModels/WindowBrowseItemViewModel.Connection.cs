using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using NBEngineLib;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// The connection to the remote host: made when the window has loaded, closed when it closes.
    /// </summary>
    public partial class WindowBrowseItemViewModel
    {
        /// <summary>
        /// The engine's remote host, the COM class NBRemoteHost.
        /// </summary>
        private static readonly Guid NBRemoteHostClassId = new Guid("86780CDE-AE10-48C2-AA18-008A8593819D");

        /// <summary>
        /// Called by the window once it has loaded, with NBProfile, IsFolderView and
        /// IsShowFTPServersComboBox set. The host's reports reach UpdateStatus, AddLogMsg and
        /// nbRemoteHost_ShowDialog; the profile's folder and host name are kept so that Cancel can
        /// put them back, and the connection is opened.
        /// </summary>
        public void Loaded()
        {
            try
            {
                if (NBRemoteHost == null)
                {
                    NBRemoteHost = (NBRemoteHost)Activator.CreateInstance(Type.GetTypeFromCLSID(NBRemoteHostClassId));
                    NBRemoteHost.UpdateStatus += UpdateStatus;
                    NBRemoteHost.AddLogMsg += AddLogMsg;
                    NBRemoteHost.ShowDialog += nbRemoteHost_ShowDialog;
                }

                LoadLogIcons();
                FtpLogVisibility = Visibility.Collapsed;

                if (IsShowFTPServersComboBox)
                {
                    LoadFTPServersProfiles();
                }

                if (NBProfile != null)
                {
                    _olditemPath = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                    _oldhostName = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                    SetbackEndData();
                }
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// Ends the connection to the host; a host that is gone already is no error.
        /// </summary>
        private void CloseConnection()
        {
            try
            {
                if (NBRemoteHost != null)
                {
                    NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_CLOSE_CONNECTION);
                }
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// One icon for each LOG_ICON_TYPE value, in the enum's order, for the host's log lines.
        /// </summary>
        private void LoadLogIcons()
        {
            if (_logIconsColl.Count > 0)
            {
                return;
            }

            System.Drawing.Icon[] icons =
            {
                System.Drawing.SystemIcons.Information,
                System.Drawing.SystemIcons.Error,
                System.Drawing.SystemIcons.Warning,
                System.Drawing.SystemIcons.Question,
                System.Drawing.SystemIcons.Application,
                System.Drawing.SystemIcons.Application,
                System.Drawing.SystemIcons.Application
            };
            foreach (System.Drawing.Icon icon in icons)
            {
                _logIconsColl.Add(Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
            }
        }
    }
}
