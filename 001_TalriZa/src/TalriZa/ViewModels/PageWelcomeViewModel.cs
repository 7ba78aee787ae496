/*
 * Drives the one-click backup panel of the welcome page. It reads the job file from the
 * preferences' files folder, resolves the source and target paths, and derives three warning
 * modes: destination, source data and last backup. It also shows a status or countdown text for
 * the next run. The constructor calls LoadData and then starts a static 10-second timer that
 * reruns OnUpdateProperties under lock(this). Turning the switch on goes through TurnOnOff, which
 * checks the target and sources, writes the job with SaveData, creates or enables the scheduled
 * task, runs it and starts a one-second countdown. Device-change events and UPnP scan results
 * reload default paths through OnDeviceChanged, and Dispose releases the event subscription,
 * timers and COM objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TalriZa.AutoBackup;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.Common.Converters;
using TalriZa.Home;
using TalriZa.Home.ViewModels;
using TalriZa.Models;
using TalriZa.NotifyingAndUpdating;
using TalriZa.Wizard;
using Microsoft.VisualBasic;
using NBBridgeLib;
using NBEngineLib;
using Ellemex.Framework.Wpf;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// Implements IDisposable because the constructor subscribes to the static
    /// WindowMain.DeviceChanged event and the class holds timers and COM job and scheduler objects.
    /// Until Dispose runs, the static event keeps a reference to this instance.
    /// </summary>
    public class PageWelcomeViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The warning icons mode enum
        /// </summary>
        public enum WarningIconMode { enumNone, enumLastBackupMissed,
            /// <summary>
            /// Each of the three Warning*Mode properties holds one of these values. enumNone hides
            /// the icon, and OnWarningIconMode maps every other value to its dialog.
            /// </summary>
            enumLastBackupFailed, enumBackupTargetMissing, enumLongTimeNoBackup, enumBackupTargetFull, enumIsInternalHDD, enumNoTargetAvailable, enumNotCompleteSystem, enumSourceNotAvailable }

        /// <summary>
        /// Whether the job shown runs: the home page's converters show "backing up" for every
        /// status but Stopped and Stopping.
        /// </summary>
        public enum JobRunningStatus { Stopped, Running, Stopping }

        /// <summary>
        /// The colour state of the job shown: green while it runs or is cancelled, orange for a
        /// warning, red for an error.
        /// </summary>
        public enum JobDisplayStatus { GreenRunning, OrangeWarning, RedError, Cancelling }

        /// <summary>
        /// The loaded job configuration. LoadData, OnDeviceChanged and SaveData replace it,
        /// OneClickBackupUIJobData wraps it for display, and Dispose releases it as a COM object.
        /// </summary>
        private IJobData _oneClickBackupData = null;
        /// <summary>
        /// Filled lazily by the TaskScheduler getter and reused afterwards. Dispose releases it.
        /// </summary>
        private INBTaskScheduler _taskScheduler = null;
        /// <summary>
        /// Filled lazily by TaskSchedulerElevated. TurnOnOff uses it to create, enable and run the
        /// task.
        /// </summary>
        private INBTaskScheduler _taskSchedulerElevated = null;
        /// <summary>
        /// LoadData attaches its found and finished handlers only when the target is the default
        /// one and the NAS restriction check returns false.
        /// </summary>
        private UPnPScanner _upnpScanner = new UPnPScanner();
        
        /// <summary>
        /// The setters of the three panel flags stop all three panels from being expanded at once.
        /// Opening a panel while the other two are open collapses one of them.
        /// </summary>
        private bool _isEllemexLIVEBackupExpanded = true;
        private bool _isAdditionalTasksExpanded = true;

        /// <summary>
        /// Length of the countdown shown after a missed or failed run. GetTimeleft subtracts one
        /// second, so the countdown starts at 119 seconds.
        /// </summary>
        private TimeSpan _timeSpanForMissedJob = new TimeSpan(0, 2, 0);

        // for continuously check
        private static System.Timers.Timer _timerContinuouslyCheck = null;

        // for count down
        private static System.Timers.Timer _timerCountDown = null;
        /// <summary>
        /// Seconds left in the missed-job countdown. -1 means no such countdown has started, and
        /// the tick handler decrements it only while it is zero or more.
        /// </summary>
        private long _lJobMissedLeftTime = -1;
        /// <summary>
        /// A DispatcherTimer, so its Tick runs on the dispatcher it was created on. GetTimeleft
        /// therefore creates it through the owner's Dispatcher.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _jobmissedTimer = null;

        /// <summary>
        /// Current target. It is null when no target path is stored; a placeholder with
        /// IsAccessible false marks a stored but invalid target.
        /// </summary>
        private TalriZa.AutoBackup.DriveInformation _targetDriveInformation = null;
        /// <summary>
        /// Active source paths, taken from the default or the custom collection depending on
        /// IsDefaultSourcePath.
        /// </summary>
        private INBCollection _sourcePathsColl;
        private INBCollection _sourceSymbolinkColl;
        /// <summary>
        /// Output of DecideIfWholeSystem. true means exactly the fixed drives, false means a
        /// partial selection (shown as the enumNotCompleteSystem warning), and null means more
        /// sources than fixed drives (no warning).
        /// </summary>
        private bool? _isWholeSystemSelected = null;

        /// <summary>
        /// Placeholder until OnSourceTargetChanged writes the description from
        /// GetDestinationDescription.
        /// </summary>
        private String _backupDestination = "No suitable target found";
        private String _backupData = "";
        /// <summary>
        /// DateTime.MaxValue marks "no backup yet". IsBackuped tests for it, and SaveData then
        /// schedules the next start from now instead of from the last backup.
        /// </summary>
        private DateTime _lastBackupTime = DateTime.MaxValue;
        /// <summary>
        /// OnUpdateProperties calls SetCountDownText only while this text is still empty.
        /// </summary>
        private String _backupStatus = "";
        private bool _isBackupDestinationVisible = true;
        private bool _isBackupDataVisible = true;
        private bool _isTextBlockStatusVisible = true;
        private bool _canBeSaved = true;
        private bool _isLastBackupVisible = true;
        private bool _isOCBDescVisible = true;
        /// <summary>
        /// The page this model serves. Its CheckAccess and Dispatcher are used to move work onto
        /// the UI thread.
        /// </summary>
        private TalriZa.Home.PageWelcome _owner;
        private bool _isLiveBackupActive;
        private bool _isEllemexLIVEBackupVisible;
        private bool _isJobOverviewExpanded;
        private UIJobData _oneClickBackupUIJobData;
        private bool _isSourceChanged;
        private bool _isTargetChanged;
        private ICommand _runNowCommand;
        private ICommand _restoreOneClickBackupCommand;
        private ICommand _configureCommand;
        private ICommand _warningCommand;
        private ICommand _cancelOneClickBackupCommand;

        private ICommand _requestNavigateCommand;
        private ICommand _moreCommand;
        private bool _isMoreVisible = true;


        /// <summary>
        /// Order matters: the licence checks set the panel flags, LoadData then fills paths,
        /// warnings and the countdown, and only afterwards does the periodic check start reading
        /// that state.
        /// </summary>
        public PageWelcomeViewModel(TalriZa.Home.PageWelcome owner)
        {
            // Cleared before LoadData so that a running, enabled task is not shown as switched
            // off; LoadData does that only after a cancel from the UI.
            _bIsCancelOnUI = false;
            _owner = owner;
            // Static event subscription. Dispose removes it; without that, the event keeps this
            // instance alive.
            WindowMain.DeviceChanged += OnDeviceChanged;

            // -- check if to display LIVE Backup teaser panel
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_LIVEBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                // The advertisement check makes the LIVE panel visible. The restriction check then
                // chooses between collapsing it with the overview open and IsLiveBackupActive
                // false, or marking it active.
                IsEllemexLIVEBackupVisible = true;
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_LIVEBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    IsEllemexLIVEBackupExpanded = false;
                    IsJobOverviewExpanded = true;
                    IsLiveBackupActive = false;
                }
                else
                {
                    IsLiveBackupActive = true;
                }
            }
            else
            {
                // Without the advertisement feature, the LIVE panel is hidden and the job overview
                // is opened instead.
                IsEllemexLIVEBackupVisible = false;
                IsEllemexLIVEBackupExpanded = false;
                IsJobOverviewExpanded = true;
            }
            // Must run before the timer starts, so the first 10-second tick works on loaded data.
            LoadData();
            StartContinuouslyCheckTimer();
        }

        /// <summary>
        /// Runs when the scan completes and detaches both handlers. A new scan started by a later
        /// LoadData call subscribes them again.
        /// </summary>
        void _upnpScanner_UPnPScanFinish()
        {
            _upnpScanner.UPnPDeviceFound -= new TalriZa.Common.UPnPScanner.UPnPDeviceFoundHandler(_upnpScanner_UPnPDeviceFound);
            _upnpScanner.UPnPScanFinish -= new TalriZa.Common.UPnPScanner.UPnPScanFinishHandler(_upnpScanner_UPnPScanFinish);
        }

        /// <summary>
        /// Reacts to a UPnP device found during the scan started in LoadData. It can be raised on a
        /// thread other than the page's dispatcher thread.
        /// </summary>
        void _upnpScanner_UPnPDeviceFound(int nDeviceCount)
        {
            // Off the UI thread, the handler re-enters itself through a synchronous
            // Dispatcher.Invoke with the same device count, so the reload below runs on the UI
            // thread.
            if (_owner.CheckAccess())
            {
                String taskName = TalriZa.Common.UtilityFunctions.GetUserNameWithJob(VersionControl.OneClickBackupTaskName);
                String strFileName = VersionControl.OneClickBackupJobFileName; ;
                String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
                filesPath += strFileName;
                bool isRunning = false;
                // Asks the scheduler about the task only when the job file exists; otherwise
                // isRunning stays false.
                if (TaskScheduler != null && File.Exists(filesPath))
                {
                    isRunning = TaskScheduler.IsTaskRunning(taskName);
                }
                // Reloads default paths only when the switch is off, the target is the default one
                // and the task is not running. This keeps an enabled or running job on its current
                // target.
                if (false == IsBackupOn && true == IsDefaultTargetPath && false == isRunning)
                {
                    OnDeviceChanged();
                }
            }
            else
            {
                _owner.Dispatcher.Invoke(new TalriZa.Common.UPnPScanner.UPnPDeviceFoundHandler(_upnpScanner_UPnPDeviceFound), new Object[] { nDeviceCount });
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is live backup active.
        /// </summary>
        /// <value><c>true</c> if this instance is live backup active; otherwise, <c>false</c>.</value>
        public bool IsLiveBackupActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is LIVE backup visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is LIVE backup visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsEllemexLIVEBackupVisible
        {
            get
            {
                return _isEllemexLIVEBackupVisible;
            }
            set
            {
                _isEllemexLIVEBackupVisible = value;
                OnPropertyChanged("IsEllemexLIVEBackupVisible");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is LIVE backup expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is LIVE backup expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsEllemexLIVEBackupExpanded
        {
            get
            {
                return _isEllemexLIVEBackupExpanded;
            }
            set
            {
                _isEllemexLIVEBackupExpanded = value;
                // Opening the LIVE panel while the additional tasks panel and the overview are
                // both open collapses the overview.
                if (value && IsAdditionalTasksExpanded && IsJobOverviewExpanded)
                {
                    IsJobOverviewExpanded = false;
                }
                OnPropertyChanged("IsEllemexLIVEBackupExpanded");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is additional tasks expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is additional tasks expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdditionalTasksExpanded
        {
            get
            {
                return _isAdditionalTasksExpanded;
            }
            set
            {
                _isAdditionalTasksExpanded = value;
                // Same rule as IsEllemexLIVEBackupExpanded: opening this panel with the other two
                // open collapses the job overview.
                if (value && IsEllemexLIVEBackupExpanded && IsJobOverviewExpanded)
                {
                    IsJobOverviewExpanded = false;
                }

                OnPropertyChanged("IsAdditionalTasksExpanded");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is job overview expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is job overview expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsJobOverviewExpanded
        {
            get
            {
                return _isJobOverviewExpanded;
            }
            set
            {
                _isJobOverviewExpanded = value;
                // Opening the overview while both other panels are open collapses the additional
                // tasks panel. This is the reverse of the rule in the other two setters.
                if (value && IsEllemexLIVEBackupExpanded && IsAdditionalTasksExpanded)
                {
                    IsAdditionalTasksExpanded = false;
                }
                OnPropertyChanged("IsJobOverviewExpanded");
            }
        }
        
        public UIJobData OneClickBackupUIJobData
        {
            get
            {
                // Built lazily around the current _oneClickBackupData. LoadData and SaveData later
                // swap only its Data, while StartCountDownTimer replaces the whole instance so
                // that NextRun is recomputed.
                if (_oneClickBackupUIJobData == null)
                {
                    _oneClickBackupUIJobData = new UIJobData(_oneClickBackupData, true);
                }
                return _oneClickBackupUIJobData;
            }
            set{_oneClickBackupUIJobData = value;}
        }

        /// <summary>
        /// Set or Get source path collection for PageWelcome
        /// </summary>
        public INBCollection SourcePathsColl
        {
            get
            {
                return _sourcePathsColl;
            }
            set
            {
                // Reference comparison. Assigning the same COM collection again does nothing, and
                // no change notification is raised in either case.
                if (_sourcePathsColl == value)
                {
                    return;
                }
                _sourcePathsColl = value;
            }
        }

        /// <summary>
        /// Set or get the notavailable source path.
        /// </summary>
        public String SourceNotAvailableValue { get; set; }

        /// <summary>
        /// Get the one click backup interval time.
        /// </summary>
        public int JobIntervalTime { get; set; }

        /// <summary>
        /// Get or Set target drive infomation
        /// </summary>
        public TalriZa.AutoBackup.DriveInformation TargetDriveInfo 
        {
            get { return _targetDriveInformation; }
            set 
            {
                _targetDriveInformation = value;
                // The target feeds IsTargetAvailable, which IsTargetTickVisible depends on, so the
                // tick binding is refreshed here.
                OnPropertyChanged(GetPropertyName(() => IsTargetTickVisible));
            }
        }

        /// <summary>
        /// Indicates where the Source path is default
        /// </summary>
        public bool IsDefaultSourcePath { get; set; }

        /// <summary>
        /// Indicates where the target path is default
        /// </summary>
        public bool IsDefaultTargetPath { get; set; }

        /// <summary>
        /// Free space for the current target
        /// </summary>
        public long TargetFreeSpace
        {
            get
            {
                // Returns 0 when there is no engine or target, when the root path is empty, or
                // when the target is marked inaccessible. OnUpdateProperties and TurnOnOff reach
                // IsTargetNoEnoughSpace only after IsTargetAccessible has passed, so this branch
                // does not decide those checks.
                if ((App.NBEngine == null) || (TargetDriveInfo == null) || (String.IsNullOrEmpty(TargetDriveInfo.RootPath) || (TargetDriveInfo.IsAccessible == false)))
                {
                    return 0;
                }
                // Queries the engine on every read without caching, so each 10-second check asks
                // the device again.
                return App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DEVICE_FREE_SIZE, TargetDriveInfo.RootPath);
            }
        }

        /// <summary>
        /// Get Data size for backup
        /// </summary>
        public long BackUpDataSize
        {
            get
            {
                // Reads the size through a fresh load of the job file each time, using the saved
                // source paths.
                return GetBackupDataSize(null);
            }
        }

        /// <summary>
        /// Indicates where the source is changed
        /// </summary>
        public bool IsSourceChanged
        {
            get { return _isSourceChanged; }
            set { _isSourceChanged = value; }
        }

        /// <summary>
        /// Indicates where the target is changed
        /// </summary>
        public bool IsTargetChanged
        {
            get { return _isTargetChanged; }
            set { _isTargetChanged = value; }
        }

        public INBTaskScheduler TaskScheduler
        {
            get
            {
                if (_taskScheduler == null)
                {
                    // The engine's run-as-administrator flag picks the plain scheduler; otherwise
                    // the elevated one is used. The choice is cached after the first read, so
                    // later flag changes do not switch schedulers.
                    bool runAsAdmin = (bool)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_RUN_AS_ADMINISTRATORS);
                    if (runAsAdmin)
                    {
                        _taskScheduler = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER) as INBTaskScheduler;
                    }
                    else
                    {
                        _taskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                    }
                }
                return _taskScheduler;
            }
        }

        private INBTaskScheduler TaskSchedulerElevated
        {
            get
            {
                if (_taskSchedulerElevated == null)
                {
                    // Used by TurnOnOff whatever the run-as-administrator flag says. SaveData
                    // fetches its own elevated scheduler instead of using this one.
                    _taskSchedulerElevated = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                }
                return _taskSchedulerElevated;
            }
        }

        public IPreferences Preferences
        {
            get
            {
                return App.NBPreferences;
            }
        }

        public CommandsManager MainCommandsManager
        {
            get
            {
                // Commands such as ShowAllJobsCommand come from the shared data manager, not from
                // this view model.
                return DataManager.DataManagerInstance.MainCommandsManager;
            }
        }

        private WarningIconMode _warningBackupDataMode;
        public WarningIconMode WarningBackupDataMode
        {
            get { return _warningBackupDataMode; }
            private set
            {
                // Raises change notifications only on a real change, and for the derived
                // visibility property rather than the mode itself.
                if (_warningBackupDataMode != value)
                {
                    _warningBackupDataMode = value;
                    OnPropertyChanged(() => IsWarningOfSourceVisible);
                }
            }
        }

        private WarningIconMode _warningDestinationMode;
        public WarningIconMode WarningDestinationMode
        {
            get { return _warningDestinationMode; }
            private set
            {
                if (_warningDestinationMode != value)
                {
                    // The destination mode also decides the tick next to the target, so both
                    // bindings are refreshed.
                    _warningDestinationMode = value;                    
                    OnPropertyChanged(() => IsWarningOfTargetVisible);
                    OnPropertyChanged(this.GetPropertyName(() => IsTargetTickVisible));
                }
            }
        }

        private WarningIconMode _warningLastBackupMode;
        public WarningIconMode WarningLastBackupMode
        {
            get { return _warningLastBackupMode; }
            private set
            {
                if (_warningLastBackupMode != value)
                {
                    // Only the derived IsLastBackupWarningVisible is announced; bindings to the
                    // mode itself do not get a notification.
                    _warningLastBackupMode = value;
                    OnPropertyChanged(() => IsLastBackupWarningVisible);
                }
            }
        }

        /// <summary>
        /// Gets whether the belonging warning icon is visible.
        /// </summary>
        public bool IsTargetTickVisible
        { get { return !IsWarningOfTargetVisible && IsTargetAvailable(); } }
        /// <summary>
        /// The visibility properties are true whenever their mode is anything but enumNone. Their
        /// bindings are refreshed by the private setters above.
        /// </summary>
        public bool IsWarningOfTargetVisible
        { get { return WarningDestinationMode != WarningIconMode.enumNone; } }
        public bool IsWarningOfSourceVisible
        { get { return WarningBackupDataMode != WarningIconMode.enumNone; } }
        public bool IsLastBackupWarningVisible
        { get { return WarningLastBackupMode != WarningIconMode.enumNone; } }

        public Visibility _slideVisibility = Visibility.Visible;
        public Visibility SlideVisibility
        {
            get { return _slideVisibility; }
            set
            {
                _slideVisibility = value;
                OnPropertyChanged("SlideVisibility");
            }
        }

        #region One Click Backup Header

        /// <summary>
        /// Set by LoadData when the scheduled task exists but the job file does not. TurnOnOff then
        /// sends the create-job notification once and clears the flag.
        /// </summary>
        private bool _isNeedNotifyDB = false;

        /// <summary>
        /// Indicates if the property of "Switch On/Off" is checked or unchecked
        /// </summary>
        private bool _isBackupOn;
        /// <summary>
        /// The switch state. TurnOnOff runs before the field is assigned, so a rejected turn-on or
        /// turn-off leaves the field unchanged and raises no notification.
        /// </summary>
        public bool IsBackupOn
        {
            get { return _isBackupOn; }
            set
            {
                // Setting the current value again does nothing. OnRunNow calls TurnOnOff directly
                // to run an already enabled job.
                if (_isBackupOn == value) { return; }
                if (!TurnOnOff(value, false)) { return; }
                _isBackupOn = value;
                OnUpdateProperties();
                OnPropertyChanged(GetPropertyName(() => IsBackupOn));
                OnPropertyChanged(GetPropertyName(() => IsBackupOff));
            }
        }

        /// <summary>
        /// Only for binding radiobutton of "Off"
        /// </summary>
        private bool IsBackupOff
        {
            // The setter ignores the value it gets and only re-announces both properties, so the
            // "Off" radio button reflects the current _isBackupOn.
            get { return !_isBackupOn; }
            set
            { 
                OnPropertyChanged(GetPropertyName(() => IsBackupOff));
                OnPropertyChanged(GetPropertyName(() => IsBackupOn));
            }
        }

        /// <summary>
        /// Indicates where the current device is one internal hdd
        /// Now has not reference
        /// </summary>
        private bool IsInternalHDD()
        {
            // Network destinations return false. Otherwise the result is the target's IsRemovable
            // flag, which GetDriveInformation sets for every device type except Fixed.
            if (TalriZa.Common.UtilityFunctions.IsNetworkPath(this.BackupDestination))
            {
                return false;
            }
            if (this.TargetDriveInfo != null && this.TargetDriveInfo.IsRemovable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the user to confirm a network target.
        /// </summary>
        /// <returns>If the target is not on the network or the user goes on, return true; If cancelled, return false.</returns>
        private bool CheckAndConfirmNetworkTarget()
        {
             // A known target that is neither reported as a network device nor written as a
             // network path passes without a dialog.
             if (TargetDriveInfo != null
                 && DriveType.Network != TargetDriveInfo.DeviceType
                 && !TalriZa.Common.UtilityFunctions.IsNetworkPath(BackupDestination.Trim()))
            {
                return true;
            }
            // Defaults to Yes, so a network target is accepted silently when the warning
            // preference is unset or false.
            TaskDialogButton result = TaskDialogButton.TaskYesButton;
            bool? isShow = (bool?)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ONE_CLICK_BACKUP_TARGET_WARNING);
            if (isShow != null && (bool)isShow)
            {
                String header = UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARNING_TARGETISNAS_HEADLINE");
                String question = UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARNING_TARGETISNAS_CONFIRMQUESTION");
                String yes = UtilityFunctions.LoadString("IDS_YES");
                String no = UtilityFunctions.LoadString("IDS_NO");
                String cancel = UtilityFunctions.LoadString("IDS_CANCEL");
                bool isVerificationChecked = false;
                result = UtilityFunctions.CreateTaskDialog(header, question, yes, no, cancel, true, out isVerificationChecked);
                // Ticking the verification box and answering Yes turns the preference off, so the
                // dialog is not shown again.
                if (isVerificationChecked && result == TaskDialogButton.TaskYesButton)
                {
                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ONE_CLICK_BACKUP_TARGET_WARNING, false);
                }
            }
            // Cancel returns false and blocks turn-on, and Yes returns true. Any other answer,
            // such as No, opens the configure dialog and then returns true.
            if (result == TaskDialogButton.TaskCancelButton)
            {
                return false;
            }
            else if (result == TaskDialogButton.TaskYesButton)
            {
                return true;
            }
            OnConfigure(null);
            return true;
        }

        #region Limitation
        /// <summary>
        /// Get the result whether the backup source is not available or not.
        /// </summary>
        /// <returns>If it validated, return true; Else return false.</returns>
        private bool IsNLBSourceAvailable()
        {
            // Declared outside the try so the finally block can release the reasons collection
            // whichever way the method exits.
            INBCollection isDefaultSource = null;
            try
            {
                JobData data = new JobData();
                String fileName = VersionControl.OneClickBackupJobFileName;
                String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
                filesPath += fileName;
                // Reads the job file from disk on each call, so the check sees reasons the engine
                // wrote since the last load.
                data.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP, filesPath, false, true);

                IJobData oneclickBackupData = data as IJobData;
                if (oneclickBackupData == null)
                {
                    return false;
                }
                // Looks for a VSS failure reason. The first one found supplies
                // SourceNotAvailableValue, which OnWarningIconMode inserts into the
                // source-not-available message.
                isDefaultSource = oneclickBackupData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_REASONS) as INBCollection;
                for (ulong index = 0; index < isDefaultSource.GetCount(); index++)
                {
                    INBReason isDefaultReason = isDefaultSource.At(index) as INBReason;
                    Failed_Reasons failedReason = (Failed_Reasons)isDefaultReason.GetType();
                    if (Failed_Reasons.ELLEMEX_FAILED_VSS == failedReason)
                    {
                        SourceNotAvailableValue = isDefaultReason.GetValue() as String;
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception, for instance from a missing reasons collection, reports the
                // source as unavailable, which OnUpdateProperties shows as enumSourceNotAvailable.
                return false;
            }
            finally
            {
                if (isDefaultSource != null)
                {
                    UtilityFunctions.DisposeCOMObject(isDefaultSource);
                    isDefaultSource = null;
                }
            }
        }

        /// <summary>
        /// Check whether the current target is valid.
        /// </summary>
        /// <returns>
        /// If valid return true; else return false
        /// </returns>
        private bool IsTargetAvailable()
        {
            // Checks only that a target is configured, that is, info exists with a non-empty root.
            // Reachability is checked by IsTargetAccessible.
            return (TargetDriveInfo != null) && !String.IsNullOrEmpty(TargetDriveInfo.RootPath);
        }

        /// <summary>
        /// Check whether the current target is accessible.
        /// </summary>
        /// <returns>
        /// If accessible return true; else return false
        /// </returns>
        private bool IsTargetAccessible()
        {
            if (TargetDriveInfo != null)
            {
                bool isNetwordPath = false;
                // UNC-style network paths skip DriveInfo, which would not describe them. Local
                // roots must report IsReady.
                if (TalriZa.Common.UtilityFunctions.IsNetworkPath(TargetDriveInfo.RootPath))
                {
                    isNetwordPath = true;
                }
                else
                {
                    try
                    {
                        // DriveInfo throws for roots it cannot parse, and the catch then reports
                        // the target as inaccessible.
                        DriveInfo driveInfo = new DriveInfo(TargetDriveInfo.RootPath);
                        if (!driveInfo.IsReady)
                        {
                            return false;
                        }
                        // A drive letter mapped to a network share goes through the same size
                        // probe as a network path.
                        if (driveInfo.DriveType == System.IO.DriveType.Network)
                        {
                            isNetwordPath = true;
                        }
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                }
                if (isNetwordPath)
                {
                    // A network target whose queried free space and total size are both 0 is
                    // treated as unreachable.
                    TalriZa.AutoBackup.DriveInformation driveInformation = GetDriveInformation(TargetDriveInfo.RootPath);
                    if ((driveInformation != null) && (driveInformation.AvailableFreeSpace == 0) && (driveInformation.TotalSize == 0))
                    {
                        return false;
                    }
                }
            }
            // The stored flag decides in the end. LoadData and OnDeviceChanged set it false for a
            // stored target the engine marks invalid.
            return (TargetDriveInfo != null) && TargetDriveInfo.IsAccessible;
        }

        /// <summary>
        /// Check whether the current target free space is enough for the backup data.
        /// </summary>
        /// <returns>
        /// If enough return false; else return true.
        /// </returns>
        private bool IsTargetNoEnoughSpace() { return TargetFreeSpace < BackUpDataSize; }

        /// <summary>
        /// Check whether it is a long time no backup.
        /// </summary>
        /// <returns>
        /// If true, return true; else return false
        /// </returns>
        private bool IsLongTimeNoBackup()
        {
            // More than 14 days since the last backup. For example, a backup 15 days ago gives
            // TotalDays of about 15, so the method returns true; one 13.9 days ago does not.
            if (DateTime.Now.Subtract(OneClickBackupUIJobData.BackupDateTime).TotalDays > 14)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the last backup was aborted by the user.
        /// </summary>
        private bool IsAbortedByUser()
        {
            // Used by GetTimeleft: a failed run that the user aborted does not start the
            // missed-job countdown.
            if (OneClickBackupUIJobData.IsAborted)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the last backup failed.
        /// </summary>
        private bool IsLastBackupFailed()
        {
            // Compares the engine status of the last run. OnUpdateProperties checks this before
            // IsLastBackupMissed.
            if (OneClickBackupUIJobData.JobExecutionStatus == NBEngineLib.JobStatus.eJobFailed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the planned start of the backup has passed.
        /// </summary>
        private bool IsLastBackupMissed()
        {
            // Seconds from now until the planned start date. A start at 10:00 checked at 10:05
            // gives -300, which counts as missed; zero or more does not.
            long secondsLeft = DateAndTime.DateDiff(DateInterval.Second,
                                DateTime.Now, OneClickBackupUIJobData.JobStartDate, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            if (secondsLeft < 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #endregion

        #region One Click Backup Details

        /// <summary>
        /// Set target when update the whole UI.
        /// </summary>
        public void UpdateTarget(TalriZa.AutoBackup.DriveInformation info)
        {
            // Marks the target as changed only when a backup has already been created and the new
            // root differs from the current one. Otherwise the flag is cleared.
            IJobData jobData = new JobData();
            String fileName = VersionControl.OneClickBackupJobFileName;
            String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
            filesPath += fileName;
            jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP, filesPath, false, true);
            bool backupCreated = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPCREATED);
            // The temporary job object is released as soon as the BACKUPCREATED flag has been
            // read.
            UtilityFunctions.DisposeCOMObject(jobData);
            jobData = null;
            if (backupCreated && (TargetDriveInfo != null) && (info != null) && !TargetDriveInfo.RootPath.Equals(info.RootPath))
            {
                IsTargetChanged = true;
            }
            else
            {
                IsTargetChanged = false;
            }
        }

        /// <summary>
        /// Set source when update the whole UI.
        /// </summary>
        public void UpdateSource(INBCollection srcCollection)
        {
            // Leaves IsSourceChanged at its previous value when either collection is missing or no
            // backup exists yet.
            if (srcCollection == null || SourcePathsColl == null)
            {
                return;
            }
            IJobData jobData = new JobData();
            String fileName = VersionControl.OneClickBackupJobFileName;
            String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
            filesPath += fileName;
            jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP, filesPath, false, true);
            bool backupCreated = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPCREATED);
            UtilityFunctions.DisposeCOMObject(jobData);
            jobData = null;
            if (!backupCreated)
            {
                return;
            }
            // Different counts mean changed. With equal counts, every new path must appear
            // somewhere in the current set; order does not matter.
            IsSourceChanged = !(srcCollection.GetCount() == SourcePathsColl.GetCount());

            if (!IsSourceChanged)
            {
                for (ulong i = 0; i < srcCollection.GetCount(); i++)
                {
                    String path = srcCollection.At(i) as String;
                    bool bIsExist = false;
                    for (ulong j = 0; j < SourcePathsColl.GetCount(); j++)
                    {
                        String onceClickPath = SourcePathsColl.At(j) as String;
                        // string.Equals is ordinal and case-sensitive. For example, {C:\, D:\}
                        // against {D:\, C:\} is unchanged, while "c:\" against "C:\" counts as a
                        // change.
                        if (path.Equals(onceClickPath))
                        {
                            bIsExist = true;
                            break;
                        }
                    }
                    if (!bIsExist)
                    {
                        IsSourceChanged = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Get Backup Data Size.
        /// </summary>
        /// <returns>
        /// Return the size of one click backup data.
        /// </returns>
        public long GetBackupDataSize(INBCollection srcColl = null)
        {
            // Returns 0 before any job has been loaded, without touching the file.
            if (_oneClickBackupData == null)
            {
                return 0;
            }
            IJobData jobData = new JobData();
            String fileName = VersionControl.OneClickBackupJobFileName;
            String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
            filesPath += fileName;
            jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP, filesPath, false, true);
            // The optional collection replaces the source paths only in this temporary copy, so a
            // candidate selection can be sized without saving it.
            if (srcColl != null)
            {
                jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, srcColl);
            }
            // The engine computes the size from the copy's source paths. The copy is then released
            // and never saved.
            long srcsize = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LIVEBACKUP_SOURCE_SIZE);
            UtilityFunctions.DisposeCOMObject(jobData);
            jobData = null;
            return srcsize;
        }

        /// <summary>
        /// Get Destination description
        /// </summary>
        public String GetDestinationDescription(TalriZa.AutoBackup.DriveInformation drive)
        {
            // A configured drive is shown as its volume label, a space and the root path. Null
            // info or an empty root gives the localized no-target text.
            String description = "";
            if (drive != null && !String.IsNullOrEmpty(drive.RootPath))
            {
                description += drive.DriveVolumn;
                description += " ";
                description += drive.RootPath;
            }
            else
            {
                description = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_NO_TARGET");
            }
            return description;
        }


        /// <summary>
        /// Decide if the backup source is whole system.
        /// </summary>
        /// <param name="sourcePathsColl">The source path.</param>
        /// <returns>Backup source is whole system, return true; more sources than fixed drives, return null; else return false.</returns>
        private bool? DecideIfWholeSystem(INBCollection sourcePathsColl)
        {
            // A null or empty source list returns false, so the caller lists partitions.
            if (sourcePathsColl == null || sourcePathsColl.GetCount() <= 0)
            {
                return false;
            }

            DriveInfo[] drivers = DriveInfo.GetDrives();
            if (drivers == null)
            {
                return false;
            }

            try
            {
                Hashtable drivers_hashtable = new Hashtable();
                foreach (DriveInfo driver in drivers)
                {
                    // A drive counts as fixed only when both .NET and the engine's drive-type
                    // query say Fixed.
                    DriveType type = (DriveType)(uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, driver.Name);
                    if (driver != null && driver.DriveType == DriveType.Fixed && type == DriveType.Fixed)
                    {
                        drivers_hashtable.Add(driver.Name, true);
                    }
                }

                Hashtable source_hashtable = new Hashtable();
                for (ulong i = 0; i < sourcePathsColl.GetCount(); i++)
                {
                    String source = sourcePathsColl.At(i) as String;
                    if (!String.IsNullOrEmpty(source))
                    {
                        source_hashtable.Add(source, true);
                    }
                }

                // Every fixed drive name, such as "C:\", must appear as a source string exactly as
                // written. One missing name gives false.
                foreach (DictionaryEntry entry in drivers_hashtable)
                {
                    String driver = entry.Key as String;
                    if (!source_hashtable.ContainsKey(driver))
                    {
                        return false;
                    }
                }
                // With fixed C:\ and D:\, the sources C:\ and D:\ give true, C:\ alone gives
                // false, and C:\, D:\ and E:\ give null.
                if (source_hashtable.Count > drivers_hashtable.Count)
                {
                    return null;
                }
            }
            catch (System.Exception)
            {
            }
            // Reached when all fixed drives are covered and no extra source exists, and also after
            // an exception caught above.
            return true;
        }

        /// <summary>
        /// Get Source description
        /// </summary>
        public String GetSourcePathsDescription(INBCollection sourcePathsColl, bool bAddDefault, out bool? bIsWholeSystem)
        {
            // An empty source list gives an empty description and sets the whole-system flag to
            // false.
            String description = "";
            if ((sourcePathsColl == null) || (sourcePathsColl.GetCount() <= 0))
            {
                bIsWholeSystem = false;
                return description;
            }
            bIsWholeSystem = DecideIfWholeSystem(sourcePathsColl);
            // Both a partial selection (false) and extra sources (null) are described by listing
            // the partitions.
            if (!bIsWholeSystem.HasValue || !bIsWholeSystem.Value)
            {
                description = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_PARTITION");
                description += " ";
                StringBuilder sb = new StringBuilder();
                for (ulong index = 0; index < sourcePathsColl.GetCount(); index++)
                {
                    String path = sourcePathsColl.At(index) as String;
                    if (!String.IsNullOrEmpty(path))
                    {
                        // Each path is bracketed and comma-separated, with the trailing comma
                        // trimmed: C:\ and D:\ become "[C:\],[D:\]" after the partition text.
                        sb.AppendFormat("[{0}],", path);
                    }
                }
                String pathes = sb.ToString();
                // If every entry was empty, the unnamed-partition text replaces the whole
                // description, including the prefix.
                if (String.IsNullOrEmpty(pathes))
                {
                    description = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_UNNAMED_PARTITION");
                }
                else
                {
                    pathes = pathes.TrimEnd(new char[] { ',' });
                    description += pathes;
                }
            }
            else
            {
                description = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WHOLE_SYSTEM");
            }
            // The default suffix is appended after a space in both the whole-system and the
            // partition case.
            if (bAddDefault)
            {
                description += " ";
                description += TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_DEFAULT");
            }
            return description;
        }

        /// <summary>
        /// Loads the job, copies the current view model state into it, saves it to the files
        /// folder, updates the scheduled task, and then refreshes descriptions and warnings. It
        /// returns true only when all of that completes without an exception.
        /// </summary>
        public bool SaveData(INBCollection driveSourceColl = null)
        {
            bool bIsOneClickBackupCreated = false;

            try
            {
                JobData data = new JobData();
                data.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP, VersionControl.OneClickBackupJobFileName, false, true);
                IJobData oneClickJobData = data;
                if (TaskScheduler != null)
                {
                    String taskName = UtilityFunctions.GetUserNameWithJob(VersionControl.OneClickBackupTaskName);
                    // A task the scheduler reports as missed has its status stored as eJobMissed
                    // before the save.
                    if (TaskScheduler.IsTaskMissed(taskName))
                    {
                        oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTATUS,
                                    NBEngineLib.JobStatus.eJobMissed);
                    }
                }
                // Writes the field's current value. When called from TurnOnOff, the field still
                // holds the old state, because the IsBackupOn setter assigns it only after
                // TurnOnOff returns; the new state reaches the scheduler through EnableTask.
                oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_IS_ENABLED, _isBackupOn);
                oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DEFAULT_SOURCEPATH, IsDefaultSourcePath);
                oneClickJobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, SourcePathsColl);
                // The drive collection is released right after being stored, so callers hand it
                // over and must not use it again.
                if (driveSourceColl != null)
                {
                    oneClickJobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM, driveSourceColl);
                    UtilityFunctions.DisposeCOMObject(driveSourceColl);
                    driveSourceColl = null;
                    INBCollection failedReasons = oneClickJobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_REASONS) as INBCollection;
                    ulong index = 0;
                    bool isExist = false;
                    // Finds the first VSS failure reason and removes it. After sources are chosen
                    // again, IsNLBSourceAvailable stops reporting the source as unavailable.
                    for (ulong count = 0; count < failedReasons.GetCount(); count++)
                    {
                        INBReason isDefaultReason = failedReasons.At(count) as INBReason;
                        Failed_Reasons failedReason = (Failed_Reasons)isDefaultReason.GetType();
                        if (Failed_Reasons.ELLEMEX_FAILED_VSS == failedReason)
                        {
                            index = count;
                            isExist = true;
                            break;
                        }
                    }
                    if (isExist)
                    {
                        failedReasons.Remove(index);
                        oneClickJobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_REASONS, failedReasons);
                        UtilityFunctions.DisposeCOMObject(failedReasons);
                        failedReasons = null;
                    }
                }
                // The target is written only when it is accessible. Otherwise the target paths
                // already in the file are kept.
                if (TargetDriveInfo != null && TargetDriveInfo.IsAccessible)
                {
                    INBCollection newtargetPathsColl = new NBCollection();
                    if (newtargetPathsColl != null)
                    {
                        newtargetPathsColl.Add(TargetDriveInfo.RootPath);
                        oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DEFAULT_TARGETPATH, IsDefaultTargetPath);
                        oneClickJobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, newtargetPathsColl);
                        UtilityFunctions.DisposeCOMObject(newtargetPathsColl);
                        newtargetPathsColl = null;
                    }
                }
                oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBINTERVALTIME, JobIntervalTime);

                // The next start is the last backup plus the interval in minutes, or now plus the
                // interval when no backup exists. For example, last 08:00 with interval 60 gives
                // 09:00.
                DateTime jobStartDate = (LastBackupTime == DateTime.MaxValue ? DateTime.Now : LastBackupTime) + new TimeSpan(0, JobIntervalTime, 0);
                oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, jobStartDate);

                oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_SOURCE_CHANGED, IsSourceChanged);
                oneClickJobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_TARGET_CHANGED, IsTargetChanged);
                String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
                filesPath += VersionControl.OneClickBackupJobFileName;
                oneClickJobData.Save(READ_DATA_TYPES.RD_READ_CONFIG, filesPath);

                // A separate elevated scheduler is fetched and released here, apart from the
                // cached TaskSchedulerElevated.
                INBTaskScheduler newScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                if (newScheduler != null)
                {
                    newScheduler.SetAppParams(filesPath);
                    // SetAppParams is called before UpdateTask, the same order TurnOnOff uses
                    // before CreateNewTask.
                    newScheduler.UpdateTask(filesPath, String.Empty);
                    UtilityFunctions.DisposeCOMObject(newScheduler);
                    newScheduler = null;
                }

                // The saved object becomes the current job and is pushed into the UI wrapper
                // before the descriptions and warnings are recomputed from it.
                _oneClickBackupData = oneClickJobData;
                OneClickBackupUIJobData.Data = _oneClickBackupData;
                OnSourceTargetChanged();
                OnUpdateProperties();

                bIsOneClickBackupCreated = true;
            }
            catch (COMException)
            {
            }
            catch (System.Exception)
            {
            }
            // False when a COM or other exception stopped the method before the final assignment.
            return bIsOneClickBackupCreated;
        }
        #endregion

        #region One Click Backup Footer Commands

        private bool _isProgressStatusVisible;
        public bool IsProgressStatusVisible
        {
            get { return _isProgressStatusVisible; }
            set
            {
                // Showing progress forces the status text visible. CanBeSaved becomes its inverse,
                // which makes OnDeviceChanged ignore devices while a run is shown.
                if (value)
                {
                    IsTextBlockStatusVisible = true;
                }
                _isProgressStatusVisible = value;
                CanBeSaved = !_isProgressStatusVisible;
                OnPropertyChanged(GetPropertyName(() => IsProgressStatusVisible));
            }
        }

        public ICommand RunNowCommand
        {
            get
            {
                if (_runNowCommand == null)
                {
                    // The commands are created lazily once and cached. All of them share the same
                    // CanExcute predicate.
                    _runNowCommand = new DelegateCommand<object>(OnRunNow, CanExcute);
                }
                return _runNowCommand;
            }
        }

        public void SetRunBackupProgress(String jobName, int nProgress, String jobType, String backupType)
        {
            // Progress events for other jobs are ignored; the job is matched by item name.
            if (!IsEllemexLIVEBackupJob(jobName))
            {
                return;
            }
            IsProgressStatusVisible = true;
            JobProgress = nProgress;
        }

        public void SetJobStatus(String jobName, String jobStatus, String jobType, String backupType)
        {
            if (!IsEllemexLIVEBackupJob(jobName))
            {
                return;
            }
            // Enum.Parse accepts a member name or a numeric string, such as the "3" passed by
            // OnCancelOneClickBackup. A name that is not a member throws.
            NBEngineLib.JobStatus status = (NBEngineLib.JobStatus)Enum.Parse(typeof(NBEngineLib.JobStatus), jobStatus);
            switch (status)
            {
                // Terminal statuses hide the progress, reset it to 0 and reload from disk, so the
                // last backup time, warnings and countdown reflect the finished run.
                case NBEngineLib.JobStatus.eJobNoStatus:
                case NBEngineLib.JobStatus.eJobCompleted:
                case NBEngineLib.JobStatus.eJobFailed:
                case NBEngineLib.JobStatus.eJobMissed:
                    IsProgressStatusVisible = false;
                    JobProgress = 0;
                    LoadData();
                    break;
                // A started job shows the progress bar. Statuses without a case leave the display
                // unchanged.
                case NBEngineLib.JobStatus.eJobStarted:
                    IsProgressStatusVisible = true;
                    break;
            }
        }

        private int _jobProgress;
        public int JobProgress
        {
            get { return _jobProgress; }
            set
            {
                _jobProgress = value;
                OnPropertyChanged(this.GetPropertyName(() => JobProgress));
                OnPropertyChanged(this.GetPropertyName(() => JobPercent));
            }
        }

        public String JobPercent
        {
            // For example, a progress of 42 gives "42%". JobProgress's setter raises the
            // notification for this property.
            get { return JobProgress.ToString() + "%"; }
        }

        public ICommand MoreCommand
        {
            get
            {
                if (_moreCommand == null)
                {
                    _moreCommand = new DelegateCommand<object>(OnMoreCommand, CanExcute);
                }
                return _moreCommand;
            }
        }

        public ICommand RestoreOneClickBackupCommand
        {
            get
            {
                if (_restoreOneClickBackupCommand == null)
                {
                    _restoreOneClickBackupCommand = new DelegateCommand<object>(OnRestoreOneClickBackup, CanExcute);
                }
                return _restoreOneClickBackupCommand;
            }
        }

        public ICommand ConfigureCommand
        {
            get
            {
                if (_configureCommand == null)
                {
                    _configureCommand = new DelegateCommand<object>(OnConfigure, CanExcute);
                }
                return _configureCommand;
            }
        }

        public ICommand WarningCommand
        {
            get
            {
                if (_warningCommand == null)
                {
                    _warningCommand = new DelegateCommand<object>(OnWarning, CanExcute);
                }
                return _warningCommand;
            }
        }

        public ICommand CancelOneClickBackupCommand
        {
            get
            {
                if (_cancelOneClickBackupCommand == null)
                {
                    _cancelOneClickBackupCommand = new DelegateCommand<object>(OnCancelOneClickBackup, CanExcute);
                }
                return _cancelOneClickBackupCommand;
            }
        }

        public ICommand RequestNavigateCommand
        {
            get
            {
                if (_requestNavigateCommand == null)
                {
                    _requestNavigateCommand = new DelegateCommand<object>(OnRequestNavigateCommand, CanExcute);
                }
                return _requestNavigateCommand;
            }
        }

        public ICommand ShowAllJobsCommand
        {
            get
            {
                return MainCommandsManager.ShowAllJobsCommand;
            }
        }

        public UserControlJobViewViewModel UserControlJobViewViewModel
        {
            get
            {
                // Assumes the main window is a WindowMain whose job overview has this view model
                // type as its DataContext; otherwise the cast throws.
                WindowMain win = EllemexApplication.Current.MainWindow as WindowMain;
                return (UserControlJobViewViewModel)win.UserControlJobOverView.DataContext;
            }
        }

        #endregion

        #region One Click Backup Footer Properties

        /// <summary>
        /// Description of the backup destination
        /// </summary>
        public String BackupDestination
        {
            get { return _backupDestination; }
            set
            {
                _backupDestination = value;
                OnPropertyChanged(GetPropertyName(() => BackupDestination));
            }
        }

        /// <summary>
        /// Description of the backup source
        /// </summary>
        public String BackupData
        {
            get { return _backupData; }
            set
            {
                _backupData = value;
                OnPropertyChanged(GetPropertyName(() => BackupData));
            }
        }

        /// <summary>
        /// Time of the last backup
        /// </summary>
        public DateTime LastBackupTime
        {
            get { return _lastBackupTime; }
            set
            {
                _lastBackupTime = value;
                OnPropertyChanged(GetPropertyName(() => LastBackupTime));
            }
        }

        /// <summary>
        /// Status text of the backup
        /// </summary>
        public String BackupStatus
        {
            get { return _backupStatus; }
            set
            {
                _backupStatus = value;
                OnPropertyChanged(GetPropertyName(() => BackupStatus));
            }
        }

        /// <summary>
        /// Indicate if the details for Destination is visible
        /// </summary>
        public bool IsBackupDestinationVisible
        {
            get { return _isBackupDestinationVisible; }
            set { _isBackupDestinationVisible = value; OnPropertyChanged("IsDestinationVisible"); }
        }

        /// <summary>
        /// Indicates if the details for source visible
        /// </summary>
        public bool IsBackupDataVisible
        {
            get { return _isBackupDataVisible; }
            set
            {
                // Skips the notification when the visibility does not change.
                if (value == _isBackupDataVisible) { return; }
                _isBackupDataVisible = value;
                OnPropertyChanged(this.GetPropertyName(() => IsBackupDataVisible));
            }
        }

        /// <summary>
        /// Show ContentText of TextBlock
        /// </summary>
        public bool IsTextBlockStatusVisible
        {
            get { return _isTextBlockStatusVisible; }
            set
            {
                _isTextBlockStatusVisible = value;
                OnPropertyChanged(GetPropertyName(() => IsTextBlockStatusVisible));
            }
        }

        /// <summary>
        /// Indicates if the source/destination/advanced details can be modified
        /// </summary>
        public bool CanBeSaved
        {
            get { return _canBeSaved; }
            set
            {
                _canBeSaved = value;
                OnPropertyChanged(GetPropertyName(() => CanBeSaved));
            }
        }

        /// <summary>
        /// Indicates if the property of "Last Backup" is visible
        /// </summary>
        public bool IsLastBackupVisible
        {
            get { return _isLastBackupVisible; }
            set
            {
                _isLastBackupVisible = value;
                OnPropertyChanged(GetPropertyName(() => IsLastBackupVisible));
            }
        }

        /// <summary>
        /// Indicates if "What's One Click Backup?" is visible
        /// </summary>
        public bool IsOCBDescVisible
        {
            get { return _isOCBDescVisible; }
            set
            {
                _isOCBDescVisible = value;
                OnPropertyChanged(this.GetPropertyName(() => IsOCBDescVisible));
            }
        }

        /// <summary>
        /// Indicates if "Show more"/"Show less" is visible
        /// </summary>
        public bool IsMoreVisible
        {
            get { return _isMoreVisible; }
            set
            {
                _isMoreVisible = value;
                OnPropertyChanged(this.GetPropertyName(() => IsMoreVisible));
            }
        }

        private bool _isShowMoreDesc;
        /// <summary>
        /// Indicates if text for "Show more"/"Show less" is visible
        /// </summary>
        public bool IsShowMoreDesc
        {
            get { return _isShowMoreDesc; }
            set
            {
                _isShowMoreDesc = value;
                OnPropertyChanged(this.GetPropertyName(() => IsShowMoreDesc));
            }
        }
        #endregion

        #region Follow Event Handlers

        /// <summary>
        /// Event handler: USB plugged or Removed
        /// </summary>
        private void OnDeviceChanged()
        {
            // Ignored while a run is shown, because IsProgressStatusVisible sets CanBeSaved false.
            if (!CanBeSaved)
            {
                return;
            }
            IJobData jobData = new JobData();
            String fileName = VersionControl.OneClickBackupJobFileName;
            String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
            filesPath += fileName;
            jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP, filesPath, false, true);

            // With the default source, the default collection is copied into the active source
            // paths so that the file and the view model agree.
            if (IsDefaultSourcePath)
            {
                SourcePathsColl = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEFAULT_SOURCEPATH) as INBCollection;
                jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, SourcePathsColl);
            }

            INBCollection targetPathsColl = null;
            // With the default target, the default collection becomes the active target; a custom
            // target is read as stored.
            if (IsDefaultTargetPath)
            {
                targetPathsColl = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEFAULT_TARGETPATH) as INBCollection;
                jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, targetPathsColl);
            }
            else
            {
                targetPathsColl = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
            }

            bool isvalidtarget = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_VALID_TARGET);
            // No path gives null. A valid target gets live drive info. An invalid one gets a
            // placeholder with its root and IsAccessible false, which IsTargetAccessible reports
            // as missing, so the enumBackupTargetMissing warning appears.
            TargetDriveInfo = (targetPathsColl == null || targetPathsColl.GetCount() <= 0) ? null :
                                                                                                   (isvalidtarget ? GetDriveInformation(targetPathsColl.At(0) as String) :
                                                                                                   new TalriZa.AutoBackup.DriveInformation
                                                                                                   {
                                                                                                     RootPath = targetPathsColl.At(0) as String,
                                                                                                     IsAccessible = false
                                                                                                   });
            // Saves the recomputed default paths back to the file before the view model takes the
            // object.
            jobData.Save(READ_DATA_TYPES.RD_READ_CONFIG, filesPath);
            _oneClickBackupData = jobData;
            OnSourceTargetChanged();
            OnUpdateProperties();
        }

        private void StartContinuouslyCheckTimer()
        {
            // Elapsed on a System.Timers.Timer runs on a thread-pool thread, so
            // OnContinuouslyCheck runs off the UI thread every 10,000 ms.
            _timerContinuouslyCheck = new System.Timers.Timer();
            _timerContinuouslyCheck.Elapsed += new ElapsedEventHandler(OnContinuouslyCheck);
			_timerContinuouslyCheck.Interval = 10000;
            _timerContinuouslyCheck.Start();
        }

        private void OnContinuouslyCheck(object source, ElapsedEventArgs e)
        {
            try
            {
                //Do not notice user with message box
                lock (this)
                {
                    // lock(this) serialises the periodic refresh with SetCountDownText and
                    // SetCountDownTextForJobMissed, which lock the same object.
                    OnUpdateProperties();
                }
            }
            catch (Exception)
            {
            }
        }
        private void StartCountDownTimer()
        {
            IsTextBlockStatusVisible = true;
            // A new wrapper is built from the current job data, so NextRun reflects the latest
            // start date.
            _oneClickBackupUIJobData = new UIJobData(_oneClickBackupData, true);

            _timerCountDown = new System.Timers.Timer();
            _timerCountDown.Elapsed += new ElapsedEventHandler(CountDownElapsed);
            // Ticks once per second. Each tick recomputes the remaining time and the status text.
            _timerCountDown.Interval = 1000;
            _timerCountDown.Start();
        }

        private void CountDownElapsed(object source, ElapsedEventArgs e)
        {
            SetCountDownText();
        }

        /// <summary>
        /// Formats the time left. 0 gives the run-now text; more than 7200 s gives hours and more
        /// than 120 s gives minutes, both rounded up; anything else gives seconds.
        /// </summary>
        private String GetCountDownText(long lTimeLeft)
        {
            if (lTimeLeft == 0)
            {
                return TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_RUN_NOW");
            }
            else
            {
                // The loaded text is used as a format string, with the count as {0} and the unit
                // text as {1}.
                String text = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_NEXTRUN");
                // For example, 7201 s gives 2 hours with a remainder of 1, so 3 hours. 7200 s
                // falls to minutes and gives 120. 150 s gives 3 minutes, and 120 s gives 120
                // seconds.
                if (lTimeLeft > (2 * 60 * 60))
                {
                    long remainder = lTimeLeft % (60 * 60);
                    lTimeLeft /= (60 * 60);
                    if (remainder != 0)
                    {
                        lTimeLeft++;
                    }
                    text = String.Format(text, lTimeLeft,
                                         TalriZa.Common.UtilityFunctions.LoadString("IDS_HOUR"));
                }
                else if (lTimeLeft > (2 * 60))
                {
                    long remainder = lTimeLeft % 60;
                    lTimeLeft /= 60;
                    if (remainder != 0)
                    {
                        lTimeLeft++;
                    }
                    text = String.Format(text, lTimeLeft,
                                         TalriZa.Common.UtilityFunctions.LoadString("IDS_MINUTE"));
                }
                else
                {
                    text = String.Format(text, lTimeLeft,
                                         TalriZa.Common.UtilityFunctions.LoadString("IDS_SECONDS"));
                }
                return text;
            }
        }

        private void SetCountDownText()
        {
            lock (this)
            {
                // No countdown is shown while the switch is off or a destination warning is
                // active, so the warning text set by OnUpdateProperties stays.
                if (!IsBackupOn)
                {
                    return;
                }
                if (WarningIconMode.enumNone != WarningDestinationMode)
                {
                    return;
                }

                if (_timerCountDown != null)
                {
                    // GetTimeleft may itself stop this timer and start the missed-job countdown. A
                    // result of exactly 0 stops both timers.
                    long timeleft = GetTimeleft();
                    if (timeleft == 0)
                    {
                        DisposeTimerAndRunTask();
                        return;
                    }
                    BackupStatus = GetCountDownText(timeleft);
                }
            }
        }

        /// <summary>
        /// Only disposes the timers. Running the task at zero is done by
        /// SetCountDownTextForJobMissed calling OnRunNow.
        /// </summary>
        private void DisposeTimerAndRunTask()
        {
            DisposeCountDownTimer();
        }

        /// <summary>
        /// Stops and clears both countdown timers. Clearing them lets StartCountDownTimer and
        /// StartJobMissedCountDownTimer create fresh ones.
        /// </summary>
        private void DisposeCountDownTimer()
        {
            if (_timerCountDown != null)
            {
                _timerCountDown.Stop();
                _timerCountDown.Dispose();
                _timerCountDown = null;
            }
            if (_jobmissedTimer != null)
            {
                _jobmissedTimer.Stop();
                _jobmissedTimer = null;
            }
        }
        #endregion

        #region Count down and status update
        private long GetTimeleft()
        {
            long lJobTimeLeft = 0;
            // A missed run, or a failed run not aborted by the user, switches to the 119-second
            // countdown. The one-second timer is stopped but kept, and the DispatcherTimer is
            // started through the owner's dispatcher so it ticks on the UI thread.
            if (IsLastBackupMissed() || (IsLastBackupFailed() && !IsAbortedByUser()))
            {
                _lJobMissedLeftTime = (long)_timeSpanForMissedJob.Subtract(new TimeSpan(0, 0, 1)).TotalSeconds;
                lJobTimeLeft = _lJobMissedLeftTime;
                _owner.Dispatcher.BeginInvoke(new Action(() => { StartJobMissedCountDownTimer(); }));
                _timerCountDown.Stop();
            }
            else
            {
                // Otherwise the result is the seconds from now until the UI wrapper's NextRun.
                lJobTimeLeft = DateAndTime.DateDiff(DateInterval.Second,
                                DateTime.Now, _oneClickBackupUIJobData.NextRun, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            }            
            return lJobTimeLeft;
        }

        private void StartJobMissedCountDownTimer()
        {
            _jobmissedTimer = new DispatcherTimer();
            _jobmissedTimer.Tick += new EventHandler(_jobmissedTimer_Tick);
            _jobmissedTimer.Interval = new TimeSpan(0, 0, 1);
            _jobmissedTimer.Start();
        }

        void _jobmissedTimer_Tick(object sender, EventArgs e)
        {
            // Counts down 119, 118, … 0. At 0, SetCountDownTextForJobMissed disposes the timers
            // and runs the job, so the counter does not go below 0 while the timer is alive.
            if (_lJobMissedLeftTime >= 0)
            {
                _lJobMissedLeftTime--;
                SetCountDownTextForJobMissed();
            }
        }

        private void SetCountDownTextForJobMissed()
        {
            lock (this)
            {
                if (!IsBackupOn)
                {
                    return;
                }
                else if (_jobmissedTimer != null)
                {
                    // The counter is read under the same lock as the other countdown paths.
                    long timeleft = _lJobMissedLeftTime;
                    BackupStatus = GetCountDownText(timeleft);
                    if (timeleft == 0)
                    {
                        DisposeTimerAndRunTask();
                        // With the switch on, OnRunNow calls TurnOnOff(true, true), which saves,
                        // enables and runs the task without the network-target prompt.
                        OnRunNow(null);
                    }

                }
            }
        }

        private void OnSourceTargetChanged()
        {
            // Refreshes the destination and source descriptions and _isWholeSystemSelected, which
            // OnUpdateProperties reads next.
            BackupDestination = GetDestinationDescription(TargetDriveInfo);
            BackupData = GetSourcePathsDescription(SourcePathsColl, IsDefaultSourcePath, out _isWholeSystemSelected);
            // The source row shows when sources exist and either the switch is on or a target is
            // configured.
            IsBackupDataVisible = (IsBackupOn || (!IsBackupOn && IsTargetAvailable())) 
                && (SourcePathsColl != null && SourcePathsColl.GetCount() != 0);
        }

        private void OnUpdateProperties()
        {
            // WarningBackupDataMode and WarningDestinationMode
            WarningIconMode warnningType = WarningIconMode.enumNone;
            // Destination precedence: a configured target is checked for being missing first and
            // for being full second. Without a target, the no-target warning appears only if a
            // backup was made before; otherwise no warning is shown.
            if (IsTargetAvailable())
            {
                if (!IsTargetAccessible())
                {
                    BackupStatus = TalriZa.Common.UtilityFunctions.LoadString("IDS_NLB_TARGET_IS_MISSING");
                    warnningType = WarningIconMode.enumBackupTargetMissing; // change UI, let user know something is wrong
                }
                else if (IsTargetNoEnoughSpace())
                {
                    BackupStatus = TalriZa.Common.UtilityFunctions.LoadString("IDS_NLB_TARGET_NO_FREE_SPACE");
                    warnningType = WarningIconMode.enumBackupTargetFull;
                }
            }
            else if (IsBackuped())
            {
                warnningType = WarningIconMode.enumNoTargetAvailable;
            }
            WarningDestinationMode = warnningType;

            warnningType = WarningIconMode.enumNone;
            // Only false, a partial selection, gives the incomplete-system warning. A VSS failure
            // reason overrides it with enumSourceNotAvailable.
            if (_isWholeSystemSelected.HasValue && !_isWholeSystemSelected.Value)
            {
                warnningType = WarningIconMode.enumNotCompleteSystem;
            }
            if (!IsNLBSourceAvailable())
            {
                //VSS fail reason.
                warnningType = WarningIconMode.enumSourceNotAvailable;
            }

            WarningBackupDataMode = warnningType;

            // WarningLastBackupMode
            warnningType = WarningIconMode.enumNone;
            // With the switch off, the status reads "not planned" and a backup older than 14 days
            // warns. With it on, a failed run is reported ahead of a missed one.
            if (!IsBackupOn)
            {
                BackupStatus = TalriZa.Common.UtilityFunctions.LoadString("IDS_NLB_NOT_PLANNED");
                if (IsLongTimeNoBackup())
                {
                    warnningType = WarningIconMode.enumLongTimeNoBackup;
                }
            }
            else if (IsLastBackupFailed())
            {
                warnningType = WarningIconMode.enumLastBackupFailed;
            }
            else if (IsLastBackupMissed())
            {
                warnningType = WarningIconMode.enumLastBackupMissed;
            }
            WarningLastBackupMode = warnningType;
            // The countdown text is filled in here only when no status text has been set yet.
            // After that the one-second timer keeps it current.
            if (String.IsNullOrEmpty(BackupStatus))
            {
                SetCountDownText();
            }
        }
        #endregion

        #region Private illuminate methods

        /// <summary>
        /// Counts drives the same way DecideIfWholeSystem does: both .NET and the engine query must
        /// report Fixed.
        /// </summary>
        private ulong GetFixedDriveCount()
        {
            DriveInfo[] drivers = DriveInfo.GetDrives();
            if (drivers == null)
            {
                return 0;
            }
            ulong count = 0;
            foreach (DriveInfo driver in drivers)
            {
                DriveType type = (DriveType)(uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, driver.Name);
                if (driver != null && driver.DriveType == DriveType.Fixed && type == DriveType.Fixed)
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Matches the drive item's symbolic link string against each source path and returns true
        /// at the first equal one.
        /// </summary>
        [Obsolete("This method is obsolete and keep codes for a future version.")]
        private bool IsSourceDrive(DriveBackupItem driveInfo)
        {
            bool ret = false;
            if (driveInfo != null)
            {
                for(ulong index = 0;index<SourcePathsColl.GetCount();index++)
                {
                    String symbollink = SourcePathsColl.At(index) as String;
                    String sourceDrive = driveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_SYMBOLINK) as String;
                    if (symbollink == sourceDrive)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }
        [Obsolete("This method is obsolete and keep codes for a future version.")]
        private INBCollection GetSourceDriveItems()
        {
            // Two passes. The first marks source drives as checked and records their disc numbers;
            // the second returns every drive item on those discs. A source C: on disc 0 therefore
            // brings in all partitions of disc 0.
            INBCollection driveInfos = App.GetDrivesInfo() as INBCollection;
            if (driveInfos == null || driveInfos.GetCount() <= 0)
            {
                return null;
            }
            List<int> discnumbers = new List<int>();
            NBCollection sourceItems = new NBCollection();
            for (ulong index = 0; index < driveInfos.GetCount(); index++)
            {
                DriveBackupItem driveItem = driveInfos.At(index) as DriveBackupItem;
                if (driveItem != null && IsSourceDrive(driveItem))
                {
                    driveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED, true);
                    int discnumber = (int)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);
                    bool isExist = false;
                    // Keeps the disc number list free of duplicates before adding a number.
                    for (int i = 0; i < discnumbers.Count; i++)
                    {
                        if (discnumber == discnumbers[i])
                        {
                            isExist = true;
                        }
                    }
                    if (!isExist)
                    {
                        discnumbers.Add(discnumber);
                    }
                }
            }
            for (ulong index = 0; index < driveInfos.GetCount(); index++)
            {
                DriveBackupItem driveItem = driveInfos.At(index) as DriveBackupItem;
                if (driveItem != null)
                {
                    int discnumber = (int)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);
                    bool isExist = false;
                    for (int i = 0; i < discnumbers.Count; i++)
                    {
                        if (discnumber == discnumbers[i])
                        {
                            isExist = true;
                        }
                    }
                    if (isExist)
                    {
                        sourceItems.Add(driveItem);
                    }
                }
            }
            // Releases the drive list. The selected items stay referenced by sourceItems.
            UtilityFunctions.DisposeCOMObject(driveInfos);
            driveInfos = null;
            return sourceItems;
        }
        /// <summary>
        /// Builds the page state from the job file and the scheduler: switch state, last backup,
        /// paths, target info and warnings. It then starts the countdown if the switch is on and
        /// saves the resolved paths back.
        /// </summary>
        private void LoadData()
        {
            _oneClickBackupData = new JobData();

            READ_DATA_TYPES type = READ_DATA_TYPES.RD_READ_CONFIG_ONE_CLICK_BACKUP;
            String taskName = TalriZa.Common.UtilityFunctions.GetUserNameWithJob(VersionControl.OneClickBackupTaskName);
            String fileName = VersionControl.OneClickBackupJobFileName;
            String filesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
            filesPath += fileName;
            // Defaults to off. The scheduler decides the state only when it exists and the job
            // file is present.
            _isBackupOn = false;

            if (TaskScheduler != null && File.Exists(filesPath))
            {
                bool isRunning = false;
                isRunning = TaskScheduler.IsTaskRunning(taskName);
                // The out parameter writes _isBackupOn directly and bypasses the IsBackupOn
                // setter, so TurnOnOff is not triggered while loading.
                TaskScheduler.IsTaskEnable(taskName, out _isBackupOn);

                // After a cancel from the UI, a task that is still running and enabled is shown as
                // off.
                if (isRunning && _isBackupOn && _bIsCancelOnUI)
                {
                    _isBackupOn = false;
                }
            }
            // A scheduled task without a job file sets the flag that makes TurnOnOff send the
            // create notification.
            if (TaskScheduler != null && TaskScheduler.IsTaskExist(taskName) && !File.Exists(filesPath))
            {
                _isNeedNotifyDB = true;
            }
            _oneClickBackupData.Load(type, fileName, false, true);
            JobIntervalTime = (int)_oneClickBackupData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBINTERVALTIME);
            bool backupCreated = _oneClickBackupData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPCREATED);
            LastBackupTime = _oneClickBackupData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPDATE);
            try
            {
                // The date converter decides whether the last backup has text to show. A null or
                // empty result hides the row, and a conversion error leaves the visibility
                // unchanged.
                JobDateTimeConverter jobDateTimeConvertor = new JobDateTimeConverter();
                Object strLastBackup = jobDateTimeConvertor.Convert(LastBackupTime, null, null, null);
                if (null == strLastBackup)
                {
                    IsLastBackupVisible = false;
                }
                else
                {
                    IsLastBackupVisible = !String.IsNullOrEmpty(strLastBackup.ToString());
                }
            }
            catch
            {
            }

            // The status text row is shown only once a backup has been created.
            IsTextBlockStatusVisible = backupCreated;
            IsDefaultSourcePath = (bool)_oneClickBackupData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DEFAULT_SOURCEPATH);
            // The active sources come from the default or the custom collection. When non-empty,
            // they are written into the source path collection so that the saved file holds the
            // resolved list.
            SourcePathsColl = _oneClickBackupData.GetCollection(IsDefaultSourcePath ?
                NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEFAULT_SOURCEPATH :
                NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as INBCollection;
            if (SourcePathsColl != null && SourcePathsColl.GetCount() > 0)
            {
                _oneClickBackupData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, SourcePathsColl);
            }
            IsDefaultTargetPath = (bool)_oneClickBackupData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DEFAULT_TARGETPATH);
            
            INBCollection targetPathsColl = null;
            if (IsDefaultTargetPath)
            {
                targetPathsColl = _oneClickBackupData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEFAULT_TARGETPATH) as INBCollection;
                _oneClickBackupData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, targetPathsColl);;
                
                // Starts an asynchronous UPnP scan only when the NAS restriction check returns
                // false. A found device can reload the default target through OnDeviceChanged.
                if(!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    //Asynchronous scan the device
                    _upnpScanner.UPnPDeviceFound += new TalriZa.Common.UPnPScanner.UPnPDeviceFoundHandler(_upnpScanner_UPnPDeviceFound);
                    _upnpScanner.UPnPScanFinish += new TalriZa.Common.UPnPScanner.UPnPScanFinishHandler(_upnpScanner_UPnPScanFinish);
                    _upnpScanner.StartUPnPScanning();
                }
            }
            else
            {
                targetPathsColl = _oneClickBackupData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
            }
            bool isvalidtarget = _oneClickBackupData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_VALID_TARGET);
            // Same target resolution as in OnDeviceChanged: null without a path, live info for a
            // valid target, and an inaccessible placeholder otherwise.
            TargetDriveInfo = (targetPathsColl == null || targetPathsColl.GetCount() <= 0 ) ? null : 
                                                                                                   (isvalidtarget ? GetDriveInformation(targetPathsColl.At(0) as String) :
                                                                                                   new TalriZa.AutoBackup.DriveInformation 
                                                                                                   {
                                                                                                     RootPath = targetPathsColl.At(0) as String,
                                                                                                     IsAccessible = false
                                                                                                   });
            // The wrapper must hold the new data before OnSourceTargetChanged and
            // OnUpdateProperties read its dates and status.
            OneClickBackupUIJobData.Data = _oneClickBackupData;
            OnSourceTargetChanged();
            OnUpdateProperties();
            // With the switch on, the countdown is restarted from fresh data and the description
            // text is hidden.
            if (IsBackupOn)
            {
                DisposeCountDownTimer();
                StartCountDownTimer();
                IsOCBDescVisible = false;
            }

            // Saves the resolved source and target collections back to the job file.
            _oneClickBackupData.Save(READ_DATA_TYPES.RD_READ_CONFIG, filesPath);
        }

        /// <summary>
        /// Returns null for an empty path. Network paths are sized, labelled and typed through
        /// engine queries, and local paths through DriveInfo. An exception leaves the remaining
        /// fields at their defaults.
        /// </summary>
        private TalriZa.AutoBackup.DriveInformation GetDriveInformation(String rootPath)
        {
            TalriZa.AutoBackup.DriveInformation targetInfo = null;
            if (!String.IsNullOrEmpty(rootPath))
            {
                targetInfo = new TalriZa.AutoBackup.DriveInformation();
                targetInfo.RootPath = rootPath;
                try
                { 
                    if (TalriZa.Common.UtilityFunctions.IsNetworkPath(targetInfo.RootPath))
                    {
                        targetInfo.TotalSize = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DEVICE_TOTAL_SIZE, targetInfo.RootPath);
                        targetInfo.AvailableFreeSpace = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DEVICE_FREE_SIZE, targetInfo.RootPath);
                        targetInfo.DriveVolumn = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_NETWORK_DRIVE_LABEL, targetInfo.RootPath);
                        targetInfo.DeviceType = (System.IO.DriveType)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, targetInfo.RootPath);
                    }
                    else
                    {
                        DriveInfo info = new DriveInfo(targetInfo.RootPath);
                        if (info != null)
                        {
                            targetInfo.DriveVolumn = info.VolumeLabel;
                            targetInfo.AvailableFreeSpace = info.AvailableFreeSpace;
                            targetInfo.TotalSize = info.TotalSize;
                            targetInfo.DeviceType = info.DriveType;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                // Every type except Fixed counts as removable, including Network and DriveType's
                // default Unknown when the queries above failed.
                targetInfo.IsRemovable = (targetInfo.DeviceType == System.IO.DriveType.Fixed) ? false : true;
            }
            return targetInfo;
        }

        private bool IsEllemexLIVEBackupJob(String jobName)
        {
            // Job events are matched to this job by comparing names with the wrapper's ItemName.
            return jobName == OneClickBackupUIJobData.ItemName;
        }

        /// <summary>
        /// Determines whether [is backuped].
        /// </summary>
        /// <returns></returns>
        private bool IsBackuped()
        {
            // DateTime.MaxValue is the "no backup yet" marker set at field initialisation.
            return LastBackupTime != DateTime.MaxValue;
        }

        #endregion

        #region Events Handler
        private void OnRunNow(object parameter)
        {
            // When the switch is already on, TurnOnOff is called directly, because the setter
            // would ignore an unchanged value. When it is off, the setter also runs the
            // network-target confirmation.
            if (IsBackupOn)
            {
                TurnOnOff(true, true);
            }
            else
            {
                this.IsBackupOn = true;
            }
        }

        private void OnRestoreOneClickBackup(object parameter)
        {
            try
            {
                if (_oneClickBackupData == null)
                {
                    return;
                }
                // Starts the restore wizard for this job's GUID, so restoring begins from the
                // one-click backup.
                String taskGuid = OneClickBackupUIJobData.JobGuid;
                WindowMain win = (WindowMain)EllemexApplication.Current.MainWindow;
                win.StartWizard(WizardType.Restore_FileAndDrive,
                                                TaskStatus.None,
                                                taskGuid,
                                                new WizardOptions(null));
            }
            catch (Exception e)
            {
                // Exceptions from starting the wizard are swallowed.
                e.ToString();
            }
        }

        private void OnConfigure(object parameter)
        {
            // Opens the configuration dialog modally, owned by the main window.
            WindowConfigureOneClickBackup windowConfigure = new WindowConfigureOneClickBackup();
            if (windowConfigure != null)
            {
                windowConfigure.Owner = EllemexApplication.Current.MainWindow;
                windowConfigure.ShowDialog();
            }
        }

        private void OnCancelOneClickBackup(object parameter)
        {
            String taskName = TalriZa.Common.UtilityFunctions.GetUserNameWithJob(VersionControl.OneClickBackupTaskName);
            // StopRunningJob is given the task name. When it returns false, SetJobStatus is fed
            // fixed status, type and backup-type strings; the status is parsed by Enum.Parse
            // there.
            if (TalriZa.Common.UtilityFunctions.StopRunningJob(taskName, NBBackupType.eDriveNormalBackup, false).Equals(false))
            {
                SetJobStatus(taskName, "3", "28", "5");
            }
        }

        private void OnRequestNavigateCommand(object parameter)
        {
            // Navigation requests lead to the same restore wizard as the restore command.
            OnRestoreOneClickBackup(parameter);
        }

        private void OnMoreCommand(object parameter)
        {
            // Shows the long description and hides the "Show more" link. TurnOnOff restores both
            // when the switch is turned off.
            IsShowMoreDesc = true;
            IsMoreVisible = false;
        }

        #region warning

        /// <summary>
        /// First Version: popup message box for warning
        /// </summary>
        private void OnWarning(object parameter)
        {
            // The view passes a string naming the warning icon that was clicked. An unknown name
            // leaves enumNone, and no dialog is shown.
            String strParameter = parameter as String;
            if (strParameter == null)
            {
                return;
            }
            WarningIconMode warningMode = WarningIconMode.enumNone;
            switch (strParameter)
            {
                case "Destination":
                    warningMode = WarningDestinationMode;
                    break;
                case "LastBackup":
                    warningMode = WarningLastBackupMode;
                    break;
                case "BackupData":
                    warningMode = WarningBackupDataMode;
                    break;
                default:
                    break;
            }
            OnWarningIconMode(warningMode);
        }

        /// <summary>
        /// Shows the dialog for a warning mode. The result is set only for the yes/no dialogs;
        /// close-only dialogs and enumNone return null. TurnOnOff reads the target-full result.
        /// </summary>
        private bool? OnWarningIconMode(WarningIconMode mode)
        {
            bool? bResult = null;
            switch (mode)
            {
                // For the First Version:
                // Guide user to configurate the settings of one click backup, 
                // so that it can keep the sostemand and datum safe 
                // Action: tell user that how long time has past since last time and ask him to run his job
                case WarningIconMode.enumLastBackupMissed:
                    {
                        #region Messagebox for missed
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD3");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE3");
                        String btnYes = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_YES");
                        String btnNo = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_NO");
                        // Answering Yes to the missed-backup dialog runs the backup now.
                        bResult = TalriZa.Common.UtilityFunctions.ShowTaskDialog(head, detail, btnYes, btnNo, String.Empty);

                        if (bResult != null && (bool)bResult)
                        {
                            OnRunNow(null);
                        }
                        #endregion
                        break;
                    }
                // For the First Version:
                // Action: tell user that why the job is failed 
                case WarningIconMode.enumLastBackupFailed:
                    {
                        #region Failed Message
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD2");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE2");
                        String btnYes = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_YES");
                        String btnNo = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_NO");
                        // Answering Yes to the failed-backup dialog runs the backup again.
                        bResult = TalriZa.Common.UtilityFunctions.ShowTaskDialog(head, detail, btnYes, btnNo, String.Empty);
                        if (bResult != null && (bool)bResult)
                        {
                            OnRunNow(null);
                        }
                        #endregion
                        break;
                    }
                // Tell user that there is no target available
                case WarningIconMode.enumNoTargetAvailable:
                    {
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD8");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE8");
                        String btnClose = TalriZa.Common.UtilityFunctions.LoadString("IDS_CLOSE");
                        // Close-only dialog; its result is not used.
                        UtilityFunctions.ShowTaskDialog(head, detail, btnClose, String.Empty, String.Empty);
                        break;
                    }
                // For the First Version:
                // Action: tell user that the destination is missing --> plugin your hard-disk and retry
                case WarningIconMode.enumBackupTargetMissing:
                    {
                        #region Destination is Missing
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD4");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE4");
                        String btnYes = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_YES");
                        String btnNo = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_NO");
                        // Answering Yes runs the backup, which checks again through TurnOnOff
                        // whether the target is reachable.
                        bResult = TalriZa.Common.UtilityFunctions.ShowTaskDialog(head, detail, btnYes, btnNo, String.Empty);
                        if (bResult != null && (bool)bResult)
                        {
                            OnRunNow(null);
                        }
                        #endregion
                        break;
                    }
                // For the First Version:
                // Action: tell user that there is a long time that they did not make an one click backup
                // Methodology: show a warning tag on window, when clicked, pop up a box to explain the message
                case WarningIconMode.enumLongTimeNoBackup:
                    {
                        #region Long Time No Backup
                        // Convert.ToInt32 rounds the elapsed days to the nearest whole number,
                        // with halves going to even: 14.6 gives 15 and 14.5 gives 14.
                        int days = Convert.ToInt32(DateTime.Now.Subtract(OneClickBackupUIJobData.BackupDateTime).TotalDays);
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD1");
                        // Formatting is skipped when a resource string did not load, so an empty
                        // text does not reach String.Format.
                        if (!String.IsNullOrEmpty(head))
                        {
                            head = String.Format(head, days);
                        }
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE1");
                        if (!String.IsNullOrEmpty(detail))
                        {
                            detail = String.Format(detail, days);
                        }
                        String btnOK = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_YES");
                        String btnCancel = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_NO");

                        bResult = TalriZa.Common.UtilityFunctions.ShowTaskDialog(head, detail, btnOK, btnCancel, String.Empty);
                        if (bResult != null && (bool)bResult)
                        {
                            OnRunNow(null);
                        }
                        #endregion
                        break;
                    }
                // Tell user: This device is full, you need to plugin a new device or change the target
                // Allow customers to: A. view the FreeSpace required, on the details page B. click close
                case WarningIconMode.enumBackupTargetFull:
                    {
                        #region Backup Target is Full
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD5");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE5");
                        String btnYes = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_YES");
                        String btnNo = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_NO");
                        // Answering Yes opens the configuration dialog instead of running the
                        // backup.
                        bResult = TalriZa.Common.UtilityFunctions.ShowTaskDialog(head, detail, btnYes, btnNo, String.Empty);
                        if (bResult != null && (bool)bResult)
                        {
                            OnConfigure(null);
                        }
                        #endregion
                        break;
                    }

                // ignore. now has not reference.
                case WarningIconMode.enumIsInternalHDD:
                    {
                        #region HDD is Internal
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD6");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE6");
                        String btnYes = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_YES_DISPLAY");
                        String btnNo = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_NO_CHANGE");
                        // Yes opens the configuration dialog, as for a full target.
                        bResult = TalriZa.Common.UtilityFunctions.ShowTaskDialog(head, detail, btnYes, btnNo, String.Empty);
                        if (bResult != null && (bool)bResult)
                        {
                            OnConfigure(null);
                        }
                        #endregion
                        break;
                    }
                case WarningIconMode.enumNotCompleteSystem:
                    {
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD7");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_MESSAGE7");
                        String btnClose = TalriZa.Common.UtilityFunctions.LoadString("IDS_CLOSE");
                        // Explains the incomplete-system warning; its result is not used.
                        UtilityFunctions.ShowTaskDialog(head, detail, btnClose, String.Empty, String.Empty);
                        break;
                    }
                case WarningIconMode.enumSourceNotAvailable:
                    {
                        String head = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONE_CLICK_BACKUP_WARINING_HEAD7");
                        String detail = TalriZa.Common.UtilityFunctions.LoadString("IDS_DRIVE_BACKUP_SOURCE_VOLUME_CHANGED");
                        // The resource uses a printf-style %s, which is turned into {0} so
                        // String.Format can insert the missing source's value.
                        detail = detail.Replace("%s", "{0}");
                        detail = String.Format(detail, SourceNotAvailableValue);
                        String btnClose = TalriZa.Common.UtilityFunctions.LoadString("IDS_CLOSE");
                        UtilityFunctions.ShowTaskDialog(head, detail, btnClose, String.Empty, String.Empty);
                        break;
                    }

                default:
                    break;
            }
            return bResult;
        }
        #endregion
        #endregion

        /// <summary>
        /// Standard dispose pattern: it releases the resources and then suppresses finalisation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Removes the static event subscription, stops the countdown timers, releases the COM
            // objects held by this page and stops the periodic check timer.
            WindowMain.DeviceChanged -= OnDeviceChanged;
            DisposeCountDownTimer();

            if (_oneClickBackupData != null)
            {
                UtilityFunctions.DisposeCOMObject(_oneClickBackupData);
                _oneClickBackupData = null;
            }
            if (_taskScheduler != null)
            {
                UtilityFunctions.DisposeCOMObject(_taskScheduler);
                _taskScheduler = null;
            }
            if (_taskSchedulerElevated != null)
            {
                UtilityFunctions.DisposeCOMObject(_taskSchedulerElevated);
                _taskSchedulerElevated = null;
            }

            // This timer field is static, so disposing any instance stops the periodic check
            // shared by the class.
            if (_timerContinuouslyCheck != null)
            {
                _timerContinuouslyCheck.Stop();
                _timerContinuouslyCheck.Dispose();
                _timerContinuouslyCheck = null;
            }
        }

        /// <summary>
        /// Set by TurnOnOff to the inverse of the requested state. LoadData reads it to show a
        /// still-running task as off after a cancel from the UI.
        /// </summary>
        bool _bIsCancelOnUI;
        /// <summary>
        /// Carries out the switch and returns false to block it. Turning on checks the driver,
        /// target and sources first. Both directions then need the elevated scheduler, save the
        /// job, create or enable the task, and update the countdown and panel state.
        /// </summary>
        private bool TurnOnOff(bool isOn, bool checkNetworkTarget)
        {
            // Assigned before any early return, so even a rejected turn-on clears the cancel
            // marker.
            _bIsCancelOnUI = !isOn;
            if (isOn)
            {
                // Installed backup drivers            
                if (TalriZa.Common.UtilityFunctions.CheckAndInstallBackupDriver() == false)
                {
                    return false;
                }
                bool isShowWarning = false;
                if (IsTargetAvailable())
                {
                    if (!IsTargetAccessible())
                    {
                        OnWarningIconMode(WarningIconMode.enumBackupTargetMissing);
                        isShowWarning = true;
                    }
                    else if (IsTargetNoEnoughSpace())
                    {
                        // For a full target, Yes opens the configuration and blocks turn-on. No,
                        // or a closed dialog, lets turn-on continue onto the full target.
                        bool? isTimeOut = OnWarningIconMode(WarningIconMode.enumBackupTargetFull);
                        if (isTimeOut != null && (bool)isTimeOut)
                        {
                            isShowWarning = true;
                        }
                    }
                    // The network prompt runs when checkNetworkTarget is false, which is the case
                    // for the IsBackupOn setter. OnRunNow passes true and skips it.
                    if(!checkNetworkTarget)
                    {
                        isShowWarning = isShowWarning || !CheckAndConfirmNetworkTarget();
                    }
                }
                else
                {
                    // Without a configured target, the no-target dialog is shown and turn-on is
                    // blocked.
                    OnWarningIconMode(WarningIconMode.enumNoTargetAvailable);
                    isShowWarning = true;
                }
                if (isShowWarning)
                {
                    return false;
                }
                // Without sources, the configuration dialog opens and turn-on is blocked. A source
                // picked there reaches the job only through a later save.
                if (SourcePathsColl == null || SourcePathsColl.GetCount() <= 0)
                {
                    OnConfigure(null);
                    return false;
                }
            }
            else
            {
                // Turning off while progress is shown first cancels the running job.
                if (IsProgressStatusVisible)
                {
                    this.OnCancelOneClickBackup(null);
                }
            }
            // The elevated scheduler is required in both directions; without it the switch is
            // rejected before anything is saved.
            if (TaskSchedulerElevated == null)
            {
                return false;
            }
            if (isOn)
            {
                // Turning on pins the current paths as custom. After that, OnDeviceChanged no
                // longer swaps in default sources or targets.
                IsDefaultSourcePath = false;
                IsDefaultTargetPath = false;
            }
            
            // A failed save blocks the switch, and IsBackupOn keeps its old value.
            if (!SaveData())
            {
                return false;
            }

            String filesPath = Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
            String filename = filesPath + VersionControl.OneClickBackupJobFileName;
            String userName = TalriZa.Common.UtilityFunctions.GetUserNameWithJob(VersionControl.OneClickBackupTaskName);
            bool bJobNotExist = false;
            // Creates the task when it does not exist. When CreateNewTask returns true, EnableTask
            // is skipped; an existing task, or a false result, goes on to EnableTask with the
            // requested state.
            if (!TaskSchedulerElevated.IsTaskExist(userName))
            {
                TaskSchedulerElevated.SetAppParams(filename);
                bJobNotExist = TaskSchedulerElevated.CreateNewTask(filename, String.Empty);
                // A NotifyUpdating is constructed for the job file with the create-drive-backup
                // action.
                NotifyUpdating notifying = new NotifyUpdating(filename, ActionStatus.eCreateADriveBackupJob);
            }
            else
            {
                // The create notification postponed by LoadData is sent once here and the flag is
                // cleared.
                if (_isNeedNotifyDB)
                {
                    NotifyUpdating notifying = new NotifyUpdating(filename, ActionStatus.eCreateADriveBackupJob);
                    _isNeedNotifyDB = false;
                }
            }
            if (!bJobNotExist)
            {
                TaskSchedulerElevated.EnableTask(filename, isOn);
            }
            // Checks again after creating the task: the switch is rejected if the task still does
            // not exist.
            if (!TaskSchedulerElevated.IsTaskExist(userName))
            {
                return false;
            }

            // The status text is shown in both directions. Turning on shows progress, which sets
            // CanBeSaved false until SetJobStatus reports a terminal status.
            IsTextBlockStatusVisible = true;
            IsOCBDescVisible = !isOn;
            IsProgressStatusVisible = isOn;
            if (isOn)
            {
                // Restarts the countdown from fresh data and then runs the task at once through
                // the elevated scheduler.
                DisposeCountDownTimer();
                StartCountDownTimer();
                TaskSchedulerElevated.RunTask(userName);
            }
            else
            {
                // Turning off stops both countdowns and puts back the collapsed "Show more" state.
                DisposeCountDownTimer();
                IsShowMoreDesc = false;
                IsMoreVisible = true;
            }
            return true;
        }
    }
}
