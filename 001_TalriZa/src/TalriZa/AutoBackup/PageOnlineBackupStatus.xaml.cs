namespace TalriZa.AutoBackup
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using Ellemex.Framework.Wpf;
    using NBBridgeLib;
    using NBEngineLib;
    using TalriZa.Common;
    using TalriZa.Wizard;

    /// <summary>
    /// Interaction logic for PageOnlineBackupStatus.xaml: the state of the online auto backup and
    /// its account. Finish saves the job, sets up its task and runs it; the page's buttons lead to
    /// the folders, the subscription settings and the deletion of online content.
    /// </summary>
    public partial class PageOnlineBackupStatus : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The engine's default filters of an online backup, read once per process before the
        /// saved job is loaded (PageWizardHost); a job without filters of its own gets them.
        /// </summary>
        public static IBackupFilters FullBackupFilters { get; set; }

        private bool bIsVisited;
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private WizardButtonInfo turnOffButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF),
        };
        private WizardButtonInfo finishButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_NOW),
        };

        public PageOnlineBackupStatus()
        {
            InitializeComponent();
            buttons.Add(WizardButtonType.Turnoff, turnOffButton);
            buttons.Add(WizardButtonType.Finish, finishButton);
            buttonChangeSource.Content = UtilityFunctions.LoadString("IDS_EDIT");
            buttonSubscriptionSettings.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_SUBSCRIPTION_SETTINGS);
            buttonDeleteContent.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NSS_DELETE_CONTENT);
            IsVisited = false;
            IsDataLoaded = false;
        }

        #region IWizardPage Members

        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.OnlineBackup_Status; }
        }

        public bool SetFocus { get; set; }

        public string StepOverview
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ELLEMEX_ONLINE_BACKUP); }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_AUTOBACKUP); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.WizardPageNone; }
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
        /// Reads the account from the online service, makes it the job's target (also after an
        /// account was just created) and shows its state.
        /// </summary>
        public bool LoadData()
        {
            string subscriptionId = string.Empty;
            try
            {
                IOnlineService onlineService = WizardHost.OnlineService;
                onlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_READ_ONLINE_ACCOUNT_INFO);
                subscriptionId = onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string ?? string.Empty;
                string password = onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD) as string ?? string.Empty;
                if (subscriptionId.Length > 0 && password.Length > 0)
                {
                    IJobData jobData = WizardHost.Data;
                    OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData, subscriptionId, password);
                }

                textBlockSubscriptionId.Text = subscriptionId;
                AccountState accountState = (AccountState)Convert.ToInt32(onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE));
                textBlockAccountState.Text = OnlineAutoBackupUtility.GetAcountStateString(accountState);
                textBlockAccountStateMessage.Text = onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE_MESSAGE) as string;
                long usedSpace = Convert.ToInt64(onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_STORAGE_USED_SPACE));
                long capacity = Convert.ToInt64(onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_STORAGE_CAPACITY));
                textBlockUsedSpace.Text = UtilityFunctions.GetStringForSizeInHighestUnit(usedSpace) + " / " + UtilityFunctions.GetStringForSizeInHighestUnit(capacity);
            }
            catch (COMException)
            {
            }

            string lastBackup = string.Empty;
            string infoFile = Path.Combine(WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string, VersionControl.OnlineAutoBackupInfoFile);
            OnlineAutoBackupUtility.VerifyBackupUserID(infoFile, subscriptionId, ref lastBackup);
            textBlockLastBackup.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_LAST_BACKUP) + " " + lastBackup;

            listBoxSourcePaths.Items.Clear();
            INBCollection paths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as INBCollection;
            if (paths != null)
            {
                for (ulong i = 0; i < paths.GetCount(); i++)
                {
                    listBoxSourcePaths.Items.Add(paths.At(i) as string);
                }
                UtilityFunctions.DisposeCOMObject(paths);
            }

            PageWizardHost host = WizardHost as PageWizardHost;
            if (host != null)
            {
                host.EnableOnlineButtons(true, true, true);
            }

            IsDataLoaded = true;
            IsVisited = true;
            return true;
        }

        /// <summary>
        /// The job cannot change while one of the online jobs runs.
        /// </summary>
        public bool ValidateData()
        {
            RunningProcess process = RunningProcess.None;
            string jobName = string.Empty;
            string message = string.Empty;
            if (OnlineAutoBackupUtility.IsAutobackupProcessRunning(ref process, ref jobName, ref message))
            {
                CustomMessageBox.Show(message, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the job and creates, or enables and updates, its task; with isExecute the task is
        /// also run now.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            return SetJobStatus(isExecute);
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

        /// <summary>
        /// Writes the job with its folders and filters to the online job file; a job without
        /// filters of its own backs up with the default ones.
        /// </summary>
        public void SaveSourceInfo()
        {
            object filters = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS);
            if (filters == null && FullBackupFilters != null)
            {
                WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS, FullBackupFilters);
            }
            WizardHost.Data.Save(READ_DATA_TYPES.RD_READ_CONFIG, JobFilePath);
        }

        private string JobFilePath
        {
            get
            {
                string jobFolder = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                return Path.Combine(jobFolder, VersionControl.OnlineAutobackupJobFileName);
            }
        }

        private bool SetJobStatus(bool runNow)
        {
            INBTaskScheduler taskScheduler = WizardHost.TaskScheduler;
            if (taskScheduler == null)
            {
                return false;
            }

            bool result = true;
            try
            {
                string jobFilePath = JobFilePath;
                string jobName = VersionControl.OnlineAutobackupJobFileName;
                taskScheduler.SetAppParams(jobFilePath);
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                if (!taskScheduler.IsTaskExist(jobName))
                {
                    // A new task runs as the user who set it up.
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERDOMAIN, Environment.UserDomainName);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERNAME, Environment.UserName);
                    SaveSourceInfo();
                    result = taskScheduler.CreateNewTask(jobFilePath, string.Empty);
                }
                else
                {
                    SaveSourceInfo();
                    taskScheduler.EnableTask(jobFilePath, true);
                    taskScheduler.UpdateTask(jobFilePath, string.Empty);
                }

                if (result && runNow && !taskScheduler.RunTask(jobName))
                {
                    MessageBox.Show(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER), EllemexApplication.Current.Name);
                }
            }
            catch (COMException)
            {
                result = false;
            }
            return result;
        }

        #region Event handlers

        /// <summary>
        /// The delete and restore pages switch the wizard to their job, also when the user comes
        /// back here with Back; on this page Finish runs the backup.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            WizardHost.AutoBackupType = AutoBackupType.OnlineBackup;
            buttonChangeSource.Focus();
        }

        private void buttonChangeSource_Click(object sender, RoutedEventArgs e)
        {
            PageWizardHost host = WizardHost as PageWizardHost;
            if (host != null)
            {
                host.ReloadOnlineBackupPage();
            }
        }

        private void buttonSubscriptionSettings_Click(object sender, RoutedEventArgs e)
        {
            PageWizardHost host = WizardHost as PageWizardHost;
            if (host != null)
            {
                host.ActivateOnlineSubscriptionSettings();
            }
        }

        private void buttonDeleteContent_Click(object sender, RoutedEventArgs e)
        {
            PageWizardHost host = WizardHost as PageWizardHost;
            if (host != null)
            {
                host.ActivateOnlineDeleteBackup();
            }
        }

        #endregion
    }
}
