namespace TalriZa.AutoBackup
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using NBEngineLib;
    using TalriZa.Common;
    using TalriZa.Wizard;

    /// <summary>
    /// Interaction logic for PageOnlineBackupLoginAccount.xaml: signs in to an existing online
    /// backup account (then the status page follows) or goes on to create one.
    /// </summary>
    public partial class PageOnlineBackupLoginAccount : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private bool bIsVisited;
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private WizardButtonInfo backButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK),
        };
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT),
        };

        public PageOnlineBackupLoginAccount()
        {
            InitializeComponent();
            buttons.Add(WizardButtonType.Back, backButton);
            buttons.Add(WizardButtonType.Next, nextButton);
            textBlockCreateOrSelect.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_CREATE_OR_SELECT);
            radioButtonExistingAccount.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_LOGIN);
            radioButtonNewAccount.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_CREATE_NEW_ACCOUNT);
            passwordBoxPassword.WaterMarkText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PASSWORD);
            IsVisited = false;
            IsDataLoaded = false;
        }

        #region IWizardPage Members

        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.OnlineBackup_LoginOnlineAccount; }
        }

        public bool SetFocus { get; set; }

        public string StepOverview
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ELLEMEX_ONLINE_BACKUP); }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_CREATE_OR_SELECT); }
        }

        /// <summary>
        /// A new account is created on the next page; a signed-in account goes to the status.
        /// </summary>
        public WizardPage NextPageID
        {
            get
            {
                return radioButtonNewAccount.IsChecked == true ? WizardPage.OnlineBackup_CreateOnlineAccount : WizardPage.OnlineBackup_Status;
            }
        }

        public IWizardHost WizardHost { get; set; }

        public bool IsVisited
        {
            get { return bIsVisited; }
            set
            {
                bIsVisited = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        public bool IsDataLoaded { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fills in the account the online service knows from an earlier sign-in.
        /// </summary>
        public bool LoadData()
        {
            if (!IsDataLoaded)
            {
                if (WizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_READ_ONLINE_ACCOUNT_INFO))
                {
                    textBoxSubscriptionId.Text = WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string ?? string.Empty;
                    passwordBoxPassword.Password = WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD) as string ?? string.Empty;
                    checkBoxRememberPassword.IsChecked = passwordBoxPassword.Password.Length > 0;
                }
                IsDataLoaded = true;
            }
            IsVisited = true;
            return true;
        }

        /// <summary>
        /// Signing in with an existing account must succeed at the online service.
        /// </summary>
        public bool ValidateData()
        {
            if (radioButtonNewAccount.IsChecked == true)
            {
                return true;
            }

            IOnlineService onlineService = WizardHost.OnlineService;
            if (!OnlineAutoBackupUtility.VerifyUserAccount(ref onlineService, textBoxSubscriptionId.Text, passwordBoxPassword.Password))
            {
                return false;
            }

            NB_ONLINE_PASSWORD_OPTIONS passwordOption = checkBoxRememberPassword.IsChecked == true ? NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_REMEMBER : NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_DONT_REMEMBER;
            WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_REMEMBER_PASSWORD, passwordOption);
            return true;
        }

        /// <summary>
        /// The signed-in account becomes the target of the online job.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            if (radioButtonNewAccount.IsChecked == true)
            {
                return true;
            }

            IJobData jobData = WizardHost.Data;
            return OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData, textBoxSubscriptionId.Text.Trim(), passwordBoxPassword.Password.Trim());
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// The page holds no engine object between calls.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Event handlers

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            textBoxSubscriptionId.Focus();
        }

        private void radioButtonAccount_Checked(object sender, RoutedEventArgs e)
        {
            // The radio buttons are checked while the page is built, before stackPanelLogin exists.
            if (stackPanelLogin != null)
            {
                stackPanelLogin.IsEnabled = radioButtonExistingAccount.IsChecked == true;
            }
        }

        #endregion
    }
}
