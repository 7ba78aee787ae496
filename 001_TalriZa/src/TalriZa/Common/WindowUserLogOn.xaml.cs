using System;
using System.Windows;
using NBEngineLib;

namespace TalriZa.Common
{
    /// <summary>
    /// Asks for the Windows account a scheduled job runs under: the expert options pass it to the
    /// task scheduler (the domain and user name as the task's account, the password when the task
    /// is created). The account is typed as "domain\user"; without a domain the computer's domain
    /// is taken.
    /// </summary>
    public partial class WindowUserLogOn : CustomToolWindow
    {
        public WindowUserLogOn()
        {
            InitializeComponent();
            AccountDomainName = Environment.UserDomainName;
            AccountUserName = Environment.UserName;
            AccountPassword = string.Empty;
        }

        /// <summary>
        /// Set by the expert options for a job that runs silently, outside the user's session.
        /// </summary>
        public bool IsSilentJob { get; set; }

        public string AccountDomainName { get; private set; }

        public string AccountUserName { get; private set; }

        public string AccountPassword { get; private set; }

        private void windowUserLogOn_Loaded(object sender, RoutedEventArgs e)
        {
            Title = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_LOGON);
            textBlockUserName.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AUTHORIZATION_USERNAME);
            textBlockPassword.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PASSWORD);
            buttonOK.Content = UtilityFunctions.LoadString("IDS_OK");
            buttonCancel.Content = UtilityFunctions.LoadString("IDS_CANCEL");
            textBoxUserName.Text = AccountDomainName + "\\" + AccountUserName;
            passwordBoxPassword.Focus();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            string account = textBoxUserName.Text.Trim();
            if (account.Length == 0)
            {
                textBoxUserName.Focus();
                return;
            }

            int separator = account.IndexOf('\\');
            if (separator >= 0)
            {
                AccountDomainName = account.Substring(0, separator);
                AccountUserName = account.Substring(separator + 1);
            }
            else
            {
                AccountDomainName = Environment.UserDomainName;
                AccountUserName = account;
            }
            AccountPassword = passwordBoxPassword.Password;
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
