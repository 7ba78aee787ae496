using System.Collections.ObjectModel;
using System.Windows;
using TalriZa.Common;

namespace TalriZa.GlobalOptions.Models
{
    /// <summary>
    /// The values of the remote host settings window, as its view model shows and edits them.
    /// </summary>
    public class WindowRemoteHostSettingsData
    {
        public WindowRemoteHostSettingsData()
        {
            NbServerTypeList = new Collection<NBServerTypeComboboxItem>();
            IndexOfTransferMode = -1;
            SelectedIndexOfServerType = -1;
            TextBoxUserName = TextBoxHostName = TextBoxFolderOnFtpServer = TextBoxHostAddress = string.Empty;
            TextBoxPortNumber = TextBoxReconnectAttempts = TextBoxRetryDelay = string.Empty;
            IsTextBoxUserNameEnabled = IsPasswordBoxPasswordEnabled = true;
        }

        public Collection<NBServerTypeComboboxItem> NbServerTypeList { get; private set; }

        public string TextBoxUserName { get; set; }
        public string TextBoxHostName { get; set; }
        public string TextBoxFolderOnFtpServer { get; set; }
        public string TextBoxHostAddress { get; set; }
        public string TextBoxPortNumber { get; set; }
        public string TextBoxReconnectAttempts { get; set; }
        public string TextBoxRetryDelay { get; set; }

        public bool IsTextBoxHostNameReadOnly { get; set; }
        public bool IsAnonymousChecked { get; set; }
        public bool IsTextBoxUserNameEnabled { get; set; }
        public bool IsPasswordBoxPasswordEnabled { get; set; }
        public bool IsButtonBrowseFtpEnabled { get; set; }
        public bool IsButtonSaveEnaled { get; set; }
        public bool IsTextBoxHostNameFocused { get; set; }

        /// <summary>
        /// 0 active, 1 passive, -1 neither chosen.
        /// </summary>
        public int IndexOfTransferMode { get; set; }

        public int SelectedIndexOfServerType { get; set; }

        public Visibility TransferModeVisibility { get; set; }
    }
}
