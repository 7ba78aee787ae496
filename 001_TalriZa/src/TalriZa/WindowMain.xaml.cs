/*
 * Drives the application's main window, whose page frame shows the home page, the job management
 * view, one shared wizard host or a follow-up page. Menu commands, command-line requests and
 * engine requests all pass license checks and PreStartWizard before the single PageWizardHost is
 * reset and started. Before any switch, IsSwitch and IsSaveState decide whether a modified wizard
 * may be left and whether its state is saved as a template file or deleted. Engine callbacks that
 * may arrive off the UI thread are queued on the dispatcher, and job status strings split on '?'
 * feed the taskbar progress and the job view models. Content counting is started and stopped
 * through shared flags that let late engine reports be dropped. A window procedure hook fits the
 * maximized size to the monitor, saves wizard state at session end and raises DeviceChanged.
 */
namespace TalriZa
{
    using TalriZa.AdditionalTasks;
    using TalriZa.AdditionalTasks.ViewModels;
    using TalriZa.Commands;
    using TalriZa.Common;
    using TalriZa.Common.Controls;
    using TalriZa.DrivesExplorer;
    using TalriZa.GlobalOptions;
    using TalriZa.Home;
    using TalriZa.Home.Models;
    using TalriZa.Home.ViewModels;
    using TalriZa.Messaging;
    using TalriZa.Models;
    using TalriZa.NotifyingAndUpdating;
    using TalriZa.ViewModels;
    using TalriZa.Wizard;
    using TalriZa.WindowsAPI;
    using Microsoft.WindowsAPICodePack.Taskbar;
    using NBEngineLib;
    using Ellemex.Framework.Wpf;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Timers;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Navigation; 
    using System.Text;
    using System.Threading;
    using ContextItem = System.Collections.Generic.IEnumerable<string>;
    using MS.WindowsAPICodePack.Internal;
    using System.Windows.Threading;
    using Microsoft.Win32;
    using MethodInvoker = System.Windows.Forms.MethodInvoker;

    /// <summary>
    /// Interaction logic for WindowMain.xaml
    /// </summary>
    [Export]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated based on WPF Window definition, there's some triggers, for sure")]
    public partial class WindowMain : Window, IDisposable, ILanguageChange
    {
        /// <summary>
        /// Upper bound on the .txt files LimiteCacheFile leaves in the cache folder; with 20 files
        /// there, the 5 with the oldest write times are deleted.
        /// </summary>
        private const int nLimiteCacheFileNum = 15;
        /// <summary>
        /// Backing delegate of the static DeviceChanged event, shared by every WindowMain instance;
        /// WindowProc invokes it when a device-change message with one of two wParam values
        /// arrives, so handlers run on the window's thread.
        /// </summary>
        private static MethodInvoker _deviceChanged;        
        private const int nSmallWidth = 0;
        private const int nBigWidth = 250;
        // Gets the user control job overview from the window main.
        public NestedListBox UserControlJobOverView { get { return this.expanderJobOverview; } }
        public UserControlJobViewViewModel UserControlJobViewViewModel { get { return this.userControlJobViewViewModel; } }
        /// <summary>
        /// Set from outside this window and may be null, so UpdateProcessBar, SetJobStatus and
        /// NBEngine_SetRunningJobProgress test it before forwarding a job status or progress.
        /// </summary>
        public PageManageBackupAndSyncjobsViewModel PageManageBackupAndSyncjobsViewModel
        {
            get { return this._pageManageBackupAndSyncjobsViewModel; }
            set { this._pageManageBackupAndSyncjobsViewModel = value; }
        }
        /// <summary>
        /// When null, job start, end and progress reports skip the welcome view and reach only the
        /// other views.
        /// </summary>
        public PageWelcomeViewModel PageWelcomeViewModel
        {
            get { return this._pageWelcomeViewModel; }
            set { this._pageWelcomeViewModel = value; }
        }

        #region PublicStorage
        /// <summary>
        /// Exposed for bindings; the constructor makes this window the DataContext of borderMain
        /// and fills the title from App.AppTitle.
        /// </summary>
        public static readonly DependencyProperty AppProductTitleProperty = DependencyProperty.Register("AppProductTitle", typeof(string), typeof(WindowMain), new UIPropertyMetadata());

        public string AppProductTitle
        {
            get { return (string)GetValue(AppProductTitleProperty); }
            set { SetValue(AppProductTitleProperty, value); }
        }

        #endregion

        /// <summary>
        /// The Lazy instance of the StartPageViewModel. This is the convention to use when dealing with MEF. Therefore, the
        /// View should also have a similar Lazy instance member.
        /// </summary>
        private readonly Lazy<StartPageViewModel> lazyStartPageViewModel = CompositionHelper.Default.Container.GetExport<StartPageViewModel>();

        public PageMain PageMain
        {
            get
            {
                return this.pageMain;
            }
        }

        private bool calendarSetTime = false;
        /// <summary>
        /// Plain flag read and written by other code; the constructor sets it to false on every new
        /// window.
        /// </summary>
        public bool CalendarSetTime
        {
            get { return this.calendarSetTime; }
            set { calendarSetTime = value; }
        }

        /// <summary>
        /// While this is Visible, ExecuteCommand drops every command-line or second-instance
        /// request before activating the window. Defaults to Collapsed.
        /// </summary>
        public static readonly DependencyProperty IsHiddenPanelVisibilityProperty = DependencyProperty.Register("IsHiddenPanelVisibility", typeof(Visibility), typeof(WindowMain), new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility IsHiddenPanelVisibility
        {
            get { return (Visibility)GetValue(IsHiddenPanelVisibilityProperty); }
            set { SetValue(IsHiddenPanelVisibilityProperty, value); }
        }

        /// <summary>
        /// Registered without CLR wrappers, so they are read and set through GetValue, SetValue or
        /// bindings by name; the old menu starts Collapsed and the new one Visible.
        /// </summary>
        public static readonly DependencyProperty OldMenuVisibilityProperty = DependencyProperty.Register("OldMenuVisibility", typeof(Visibility), typeof(WindowMain), new UIPropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty NewMenuVisibilityProperty = DependencyProperty.Register("NewMenuVisibility", typeof(Visibility), typeof(WindowMain), new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Integer width exposed for bindings, with a default of 0.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register("ColumnWidth", typeof(int),
                                                                                           typeof(WindowMain),
                                                                                           new UIPropertyMetadata(0));

        public int ColumnWidth
        {
            get { return (int)GetValue(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }

        /// <summary>
        /// Defaults to NaN, which a WPF Width treats as Auto, so a button bound to it sizes to its
        /// content until a number is set.
        /// </summary>
        public static readonly DependencyProperty TopMenuButtonWidthProperty = DependencyProperty.Register("TopMenuButtonWidth", typeof(double),
                                                                                   typeof(WindowMain),
                                                                                   new UIPropertyMetadata(double.NaN));

        public double TopMenuButtonWidth
        {
            get { return (double)GetValue(TopMenuButtonWidthProperty); }
            set { SetValue(TopMenuButtonWidthProperty, value); }
        }

        #region Wizard Variables

        /// <summary>
        /// The one wizard host this window owns: every wizard type runs inside it, PreStartWizard
        /// navigates the frame to it and swaps its WizardType, and Dispose disposes it.
        /// </summary>
        private PageWizardHost wizardHost;
        public PageWizardHost WizardHost { get { return this.wizardHost; } }
        /// <summary>
        /// Step list built in code, not XAML; PreStartWizard clears and rebinds its source to
        /// wizardHost.Pages on every wizard start, so the listed steps follow the new wizard type.
        /// </summary>
        private ItemsControl listBoxWizardSteps;
        public ItemsControl ListBoxWizardSteps { get { return listBoxWizardSteps; } }

        #endregion

        #region Properties

        private UserControlJobViewViewModel userControlJobViewViewModel;

        private PageManageBackupAndSyncjobsViewModel _pageManageBackupAndSyncjobsViewModel;

        private PageWelcomeViewModel _pageWelcomeViewModel;

        private UserControlInfoBar userControlInfoPanel;
        /// <summary>
        /// Setting the height through this wrapper also drives BInfomationVisible: 0 makes it false
        /// and any other value true, so framePages_Navigated setting 100 for a non-home page shows
        /// the information area. Writing InfoHeightProperty directly, as a binding does, bypasses
        /// the wrapper and leaves the flag as it was.
        /// </summary>
        public int InfoHeight
        {
            get { return (int)GetValue(InfoHeightProperty); }
            set { SetValue(InfoHeightProperty, value); if (value == 0) { SetValue(BInfomationVisibleProperty, false); } else { SetValue(BInfomationVisibleProperty, true); } }
        }

        /// <summary>
        /// Cleared by framePages_Navigated whenever the home page or the follow-up page is shown.
        /// </summary>
        public bool BBackupStatusVisible
        {
            get { return (bool)GetValue(BBackupStatusVisibleProperty); }
            set { SetValue(BBackupStatusVisibleProperty, value); }
        }

        public bool BInfomationVisible
        {
            get
            {
                return (bool)GetValue(BInfomationVisibleProperty);
            }
            set
            {
                SetValue(BInfomationVisibleProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so it starts as false until InfoHeight is set to a non-zero
        /// value through its wrapper.
        /// </summary>
        public static readonly DependencyProperty BInfomationVisibleProperty =
                            DependencyProperty.Register("BInfomationVisible",
                                                        typeof(bool),
                                                        typeof(WindowMain));

        public static readonly DependencyProperty BBackupStatusVisibleProperty =
                            DependencyProperty.Register("BBackupStatusVisible",
                                                        typeof(bool),
                                                        typeof(WindowMain));

        /// <summary>
        /// Registered without metadata, so it starts at 0, matching the false start of
        /// BInfomationVisible.
        /// </summary>
        public static readonly DependencyProperty InfoHeightProperty =
                            DependencyProperty.Register("InfoHeight",
                                                        typeof(int),
                                                        typeof(WindowMain));
        #region private variable

        /// <summary>
        /// Built in code with the job view model as its DataContext and handed out as
        /// UserControlJobOverView.
        /// </summary>
        private NestedListBox expanderJobOverview;
        /// <summary>
        /// The single home page, reused for both the welcome and the job management modes and
        /// disposed with the window.
        /// </summary>
        private PageMain pageMain;

        // Retrieves the Main Window header View Model
        private MainHeaderViewModel mainHeaderViewModel = new MainHeaderViewModel();
        /// <summary>
        /// Header view model; PreStartWizard and timeClock_Elapsed call its DisplayAboutBox for
        /// About requests.
        /// </summary>
        public MainHeaderViewModel MainHeaderViewModel { get { return mainHeaderViewModel; } }

        /// <summary>
        /// Advertising window opened by AdvertiseNextVersion; Dispose closes it on the thread that
        /// owns it.
        /// </summary>
        private WebExplorer webExplorer;
        private WindowWait waitWindow;
        private bool isImportJob = false;
        /// <summary>
        /// Last taskbar progress state set here; ProgStart switches to Normal only from NoProgress,
        /// so a second job starting does not reset a bar already in use, and ProgOver returns it to
        /// NoProgress.
        /// </summary>
        private TaskbarProgressBarState processBarState = TaskbarProgressBarState.NoProgress;

        // To support different taskbar color with different ODD color
        private CustomTaskbarManager CustomTaskbarManager;
        /// <summary>
        /// The application-wide mediator: the constructor registers this window so its
        /// MediatorMessageSink methods receive messages, and the window sends named messages such
        /// as CloseMenuMessage through NotifyColleagues.
        /// </summary>
        private TalriZa.Messaging.Mediator mediatorMessaging;
        #endregion
        #endregion

        #region Licensing Public and Internal Properties

        /// <summary>
        /// Asks the engine on every read whether backup to online storage is restricted; nothing is
        /// cached, so the answer follows license changes.
        /// </summary>
        public bool IsOnlineRestriction
        {
            get
            {
                return App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
            }
        }

        /// <summary>
        /// Same online storage feature queried with the advertisement usage type, again on every
        /// read.
        /// </summary>
        public bool IsOnlineVisible
        {
            get
            {
                return App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT);
            }
        }
       
        #endregion

        #region private field and method

        /// <summary>
        /// System.Timers.Timer with its default interval, which raises Elapsed on a thread-pool
        /// thread; windowMain_Loaded starts it only when an About box or message box was requested
        /// before the window was shown.
        /// </summary>
        private System.Timers.Timer timeClock = new System.Timers.Timer();
        /// <summary>
        /// Set by PreStartWizard when an About request arrives while _isShown is still false;
        /// cleared by timeClock_Elapsed as it shows the box.
        /// </summary>
        private bool _isShowAboutBox = false;
        /// <summary>
        /// Becomes true at the start of windowMain_Loaded; from then on PreStartWizard shows an
        /// About request at once instead of deferring it.
        /// </summary>
        private bool _isShown = false;
        private bool _isShowMessageBox = false;
        /// <summary>
        /// Dispatcher timer, so Tick runs on the UI thread. It idles at one hour; ExecuteCommand
        /// shortens it to 500 ms and sets isNavigateToBackUpFile so the file backup wizard opens
        /// half a second later, and the tick restores the hour.
        /// </summary>
        private DispatcherTimer navigateToBackUpFileTimer;
        private bool isNavigateToBackUpFile = false;
        private bool isContentCollectFinish = false;
        /// <summary>
        /// Guards StopCollectContents against running again while a stop is in progress.
        /// </summary>
        private bool isCollectStopping = false;
        /// <summary>
        /// True from CollectContents until StopCollectContents or a finished count report;
        /// StopCollectContents does nothing while it is false.
        /// </summary>
        private bool isContentCollectStarted = false;
        private volatile bool isContentCollected = false;
        /// <summary>
        /// Volatile because it is set on the UI thread while engine callbacks may read it
        /// elsewhere; while true, count reports are dropped.
        /// </summary>
        private volatile bool bContentCollecteStopped = false;

        /// <summary>
        /// Event to notify changed device        
        /// </summary>
        public static event MethodInvoker DeviceChanged
        {
            // Delegate.Combine appends the handler, so handlers run in subscription order;
            // Delegate.Remove takes out the last matching entry and leaves the field null once
            // none remain.
            add { WindowMain._deviceChanged = (MethodInvoker)Delegate.Combine(WindowMain._deviceChanged, value); }
            remove { WindowMain._deviceChanged = (MethodInvoker)Delegate.Remove(WindowMain._deviceChanged, value); }
        }

        /// <summary>
        /// Typed delegates let Dispatcher.Invoke and BeginInvoke call methods of these shapes, with
        /// the arguments passed separately or as an object array.
        /// </summary>
        private delegate void DisplayAboutBoxDelegate();
        private delegate void DisplayMessageBoxDelegate(string title, string desc);
        private delegate void ExecuteCommandDelegate(string args1, string args2);
        private delegate void ImportExportJobsDelegate(long totalJobsSucceeded, long totalJobsFailed, bool bResult, string strJobFilePath);
        public delegate void RefreshUserControlBackupSelectionDelegate(string filePath);
        private delegate void SelectPathListDelegate(object pathsList);

        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// Order matters: InitializeComponent must run first so named elements such as framePages
        /// and borderMain exist, and the wizard host and step list are built before anything can
        /// start a wizard.
        /// </summary>
        public WindowMain()
        {
            InitializeComponent();
            // Fits the XAML size and position into the screen work area before the window is
            // shown.
            SetWindowSize();

            this.mediatorMessaging = App.mediator;
            // Registering connects the MediatorMessageSink methods of this window to the
            // application's mediator.
            this.mediatorMessaging.Register(this);
            this.calendarSetTime = false;

            this.wizardHost = new PageWizardHost();
            // The host calls back into NavigateToHome, so leaving a wizard from inside it runs the
            // same save-state check as the Home command.
            this.wizardHost.NavigateToHomePage = new MethodInvoker(NavigateToHome);
            this.wizardHost.MainWnd = this;

            this.listBoxWizardSteps = new ItemsControl();
            this.userControlJobViewViewModel = new UserControlJobViewViewModel();
            this.expanderJobOverview = new NestedListBox();
            this.expanderJobOverview.DataContext = this.userControlJobViewViewModel;
            this.userControlInfoPanel = new UserControlInfoBar();
            this.pageMain = new PageMain();

            // FindResource throws when a key cannot be found, so both resources must be reachable
            // from this window.
            this.listBoxWizardSteps.Style = this.FindResource("NonSeletableListBox") as Style;
            this.listBoxWizardSteps.Focusable = false;
            this.listBoxWizardSteps.ItemTemplate = this.FindResource("wizardStepTemplate") as DataTemplate;

            // Every page change rebinds the wizard buttons and the title through
            // wizardHost_PageChanged.
            this.wizardHost.PageChanged += new MethodInvoker(wizardHost_PageChanged);
            this.PreviewMouseMove += new MouseEventHandler(WindowMain_PreviewMouseMove);
            // Lets XAML under borderMain bind to this window's properties and commands.
            this.borderMain.DataContext = this;

            SetMaxHeight();
            // Runs inside the constructor and may make a web request with a 10-second timeout, so
            // window creation can wait that long.
            AdvertiseNextVersion();

            if (_backCommand == null)
            {
                // Backspace on framePages is routed to a command whose can-execute check returns
                // false and whose action is empty, so the key does not move the frame back.
                _backCommand = new KeyCommand(new KeyGesture(Key.Back), framePages,
                    new Action(ExecutedBackCommand), new Func<bool>(CanExecuteBackCommand));
            }

            this.navigateToBackUpFileTimer = new DispatcherTimer();
            // Starts at one hour; ExecuteCommand shortens the interval when a file backup has to
            // be opened.
            this.navigateToBackUpFileTimer.Tick += new EventHandler(navigateTimer_Tick);
            this.navigateToBackUpFileTimer.Interval = new TimeSpan(1, 0, 0);
            this.navigateToBackUpFileTimer.Start();

            this.AppProductTitle = App.AppTitle;

            // Creates the start page view model up front
            StartPageViewModel startPageViewModel = this.lazyStartPageViewModel.Value;
        }

        /// <summary>
        /// Finalizer path: Dispose(false) releases nothing, because every cleanup step sits under
        /// the disposing branch.
        /// </summary>
        ~WindowMain()
        {
            Dispose(false);
        }

        /// <summary>
        /// Called from windowMain_Closing after the engine events are unhooked; SuppressFinalize
        /// keeps the finalizer from running afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The advertising window is closed on the thread that owns it, directly when this thread
        /// has access and otherwise through this window's dispatcher, which waits for the close.
        /// The home page and the wizard host are disposed next.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.webExplorer != null)
                {
                    if (this.webExplorer.CheckAccess())
                    {
                        this.webExplorer.Close();
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new MethodInvoker(this.webExplorer.Close));
                    }
                    this.webExplorer = null;
                }

                if (this.pageMain != null)
                {
                    this.pageMain.Dispose();
                }

                if (this.wizardHost != null)
                {
                    this.wizardHost.Dispose();
                }
            }
        }

        #endregion

        #region Command

        #region Public MenuCommands

        #region AutoBackupCommand

        private ICommand _autoBackupCommand;
        /// <summary>
        /// Created on first read and cached, so every binding shares one command; CanAutoBackup
        /// returns true, so the button stays enabled and the license check happens when it runs.
        /// </summary>
        public ICommand AutoBackupCommand
        {
            get
            {
                if (_autoBackupCommand == null)
                {
                    _autoBackupCommand = new DelegateCommand(AutoBackup, CanAutoBackup);
                }
                return _autoBackupCommand;
            }
        }

        /// <summary>
        /// A RESTRICTION query that returns true means the feature is blocked: the CONSUME query is
        /// made and no wizard starts. Otherwise the AutoBackup wizard starts with no status and no
        /// file, and CloseMenuMessage colleagues are sent true.
        /// </summary>
        private void AutoBackup()
        {
            // If the user has no access to Autobackup to Online storage, e.g. the user is not logged in or does have not enough subscribed storage
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Show the advertising, otherwise nothing will happen if the user clicks "Autobackup"
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
            }
            else
            {
                StartWizard(WizardType.AutoBackup, TaskStatus.None, string.Empty);
                this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
            }
        }

        private bool CanAutoBackup()
        {
            return true;
        }

        #endregion
        
        #region BackupFilesCommand

        private ICommand _backupFilesCommand;
        public ICommand BackupFilesCommand
        {
            get
            {
                if (_backupFilesCommand == null)
                {
                    _backupFilesCommand = new DelegateCommand(BackupFiles, CanBackupFiles);
                }
                return _backupFilesCommand;
            }
        }

        /// <summary>
        /// Same restriction pattern with the file backup module; navigateTimer_Tick also calls
        /// this, so a file backup requested on the command line passes the same check.
        /// </summary>
        private void BackupFiles()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Show the advertising, otherwise nothing will happen if the user clicks "Backup Files"
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
            }
            else
            {
                StartWizard(WizardType.Backup_File, TaskStatus.None, string.Empty);
                this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
            }
        }

        private bool CanBackupFiles()
        {
            return true;
        }

        #endregion

        #region BackupCategoriesCommand

        private ICommand _backupCategoriesCommand;
        public ICommand BackupCategoriesCommand
        {
            get
            {
                if (_backupCategoriesCommand == null)
                {
                    _backupCategoriesCommand = new DelegateCommand(OnBackupCategories, CanBackupCategories);
                }
                return _backupCategoriesCommand;
            }
        }

        /// <summary>
        /// Uses the file backup module license, the same feature IsWizardAllowed maps
        /// Backup_Categories to, before starting the categories wizard.
        /// </summary>
        private void OnBackupCategories()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Show the advertising, otherwise nothing will happen if the user clicks "Backup Files"
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
            }
            else
            {
                StartWizard(NBEngineLib.WizardType.Backup_Categories, TaskStatus.None, string.Empty);
                this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
            }
        }

        private bool CanBackupCategories()
        {
            return true;
        }

        #endregion

        #region DriveBackupCommand

        private ICommand _driveBackupCommand;
        public ICommand DriveBackupCommand
        {
            get
            {
                if (_driveBackupCommand == null)
                {
                    _driveBackupCommand = new DelegateCommand(DriveBackup, CanDriveBackup);
                }
                return _driveBackupCommand;
            }
        }

        /// <summary>
        /// Checks the drive backup module here; IsWizardAllowed later also requires the backup
        /// driver to be present or installed before Backup_Drive may start.
        /// </summary>
        private void DriveBackup()
        {
            // If the user has no access to Drive Backup, i.e. the user has to upgrade or no offer is available
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Show the advertising, otherwise nothing will happen if the user clicks "Drive Backup"
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
            }
            else
            {
                StartWizard(WizardType.Backup_Drive, TaskStatus.None, string.Empty);
                this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
            }
        }

        private bool CanDriveBackup()
        {
            return true;
        }

        #endregion

        #region CloningCommand

        private ICommand _cloningCommand;
        public ICommand CloningCommand
        {
            get
            {
                if (_cloningCommand == null)
                {
                    _cloningCommand = new DelegateCommand(OnCloning, CanCloning);
                }
                return _cloningCommand;
            }
        }

        /// <summary>
        /// Cloning has no entry in IsWizardAllowed, so this drive backup module check is the only
        /// license test before the cloning wizard starts.
        /// </summary>
        private void OnCloning()
        {
            // If the user has no access to Drive Backup, i.e. the user has to upgrade or no offer is available
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Show the advertising, otherwise nothing will happen if the user clicks "Drive Backup"
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
            }
            else
            {
                StartWizard(WizardType.Cloning, TaskStatus.None, string.Empty);
                this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
            }
        }

        private bool CanCloning()
        {
            return true;
        }

        #endregion

        #region SelectSyncCommand

        private ICommand _selectSyncCommand;
        public ICommand SelectSyncCommand
        {
            get
            {
                if (_selectSyncCommand == null)
                {
                    _selectSyncCommand = new DelegateCommand(OnSelectSync, CanSelectSync);
                }
                return _selectSyncCommand;
            }
        }

        public void OnSelectSync()
        {
        }

        private bool CanSelectSync()
        {
            return true;
        }
        #endregion


        #region CreateSyncCommand

        private ICommand _createSyncCommand;
        public ICommand CreateSyncCommand
        {
            get
            {
                if (_createSyncCommand == null)
                {
                    _createSyncCommand = new DelegateCommand(CreateSync, CanCreateSync);
                }
                return _createSyncCommand;
            }
        }

        /// <summary>
        /// Restriction check on the syncing module before the new-sync wizard; IsWizardAllowed
        /// checks the same module again for Sync_CreateNew.
        /// </summary>
        public void CreateSync()
        {
            // If the user has no access to Syncing, i.e. the user has to upgrade or no offer is available
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Show the advertising, otherwise nothing will happen if the user clicks "Create Sync"
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
            }
            else
            {
                StartWizard(WizardType.Sync_CreateNew, TaskStatus.None, string.Empty);
                this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
            }
        }

        private bool CanCreateSync()
        {
            return true;
        }
        #endregion

        #region SyncMyDesktopCommand

        private ICommand _syncMyDesktopCommand;
        public ICommand SyncMyDesktopCommand
        {
            get
            {
                if (_syncMyDesktopCommand == null)
                {
                    _syncMyDesktopCommand = new DelegateCommand(OnSyncMyDesktop, CanSyncMyDesktop);
                }
                return _syncMyDesktopCommand;
            }
        }

        public void OnSyncMyDesktop()
        {
        }

        private bool CanSyncMyDesktop()
        {
            return true;
        }
        #endregion


        #region SyncMediaLibraryCommand

        private ICommand _syncMediaLibraryCommand;
        public ICommand SyncMediaLibraryCommand
        {
            get
            {
                if (_syncMediaLibraryCommand == null)
                {
                    _syncMediaLibraryCommand = new DelegateCommand(OnSyncMediaLibrary, CanSyncMediaLibrary);
                }
                return _syncMediaLibraryCommand;
            }
        }

        public void OnSyncMediaLibrary()
        {
        }

        private bool CanSyncMediaLibrary()
        {
            return true;
        }
        #endregion

        #region SelectManageAndRestoreCommand

        private ICommand _selectManageAndRestoreCommand;
        public ICommand SelectManageAndRestoreCommand
        {
            get
            {
                if (_selectManageAndRestoreCommand == null)
                {
                    _selectManageAndRestoreCommand = new DelegateCommand(OnSelectManageAndRestore, CanSelectManageAndRestore);
                }
                return _selectManageAndRestoreCommand;
            }
        }

        public void OnSelectManageAndRestore()
        {
        }

        private bool CanSelectManageAndRestore()
        {
            return true;
        }
        #endregion

        #region RestoreBackupsCommand

        private ICommand _restoreBackupsCommand;
        public ICommand RestoreBackupsCommand
        {
            get
            {
                if (_restoreBackupsCommand == null)
                {
                    _restoreBackupsCommand = new DelegateCommand(OnRestoreBackups, CanRestoreBackups);
                }
                return _restoreBackupsCommand;
            }
        }

        /// <summary>
        /// No license test here: StartWizard reaches IsWizardAllowed, which checks the drive
        /// restore feature for Restore_FileAndDrive.
        /// </summary>
        public void OnRestoreBackups()
        {
            StartWizard(WizardType.Restore_FileAndDrive, TaskStatus.None, string.Empty);
            this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanRestoreBackups()
        {
            return true;
        }
        #endregion

        #region HomeCommand

        private ICommand homeCommand;

        public ICommand HomeCommand
        {
            get
            {
                if (homeCommand == null)
                {
                    homeCommand = new DelegateCommand(ExecHomeCommand, CanExecute);
                }

                return homeCommand;
            }

        }

        /// <summary>
        /// Goes through NavigateToHome, so the window stays on a modified wizard when the
        /// save-state check returns null.
        /// </summary>
        private void ExecHomeCommand()
        {
            NavigateToHome();
        }

        /// <summary>
        /// The cast throws InvalidCastException when the engine object does not implement IUpgrade.
        /// </summary>
        private void buttonUpgrade_Click(object sender, RoutedEventArgs e)
        {
            IUpgrade iEngine = (IUpgrade)App.NBEngine;
            iEngine.ShowUpgrade();
        }


        #endregion

        #endregion

        #region Old implementations of AddIn Commands

        private KeyCommand _backCommand;

        /// <summary>
        /// Returns false, so the Backspace gesture set up in the constructor reports that it cannot
        /// execute.
        /// </summary>
        private bool CanExecuteBackCommand()
        {
            return false;
        }

        private void ExecutedBackCommand()
        {
        }

        /// <summary>
        /// When user clicks the button of "Local..." of "Back Up" on the top menu, the
        /// browser window should display.
        /// </summary>
        public ICommand BrowseLocalCommand
        {
            // Returns a new command on every read, unlike the cached menu commands, so each
            // binding read gets a fresh instance.
            get
            {
                return new DelegateCommand<object>(this.OnBrowseLocalCommand, this.CanExecuteWithParameter);
            }
        }

        /// <summary>
        /// When user clicks the button of "FTP..." of "Back Up" on the top menu, the
        /// ftp browser window should display.
        /// </summary>
        public ICommand BrowseFTPCommand
        {
            get
            {
                return new DelegateCommand<object>(this.OnBrowseFTPCommand, this.CanExecuteWithParameter);
            }
        }


        /// <summary>
        /// When user clicks the button of "Online..." of "Back Up" on the top menu, the
        /// online browser window should display.
        /// </summary>
        public ICommand BrowseOnlineCommand
        {
            get
            {
                return new DelegateCommand<object>(this.OnBrowseOnlineCommand, this.CanExecuteWithParameter);
            }
        }

        /// <summary>
        /// Toggles the browse pop-up first, closing it when open, then sends the sender cast to
        /// CommandLinkButton to OnBrowseLocal colleagues; that value is null when the sender is not
        /// such a button. The FTP and online variants send the whole EventParameters instead.
        /// Passing null to BrowseButton_Click works because it reads neither argument.
        /// </summary>
        private void OnBrowseLocalCommand(object parameter)
        {
            this.BrowseButton_Click(null, null);
            EventParameters ep = parameter as EventParameters;
            if (ep != null)
            {
                CommandLinkButton btn = ep.Sender as CommandLinkButton;
                this.mediatorMessaging.NotifyColleagues<object>("OnBrowseLocal", btn);                
            }
                           
        }

        /// <summary>
        /// Toggles the pop-up and forwards the unchanged EventParameters to OnBrowseFTP colleagues;
        /// nothing is sent when the parameter is not EventParameters.
        /// </summary>
        private void OnBrowseFTPCommand(object parameter)
        {
            this.BrowseButton_Click(null, null);
            EventParameters ep = parameter as EventParameters;
            if (ep != null)
            {
                CommandLinkButton btn = ep.Sender as CommandLinkButton;
                this.mediatorMessaging.NotifyColleagues<object>("OnBrowseFTP", parameter);
            }
        }

        /// <summary>
        /// Same as the FTP variant, with OnBrowseOnline as the message name.
        /// </summary>
        private void OnBrowseOnlineCommand(object parameter)
        {
            this.BrowseButton_Click(null, null);
            EventParameters ep = parameter as EventParameters;
            if (ep != null)
            {
                CommandLinkButton btn = ep.Sender as CommandLinkButton;
                this.mediatorMessaging.NotifyColleagues<object>("OnBrowseOnline", parameter);
            }
        }

        private bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Shared can-execute for the browse commands; it accepts any parameter, null included.
        /// </summary>
        public bool CanExecuteWithParameter(object parameter)
        {
            return true;
        }
        #endregion
        #endregion

        #region Event Handler
        /// <summary>
        /// Joins the window to the engine's events, sets up the taskbar, shows home and runs the
        /// start-up checks. A wizard that the setup window prepared starts last.
        /// </summary>
        private void windowMain_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before anything else so About requests handled from here on show the box at once
            // instead of waiting for timeClock.
            this._isShown = true;

            // Engine and instance manager events are hooked once the window is loaded and unhooked
            // in windowMain_Closing; the two lists must stay in step, or a closed window keeps
            // receiving callbacks.
            App.NBInstanceManager.ExecuteCommand += NBEngine_ExecuteCommand;
            App.NBInstanceManager.SelectPathList += NBEngine_SelectPathList;
            App.NBInstanceManager.SetJobStatus += NBEngine_SetJobStatus;
            App.NBInstanceManager.SetRunningJobProgress += NBEngine_SetRunningJobProgress;
            App.NBInstanceManager.GetActiveWizard += NBInstanceManager_GetActiveWizard;
            App.NBInstanceManager.GetActivePage += NBInstanceManager_GetActivePage;
            App.NBEngine.UpdateContents += NBEngine_UpdateSmartBackupContents;

            // Created only once the window is loaded; UpdateProcessBar, UpdateTaskBarBinding and
            // NBEngine_SetRunningJobProgress read its TaskbarWindowHandle, so it must exist before
            // job progress is reported.
            this.CustomTaskbarManager = new CustomTaskbarManager();
            this.CustomTaskbarManager.InitialTaskbar(this);

            ShowJobOverview();
            AddLanguageChangeEvent();
            // Start-up steps in order: localized overview header, language hook, two engine
            // property reads, cache trimming, then the home page. The local autobackup wizard
            // prepared by the setup window starts last so it replaces the home page just shown.
            NeAndNraCheck();
            LimiteCacheFile();
            NavigateToHome();
            SetupWizardActiveLocalAutobackup();

            // An About request that came before the window was shown is displayed now.
            if (this._isShowAboutBox || this._isShowMessageBox)
            {
                // The handler is attached only when a deferred dialog is pending, and it removes
                // itself after showing that dialog.
                this.timeClock.Elapsed += new ElapsedEventHandler(timeClock_Elapsed);
                this.timeClock.Start();
            }
        }

        /// <summary>
        /// The window stays open when the user cancels the question about the wizard's state.
        /// </summary>
        private void windowMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // IsSwitch(true) returns false when the save-state check yields null or no main window
            // is found; cancelling keeps the window and the wizard as they are.
            if (!IsSwitch(true))
            {
                e.Cancel = true;
                return;
            }

            // A running count is stopped before the UpdateContents handler is removed, so the
            // engine is told to stop while its reports can still be dropped.
            StopCollectContents();

            App.NBInstanceManager.ExecuteCommand -= NBEngine_ExecuteCommand;
            App.NBInstanceManager.SelectPathList -= NBEngine_SelectPathList;
            App.NBInstanceManager.SetJobStatus -= NBEngine_SetJobStatus;
            App.NBInstanceManager.SetRunningJobProgress -= NBEngine_SetRunningJobProgress;
            App.NBInstanceManager.GetActiveWizard -= NBInstanceManager_GetActiveWizard;
            App.NBInstanceManager.GetActivePage -= NBInstanceManager_GetActivePage;
            App.NBEngine.UpdateContents -= NBEngine_UpdateSmartBackupContents;

            // Disposing here releases the page, the wizard host and the advertising window as the
            // window closes, not at finalization.
            this.timeClock.Close();
            Dispose();
        }

        /// <summary>
        /// Sets the side areas by page type. Home: status hidden and InfoHeight 0, which hides the
        /// information area. Follow-up page: status hidden and InfoHeight 100. Wizard host: wizard
        /// buttons visible and InfoHeight 100. For example, after a backup finishes with PageDoNext
        /// the wizard buttons collapse and the information area stays shown.
        /// </summary>
        private void framePages_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Content.GetType() == typeof(PageMain))
            {
                BBackupStatusVisible = false;
                InfoHeight = 0;
            }
            else if (e.Content.GetType() == typeof(PageDoNext))
            {
                BBackupStatusVisible = false;
            }

            if (e.Content.GetType() != typeof(PageWizardHost))
            {
                stackPanelWizardButtons.Visibility = Visibility.Collapsed;
                stackPanelWizardButtons2.Visibility = Visibility.Collapsed;
            }
            else
            {
                stackPanelWizardButtons.Visibility = Visibility.Visible;
                stackPanelWizardButtons2.Visibility = Visibility.Visible;
            }
            if (e.Content.GetType() != typeof(PageMain))
            {
                InfoHeight = 100;
            }
        }

        /// <summary>
        /// Gets the button binding with the command of wizard button about the current page.
        /// </summary>
        /// <param name="button">The button will binding.</param>
        private void WizardHost_SetBinding(WizardButton button)
        {
            // Buttons are matched to the current page's Buttons dictionary by ButtonType, and a
            // page with no entry for a type collapses that button. IsEnabled, Content and ToolTip
            // follow the WizardButtonInfo through bindings, so later changes on the info update
            // the button.
            if (wizardHost.CurrentPage.Buttons.ContainsKey(button.ButtonType))
            {
                WizardButtonInfo info = wizardHost.CurrentPage.Buttons[button.ButtonType];

                Binding binding = new Binding();
                binding.Source = info;
                binding.Path = new PropertyPath("IsEnabled");
                button.SetBinding(IsEnabledProperty, binding);

                binding = new Binding();
                binding.Source = info;
                binding.Path = new PropertyPath("Text");
                button.SetBinding(ContentProperty, binding);

                binding = new Binding();
                binding.Source = info;
                binding.Path = new PropertyPath("ToolTip");
                button.SetBinding(ToolTipProperty, binding);

                // Bound only when the info has a command; otherwise the button keeps whatever
                // Command binding an earlier page gave it.
                if (info.Command != null)
                {
                    binding = new Binding();
                    binding.Source = info;
                    binding.Path = new PropertyPath("Command");
                    button.SetBinding(Button.CommandProperty, binding);
                }

                button.Visibility = Visibility.Visible;
            }
            else
            {
                button.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Handles the PageChanged event of the wizard host.
        /// </summary>
        /// <remarks>When pages wizard change, the host'container need change buttons and list contanier with pages.</remarks>
        private void wizardHost_PageChanged()
        {
            // Both button panels are walked, and children that are not WizardButton are left
            // alone.
            for (int i = 0; i < this.stackPanelWizardButtons.Children.Count; ++i)
            {
                WizardButton button = this.stackPanelWizardButtons.Children[i] as WizardButton;
                if (button != null)
                {
                    WizardHost_SetBinding(button);
                }
            }

            for (int i = 0; i < this.stackPanelWizardButtons2.Children.Count; ++i)
            {
                WizardButton button = this.stackPanelWizardButtons2.Children[i] as WizardButton;
                if (button != null)
                {
                    WizardHost_SetBinding(button);
                }
            }

            // Both title blocks get the step description of the page now shown inside the wizard
            // host's own frame.
            IWizardPage page = this.wizardHost.framePages.Content as IWizardPage;

            this.textBlockBrightTitle.Text = this.textBlockTitle.Text = page.StepDescription;
        }

        private void WindowMain_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Every mouse move in the window goes to ControlPopMenuMessage colleagues, with its
            // sender and event arguments packed in one array.
            this.mediatorMessaging.NotifyColleagues<object[]>("ControlPopMenuMessage", new object[] { sender, e });
        }

        /// <summary>
        /// Gives each start page group a third of the window width less 150 pixels: at an
        /// ActualWidth of 900 each group gets 250. Reading Value creates the lazy view model on
        /// first use, and a null Groups list leaves nothing to do.
        /// </summary>
        private void HandleGroupColumnWidth()
        {
            IList<ITaskGroup> groups = lazyStartPageViewModel.Value.Groups;
            for (int index = 0; groups != null && index < groups.Count; index++)
            {
                groups[index].ColumnWidth = (this.ActualWidth - 150) / 3;
            }

        }

        private void windowMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HandleGroupColumnWidth();
        }

        private void buttonGlobalOptions_Click(object sender, RoutedEventArgs e)
        {
            // Shown modally, owned by the application's main window; the call returns when the
            // options window closes.
            WindowGlobalOptions window = new WindowGlobalOptions();
            window.Owner = ((App)EllemexApplication.Current).MainWindow as Window;
            window.ShowDialog();
        }
        #region Private functions

        /// <summary>
        /// Shows nothing when the title or the description is null or empty, so a missing string
        /// resource skips the message without notice.
        /// </summary>
        private void PopupMessageBox(string title, string desc)
        {
            if ((!string.IsNullOrEmpty(title)) && (!string.IsNullOrEmpty(desc)))
            {
                CustomMessageBox.Show(desc, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the dialogs are shown through Dispatcher.Invoke, which
        /// waits until they close. The handler removes itself, since a new delegate for the same
        /// method and target compares equal, and closes the timer after the first dialog; with both
        /// flags set, the About box is the one shown.
        /// </summary>
        private void timeClock_Elapsed(object source, ElapsedEventArgs e)
        {
            if (this._isShowAboutBox)
            {
                this._isShowAboutBox = false;
                this.timeClock.Elapsed -= new ElapsedEventHandler(timeClock_Elapsed);

                this.Dispatcher.Invoke((DisplayAboutBoxDelegate)mainHeaderViewModel.DisplayAboutBox);

                this.timeClock.Enabled = false;
                this.timeClock.Close();
            }
            else if (this._isShowMessageBox)
            {
                this._isShowMessageBox = false;
                this.timeClock.Elapsed -= new ElapsedEventHandler(timeClock_Elapsed);

                string desc = UtilityFunctions.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                string title = App.AppTitle;
                this.Dispatcher.Invoke((DisplayMessageBoxDelegate)PopupMessageBox, title, desc);

                this.timeClock.Enabled = false;
                this.timeClock.Close();
            }
        }



        #endregion

        private void windowMain_LocationChanged(object sender, EventArgs e)
        {
            // Moving the window sends true to CloseMenuMessage colleagues; Deactivated below does
            // the same when the window loses activation.
            this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private void windowMain_Deactivated(object sender, EventArgs e)
        {
            this.mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private void WizardButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Content text goes to NavigatePage, which compares it with the engine's
            // turn-off text to decide whether to return home.
            this.NavigatePage((sender as WizardButton).ButtonType, (sender as WizardButton).Content.ToString());
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the browse pop-up; the browse commands call it with null arguments, which
            // are not read.
            this.popupMenuBrowse.IsOpen = !this.popupMenuBrowse.IsOpen;
        }

        private void ListItemButton_Click(object sender, RoutedEventArgs e)
        {
            ListItemButton item = sender as ListItemButton;
            // A step in the list can be jumped to only while a wizard page is current; the
            // button's Tag carries the WizardPage id of that step.
            if (this.wizardHost != null && this.wizardHost.CurrentPage != null)
            {
                if (item != null)
                {
                    NBEngineLib.WizardPage page = (NBEngineLib.WizardPage)item.Tag;
                    this.wizardHost.NavigatePage(page, true);
                }
            }
        }

        private void customListItemButton_Loaded(object sender, RoutedEventArgs e)
        {
            ListItemButton item = sender as ListItemButton;
            if (item != null)
            {
                NBEngineLib.WizardPage page = (NBEngineLib.WizardPage)item.Tag;
                // These four steps are collapsed as their buttons load, so they cannot be chosen
                // from the step list.
                switch (page)
                {
                    case NBEngineLib.WizardPage.AutoBackup_Options:
                    case NBEngineLib.WizardPage.OnlineBackup_SelectData:
                    case NBEngineLib.WizardPage.OnlineBackup_LoginOnlineAccount:
                    case NBEngineLib.WizardPage.OnlineBackup_CreateOnlineAccount:
                        item.Visibility = Visibility.Collapsed;
                        return;
                }
            }
        }

        private void navigateTimer_Tick(object sender, EventArgs e)
        {
            // With no pending request the tick does nothing and the timer keeps ticking hourly.
            // With one, the interval goes back to TimeSpan.TicksPerHour ticks, one hour, and
            // BackupFiles runs its license check and starts the wizard.
            if (this.isNavigateToBackUpFile)
            {
                this.navigateToBackUpFileTimer.Interval = new TimeSpan(TimeSpan.TicksPerHour);
                this.BackupFiles();
                this.isNavigateToBackUpFile = false;
            }
        }

        // Alt-F10 sets the focus on the current wizard page unless the wizard host
        // has asked to keep the focus on the main window.
        private void windowMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt and F10 arrive as Key.System with the real key in SystemKey, so the key is
            // normalised before the comparison.
            Key keyIsPressed = (e.Key == Key.System ? e.SystemKey : e.Key);

            if (keyIsPressed == Key.F10)
            {
                if (this.wizardHost != null && this.wizardHost.CurrentPage != null)
                {
                    if (!this.wizardHost.SetFocusOnMain)
                    {
                        this.wizardHost.CurrentPage.SetFocus = true;
                    }
                }
                // SetFocusOnMain is a one-shot request: it is cleared after each F10 press whether
                // or not it held the focus back.
                this.wizardHost.SetFocusOnMain = false;
            }
        }

        private void windowMain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt on its own is marked handled, so the press does not go on to the window's
            // default Alt handling.
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt
                || e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.N || e.SystemKey == Key.N)
            {
                // Modifiers must equal Alt exactly, so Ctrl+Alt+N does not count. Alt+N, Alt+B and
                // Alt+F act as Next, Back and Finish only when the current page offers that
                // button; otherwise the key is left unhandled.
                if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    if (this.wizardHost != null && this.wizardHost.CurrentPage != null
                        && this.wizardHost.CurrentPage.Buttons.ContainsKey(WizardButtonType.Next))
                    {
                        this.NavigatePage(WizardButtonType.Next, string.Empty);
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.B || e.SystemKey == Key.B)
            {
                if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    if (this.wizardHost != null && this.wizardHost.CurrentPage != null
                        && this.wizardHost.CurrentPage.Buttons.ContainsKey(WizardButtonType.Back))
                    {
                        this.NavigatePage(WizardButtonType.Back, string.Empty);
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.F || e.SystemKey == Key.F)
            {
                if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    if (this.wizardHost != null && this.wizardHost.CurrentPage != null
                        && this.wizardHost.CurrentPage.Buttons.ContainsKey(WizardButtonType.Finish))
                    {
                        this.NavigatePage(WizardButtonType.Finish, string.Empty);
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Left)
            {
                // Left and Right go to the menu colleagues but are not marked handled, so focused
                // controls still receive the arrow keys.
                this.mediatorMessaging.NotifyColleagues<bool>("TurnToLeftMenuMessage", true);
            }
            else if (e.Key == Key.Right)
            {
                this.mediatorMessaging.NotifyColleagues<bool>("TurnToRightMenuMessage", true);
            }
        }

        private void windowMain_KeyUp(object sender, KeyEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// When the recovery media feature is restricted, only the CONSUME query runs and the
        /// method returns. Otherwise the user must confirm with OK before the image tool link
        /// opens; Cancel or closing the box does nothing.
        /// </summary>
        public void LaunchImageToolDownload()
        {
            var neftCollection = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia;
            var isRestricted = App.NBEngine.IsFeatureAllowed(neftCollection, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
            if (isRestricted)
            {
                // Consume a usage, otherwise nothing is launched, only an nbl transaction will be downloaded
                App.NBEngine.IsFeatureAllowed(neftCollection, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                return;
            }

            var productTitle = App.AppTitle;
            var dialogCaption = UtilityFunctions.LoadString("IDS_IMAGE_TOOL_DOWNLOAD_DLG_DESC");

            if (CustomMessageBox.Show(dialogCaption, productTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            Common.Helpers.Utils.LaunchLink(WebLinkId.WebLink_Shop_BIU_N12ImageTool);
        }

        #region Navigate Control
        /// <summary>
        /// The page the frame shows now.
        /// </summary>
        public Page CurrentPage
        {
            // Null when the frame holds something that is not a Page, or nothing yet.
            get { return this.framePages.Content as Page; }
        }

        /// <summary>
        /// The job item last clicked in the job calendar; null when an empty slot was clicked.
        /// </summary>
        public TalriZa.Home.Calendar.UserControlJobItem CalendarSelectedJobItem { get; set; }

        /// <summary>
        /// Opens the restore wizard on a job's backups, to restore them or to search them.
        /// </summary>
        public void NavigateToRestoreSearch(TaskStatus status, string jobFilePath)
        {
            StartWizard(WizardType.Restore_FileAndDrive, status, jobFilePath);
        }

        /// <summary>
        /// Goes back to the page shown before the current one, or home when there is none.
        /// </summary>
        public void NavigateBack(object parameter)
        {
            // Uses the frame's journal; with nothing to go back to, the home page is shown through
            // NavigateToHome and its save-state check. The parameter is not read.
            if (this.framePages.CanGoBack)
            {
                this.framePages.GoBack();
            }
            else
            {
                NavigateToHome();
            }
        }

        public void NaviageToTaskSelection(ITaskGroup taskGroup)
        {
            // Each call creates a new PageTaskSelection, so every visit adds a journal entry that
            // NavigateBack can return to.
            this.framePages.Navigate(new PageTaskSelection(taskGroup));
        }

        public void NaviageToPage(Page page)
        {
            // A null page is ignored rather than clearing the frame.
            if (page != null)
            {
                this.framePages.Navigate(page);
            }
        }

        /// <summary>
        /// The save-state check comes first, and when it fails nothing changes. Otherwise
        /// WizardType becomes WizardTypeNone, so job callbacks no longer see an active wizard, the
        /// single PageMain is shown in Welcome mode and the information panel is emptied.
        /// </summary>
        private void NavigateToHome()
        {
            if (!IsSwitch(true))
            {
                return;
            }

            this.wizardHost.WizardType = WizardType.WizardTypeNone;
            this.framePages.Navigate(this.pageMain);
            this.pageMain.Mode = PageMain.DisplayMode.Welcome;
            this.textBlockBrightTitle.Text = this.textBlockTitle.Text = UtilityFunctions.LoadString("IDS_HOME");
            ClearInfoPanel();
        }

        /// <summary>
        /// Unlike NavigateToHome this runs no save-state check. WizardType becomes Manage_Backup,
        /// which SetJobStatus uses to refresh the job management view when a status arrives.
        /// </summary>
        public void NavigateToJob()
        {
            this.wizardHost.WizardType = WizardType.Manage_Backup;
            this.framePages.Navigate(this.pageMain);
            this.pageMain.Mode = PageMain.DisplayMode.ManageBackupAndSyncjobs;
            this.textBlockBrightTitle.Text = this.textBlockTitle.Text = UtilityFunctions.LoadString("IDS_JOB_MANAGE_DESC");
        }

        /// <summary>
        /// ButtonClicked reports whether the host actually moved, and after a move source details
        /// are shown for every wizard but AutoBackup. A completed Finish then chooses between the
        /// home page and the follow-up page; any other button returns home only when its text
        /// equals the engine's turn-off string and the host asks for the main page. The info
        /// panel's screen-reader name is refreshed in both paths.
        /// </summary>
        private void NavigatePage(WizardButtonType buttonType, string buttonContent)
        {
            bool isNavigated = this.wizardHost.ButtonClicked(buttonType);
            if (isNavigated && this.wizardHost.WizardType != WizardType.AutoBackup)
            {
                this.wizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible = Visibility.Visible;
                this.wizardHost.UserControlInfoBar.Info.IsBackupSourceVisible = Visibility.Visible;
            }

            if (isNavigated && buttonType == WizardButtonType.Finish)
            {
                // These wizard types have no follow-up page and return home straight after Finish.
                if (this.wizardHost.WizardType == WizardType.AutoBackup ||
                    this.wizardHost.WizardType == WizardType.Restore_File ||
                    this.wizardHost.WizardType == WizardType.VerifyBackup ||
                    this.wizardHost.WizardType == WizardType.CreateStandaloneSyncClient ||
                    this.wizardHost.WizardType == WizardType.Create_BootableDisc)
                {
                    NavigateToHome();
                }
                else if (this.wizardHost.WizardType == WizardType.Restore_Drive)
                {
                    // Counts the checked drive items in the wizard data: exactly one goes home,
                    // and any other count, zero included, shows the follow-up page. For example,
                    // restoring partitions C and D counts 2 and leads to PageDoNext.
                    int checkedCount = 0;
                    INBCollection driveItems = this.wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM) as INBCollection;
                    for (ulong i = 0; i < driveItems.GetCount(); i++)
                    {
                        DriveBackupItem driveItem = driveItems.At(i) as DriveBackupItem;
                        if ((bool)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED))
                        {
                            checkedCount++;
                        }
                    }

                    if (driveItems != null)
                    {
                        // The COM collection is released once counting is done, so the engine
                        // object is not held until garbage collection.
                        UtilityFunctions.DisposeCOMObject(driveItems);
                        driveItems = null;
                    }

                    if (checkedCount == 1)
                    {
                        NavigateToHome();
                    }
                    else
                    {
                        NavigateNextPage();
                    }
                }
                else
                {
                    NavigateNextPage();
                }

                SetAutomationNameOfInfoPanel(this.wizardHost.WizardType);
                return;
            }

            // The displayed button text is compared with the engine's localized turn-off string,
            // so both must come from the same language resources.
            string turnOffText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF);
            if (!string.IsNullOrEmpty(buttonContent) && !string.IsNullOrEmpty(turnOffText)
                && buttonContent.Equals(turnOffText) && this.wizardHost.GoToMainPage)
            {
                NavigateToHome();
            }

            SetAutomationNameOfInfoPanel(this.wizardHost.WizardType);
        }

        /// <summary>
        /// Starts the wizard.
        /// </summary>
        /// <param name="type">The type of wizard.</param>
        public void StartWizard(WizardType type, TaskStatus status, string fileName)
        {
            // Convenience overload with default options; PreStartWizard decides whether the wizard
            // starts and sets IsStartNew itself.
            StartWizard(type, status, fileName, new WizardOptions(null));
        }

        /// <summary>
        /// Starts the wizard.
        /// </summary>
        /// <param name="type">The type of wizard.</param>
        public void StartWizard(WizardType type, TaskStatus status, string fileName, WizardOptions wizardOptions)
        {
            // The host starts only after PreStartWizard has prepared the frame, the info panel and
            // the step list; on refusal the window stays as it was, apart from dialogs the checks
            // may show.
            if (PreStartWizard(type, status, wizardOptions))
            {
                wizardHost.Start(status, fileName);
            }
        }

        /// <summary>
        /// Variant used by SelectPathList: the host starts with an array of source paths in place
        /// of a job file name.
        /// </summary>
        private void StartWizard(WizardType type, TaskStatus status, Array sourcePathsList, WizardOptions wizardOptions)
        {
            if (PreStartWizard(type, status, wizardOptions))
            {
                wizardHost.Start(status, sourcePathsList);
            }
        }

        private void SetupWizardActiveLocalAutobackup()
        {
            // Runs last in windowMain_Loaded. When the setup window was enabled and a local
            // autobackup exists, the local autobackup job file in the preferences' job folder
            // opens in the AutoBackup wizard with TaskJob status.
            App app = EllemexApplication.Current as App;
            if (app.IsSetupWindowEnabled && app.IsLocalAutoBackExists())
            {
                this.wizardHost.AutoBackupType = AutoBackupType.LocalBackup;
                string jobFile = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                jobFile = Path.Combine(jobFile, VersionControl.LocalAutobackupJobFileName);
                StartWizard(WizardType.AutoBackup, TaskStatus.TaskJob, jobFile);
            }
        }
        #endregion

        #region JobView Control
        private void UpdateJobView(JobOverviewData jobViewData, TalriZa.Home.UIJobData.MenuOptions menuOptions)
        {
            // The view model owns the job overview list; this window only forwards the data and
            // the menu options.
            userControlJobViewViewModel.UpdateJobView(jobViewData, menuOptions);
        }

        public void UpdateJobView(UIJobData jobData, TalriZa.Home.UIJobData.MenuOptions menuOptions)
        {
            UpdateJobView(FillJobViewData(jobData), menuOptions);
        }

        /// <summary>
        /// Copies only name, next run, last run and enable state, so other UIJobData fields do not
        /// reach the overview.
        /// </summary>
        private JobOverviewData FillJobViewData(UIJobData uiJobData)
        {
            JobOverviewData jobViewData = new JobOverviewData();
            jobViewData.Name = uiJobData.Name;
            jobViewData.NextRun = uiJobData.NextRun;
            jobViewData.LastExecuted = uiJobData.LastExecuted;
            jobViewData.JobEnableState = uiJobData.JobEnableState;
            return jobViewData;
        }

        /// <summary>
        /// Only the first running job takes the taskbar: the name is bound while the running list
        /// is still empty, and later jobs leave it. For example, with job A running, starting job B
        /// keeps the taskbar on A.
        /// </summary>
        private void BindingTaskBarToRunningJob(string runningJobName)
        {
            if (this.userControlJobViewViewModel.JobsViewDataRunningList.Count == 0)
            {
                this.userControlJobViewViewModel.RunningJobNameBindingtoTaskBar = runningJobName;
            }
        }

        /// <summary>
        /// Asks the view model for a job to follow; when it returns true, the taskbar shows the
        /// progress it wrote into progress, 0 to 100, in Normal state. When it returns false or the
        /// platform lacks taskbar progress, the bar stays as ProgOver left it.
        /// </summary>
        private void UpdateTaskBarBinding()
        {
            int progress = 0;
            if (TaskbarManager.IsPlatformSupported && this.userControlJobViewViewModel.UpdateTaskBarBinding(ref progress))
            {
                TaskbarManager.Instance.SetProgressValue(progress, 100, this.CustomTaskbarManager.TaskbarWindowHandle);
                this.processBarState = TaskbarProgressBarState.Normal;
                TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal, this.CustomTaskbarManager.TaskbarWindowHandle);
            }
        }
        #endregion

        #region Job Files

        /// <summary>
        /// The cache folder comes from the wizard host's preferences; GetFiles throws when that
        /// folder does not exist.
        /// </summary>
        private void LimiteCacheFile()
        {
            string cachePath = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
            FileInfo[] cacheFiles = new DirectoryInfo(cachePath).GetFiles("*.txt");

            // Groups the cache files by their last write time, oldest first
            SortedList<long, List<string>> filesByTime = new SortedList<long, List<string>>();
            // Files with identical write ticks share one list, because SortedList keys must be
            // unique.
            foreach (FileInfo cacheFile in cacheFiles)
            {
                long writeTime = cacheFile.LastWriteTime.Ticks;
                List<string> sameTimeFiles;
                if (!filesByTime.TryGetValue(writeTime, out sameTimeFiles))
                {
                    sameTimeFiles = new List<string>();
                    filesByTime.Add(writeTime, sameTimeFiles);
                }
                sameTimeFiles.Add(cacheFile.FullName);
            }

            // Deletes from the oldest group forward until at most nLimiteCacheFileNum remain, and
            // a delete that fails is swallowed but still counted. For example, with 18 files whose
            // two oldest share a time, that group loses both, the next group loses one, and 15
            // remain.
            int remainingCount = cacheFiles.Length;
            while (remainingCount > nLimiteCacheFileNum)
            {
                List<string> oldestFiles = filesByTime.Values[0];
                while (remainingCount > nLimiteCacheFileNum && oldestFiles.Count > 0)
                {
                    try
                    {
                        File.Delete(oldestFiles[0]);
                    }
                    catch (Exception)
                    {
                    }
                    oldestFiles.RemoveAt(0);
                    remainingCount--;
                }
                // The group is dropped even when only part of it was deleted; the outer loop then
                // ends because the limit has been reached.
                filesByTime.RemoveAt(0);
            }
        }

        /// <summary>
        /// Works out which wizard opens a job file: only .nji files are read, and any load or
        /// property failure yields WizardTypeNone.
        /// </summary>
        private WizardType UpdateWizardForJob(string filePath)
        {
            WizardType wizardType = WizardType.WizardTypeNone;
            try
            {
                string extension = Path.GetExtension(filePath);
                IJobData jobData = new JobData();
                if (jobData != null && string.Compare(extension, ".nji", true) == 0)
                {
                    jobData.Load(READ_DATA_TYPES.RD_DEFAULT, filePath, false, true);
                    NBBackupType backupType = (NBBackupType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                    // File backups of all three kinds open the file wizard, and an update backup
                    // opens AutoBackup only when its job type is eJobAutoBackup, otherwise the
                    // file wizard. Unknown types give WizardTypeNone.
                    switch (backupType)
                    {
                        case NBBackupType.eFileNormalBackup:
                        case NBBackupType.eFileIncrementalBackup:
                        case NBBackupType.eFileDifferentialBackup:
                            wizardType = WizardType.Backup_File;
                            break;
                        case NBBackupType.eDriveNormalBackup:
                            wizardType = WizardType.Backup_Drive;
                            break;
                        case NBBackupType.eFileSync:
                            wizardType = WizardType.Sync_CreateNew;
                            break;
                        case NBBackupType.eFileSmartBackup:
                            wizardType = WizardType.AutoBackup;
                            break;
                        case NBBackupType.eFileUpdateBackup:
                            JobType jobType = (JobType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE);
                            wizardType = (jobType == JobType.eJobAutoBackup) ? WizardType.AutoBackup : WizardType.Backup_File;
                            break;
                        default:
                            wizardType = WizardType.WizardTypeNone;
                            break;
                    }

                    UtilityFunctions.DisposeCOMObject(jobData);
                    jobData = null;
                }
            }
            catch (COMException)
            {
                wizardType = WizardType.WizardTypeNone;
            }
            catch (Exception)
            {
                wizardType = WizardType.WizardTypeNone;
            }

            // An AutoBackup result is kept only for a job whose namesake .nji in the preferences
            // job folder is a scheduled task with a local or online autobackup name, and only
            // after the user answers Yes to the already-configured question. AutoBackupType is set
            // from the name whatever the answer; every other case returns WizardTypeNone.
            if (wizardType == WizardType.AutoBackup && this.wizardHost != null
                && this.wizardHost.TaskScheduler != null && this.wizardHost.Preferences != null)
            {
                wizardType = WizardType.WizardTypeNone;
                string filesPath = this.wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string jobName = Path.GetFileNameWithoutExtension(filePath);
                // The job is looked up by its name in the preferences job folder, not at the path
                // that was passed in.
                string jobFile = Path.Combine(filesPath, jobName + ".nji");

                if (File.Exists(jobFile) && this.wizardHost.TaskScheduler.IsTaskExist(jobFile))
                {
                    if (jobName.Contains(VersionControl.LocalAutobackupTaskName) || jobName.Contains(VersionControl.OnlineAutobackupTaskName))
                    {
                        string title = App.AppTitle;
                        string desc = UtilityFunctions.LoadString("IDS_AUTOBACKUP_ALREADY_CONFIG");
                        if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(desc)
                            && CustomMessageBox.Show(desc, title, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            wizardType = WizardType.AutoBackup;
                        }

                        if (jobName.Contains(VersionControl.LocalAutobackupTaskName))
                        {
                            this.wizardHost.AutoBackupType = AutoBackupType.LocalBackup;
                        }

                        if (jobName.Contains(VersionControl.OnlineAutobackupTaskName))
                        {
                            this.wizardHost.AutoBackupType = AutoBackupType.OnlineBackup;
                        }
                    }
                }
            }

            return wizardType;
        }

        #endregion

        /// <summary>
        /// Runs its checks in order, each able to stop the start: a loaded owned window, the empty
        /// request, an About request, licensing, online autobackup, stop requests, live backup and
        /// the save-state check. Only when all pass does it reset the host, the panels and the step
        /// list and return true.
        /// </summary>
        private bool PreStartWizard(WizardType type, TaskStatus status, WizardOptions wizardOptions)
        {
            // Any loaded window owned by this one blocks every wizard start.
            foreach (Window win in this.OwnedWindows)
            {
                if (win != null && win.IsLoaded == true)
                {
                    return false;
                }
            }



            if (type == WizardType.WizardTypeNone && status == TaskStatus.None)
            {
                // Initialization call, there is nothing to start.
                return false;
            }


            // About requests arrive as WizardTypeNone with TaskAbout: shown now once the window is
            // shown, otherwise flagged for timeClock after Loaded.
            if (type == WizardType.WizardTypeNone && status == TaskStatus.TaskAbout)
            {
                if (this._isShown)
                {
                    mainHeaderViewModel.DisplayAboutBox();
                }
                else
                {
                    this._isShowAboutBox = true;
                }
                return false;
            }

            if (!IsWizardAllowed(type))
            {
                return false;
            }



            // If the user has no access to Autobackup to Online storage, e.g. the user is not logged in or does have not enough subscribed storage
            if (type == WizardType.AutoBackup && status != TaskStatus.None && wizardHost.AutoBackupType == AutoBackupType.OnlineBackup)
            {
                // For online autobackup with a status, a false answer to the advertisement query
                // refuses without a message, and a restriction refuses after the CONSUME query.
                if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                    return false;

                // Show the advertising, otherwise nothing will happen if the user clicks "Autobackup"
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                    return false;
                }


            }

            // Stop requests turn an autobackup off instead of opening a wizard: the home page is
            // shown after confirmation in the task dialog and a successful turn-off. Local and
            // online stops return false either way.
            if (status == TaskStatus.TaskStop)
            {
                if (type == WizardType.AutoBackup)
                {
                    if (wizardHost.AutoBackupType == AutoBackupType.LocalBackup)
                    {
                        if (IsTurnOffSmartBackup())
                        {
                            NavigateToHome();
                        }
                        return false;


                    }
                    else if (wizardHost.AutoBackupType == AutoBackupType.OnlineBackup)
                    {
                        if (IsTurnOffOnlineBackup())
                        {
                            NavigateToHome();
                        }

                        return false;
                    }
                }
                else if (type == WizardType.WizardTypeNone)
                {
                    // A stop with no wizard type while the local autobackup wizard is open just
                    // leaves it for the home page.
                    if (wizardHost.WizardType == WizardType.AutoBackup && wizardHost.AutoBackupType == AutoBackupType.LocalBackup)
                    {
                        NavigateToHome();
                        return false;
                    }

                }
            }


            // Live backup has no wizard: the home page is shown and TurnOnLiveBackup is queued at
            // Loaded priority, after the pending navigation and layout work.
            if (type == WizardType.StartLiveBackup)
            {
                NavigateToHome();

                if (this.pageMain != null && this.pageMain.PageWelcome != null)
                {
                    this.Dispatcher.BeginInvoke((MethodInvoker)this.pageMain.PageWelcome.TurnOnLiveBackup, DispatcherPriority.Loaded);
                }

                return false;
            }


            // Overwrites any IsStartNew the caller set. IsSwitch returns false only when the
            // switch was cancelled or no main window was found, and the two checks below then
            // refuse whether or not the type matches.
            wizardOptions.IsStartNew = IsSwitch(true);
            if (wizardOptions.IsStartNew == false && this.wizardHost.WizardType != type)
            {
                return false;
            }

            if (wizardOptions.IsStartNew == false && this.wizardHost.WizardType == type)
            {
                return false;
            }

            // The wait cursor covers the host reset and is cleared near the end.
            Mouse.OverrideCursor = Cursors.Wait;

            //clears the source for the current wizard, otherwise the type switch will not work
            this.listBoxWizardSteps.DataContext = null;
            this.listBoxWizardSteps.ItemsSource = null;

            this.stackPanelWizardButtons.Visibility = Visibility.Visible;
            this.stackPanelWizardButtons2.Visibility = Visibility.Visible;

            // The host's info bar becomes the child of borderInfoBar, replacing whatever was
            // there.
            this.borderInfoBar.Child = wizardHost.UserControlInfoBar;

            this.framePages.Navigate(this.wizardHost);

            // Type and options are set after the frame navigation was requested; the info panel
            // and bar copy the type right after.
            this.wizardHost.WizardType = type;
            this.wizardHost.Options = wizardOptions;

            // The modified flag is reset on a new start, so the next IsSwitch does not ask about a
            // wizard the user has not changed.
            if(wizardOptions.IsStartNew)
            {
                this.wizardHost.IsWizardModified = false;
            }
            ClearInfoPanel();
            wizardHost.UserControlInfoPanel.WizardType = wizardHost.WizardType;
            wizardHost.UserControlInfoPanel.Info.TargetPaths.Clear();
            wizardHost.UserControlInfoPanel.Info.ExtraInfo.Clear();
            wizardHost.UserControlInfoPanel.Info.Drives.Clear();
            wizardHost.UserControlInfoBar.WizardType = wizardHost.WizardType;

            //rebinds the data source
            this.listBoxWizardSteps.DataContext = this.wizardHost.Pages;
            this.listBoxWizardSteps.ItemsSource = this.wizardHost.Pages;


            // These three types set InfoHeight to 0, which also sets BInfomationVisible to false.
            if (type == WizardType.VerifyBackup || type == WizardType.Create_BootableDisc || type == WizardType.CreateStandaloneSyncClient)
            {
                this.InfoHeight = 0;
            }

            SetAutomationNameOfInfoPanel(wizardHost.WizardType);

            Mouse.OverrideCursor = null;

            this.WizardHost.UserControlInfoBar.Visibility = Visibility.Visible;

            return true;
        }

        /// <summary>
        /// Builds the info panel's screen-reader name from the sections now visible, in the order
        /// they appear on screen. Each wizard type has its own layout, and types not listed leave
        /// the existing name unchanged.
        /// </summary>
        public void SetAutomationNameOfInfoPanel(WizardType wizardType)
        {
            // File backup and autobackup: the nothing-selected text, then sources as file count,
            // folder count and total size in the highest unit, then each target path.
            if (wizardType == WizardType.Backup_File || wizardType == WizardType.AutoBackup)
            {
                StringBuilder note = new StringBuilder();


                if (this.wizardHost.UserControlInfoPanel.Info.IsNothingSelectedVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.NothingIsSelected);
                }

                if (this.wizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible == Visibility.Visible)
                {
                    note.Append(UtilityFunctions.LoadString("IDS_SOURCES"));
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Files);
                    note.Append(UtilityFunctions.LoadString("IDS_FILES"));
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Folders);
                    note.Append(UtilityFunctions.LoadString("IDS_SELECTED_FOLDERS"));
                    note.Append(UtilityFunctions.GetStringForSizeInHighestUnit(this.wizardHost.UserControlInfoPanel.Info.Size));
                    note.Append(UtilityFunctions.LoadString("IDS_TARGETS"));
                    foreach (string path in this.wizardHost.UserControlInfoPanel.Info.TargetPaths)
                    {
                        note.Append(path);
                    }
                }

                AutomationProperties.SetName(this.wizardHost.UserControlInfoPanel, note.ToString());
            }
            else if (wizardType == WizardType.Backup_Drive)
            {
                // Drive backup: one entry per partition with letter, total size, used space and
                // file system, then target paths separated by spaces.
                StringBuilder note = new StringBuilder();


                if (this.wizardHost.UserControlInfoPanel.Info.IsNothingSelectedVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.NothingIsSelected);
                }

                if (this.wizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible == Visibility.Visible)
                {
                    note.Append(UtilityFunctions.LoadString("IDS_SOURCES"));
                    foreach (PartitionData partitionData in this.wizardHost.UserControlInfoPanel.Info.Drives)
                    {
                        note.Append(UtilityFunctions.LoadString("IDS_PARTITION"));
                        note.Append(" ");
                        note.Append(partitionData.Letter);
                        note.Append(UtilityFunctions.LoadString("IDS_PARTITION_SIZE"));
                        note.Append(" ");
                        note.Append(partitionData.TotalSizeInHighestUnit);
                        note.Append(UtilityFunctions.LoadString("IDS_USED_SPACE"));
                        note.Append(" ");
                        note.Append(partitionData.UsedSpaceInHighestUnit);
                        note.Append(UtilityFunctions.LoadString("IDS_FILE_SYSTEM"));
                        note.Append(" ");
                        note.Append(partitionData.FileSystem);
                    }
                }
                if (this.wizardHost.UserControlInfoPanel.Info.IsBackupTargetVisible == Visibility.Visible)
                {
                    note.Append(UtilityFunctions.LoadString("IDS_TARGETS"));
                    foreach (string path in this.wizardHost.UserControlInfoPanel.Info.TargetPaths)
                    {
                        note.Append(path);
                        note.Append(" ");
                    }
                }


                AutomationProperties.SetName(this.wizardHost.UserControlInfoPanel, note.ToString());
            }
            else if (wizardType == WizardType.Restore_File)
            {
                // File restore: the selected backup's name, location, size and split setting.
                StringBuilder note = new StringBuilder();


                if (this.wizardHost.UserControlInfoPanel.Info.IsNothingSelectedVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.NothingIsSelected);
                }

                if (this.wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.BackUpName);
                    note.Append(" ");
                    note.Append(UtilityFunctions.LoadString("IDS_IS_SELECTED"));
                    note.Append(UtilityFunctions.LoadString("IDS_LOCATION"));
                    note.Append(" ");
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Location);
                    note.Append(UtilityFunctions.LoadString("IDS_SIZE"));
                    note.Append(" ");
                    note.Append(UtilityFunctions.GetStringForSizeInHighestUnit(this.wizardHost.UserControlInfoPanel.Info.Size));
                    note.Append(UtilityFunctions.LoadString("IDS_SPLIT"));
                    note.Append(" ");
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Split);
                }

                AutomationProperties.SetName(this.wizardHost.UserControlInfoPanel, note.ToString());
            }
            else if (wizardType == WizardType.Restore_Drive)
            {
                // Drive restore adds the partitions held in the backup and the restore target path
                // to the file restore layout.
                StringBuilder note = new StringBuilder();


                if (this.wizardHost.UserControlInfoPanel.Info.IsNothingSelectedVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.NothingIsSelected);
                }

                if (this.wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.BackUpName);
                    note.Append(" ");
                    note.Append(UtilityFunctions.LoadString("IDS_IS_SELECTED_TO_RESTORE"));
                    note.Append(UtilityFunctions.LoadString("IDS_LOCATION"));
                    note.Append(" ");
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Location);
                    note.Append(UtilityFunctions.LoadString("IDS_SIZE"));
                    note.Append(" ");
                    note.Append(UtilityFunctions.GetStringForSizeInHighestUnit(this.wizardHost.UserControlInfoPanel.Info.Size));
                    note.Append(UtilityFunctions.LoadString("IDS_SPLIT"));
                    note.Append(" ");
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Split);

                    if (this.wizardHost.UserControlInfoPanel.Info.Drives.Count != 0)
                    {
                        note.Append(UtilityFunctions.LoadString("IDS_SOURCES"));
                        foreach (PartitionData partitionData in this.wizardHost.UserControlInfoPanel.Info.Drives)
                        {
                            note.Append(UtilityFunctions.LoadString("IDS_PARTITION"));
                            note.Append(" ");
                            note.Append(partitionData.Letter);
                            note.Append(UtilityFunctions.LoadString("IDS_PARTITION_SIZE"));
                            note.Append(" ");
                            note.Append(partitionData.TotalSizeInHighestUnit);
                            note.Append(UtilityFunctions.LoadString("IDS_USED_SPACE"));
                            note.Append(" ");
                            note.Append(partitionData.UsedSpaceInHighestUnit);
                            note.Append(UtilityFunctions.LoadString("IDS_FILE_SYSTEM"));
                            note.Append(" ");
                            note.Append(partitionData.FileSystem);
                        }
                    }
                }

                if (this.wizardHost.UserControlInfoPanel.Info.IsRestoreTargetVisible == Visibility.Visible)
                {
                    note.Append(UtilityFunctions.LoadString("IDS_TARGETS"));
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.RestoreTargetPath);
                }
                AutomationProperties.SetName(this.wizardHost.UserControlInfoPanel, note.ToString());
            }
            else if (wizardType == WizardType.Sync_CreateNew)
            {
                // Sync: file and folder counts and total size, followed by the ExtraInfo strings.
                StringBuilder note = new StringBuilder();


                if (this.wizardHost.UserControlInfoPanel.Info.IsNothingSelectedVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.NothingIsSelected);
                }

                if (this.wizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible == Visibility.Visible)
                {
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Files);
                    note.Append(" ");
                    note.Append(UtilityFunctions.LoadString("IDS_FILES"));
                    note.Append(this.wizardHost.UserControlInfoPanel.Info.Folders);
                    note.Append(" ");
                    note.Append(UtilityFunctions.LoadString("IDS_SELECTED_FOLDERS"));
                    note.Append(UtilityFunctions.GetStringForSizeInHighestUnit(this.wizardHost.UserControlInfoPanel.Info.Size));
                    foreach (string path in this.wizardHost.UserControlInfoPanel.Info.ExtraInfo)
                    {
                        note.Append(path);
                    }
                }
                AutomationProperties.SetName(this.wizardHost.UserControlInfoPanel, note.ToString());
            }
        }


        #region Internal Methods

        /// <summary>
        /// Asks in a task dialog whether to turn off the local autobackup. Returns true only when
        /// the dialog returned true and TurnOffAutoBackup succeeded; a null or false answer skips
        /// the turn-off entirely because &amp;&amp; stops early.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification="User control is not affected by this" )]
        private bool IsTurnOffSmartBackup()
        {

            string cmdContent = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TURN_OFF_SMART_BACKUP);

            string cmdInstruction = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TURN_OFF_DESCRIPTION);
            string btnOk = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_YES_TURN_IT_OFF);
            string btnCancel = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_NO_TURN_IT_OFF);

            bool? napiRes = UtilityFunctions.ShowTaskDialog(cmdContent, cmdInstruction, btnOk, btnCancel,string.Empty);

            return (napiRes != null && (bool)napiRes && UtilityFunctions.TurnOffAutoBackup(wizardHost.TaskScheduler, AutoBackupType.LocalBackup));
        }

        /// <summary>
        /// Online counterpart with its own texts and the same rule: confirmation first, then the
        /// turn-off, and true only when both succeed.
        /// </summary>
        private bool IsTurnOffOnlineBackup()
        {
            string cmdContent = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TURN_OFF_ONLINE_BACKUP);

            string cmdInstruction = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TURN_OFF_ONLINE_BACKUP_CAUTION);
            string btnOk = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_YES_TURN_OFF_ONLINE_BACKUP);
            string btnCancel = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_CANCEL_TURN_OFF_ONLINE_BACKUP);

            bool? napiRes = UtilityFunctions.ShowTaskDialog(cmdContent, cmdInstruction, btnOk, btnCancel,string.Empty);

            return (napiRes != null && (bool)napiRes && UtilityFunctions.TurnOffAutoBackup(wizardHost.TaskScheduler, AutoBackupType.OnlineBackup));
        }

        /// <summary>
        /// Resets both the info panel and the info bar to an empty selection with every section
        /// hidden, so a new wizard or the home page shows no leftover counts or paths.
        /// </summary>
        private void ClearInfoPanel()
        {
            wizardHost.UserControlInfoPanel.Info.BackUpName = string.Empty;
            wizardHost.UserControlInfoPanel.Info.Drives.Clear();
            wizardHost.UserControlInfoPanel.Info.ExtraInfo.Clear();
            wizardHost.UserControlInfoPanel.Info.Files = 0;
            wizardHost.UserControlInfoPanel.Info.Folders = 0;
            wizardHost.UserControlInfoPanel.Info.Location = string.Empty;
            wizardHost.UserControlInfoPanel.Info.Size = 0;
            wizardHost.UserControlInfoPanel.Info.Split = string.Empty;
            wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos.Clear();
            wizardHost.UserControlInfoPanel.Info.TargetPaths.Clear();
            wizardHost.UserControlInfoPanel.Info.TemplateType = WizardType.WizardTypeNone;

            wizardHost.UserControlInfoBar.Info.Drives.Clear();
            wizardHost.UserControlInfoBar.Info.Files = 0;
            wizardHost.UserControlInfoBar.Info.Folders = 0;
            wizardHost.UserControlInfoBar.Info.Size = 0;
            wizardHost.UserControlInfoBar.Info.TargetPaths.Clear();
            wizardHost.UserControlInfoBar.Info.RestoreTargetPath = string.Empty;
            wizardHost.UserControlInfoBar.Info.LeftSyncPath = string.Empty;
            wizardHost.UserControlInfoBar.Info.RightSyncPath = string.Empty;

            wizardHost.UserControlInfoPanel.Info.TemplateType = WizardType.WizardTypeNone;

            this.HideBackupInfo();
            this.HideRestoreInfo();
            this.HideSyncInfo();
        }

        /// <summary>
        /// Hides backup source and target on both the panel and the bar; NavigatePage shows the
        /// source part again after a move in every wizard but AutoBackup.
        /// </summary>
        public void HideBackupInfo()
        {
            wizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoPanel.Info.IsBackupTargetVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoBar.Info.IsBackupSourceVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoBar.Info.IsBackupTargetVisible = Visibility.Collapsed;
        }

        public void HideRestoreInfo()
        {
            wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoPanel.Info.IsRestoreTargetVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoBar.Info.IsRestoreSourceVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoBar.Info.IsRestoreTargetVisible = Visibility.Collapsed;
        }

        public void HideSyncInfo()
        {
            // The sync paths are set only on the info bar, so only the bar is changed here.
            wizardHost.UserControlInfoBar.Info.IsLeftSyncPathVisible = Visibility.Collapsed;
            wizardHost.UserControlInfoBar.Info.IsRightSyncPathVisible = Visibility.Collapsed;
        }

        private void ShowCollectProgress()
        {
            // Shown while a content count runs; hidden by StopCollectContents or when the engine
            // reports the count finished.
            wizardHost.UserControlInfoPanel.Info.IsCollectProgressVisible = Visibility.Visible;
        }

        private void HideCollectProgress()
        {
            wizardHost.UserControlInfoPanel.Info.IsCollectProgressVisible = Visibility.Collapsed;
        }

        /// <summary>  
        ///  Saves or discards the state of the current wizard, asking the preferences if needed. 
        /// </summary>
        /// <param name="isConfirmFromUser">true: use the save state preference;
        ///                     false: save the state without asking</param>
        /// <returns>null if the switch is cancelled; otherwise whether the state was saved.</returns>
        private static bool? IsSaveState(bool isConfirmFromUser)
        {
            // Without confirmation the state is saved (true). With it, the preferences decide:
            // when the show-dialog preference is on or unset, no dialog is shown here and the
            // state is discarded (false); otherwise the stored save-state preference is used, and
            // a null there cancels the switch.
            bool? state = !isConfirmFromUser;
            if (isConfirmFromUser)
            {
                bool? isShow = (bool?)App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_SAVESTATE_TASK_DIALOG);
                if (isShow == true || isShow == null)
                {
                    state = false;
                }
                else
                {
                   state = (bool?)App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SAVESTATE);
                }
            }

            // Static method, so the window is found as the application's main window; without one
            // the state is returned with nothing saved or deleted.
            WindowMain winMain = ((App)EllemexApplication.Current).MainWindow as WindowMain;
            if (winMain == null)
            {
                return state;
            }

            // If the caller will navigate to another wizard page the content collectting should be stopped.
            if (state != null && winMain.WizardHost.WizardType == NBEngineLib.WizardType.Backup_File)
            {
                // The file backup wizard is being left in either case, so its running content
                // count is stopped first.
                winMain.StopCollectContents();
            }

            

            if (state != null)
            {
                // Each wizard type has one template name; any type other than file backup or sync
                // maps to the drive backup template.
                string templateFile;
                if (winMain.WizardHost.WizardType == WizardType.Backup_File)
                {
                    templateFile = "FileBackupTemplateFile.nji";
                }
                else if (winMain.WizardHost.WizardType == WizardType.Sync_CreateNew)
                {
                    templateFile = "SyncTemplateFile.nji";
                }
                else
                {
                    templateFile = "DriveBackupTemplateFile.nji";
                }
                string path = App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string fileSrc = Path.Combine(path, templateFile);

                // Saving: every visited page writes its data back first, then the job data is
                // saved as the template for the three template wizard types.
                if ((bool)state)
                {
                    foreach (IWizardPage page in winMain.WizardHost.Pages.Values)
                    {
                        if (page.IsVisited)
                        {
                            page.SaveData(false);
                        }
                    }

                    if (winMain.WizardHost.WizardType == WizardType.Backup_File ||
                        winMain.WizardHost.WizardType == WizardType.Backup_Drive ||
                        winMain.WizardHost.WizardType == WizardType.Sync_CreateNew)
                    {
                        winMain.WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, fileSrc);
                    }

                }
                else
                {
                    //Deletes the current template

                    if (System.IO.File.Exists(fileSrc))
                    {
                        System.IO.File.Delete(fileSrc);
                    }

                    // Discarding also removes numbered copies base0, base1 and so on, stopping at
                    // the first missing number: with SyncTemplateFile0.nji and
                    // SyncTemplateFile2.nji present, the first is deleted and
                    // SyncTemplateFile2.nji stays.
                    int i = 0;
                    string extendedName = Path.GetExtension(fileSrc);
                    string baseName = Path.GetFileNameWithoutExtension(fileSrc);
                    string newFiltFileName = baseName + i.ToString() + extendedName;
                    newFiltFileName = Path.Combine(path, newFiltFileName);
                    while (System.IO.File.Exists(newFiltFileName))
                    {
                        //Deletes all other backed up templates


                        System.IO.File.Delete(newFiltFileName);

                        i++;
                        newFiltFileName = baseName + i.ToString() + extendedName;
                        newFiltFileName = Path.Combine(path, newFiltFileName);
                    }
                }
            }

            // Any decision, save or discard, clears the modified flag, so later checks let the
            // user leave without asking again.
            if (state != null)
            {
                winMain.WizardHost.IsWizardModified = false;        
            }            
            
            return state;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void NavigateNextPage()
        {
            // Each call builds a new follow-up page wired to the wizard host, the home navigation
            // and this window; its step description becomes the title.
            IWizardPage page = new PageDoNext()
            {
                WizardHost = wizardHost,
                NavigateToHomePage = NavigateToHome,
                MainWindow = this,
            };

            if (page == null)
            {
                this.textBlockBrightTitle.Text = this.textBlockTitle.Text = UtilityFunctions.LoadString("IDS_HOME");
                return;
            }            

            this.framePages.Navigate(page);
            this.textBlockBrightTitle.Text = this.textBlockTitle.Text = page.StepDescription;
            
        }

        /// <summary>
        /// Decides whether the current wizard may be left. Only a modified file backup, drive
        /// backup or sync wizard with data goes to IsSaveState, and a null answer there returns
        /// false. Any other wizard, or an unmodified one, may be left at once; no main window also
        /// returns false.
        /// </summary>
        private static bool IsSwitch(bool isConfirmFromUser)
        {
            WindowMain winMain = ((App)EllemexApplication.Current).MainWindow as WindowMain;
            if (winMain == null)
            {
                return false;
            }

            if (winMain.WizardHost.Data != null && winMain.WizardHost.IsWizardModified)
            {

                if (winMain.WizardHost.WizardType == WizardType.Backup_File ||
                    winMain.WizardHost.WizardType == WizardType.Backup_Drive ||
                    winMain.WizardHost.WizardType == WizardType.Sync_CreateNew)
                {
                    bool? state = IsSaveState(isConfirmFromUser);
                    if (state == null)
                    {
                        return false;
                    }

                }
            }
            return true;
        }
        /// <summary>
        /// The window handle exists from SourceInitialized on, so the message hook is added here
        /// rather than in the constructor.
        /// </summary>
        private void windowMain_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
        }

        /// <summary>
        /// Message hook running on the window's thread; handled is never set, so WPF's own
        /// processing still runs for every message afterwards.
        /// </summary>
        private IntPtr WindowProc(
            IntPtr hwnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            switch (msg)
            {
                // For the message that carries a MINMAXINFO at lParam, the maximized position and
                // size are fitted to the work area of the nearest monitor. For example, a 1920 by
                // 1080 monitor with a 40-pixel bar at the bottom gives position 0,0 and size 1920
                // by 1040. The structure is copied out, changed and written back.
                case 0x0024:
                    User32API.MINMAXINFO mmi = (User32API.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(User32API.MINMAXINFO));
                    int MONITOR_DEFAULTTONEAREST = 0x00000002;
                    // MONITOR_DEFAULTTONEAREST picks the monitor closest to the window when the
                    // window lies on none; a zero handle writes the structure back unchanged.
                    IntPtr monitor = User32API.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                    if (monitor != IntPtr.Zero)
                    {
                        User32API.MONITORINFO monitorInfo = new User32API.MONITORINFO();
                        User32API.GetMonitorInfo(monitor, monitorInfo);
                        User32API.RECT rcWorkArea = monitorInfo.rcWork;
                        User32API.RECT rcMonitorArea = monitorInfo.rcMonitor;
                        mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                        mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                        mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                        mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
                    }
                    Marshal.StructureToPtr(mmi, lParam, true);
                    break;

                case 0x0011: // WM_QUERYENDSESSION
                case 0x0016: // WM_ENDSESSION
                    // IsSwitch(false) leads to IsSaveState(false), which saves the visited pages
                    // and the template without any prompt.
                    if ((int)lParam == 0x00000001)
                    {
                        IsSwitch(false); // The session ends, keep the wizard state without asking the user.
                    }
                    break;

                case 0x0219: // WM_DEVICECHANGE
                    // Two wParam values raise the static DeviceChanged handlers; other
                    // device-change notifications are ignored.
                    if (wParam.ToInt32() == 0x8000 || wParam.ToInt32() == 0x8004)
                    {
                        if (_deviceChanged != null)
                        {
                            _deviceChanged();
                        }
                    }
                    break;
                case 0x0084:
                    return new IntPtr(0);
            }

            return IntPtr.Zero;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs the save-state check; when it passes, Close raises windowMain_Closing, whose
            // second check passes at once because IsSaveState has already cleared
            // IsWizardModified.
            if (!IsSwitch(true))
            {
                e.Handled = true;
                return;
            }
            Close();
        }
        #endregion

        #region HomePage Control

        private void ShowJobOverview()
        {
            // The header text comes from the string resources, so it follows the UI language.
            this.expanderOverview.Header = UtilityFunctions.LoadString("IDS_JOB_OVERVIEW_SIDEPANEL");
        }

        private void SetMaxHeight()
        {
            // BottomLeft.X is the left edge of the work area. When it is 0, MaxHeight becomes the
            // virtual screen height less one pixel, 1079 on a 1080-pixel screen; otherwise
            // MaxHeight keeps its XAML value.
            double bottomLeft = System.Windows.SystemParameters.WorkArea.BottomLeft.X;
            if (bottomLeft == 0)
            {
                this.MaxHeight = System.Windows.SystemParameters.VirtualScreenHeight - 1;
            }
        }

        #endregion

        /// <summary>
        /// Decides whether a wizard type may start. Backup_Drive first needs the backup driver
        /// present or installed. The type then maps to at most one license feature, and a
        /// restricted feature refuses after the CONSUME query. AutoBackup is checked on the online
        /// autobackup feature whatever its AutoBackupType, and types with no mapping, such as
        /// Cloning, pass.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "No value to be taken from the breakdown of this method")]
        private bool IsWizardAllowed(WizardType wizardType)
        {
            if (wizardType == WizardType.Backup_Drive &&
                !UtilityFunctions.CheckAndInstallBackupDriver())
            {
                return false;
            }

            bool result = true;

            NB_LICENSE_LIMITATION_TYPE nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL;
            // Restore_FileAndDrive uses the drive restore feature and StartLiveBackup the drive
            // backup module, while CreateStandaloneSyncClient shares the syncing module with
            // Sync_CreateNew.
            switch (wizardType)
            {
                case WizardType.Backup_Drive:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup;
                    break;

                case WizardType.Backup_File:
                case WizardType.Backup_Categories:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup;
                    break;

                case WizardType.Sync_CreateNew:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing;
                    break;

                case WizardType.Restore_Drive:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_Restore;
                    break;

                case WizardType.Restore_File:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_FileBackup_Restore;
                    break;

                case WizardType.VerifyBackup:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Verify;
                    break;

                case WizardType.Backup_System:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_SystemBackup;
                    break;

                case WizardType.Restore_System:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_SystemRestore;
                    break;

                case WizardType.Create_BootableDisc:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia;
                    break;

                case WizardType.CreateStandaloneSyncClient:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing;
                    break;

                case WizardType.Restore_FileAndDrive:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_Restore;
                    break;
                case WizardType.StartLiveBackup:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup;
                    break;

                default:
                    nbltFeature = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL;
                    break;
            }

            // If there's an NBLT to check
            if (nbltFeature != NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL)
            {
                bool isRestricted = App.NBEngine.IsFeatureAllowed(nbltFeature, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);

                if (isRestricted == true)
                {
                    // The NBLT is restricted. We can't continue.
                    result = false;

                    // The wizard must not run, but the engine is asked to show the advertising (treated as consumption)
                    App.NBEngine.IsFeatureAllowed(nbltFeature, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                }
            }

            // If the user has no access to Autobackup to Online storage, e.g. the user is not logged in or does have not enough subscribed storage
            if (wizardType == WizardType.AutoBackup)
            {
                // A false advertisement answer refuses without a message, a restriction refuses
                // after the CONSUME query, and otherwise the result is set back to true.
                if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    result = false;
                }
                else if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    result = false;
                    // Show the advertising, otherwise nothing will happen if the user clicks "Autobackup"
                    App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                }
                else
                {
                    // In the end, this means, that autobackup is allowed.
                    result = true;
                }
            }

            return result;
        }

        #region Command Line and Instances

        /// <summary>
        /// Callable from any thread: the request is queued on the dispatcher and this method
        /// returns at once.
        /// </summary>
        public void ExecuteCommandNextInstance(string args1, string args2)
        {
            this.Dispatcher.BeginInvoke(new ExecuteCommandDelegate(ExecuteCommand), new object[] { args1, args2 });
        }

        private void ExecuteCommand(string args1, string args2)
        {
            // Requests are dropped while the hidden panel is shown, before the window is
            // activated.
            if (this.IsHiddenPanelVisibility == Visibility.Visible)
            {
                return;
            }

            this.Activate();

            CommandLineInformation commandLine = new CommandLineInformation();
            commandLine.eAppWizardType = WizardType.WizardTypeNone;
            // A missing second argument makes a one-element array, so the parser sees only what
            // was sent.
            string[] args = (args2 == null) ? new string[] { args1 } : new string[] { args1, args2 };
            commandLine.ParseCommandParam(args);

            // An autobackup request only sets the host's AutoBackupType here. A job file request
            // maps the file to a wizard; an unreadable or unknown job becomes WizardTypeNone with
            // status None, which PreStartWizard treats as nothing to start.
            if (commandLine.eAppWizardType == WizardType.AutoBackup)
            {
                this.wizardHost.AutoBackupType = commandLine.eAutoBackupType;
            }
            else if (commandLine.eTaskStatus == TaskStatus.TaskJob && !string.IsNullOrEmpty(commandLine.BackupFilePath))
            {
                commandLine.eAppWizardType = UpdateWizardForJob(commandLine.BackupFilePath);
                if (commandLine.eAppWizardType == WizardType.WizardTypeNone)
                {
                    commandLine.eTaskStatus = TaskStatus.None;
                }
            }

            // lock(this) serializes this block with any other code that locks on the window.
            lock (this)
            {
                // The request's file path is not passed on: BackupFiles starts the wizard with no
                // status and no file.
                if (commandLine.eAppWizardType == WizardType.Backup_File)
                {
                    // The file backup wizard is started shortly after by the navigation timer
                    this.navigateToBackUpFileTimer.Interval = TimeSpan.FromMilliseconds(500);
                    this.isNavigateToBackUpFile = true;
                }
                else if (commandLine.eAppWizardType == WizardType.Manage_Backup)
                {
                    NavigateToJob();
                }
                else if (commandLine.eAppWizardType == WizardType.Backup_SmartPhone)
                {
                    DataManager.DataManagerInstance.MainCommandsManager.SmartPhoneBackupCommand.Execute(null);
                }
                else if (commandLine.eTaskStatus == TaskStatus.TaskConfigure && commandLine.eAutoBackupType == AutoBackupType.LocalBackup)
                {
                    // The local autobackup configuration opens only when its job file exists and
                    // the scheduler has it as an enabled task. isTaskEnabled ends up holding
                    // IsTaskEnable's return value, because the assignment runs after the out
                    // argument is written.
                    string filesPath = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                    string jobFile = filesPath + VersionControl.LocalAutobackupJobFileName;
                    bool isTaskEnabled = false;
                    isTaskEnabled = File.Exists(jobFile)
                        && this.WizardHost.TaskScheduler.IsTaskExist(jobFile)
                        && this.WizardHost.TaskScheduler.IsTaskEnable(jobFile, out isTaskEnabled);
                    if (isTaskEnabled)
                    {
                        StartWizard(commandLine.eAppWizardType, commandLine.eTaskStatus, commandLine.BackupFilePath);
                    }
                }
                else
                {
                    StartWizard(commandLine.eAppWizardType, commandLine.eTaskStatus, commandLine.BackupFilePath);
                }
            }

            // After any request, a file named SyncKnowledge.nbi, in any letter case, also shows
            // the sync restore selection error.
            string fileName = Path.GetFileName(commandLine.BackupFilePath);
            if (!string.IsNullOrEmpty(fileName) && string.Compare(fileName, "SyncKnowledge.nbi", true) == 0)
            {
                string desc = UtilityFunctions.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                string title = App.AppTitle;
                PopupMessageBox(title, desc);
            }
        }

        /// <summary>
        /// The engine sends the selected paths as an array, and a null or empty array does nothing.
        /// The paths open the file backup wizard with TaskUpdate; the IsStartNew set here is
        /// replaced by PreStartWizard.
        /// </summary>
        private void SelectPathList(object pathsColl)
        {
            this.Activate();
            Array paths = pathsColl as Array;
            if (paths != null && paths.Length > 0)
            {
                WizardOptions options = new WizardOptions(null);
                options.IsStartNew = this.wizardHost.WizardType != WizardType.Backup_File;
                StartWizard(WizardType.Backup_File, TaskStatus.TaskUpdate, paths, options);
            }
        }

        /// <summary>
        /// Hides Window.Activate: a minimized window is restored to Normal before activation.
        /// Callers holding a plain Window reference call the base method instead.
        /// </summary>
        public new bool Activate()
        {
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }
            return base.Activate();
        }

        private void AdvertiseNextVersion()
        {
            // Runs only when the preference allows it: the advertising URL comes from the engine
            // and is fetched with a 10-second timeout. Responses reporting a length of 0 or over
            // 1,000,000 bytes are skipped, while an unknown length of -1 is read. The body is read
            // as UTF-8 and the page opens in WebExplorer only if it contains the marker text; web
            // errors are swallowed, so a failed fetch shows nothing.
            if ((bool)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ADVERTISING_DIALOG))
            {
                string advertisingUrl = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_ADVERTISING_URL, null) as string;
                if (!string.IsNullOrEmpty(advertisingUrl))
                {
                    WebResponse response = null;
                    Uri advertisingUri = new Uri(advertisingUrl, UriKind.Absolute);
                    WebRequest request = WebRequest.Create(advertisingUri);
                    request.Timeout = 10000;
                    if (request != null)
                    {
                        try
                        {
                            response = request.GetResponse();
                            if (response.ContentLength == 0 || response.ContentLength > 1000000)
                            {
                                return;
                            }

                            Stream responseStream = response.GetResponseStream();
                            StreamReader reader = new StreamReader(responseStream, Encoding.UTF8);
                            string content = reader.ReadToEnd();
                            if (content.Contains("SHOWSLEEPINGDIALOG"))
                            {
                                this.webExplorer = new WebExplorer();
                                this.webExplorer.Source = advertisingUri;
                                this.webExplorer.Show();
                            }
                        }
                        catch (WebException)
                        {
                        }
                    }
                }
            }
        }

        private void NeAndNraCheck()
        {
            // The two property values are read and not kept.
            App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_ELLEMEX_EXPRESS_PATH);
            App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_RESCUE_AGENT_PATH);
        }

        /// <summary>
        /// Called by the mediator for MainWinMinimizeMessage; the bool argument is not read.
        /// </summary>
        [MediatorMessageSink("MainWinMinimizeMessage", ParameterType = typeof(bool))]
        public void MainWinMinimizeMessageSink(bool bSuc)
        {
            this.WindowState = WindowState.Minimized;
        }

        [MediatorMessageSink("MainWinNormalMessage", ParameterType = typeof(bool))]
        public void MainWinNormalMessageSink(bool bSuc)
        {
            this.WindowState = WindowState.Normal;
        }

        #endregion

        #region Engine Callbacks

        /// <summary>
        /// Engine callbacks may arrive off the UI thread, so both are queued with BeginInvoke and
        /// return at once; the command string becomes a single argument.
        /// </summary>
        private void NBEngine_SelectPathList(object pathsColl)
        {
            this.Dispatcher.BeginInvoke(new SelectPathListDelegate(SelectPathList), new object[] { pathsColl });
        }

        private void NBEngine_ExecuteCommand(string args)
        {
            this.Dispatcher.BeginInvoke(new ExecuteCommandDelegate(ExecuteCommand), new object[] { args, null });
        }

        /// <summary>
        /// Not marshalled to the UI thread here. The status string must split on '?' into exactly 8
        /// fields, or it is ignored: 0 job status name, 1 job name, 2 progress event, 4 to 7 passed
        /// to the views, 6 job type name, 7 backup type name. The taskbar and views are updated
        /// before the status is parsed into enums.
        /// </summary>
        public void NBEngine_SetJobStatus(string param)
        {
            string[] para = param.Split('?');
            if (para.Length == 8)
            {
                UpdateProcessBar(para);
                SetJobStatus(para);
            }
        }

        private void SetJobStatus(string[] para)
        {
            // Enum.Parse throws ArgumentException for a value that is neither a member name nor a
            // number, so the three fields must hold one of these.
            JobStatus jobStatus = (JobStatus)Enum.Parse(typeof(JobStatus), para[0]);
            JobType jobType = (JobType)Enum.Parse(typeof(JobType), para[6]);
            NBBackupType backupType = (NBBackupType)Enum.Parse(typeof(NBBackupType), para[7]);
            string jobName = para[1];

            // Created for the work of its constructor; the instance is not kept.
            new NotifyUpdating(jobStatus, jobType, backupType, jobName);

            if (this.wizardHost.WizardType == WizardType.Manage_Backup && this.PageManageBackupAndSyncjobsViewModel != null)
            {
                this.PageManageBackupAndSyncjobsViewModel.Refresh(jobStatus, jobName);
            }

            if (this.wizardHost.WizardType == WizardType.Restore_File ||
                this.wizardHost.WizardType == WizardType.Restore_Drive ||
                this.wizardHost.WizardType == WizardType.Restore_FileAndDrive)
            {
                // Restore pages refresh for every status other than started and the enum's zero
                // value.
                if (jobStatus != JobStatus.eJobStarted && jobStatus != default(JobStatus))
                {
                    this.mediatorMessaging.NotifyColleagues<string>("RefreshRestorePage", jobName);
                }
            }
        }

        private void UpdateProcessBar(string[] para)
        {
            // Only ProgStart and ProgOver act; any other event name in field 2 is ignored.
            switch (para[2])
            {
                // A start switches the taskbar to Normal if it was idle, binds it to the job if
                // none runs yet, adds the job to the running list and forwards the status to the
                // job management and welcome views when they exist.
                case "ProgStart":
                    if (TaskbarManager.IsPlatformSupported && this.processBarState == TaskbarProgressBarState.NoProgress)
                    {
                        this.processBarState = TaskbarProgressBarState.Normal;
                        TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal, this.CustomTaskbarManager.TaskbarWindowHandle);
                    }

                    BindingTaskBarToRunningJob(para[4]);
                    this.userControlJobViewViewModel.AddRunBackup(para[1], para[4], para[5], para[6], para[7]);

                    if (this._pageManageBackupAndSyncjobsViewModel != null)
                    {
                        this._pageManageBackupAndSyncjobsViewModel.SetJobStatus(para[4], para[5], para[6], para[7]);
                    }

                    if (this._pageWelcomeViewModel != null)
                    {
                        this._pageWelcomeViewModel.SetJobStatus(para[4], para[5], para[6], para[7]);
                    }
                    break;

                // An end resets the bar to 0 and NoProgress, removes the job, drops the taskbar
                // binding and lets UpdateTaskBarBinding pick another running job, which returns
                // the bar to Normal. The window is then activated and focused unless minimized.
                case "ProgOver":
                    if (TaskbarManager.IsPlatformSupported)
                    {
                        TaskbarManager.Instance.SetProgressValue(0, 100, this.CustomTaskbarManager.TaskbarWindowHandle);
                        this.processBarState = TaskbarProgressBarState.NoProgress;
                        TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress, this.CustomTaskbarManager.TaskbarWindowHandle);
                    }

                    if (this._pageWelcomeViewModel != null)
                    {
                        this._pageWelcomeViewModel.SetJobStatus(para[4], para[5], para[6], para[7]);
                    }

                    if (this._pageManageBackupAndSyncjobsViewModel != null)
                    {
                        this._pageManageBackupAndSyncjobsViewModel.SetJobStatus(para[4], para[5], para[6], para[7]);
                    }

                    this.userControlJobViewViewModel.RemoveRunBackup(para[4], para[5], para[6], para[7]);
                    this.userControlJobViewViewModel.RunningJobNameBindingtoTaskBar = null;
                    UpdateTaskBarBinding();

                    if (this.windowMain.WindowState != WindowState.Minimized)
                    {
                        this.windowMain.Activate();
                        this.windowMain.Focus();
                    }
                    break;
            }
        }

        /// <summary>
        /// Answers the instance manager through the ref parameters: the active wizard type here,
        /// the current page id below.
        /// </summary>
        private void NBInstanceManager_GetActiveWizard(ref WizardType wizardType)
        {
            wizardType = this.wizardHost.WizardType;
        }

        private void NBInstanceManager_GetActivePage(ref NBEngineLib.WizardPage wizardPage)
        {
            wizardPage = this.wizardHost.CurrentPage.CurrentPageId;
        }

        /// <summary>
        /// Progress strings must split on '?' into 6 fields: 0 job name, 1 percentage, 2 and 3
        /// forwarded. int.Parse throws on a non-number, and a value outside 0 to 100, such as 150,
        /// is dropped. The taskbar follows only the job bound to it, so a second job's 40 percent
        /// updates the views but not the bar.
        /// </summary>
        private void NBEngine_SetRunningJobProgress(string args)
        {
            string[] para = args.Split('?');
            if (para.Length == 6)
            {
                int progress = int.Parse(para[1]);
                if (progress >= 0 && progress <= 100)
                {
                    if (this._pageWelcomeViewModel != null)
                    {
                        this._pageWelcomeViewModel.SetRunBackupProgress(para[0], progress, para[2], para[3]);
                    }

                    if (this._pageManageBackupAndSyncjobsViewModel != null)
                    {
                        this._pageManageBackupAndSyncjobsViewModel.SetRunBackupProgress(para[0], progress, para[2], para[3]);
                    }

                    if (this.userControlJobViewViewModel != null)
                    {
                        this.userControlJobViewViewModel.SetRunBackupProgress(para[0], progress, para[2], para[3]);
                    }

                    if (TaskbarManager.IsPlatformSupported && para[0] == this.userControlJobViewViewModel.RunningJobNameBindingtoTaskBar)
                    {
                        TaskbarManager.Instance.SetProgressValue(progress, 100, this.CustomTaskbarManager.TaskbarWindowHandle);
                    }
                }
            }
        }

        #endregion

        #region ExtendWizardPage ContentsCollect

        /// <summary>
        /// Asks the engine to count what the current wizard's job selects; the engine reports the
        /// counts through UpdateContents. A count still running is stopped first.
        /// </summary>
        /// <param name="isCollectStarted">Set to whether a count was started.</param>
        public void CollectContents(ref bool isCollectStarted)
        {
            // isCollectStarted stays false unless a count really starts; without a host or job
            // data nothing happens.
            isCollectStarted = false;
            if (this.wizardHost == null || this.wizardHost.Data == null)
            {
                return;
            }

            // A previous count is stopped first, then the dropped flag is cleared so the new
            // count's reports are used.
            StopCollectContents();

            this.bContentCollecteStopped = false;
            ShowCollectProgress();
            // The engine counts the host's current job data and reports back through
            // UpdateContents.
            App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_START_CONTENTS_PROCESS, this.wizardHost.Data);
            this.isContentCollectStarted = true;
            isCollectStarted = true;
        }

        /// <summary>
        /// Stops a running count; the counts that still arrive are dropped.
        /// </summary>
        public void StopCollectContents()
        {
            // Does nothing when no count runs or a stop is already under way.
            if (!this.isContentCollectStarted || this.isCollectStopping)
            {
                return;
            }

            this.isCollectStopping = true;
            // The dropped flag is set before the engine is told to stop, so reports racing with
            // the stop are ignored.
            this.bContentCollecteStopped = true;
            App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_STOP_CONTENTS_PROCESS, null);
            this.isContentCollectStarted = false;
            this.isCollectStopping = false;
            HideCollectProgress();
        }

        public void StartCollectSmartBackupContents()
        {
            bool isCollectStarted = false;
            CollectContents(ref isCollectStarted);
        }

        public void StopCollectSmartBackupContents()
        {
            StopCollectContents();
        }

        /// <summary>
        /// Counts again from the start, for sources that changed.
        /// </summary>
        public void ResetCollectSmartBackupContents()
        {
            // Stop, then start, so the new count begins with cleared flags.
            StopCollectSmartBackupContents();
            StartCollectSmartBackupContents();
        }

        /// <summary>
        /// Callback from engine when content collection is finished
        /// </summary>
        /// <param name="NoOfFiles"></param>
        /// <param name="totalSize"></param>
        /// <param name="totalFileCount"></param>
        /// <param name="totalFolderCount"></param>
        /// <param name="isFinished"></param>
        private void NBEngine_UpdateSmartBackupContents(long NoOfFiles, long totalSize, long totalFileCount, long totalFolderCount, bool isFinished)
        {
            // A call from another thread is re-queued with the same arguments and handled on the
            // UI thread in arrival order.
            if (!this.CheckAccess())
            {
                //MUST use same parameter from engine callback to make sure the insertion queue in dispatcher
                this.Dispatcher.BeginInvoke(new UpdateContentsProc(NBEngine_UpdateSmartBackupContents), NoOfFiles, totalSize, totalFileCount, totalFolderCount, isFinished);
                return;
            }
            // Reports after a stop are dropped. An autobackup count that finishes with zero size,
            // files and folders hides the source details and shows a source-not-found message
            // without touching the counts. Otherwise each report, partial or final, overwrites
            // size, file and folder counts, and the final one ends the count and hides the
            // progress.
            if (!this.bContentCollecteStopped)
            {
                if (totalSize == 0 && totalFileCount == 0 && totalFolderCount == 0 && isFinished == true && this.WizardHost.WizardType == WizardType.AutoBackup)
                {
                    this.WizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible = Visibility.Collapsed;
                    string title = App.AppTitle;

                    string desc = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_NBCMD_SOURCE_NOT_FOUND);
                    if ((!string.IsNullOrEmpty(title)) && (!string.IsNullOrEmpty(desc)))
                    {
                        CustomMessageBox.Show(desc, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return;
                }
                this.WizardHost.UserControlInfoPanel.Info.Size = totalSize;
                this.WizardHost.UserControlInfoPanel.Info.Files = totalFileCount;
                this.WizardHost.UserControlInfoPanel.Info.Folders = totalFolderCount;   
                if (isFinished)
                {
                    this.isContentCollectStarted = false;
                    HideCollectProgress();
                }
            }
            
        } 

        #endregion

        #region Window Size
        /// <summary>
        /// This method resets the min/max height but keep the current height if it is smaller.
        /// </summary>
        public void SetWindowSize()
        {
            //reset the max height/width of the Main Window

            int windowMaxHeight;
            int windowMaxWidth;

            // SystemParameters.WorkArea is the primary screen's work area, and its size sets every
            // limit below.
            System.Windows.Rect workableArea = System.Windows.SystemParameters.WorkArea;
            windowMaxHeight = (int)workableArea.Height;
            windowMaxWidth = (int)System.Windows.SystemParameters.WorkArea.Width;

            // Minimum sizes shrink to the work area so the window can fit at all.
            if (windowMaxHeight < this.MinHeight)
            {
                this.MinHeight = windowMaxHeight;
            }

            // Also on Windows 7, a work width under twice MinWidth halves the work width into
            // MinWidth: at 1366 wide with MinWidth 800, MinWidth becomes 683.
            if (windowMaxWidth < this.MinWidth)
            {
                this.MinWidth = windowMaxWidth;
            }

            // if we're in win7
            if (CoreHelpers.RunningOnWin7)
            {
                // if our width is too small
                if (windowMaxWidth < (this.MinWidth * 2))
                {
                    //set back minimum size
                    this.MinWidth = windowMaxWidth / 2;
                }
            }

            // Size is capped at the work area, then the position is pulled back so the window
            // starts at 0 or later and ends inside it; the work area's own offset is not added, so
            // bounds are measured from 0,0.
            if (windowMaxHeight < this.Height)
            {
                this.Height = windowMaxHeight;
            }

            if (windowMaxWidth < this.Width)
            {
                this.Width = windowMaxWidth;
            }

            if (this.Top < 0)
            {
                this.Top = 0;
            }

            if (this.Left < 0)
            {
                this.Left = 0;
            }

            if (this.Top + this.Height > windowMaxHeight)
            {
                this.Top = windowMaxHeight - this.Height;
            }

            if (this.Left + this.Width > windowMaxWidth)
            {
                this.Left = windowMaxWidth - this.Width;
            }
        }
        #endregion

        #region ILanguageChange Members
        /// <summary>
        /// Implements ILanguageChange; windowMain_Loaded calls it during start-up.
        /// </summary>
        public void AddLanguageChangeEvent()
        {
        }
        #endregion
    }
}
