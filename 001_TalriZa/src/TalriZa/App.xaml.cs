namespace TalriZa
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using Burn;
    using Ellemex.Framework.Wpf;
    using Microsoft.VisualBasic.ApplicationServices;
    using NBEngineLib;
    using TalriZa.Common;
    using TalriZa.Messaging;
    using TalriZa.NLogger;
    using TalriZa.Properties;
    using TalriZa.SetupWizard.ViewModels;
    using TalriZa.TaskbarNotification;

    /// <summary>
    /// The program: it creates the engine and the objects the windows share, then shows the main
    /// window, or the first-run setup window before it when setup is due.
    /// </summary>
    public partial class App : EllemexApplication
    {
        #region Shared objects

        /// <summary>
        /// The backup engine; InitInstance has run on it before any window is created.
        /// </summary>
        public static NBEngineClass NBEngine { get; private set; }

        public static PreferencesClass NBPreferences { get; private set; }

        /// <summary>
        /// Reports the running jobs and the requests of other instances through its events.
        /// </summary>
        public static InstanceManagerClass NBInstanceManager { get; private set; }

        /// <summary>
        /// The product name the engine gives, used as the caption of the program's messages.
        /// </summary>
        public static string AppTitle { get; private set; }

        public static Mediator mediator { get; private set; }

        public static SafeSettings SafeSettings { get; private set; }

        public static UIPreferences LocalPreferences { get; private set; }

        public static DateTime StartUpDateTime { get; private set; }

        /// <summary>
        /// Set by the engine's PostLoadDrivesInfo: true once its last load of the drives succeeded.
        /// </summary>
        public static bool IsDriveInfoLoadOk { get; private set; }

        /// <summary>
        /// Backups of this version carry a JSON tree of their files, which is read in preference
        /// to the backup itself.
        /// </summary>
        public static bool UsingN15FileBackup
        {
            get { return true; }
        }

        /// <summary>
        /// The job the program creates itself: the one-click (LIVE) backup, named per user as its
        /// task is.
        /// </summary>
        public static string DefaultJob
        {
            get { return UtilityFunctions.GetUserNameWithJob(VersionControl.OneClickBackupTaskName); }
        }

        public TaskbarIcon NotifyIcon { get; private set; }

        public BurnAPIWrapper BurnEng { get; private set; }

        public bool IsNetWorkAlive { get; set; }

        /// <summary>
        /// Set by the setup wizard's target selection: a recommended target drive is there.
        /// </summary>
        public bool IsShowSetupWindow { get; set; }

        /// <summary>
        /// The engine's "setup window" preference as it stood at start.
        /// </summary>
        public bool IsSetupWindowEnabled { get; private set; }

        public SetupWindowViewModel SetupWindowViewModelInatance { get; private set; }

        public SetUpWindowView CurrentSetupWindow { get; set; }

        #endregion

        #region Start and exit

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);

            StartUpDateTime = DateTime.Now;
            NBEngine = new NBEngineClass();
            NBEngine.InitInstance();
            NBEngine.PostLoadDrivesInfo += NBEngine_PostLoadDrivesInfo;
            NBPreferences = new PreferencesClass();
            NBInstanceManager = new InstanceManagerClass();
            AppTitle = NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_PRODUCT_NAME) as string;
            mediator = new Mediator();
            SafeSettings = new SafeSettings();
            LocalPreferences = new UIPreferences(NBPreferences);
            BurnEng = new BurnAPIWrapper();

            NotifyIconViewModel notifyIconViewModel = new NotifyIconViewModel();
            NotifyIcon = new TaskbarIcon();
            NotifyIcon.DataContext = notifyIconViewModel;
            NotifyIcon.DoubleClickCommand = notifyIconViewModel.ShowWindowCommand;
            NotifyIcon.ToolTipText = AppTitle;
            NotifyIcon.IconSource = this.FindResource("IMG_Logo_Home") as ImageSource;

            NBEngine.LoadDrivesInfo();

            WindowMain windowMain = new WindowMain();
            this.MainWindow = windowMain;

            // The first-run setup comes first while the engine's preference asks for it and a
            // recommended target drive is there; closing it shows the main window.
            IsSetupWindowEnabled = (NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SETUPWINDOW) as bool?) == true;
            if (IsSetupWindowEnabled)
            {
                SetupWindowViewModelInatance = new SetupWindowViewModel();
            }

            if (IsSetupWindowEnabled && IsShowSetupWindow)
            {
                NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SETUPWINDOW, false);
                NBPreferences.Save();
                CurrentSetupWindow = new SetUpWindowView();
                CurrentSetupWindow.Show();
            }
            else
            {
                windowMain.Show();
            }

            if (e.Args.Length > 0)
            {
                windowMain.Loaded += (sender, args) => windowMain.ExecuteCommandNextInstance(e.Args[0], e.Args.Length > 1 ? e.Args[1] : null);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (NotifyIcon != null)
            {
                NotifyIcon.Dispose();
            }

            if (BurnEng != null)
            {
                BurnEng.Dispose();
            }

            if (NBEngine != null)
            {
                NBEngine.PostLoadDrivesInfo -= NBEngine_PostLoadDrivesInfo;
                NBEngine.ExitInstance();
            }

            base.OnExit(e);
        }

        #endregion

        #region Engine

        public static object GetDrivesInfo()
        {
            return NBEngine.GetDrivesInfo();
        }

        private static void NBEngine_PostLoadDrivesInfo(LoadDrivesInfoResult eResult)
        {
            IsDriveInfoLoadOk = eResult == LoadDrivesInfoResult.eLoadDrivesInfoSucceed;
        }

        /// <summary>
        /// The local auto-backup job that the setup wizard saves is in the engine's job folder.
        /// </summary>
        public bool IsLocalAutoBackExists()
        {
            string jobFolder = NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            return !string.IsNullOrEmpty(jobFolder) && File.Exists(Path.Combine(jobFolder, VersionControl.LocalAutobackupJobFileName));
        }

        /// <summary>
        /// Writes an exception that the caller chose to ignore to the log, with its source and stack.
        /// </summary>
        public static void RaiseExceptionIgnoredEvent(Exception ex)
        {
            if (ex == null)
            {
                return;
            }

            LogHelper.UILogger.Warn("Exception ignored: " + ex.Message + " Source: " + ex.Source + " StackTrace: " + ex.StackTrace);
        }

        #endregion
    }

    /// <summary>
    /// Starts the program once: a second start hands its arguments to the running main window.
    /// </summary>
    public class EntryPoint
    {
        [STAThread]
        public static void Main(string[] args)
        {
            SingleInstanceManager manager = new SingleInstanceManager();
            manager.Run(args);
        }
    }

    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App app;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            app = new App();
            app.InitializeComponent();
            app.Run();
            return false;
        }

        /// <summary>
        /// Runs on the first instance; the main window is reached through the application's thread.
        /// </summary>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            string args1 = eventArgs.CommandLine.Count > 0 ? eventArgs.CommandLine[0] : null;
            string args2 = eventArgs.CommandLine.Count > 1 ? eventArgs.CommandLine[1] : null;
            app.Dispatcher.BeginInvoke(new Action(() =>
            {
                WindowMain windowMain = app.MainWindow as WindowMain;
                if (windowMain != null && args1 != null)
                {
                    windowMain.ExecuteCommandNextInstance(args1, args2);
                }
                else if (windowMain != null && windowMain.IsVisible)
                {
                    windowMain.Activate();
                }
            }));
        }
    }
}
