using System.Windows;
using NBEngineLib;
using UIControls;
using TalriZa.Common;
using TalriZa.Restore.Models;
using TalriZa.Wizard;

namespace TalriZa.FilesExplorer
{
    /// <summary>
    /// Asks for the password of an encrypted backup before it is searched. OK sets the password on
    /// JobData and closes with true only when the engine accepts it; the wizard's job data and the
    /// backup's entry, when given, get the accepted password as well.
    /// </summary>
    public partial class WindowPasswordForSearchInBackup : PopupWindow
    {
        public WindowPasswordForSearchInBackup()
        {
            ShowInTaskbar = false;
            InitializeComponent();
            Title = App.AppTitle;
        }

        /// <summary>
        /// The opened backup whose password is checked.
        /// </summary>
        public IJobData JobData { get; set; }

        public string PasswordHint
        {
            get { return textBlockHint.Text; }
            set { textBlockHint.Text = value; }
        }

        public IWizardHost WizardHost { get; set; }

        public BackupInfo BackupInfo { get; set; }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            string password = passwordBox.Password;
            bool isValid = false;
            if (JobData != null && !string.IsNullOrEmpty(password))
            {
                JobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPT_PASSWORD, password);
                isValid = (bool)JobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION_PASSWORD_VALID);
            }
            if (!isValid)
            {
                string invalidPassword = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD);
                if (!string.IsNullOrEmpty(invalidPassword))
                {
                    CustomMessageBox.Show(invalidPassword, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                return;
            }
            if (WizardHost != null && WizardHost.Data != null)
            {
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPT_PASSWORD, password);
            }
            if (BackupInfo != null)
            {
                BackupInfo.BackupPassword = password;
            }
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
