/*
 * Backs the restore wizard's source-selection page. It lists backup jobs in the fish-eye list box,
 * keeps each job's backups in _dicTable keyed by job GUID for the time line, and loads the chosen
 * backup into the wizard's shared job data (wizardHost.Data) so the drive list, file explorer or
 * search view can show it. InitializeViewModel must run before LoadData, which rebuilds the
 * dictionary and the list and picks a first selection. A selection goes from ChangeCurrentJob to
 * ExpandListItem to CreateOpenBackupThread; each thread queues behind the waitForCompletion gate
 * and runs OpenBackup on the UI dispatcher, whose PostOpenBackup either adds a browsed backup to
 * the list or fills the views. Local, FTP and online browsing arrive as mediator messages, online
 * backups go through a login that schedules a sync task whose status returns through
 * OnUpdateJobStatus, and ValidateData then SaveData write the chosen paths or drives back into the
 * job data.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using NBEngineLib;
using NBBridgeLib;
using TalriZa.Wizard;
using TalriZa.Commands;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using TalriZa.Models;
using TalriZa.Home;
using TalriZa.Messaging;
using System.IO;
using TalriZa.Common;
using TalriZa.GlobalOptions; 
using TalriZa.Common.Controls;
using TalriZa.AutoBackup;
using OnlineAutoBackupUtility = TalriZa.AutoBackup.OnlineAutoBackupUtility;
using System.Management;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.WindowsAPICodePack.Dialogs;
using TalriZa.Restore;
using TalriZa.Restore.Models;
using System.Windows.Threading;
using System.Threading;


namespace TalriZa.ViewModels
{
    partial class RestoreSourceSelectionViewModel : ViewModelBase
    {
        #region Parameters
        /// <summary>
        /// Paths ticked in the file explorer. ValidateData copies them here for a file restore and
        /// SaveData turns them into the tree-flags collection, so SaveData depends on ValidateData
        /// having run first.
        /// </summary>
        private Collection<string> _selectedRestorePaths = new Collection<string>();
        /// <summary>
        /// Target medium assumed for a drive image opened for file extraction. It starts as eHDD
        /// and is overwritten with the job's real target medium when userControlFishEye_CreateFiles
        /// rewrites the job. ValidateData uses it instead of the job data when the backup type is
        /// eDriveNormalBackup.
        /// </summary>
        private Medium_Type _targetMediaType = Medium_Type.eHDD;
        /// <summary>
        /// Preference FTP profile collection last read by IsFtpAvailable; it is held here so
        /// Dispose can release the COM object.
        /// </summary>
        private NBCollection FtpProfileCollection = null;
        /// <summary>
        /// The application mediator. Registering in the constructor is what routes the OnBrowseFTP,
        /// OnBrowseOnline, OnBrowseLocal and RefreshRestorePage messages to the sink methods below.
        /// </summary>
        private Mediator mediatorMessaging = null;
        /// <summary>
        /// Patch information object handed to PatchInfoInSourcePage by LoadData; BrowseFile and
        /// ExpandListItem then clear it or initialise it from the opened backup's target path.
        /// </summary>
        private BackupPatchInfo _backupPatchInfo = new BackupPatchInfo();
        /// <summary>
        /// True from the moment ExecuteBtnLoginCommand starts the sync task until OnUpdateJobStatus
        /// sees it complete. While false, OnUpdateJobStatus ignores every status, and
        /// StopRunningTask only stops the scheduled task while it is true.
        /// </summary>
        private bool isOnlineSyncProcessRunning = false;
        /// <summary>
        /// Set when the user cancels the sync wait window and cleared when a sync job reports it
        /// has started. On completion it stops the downloaded backup from being opened and keeps
        /// RefreshOnlineView from switching panels.
        /// </summary>
        private bool isProcessAborted = false;
        // New UI
        public UserControlListDriveViewModel _viewModelListDrive;
        /// <summary>
        /// Image reader for the create-files job written by userControlFishEye_CreateFiles. It is
        /// uninitialized before each new Initialize and by Clear, and released in Dispose.
        /// </summary>
        private INBImageFile _imageFile = new NBImageFile();
        /// <summary>
        /// Root directory of _imageFile. It is shared with the file explorer control, and SaveData
        /// writes it back into the job's directory-tree collection for drive backups.
        /// </summary>
        private INBDirectory _rootDir;
        /// <summary>
        /// The fish-eye list box whose SelectedItem is the current job. Almost every method reads
        /// it, so it must be set by InitializeViewModel or the loaded command before LoadData or
        /// any command runs.
        /// </summary>
        private ListBox _listBoxFishEye;
        /// <summary>
        /// Replaced in PostOpenBackup with a fresh BackupInfo describing the backup just opened;
        /// CheckExternalDeviceIsAvailabel reads it to find where the backup files should be.
        /// </summary>
        private BackupInfo _globalBackupInfo = new BackupInfo();
        /// <summary>
        /// Marks an open that came from browsing rather than from the list. PostOpenBackup then
        /// routes the result to AddBrowsedBackupItem, and ChangeCurrentJob skips prefilling the
        /// subscription ID while it is set.
        /// </summary>
        private bool _isBackupBrowsed = false;
        /// <summary>
        /// Job GUID of the job whose views were last shown. ChangeCurrentJob clears password,
        /// explorer and time line only when the selection moves to a different GUID, and the browse
        /// paths compare against it to decide whether the explorer must be cleared first.
        /// </summary>
        private string _preBrowseGUID = "";
        /// <summary>
        /// Timer that defers the time-line move by 500 ms while a running file search is cancelled;
        /// it is recreated on each change.
        /// </summary>
        private DispatcherTimer _cancelFileSearchTimer;
        // according this dictionary, will get a collection which get from the backup list once.
        private Dictionary<string, List<UIJobData>> _dicTable = new Dictionary<string, List<UIJobData>>();
        /// <summary>
        /// BackupInfo built from each entry of the selected job's dictionary list, in the same
        /// order; UpdateCurrentTimeLine rebuilds it, and it is the time line control's items
        /// source.
        /// </summary>
        private ObservableCollection<BackupInfo> _currentTimeLineList = new ObservableCollection<BackupInfo>();
        /// <summary>
        /// One entry per job shown in the fish eye, with the online placeholder first when present;
        /// LoadData sets it as the list box's ItemsSource.
        /// </summary>
        private ObservableCollection<BackupInfo> _backupInfoList = new ObservableCollection<BackupInfo>();

        /// <summary>
        /// Set by the wait window's cancel during an open. PostOpenBackup then treats the open as
        /// failed but shows no error message; PreOpenBackup resets it before each open.
        /// </summary>
        private bool isOpenBackupProcessAborted = false;
        /// <summary>
        /// The single wait window. ShowWaitWindow reuses it when present and nulls it on close, so
        /// null means no window is showing.
        /// </summary>
        private WindowWait _waitWindow = null;
        /// <summary>
        /// The page that owns the controls this model drives (time line, explorers, drive list); it
        /// is also the source of string resources for FindResource.
        /// </summary>
        private RestoreSourceSelection _owner = null;
        /// <summary>
        /// Password box of the page. CheckPassword reads its text directly, and ClearPasswordBox
        /// empties it when the job changes.
        /// </summary>
        private PasswordBox _passwordBox = null;
        private string _onlinePassword;
        /// <summary>
        /// Online account password typed on the login panel; ExecuteBtnLoginCommand reads and trims
        /// it.
        /// </summary>
        public string OnlinePassword
        {
            get
            {
                return _onlinePassword;
            }
            set
            {
                _onlinePassword = value;
                base.OnPropertyChanged("OnlinePassword");
            }
        }
        public UserControlListDriveViewModel ViewModelListDrive
        {
            get { return _viewModelListDrive; }
        }

        public ObservableCollection<BackupInfo> TimeLineList
        {
            get { return _currentTimeLineList; }
        }
        public ObservableCollection<BackupInfo> BackupInfoList
        {
            get { return _backupInfoList; }
        }
        private bool _isTimeLineVisible = false;
        /// <summary>
        /// Shows the time line. ChangeCurrentJob sets it only when the job is not an update backup
        /// and has more than one backup.
        /// </summary>
        public bool IsTimeLineVisible
        {
            get { return _isTimeLineVisible; }
            set
            {
                _isTimeLineVisible = value;
                OnPropertyChanged("IsTimeLineVisible");
            }
        }

        private Visibility _isUserControlListDriveVisible = Visibility.Collapsed;
        /// <summary>
        /// Showing the drive list turns search off. Hiding it leaves IsSearchEnabled as it was, so
        /// the explorer setter is what turns search back on.
        /// </summary>
        public Visibility IsUserControlListDriveVisible
        {
            get { return _isUserControlListDriveVisible; }
            set 
            {
                if (value == Visibility.Visible)
                {
                    // drive list shown, file search is not available
                    IsSearchEnabled = false;
                }
                _isUserControlListDriveVisible = value;
                OnPropertyChanged("IsUserControlListDriveVisible");
            }
        }

        private Visibility _isUserControlFilesExplorerVisible = Visibility.Collapsed;
        /// <summary>
        /// Search is enabled only when the file explorer is Visible and the drive list is not.
        /// Example: extracting files from a drive image shows both panels, so search stays off.
        /// ChangeCurrentJob sets the drive list first so this check sees its new value.
        /// </summary>
        public Visibility IsUserControlFilesExplorerVisible
        {
            get { return _isUserControlFilesExplorerVisible; }
            set
            {
                _isUserControlFilesExplorerVisible = value;
                //To Enable or disable the search option when in drive selection or in explorer selection view
                if (IsUserControlFilesExplorerVisible == Visibility.Visible && !(this.IsUserControlListDriveVisible == Visibility.Visible))
                    IsSearchEnabled = true;
                else
                    IsSearchEnabled = false;

                OnPropertyChanged("IsUserControlFilesExplorerVisible");
            }
        }
        /// <summary>
        /// Scheduler of the wizard host; reading it before LoadData has set wizardHost throws.
        /// </summary>
        public INBTaskScheduler TaskScheduler
        {
            get { return wizardHost.TaskScheduler; }
        }
        private bool _isOnlineBackupAlreadyExist = true;
        /// <summary>
        /// False after the login created the sync task or found it not enabled. TurnoffSyncJob uses
        /// that to turn online auto backup off once, then sets it back to true.
        /// </summary>
        public bool IsOnlineBackupAlreadyExist
        {
            get { return _isOnlineBackupAlreadyExist; }
            set { _isOnlineBackupAlreadyExist = value; }
        }
        private Visibility _isOnlineVisible = Visibility.Collapsed;
        /// <summary>
        /// Showing the login panel hides the drive list, explorer and time line and disables
        /// search. Hiding it restores nothing, so callers switch the other panels on themselves.
        /// </summary>
        public Visibility IsOnlineVisible
        {
            get { return _isOnlineVisible; }
            set
            {
                _isOnlineVisible = value;
                if (value == Visibility.Visible)
                {
                    IsUserControlListDriveVisible = Visibility.Collapsed;
                    IsUserControlFilesExplorerVisible = Visibility.Collapsed;
                    IsTimeLineVisible = false;
                    IsSearchEnabled = false;
                }
                OnPropertyChanged("IsOnlineVisible");
            }
        }
        private bool _isPasswordVisible = false;
        /// <summary>
        /// Password panel. As with IsOnlineVisible, setting it true hides the other views and
        /// setting it false leaves them as they are.
        /// </summary>
        public bool IsPasswordVisible
        {
            get { return _isPasswordVisible; }
            set
            {
                _isPasswordVisible = value;
                if (value)
                {
                    IsUserControlListDriveVisible = Visibility.Collapsed;
                    IsUserControlFilesExplorerVisible = Visibility.Collapsed;
                    IsTimeLineVisible = false;
                    IsSearchEnabled = false;
                }
                OnPropertyChanged("IsPasswordVisible");
            }
        }
        
        private bool _isSearchEnabled = false;
        /// <summary>
        /// Enabling flag of the search box, written by the visibility setters, by IsSearchViewShow
        /// and by the login and password panel setters.
        /// </summary>
        public bool IsSearchEnabled
        {
            get { return _isSearchEnabled; }
            set
            {
                _isSearchEnabled = value;
                OnPropertyChanged("IsSearchEnabled");
            }
        }

        private string _passwordHint;
        /// <summary>
        /// Hint of the selected encrypted backup, shown on the password panel by ChangeCurrentJob.
        /// </summary>
        public string PasswordHint
        {
            get { return _passwordHint; }
            set
            {
                _passwordHint = value;
                OnPropertyChanged("PasswordHint");
            }
        }

        private string _subscriptionID = string.Empty;
        /// <summary>
        /// Subscription ID typed in the text box through ExecuteSubscriptionIDChanged. When the
        /// online task exists, ChangeCurrentJob copies it from the selected item instead.
        /// </summary>
        public string SubscriptionID
        {
            get { return _subscriptionID; }
            set
            {
                _subscriptionID = value;
                OnPropertyChanged("SubscriptionID");
            }
        }

        private bool _isNeedReload = true;
        /// <summary>
        /// SaveData clears this after storing a file selection.
        /// </summary>
        public bool IsNeedReload
        {
            get { return _isNeedReload; }
            set { _isNeedReload = value; }
        }

        /// <summary>
        /// The wizard host. Only LoadData sets it, so LoadData must run before anything that
        /// reaches wizardHost.Data.
        /// </summary>
        public IWizardHost wizardHost
        {
            get;
            private set;
        }
        /// <summary>
        /// The dispatcher of the application's UI thread, where the open-backup threads hand
        /// their work back.
        /// </summary>
        private Dispatcher Dispatcher
        {
            get { return Application.Current.Dispatcher; }
        }
        // Is thread running
        public bool IsOpenBackupThread { get; set; }
        // Backup path modification
        public BackupPatchInfo PatchInfoInSourcePage { get; set; }
        #endregion

        /// <summary>
        /// The selected fish-eye item as a BackupInfo, or null when nothing is selected or the list
        /// box is not yet known.
        /// </summary>
        private BackupInfo CurrentSelectedFishEyeItem
        {

            get
            {
                if (_listBoxFishEye != null)
                {
                    return (_listBoxFishEye.SelectedItem as BackupInfo);
                }
                return null;
            }
        }

        /// <summary>
        /// The backup chosen on the time line for the selected job, taken from _dicTable by the job
        /// GUID. That GUID must be a key of _dicTable, because the indexer throws otherwise. Null
        /// when nothing is selected or the list is empty.
        /// </summary>
        private UIJobData CurrentSelectedTimeLineItem
        {

            get 
            {
                if (CurrentSelectedFishEyeItem != null)
                {
                    List<UIJobData> jobDataList = _dicTable[CurrentSelectedFishEyeItem.JobGUID];
                    if (jobDataList != null && jobDataList.Count > 0)
                    {
                        int iSelectIndex = 0;
                        // Without a time line control, entry 0 is used.
                        if (_owner.userControlTimeLine != null)
                        {
                            iSelectIndex = _owner.userControlTimeLine.GetSelectIndex();
                        }
                        if(iSelectIndex < 0)
                        {
                            // Would be -1 when the time line combossbox changed event gets invoked
                            iSelectIndex = 0;
                        }
                        // Example: the time line reports -1 while its source is being replaced, so
                        // the first entry is returned. An index past the end of the list would
                        // throw here.
                        return jobDataList[iSelectIndex];
                    }
                }
                return null;
            }
        }
        private string _searchWord;
        /// <summary>
        /// Setting the word also rebuilds SearchWordPrompt from the IDS_SEARCH_PROMPT format, or
        /// empties it for an empty word. Both changes are announced here because SearchWordPrompt
        /// raises no notification itself.
        /// </summary>
        public string SearchWord
        {
            get
            {
                return _searchWord;
            }
            set
            {
                _searchWord = value;
                this.SearchWordPrompt = string.IsNullOrEmpty(_searchWord) ? string.Empty : string.Format(UtilityFunctions.LoadString("IDS_SEARCH_PROMPT"), _searchWord);
                OnPropertyChanged("SearchWord");
                OnPropertyChanged("SearchWordPrompt");
            }
        }
        public string SearchWordPrompt { get; set; }

        /// <summary>
        /// Which view of the selected backup is active. ChangeCurrentJob and OnSearchCommand set
        /// it, OnUserControlListDriveChanged switches on it, and SaveData takes the search basket
        /// only when it is SearchView.
        /// </summary>
        public FilesView RestoreFileViewType { get; set; }

        private bool _isSearchViewShow = false;
        /// <summary>
        /// The getter forces false whenever the explorer is Collapsed. OnSearchCommand hides the
        /// explorer with Hidden instead, so the search view still reports as shown.
        /// </summary>
        public bool IsSearchViewShow
        {
            get
            {
                if (IsUserControlFilesExplorerVisible == System.Windows.Visibility.Collapsed)
                {
                    // explore view, dont show search view
                    _isSearchViewShow = false;
                }
                return _isSearchViewShow;
            }
            set
            {
                _isSearchViewShow = value;
                if (_isSearchViewShow)
                    IsSearchEnabled = true;
                OnPropertyChanged("IsSearchViewShow");
            }
        }

        private bool _isShowSearchPrompt = false;
        /// <summary>
        /// Same rule as IsSearchViewShow: a Collapsed explorer forces the prompt off.
        /// </summary>
        public bool IsShowSearchPrompt
        {
            get
            {
                if (IsUserControlFilesExplorerVisible == System.Windows.Visibility.Collapsed)
                {
                    // explore view, dont show search prompt text
                    _isShowSearchPrompt = false;
                }
                return _isShowSearchPrompt;
            }
            set
            {
                _isShowSearchPrompt = value;
                OnPropertyChanged("IsShowSearchPrompt");
            }
        }
        /// <summary>
        /// Reading this property has side effects. With the login panel shown it runs the login,
        /// with the password panel shown it checks the password, and in both cases it returns
        /// WizardPageNone so the wizard stays on this page. Otherwise the wizard type chooses the
        /// next page, and any type other than file or drive restore also gives WizardPageNone.
        /// </summary>
        public WizardPage NextPageID
        {
            get
            {
                WizardPage nextPageID = WizardPage.WizardPageNone;
                if (IsOnlineVisible == Visibility.Visible)
                {
                    ExecuteBtnLoginCommand(null);
                }
                else if (IsPasswordVisible)
                {
                    ExecuteButtonPasswordCommand(null);
                }
                else 
                {
                    if (wizardHost.WizardType == WizardType.Restore_File)
                    {
                        nextPageID = WizardPage.Restore_FileTargetSelection;
                    }
                    else if (wizardHost.WizardType == WizardType.Restore_Drive)
                    {
                        nextPageID = WizardPage.Restore_TargetSelection;
                    }      
                }
                return nextPageID;
            }
        }

        private UserControlFileSearchResultViewModel _userControlFileSearchResultViewModel = null;
        /// <summary>
        /// ResetUserControlView replaces this with a fresh instance each time the job changes;
        /// bindings follow through the change notification.
        /// </summary>
        public UserControlFileSearchResultViewModel UserControlFileSearchResultViewModel
        {
            get
            {
                return _userControlFileSearchResultViewModel;
            }
            set
            {
                _userControlFileSearchResultViewModel = value;
                this.OnPropertyChanged("UserControlFileSearchResultViewModel");
            }
        }

        private bool? _isLicenseLimitedForDriveRestore = null;
        /// <summary>
        /// Restriction for drive restore, asked from the engine on first read and cached for the
        /// life of this instance; the property is true only when the cached answer is true.
        /// </summary>
        public bool IsLicenseLimitedForDriveRestore
        {
            get
            {
                if (_isLicenseLimitedForDriveRestore == null)
                {
                    _isLicenseLimitedForDriveRestore = App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_Restore, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
                }                
                return _isLicenseLimitedForDriveRestore.Equals(true);
            }
        }
        private bool ? _isLicenseLimitedForFileExtract = null;
        /// <summary>
        /// Also needs the drive-restore restriction. When that is false, the engine is never asked
        /// about file extraction and the cached value is false.
        /// </summary>
        public bool IsLicenseLimitedForFileExtract
        {
            get
            {
                if (_isLicenseLimitedForFileExtract == null)
                {
                    _isLicenseLimitedForFileExtract = this.IsLicenseLimitedForDriveRestore && App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_FileExtractFromHDDImage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
                }
                return _isLicenseLimitedForFileExtract.Equals(true);
            }
        }

        private bool? _isLimitationVisibleForFileExtract = null;
        /// <summary>
        /// Uses the advertisement usage type, so it tells whether the file-extract option is shown
        /// at all; FillBackupInfo copies it to IsRadioFileRestoreVisible for drive backups.
        /// </summary>
        public bool IsLimitationVisibleForFileExtract
        {
            get
            {
                if (_isLimitationVisibleForFileExtract == null)
                {
                    _isLimitationVisibleForFileExtract = App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_FileExtractFromHDDImage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT);
                }
                return _isLimitationVisibleForFileExtract.Equals(true);
            }
        }

        #region Event & Delegate

        /// <summary>
        /// View chosen for the selected backup: restoring a drive, restoring from a file backup,
        /// extracting files from a drive image, plain explorer, or search results.
        /// </summary>
        public enum FilesView
        {
            RestoreDrive = 0,
            RestoreFiles = 1,
            ExtractFiles = 2,
            ExplorerView = 3,
            SearchView = 4,
        }

        /// <summary>
        /// Signature of OpenBackup, used by OpenThreadProc to marshal it onto the dispatcher.
        /// </summary>
        private delegate NB_ERROR_CODE OpenBackupDelegate(string activeFilePath, bool bReadTree);
        private delegate void PostOpenBackupDelegate(NB_ERROR_CODE eResult);
        private delegate void PreOpenBackupDelegate();

        // drive view
        public event LoadExplorerTreeDelegate LoadExplorerTree;
        /// <summary>
        /// UpdateDelegate attaches handlers that load either the drive explorer or the file
        /// explorer of the page.
        /// </summary>
        public delegate void LoadExplorerTreeDelegate();

        // central control
        public event DisableMainWindowDelegate DisableMainWindow;
        public delegate void DisableMainWindowDelegate(bool isShow, string desc, bool isCreateFile);

        //file view

        public event CreateFilesFromDriveBackuDelegate CreateFilesFromDriveBackup;
        /// <summary>
        /// Has a handler only when UpdateDelegate sees the files radio on a drive backup whose
        /// drive list is loaded. PostOpenBackup checks for that handler to choose between
        /// extracting files and showing the views.
        /// </summary>
        public delegate bool CreateFilesFromDriveBackuDelegate(string driveLabel, string nbiPath);

        public event ClearExplorerTreeDelegate ClearExplorerTree;
        /// <summary>
        /// Clears whichever explorer UpdateDelegate wired. It may have no handler, so most callers
        /// check for null first.
        /// </summary>
        public delegate void ClearExplorerTreeDelegate();

        // tool bar
        public event IsSelectedFileBackupDelegate IsFileBackupSelection;
        /// <summary>
        /// Tells the toolbar whether the opened backup is a file backup; UpdateViewInformation
        /// raises it outside file-restore mode.
        /// </summary>
        public delegate void IsSelectedFileBackupDelegate(bool IsFileBackup);
        #endregion

        #region Commands

        private ICommand _userControlListDriveChangedCommand;
        /// <summary>
        /// The command objects below are created on first read and then reused.
        /// </summary>
        public ICommand UserControlListDriveChangedCommand
        {
            get
            {
                if (_userControlListDriveChangedCommand == null)
                {
                    _userControlListDriveChangedCommand = new DelegateCommand<object>(this.OnUserControlListDriveChanged, this.CanExecute);
                }
                return _userControlListDriveChangedCommand;
            }
        }
        private ICommand _buttonPasswordCommand;
        public ICommand ButtonPasswordCommand
        {
            get
            {
                if (_buttonPasswordCommand == null)
                {
                    _buttonPasswordCommand = new DelegateCommand<object>(ExecuteButtonPasswordCommand, this.CanExcute);
                }
                return _buttonPasswordCommand;
            }
        }

        /// <summary>
        /// Enter in the password box runs ButtonPasswordCommand.
        /// </summary>
        private ICommand _passWordKeyDownCmd;
        public ICommand PassWordKeyDownCmd
        {
            get
            {
                if (_passWordKeyDownCmd == null)
                {
                    _passWordKeyDownCmd = new DelegateCommand<object>(ExecutePasKeyDownCmd, CanExecute);
                }
                return _passWordKeyDownCmd;
            }
        }

        /// <summary>
        /// Enter on the login panel runs the login command.
        /// </summary>
        private ICommand _keyDownCmd;
        public ICommand KeyDownCmd
        {
            get
            {
                if (_keyDownCmd == null)
                {
                    _keyDownCmd = new DelegateCommand<object>(ExecuteKeyDownCmd, CanExcute);
                }
                return _keyDownCmd;
            }
        }
        private ICommand _subscriptionIDChangedCmd = null;
        public ICommand SubscriptionIDChangedCmd
        {
            get
            {
                if (_subscriptionIDChangedCmd == null)
                {
                    _subscriptionIDChangedCmd = new DelegateCommand<object>(ExecuteSubscriptionIDChanged, this.CanExecute);
                }
                return _subscriptionIDChangedCmd;
            }
        }
        private ICommand _btnOnlineLogin = null;
        public ICommand BtnOnlineLogin
        {
            get
            {
                if (_btnOnlineLogin == null)
                {
                    _btnOnlineLogin = new DelegateCommand<object>(ExecuteBtnLoginCommand, this.CanExecute);
                }
                return _btnOnlineLogin;
            }
        }

        private ICommand _userControlFishEyeLoadedCommand = null;
        public ICommand UserControlFishEyeLoadedCommand
        {
            get
            {
                if (_userControlFishEyeLoadedCommand == null)
                {
                    _userControlFishEyeLoadedCommand = new DelegateCommand<object>(ExecuteuserControlFishEyeLoaded, this.CanExecute);
                }
                return _userControlFishEyeLoadedCommand;
            }
        }
        private ICommand _userControlTimeLineChangedCommand = null;
        /// <summary>
        /// A parameterless command, so the handler reads the new index from the time line control
        /// itself.
        /// </summary>
        public ICommand UserControlTimeLineChangedCommand
        {
            get
            {
                if (_userControlTimeLineChangedCommand == null)
                {
                    _userControlTimeLineChangedCommand = new DelegateCommand(ExecuteuserControlTimeLineChanged, CanExecuteWithoutParameter);
                }
                return _userControlTimeLineChangedCommand;
            }
        }
        private ICommand _fishEyeRadioChecked = null;
        public ICommand FishEyeRadioChecked
        {
            get
            {
                if (_fishEyeRadioChecked == null)
                {
                    _fishEyeRadioChecked = new DelegateCommand<object>(ExecuteuserControlFishEyeRadioChecked, CanExcute);
                }
                return _fishEyeRadioChecked;
            }
        }

        private ICommand _searchCommand = null;
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new DelegateCommand<object>(OnSearchCommand, CanExcute);
                }
                return _searchCommand;
            }
        }

        private ICommand _clearSearchCommand = null;
        public ICommand ClearSearchCommand
        {
            get
            {
                return _clearSearchCommand ?? (_clearSearchCommand = new DelegateCommand<object>(OnClearSearchCommand, CanExcute));
            }
        }
       
        #endregion
        /// <summary>
        /// Registering with the mediator here is what lets the MediatorMessageSink methods receive
        /// messages. The search view model starts empty and is replaced whenever the job changes.
        /// </summary>
        public RestoreSourceSelectionViewModel()
        {
            mediatorMessaging = App.mediator;
            mediatorMessaging.Register(this);
            _userControlFileSearchResultViewModel = new UserControlFileSearchResultViewModel();            
        }

        /// <summary>
        /// Must run before LoadData. It stores the page and password box, creates the drive list
        /// view model and binds it to the page's drive control, and takes the fish-eye list box
        /// that every selection-based method reads.
        /// </summary>
        public void InitializeViewModel(RestoreSourceSelection Owner,PasswordBox passwordBox)
        {
            _passwordBox = passwordBox;
            _owner = Owner;
            this.DisableMainWindow += new DisableMainWindowDelegate(userControlMainWindow_Disable);
            _viewModelListDrive = new UserControlListDriveViewModel(_owner.DriveSourceSelection, this);
            _owner.DriveSourceSelection.DataContext = _viewModelListDrive;
            _listBoxFishEye = _owner.userControlFishEye.FishEyeListbox;
        }

        /// <summary>
        /// Empties the time line and job lists, uninitializes the image reader and aborts any
        /// open-backup threads; LoadData calls it before rebuilding.
        /// </summary>
        public void Clear()
        {
            if (_currentTimeLineList != null)
            {
                this.IsTimeLineVisible = false;
                _currentTimeLineList.Clear();
            }
            if (BackupInfoList != null)
            {
                BackupInfoList.Clear();
            }
            if (_imageFile != null)
            {
                // need clear
                _imageFile.Uninitialize();
            }
            // Every thread started by CreateOpenBackupThread is still in this list. Aborting them
            // stops any queued opens before the list is reset.
            foreach (Thread thread in openThreadList)
            {
                thread.Abort();
            }

            openThreadList.Clear();
        }

        /// <summary>
        /// Turns the sync task's auto backup off once after the login created or found it not
        /// enabled; ValidateData calls it when leaving the page for a file restore.
        /// </summary>
        public void TurnoffSyncJob()
        {
            if (!_isOnlineBackupAlreadyExist)
            {
                // depend on task in Run new configuration, new task will be created.
                UtilityFunctions.TurnOffAutoBackup(TaskScheduler, AutoBackupType.OnlineBackup);
                _isOnlineBackupAlreadyExist = true;
            }
        }

        /// <summary>
        /// True when the preference FTP profiles hold at least one profile whose server type is not
        /// online. Example: profiles [online, FTP] give true at the second entry. Any COM or other
        /// exception gives false.
        /// </summary>
        private bool IsFtpAvailable()
        {
            bool retValue = false;

            try 
            {
            FtpProfileCollection = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE) as NBCollection;
            if (FtpProfileCollection == null)
            {
                return false;
            }
            for (ulong i = 0; i < FtpProfileCollection.GetCount(); i++)
            {

                INBProfile profile = FtpProfileCollection.At(i) as NBProfile;
                SERVER_TYPE? serverType = (SERVER_TYPE)(profile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE));
                string hostName = (string)profile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME);
                // The first profile whose server type is not online ends the scan with true.
                if (serverType != SERVER_TYPE.eTypeOnline && serverType != null)
                {
                    retValue = true;
                    break;
                }
            }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            { 
            }
            return retValue;
        }
        /// <summary>
        /// Lets the user create an FTP profile. The engine supplies a blank profile, the remote
        /// host dialog edits it in create mode, and on OK the result is appended to the preference
        /// FTP collection and saved. Returns true when the dialog closes with OK, and false on
        /// cancel or when the engine gives no profile.
        /// </summary>
        private bool HandleNewFtpConnection()
        {
            INBProfile FtpProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FTP_PROFILE) as NBProfile;
            if (FtpProfile == null)
            {
                return false;
            }
            // The engine's profile is marked modified before the dialog, and the profile the
            // dialog returns is marked again after it.
            FtpProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
            ObservableCollection<RemoteHostList> remoteHostList = new ObservableCollection<RemoteHostList>();
            WindowRemoteHostSettings remoteHostSetting = new WindowRemoteHostSettings(Window.GetWindow(_owner), FtpProfile, remoteHostList);
            remoteHostSetting.WindowRemoteHostSettingsViewModel.IsCreatingNewProfile = true;
            if (remoteHostSetting == null)
            {
                return false;
            }
            if (remoteHostSetting.ShowDialog().Value)
            {
                FtpProfile = remoteHostSetting.RemoteProfile;
                FtpProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
                NBCollection FtpProfileCollection = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE) as NBCollection;
                if (FtpProfileCollection != null)
                {
                    FtpProfileCollection.Add(FtpProfile);
                    App.NBPreferences.SetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE, FtpProfileCollection);
                    App.NBPreferences.Save();
                }
                return true;
            }
            return false;
        }
        #region Command Execute
        /// <summary>
        /// Runs when the time line selection changes. It is ignored while nothing is selected or
        /// while IsOpenBackupThread is set; UpdateCurrentTimeLine and OpenThreadProc set that flag
        /// and OpenBackup clears it. A running search is cancelled first and the move happens 500
        /// ms later from the timer tick; otherwise the move happens at once.
        /// </summary>
        private void ExecuteuserControlTimeLineChanged()
        {
            if (_listBoxFishEye.SelectedIndex < 0 || this.IsOpenBackupThread)
                return;
            if (UserControlFileSearchResultViewModel.IsSearching)
            {
                //Cancel current search
                if (this._cancelFileSearchTimer != null)
                {
                    // Any earlier pending move is stopped, so only the newest change is applied.
                    this._cancelFileSearchTimer.Stop();
                }
                this._cancelFileSearchTimer = new DispatcherTimer();
                this._cancelFileSearchTimer.Interval = TimeSpan.FromMilliseconds(500);
                this._cancelFileSearchTimer.Tick += new EventHandler(_cancelFileSearchTimer_Tick);

                this.UserControlFileSearchResultViewModel.CancelSearch();
                _cancelFileSearchTimer.Start();

            }
            else
            {
                this.MoveToSelectedTimeLine();
            }
           
        }

        /// <summary>
        /// Clears whichever view is shown, then reopens the job at the new time-line index through
        /// ChangeCurrentJob. If search results are showing, the search is repeated on the newly
        /// opened backup. A negative index does nothing.
        /// </summary>
        private void MoveToSelectedTimeLine()
        {
            int iSelectIndex = _owner.userControlTimeLine.GetSelectIndex();
            if (iSelectIndex >= 0)
            {
                if (IsUserControlListDriveVisible == Visibility.Visible)
                {
                    ViewModelListDrive.ClearExplorer();
                }
                if (IsUserControlFilesExplorerVisible == Visibility.Visible)
                {
                    _owner.userControlExplorerTree_ClearExplorerTree();
                }
                // Passing false makes ChangeCurrentJob check the password again, since the new
                // time-line entry may be encrypted.
                ChangeCurrentJob(false);
                if (this.IsSearchViewShow)
                {
                    // Time line changed during search. Rerun the search with current word
                    this.UserControlFileSearchResultViewModel.SearchItemInBackup();
                }
            }
        }

        /// <summary>
        /// Called when search if cancelled already
        /// </summary>

        void _cancelFileSearchTimer_Tick(object sender, EventArgs e)
        {
            // Fires once per change: the move is made and the timer stopped, so it does not repeat
            // every 500 ms.
            this.MoveToSelectedTimeLine();
            _cancelFileSearchTimer.Stop();
        }

        /// <summary>
        /// On a correct password the panel is hidden and the job reopened with isPasswordChecked
        /// true, so ChangeCurrentJob skips its own check. Otherwise an invalid-password message is
        /// shown.
        /// </summary>
        private void ExecuteButtonPasswordCommand(object parameter)
        {
            bool isOK = CheckPassword();
            if (isOK)
            {
                IsPasswordVisible = false;
                ChangeCurrentJob(true);
            }
            else
            {
                string appTitle = App.AppTitle;
                string invalidPassword = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD);
                if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(invalidPassword))
                {
                    PopupFailedInformation(appTitle, invalidPassword);
                }
            }
        }
        /// <summary>
        /// Switching between the drive and files radio reloads the selected job in the new mode.
        /// </summary>
        private void ExecuteuserControlFishEyeRadioChecked(object parameter)
        {
            ChangeCurrentJob(false);
        }
        /// <summary>
        /// Takes the list box from the loaded event's sender, replacing the one from
        /// InitializeViewModel; other parameter types are ignored.
        /// </summary>
        private void ExecuteuserControlFishEyeLoaded(object parameter)
        {
            EventParameters eventParameters = parameter as EventParameters;
            if (eventParameters == null)
            {
                return;
            }

            _listBoxFishEye = eventParameters.Sender as ListBox;
        }
        

        /// <summary>
        /// The sender must be a TextBox; its whole text becomes the subscription ID.
        /// </summary>
        private void ExecuteSubscriptionIDChanged(object parameter)
        {
            EventParameters eventParameters = parameter as EventParameters;
            if (eventParameters != null)
            {
                TextBox textBox = eventParameters.Sender as TextBox;
                SubscriptionID = textBox.Text;
            }
        }

        private void ExecutePasKeyDownCmd(object parameter)
        {
            EventParameters eventParameters = parameter as EventParameters;
            if (eventParameters != null)
            {
                KeyEventArgs e = eventParameters.EventArgs as KeyEventArgs;
                if (e.Key == Key.Return && this.ButtonPasswordCommand != null)
                {
                    this.ButtonPasswordCommand.Execute(null);
                }
                
            }
        }
        private void ExecuteKeyDownCmd(object parameter)
        {
            if (parameter != null)
            {
                EventParameters eventParameters = parameter as EventParameters;
                if (eventParameters != null)
                {
                    KeyEventArgs e = eventParameters.EventArgs as KeyEventArgs;
                    if (e.Key == Key.Return && this.BtnOnlineLogin != null)
                    {
                        this.BtnOnlineLogin.Execute(null);
                    }
                   
                }
            }
        }

        /// <summary>
        /// Login for an online backup. It needs a selected item and a non-empty ID and password,
        /// rewires the explorers for the item, and refuses while an auto-backup process is running.
        /// On a verified account it writes a synchronize job into the preferences files folder,
        /// creates or updates the scheduled task and runs it, leaving the wait window open for
        /// OnUpdateJobStatus. A failed verification clears the explorer and hides the restore
        /// source on the info panel.
        /// </summary>
        private void ExecuteBtnLoginCommand(object parameter)
        {
            BackupInfo parm = _listBoxFishEye.SelectedItem as BackupInfo;
            if (parm == null)
            {
                return;
            }

            string password = OnlinePassword;
            string subsriptionID = SubscriptionID;
            if (string.IsNullOrEmpty(subsriptionID) || string.IsNullOrEmpty(password))
            {
                string appTitle = App.AppTitle;
                string invalidPassword = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD);
                if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(invalidPassword))
                {
                    PopupFailedInformation(appTitle, invalidPassword);
                }
                return;
            }

            // Rewires the explorer events and reloads the wizard template for this item before
            // wizardHost.Data is used below.
            UpdateDelegate(parm);

            string errorCode = "";
            string strErrMsg = "";
            RunningProcess process = RunningProcess.None;
            bool isRunning = OnlineAutoBackupUtility.IsAutobackupProcessRunning(ref process, ref errorCode, ref strErrMsg);
            if (isRunning == true)
            {
                var popTitle = App.AppTitle;
                PopupFailedInformation(popTitle, strErrMsg);
                return;
            }

            IOnlineService onlineService = wizardHost.OnlineService;
            subsriptionID = subsriptionID.Trim();
            password = password.Trim();
            List<NBComboBoxItem> subscriptionIds = new List<NBComboBoxItem>();
            List<string> userPasswords = new List<string>();
            // Fills the user names and passwords of the stored online profiles, in matching order,
            // for DecideToSavePassword.
            FillSubscriptionIdData(ref subscriptionIds, ref userPasswords);
            // Example: stored online profiles 'a' with password 'p' and 'b' with none. Entering
            // 'a' gives NB_ONLINE_PASSWORD_SAVE; entering 'b' or 'c' gives
            // NB_ONLINE_PASSWORD_REMOVE.
            NB_ONLINE_PASSWORD_OPTIONS savePwd = DecideToSavePassword(subscriptionIds, userPasswords, subsriptionID);
            wizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_REMEMBER_PASSWORD, savePwd);
            bool isOk = OnlineAutoBackupUtility.VerifyUserAccount(ref onlineService, subsriptionID, password);
            if (isOk)
            {
                string strSyncBackup = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SYNCHRONIZE_BACKUP);
                ShowWaitWindow(true, strSyncBackup, false);
                string pref = wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string file = VersionControl.OnlineAutobackupJobFileName;
                pref = Path.Combine(pref, file);
                // Save file , used in Knowledge file verifying after downloading KN
                NB_ERROR_CODE eResult = wizardHost.Data.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONLINE_BACKUP, file, false, true);
                // On a failed load the wait window is closed and the login stops here, so the sync
                // job is never written.
                if (eResult != NB_ERROR_CODE.EC_SUCCESS)
                {
                    ShowWaitWindow(false, string.Empty, false);
                    return;
                }
                IJobData jd = wizardHost.Data;
                OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jd, subsriptionID, password);
                // Turns the loaded configuration into a silent synchronize job that runs at logon,
                // is dated now, and has no update after download.
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobSynchronize);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_UPDATE_AFTER_DOWNLOAD, false);

                // Saved under the preferences files folder with the online auto-backup job file
                // name; the scheduler is given this same path.
                wizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, pref);

                // Without a scheduler the wait window is closed and nothing is scheduled.
                if (TaskScheduler == null)
                {
                    ShowWaitWindow(false, string.Empty, false);
                    return;
                }
                TaskScheduler.SetAppParams(pref);
                bool setResult = false;
                // A new task sets _isOnlineBackupAlreadyExist to false so TurnoffSyncJob turns it
                // off later. An existing task is updated, and it is also flagged when the enable
                // query itself returns false.
                if (!TaskScheduler.IsTaskExist(file))
                {
                    setResult = TaskScheduler.CreateNewTask(pref, string.Empty);
                    _isOnlineBackupAlreadyExist = false;
                }
                else
                {
                    bool isEnable = false;
                    if (!TaskScheduler.IsTaskEnable(file, out isEnable))
                    {
                        _isOnlineBackupAlreadyExist = false;
                    }
                    setResult = TaskScheduler.UpdateTask(pref, string.Empty);
                }
                // Set before RunTask so that the start status coming back through
                // OnUpdateJobStatus is not ignored.
                userControl_SetOnlineSyncProcess(true);
                // The value "setResult" will be false after stopping running task, so run task directly. trigger event to setResult.
                setResult = TaskScheduler.RunTask(file);
                // Only a failed run closes the wait window here. On success it stays open until
                // OnUpdateJobStatus sees completion or failure.
                if (!setResult)
                {
                    ShowWaitWindow(false, string.Empty, false);
                }
            }
            else
            {
                // Verification failed: the explorer is emptied when a clear handler is wired, and
                // the info panel hides the restore source.
                if (this.ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }
                wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Collapsed;

            }
        }
        #endregion
        #region Messaging Sink
        /// <summary>
        /// Browses an FTP server for a backup. A non-online FTP profile must exist or be created
        /// first. The chosen file's root folder gets a leading slash, is loaded once into a
        /// temporary job data to learn its job GUID, and is then opened as a browsed backup with
        /// the FTP profile. Exceptions end the browse silently.
        /// </summary>
        [MediatorMessageSink("OnBrowseFTP", ParameterType = typeof(object))]
        private void OnBrowseFTP(object parameter)
        {
            try
            {
                if (IsFtpAvailable() == false)
                {
                    if (HandleNewFtpConnection() == false)
                    {
                        return;
                    }
                }

                WindowBrowseItem browseFtpFile = new WindowBrowseItem(Window.GetWindow(_owner), null, true, false, wizardHost.WizardType);
                if (browseFtpFile == null)
                {
                    return;
                }
                browseFtpFile.Owner = Window.GetWindow(_owner);
                if (browseFtpFile.ShowDialog().Value)
                {
                    if (browseFtpFile.IsSuccessfullPath == true)
                    {
                        string rootFolder = string.Empty;
                        if (browseFtpFile.NBProfile != null)
                        {
                            rootFolder = browseFtpFile.NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                        }
                        // Example: the root folder 'bk/job.nbi' becomes '/bk/job.nbi'; one already
                        // starting with '/' is kept.
                        string root = "/";
                        bool retRt = rootFolder.StartsWith(root);
                        if (retRt == false)
                        {
                            rootFolder = root + rootFolder;
                        }
                        if (string.IsNullOrEmpty(rootFolder) || browseFtpFile.NBProfile == null)
                        {
                            return;
                        }
                        BackupInfo info = new BackupInfo();
                        READ_DATA_TYPES eReadType = READ_DATA_TYPES.RD_DEFAULT;
                        eReadType |= READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE;
                        eReadType |= READ_DATA_TYPES.RD_READ_BACKUP_TREE;
                        eReadType |= READ_DATA_TYPES.RD_NOT_CHANGE_VERSION;
                        // A temporary job data read from the FTP location with its tree. It is
                        // used only to fill the info and is released right after.
                        IJobData jobData = (IJobData)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(JobDataClass).GUID));
                        jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE, browseFtpFile.NBProfile);
                        jobData.Load(eReadType, rootFolder, false, false);

                        FillBackupInfo(ref jobData, ref info);
                        UtilityFunctions.DisposeCOMObject(jobData);
                        jobData = null;

                        // If the backup belongs to the job already shown and that job has backups,
                        // the explorer is cleared first; with no clear handler wired, the browse
                        // stops.
                        bool isDicHasValue = IsInDictionary(_preBrowseGUID);
                        if (string.Compare(info.JobGUID, _preBrowseGUID) == 0)
                        {
                            if (isDicHasValue == true)
                            {
                                if (ClearExplorerTree != null)
                                {
                                    ClearExplorerTree();
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        // Opens the file on an open thread. The result reaches PostOpenBackup,
                        // which adds it to the list because LoadBackupFileData sets
                        // _isBackupBrowsed.
                        LoadBackupFileData(rootFolder, parameter, browseFtpFile.NBProfile);
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            
            
        }

        /// <summary>
        /// Online browse. Under a license restriction the engine is called again with the consume
        /// usage type and nothing else happens. Otherwise the online item is selected, after being
        /// inserted at the top if it is missing, and the ID and password are cleared.
        /// </summary>
        [MediatorMessageSink("OnBrowseOnline", ParameterType = typeof(object))]
        private void OnBrowseOnline(object parameter)
        {
            try
            {
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                    return;
                } 
                
                
                int iSelectIndex = FindOnlineItem();
                SubscriptionID = string.Empty;
                ClearPasswordBox();
                // Set around the selection change so ChangeCurrentJob does not copy the stored
                // subscription ID into the cleared field.
                _isBackupBrowsed = true;
                if (iSelectIndex >= 0)
                {
                    // Re-selecting the same index would raise no selection change, so the list is
                    // unselected first to force one.
                    if (iSelectIndex == _listBoxFishEye.SelectedIndex)
                    {
                        _listBoxFishEye.UnselectAll();
                    }
                    _listBoxFishEye.SelectedIndex = iSelectIndex;
                }
                else
                {
                    // A placeholder without account details, inserted at index 0, which is why
                    // index 0 is selected next.
                    AddOnlineItem(false);
                    _listBoxFishEye.SelectedIndex = 0;
                }
                _isBackupBrowsed = false;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Lets the user pick a backup file with the restore file filter and passes it to
        /// BrowseFile. Cancel does nothing, and exceptions are swallowed.
        /// </summary>
        [MediatorMessageSink("OnBrowseLocal", ParameterType = typeof(object))]
        private void OnBrowseLocal(object parameter)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.FilterIndex = 0;
                dlg.Filter = UtilityFunctions.GetFileFilters(UtilityFunctions.FILE_FIlTER_TYPE.Restore_File_Drive_Backup_Filter);
                System.Windows.Forms.DialogResult result1 = dlg.ShowDialog();
                if (result1 != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                BrowseFile(dlg.FileName);
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles a backup just written for the job file at filePath. A merge job is followed to
        /// the job file named by its backup-file path. The job's dictionary list is rebuilt from
        /// DataManager's backup list, a fish-eye item is added when this is the job's first backup,
        /// and UpdateUI refreshes the time line if that job is selected.
        /// </summary>
        [MediatorMessageSink("RefreshRestorePage", ParameterType = typeof(string))]
        private void Refresh(string filePath)
        {
            IJobData jobData = (NBEngineLib.JobData)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(JobDataClass).GUID));

            if (jobData == null)
            {
                return;
            }
            jobData.Load(READ_DATA_TYPES.RD_DEFAULT, filePath, false, true);
            UIJobData uiJobData = new UIJobData(jobData, true);
            // For a merge job the backup-file path names another job file, which is loaded
            // instead; if that file no longer exists, nothing is refreshed.
            if (uiJobData.JobType == (JobType.eJobMergeDriveBackup))
            {
                string driveBackupJobpath = uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH);
                uiJobData = GetMergeOrientedJobData(driveBackupJobpath);
                if (uiJobData == null)
                {
                    return;
                }
            }
            if (_dicTable == null || string.IsNullOrEmpty(uiJobData.JobGuid))
            {
                return;
            }

            List<UIJobData> oldCollection = null;
            if (!_dicTable.ContainsKey(uiJobData.JobGuid))
            {
                _dicTable.Add(uiJobData.JobGuid, new List<UIJobData>());
                // Rebuilt from DataManager's entries flagged IsBackupList with this GUID, reversed
                // as in LoadData so time-line indices line up.
                _dicTable[uiJobData.JobGuid] = DataManager.DataManagerInstance.BackUpList.Where(backupData => (backupData.IsBackupList == true) && (backupData.JobGuid == uiJobData.JobGuid)).Reverse().ToList();
            }
            else
            {
                oldCollection = _dicTable[uiJobData.JobGuid];
                _dicTable[uiJobData.JobGuid] = DataManager.DataManagerInstance.BackUpList.Where(backupData => (backupData.IsBackupList == true) && (backupData.JobGuid == uiJobData.JobGuid)).Reverse().ToList();
            }

            // Example: a job's first backup gives a new list of count 1 and no old list, so its
            // item is added. A second backup gives count 2, and no item is added because the job
            // is already listed.
            if (_dicTable[uiJobData.JobGuid].Count == 1)
            {
                if (oldCollection == null || oldCollection.Count == 0)
                {
                    BackupInfo backupInfo = new BackupInfo();
                    IJobData data = uiJobData.Data;
                    bool retValue = FillBackupInfo(ref data, ref backupInfo);
                    if (retValue == true)
                    {
                        BackupInfoList.Add(backupInfo);
                    }
                }
            }
            UpdateUI(uiJobData);
        }

        /// <summary>
        /// Leaves search mode: clears the word, shows the explorer again and cancels the running
        /// search.
        /// </summary>
        private void OnClearSearchCommand(object parameter)
        {
            this.SearchWord = string.Empty;
            this.IsSearchViewShow = false;
            this.IsUserControlFilesExplorerVisible = System.Windows.Visibility.Visible;
            this.UserControlFileSearchResultViewModel.CancelSearch();
        }


        #endregion
        #region Command Actions
        /// <summary>
        /// For ExtractFiles the job is reopened with the new drive. For RestoreDrive the parameter
        /// is the drive's checked state: unchecking disables the files radio of the selected item
        /// and sets an explanatory tooltip, and checking enables it again. Other views ignore the
        /// change.
        /// </summary>
        private void OnUserControlListDriveChanged(object parameter)
        {
            switch (this.RestoreFileViewType)
            {
                case FilesView.ExtractFiles:
                    this.ChangeCurrentJob(false);
                    break;
                case FilesView.RestoreDrive:
                    // The parameter must be a boolean here; any other value throws on the unboxing
                    // cast.
                    bool isDriveChecked = (bool)parameter;
                    BackupInfo selectedBackupInfoItem = _listBoxFishEye.SelectedItem as BackupInfo;
                    if (isDriveChecked == false)
                    {
                        selectedBackupInfoItem.IsFilesRadioEnabled = false;
                        selectedBackupInfoItem.FilesRadioToolTip = UtilityFunctions.LoadString("IDS_NOT_SUPPORT_RESTORE_FILE_FROM4KB");
                    }
                    else
                    {
                        selectedBackupInfoItem.FilesRadioToolTip = "";
                        selectedBackupInfoItem.IsFilesRadioEnabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// The parameter is the search text box. The explorer is set Hidden, not Collapsed, so
        /// IsSearchViewShow keeps its value. An empty word cancels the search and restores the
        /// explorer; any other word switches to SearchView and starts a search in the current
        /// backup.
        /// </summary>
        private void OnSearchCommand(object parameter)
        {
            TextBox txtBox = parameter as TextBox;
            this.SearchWord = txtBox.Text;
            this.IsUserControlFilesExplorerVisible = System.Windows.Visibility.Hidden;

            if (string.IsNullOrEmpty(SearchWord))
            {
                this.UserControlFileSearchResultViewModel.CancelSearch();
                IsSearchViewShow = false;
                this.IsUserControlFilesExplorerVisible = System.Windows.Visibility.Visible;
                IsShowSearchPrompt = false;
                return;
            }

            IsSearchViewShow = true;
            IsShowSearchPrompt = true;
            this.RestoreFileViewType = FilesView.SearchView;
            this.UserControlFileSearchResultViewModel.WizardHost = wizardHost;
            this.UserControlFileSearchResultViewModel.StrSearchWord = SearchWord;
            this.UserControlFileSearchResultViewModel.SearchItemInBackup();
        }

        /// <summary>
        /// Every command here may run at any time.
        /// </summary>
        private bool CanExecute(object parameter)
        {
            return true;
        }

        private bool CanExecuteWithoutParameter()
        {
            return true;
        }
       
        #endregion
        #region Constructor&Destructor
        /// <summary>
        /// The finalizer passes false, so the event handler, drive list and list box clean-up is
        /// skipped.
        /// </summary>
        ~RestoreSourceSelectionViewModel()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// With disposing true the view links are cut first: the event handler, the drive list view
        /// model and its DataContext, and the list box. On both paths the image reader, root
        /// directory and FTP collection COM objects and the open gate event are released. _owner
        /// must still be set when disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisableMainWindow -= new DisableMainWindowDelegate(userControlMainWindow_Disable);
                _viewModelListDrive = null;
                _owner.DriveSourceSelection.DataContext = null;
                // clear focus
                _listBoxFishEye = null;
            }

            if (_imageFile != null)
            {
                _imageFile.Uninitialize();
                UtilityFunctions.DisposeCOMObject(_imageFile);
                _imageFile = null;
            }
            UtilityFunctions.DisposeCOMObject(_rootDir);
            _rootDir = null;

            UtilityFunctions.DisposeCOMObject(FtpProfileCollection);
            FtpProfileCollection = null;

            waitForCompletion.Dispose();
        }
        #endregion

        #region Interface
        /// <summary>
        /// Rebuilds the page for a wizard host. It clears old state, reloads the job and backup
        /// lists from DataManager, groups backups per job GUID, inserts the online placeholder when
        /// the online task is enabled, lists every job that has at least one backup, and selects
        /// one. A JobGUID that is a GUID selects that job, any other non-empty value is browsed as
        /// a backup file path, and when it is empty the last item is selected. Any exception leaves
        /// the page partly filled without a message.
        /// </summary>
        public void LoadData(IWizardHost pageWizardHost, string JobGUID)
        {
            if (pageWizardHost == null)
            {
                return;
            }
            Clear();
            wizardHost = pageWizardHost;
            try
            {  
                // in order to hit Backup is dirty issue.
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID, "");
                DataManager.DataManagerInstance.InitialBackUpJobDataAndBackUpData();
                DataManager.DataManagerInstance.CurrentJobList = DataManager.DataManagerInstance.BackUpJobList;
                List<UIJobData> currentJobList = new List<UIJobData>();
                List<UIJobData> currentBkList = new List<UIJobData>();
                // These copies decouple the loops below from DataManager's own lists.
                if (currentJobList != null)
                {
                    currentJobList.Clear();
                    foreach (UIJobData jobData in DataManager.DataManagerInstance.BackUpJobList)
                    {
                        currentJobList.Add(jobData);
                    }
                }
                if (currentBkList != null)
                {
                    currentBkList.Clear();
                    foreach (UIJobData backupData in DataManager.DataManagerInstance.BackUpList)
                    {
                        currentBkList.Add(backupData);
                    }
                }
                if (_dicTable != null)
                {
                    _dicTable.Clear();
                }
                // Every job with a GUID gets an empty list first, so backups of unknown jobs are
                // dropped in the next loop.
                for (int i = 0; i < currentJobList.Count; i++)
                {
                    UIJobData jobData = currentJobList[i];
                    if (!string.IsNullOrEmpty(jobData.JobGuid) && !_dicTable.ContainsKey(jobData.JobGuid))
                    {
                        _dicTable.Add(jobData.JobGuid, new List<UIJobData>());
                    }
                }

                // Walking from the end means each job's list holds its backups in reverse
                // BackUpList order. Example: BackUpList [A1, B1, A2] gives A → [A2, A1] and B →
                // [B1].
                for (int i = currentBkList.Count - 1; i >= 0; i--)
                {
                    UIJobData jobData = currentBkList[i];
                    if (!string.IsNullOrEmpty(jobData.JobGuid) && _dicTable.ContainsKey(jobData.JobGuid))
                    {
                        _dicTable[jobData.JobGuid].Add(jobData);
                    }
                }

                // The online placeholder goes in before the jobs, at index 0.
                if (IsOnlineTaskExist() == true)
                {
                    AddOnlineItem(true);
                }

                for (int i = 0; i < DataManager.DataManagerInstance.CurrentJobList.Count; i++)
                {
                    IJobData jobData = DataManager.DataManagerInstance.CurrentJobList[i].Data;
                    BackupInfo backupInfo = new BackupInfo();
                    NBBackupType nbType = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                    if (FillBackupInfo(ref jobData, ref backupInfo))
                    {
                        // FillBackupInfo returns true for any non-null input, so a job is shown or
                        // hidden only by whether it has backups; one with no GUID entry has none.
                        var collection = (!string.IsNullOrEmpty(backupInfo.JobGUID) && _dicTable.ContainsKey(backupInfo.JobGUID)) ? _dicTable[backupInfo.JobGUID] : null;
                        if (collection != null &&collection.Count > 0)
                        {
                            BackupInfoList.Add(backupInfo);
                        }
                    }
                }
               
                // Binding happens after filling so the list box sees the full list; the patch info
                // object becomes the page's current one.
                _listBoxFishEye.ItemsSource = BackupInfoList;
                PatchInfoInSourcePage = _backupPatchInfo;
                // With no job requested and nothing selected, the last item in the list is
                // selected.
                if (string.IsNullOrEmpty(JobGUID) && _listBoxFishEye.SelectedIndex < 0)
                {
                    _listBoxFishEye.SelectedIndex = BackupInfoList.Count - 1;
                }
                else
                {                   
                    if (UtilityFunctions.IsGuid(JobGUID))
                    {
                        for (int i = 0; i < BackupInfoList.Count; i++)
                        {
                            // GUIDs are compared ignoring case; if none matches, the last item is
                            // selected instead.
                            if (string.Compare(BackupInfoList[i].JobGUID, JobGUID, true) == 0)
                            {
                                _listBoxFishEye.SelectedIndex = i;
                                break;
                            }
                        }
                        if (_listBoxFishEye.SelectedIndex < 0)
                        {
                            _listBoxFishEye.SelectedIndex = BackupInfoList.Count - 1;
                        }
                    }
                    else
                    {
                        // A value that is not a GUID is opened as a backup file path.
                        BrowseFile(JobGUID);
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The login sets this true and OnUpdateJobStatus sets it false when the sync completes.
        /// </summary>
        public void userControl_SetOnlineSyncProcess(bool IsRunning)
        {
            isOnlineSyncProcessRunning = IsRunning;
        }
        /// <summary>
        /// Threads started for opens, kept so Clear can abort them. Finished threads stay in the
        /// list until Clear runs.
        /// </summary>
        List<Thread> openThreadList = new List<Thread>();
        /// <summary>
        /// Each open gets its own thread. The threads queue on waitForCompletion, so opens run one
        /// at a time in the order they pass the gate.
        /// </summary>
        private void CreateOpenBackupThread(object obj)
        {
            ParameterizedThreadStart threadStart = new ParameterizedThreadStart(OpenThreadProc);

            Thread thread = new Thread(threadStart);

            openThreadList.Add(thread);

            thread.Start(obj);
        }

        /// <summary>
        /// Disables the page; it is marshalled to the UI thread because it touches the control.
        /// </summary>
        private void DisableWindow()
        {
            if (_owner != null)
                _owner.IsEnabled = false;
        }
        /// <summary>
        /// Starts signalled so the first open passes at once. As an auto-reset event, each WaitOne
        /// lets one thread through and closes the gate again, and OpenBackup's finally block
        /// reopens it. Example: two quick selections start two threads, and the second waits until
        /// the first open has finished.
        /// </summary>
        AutoResetEvent waitForCompletion = new AutoResetEvent(true);
        /// <summary>
        /// Runs on the open thread. It disables the page through the dispatcher, waits for the
        /// gate, marks IsOpenBackupThread, pauses 300 ms and then runs OpenBackup synchronously on
        /// the UI thread. Only OpenBackup's finally block sets the gate again, so any change here
        /// must still reach that call.
        /// </summary>
        public void OpenThreadProc(object obj)
        {
            this.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(DisableWindow));
            // Only one thread is allowed to pass this point at any given time.
            waitForCompletion.WaitOne();
           
            IsOpenBackupThread = true;
            Thread.Sleep(300);

            OpenBackupParam param = obj as OpenBackupParam;
            if (param != null)
            {
                // Invoke blocks this thread until OpenBackup has run on the UI thread, so all
                // engine and control access stays on that thread.
                this.Dispatcher.Invoke(new OpenBackupDelegate(OpenBackup)
              , (object[])new object[] { param.ActiveFilePath, param.IsReadTree });
            }
            
        }

        /// <summary>
        /// Opens the backup file into the wizard's job data (its tree too when bReadTree is set)
        /// and shows it: a browsed backup joins the list, a chosen one fills the views. Runs on the
        /// UI thread for an open-backup thread and lets the next one pass when done.
        /// </summary>
        private NB_ERROR_CODE OpenBackup(string activeFilePath, bool bReadTree)
        {
            NB_ERROR_CODE eResult = NB_ERROR_CODE.EC_FAILED;
            try
            {
                PreOpenBackup();
                // Opens for restore without changing the version; the backup tree is read only
                // when asked.
                READ_DATA_TYPES eReadType = READ_DATA_TYPES.RD_DEFAULT;
                eReadType |= READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE;
                eReadType |= READ_DATA_TYPES.RD_NOT_CHANGE_VERSION;
                if (bReadTree)
                {
                    eReadType |= READ_DATA_TYPES.RD_READ_BACKUP_TREE;
                }
                // The load replaces the contents of the shared wizard job data, so whatever was
                // opened before is gone after this call.
                eResult = wizardHost.Data.Load(eReadType, activeFilePath, false, false);
                PostOpenBackup(eResult);
            }
            catch (COMException)
            {
                // A COM failure skips PostOpenBackup, so only the wait window is closed. Other
                // exceptions pass through after the finally block.
                eResult = NB_ERROR_CODE.EC_FAILED;
                ShowWaitWindow(false, string.Empty, false);
            }
            finally
            {
                // Runs on every path: it clears the flag that blocks time-line changes, re-enables
                // the page and lets the next queued open through.
                IsOpenBackupThread = false;
                if (_owner != null)
                {
                    _owner.IsEnabled = true;
                }
                waitForCompletion.Set();
            }
            return eResult;
        }

        /// <summary>
        /// The wait window of the open; its cancel aborts the engine's read.
        /// </summary>
        private void PreOpenBackup()
        {
            // Reset for each open so an earlier cancel does not count against this one.
            isOpenBackupProcessAborted = false;
            ShowWaitWindow(true, UtilityFunctions.LoadString("IDS_LOADING_BACKUP_INPROGRESS"), false);
            if (_waitWindow != null)
            {
                _waitWindow.CancelButtonVisible = true;
                // Cancelling the wait window now aborts the engine's load; PostOpenBackup removes
                // this handler again.
                _waitWindow.StopRunningTask += new WindowWait.StopRunningTaskDelegate(_waitWindow_StopRunningTask);
            }
        }

        /// <summary>
        /// A failed or cancelled open empties the views; a browsed backup is added to the list
        /// (AddBrowsedBackupItem); otherwise the info panel and the views show the opened backup,
        /// and a drive backup chosen for file extraction has its files created first.
        /// </summary>
        private void PostOpenBackup(NB_ERROR_CODE eResult)
        {
            if (_waitWindow != null)
            {
                // Unsubscribed before the window closes so a later window does not carry this
                // handler.
                _waitWindow.StopRunningTask -= new WindowWait.StopRunningTaskDelegate(_waitWindow_StopRunningTask);
            }
            ShowWaitWindow(false, string.Empty, false);

            // A failed or cancelled open drops the browse flag and clears the explorer. An error
            // message built from the result code is shown only when the user did not cancel.
            if (eResult != NB_ERROR_CODE.EC_SUCCESS || isOpenBackupProcessAborted)
            {
                _isBackupBrowsed = false;
                if (ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }
                if (!isOpenBackupProcessAborted)
                {
                    PopupFailedInformation(App.AppTitle, App.NBEngine.LoadString(UtilityFunctions.GetErrorDescription(eResult)));
                }
                return;
            }

            // AddBrowsedBackupItem places a browsed backup in the list and then either opens it
            // through the time line or selects its list item.
            if (_isBackupBrowsed)
            {
                AddBrowsedBackupItem();
                return;
            }

            // The info of the opened backup is kept in _globalBackupInfo for ValidateData's device
            // check.
            BackupInfo backupInfo = _globalBackupInfo = new BackupInfo();
            IJobData jobData = wizardHost.Data;
            FillBackupInfo(ref jobData, ref backupInfo);
            wizardHost.UserControlInfoPanel.Info.UpdateBackupInformation(backupInfo);
            wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Visible;
            // With the create-files handler wired (files radio on a drive backup), files are
            // extracted from the image first; otherwise the explorers are loaded directly.
            if (CreateFilesFromDriveBackup != null)
            {
                CreateFileFromDrive(backupInfo);
            }
            else
            {
                UpdateViewInformation(backupInfo);
            }
        }

        /// <summary>
        /// Status report from the sync task, in the form 'status?name' where status is a JobStatus
        /// member name. Example: 'eJobCompleted?Sync' parses to eJobCompleted. It is ignored unless
        /// a sync started by the login is running. A completed sync opens the downloaded backup
        /// info file on an open thread when it was not cancelled, an ID is known, the file exists
        /// and the file belongs to that account.
        /// </summary>
        public void OnUpdateJobStatus(string param)
        {
            if (!isOnlineSyncProcessRunning)
            {
                return;
            }

            // Enum.Parse throws on a name that is not a JobStatus member, and a text without '?'
            // throws on arrValues[1].
            string[] arrValues = param.Split('?');
            JobStatus status = (JobStatus)Enum.Parse(typeof(JobStatus), arrValues[0]);

            string syncBackupname = arrValues[1];
            bool isStart = ((status == JobStatus.eJobStarted) ? true : false);
            if (isStart)
            {
                string strSyncBackup = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SYNCHRONIZE_BACKUP);
                // An existing wait window, such as the login's, just gets its cancel button;
                // otherwise a cancellable one is shown.
                if (_waitWindow != null)
                {
                    UpdateWaitWindow(true);
                }
                else
                {
                    ShowWaitWindow(true, strSyncBackup, true);
                }
                isProcessAborted = false;
            }
            else if (status == JobStatus.eJobCompleted)
            {
                userControl_SetOnlineSyncProcess(false);
                string strPath = wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                // The downloaded backup info file sits in the preferences files folder under the
                // online auto-backup info file name.
                strPath = Path.Combine(strPath, VersionControl.OnlineAutoBackupInfoFile);

                string strSubscripionId = wizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string;
                if (!isProcessAborted && !string.IsNullOrEmpty(strSubscripionId) && File.Exists(strPath))
                {
                    string VerifyBackup_ErrorCode = "";
                    // The file must belong to the signed-in subscription ID before it is opened;
                    // otherwise the explorer is cleared.
                    bool retVerifyBackupUserID = OnlineAutoBackupUtility.VerifyBackupUserID(strPath, strSubscripionId, ref VerifyBackup_ErrorCode);
                    if (retVerifyBackupUserID)
                    {
                        OpenBackupParam param1 = new OpenBackupParam(strPath, true);
                        CreateOpenBackupThread(param1);
                    }
                    else
                    {
                        ClearExplorerTree();
                    }
                }
                else
                {
                    ClearExplorerTree();
                }

                // The sync wait window closes here; the open started above shows its own window in
                // PreOpenBackup.
                ShowWaitWindow(false, string.Empty, false);

                // Switches to the explorer view unless the user cancelled.
                RefreshOnlineView();
            }
            else if (status == JobStatus.eJobFailed)
            {
                ClearExplorerTree();
                ShowWaitWindow(false, string.Empty, false);
                RefreshOnlineView();
            }
        }

        // add an online item in DB
        private void AddOnlineItem(bool bIsShowID)
        {
            // Builds the online placeholder item: a file backup on online storage with no path,
            // size or GUIDs, inserted at index 0. The account ID and last run date are read only
            // when bIsShowID is set, the online task is enabled and the account query succeeds;
            // otherwise the date is now.
            BackupInfo backupInfo = new BackupInfo();
            backupInfo.IsFileBackup = true;
            backupInfo.IsLocalBackup = false;
            backupInfo.IsIncrementalBackup = false;
            backupInfo.IsDifferentialBackup = false;
            backupInfo.ActiveFilePath = string.Empty;
            backupInfo.IsOnlineBackupVisible = Visibility.Visible;
            backupInfo.IsLocalBackupVisible = Visibility.Collapsed;
            backupInfo.IsPasswordVisible = false;
            backupInfo.BackupSize = 0;
            backupInfo.PasswordHint = string.Empty;
            backupInfo.BackupGUID = string.Empty;
            backupInfo.BackupName = backupInfo.JobName= UtilityFunctions.LoadString("IDS_ONLINEAUTOBACKUP");            
            backupInfo.BackupParentGUID = string.Empty;
            backupInfo.TargetLocation = UtilityFunctions.LoadString("IDS_ONLINE_STORAGE");
            bool bisSucess = false;
            if (bIsShowID == true && IsOnlineTaskExist() == true)
            {
                bisSucess = wizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_READ_ONLINE_ACCOUNT_INFO);
            }
            if (bIsShowID == true && bisSucess != false)
            {
                backupInfo.SubscriptionID = wizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID);
                backupInfo.BackupDate = wizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_LAST_BACKUP_RUN);
            }
            else
            {
                backupInfo.BackupDate = System.DateTime.Now;
            }
            backupInfo.IsBackupSplitted = UtilityFunctions.LoadString("IDS_NO");
            backupInfo.IsBackupAccessible = UtilityFunctions.LoadString("IDS_FILE_SOURCE_NOTACCESS");
            BackupInfoList.Insert(0, backupInfo);            
        }

#region Validation Helper

        /// <summary>
        /// Checks the page before leaving it and shows a message for each failure. File restore
        /// needs a loaded explorer with ticked paths (or a non-empty basket while searching), no
        /// running online auto-backup for an online target, no 'Image Recorder' CD target, and
        /// reachable backup files. Drive restore needs a selected drive that is not the OS
        /// partition and the same target checks. The combined file-and-drive wizard always fails,
        /// and any other wizard type passes.
        /// </summary>
        public bool ValidateData()
        {
            bool retValue = true;
            if (wizardHost.WizardType == WizardType.Restore_FileAndDrive)
            {
                retValue = false;
                return retValue;
            }
      
            if (wizardHost.WizardType == WizardType.Restore_File)
            {
                try
                {
                    string appTitle = App.AppTitle;
                    string fileNameStr = string.Empty;
            
            
                    NBBackupType nbBackupType = (NBBackupType)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
            
                    // A drive image opened for extraction takes the medium saved by
                    // userControlFishEye_CreateFiles, since the job data was rewritten as a
                    // create-files job.
                    Medium_Type nTargetType = _targetMediaType;
                    if (nbBackupType != NBBackupType.eDriveNormalBackup)
                    {
                        nTargetType = (Medium_Type)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                    }
            
                    if (nTargetType == Medium_Type.eOnlineStorage)
                    {
                        string errorCode = "";
                        string strErrMsg = "";
                        RunningProcess process = RunningProcess.None;
                        bool isRunning = OnlineAutoBackupUtility.IsAutobackupProcessRunning(ref process, ref errorCode, ref strErrMsg);                        
                        if (isRunning == true)
                        {
                            var popTitle = App.AppTitle;
                            CustomMessageBox.Show(strErrMsg, popTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return false;
                        }
                    }
            
            
                    // Without a loaded explorer tree no backup has been opened, so the message
                    // asks for a backup rather than files.
                    bool isSelectItynCorr = _owner.FilesExplorerSelection.IsTreeViewItemExist;
                    if (isSelectItynCorr == true)
                    {                
                        _selectedRestorePaths = _owner.FilesExplorerSelection.GetSelectedPaths();
                        // Example: the explorer shown with nothing ticked fails, and the search
                        // view shown with an empty basket fails. The search view with items in its
                        // basket passes even though no explorer paths are ticked.
                        if ((_selectedRestorePaths.Count == 0 && IsUserControlFilesExplorerVisible == System.Windows.Visibility.Visible) ||
                            (UserControlFileSearchResultViewModel.BasketItemPaths.Count == 0 && IsSearchViewShow == true))
                        {
                            fileNameStr = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILES_SEL_ERR_RESTORE);
                            retValue = false;
                        }
                    }
                    else
                    {
                        fileNameStr = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_RESTORE_SEL_BACKUP_ERR);
                        retValue = false;
                    }
            
                    if (isSelectItynCorr == true)
                    {
                        if (retValue)
                        {
                            //Image Recorder  
                            if (nTargetType == Medium_Type.eCD)
                            {
                                INBCollection Collec = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                                if (Collec != null && Collec.GetCount() > 0)
                                {
                                    string str = Collec.At(0) as string;
                                    // A CD target whose first path is 'Image Recorder' cannot be
                                    // restored; the warning is shown and the method returns at
                                    // once.
                                    if (str.Equals("Image Recorder"))
                                    {                                     
                                        fileNameStr = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_IMAGE_RECORDER_RESTORE_WARNING);
                                        if (!string.IsNullOrEmpty(appTitle) && !string.IsNullOrEmpty(fileNameStr))
                                        {
                                            CustomMessageBox.Show(fileNameStr, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        }
                                        retValue = false;
                                    }
                                    // The collection is released only when it holds at least one
                                    // path.
                                    UtilityFunctions.DisposeCOMObject(Collec);
                                    Collec = null;
                                    if (retValue == false)
                                    {
                                        return retValue;
                                    }
                                }
                            }  
                      
                            // For local or removable media the backup files must be found, or
                            // located by the user, before the page can be left.
                            switch (nTargetType)
                            {
                                case Medium_Type.eHDD:
                                case Medium_Type.eCD:
                                case Medium_Type.eTape:
                                case Medium_Type.eRemoveable:
                                    {
                                        NBBackupType backupType = (NBBackupType)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                                        retValue = CheckExternalDeviceIsAvailabel(backupType);
                                    }
                                    break;
                            }
                        }
                    }   
                    if (isSelectItynCorr == true)
                    {
                        if (retValue == false)
                        {
                            if (string.IsNullOrEmpty(fileNameStr))
                            {
                                // When a check failed without its own message, the page's generic
                                // file-selection error is used.
                                fileNameStr = _owner.FindResource("IDS_FILES_SEL_ERR_RESTORE").ToString();
                            }
                        }
                    }
                    if (retValue == false)
                    {
                        // The message box appears when either the title or the text is present.
                        if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(fileNameStr))
                        {
                            CustomMessageBox.Show(fileNameStr, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
                catch (Exception)
                {
                    retValue = false;
                    // Unexpected exceptions go to the caller after marking failure, and the
                    // clean-up below then does not run.
                    throw;
                }
                // Reached when no check returned early and nothing was thrown. The sync auto
                // backup is turned off and the create-files job file left in the cache folder is
                // deleted.
                TurnoffSyncJob();
                // Delete old file.
                string pref = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                string removefile = pref + "CreateBackupFiles.nji";
                if (File.Exists(removefile))
                {
                    File.Delete(removefile);
                }
                return retValue;
            }
            else if (wizardHost.WizardType == WizardType.Restore_Drive)
            {

                try
                {
                    // Drive restore: the drive list must show a backup tree, and a drive that is
                    // not the OS partition must be chosen.
                    bool isSelectItynCorr = _viewModelListDrive.IsTreeViewItemExist;
                    string appTitle = App.AppTitle;
                    string fileNameStr = string.Empty;

                    Medium_Type nTargetType = (Medium_Type)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);

                    if (isSelectItynCorr == true)
                    {
                        string drive = _viewModelListDrive.GetSelectedSourceDrive();
                        if (string.IsNullOrEmpty(drive) || _viewModelListDrive.IsOSPartition == true)
                        {
                            fileNameStr = UtilityFunctions.LoadString("IDS_DRIVE_SOURCE_SELECT_DRIVE_MSG");
                            retValue = false;
                        }
                    }
                    else
                    {
                        fileNameStr = UtilityFunctions.LoadString("IDS_DRIVE_SOURCE_NO_BACKUP_SELECTED");
                        retValue = false;
                    }

                    if (isSelectItynCorr == true)
                    {
                        if (retValue == true)
                        {
                            //Image Recorder
                            if (nTargetType == Medium_Type.eCD)
                            {
                                INBCollection Collec = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                                if (Collec != null && Collec.GetCount() > 0)
                                {
                                    string str = Collec.At(0) as string;
                                    if (str.Equals("Image Recorder"))
                                    {
                                        fileNameStr = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_IMAGE_RECORDER_RESTORE_WARNING);
                                        if (!string.IsNullOrEmpty(appTitle) && !string.IsNullOrEmpty(fileNameStr))
                                        {
                                            CustomMessageBox.Show(fileNameStr, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        }
                                        retValue = false;
                                    }
                                    UtilityFunctions.DisposeCOMObject(Collec);
                                    Collec = null;
                                    if (retValue == false)
                                    {
                                        return retValue;
                                    }
                                }
                            }
                           
                            switch (nTargetType)
                            {
                                case Medium_Type.eHDD:
                                case Medium_Type.eCD:
                                case Medium_Type.eTape:
                                case Medium_Type.eRemoveable:
                                    {
                                        NBBackupType backupType = (NBBackupType)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                                        retValue = CheckExternalDeviceIsAvailabel(backupType);
                                    }
                                    break;
                            }
                        }

                    }
                    if (isSelectItynCorr == true)
                    {
                        if (retValue == false)
                        {
                            if (string.IsNullOrEmpty(fileNameStr))
                            {
                                fileNameStr = _owner.FindResource("IDS_FILES_SEL_ERR_RESTORE").ToString();
                            }
                        }
                    }
                    if (retValue == false)
                    {
                        if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(fileNameStr))
                        {
                            CustomMessageBox.Show(fileNameStr, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
                catch (Exception)
                {
                    retValue = false;
                    throw;
                }
                return retValue;
            }
            

            return retValue;
        }
#endregion
        /// <summary>
        /// Writes the page's choices into the wizard job data. For file restore, the ticked
        /// explorer paths, or the search basket when the view is SearchView, become the tree-flags
        /// collection, and drive images also get _rootDir as directory tree; with no paths it
        /// returns false. For drive restore, the selected drives become the drive-backup items. A
        /// COM failure returns false.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            bool retValue = true;
            if (wizardHost.WizardType == WizardType.Restore_File)
            {
                try
                {
                    NBCollection Collection = null; 
                    if (_selectedRestorePaths.Count > 0)
                    {
                        Collection = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(NBCollectionClass).GUID));
                        if (Collection == null)
                        {
                            return false;
                        }
                        for (int i = 0; i < _selectedRestorePaths.Count; i++)
                        {
                            Collection.Add(_selectedRestorePaths[i]);
                        }
                    }
                    // The basket replaces the explorer paths when the search view is active.
                    if (UserControlFileSearchResultViewModel.BasketItemPaths.Count > 0 && RestoreFileViewType == FilesView.SearchView)
                    {
                        Collection = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(NBCollectionClass).GUID));
                        if (Collection == null)
                        {
                            return false;
                        }
                        for (int i = 0; i < UserControlFileSearchResultViewModel.BasketItemPaths.Count; i++)
                        {
                            Collection.Add(UserControlFileSearchResultViewModel.BasketItemPaths[i]);
                        }
                    }

                    NBBackupType nbBackupType = (NBBackupType)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                    if (nbBackupType == NBBackupType.eDriveNormalBackup ||
                        nbBackupType == NBBackupType.eDriveIncrementalBackup)
                    {
                        // SetCollection backup dir node
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DIRECTORY_TREE, _rootDir);
                    }
                    // With no paths from either source nothing is stored and false is returned.
                    if (Collection == null)
                    {
                        return false;
                    }
                    wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TREEFLAGS, Collection);
                    string backupName = wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME);
            
                    // relase COM object
                    UtilityFunctions.DisposeCOMObject(Collection);
                    _isNeedReload = false;
                }
                catch (COMException)
                {
            
                    retValue = false;
                }
                return retValue;
            }
            else if (wizardHost.WizardType == WizardType.Restore_Drive)
            {
                try
                {
                    INBCollection _nbDrives = _viewModelListDrive.GetSelectedSourceDriveColl();

                    // With no drive selected the job data is left unchanged and true is still
                    // returned; ValidateData has already required a drive.
                    if (_nbDrives != null && _nbDrives.GetCount() > 0)
                    {
                        // get Backup directory, write file
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM, _nbDrives);
                        UtilityFunctions.DisposeCOMObject(_nbDrives);
                        _nbDrives = null;
                        retValue = true;
                    }
                }
                catch (COMException)
                {
                    retValue = false;
                }
            }
            return retValue;
        }

#endregion

#region Methods

#region File Restore View Model
        /// <summary>
        /// Runs for a drive image opened for file extraction. The wizard job is turned into a
        /// create-files job and saved as CreateBackupFiles.nji in the cache folder, after any older
        /// copy is deleted, and the image reader is initialised from that file. Its root becomes
        /// the explorer's root, and LoadExplorerTree fills the explorer. Returns false when the
        /// reader gives -1, no load handler is wired, or anything throws.
        /// </summary>
        private bool userControlFishEye_CreateFiles(string driveLabel, string nbiPath)
        {
            bool retValue = true;

            try
            {
                // The real target medium is saved before the job type changes, because
                // ValidateData reads it later.
                _targetMediaType = (Medium_Type)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobCreateFiles);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_SET_HIGHET_RUN_LEVEL, false);

                string pref = wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                pref = Path.Combine(pref, "CreateBackupFiles.nji");
                if (File.Exists(pref))
                {
                    //Delete old file.
                    File.Delete(pref);
                }
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, "CreateBackupFiles");
                DateTime time = DateTime.Now.AddDays(2);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, time);
                wizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, pref);
                int fRet = 0;
                if (App.NBEngine != null)
                {
                    if (ClearExplorerTree != null)
                    {
                        ClearExplorerTree();
                    }

                    // The reader is uninitialized before each Initialize so any previous image is
                    // released.
                    _imageFile.Uninitialize();

                    fRet = 0;
                    fRet = (int)_imageFile.Initialize(pref, NBImageFileFlag.eNBImageFileFlagNone);
                    if (LoadExplorerTree != null && fRet != -1)
                    {
                        _rootDir = _imageFile.GetRoot();
                        _owner.FilesExplorerSelection.rootDir = _rootDir;
                        LoadExplorerTree();
                    }
                    else
                    {
                        retValue = false;
                    }
                }
            }
            catch (Exception)
            {
                retValue = false;
            }
            return retValue;
        }
#endregion      
#region Drive Restore View Model
        /// <summary>
        /// Starts file extraction from the opened drive image when a create-files handler is wired
        /// and the backup has a path. It continues only when the file-extract feature is advertised
        /// and not restricted. It then deletes the stale job file, stores the selected drives in
        /// the job data and calls the handler; a failed handler closes the wait window and shows an
        /// open-failed message.
        /// </summary>
        private void CreateFileFromDrive(BackupInfo selectedItem)
        {
            if (CreateFilesFromDriveBackup != null && !string.IsNullOrEmpty(selectedItem.ActiveFilePath))
            {
                // Example: advertisement true and restriction false continues; advertisement
                // false, or restriction true, returns without extracting.
                if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_FileExtractFromHDDImage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT)
                    || App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_FileExtractFromHDDImage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    return;
                }
                string pref = wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                pref = Path.Combine(pref, "CreateBackupFiles.nji");
                if (File.Exists(pref))
                {
                    //Delete old file.
                    File.Delete(pref);
                }
                INBCollection collection = _viewModelListDrive.GetSelectedSourceDriveColl();
                if (collection != null && collection.GetCount() > 0)
                {
                    wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM, collection);
                    UtilityFunctions.DisposeCOMObject(collection);
                    collection = null;
                }
                if (!CreateFilesFromDriveBackup(null, selectedItem.ActiveFilePath))
                {
                    if (_waitWindow != null)
                    {
                        _waitWindow.Close();
                    }
                    _waitWindow = null;
                    string appTitle = App.AppTitle;
                    string fileNameStr = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_FILE_OPEN_FAILED);
                    if (!string.IsNullOrEmpty(appTitle) && !string.IsNullOrEmpty(fileNameStr))
                    {
                        PopupFailedInformation(appTitle, fileNameStr);
                    }
                }
            }
        }
#endregion
        /// <summary>
        /// decide if backup pasword depend on subscriptionIds and subsctiptionID wich user input
        /// </summary>
        private NB_ONLINE_PASSWORD_OPTIONS DecideToSavePassword(List<NBComboBoxItem> subscriptionIds, List<string> userPasswords, string subsriptionID)
        {
            // subscriptionIds and userPasswords are parallel lists from FillSubscriptionIdData.
            // The entered ID is compared with CompareTo, which is culture-sensitive and
            // case-sensitive, and only a match with a stored non-empty password saves the
            // password.
            for (int i = 0; i < subscriptionIds.Count; i++)
            {
                if (subsriptionID.CompareTo(subscriptionIds[i].DisplayName) == 0 && !string.IsNullOrEmpty(userPasswords[i]))
                {
                    return NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_SAVE;
                }
            }
            return NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_REMOVE;
        }

        /// <summary>
        /// Collects the user names and passwords of stored online profiles that are not anonymous
        /// and have a user name, in matching order. The combo items are numbered 0, 1, 2 over the
        /// added profiles only. Returns true when the preference collection holds any profile of
        /// any type.
        /// </summary>
        private bool FillSubscriptionIdData(ref List<NBComboBoxItem> backupTypeList, ref List<string> userPasswords)
        {
            bool isContainTypeEOnline = false;
            NBCollection FtpProfileCollection = null;
            NBProfile FtpProfile = null;

            int i = 0;
            try
            {
                FtpProfileCollection = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE) as NBCollection;
                if (FtpProfileCollection == null)
                {
                    return false;
                }
                for (ulong index = 0; index < FtpProfileCollection.GetCount(); index++)
                {
                    FtpProfile = FtpProfileCollection.At(index) as NBProfile;
                    if (FtpProfile != null)
                    {
                        bool isAnonymous = FtpProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ANONYMOUS);
                        SERVER_TYPE serverType = FtpProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE);
                        string strUserName = FtpProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
                        string strPassword = FtpProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD) as string;
                        if (serverType == SERVER_TYPE.eTypeOnline && isAnonymous == false && string.IsNullOrEmpty(strUserName) == false)
                        {
                            backupTypeList.Add(new NBComboBoxItem(strUserName, i++));
                            userPasswords.Add(strPassword);
                        }
                    }
                }
            }
            catch (COMException)
            {
            }
            if (FtpProfileCollection.GetCount() > 0)
            {
                isContainTypeEOnline = true;
            }
            // The local collection is released here; the field of the same name is untouched.
            UtilityFunctions.DisposeCOMObject(FtpProfileCollection);
            return isContainTypeEOnline;
        }

        /// <summary>
        /// After a sync ends, switches from the login panel to the explorer unless the user
        /// cancelled.
        /// </summary>
        private void RefreshOnlineView()
        {
            if (!isProcessAborted)
            {
                IsOnlineVisible = Visibility.Collapsed;
                IsUserControlFilesExplorerVisible = System.Windows.Visibility.Visible;
                IsUserControlListDriveVisible = System.Windows.Visibility.Collapsed;
            }
           
        }

        /// <summary>
        /// Index of the first online item, or -1 when there is none.
        /// </summary>
        private int FindOnlineItem()
        {
            for (int i = 0; i < BackupInfoList.Count; i++)
            {
                if (BackupInfoList[i].IsOnlineBackupVisible == Visibility.Visible)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True only when the sync job file exists, the scheduler has that task, the enable query
        /// succeeds and the task is enabled. The path is the preferences files path joined directly
        /// to the job file name.
        /// </summary>
        private bool IsOnlineTaskExist()
        {
           string prefPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
           string onlineProfilePath = prefPath + VersionControl.OnlineAutobackupJobFileName;

            bool bIsEnable = false;
            if (File.Exists(onlineProfilePath) == false || TaskScheduler.IsTaskExist(onlineProfilePath) == false ||
                TaskScheduler.IsTaskEnable(onlineProfilePath, out bIsEnable) == false  || bIsEnable == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The added backup is targeted for a fish eye item selection
        /// </summary>
        private void AddBrowsedBackupItem()
        {
            // Called by PostOpenBackup after a browsed backup has been opened into
            // wizardHost.Data. If its job is already listed, that item's target path is updated
            // and the backup is added to the job's dictionary list. For the selected job, the time
            // line is rebuilt and the new last entry opened, or the matching known backup is
            // opened; for another job, that job's item is selected. A job not yet listed is added
            // and selected unless the backup is dirty.
            if (!_isBackupBrowsed)
            {
                return;
            }
            _isBackupBrowsed = false;
            
            if (ClearExplorerTree != null)
            {
                ClearExplorerTree();
            }

            string strGUID = wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);

            for (int i = 0; i < BackupInfoList.Count; i++)
            {
                // Only items that exist in the list box are considered, and GUIDs match ignoring
                // case.
                if (i >= _listBoxFishEye.Items.Count || string.Compare(BackupInfoList[i].JobGUID, strGUID, true) != 0)
                {
                    continue;
                }

                BackupInfo selectedBackupInfo = _listBoxFishEye.SelectedItem as BackupInfo;
                // isOperate is true when the browsed job is not the selected one.
                bool isOperate = (selectedBackupInfo == null || string.Compare(selectedBackupInfo.JobGUID, BackupInfoList[i].JobGUID, true) != 0) ? true : false;
                INBCollection collection = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                if (collection != null && collection.GetCount() > 0)
                {
                    string newItem = collection.At(0) as string;
                    if (!string.IsNullOrEmpty(newItem))
                    {
                        BackupInfoList[i].RestoreTargetPath = newItem;
                    }
                }

                bool isDataExist = AddItemToDic(strGUID);
                if (isOperate == false)
                {
                    if (isDataExist)
                    {
                        // AddItemToDic appended the backup, so it is the last time-line entry and
                        // is opened at index Count - 1.
                        UpdateCurrentTimeLine(ref selectedBackupInfo);
                        this.TimeLineOpen(_currentTimeLineList.Count - 1);
                    }
                    else
                    {
                        // When the backup was not added (same backup date, or dirty), the existing
                        // entry with this backup GUID is opened instead.
                        string backupGUID = wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                        OpenCorrespondingItem(strGUID, backupGUID);
                    }
                    
                }
                else
                {
                    _currentTimeLineList.Clear();
                    _listBoxFishEye.SelectedItem = BackupInfoList[i];
                }
                return;
            }

            BackupInfo backupInfo = new BackupInfo(); 
            
            IJobData newGuid = wizardHost.Data;
            bool dirty = newGuid.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DIRTY_BACKUP); 
            // A dirty backup is neither listed nor selected.
            if (FillBackupInfo(ref newGuid, ref backupInfo)&& !dirty)
            {
                BackupInfoList.Add(backupInfo);
                
                AddItemToDic(backupInfo.JobGUID);
                _listBoxFishEye.SelectedItem = BackupInfoList[BackupInfoList.Count - 1];
            }
        }

        /// <summary>
        /// Finds the backup with this backup GUID in the job's dictionary list, using an exact
        /// case-sensitive match. It moves the time line to that index when the time line is shown,
        /// then opens the backup. Nothing happens when the job or the backup is not found.
        /// </summary>
        private void OpenCorrespondingItem(string jobGUID,string backupGUID)
        {
            if (_dicTable != null && !string.IsNullOrEmpty(jobGUID) && _dicTable.ContainsKey(jobGUID))
            {
                List<UIJobData> data = _dicTable[jobGUID];
                int index = 0;
                foreach (var item in data)
                {
                    string currentBackupGUID = item.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                    if (currentBackupGUID.Equals(backupGUID))
                    {
                        if (IsTimeLineVisible)
                        {
                            _owner.userControlTimeLine.SetSelectIndex(index);
                        }

                        IJobData newGuid1 = item.Data;
                        BackupInfo backupInfo1 = new BackupInfo();
                        FillBackupInfo(ref newGuid1, ref backupInfo1);
                        ExpandListItem(backupInfo1, null);
                        break;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Modify restore file browse path
        /// </summary>
        private void ModifyBrowsePath(string filefullPath)
        {
            // Makes the folder of the file the user located the job's first target path, keeping
            // the old entries from index 1 on. Example: 'D:\new\b.nba' with old targets ['C:\old',
            // 'E:\x'] gives ['D:\new', 'E:\x']. filefullPath must contain a backslash.
            INBCollection collection = (INBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(NBCollectionClass).GUID));
            if (collection == null)
            {
                return;
            }
            int index = filefullPath.LastIndexOf("\\");
            string newPath = filefullPath.Remove(index);
            collection.Add(newPath);
            // update paths in backup list
            INBCollection collectionOld = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
            if (collectionOld != null && collectionOld.GetCount() > 1)
            {
                // collection has none item, causing next collection set failed , so get item form 1 on.
                for (ulong i = 1; i < collectionOld.GetCount(); i++)
                {
                    string pathFromOldCol = collectionOld.At(i) as string;
                    // already handled collectionOld.At(0)
                    collection.Add(pathFromOldCol);
                }
            }
            wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, collection);
            UtilityFunctions.DisposeCOMObject(collection);
            collection = null;
        }

        /// <summary>
        /// Judge weather jobGUID corresponds to a List<UIJobData> in dictionary
        /// </summary>
        private bool IsInDictionary(string strGUID)
        {
            // True only when the GUID is a key with a non-empty list; a null or empty GUID gives
            // false.
            bool isDicHasValue = false;
            if (_dicTable != null && !string.IsNullOrEmpty(strGUID) && _dicTable.ContainsKey(strGUID))
            {
                List<UIJobData> collection = _dicTable[strGUID];
                if (collection.Count == 0)
                {
                    isDicHasValue = false;
                }
                else
                {
                    isDicHasValue = true;
                }
            }
            return isDicHasValue;
        }

        /// <summary>
        /// Opens a backup file picked outside the list; the extension '.nrg', matched exactly and
        /// case-sensitively, is refused with the image-recorder warning. The file is read once into
        /// a temporary job data to copy a valid path patch into the wizard data and learn its job
        /// GUID. If that job is the one shown and has backups, the explorer is cleared first, or
        /// the browse stops without a clear handler. Patch info is reset from the backup's target
        /// path and the file is opened as a browsed backup.
        /// </summary>
        private void BrowseFile(string strBackupFileName)
        {
            string ext = Path.GetExtension(strBackupFileName);
            if (ext.Equals(".nrg"))
            {
                string strInfomation = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_IMAGE_RECORDER_RESTORE_WARNING);
                PopupFailedInformation(App.AppTitle, strInfomation);
                return;
            }
            BackupInfo backupInfo = new BackupInfo();
            READ_DATA_TYPES eReadType = READ_DATA_TYPES.RD_DEFAULT;
            eReadType |= READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE;
            eReadType |= READ_DATA_TYPES.RD_READ_BACKUP_TREE;
            eReadType |= READ_DATA_TYPES.RD_NOT_CHANGE_VERSION;
            IJobData jobData = (IJobData)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(JobDataClass).GUID));
            jobData.Load(eReadType, strBackupFileName, false, false);

            bool isValid = jobData.GetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ISVALID);
            string origin = jobData.GetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ORIGINALPATH);
            string mending = jobData.GetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH);

            if (isValid)
            {
                wizardHost.Data.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ISVALID, true);
                wizardHost.Data.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ORIGINALPATH, origin);
                wizardHost.Data.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH, mending);
            }
            NBBackupType backupType = (NBBackupType)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE));
            FillBackupInfo(ref jobData, ref backupInfo);
            UtilityFunctions.DisposeCOMObject(jobData);
            jobData = null;

            bool isDicHasValue = IsInDictionary(_preBrowseGUID);
            if (string.Compare(backupInfo.JobGUID, _preBrowseGUID) == 0)
            {
                if (isDicHasValue == true)
                {
                    if (ClearExplorerTree != null)
                    {
                        ClearExplorerTree();
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Backup path modification
            if (PatchInfoInSourcePage != null)
            {
                if (backupInfo.ValidateTargetPath() == true)
                {
                    PatchInfoInSourcePage.ClearRes();
                }
                else
                {
                    PatchInfoInSourcePage.InitBackupPatchInfo(backupInfo);
                }
            }

            LoadBackupFileData(strBackupFileName, null, null);
        }

        /// <summary>
        /// Add an item to _dicTable, and this item is the value of _dicTable corresponding to the key jobGUID.
        /// </summary>
        private bool AddItemToDic(string jobGUID)
        {
            // Reads the backup at the wizard data's active file path, with its tree, into a new
            // job data and appends it to the job's dictionary list. Dirty backups, and backups
            // whose date equals one already listed, are refused with false. An unknown GUID gets a
            // new one-entry list. Returns true when the backup was added.
            bool isSuccess = false;
            if (_dicTable != null)
            {
                IJobData data = (NBEngineLib.JobData)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(JobDataClass).GUID));
                string strPath = wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTIVE_FILE_PATH) as string;
                data.Load(READ_DATA_TYPES.RD_READ_BACKUP_TREE, strPath, false, true);
                UIJobData obj = new UIJobData(data, false);
                if (obj.IsDirtyBackup)
                {
                    return false;
                } 
                if (_dicTable != null && !string.IsNullOrEmpty(jobGUID) && _dicTable.ContainsKey(jobGUID))
                {
                    List<UIJobData> collection = _dicTable[jobGUID];
                    foreach (var item in collection)
                    {
                        // Backups are matched by date and time, not by GUID, so a second backup
                        // with the same timestamp counts as already present.
                        if (item.BackupDateTime.CompareTo(obj.BackupDateTime) == 0)
                        {
                            return false;
                        }
                    }
                    _dicTable[jobGUID].Add(obj);
                }
                else
                {
                    List<UIJobData> collection = new List<UIJobData>();
                    collection.Add(obj);
                    _dicTable.Add(jobGUID, collection);
                }

                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Rewires the explorer events and the wizard mode for the item, removing every handler
        /// first. With the files radio, a drive image whose drive list is not yet loaded gets only
        /// the drive explorer load; otherwise the file explorer load and clear are wired, plus the
        /// create-files handler for drive images, and the file restore template is loaded. With the
        /// drive radio, the drive explorer load and clear and the drive restore template are used.
        /// </summary>
        private void UpdateDelegate(BackupInfo backupInfo)
        {
            this.CreateFilesFromDriveBackup -= new RestoreSourceSelectionViewModel.CreateFilesFromDriveBackuDelegate(this.userControlFishEye_CreateFiles);
            this.LoadExplorerTree -= this._owner.userControlDrivesExplorerTree_Load;
            this.LoadExplorerTree -= this._owner.userControlExplorerTree_LoadExplorerTree;
            this.ClearExplorerTree -= this._owner.userControlDrivesExplorerTree_Clear;
            this.ClearExplorerTree -= this._owner.userControlExplorerTree_ClearExplorerTree;
            this.LoadExplorerTree = null;
            this.ClearExplorerTree = null;
            this.CreateFilesFromDriveBackup = null;
            if (backupInfo.IsFilesRadioChecked == true)
            {
                if (!backupInfo.IsFileBackup && _viewModelListDrive.IsDataLoaded == false)
                {
                    this.LoadExplorerTree += this._owner.userControlDrivesExplorerTree_Load;
                }
                else
                {
                    if (!backupInfo.IsFileBackup)
                    {
                        this.CreateFilesFromDriveBackup += new RestoreSourceSelectionViewModel.CreateFilesFromDriveBackuDelegate(this.userControlFishEye_CreateFiles);
                    }
                    this.LoadExplorerTree += this._owner.userControlExplorerTree_LoadExplorerTree;
                    this.ClearExplorerTree += this._owner.userControlExplorerTree_ClearExplorerTree;
                }

                // Loading the template reloads wizardHost.Data, so this must run before a backup
                // is opened into it, as ExpandListItem does.
                READ_DATA_TYPES eReadType = READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_FILE;
                string strFileTemplate = "FileRestoreTemplateFile.nji";
                wizardHost.WizardType = WizardType.Restore_File;
                wizardHost.Data.Load(eReadType, strFileTemplate, false, true);
                wizardHost.UserControlInfoBar.Info.TemplateType = WizardType.Restore_File;
                wizardHost.UserControlInfoBar.SetTemplate();
            }
            else
            {
                this.LoadExplorerTree += this._owner.userControlDrivesExplorerTree_Load;
                this.ClearExplorerTree += this._owner.userControlDrivesExplorerTree_Clear;
                READ_DATA_TYPES eReadType = READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_DRIVE;
                string strDriveTemplate = "DriveRestoreTemplateFile.nji";
                wizardHost.WizardType = WizardType.Restore_Drive;
                wizardHost.Data.Load(eReadType, strDriveTemplate, false, true);
                wizardHost.UserControlInfoBar.Info.TemplateType = WizardType.Restore_Drive;
                wizardHost.UserControlInfoBar.SetTemplate();

            }
        }

        /// <summary>
        /// Brings the page in line with the selected fish-eye item. It resets the views, applies
        /// license limits, shows the login panel for online items, resets state when the job
        /// changes, sets up the time line, checks the password unless isPasswordChecked is set,
        /// chooses the drive, files or extract view, and opens the backup at the time-line index.
        /// The open itself runs later on an open thread.
        /// </summary>
        private void ChangeCurrentJob(bool isPasswordChecked = false)
        {
            ResetUserControlView();
            BackupInfo backupInfoSelectedItem = _listBoxFishEye.SelectedItem as BackupInfo;
            if (backupInfoSelectedItem == null)
            {
                return;
            }
            if (!backupInfoSelectedItem.IsDriveRadioChecked && !backupInfoSelectedItem.IsFilesRadioChecked)
            {
                // With neither radio checked the backup type decides: a file backup checks the
                // files radio, and a drive image checks the drive radio.
                backupInfoSelectedItem.IsDriveRadioChecked = !backupInfoSelectedItem.IsFileBackup;
                backupInfoSelectedItem.IsFilesRadioChecked = backupInfoSelectedItem.IsFileBackup;
            }
            // Example: a drive image with the drive radio checked and IsDriveLimited set shows the
            // upgrade offer and stops. File backups are never limited here.
            if (!backupInfoSelectedItem.IsFileBackup && ((backupInfoSelectedItem.IsDriveLimited && backupInfoSelectedItem.IsDriveRadioChecked) || (backupInfoSelectedItem.IsFileLimited && backupInfoSelectedItem.IsFilesRadioChecked)))
            {
                IUpgrade upgrade = (IUpgrade)App.NBEngine;
                upgrade.ShowUpgrade();

                return;
            }
            
            IsOnlineVisible = backupInfoSelectedItem.IsOnlineBackupVisible;
            // The stored subscription ID is copied only when not browsing and when the online task
            // is enabled.
            if (!_isBackupBrowsed && IsOnlineTaskExist())
            {
                SubscriptionID = backupInfoSelectedItem.SubscriptionID;
               
            }

            // Online items stop here, and the login panel takes over.
            if (IsOnlineVisible == Visibility.Visible)
            {
                return;
            }

            if (!_preBrowseGUID.Equals(backupInfoSelectedItem.JobGUID))
            {
                ClearPasswordBox();
                if (ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }
                _currentTimeLineList.Clear();
                _preBrowseGUID = backupInfoSelectedItem.JobGUID;
            }

            List<UIJobData> jobDataCollection = null;
            if (!string.IsNullOrEmpty(backupInfoSelectedItem.JobGUID) && _dicTable.ContainsKey(backupInfoSelectedItem.JobGUID))
            {
                jobDataCollection = _dicTable[backupInfoSelectedItem.JobGUID];
            }

            // Update backups and jobs with one backup get no time line. The time line is rebuilt
            // only when it does not already show this job, and then points at its last entry.
            if (backupInfoSelectedItem.IsUpdateBackup == false && jobDataCollection != null && jobDataCollection.Count > 1)
            {
                IsTimeLineVisible = true;
                if (!IsSameJob(backupInfoSelectedItem.JobGUID))
                {
                    UpdateCurrentTimeLine(ref backupInfoSelectedItem);
                    _owner.userControlTimeLine.SetSelectIndex(_currentTimeLineList.Count - 1);
                }
            }
            else
            {
                IsTimeLineVisible = false;
            }

            // An encrypted backup without the right password shows the password panel with its
            // hint and opens nothing.
            if (!isPasswordChecked && !CheckPassword())
            {
                IsPasswordVisible = true;
                PasswordHint = backupInfoSelectedItem.PasswordHint;
                return;
            }

            if (backupInfoSelectedItem.IsFilesRadioChecked)
            {
                // Files radio: a file backup shows only the explorer. A drive image also shows the
                // drive list, without partition details, for picking the drive to extract from.
                RestoreFileViewType = backupInfoSelectedItem.IsFileBackup ? FilesView.RestoreFiles : FilesView.ExtractFiles;

                IsUserControlListDriveVisible = backupInfoSelectedItem.IsFileBackup ? Visibility.Collapsed : Visibility.Visible;

                this.ViewModelListDrive.IsShowPartitionDetails = backupInfoSelectedItem.IsFileBackup;

                IsUserControlFilesExplorerVisible = Visibility.Visible;
            }
            else
            {
                RestoreFileViewType = FilesView.RestoreDrive;
                IsUserControlListDriveVisible = Visibility.Visible;

                this.ViewModelListDrive.IsShowPartitionDetails = true;

                IsUserControlFilesExplorerVisible = Visibility.Collapsed;
            }
            

            // The backup opened is the time-line entry, or the last entry when the index is -1.
            // Example: a list of 3 with index -1 opens entry 2.
            BackupInfo backupInfo = new BackupInfo();
            if (jobDataCollection != null && jobDataCollection.Count > 0)
            {
                int selectedIndex = _owner.userControlTimeLine.GetSelectIndex();
                // In Some cases, the selectedindex may be -1, for example, datagrid refresh, backup with password
                if (selectedIndex < 0)
                {
                    selectedIndex = jobDataCollection.Count - 1;
                }
                IJobData jobData = jobDataCollection[selectedIndex].Data;
                FillBackupInfo(ref jobData, ref backupInfo);
                ExpandListItem(backupInfo, null);
            }
            else if (jobDataCollection == null)
            {
                // A job with no dictionary entry opens the fish-eye item's own info.
                ExpandListItem(backupInfoSelectedItem, null);
            }
            else
            {
                // An empty list gives nothing to open, so all panels are hidden.
                IsUserControlListDriveVisible = Visibility.Collapsed;
                IsUserControlFilesExplorerVisible = Visibility.Collapsed;
                this.IsTimeLineVisible = false;
                this.IsPasswordVisible = false;
            }
        }

        /// <summary>
        /// True when the time line already holds backups of this job, judged by its first entry.
        /// </summary>
        private bool IsSameJob(string selectedGUID)
        {
            bool retValue = false;
            string emptyGuid = string.Empty;
            if (_currentTimeLineList.Count > 0)
            {
                emptyGuid = _currentTimeLineList[0].JobGUID;
                if (selectedGUID.Equals(emptyGuid))
                {
                    retValue = true;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Rebuilds the time line from the dictionary list of the selected fish-eye job. For a
        /// differential or incremental item, the passed BackupInfo is overwritten with the full
        /// backup of the chain: an entry with a backup GUID and no parent GUID, with the last such
        /// entry in list order winning. Sets IsOpenBackupThread so time-line changes are ignored
        /// until the next OpenBackup finishes.
        /// </summary>
        private void UpdateCurrentTimeLine(ref BackupInfo backupInfo)
        {
            _currentTimeLineList.Clear();
            bool isDiff_Increm_BK = false;
            BackupInfo fullBK = null;
            if (backupInfo.IsDifferentialBackup == true || backupInfo.IsIncrementalBackup == true)
            {
                isDiff_Increm_BK = true;
            }

            // The list comes from the selected list item, not from backupInfo's own GUID, so the
            // selected index must be valid.
            List<UIJobData> collection = _dicTable[BackupInfoList[_listBoxFishEye.SelectedIndex].JobGUID];
            for (int index = 0; index < collection.Count; index++)
            {
                BackupInfo current = new BackupInfo();
                IJobData newGuid1 = collection[index].Data;
                FillBackupInfo(ref newGuid1, ref current);
                if (isDiff_Increm_BK && string.IsNullOrEmpty(current.BackupParentGUID) && !string.IsNullOrEmpty(current.BackupGUID))
                {
                    fullBK = current;
                }
                _currentTimeLineList.Add(current);
            }

            if (isDiff_Increm_BK && fullBK != null)
            {
                backupInfo.Assign(fullBK);
            }

            _owner.userControlTimeLine.SetTimeLineItemsSource(_currentTimeLineList);
            this.IsOpenBackupThread = true;
            if (_currentTimeLineList.Count > 1)
            {
                this.IsTimeLineVisible = true;
            }

        }

        /// <summary>
        /// Hides the password panel, drive list and explorer, clears search, and swaps in a new
        /// search view model after disposing the old one, so no results from the previous backup
        /// remain.
        /// </summary>
        private void ResetUserControlView()
        {
            this.IsPasswordVisible = false;
            this.IsUserControlListDriveVisible = Visibility.Collapsed;
            this.IsUserControlFilesExplorerVisible = Visibility.Collapsed;
            this.SearchWord = string.Empty;
            this.IsSearchViewShow = false;
            if (this._userControlFileSearchResultViewModel != null)
            {
                _userControlFileSearchResultViewModel.Dispose();
            }
            _userControlFileSearchResultViewModel = new UserControlFileSearchResultViewModel();
            this.OnPropertyChanged("UserControlFileSearchResultViewModel");
        }
        /// <summary>
        /// Dose backup need password validation and is password right?
        /// </summary>
        private bool CheckPassword()
        {
            // Checks the selected time-line backup. No entry, or no encryption, passes; encrypted
            // with an empty password box fails. Otherwise the typed password is set on that
            // backup's job data and the engine's validity flag is returned.
            bool retValue = true;
            UIJobData currentUIJobData = this.CurrentSelectedTimeLineItem;
            if ( currentUIJobData == null)
                return retValue;

            bool isProtected = currentUIJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_ENCRYPTION);
            if (isProtected)
            {
                retValue = false;
                String strPasswd = _passwordBox.Password;               
                if (!string.IsNullOrEmpty(strPasswd))
                {
                    currentUIJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPT_PASSWORD, strPasswd);
                    retValue = currentUIJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION_PASSWORD_VALID);
                }

            }
            return retValue;
        }

        private void ClearPasswordBox()
        {
            if (_passwordBox != null)
            {
                _passwordBox.Password = "";
            }
        }

        /// <summary>
        /// Get Merge UIJobData
        /// </summary>
        private UIJobData GetMergeOrientedJobData(string jobFilePath)
        {
            // Loads the job file at jobFilePath into a new job data; returns null when the file
            // does not exist.
            if (File.Exists(jobFilePath))
            {
                IJobData jobData = (NBEngineLib.JobData)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(JobDataClass).GUID));
                jobData.Load(READ_DATA_TYPES.RD_DEFAULT, jobFilePath, false, true);
                UIJobData uiJobData = new UIJobData(jobData, true);
                return uiJobData;
            }
            return null;
        }

        /// <summary>
        /// Moves the time line to selectedIndex and opens that entry of the selected job. Negative
        /// indices do nothing, and an index past the list moves the time line but opens nothing.
        /// COM errors are swallowed and other exceptions rethrown.
        /// </summary>
        private void TimeLineOpen(int selectedIndex)
        {
            if (selectedIndex < 0)
            {
                return;
            }
            _owner.userControlTimeLine.SetSelectIndex(selectedIndex);
            string strAbsoluteFilePath = string.Empty;
            try
            {
                BackupInfo selectedFishEyeBackupInfo = _listBoxFishEye.SelectedItem as BackupInfo;
                if (selectedFishEyeBackupInfo == null)
                {
                    return;
                }
                List<UIJobData> dataCollection = _dicTable[selectedFishEyeBackupInfo.JobGUID];
                if (dataCollection == null || selectedIndex >= dataCollection.Count)
                {
                    return;
                }
                BackupInfo backupInfo = new BackupInfo();
                IJobData jobData = dataCollection[selectedIndex].Data;
                FillBackupInfo(ref jobData, ref backupInfo);

                ExpandListItem(backupInfo, null);
            }
            catch (COMException)
            {
                return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// When user select a fish eye item, it will be triggered.
        /// It is for update the relate user control with the backup parameter of the currunt checked fish eye item
        /// </summary>
        private void ExpandListItem(BackupInfo backupInfo, object sender)
        {
            // Prepares the wizard data for backupInfo and starts its open. UpdateDelegate uses the
            // selected fish-eye item, while the path, FTP profile and patch info come from
            // backupInfo, and the tree is always read. Without an active file path only the
            // rewiring happens.
            try
            {
                BackupInfo parm = _listBoxFishEye.SelectedItem as BackupInfo;
                if (parm != null)
                {
                    UpdateDelegate(parm);
                }

                if (backupInfo != null && !string.IsNullOrEmpty(backupInfo.ActiveFilePath))
                {
                    // NB_JOBDATA_PROPERTY_RO_READ_BACKUP_TREE is set false on the wizard data
                    // before the open thread loads the file with its own read-tree flag.
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RO_READ_BACKUP_TREE, false);

                    // set ftp profile to job data
                    if (backupInfo.NBFtpSourceProfile!= null)
                    {
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE, backupInfo.NBFtpSourceProfile);
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SRCMEDIA, Medium_Type.eFTP);
                    }
                    else
                    {
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE, null);
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SRCMEDIA, Medium_Type.eHDD);
                    }

                    // Backup path modification
                    if (PatchInfoInSourcePage != null)
                    {
                        if (backupInfo.ValidateTargetPath() == true)
                        {
                            PatchInfoInSourcePage.ClearRes();
                        }
                        else
                        {
                            PatchInfoInSourcePage.InitBackupPatchInfo(backupInfo);
                        }
                    }

                    OpenBackupParam param = new OpenBackupParam(backupInfo.ActiveFilePath, true);
                    CreateOpenBackupThread(param);
                    
                }
            }
            catch (COMException)
            {
                return;
            }
            catch (Exception)
            {
                throw;
            }
        }
        // Based on the selection of current explorer view this method loads the backup Data to the Wizard
        private bool LoadBackupFileData(string filePath, object sender, INBProfile nbFTPSourceProfile)
        {
            // Only .nbi, .nba, .nda, .nef, .nco and .dat files, in any case, are opened; other
            // extensions return true without doing anything. A SyncKnowledge.nbi file is refused
            // with a message, and the source, medium and backup GUID are reset. True means the
            // open was started, not that it succeeded; the result arrives in PostOpenBackup.
            bool retValue = true;
            try
            {
                string ext = Path.GetExtension(filePath);
                bool isOpenBackup = false;
                // Example: 'C:\bk\Job.NBI' has the extension '.NBI', which matches '.nbi' because
                // the comparison ignores case.
                if ((0 == string.Compare(ext, ".nbi", true))
                    || (0 == string.Compare(ext, ".nba", true))
                    || (0 == string.Compare(ext, ".nda", true))
                    || (0 == string.Compare(ext, ".nef", true))
                    || (0 == string.Compare(ext, ".nco", true))
                    || (0 == string.Compare(ext, ".dat", true)))
                {
                    isOpenBackup = true;
                }
                if (wizardHost.Data == null)
                {
                    return false;
                }
                if (isOpenBackup && false == string.IsNullOrEmpty(filePath))
                {

                    if (nbFTPSourceProfile!= null)
                    {
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE, nbFTPSourceProfile);
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SRCMEDIA, Medium_Type.eFTP);
                    }
                    else
                    {
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE, null);
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SRCMEDIA, Medium_Type.eHDD);
                    }

                    _isBackupBrowsed = true;
                    string fileName = Path.GetFileName(filePath);
                    NB_ERROR_CODE result = NB_ERROR_CODE.EC_FAILED;
                    // This name test is case-sensitive, unlike the extension test above.
                    if (string.Compare(fileName, "SyncKnowledge.nbi") != 0)
                    {
                        result = NB_ERROR_CODE.EC_SUCCESS;
                        OpenBackupParam paramObj = new OpenBackupParam(filePath, true);
                        CreateOpenBackupThread((object)paramObj);
                    }
                    else
                    {
                        string appTitle = App.AppTitle;
                        string strMsg = string.Empty;
                        if (wizardHost.WizardType == WizardType.VerifyBackup)
                        {
                            strMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_FILE_OPEN_FAILED);
                        }
                        else
                        {
                            strMsg = UtilityFunctions.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                        }
                        PopupFailedInformation(appTitle, strMsg);
                    }
                    if (result != NB_ERROR_CODE.EC_SUCCESS)
                    {
                        _isBackupBrowsed = false;
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE, null);
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SRCMEDIA, Medium_Type.eHDD);
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID, "");
                        return false;
                    }
                }
            }
            catch (COMException)
            {
                retValue = false;
            }
            catch (Exception)
            {
                retValue = false;
            }

            return retValue;
        }
        /// <summary>
        /// Popup a messgeBox
        /// </summary>
        private void PopupFailedInformation(string tilte, string desc)
        {
            ((Application)Ellemex.Framework.Wpf.EllemexApplication.Current).MainWindow.Focus();
            // The main window has just been focused; the message is shown only when both the title
            // and the text are non-empty.
            if (!string.IsNullOrEmpty(tilte) && !string.IsNullOrEmpty(desc))
            {
                CustomMessageBox.Show(desc, tilte, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Cancel of the open's wait window. The flag makes PostOpenBackup skip the error message,
        /// and Abort is called on the job data being loaded.
        /// </summary>
        private void _waitWindow_StopRunningTask()
        {
            isOpenBackupProcessAborted = true;
            ((JobData)wizardHost.Data).Abort(false);
            
        }

        private void userControlMainWindow_Disable(bool isShow, string desc, bool isCreateFile)
        {
        }
        /// <summary>
        /// Cancel of the sync wait window: flags the abort and, while a sync is running, stops its
        /// scheduled task if that task is running.
        /// </summary>
        private void StopRunningTask()
        {
            isProcessAborted = true;
            if (isOnlineSyncProcessRunning)
            {
                string fileName = VersionControl.OnlineAutobackupJobFileName;
                if (TaskScheduler != null && TaskScheduler.IsTaskExist(fileName) && TaskScheduler.IsTaskRunning(fileName))
                {
                    TaskScheduler.StopTask(fileName);
                }
            }
        }

        /// <summary>
        /// Switches an open wait window between cancellable (arrow cursor, close button shown,
        /// StopRunningTask subscribed) and busy (wait cursor, handler removed).
        /// </summary>
        private void UpdateWaitWindow(bool enableCancelBtn)
        {
            if (_waitWindow != null)
            {
                this._waitWindow.CancelButtonVisible = enableCancelBtn;

                if (enableCancelBtn)
                {
                    this._waitWindow.IsCloseButtonHidden = false;
                    this._waitWindow.StopRunningTask += new WindowWait.StopRunningTaskDelegate(this.StopRunningTask);                 
                    _waitWindow.Cursor = Cursors.Arrow;
                }
                else
                {
                    _waitWindow.Cursor = Cursors.Wait;
                    this._waitWindow.StopRunningTask -= new WindowWait.StopRunningTaskDelegate(this.StopRunningTask);
                }
            }
        }

        /// <summary>
        /// Shows or closes the single wait window, owned by the page's window. While it is shown
        /// the page is disabled; a cancellable window calls StopRunningTask on cancel, and
        /// otherwise its close button is hidden. Closing removes the handler, re-enables the page
        /// and focuses the main window. Any exception is swallowed.
        /// </summary>
        private void ShowWaitWindow(bool bShow, string description, bool enableCancelBtn)
        {
            try
            {
                if (bShow)
                {
                    if (_waitWindow == null)
                        _waitWindow = new WindowWait();
                    _waitWindow.Title = App.AppTitle;
                    _waitWindow.textBlockText.Text = description; //Resources

                    _waitWindow.Owner = Window.GetWindow(_owner);


                    _waitWindow.CancelButtonVisible = enableCancelBtn;

                    if (enableCancelBtn)
                    {
                        this._waitWindow.StopRunningTask += new WindowWait.StopRunningTaskDelegate(this.StopRunningTask);                        
                    }
                    else
                    {
                        this._waitWindow.IsCloseButtonHidden = true;
                    }
                    _owner.IsEnabled = false;
                    _waitWindow.Show();
                }
                else
                {
                    if (_waitWindow != null)
                    {
                        this._waitWindow.StopRunningTask -= new WindowWait.StopRunningTaskDelegate(this.StopRunningTask);
                        _waitWindow.Close();
                        _owner.IsEnabled = true;
                        _waitWindow = null;
                        WindowMain wnd = ((Application)Ellemex.Framework.Wpf.EllemexApplication.Current).MainWindow as WindowMain;
                        wnd.Focus();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the views for the opened backup. The explorer is cleared and loaded, and outside
        /// file-restore mode the toolbar is told whether this is a file backup. A create-files job
        /// loads the explorer again; otherwise the drive list is updated from backupInfo.
        /// </summary>
        private void UpdateViewInformation(BackupInfo backupInfo)
        {
            try
            {
                if (ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }
                LoadExplorerTree();

                if (IsFileBackupSelection != null && wizardHost.WizardType != WizardType.Restore_File)
                {
                    IsFileBackupSelection(backupInfo.IsFileBackup);
                }

                JobType nbJobType = this.wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE);
                if (nbJobType == JobType.eJobCreateFiles)
                {
                    LoadExplorerTree();
                }
                else if (ViewModelListDrive != null)
                {
                    ViewModelListDrive.UpdateViewInformation(backupInfo);
                }

            }
            catch (COMException)
            {
                return;
            }
            catch (Exception)
            {
                throw;
            }
            
        
        }
        /// <summary>
        /// Copies the job data's properties into backupInfo for the list, the time line and the
        /// info panel. Only a job with an active file path, or one stored online, is filled; other
        /// jobs leave backupInfo as it was. An exception leaves it partly filled.
        /// </summary>
        private bool FillBackupInfo(ref IJobData jobData, ref  BackupInfo backupInfo)
        {
            if (jobData == null || backupInfo == null)
            {
                return false;
            }
            try
            {
                string backupName = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME);
                string jobName = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME);
                // A job without its own name shows the backup name.
                jobName = string.IsNullOrEmpty(jobName) ? backupName : jobName;

                NBBackupType nbBackupType =jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);

                DateTime nbBackupDate = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPDATE);
                string activeFilePath = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTIVE_FILE_PATH);
                string ndaFilePath = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH);
                Medium_Type nTrgMediaType = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                
                bool isOnlineBackup = (nTrgMediaType == Medium_Type.eOnlineStorage) ? true : false;
                bool isLocalBackup = (nbBackupType == NBBackupType.eFileSmartBackup) ? true : false;
                bool isIncrementalBackup = (nbBackupType == NBBackupType.eFileIncrementalBackup || nbBackupType == NBBackupType.eDriveIncrementalBackup) ? true : false;
                bool isDifferentialBackup = (nbBackupType == NBBackupType.eFileDifferentialBackup) ? true : false;
                bool isUpdateBackup = (nbBackupType == NBBackupType.eFileUpdateBackup) ? true : false;
                string strGUID = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);
                string strBackupGUID = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                bool isProtected = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_ENCRYPTION);
                long lActualSize = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUALDATASIZE);
                bool bCompress = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION);
                string strHint = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORDHINT) as string;
                if (!string.IsNullOrEmpty(activeFilePath) || nTrgMediaType == Medium_Type.eOnlineStorage)
                {
                    // Drive images and online backups count as not file backups. Example:
                    // eDriveIncrementalBackup gives IsFileBackup false and IsIncrementalBackup
                    // true; eFileDifferentialBackup on a non-online target gives IsFileBackup true
                    // and IsDifferentialBackup true.
                    backupInfo.IsFileBackup = (nbBackupType == NBBackupType.eDriveNormalBackup || 
                        nbBackupType == NBBackupType.eDriveIncrementalBackup || 
                        isOnlineBackup) ? false : true;

                    // License limits apply only to drive images.
                    backupInfo.IsDriveLimited = !backupInfo.IsFileBackup && this.IsLicenseLimitedForDriveRestore;

                    backupInfo.IsFileLimited = !backupInfo.IsFileBackup && this.IsLicenseLimitedForFileExtract;

                    backupInfo.IsRadioFileRestoreVisible = !backupInfo.IsFileBackup && this.IsLimitationVisibleForFileExtract;
                    backupInfo.IsLocalBackup = isLocalBackup;
                    backupInfo.IsIncrementalBackup = isIncrementalBackup;
                    backupInfo.IsDifferentialBackup = isDifferentialBackup;
                    backupInfo.IsUpdateBackup = isUpdateBackup;
                    backupInfo.NdaPath = ndaFilePath;
                    backupInfo.BackupDate = nbBackupDate;
                    backupInfo.ActiveFilePath = activeFilePath;
                    backupInfo.IsOnlineBackupVisible = isOnlineBackup ? Visibility.Visible : Visibility.Collapsed;
                    backupInfo.IsLocalBackupVisible = !isOnlineBackup ? Visibility.Visible : Visibility.Collapsed;
                    backupInfo.IsPasswordVisible = isProtected;
                    backupInfo.BackupSize = lActualSize;
                    
                    backupInfo.PasswordHint = !string.IsNullOrEmpty(strHint) ? strHint : "";

                    
                    backupInfo.BackupGUID = strBackupGUID;
                    backupInfo.JobGUID = strGUID;
                    // The verify wizard hides the remove and delete buttons; elsewhere delete is
                    // hidden only for CD targets.
                    if (wizardHost.WizardType == WizardType.VerifyBackup)
                    {
                        backupInfo.IsRemoveButtonVisible = Visibility.Collapsed;
                        backupInfo.IsDeleteButtonVisible = Visibility.Collapsed;
                    }
                    else
                    {
                        backupInfo.IsRemoveButtonVisible = Visibility.Visible;
                        backupInfo.IsDeleteButtonVisible = (nTrgMediaType== Medium_Type.eCD)? Visibility.Collapsed : Visibility.Visible;
                    }
                    
                    backupInfo.JobName = jobName;
                    // Online and local auto backups show a fixed resource name instead of their
                    // backup name.
                    if (backupInfo.IsOnlineBackupVisible == Visibility.Visible)
                    {
                        backupInfo.BackupName = UtilityFunctions.LoadString("IDS_ONLINEAUTOBACKUP");
                    }
                    else if (backupInfo.IsLocalBackup)
                    {
                        backupInfo.BackupName = UtilityFunctions.LoadString("IDS_LOCALAUTOBACKUP");
                    }
                    else
                    {
                        backupInfo.BackupName = backupName;
                    }
                    backupInfo.BackupNameWithDateTime = backupInfo.BackupName + " " + nbBackupDate;
                    // Only incremental and differential backups record a parent;
                    // UpdateCurrentTimeLine treats an empty parent as the full backup.
                    if (isIncrementalBackup || isDifferentialBackup)
                    {
                        backupInfo.BackupParentGUID = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PARENTGUID);
                    }
                    else
                    {
                        backupInfo.BackupParentGUID = string.Empty;
                    }

                    backupInfo.IsArchiveBackup = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION);

                    string strTargetPath;
                    INBCollection collection = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                    if (collection != null)
                    {
                        if (collection.GetCount() > 0)
                        {
                            strTargetPath = collection.At(0) as string;
                            if (!string.IsNullOrEmpty(strTargetPath))
                            {
                                backupInfo.RestoreTargetPath = strTargetPath;
                            }
                        }
                        // For archive backups the target collection is released; otherwise the
                        // item keeps it as RestoreTargetPaths.
                        if (backupInfo.IsArchiveBackup)
                        {
                            UtilityFunctions.DisposeCOMObject(collection);
                            collection = null;
                        }
                        else
                        {
                            backupInfo.RestoreTargetPaths = collection;
                        }
                    }

                    switch (nTrgMediaType)
                    {
                        case Medium_Type.eCD:
                            backupInfo.TargetLocation = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CD_DVD);
                            break;
                        case Medium_Type.eHDD:
                            {
                                // The engine's drive-type answer for the target path decides
                                // between the removable-device and hard-disk labels; both
                                // HandleMutipleTargetPath methods later compare against these
                                // labels.
                                DriveType driveType = (DriveType)(uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, backupInfo.RestoreTargetPath);
                                if (driveType == DriveType.Removable)
                                {
                                    backupInfo.TargetLocation = UtilityFunctions.LoadString("IDS_REMOVABLE_DEVICES");
                                }
                                else
                                {
                                    backupInfo.TargetLocation = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_HARDDSIK);
                                }
                            }
                            break;
                        case Medium_Type.eFTP:
                            {
                                backupInfo.TargetLocation = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FTP);

                                INBProfile curSelectFTPProfile = null;
                                // set ftp profile to job data
                                curSelectFTPProfile = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPROFILE) as INBProfile;

                                // The profile read from the wizard data, not from jobData, is kept
                                // on the item so ExpandListItem can put it back into the job data.
                                backupInfo.NBFtpSourceProfile = curSelectFTPProfile;
                            }
                            break;
                        case Medium_Type.eOnlineStorage:
                            {
                                backupInfo.TargetLocation = UtilityFunctions.LoadString("IDS_ONLINE_STORAGE");
                                // Online items take their ID, password and last run date from the
                                // account query when it succeeds.
                                bool isSuccess = wizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_READ_ONLINE_ACCOUNT_INFO);
                                if (isSuccess)
                                {
                                    backupInfo.SubscriptionID = wizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID);
                                    backupInfo.OnlinePassword = wizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD);
                                    backupInfo.BackupDate = wizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_LAST_BACKUP_RUN);
                                }
                            }
                            break;
                    }

                    string strNo = UtilityFunctions.LoadString("IDS_NO");
                    string strYes = UtilityFunctions.LoadString("IDS_YES");
                    bool splitBackup = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_BACKUP_SPLITTED);
                    backupInfo.IsBackupSplitted = splitBackup ? strYes : strNo;
                    bool isAccessible = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACCESSIBLE);
                    // The accessibility text comes from the page resources.
                    backupInfo.IsBackupAccessible = isAccessible ? (string)_owner.FindResource("IDS_FILE_SOURCE_ACCESS") : (string)_owner.FindResource("IDS_FILE_SOURCE_NOTACCESS");
                }

            }
            catch (COMException)
            {
                return true;
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Works out where the selected backup's files should be, using the amended target path
        /// when a valid patch exists. It then checks that the file or folder exists and asks the
        /// user to locate it when it does not. Along the way it updates the item's accessibility
        /// text and the job's data size.
        /// </summary>
        private bool CheckExternalDeviceIsAvailabel(NBBackupType nbBackupType)
        {
            bool isAccessable = false;
            BackupInfo backupInfo = _globalBackupInfo;
            if (backupInfo == null)
            {
                backupInfo = _listBoxFishEye.SelectedItem as BackupInfo;
            }
            if (backupInfo == null)
            {
                return isAccessable;
            }
            string fileNameStr = Path.GetFileName(backupInfo.ActiveFilePath);
            string restoreTargetPath = backupInfo.RestoreTargetPath;
            //Backup path modification
            if (PatchInfoInSourcePage != null && PatchInfoInSourcePage.IsValid == true)
            {
                restoreTargetPath = PatchInfoInSourcePage.AmendedTargetPath;
            }
            // A trailing backslash is added. Example: 'D:\bk' becomes 'D:\bk\'.
            if (!string.IsNullOrEmpty(restoreTargetPath) && restoreTargetPath.LastIndexOf('\\') + 1 != restoreTargetPath.Length)
            {
                restoreTargetPath += @"\";
            }
            string directory = string.Empty;
            string filePath = string.Empty;
            bool bIsFileStruct = false;
            switch (nbBackupType)
            {

                case NBBackupType.eFileNormalBackup:
                case NBBackupType.eFileIncrementalBackup:
                case NBBackupType.eFileUpdateBackup:
                case NBBackupType.eFileDifferentialBackup:
                    {
                        bool isCompress = (wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION));
                        bool isMTFArchive = (wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MTFARCHIVE));
                        // Compressed or MTF file backups are single .nba files; other file backups
                        // are folders named after the backup file. Example: 'Doc.nbi' with target
                        // 'D:\bk\' gives the file 'D:\bk\Doc.nba' or the folder 'D:\bk\Doc'.
                        if (isCompress || isMTFArchive)
                        {
                            // comment: can not use replace to directly change the filename , which will result in the failure of extending issue
                            fileNameStr = Path.ChangeExtension(fileNameStr, ".nba");
                            filePath = restoreTargetPath + fileNameStr;
                            bIsFileStruct = true;
                            HandleMutipleTargetPath(ref fileNameStr, backupInfo, ref filePath, ref restoreTargetPath);
                        }
                        else
                        {
                            directory = restoreTargetPath + Path.GetFileNameWithoutExtension(fileNameStr);
                            bIsFileStruct = false;
                        }
                    }
                    break;
                case NBBackupType.eDriveNormalBackup:
                case NBBackupType.eDriveIncrementalBackup:
                    {
                        // A stored .nda path is used as is. Otherwise the name is built from the
                        // selected drive's position among enabled drives. Example: 'Sys.nbi' with
                        // the drive at position 0 gives 'Sys_1_1.nda', and a position of -1 (drive
                        // not found) also gives 1.
                        if (backupInfo.NdaPath.Contains(".nda"))
                        {
                            this.wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, backupInfo.NdaPath);
                            fileNameStr = backupInfo.NdaPath;
                            filePath = fileNameStr;
                        }
                        else
                        {
                            int nIndex = _viewModelListDrive != null ? _viewModelListDrive.GetIndexOfEnabledDrives(_viewModelListDrive.GetSelectedSourceDrive()) + 1 : 1;
                            fileNameStr = Path.GetFileNameWithoutExtension(fileNameStr) + String.Format("_{0}_1", nIndex > 0 ? nIndex : 1) + ".nda";
                            filePath = restoreTargetPath + fileNameStr;
                            HandleMutipleTargetPathForDriveBkRestore(fileNameStr, backupInfo, ref filePath, ref restoreTargetPath);
                        }

                        bIsFileStruct = true;
                    }
                    break;
                case NBBackupType.eFileSmartBackup:
                    {
                        try
                        {
                            // Local auto backups keep the folder between the drive root and the
                            // fixed auto-backup folder marker. Example:
                            // 'D:\User1\<marker>\job.nbi' gives 'User1', so the folder is the
                            // target plus 'User1\job'. When the marker is missing, Substring
                            // throws ArgumentOutOfRangeException and the default local auto-backup
                            // directory is used.
                            int index = backupInfo.ActiveFilePath.IndexOf("Ellemex Local Autobackup data (do not delete)");
                            string strUserPath = backupInfo.ActiveFilePath.Substring(0, index - 1);
                            int index1 = strUserPath.IndexOf("\\");
                            string strUserDirectory = strUserPath.Substring(index1 + 1, index - index1 - 2);
                            if (!string.IsNullOrEmpty(strUserDirectory))
                            {
                                directory = restoreTargetPath + strUserDirectory + "\\" + Path.GetFileNameWithoutExtension(fileNameStr);
                            }
                            else
                            {
                                directory = restoreTargetPath + VersionControl.LocalAutobackupDirectory + "\\" + Path.GetFileNameWithoutExtension(fileNameStr);
                            }
                            bIsFileStruct = false;
                        }
                        catch (ArgumentOutOfRangeException ex)
                        {
                            directory = restoreTargetPath + VersionControl.LocalAutobackupDirectory + "\\" + Path.GetFileNameWithoutExtension(fileNameStr);
                            System.Diagnostics.Trace.WriteLine(ex.ToString());
                        }
                    }
                    break;
            }
            wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUALDATASIZE, backupInfo.BackupSize);
            if (bIsFileStruct)
            {
                isAccessable = CheckFilePathAvailabel(backupInfo, filePath, fileNameStr);
            }
            else
            {
                isAccessable = CheckFileDirctoryAvailabel(backupInfo, directory, Path.GetFileNameWithoutExtension(fileNameStr));
            }
            return isAccessable;
        }

        /// <summary>
        /// Used when a compressed file backup is not at the expected path on a hard disk or
        /// removable device. Each target folder of the job is searched for a file starting with the
        /// same name and ending in .nba, and the first match becomes the path. Example: 'Sys.nba'
        /// becomes the pattern 'Sys*.nba', and a match 'Sys_2.nba' in 'E:\' gives filePath
        /// 'E:\Sys_2.nba'. With no match the original name is kept.
        /// </summary>
        private void HandleMutipleTargetPath(ref string fileNameStr, BackupInfo backupInfo, ref string filePath, ref string restoreTargetPath)
        {
            string tempFileName = fileNameStr;
            if (backupInfo.TargetLocation.Equals(UtilityFunctions.LoadString("IDS_REMOVABLE_DEVICES")) || backupInfo.TargetLocation.Equals(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_HARDDSIK)))
            {
                //判断备份的文件是否存在
                if (!File.Exists(filePath))//file is nba(.nba.xxx.xxx)
                {
                    INBCollection collection = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                    ulong count = collection.GetCount();
                    fileNameStr = fileNameStr.Substring(0, fileNameStr.Length - 4);
                    fileNameStr = fileNameStr + "*";
                    fileNameStr = Path.ChangeExtension(fileNameStr, ".nba"); //分隔多文件搜索条件
                    bool tempBack = false;
                    for (ulong i = 0; i < count; i++)
                    {
                        string directory = collection.At(i) as String;
                        if (Directory.Exists(directory))
                        {
                            // A missing trailing backslash is added before the folder is searched.
                            if ("\\".CompareTo(directory.Substring(directory.Length - 1)) != 0)
                            {
                                directory += "\\";
                            }
                            DirectoryInfo di = new DirectoryInfo(directory);
                            FileInfo[] fis = di.GetFiles(fileNameStr, SearchOption.TopDirectoryOnly);
                            if (fis != null && fis.Length > 0)
                            {
                                fileNameStr = Path.GetFileName(fis[0].FullName);
                                restoreTargetPath = directory;
                                filePath = restoreTargetPath + fileNameStr;
                                tempBack = true;
                                break;
                            }
                        }
                    }
                    if (!tempBack)//dont find any file
                    {
                        fileNameStr = tempFileName;
                    }
                }
            }

        }

        /// <summary>
        /// Drive-image counterpart of HandleMutipleTargetPath: each target folder is checked for
        /// the exact .nda file name, and the first hit updates the item's target path, the caller's
        /// target path and the file path.
        /// </summary>
        private void HandleMutipleTargetPathForDriveBkRestore(string fileNameStr, BackupInfo backupInfo, ref string filePath, ref string restoreTargetPath)
        {
            string tempFileName = fileNameStr;
            if (backupInfo.TargetLocation.Equals(UtilityFunctions.LoadString("IDS_REMOVABLE_DEVICES")) || backupInfo.TargetLocation.Equals(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_HARDDSIK)))
            {
                //判断备份的文件是否存在
                if (!File.Exists(filePath))
                {
                    INBCollection collection = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                    ulong count = collection.GetCount();
                    bool tempBack = false;
                    for (ulong i = 0; i < count; i++)
                    {
                        string directory = collection.At(i) as String;
                        if (Directory.Exists(directory))
                        {
                            if ("\\".CompareTo(directory.Substring(directory.Length - 1)) != 0)
                            {
                                directory += "\\";
                            }
                            string newPath = directory + fileNameStr;

                            if (File.Exists(newPath))
                            {
                                backupInfo.RestoreTargetPath = directory;
                                restoreTargetPath = directory;
                                filePath = newPath;
                                tempBack = true;
                                break;
                            }
                        }
                    }
                    if (!tempBack)//dont find any file
                    {
                        fileNameStr = tempFileName;
                    }
                    UtilityFunctions.DisposeCOMObject(collection);
                    collection = null;
                }
            }
        }

        /// <summary>
        /// For a network path, WNetAddConnection3 is called on it first. An existing file is then
        /// accessible, and a missing one is left for the user to locate through CheckPathAvaiable.
        /// </summary>
        private bool CheckFilePathAvailabel(BackupInfo backupInfo, string filepath, string fileNameStr)
        {
            bool isAccess = false;
            if (UtilityFunctions.IsNetworkPath(filepath))
            {
                UtilityFunctions.NetResource nr = new UtilityFunctions.NetResource();
                nr.LocalName = null;
                nr.RemoteName = filepath;
                nr.Provider = null;
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper((WindowMain)Ellemex.Framework.Wpf.EllemexApplication.Current.MainWindow);
                IntPtr handle = helper.Handle;
                UtilityFunctions.WNetAddConnection3(handle, nr, null, null, 8);
            }
            if (!File.Exists(filepath))//can not access
            {
                isAccess = CheckPathAvaiable(backupInfo, filepath, fileNameStr, true);
            }
            else
            {
                SetBackupAccess(backupInfo, true);
                isAccess = true;
            }
            return isAccess;
        }

        /// <summary>
        /// Same as CheckFilePathAvailabel for a backup stored as a folder, without the network
        /// connection step.
        /// </summary>
        private bool CheckFileDirctoryAvailabel(BackupInfo backupInfo, string fileDir, string dirname)
        {
            bool isAccess = false;
            if (!Directory.Exists(fileDir))
            {
                isAccess = CheckPathAvaiable(backupInfo, fileDir, dirname, false);
            }
            else
            {
                SetBackupAccess(backupInfo, true);
                isAccess = true;
            }
            return isAccess;
        }
        private void SetBackupAccess(BackupInfo backupInfo, bool bIsAccess)
        {
            if (bIsAccess)
            {
                backupInfo.IsBackupAccessible = (string)_owner.FindResource("IDS_FILE_SOURCE_ACCESS");
            }
            else
            {
                backupInfo.IsBackupAccessible = (string)_owner.FindResource("IDS_FILE_SOURCE_NOTACCESS");
            }
        }
        /// <summary>
        /// Asks the user for the folder that holds the missing backup file or folder named name;
        /// flag is true for a file. Without taskbar support the WinForms folder browser is used;
        /// otherwise the common folder picker is used, which also rewrites the job's first target
        /// path through ModifyBrowsePath for types other than local auto backup. Cancel marks the
        /// item not accessible and returns false.
        /// </summary>
        private bool CheckPathAvaiable(BackupInfo backupInfo, String path, String name, bool flag)
        {
            bool isAccessible = false;
            if (!Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.IsPlatformSupported)//os-xp... 
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.Description = String.Format((String)_owner.FindResource("IDS_BACKUP_OPENFILE_TITLE_DESCRIPTION"), name);
                System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    SetBackupAccess(backupInfo, false);
                    return false;
                }
                else if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string FolderPath = folderBrowserDialog.SelectedPath;
                    string newName = Path.Combine(FolderPath, name);
                    if (flag)//file
                    {
                        isAccessible = File.Exists(newName);
                    }
                    else//directory
                    {
                        isAccessible = Directory.Exists(newName);
                    }
                    if (isAccessible)
                    {
                        SetBackupAccess(backupInfo, true);
                    }
                    else
                    {
                        SetBackupAccess(backupInfo, false);
                    }
                }
            }
            else//Win7
            {
                CommonOpenFileDialog commonOpenFileDialog = new CommonOpenFileDialog();
                commonOpenFileDialog.Title = String.Format((String)_owner.FindResource("IDS_BACKUP_OPENFILE_TITLE_DESCRIPTION"), name);
                commonOpenFileDialog.IsFolderPicker = true;
                if (commonOpenFileDialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    Microsoft.WindowsAPICodePack.Shell.ShellContainer folder = null;
                    folder = commonOpenFileDialog.FileAsShellObject as Microsoft.WindowsAPICodePack.Shell.ShellContainer;
                    string originalFolder = folder.ParsingName;
                    string newName = Path.Combine(originalFolder, name);
                    if (flag)//file
                    {
                        isAccessible = File.Exists(newName);
                    }
                    else//directory
                    {
                        isAccessible = Directory.Exists(newName);
                    }
                    if (isAccessible)
                    {
                        NBBackupType nbBackupType = (NBBackupType)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                        if (nbBackupType != NBBackupType.eFileSmartBackup)
                        {
                            ModifyBrowsePath(newName);
                        }
                        SetBackupAccess(backupInfo, true);
                    }
                    else
                    {
                        SetBackupAccess(backupInfo, false);
                    }
                }
                else
                {
                    SetBackupAccess(backupInfo, false);
                    return false;
                }

            }
            return isAccessible;
        }


       /// <summary>
       /// Runs after Refresh. When the refreshed job is selected, its time line is rebuilt and its
       /// last entry opened; with nothing selected, the last list item is selected; when another
       /// job is selected, nothing changes.
       /// </summary>
       private void UpdateUI(UIJobData uiJobData)
        {
            if (_listBoxFishEye != null)
            {
                BackupInfo backupInfo = _listBoxFishEye.SelectedItem as BackupInfo;
                if (backupInfo != null && backupInfo.JobGUID == uiJobData.JobGuid)
                {
                    UpdateCurrentTimeLine(ref backupInfo);
                    this.TimeLineOpen(_currentTimeLineList.Count - 1);
                }
                else if (backupInfo == null)
                {
                    if (BackupInfoList.Count > 0)
                    {
                        _listBoxFishEye.SelectedIndex = BackupInfoList.Count - 1;
                    }
                }
            }          
        }

#endregion
    }
}
