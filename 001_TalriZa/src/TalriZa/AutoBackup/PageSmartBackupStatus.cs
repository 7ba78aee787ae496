/*
 * Shows the local auto-backup job's state and target drive on a wizard page, and lets the user
 * run, abort or turn off the job, or move to the target and settings pages. Job state comes from
 * two places: the engine's SetJobStatus notices, received while the page is loaded, and a
 * two-second DispatcherTimer that polls the task scheduler while the job runs. Both set Status,
 * whose setter starts or stops that polling, and both call UpdateGUIStatus to redraw the page.
 * When the Application property "TaskRun" is set, a static one-second countdown runs the job after
 * 120 ticks. It can outlive the page instance. Every run goes through DisposeTimerAndRunTask,
 * which first checks the target drive and may ask the user for another one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.Wizard;
using Ellemex.Framework.Wpf;
using System.ComponentModel;
using NBEngineLib;
using System.IO;
using System.Timers;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using NBBridgeLib;
using System.Text;
using System.Windows.Automation;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// Interaction logic for PageSmartBackupStatus.xaml
    /// </summary>
    public partial class PageSmartBackupStatus : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Seconds left on the countdown. It is static because the countdown timer is static, so it
        /// is shared by every instance of the page. DisposeCountDownTimer puts it back to
        /// nSecondsMax whenever a timer existed, and SetCountDownText lowers it by one on each
        /// tick.
        /// </summary>
        private static volatile int nSeconds = nSecondsMax;
        private const int nSecondsMax =  120;
        /// <summary>
        /// Static so that a countdown started on an earlier visit keeps ticking after the page
        /// unloads. Loaded starts a new countdown only while this is null.
        /// </summary>
        private static System.Timers.Timer timerCountDown = null;
        private bool toolTipsLoaded = false;
        private bool isVisited;
        private bool isNavigatedFromTargetPage;
        private bool isNavigatedFromSettingsPage;
        /// <summary>
        /// Format string from resources; SetCountDownText puts the seconds still left into it.
        /// </summary>
        private string strStatusCountDown;
        /// <summary>
        /// Polls the job state every two seconds. It is created on first use and afterwards only
        /// stopped and restarted.
        /// </summary>
        private DispatcherTimer statusTimer;
        /// <summary>
        /// True between Loaded and Unloaded. DisposeTimerAndRunTask shows its target dialog only
        /// while this is true, and skips the run otherwise.
        /// </summary>
        private bool isOnThisPage = false;
        /// <summary>
        /// Backing field of Status. It is true while the job is seen as running.
        /// </summary>
        private bool bStatus;
        private bool bUpdated;
        /// <summary>
        /// Job name used by SetCountDownText and DisposeTimerAndRunTask. Both skip running the task
        /// while it is empty, which holds until Loaded or SetJobStatus sets it.
        /// </summary>
        private string strJobFileName = "";
        /// <summary>
        /// Buttons this page offers to the wizard host. The constructor fills it.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_WELCOME_STRING),
        };

        private WizardButtonInfo backButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF),
        };

        private bool setFocus = false;
        public PageSmartBackupStatus()
        {
            InitializeComponent();

            Tag = (bool)false;

            // Turnoff maps to backButton and Finish maps to nextButton, so the host shows the
            // turn-off and welcome texts and their tooltips on those buttons.
            buttons.Add(WizardButtonType.Turnoff, backButton);
            buttons.Add(WizardButtonType.Finish, nextButton);
            strStatusCountDown = UtilityFunctions.LoadString("IDS_SMART_STATUS_COUNT_DOWN");
            // IsVisited is set through the property, so PropertyChanged is raised even during
            // construction.
            IsVisited = false;
            IsDataLoaded = false;
        }

        /// <summary>
        /// Page number string of the wizard page.
        /// </summary>
        public string CurrentPageNumber { get; set; }

        /// <summary>
        /// Id of the wizard Page. Effectively Page ID.
        /// </summary>
        public NBEngineLib.WizardPage CurrentPageId
        {
            get { return NBEngineLib.WizardPage.SmartBackup_Status; }
        }

        ///<summary>
        ///Overview of wizard page that has to be displayed on the backup wizard page.
        ///</summary>
        public string StepOverview
        {
            get { return UtilityFunctions.LoadString("IDS_SMART_STATUS"); }
        }

        /// <summary>
        /// Setting any value, true or false, first moves keyboard focus to the backup button and
        /// then stores the flag.
        /// </summary>
        public bool SetFocus
        {
            get { return setFocus; }
            set
            {
                buttonBackup.Focus();
                setFocus = value;
            }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString("IDS_SMART_BACKUP_STATUS"); }
        }

        public NBEngineLib.WizardPage NextPageID
        {
            // WizardPageNone: the wizard has no page after this one.
            get { return NBEngineLib.WizardPage.WizardPageNone; }
        }

        public IWizardHost WizardHost { get; set; }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return isVisited;
            }
            set
            {
                isVisited = value;

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        public bool IsNavigatedFromSettingsPage
        {
            get
            {
                return isNavigatedFromSettingsPage;
            }
            set
            {
                isNavigatedFromSettingsPage = value;
            }
        }

        public bool IsNavigatedFromTargetPage
        {
            get
            {
                return isNavigatedFromTargetPage;
            }
            set
            {
                isNavigatedFromTargetPage = value;
            }
        }

        public TalriZa.Wizard.TaskStatus TaskStatus { get; set; }

        public bool IsDataLoaded { get; set; }

        /// <summary>
        /// Marks the page visited and gives the two edit buttons accessible names, such as edit
        /// text + auto-backup text + target text, built from resource strings. A name is set only
        /// when the edit text and its specific part are both non-empty. A COM error while loading
        /// the strings leaves the names as they were. The method returns true in every case.
        /// </summary>
        public bool LoadData()
        {
            IsVisited = true;
            try
            {
                string edit = UtilityFunctions.LoadString("IDS_EDIT");
                string autoBackup = UtilityFunctions.LoadString("IDS_AUTO_BACKUP");
                string settings = UtilityFunctions.LoadString("IDS_ONLINE_SETTINGS");
                string target = UtilityFunctions.LoadString("IDS_SMART_STATUS_TARGET_INFO");

                if (!String.IsNullOrEmpty(edit) && !String.IsNullOrEmpty(target))
                {
                    AutomationProperties.SetName(buttonChangeTarget, edit + " " + autoBackup + " " + target);
                }

                if (!String.IsNullOrEmpty(edit) && !String.IsNullOrEmpty(settings))
                {                    
                    AutomationProperties.SetName(buttonsChangeSetting, edit + " " + autoBackup + " " + settings);
                }
            }
            catch (COMException)
            { }
            return true;
        }

        /// <summary>
        /// Keeps the wizard on this page while the job runs and tells the user why.
        /// </summary>
        public bool ValidateData()
        {
            if (bStatus)
            {
                string strTitle = App.AppTitle;
                string strDesc = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
                CustomMessageBox.Show(strDesc, strTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// With isExecute set and no job running, it starts the job through SetExecutionStatus and
        /// returns true. In every other case, including isExecute while a job runs, it turns off
        /// the local auto backup and returns the result of that call.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            bool bRet = true;
            if (isExecute && !Status)
            {
                SetExecutionStatus(true);
                bRet = true;
            }
            else
            {
                bRet = UtilityFunctions.TurnOffAutoBackup(TaskScheduler,AutoBackupType.LocalBackup);
            }

            return bRet;
        }

        public event PropertyChangedEventHandler PropertyChanged;


        public System.Collections.Generic.Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// Ends the countdown, which resets the seconds and clears "TaskRun", then asks the main
        /// window to stop collecting backup contents.
        /// </summary>
        public void Dispose()
        {
            DisposeCountDownTimer();
            WindowMain mainWindow = (WindowMain)EllemexApplication.Current.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.StopCollectSmartBackupContents();                
            }            
        }

        /// <summary>
        /// Redraws only when the polled state differs from Status. Setting Status to false here
        /// also stops this timer through the Status setter.
        /// </summary>
        private void statusTimer_Tick(object sender, EventArgs e)
        {
            bool bTemp = GetJobStatus();
            if (Status != bTemp)
            {
                Status = bTemp;
                UpdateGUIStatus();
            }
        }

        /// <summary>
        /// Ends any countdown first, so a job seen as running cancels the pending countdown run and
        /// clears "TaskRun". The timer is created once; after that it is restarted only if it was
        /// stopped.
        /// </summary>
        private void StartStatusTimer()
        {
            DisposeCountDownTimer();
            if (statusTimer == null)
            {
                statusTimer = new DispatcherTimer();
                statusTimer.Interval = new TimeSpan(0, 0, 2);
                statusTimer.Tick += new EventHandler(statusTimer_Tick);
                statusTimer.Start();
            }
            else
            {
                if (!statusTimer.IsEnabled)
                    statusTimer.Start();
            }
        }

        private void StopStatusTimer()
        {
            if (statusTimer != null)
            {
                statusTimer.Stop();
            }
        }

        /// <summary>
        /// Lets ContentCollection be queued on the dispatcher with the job status as its argument.
        /// </summary>
        private delegate void ExecuteContentCollectionDelegate(NBEngineLib.JobStatus jobStatus);
        /// <summary>
        /// The param holds a JobStatus enum name and a job path joined by '?', for example
        /// "eJobStarted?" followed by a path. Enum.Parse turns the first part into the status. Only
        /// notices whose file name equals the local auto-backup job name, compared ignoring case,
        /// are acted on. Status becomes true only for eJobStarted. ContentCollection is then queued
        /// with the same status, so it runs after this handler returns.
        /// </summary>
        void NBEngine_SetJobStatus(string param)
        {
            string[] arrStatusParam = param.Split(new char[] { '?' });

            NBEngineLib.JobStatus status = (NBEngineLib.JobStatus)Enum.Parse(typeof(NBEngineLib.JobStatus), arrStatusParam[0]);
            string strJob = arrStatusParam[1];

            string jobName = System.IO.Path.GetFileName(strJob);
            if (jobName.Equals(VersionControl.LocalAutobackupJobFileName, StringComparison.OrdinalIgnoreCase))
            {
                Status = status == NBEngineLib.JobStatus.eJobStarted;
                UpdateGUIStatus();

                this.Dispatcher.BeginInvoke(new ExecuteContentCollectionDelegate(ContentCollection), status);
            }
        }

        /// <summary>
        /// After the job completes, fails or is missed, checks that each source path in the job
        /// data still exists as a directory or a file. The first empty or missing path stops the
        /// loop, and UpdateInformation is then called so the main window collects backup contents
        /// again. Any exception ends the check silently.
        /// </summary>
        private void ContentCollection(NBEngineLib.JobStatus jobStatus)
        {
            #region Test whether the selected source path exsits.
            try
            {
                if (jobStatus == NBEngineLib.JobStatus.eJobCompleted
                    || jobStatus == NBEngineLib.JobStatus.eJobFailed
                     || jobStatus == NBEngineLib.JobStatus.eJobMissed)
                {
                    bool isAllPathsValid = true;
                    NBEngineLib.INBCollection pathCollection = WizardHost.Data.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as NBEngineLib.NBCollection;
                    if (pathCollection != null && pathCollection.GetCount() >= 0)
                    {
                        for (ulong i = 0; i < pathCollection.GetCount(); i++)
                        {
                            string strPath = pathCollection.At(i) as string;
                            if (String.IsNullOrEmpty(strPath)
                                || (!Directory.Exists(strPath) && !File.Exists(strPath)))
                            {
                                isAllPathsValid = false;
                                break;
                            }
                        }
                    }

                    // The COM collection is released whether or not the loop ran, before any page
                    // update.
                    if (pathCollection != null)
                    {
                        UtilityFunctions.DisposeCOMObject(pathCollection);
                        pathCollection = null;
                    }

                    if (!isAllPathsValid)
                    {
                        WindowMain mainWindow = (WindowMain)EllemexApplication.Current.MainWindow;
                        if (mainWindow != null)
                        {
                            UpdateInformation();
                        }                      
                    }
                }
            }
            catch(Exception)
            { }
            #endregion
        }

        /// <summary>
        /// While bUpdated is false, asks the main window, when there is one, to start collecting
        /// backup contents. Otherwise it sets bUpdated to true.
        /// </summary>
        private void UpdateInformation()
        {
            if (!bUpdated)
            {
                WindowMain mainWindow = (WindowMain)EllemexApplication.Current.MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.StartCollectSmartBackupContents();
                }
            }
            else
            {
                bUpdated = true;
            }
        }

        /// <summary>
        /// Returns true when the target shown on the page cannot be used: the name is empty,
        /// DriveInfo rejects it with ArgumentException, the drive is not ready, or its root
        /// directory does not exist. The name is first given exactly one trailing backslash, so
        /// both "E:" and "E:\" are tested as "E:\".
        /// </summary>
        private bool CheckIfChangeTarget()
        {
            string strTargetDrive = textBlockTargetDeviceName.Text;
            bool bRet = true;
            strTargetDrive = strTargetDrive.TrimEnd(new char[] { '\\' });
            if (!string.IsNullOrEmpty(strTargetDrive))
            {
                strTargetDrive = strTargetDrive + "\\";
                try
                {
                    DriveInfo info = new DriveInfo(strTargetDrive);
                    if (info != null)
                    {
                        bRet = info.IsReady == false || !Directory.Exists(strTargetDrive);
                    }
                }
                catch (System.ArgumentException)
                { }
            }
            return bRet;
        }

        /// <summary>
        /// Shows the job's state and follows it while the page is shown. When the job was just
        /// turned on or its target set ("TaskRun"), the backup runs after the countdown unless it
        /// already runs; a countdown that goes on from an earlier visit is kept.
        /// </summary>
        private void pageSmartBackupStatus_Loaded(object sender, RoutedEventArgs e)
        {
            isOnThisPage = true;
            // Tooltips are loaded only once per page instance.
            if (!toolTipsLoaded)
            {
                LoadToolTips();
            }

            strJobFileName = VersionControl.LocalAutobackupJobFileName;
            // Subscribed here and removed in Unloaded, so engine notices update only a page that
            // is on screen.
            App.NBInstanceManager.SetJobStatus += NBEngine_SetJobStatus;

            // Reads the real job state on each visit, because polling stopped while the page was
            // away.
            Status = GetJobStatus();
            if (Status)
            {
                // Unloaded stopped the polling of a job that was running then.
                StartStatusTimer();
            }
            UpdateGUIStatus();

            // A countdown starts only when no job runs, no countdown already exists, and "TaskRun"
            // is present and true. The backup button is disabled while the countdown runs.
            if (!Status && timerCountDown == null
                && Application.Current.Properties.Contains("TaskRun") && (bool)Application.Current.Properties["TaskRun"])
            {
                buttonBackup.IsEnabled = false;
                StartTimer();
            }

            // Both navigation flags are cleared on every load, so each flag describes only the
            // navigation that led here.
            IsNavigatedFromTargetPage = false;
            IsNavigatedFromSettingsPage = false;
            buttonBackup.Focus();
        }

        /// <summary>
        /// Stops following the job; the countdown goes on and runs the backup.
        /// </summary>
        private void pageSmartBackupStatus_Unloaded(object sender, RoutedEventArgs e)
        {
            isOnThisPage = false;
            // The static countdown timer keeps running after this. When it ends off the page,
            // DisposeTimerAndRunTask runs the job only if the target drive can be used, because
            // isOnThisPage is now false and no dialog is shown.
            App.NBInstanceManager.SetJobStatus -= NBEngine_SetJobStatus;
            StopStatusTimer();
        }

        /// <summary>
        /// Toggles the job. With no job running it starts one. With a job running, and the
        /// abort-dialog preference true, it first asks the user to confirm. A dismissed or declined
        /// dialog leaves the job untouched, and ticking the dialog's opt-out turns the preference
        /// off. SetExecutionStatus(false) then turns the schedule off through SetJobStatus.
        /// </summary>
        public void buttonBackup_Click(object sender, RoutedEventArgs e)
        {
            bool bStatusTemp = !Status;
            if (!bStatusTemp)
            {
                if ((bool?)(App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG)) == true)
                {
                    string strTitle = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_REALY_WANT_ABORT);
                    string strDetails = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ABORT_SMART_BACKUP_DESC);
                    string strYes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YES_ABORT_BACKUP);
                    string strNo = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NO_RESUME_BACKUP);

                    bool bIsDabortDialog = false;
                    bool? bRet = UtilityFunctions.ShowTaskDialog(strTitle, strDetails, strYes, strNo, string.Empty, 1, false, out  bIsDabortDialog);
                    if (bIsDabortDialog)
                        App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG, false);
                    if (bRet == null || (bool)bRet == false)
                        return;
                }
            }

            if (bStatusTemp != Status)
            {
                SetExecutionStatus(bStatusTemp);
            }
        }

        private void buttonChangeSetting_Click(object sender, RoutedEventArgs e)
        {
            // The settings page is closed to the user while the job runs.
            if (Status)
            {
                string strTitle = App.AppTitle;
                string strDesc = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING"); 
                CustomMessageBox.Show(strDesc, strTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
                   
            WizardHost.ActivateSettingPage();
        }

        private void buttonChangeTarget_Click(object sender, RoutedEventArgs e)
        {
            // The target page is likewise closed while the job runs.
            if (Status)
            {
                string strTitle = App.AppTitle;
                string strDesc = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
                CustomMessageBox.Show(strDesc, strTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            WizardHost.ActivateTargetPage(false);
        }

        /// <summary>
        /// Returns true when the abort prompt is turned off in preferences or the user confirms. A
        /// null dialog result counts as false. Ticking the opt-out turns the prompt off for later
        /// calls.
        /// </summary>
        private bool CreateAbortTaskDialog()
        {
            bool? bRet = true;

            if ((bool?)(App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG)) == true)
            {
                string strTitle = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_REALY_WANT_ABORT);
                string strDetails = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ABORT_SMART_BACKUP_DESC);
              
                string strYes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YES_ABORT_BACKUP);
                string strNo = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NO_RESUME_BACKUP);

                bool bIsDabortDialog = false;
                bRet = UtilityFunctions.ShowTaskDialog(strTitle, strDetails, strYes, strNo, string.Empty, 1, false, out bIsDabortDialog);
                if (bIsDabortDialog)
                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG, false);
            }

            return bRet == true;
        }

        /// <summary>
        /// Offers the first ready, non-removable drive from the engine's drive list as a new
        /// target. Returns false when the drive query throws a COMException, when no drive
        /// qualifies, when the drive is a non-NTFS system drive, when the chosen drive has
        /// vanished, or when the user picks No. Returns null after Cancel and true otherwise. Yes
        /// stores the new target, saves the job configuration and starts the job.
        /// </summary>
        private bool? CreateSelectAnotherTargetDialog(string targetDrive)
        {
            #region Get the first valid drive
            string validTargetDrive = string.Empty;
            INBCollection drives = null;

            try
            {
                drives = App.NBEngine.ExecuteQuery(NBEngineLib.QUERY_TYPE.QUERY_GET_DRIVE_LIST, 0) as INBCollection;
                for (ulong i = 0; i < drives.GetCount(); i++)
                {
                    INBKeyValueItem property = drives.At(i) as INBKeyValueItem;
                    string driveName = property.GetProperty(NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_DRIVENAME) as string;

                    DriveInfo drive = new DriveInfo(driveName);
                    if (drive != null && drive.IsReady
                        && drive.DriveType != DriveType.Removable)
                    {
                        validTargetDrive = driveName;
                        break;
                    }
                }
                // The drive list is released only on the normal path.
                UtilityFunctions.DisposeCOMObject(drives);
                drives = null;
            }
            catch (COMException)
            {
                return false;
            }

            if (string.IsNullOrEmpty(validTargetDrive))
                return false;
            #endregion

            #region Show the dialog
            DriveInfo validdrive = new DriveInfo(validTargetDrive);

            string desc1 = "'";
            string validdrivename = validTargetDrive.TrimEnd(new char[] { '\\' });
            // Builds a quoted label. For drive E:\ with volume label Backup it gives 'E:(Backup)';
            // with no label it gives 'E:'.
            string validdrivelabel = desc1 + validdrivename + (!String.IsNullOrEmpty(validdrive.VolumeLabel) ? "(" + validdrive.VolumeLabel + ")" : "") + "'";

            // System drives and non-NTFS drives are not support for external hard disks
            if (!IsNTFSDrive(validdrive) && IsSystemDrive(validdrive))
            {
                // Shows the cannot-use message with the drive label, returns to the home page and
                // gives up with false.
                string desc = UtilityFunctions.LoadString("IDS_CAN_NOT_USED");
                StringBuilder sb = new StringBuilder();

                desc = sb.AppendFormat(desc, validdrivelabel).ToString();

                CustomMessageBox.Show(desc,App.AppTitle,MessageBoxButton.OK,MessageBoxImage.Asterisk);

                WizardHost.ActivateHomepage();
                return false;
            }

            string selectNewTarget = UtilityFunctions.LoadString("IDS_TASK_PLEASE_SELECT_TARGET");
            string taskContent = UtilityFunctions.LoadString("IDS_TASK_PLEASE_SELECT_TARGET_DESC");

            StringBuilder statement = new StringBuilder();

            // The old target is shown in the same quoted form only when its drive is ready.
            // Otherwise its raw text goes into the message.
            DriveInfo tempDrive = new DriveInfo(targetDrive);
            if (tempDrive.IsReady)
            {
                targetDrive = targetDrive.TrimEnd(new char[] { '\\' });
                targetDrive = "'" + targetDrive + (!String.IsNullOrEmpty(tempDrive.VolumeLabel) ? "(" + tempDrive.VolumeLabel + ")" : "") + "'";
            }

            statement.AppendFormat(taskContent, targetDrive);
            taskContent = statement.ToString();

            string taskChange = UtilityFunctions.LoadString("IDS_TASK_USE_NEW_TARGET");

            // New target is empty only when the drive is not a NTFS volume.
            if (!IsNTFSDrive(validdrive))
            {
                // For a non-NTFS candidate, a warning is added to the content and the confirm text
                // switches to the data-loss wording.
                string taskNewTargetWarning = UtilityFunctions.LoadString("IDS_TASK_EXTERNAL_DRIVE_NOT_EMPTY");

                StringBuilder newTargetWarning = new StringBuilder();
                newTargetWarning.AppendFormat(taskNewTargetWarning, validdrivelabel);

                taskContent += "\n \n" + newTargetWarning.ToString();

                taskChange = UtilityFunctions.LoadString("IDS_TASK_YES_DATA_LOST");
            }

            StringBuilder newTargetStatement1 = new StringBuilder();
            newTargetStatement1.AppendFormat(taskChange, validdrivelabel);
            
            string taskDlgYes = UtilityFunctions.LoadString("IDS_TASK_SELECT_ANOTHER");
            string taskDlgNo = UtilityFunctions.LoadString("IDS_TASK_CANCEL_TURN_OFF");

            TaskDialogButton isYes = UtilityFunctions.ShowTaskDlg(selectNewTarget, taskContent, newTargetStatement1.ToString(),  taskDlgYes, taskDlgNo);

            #endregion

            if (isYes == TaskDialogButton.TaskYesButton)
            {
                #region Check the validity of the selected target
                // The candidate is checked again after the dialog, because it may have been
                // removed while the dialog was open.
                DriveInfo drive = new DriveInfo(validTargetDrive);
                if (!Directory.Exists(validTargetDrive) || !drive.IsReady)
                {
                    string strMessageCaption = App.AppTitle;
                    string strMessageText = UtilityFunctions.LoadString("IDS_TASK_TARGET_NOT_FOUND");
                    StringBuilder sb = new StringBuilder();
                    if (sb != null)
                    {
                        sb.AppendFormat(strMessageText, validTargetDrive);
                        strMessageText = sb.ToString();
                    }

                    if (!String.IsNullOrEmpty(strMessageCaption) && !String.IsNullOrEmpty(strMessageText))
                    {
                        CustomMessageBox.Show(strMessageText,
                            strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk
                        );
                    }
                    return false;
                }
                #endregion

                #region Set the properties of data and auto back up
                bool convertionSucceeded = true;
                // Non-NTFS drives are converted first. The job is started only when conversion
                // succeeded or was not needed.
                if (!IsNTFSDrive(validdrive))
                {
                    convertionSucceeded = WizardHost.ConvertSelectedDrive(validdrive, validTargetDrive);
                }

                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NOT_ENOUGH_FREE_SPACE, false);
                // Creates a new COM collection from its CLSID that holds only the new target path,
                // then replaces the job's target list with it.
                NBCollection pathTemp = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));
                pathTemp.Add(validTargetDrive);
                WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, pathTemp);
                UtilityFunctions.DisposeCOMObject(pathTemp);
                pathTemp = null;

                // The page shows the new target at once, without waiting for UpdateTargetInfo.
                textBlockTargetDeviceName.Text = validTargetDrive.TrimEnd(new char[] { '\\' });
                textBlockTargetDeviceVolumn.Text = validdrive.VolumeLabel;
                textBlockRemainingBackupSpaceValue.Text = UtilityFunctions.GetStringForSizeInHighestUnit(validdrive.AvailableFreeSpace);

                // The job configuration is written to the preferences' files folder, under the
                // local auto-backup job name.
                string strPath = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                strPath = Path.Combine(strPath, VersionControl.LocalAutobackupJobFileName);

                WizardHost.Data.Save(READ_DATA_TYPES.RD_READ_CONFIG, strPath);
                #endregion
                if (convertionSucceeded)
                {
                    SetExecutionStatus(true);
                }
            }
            else if (isYes == TaskDialogButton.TaskNoButton)
            {
                // No opens the target page and returns false.
                WizardHost.ActivateTargetPage(true);
                return false;
            }
            else if (isYes == TaskDialogButton.TaskCancelButton
                || isYes == TaskDialogButton.TaskCancel)
            {
                // Close the message box and turn off
                bool bRet = UtilityFunctions.TurnOffAutoBackup(TaskScheduler,AutoBackupType.LocalBackup);
                // Cancel turns auto backup off, and goes home only if that succeeded. The null
                // result lets the caller tell this outcome apart.
                if (bRet)
                {
                    WizardHost.ActivateHomepage();
                }


                return null;
            }

            return true;
        }

        /// <summary>
        /// Tells the user the target is missing and offers Select another, Retry and a keep-target
        /// hint. Returns null when the close button was handled, or when the dialog was dismissed,
        /// which also goes home. Returns true after opening the target page. Returns false once a
        /// retry finds the drive ready, after refreshing the free space shown. Each failed retry
        /// shows the dialog again by calling itself, so the method returns only on another choice
        /// or when the drive comes back.
        /// </summary>
        private bool? CreateChangeTargetTaskDialog(string targetDrive, ref bool? isHandleCloseButton)
        {
            #region Generate the task dialog and config the event hander function
            string title = UtilityFunctions.LoadString("IDS_TASK_PLEASE_SELECT_TARGET");

            StringBuilder content = new StringBuilder();
            content.AppendFormat(UtilityFunctions.LoadString("IDS_TASK_TARGET_NOT_EXIST"), targetDrive);

            string taskDlgYes = UtilityFunctions.LoadString("IDS_TASK_SELECT_ANOTHER");
            string taskDlgNo = UtilityFunctions.LoadString("IDS_TASK_RETRY");
            string strExpandHint = UtilityFunctions.LoadString("IDS_KEEPTARGET");
            bool? isYes = UtilityFunctions.ShowTaskDialog(title, content.ToString(), taskDlgYes, taskDlgNo, strExpandHint, ref isHandleCloseButton);            
            #endregion

            if (isHandleCloseButton != null && isHandleCloseButton == true)
            {
                // do nothing
                return null;
            }
            else if (isYes == null)
            {
                WizardHost.ActivateHomepage();
                return null;
            }
            else if (isYes == true)
            {
                WizardHost.ActivateTargetPage(false);
                isNavigatedFromTargetPage = true;
            }
            else if (isYes == false)
            {
                bool bRet = true;
                targetDrive = targetDrive.TrimEnd(new char[] { '\\' });
                DriveInfo driveinfo = null;
                // Uses the same one-backslash normalisation and readiness test as
                // CheckIfChangeTarget.
                if (!string.IsNullOrEmpty(targetDrive))
                {
                    targetDrive = targetDrive + "\\";
                    try
                    {
                        driveinfo = new DriveInfo(targetDrive);
                        if (driveinfo != null)
                        {
                            bRet = driveinfo.IsReady == false || !Directory.Exists(targetDrive);
                        }
                    }
                    catch (System.ArgumentException)
                    { }
                }

                if (bRet)
                {
                    return CreateChangeTargetTaskDialog(targetDrive, ref isHandleCloseButton);
                }
                else
                {
                    if (driveinfo != null && driveinfo.IsReady)
                    {                        
                        textBlockRemainingBackupSpaceValue.Text = UtilityFunctions.GetStringForSizeInHighestUnit(driveinfo.AvailableFreeSpace);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the drive's file system name with "NTFS", ignoring case. Reading DriveFormat of
        /// a drive that is not ready throws IOException.
        /// </summary>
        private bool IsNTFSDrive(DriveInfo driveInfo)
        {
            return driveInfo.DriveFormat.Equals("NTFS", StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsSystemDrive(DriveInfo driveInfo)
        {
            // A drive counts as the system drive when the system directory path contains its root
            // name, for example "C:\" in "C:\Windows\system32".
            return Environment.SystemDirectory.Contains(driveInfo.Name);
        }

        private void StartMovement()
        {
            // The indeterminate progress bar animates while the job runs.
            progressBarBackupStatus.IsIndeterminate = true;
        }

        private void StopMovement()
        {
            progressBarBackupStatus.IsIndeterminate = false;
        }

        private void UpdateGUIStatus()
        {
            try
            {
                // Re-enabling here ends the disabled state set by SetExecutionStatus and by the
                // countdown.
                buttonBackup.IsEnabled = true;

                if (Status)
                {
                    buttonBackup.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SMART_BACKUP_ABORT);
                    textBlockBackupStatus.Text = UtilityFunctions.LoadString("IDS_SMART_STATUS_BACKUP_RUNNING");
                    buttonBackup.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ABORT_BUTTON"));
                    StartMovement();
                }
                else
                {
                    buttonBackup.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_NOW);
                    textBlockBackupStatus.Text = UtilityFunctions.LoadString("IDS_WAITING_NEXT_SCHEDULED_BACKUP");
                    buttonBackup.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACKUP_NOW_BUTTON"));
                    StopMovement();
                }

                // For Test Engine backup
                ViewManager.EvaluateVariablesForTestEngine(6, textBlockBackupStatus.Text);

                // Target details are refreshed on every redraw. A COM error from the earlier steps
                // skips this refresh.
                UpdateTargetInfo();
            }
            catch (System.Runtime.InteropServices.COMException) { }
        }

        /// <summary>
        /// Shows the first target path from the job data without trailing backslashes. The volume
        /// label and free space are refreshed only when the drive is ready, so a missing drive
        /// keeps the values already shown. A null or empty target list leaves the page as it is.
        /// </summary>
        private void UpdateTargetInfo()
        {
            try
            {
                INBCollection destList = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                if (destList == null || destList.GetCount() <= 0)
                {
                    return;
                }

                string strTargetDrive = destList.At(0) as string;
                if (!string.IsNullOrEmpty(strTargetDrive))
                {
                    textBlockTargetDeviceName.Text = strTargetDrive.TrimEnd(new char[] { '\\' });
                    DriveInfo info = new DriveInfo(strTargetDrive);
                    if (info != null && info.IsReady)
                    {
                        textBlockTargetDeviceVolumn.Text = info.VolumeLabel;
                        textBlockRemainingBackupSpaceValue.Text = UtilityFunctions.GetStringForSizeInHighestUnit(info.IsReady ? info.AvailableFreeSpace : 0);
                    }
                }
                UtilityFunctions.DisposeCOMObject(destList);
                destList = null;
            }
            catch (System.Runtime.InteropServices.COMException) { }
        }

        private void SetExecutionStatus(bool status)
        {
            // The button stays disabled until UpdateGUIStatus runs again.
            buttonBackup.IsEnabled = false;
            SetJobStatus(status);
        }

        #region Job and status operations
        private delegate void DelegateCountDown();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the tick is posted to the
        /// page's dispatcher before any control is touched.
        /// </summary>
        private void CountDownElapsed(Object source, ElapsedEventArgs e)
        {
            DelegateCountDown countDown = new DelegateCountDown(SetCountDownText);
            this.Dispatcher.BeginInvoke(countDown, null);
        }

        /// <summary>
        /// Ticks once a second. AutoReset keeps its default of true, so the timer ticks until it is
        /// disposed.
        /// </summary>
        private void StartTimer()
        {
            timerCountDown = new System.Timers.Timer();
            timerCountDown.Elapsed += new System.Timers.ElapsedEventHandler(CountDownElapsed);
            timerCountDown.Interval = 1000;
            timerCountDown.Start();
        }

        /// <summary>
        /// Resets the count to 120 only when a timer existed. It clears "TaskRun" whenever that key
        /// is present, so Loaded will not start a new countdown.
        /// </summary>
        private void DisposeCountDownTimer()
        {
            if (timerCountDown != null)
            {
                timerCountDown.Stop();
                timerCountDown.Dispose();
                timerCountDown = null;
                nSeconds = nSecondsMax;
            }

            if (Application.Current.Properties.Contains("TaskRun"))
            {
                Application.Current.Properties["TaskRun"] = false;
            }
        }

        /// <summary>
        /// Ends the countdown, checks the target, then runs the job and refreshes the main window's
        /// contents.
        /// </summary>
        private void DisposeTimerAndRunTask()
        {
            DisposeCountDownTimer();
            bool bChange = CheckIfChangeTarget();
            if (bChange)
            {
                // On the page, the user can pick another target or retry. Off the page, the run is
                // skipped without any message.
                if (isOnThisPage)
                {
                    bool? isHandleCloseButton = new bool?();
                    string targetDrive = textBlockTargetDeviceName.Text;
                    bool? bContinue = CreateChangeTargetTaskDialog(targetDrive, ref isHandleCloseButton);
                    // Null or true means the user left the target unchanged or went elsewhere, so
                    // the page goes back to waiting. False means a retry found the drive, and the
                    // run goes ahead.
                    if (bContinue == null || bContinue == true)
                    {
                        textBlockBackupStatus.Text = UtilityFunctions.LoadString("IDS_WAITING_NEXT_SCHEDULED_BACKUP");
                        buttonBackup.IsEnabled = true;
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            #region Run the task
            bool bRet = false;
            // bRet is true only when a job name is set, the task was not already running, and
            // RunTask succeeded.
            if (strJobFileName != "" && !TaskScheduler.IsTaskRunning(strJobFileName))
            {
                bRet = TaskScheduler.RunTask(strJobFileName);

            }

            // On failure, UpdateGUIStatus re-enables the button and restores the status text.
            if (!bRet)
            {
                string strMessageText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                MessageBox.Show(strMessageText, EllemexApplication.Current.Name);
                UpdateGUIStatus();
            }
            #endregion

            // Content collection restarts only after LoadData-based loading has marked the data as
            // loaded.
            if (IsDataLoaded == true)
            {
                WindowMain mainWindow = (WindowMain)EllemexApplication.Current.MainWindow;
                if (mainWindow != null)
                {
                    UpdateInformation();
                }
            }
        }

        /// <summary>
        /// Set the timer dynamic display
        /// </summary>
        private void SetCountDownText()
        {
            // Each tick shows nSeconds - 1 and then lowers nSeconds. Starting from 120, the first
            // tick shows 119, and the 120th tick brings nSeconds to 0 and runs the job.
            lock (this)
            {
                if (timerCountDown != null)
                {
                    string countDown = string.Format(strStatusCountDown, nSeconds - 1);
                    textBlockBackupStatus.Text = countDown;

                    // If "TaskRun" was cleared while this timer still exists, the job runs at once
                    // instead of waiting out the count.
                    if ((bool)Application.Current.Properties["TaskRun"] != true)
                    {
                        DisposeCountDownTimer();

                        bool bRet = false;
                        if (TaskScheduler != null)
                        {
                            // Runs only when there is a scheduler, a job name, an existing task,
                            // and no run already in progress.
                            if (strJobFileName != "" && TaskScheduler.IsTaskExist(strJobFileName) && !TaskScheduler.IsTaskRunning(strJobFileName))
                            {
                                bRet = TaskScheduler.RunTask(strJobFileName);
                            }
                        }

                        if (!bRet)
                        {
                            string strMessageText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                            MessageBox.Show(strMessageText, EllemexApplication.Current.Name);
                            UpdateGUIStatus();
                        }
                    }
                    else
                    {
                        // While "EditFinished" holds enumEnter, the count is paused, and each tick
                        // shows the same number again.
                        StatusEditAction editFinished = StatusEditAction.enumDefault;
                        if (Application.Current.Properties.Contains("EditFinished"))
                        {
                            editFinished = (StatusEditAction)Application.Current.Properties["EditFinished"];
                        }

                        if (editFinished == StatusEditAction.enumEnter)
                        {
                            return;
                        }

                        nSeconds--;
                        if (nSeconds == 0)
                        {
                            DisposeTimerAndRunTask();
                        }                        
                    }
                }
            }
        }


        /// <summary>
        /// Set the job status
        /// </summary>
        /// <param name="status">true, enable the job schedule; false, disable the job schedule.</param>
        public void SetJobStatus(Boolean status)
        {
            try
            {
                // Reloads the job name so the countdown and DisposeTimerAndRunTask use the current
                // one.
                strJobFileName = VersionControl.LocalAutobackupJobFileName;
                if (TaskScheduler.IsTaskExist(strJobFileName))
                {
                    // Disabling stops a running countdown, which would otherwise run the job on
                    // its next tick. Enabling runs the job immediately rather than counting down.
                    if (!status)
                    {
                        DisposeCountDownTimer();
                        if (Application.Current.Properties.Contains("TaskRun"))
                        {
                            Application.Current.Properties["TaskRun"] = (bool)false;
                        }
                        UtilityFunctions.ShutAutoBackData(1);
                    }
                    else
                    {
                        DisposeTimerAndRunTask();
                    }
                }
                else
                {	//error msg
                    string strMessageText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                    MessageBox.Show(strMessageText, EllemexApplication.Current.Name);
                }
            }
            catch (System.Runtime.InteropServices.COMException) { }
        }

        /// <summary>
        /// Get the job status
        /// </summary>
        /// <returns>true, job is enabled; false, job is not enabled</returns>
        public bool GetJobStatus()
        {
            // Reports running only when the task exists and is running. A COM error reads as not
            // running. The local name shadows the field, so the field is left unchanged.
            bool bFlag = false;
            try
            {
                String strJobFileName = VersionControl.LocalAutobackupJobFileName;

                if (TaskScheduler.IsTaskExist(strJobFileName)
                 && TaskScheduler.IsTaskRunning(strJobFileName))
                {
                    bFlag = true;
                }
            }
            catch (System.Runtime.InteropServices.COMException) { }

            return bFlag;
        }
        #endregion

        #region Status flag
        /// <summary>
        /// Read from WizardHost on each access, so WizardHost must be set before any job operation.
        /// </summary>
        private NBBridgeLib.INBTaskScheduler TaskScheduler
        {
            get
            {
                return WizardHost.TaskScheduler;
            }
        }

        private bool Status
        {
            get
            {
                return bStatus;
            }
            set
            {
                // Only a real change starts or stops polling. Setting the same value again does
                // nothing.
                if (value != bStatus)
                {
                    bStatus = value;
                    if (bStatus)
                    {
                        StartStatusTimer();
                    }
                    else
                    {
                        StopStatusTimer();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the tooltips of the wizard buttons and the page buttons, and marks them loaded so
        /// Loaded calls this only once.
        /// </summary>
        public void LoadToolTips()
        {
            toolTipsLoaded = true;
            backButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TURNOFF"));
            nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_GOTOHOME"));

            buttonBackup.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACKUP_NOW_BUTTON"));
            buttonChangeTarget.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_TARGET_INFO_BUTTON"));
            buttonsChangeSetting.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_SETTINGS_BUTTON"));
        }
    }
}
