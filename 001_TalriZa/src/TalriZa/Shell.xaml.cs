/*
 * Main window of the application. It runs commands given as one or two argument strings on the UI
 * thread and turns them into navigation, restore, login, shutdown or guide actions. OnClose only
 * hides the window, and OnClosing cancels a real close unless the license manager or an alert
 * caused it, in which case it cleans up and lets the window close. It hooks its window procedure
 * to report volume arrivals and removals, and after loading, on becoming visible and on an expiry
 * event it runs license and upgrade checks, some queued on the dispatcher at Background priority.
 */
using TalriZa.Controls;
using TalriZa.Controls.Restore;
using TalriZa.Infrastructure;
using TalriZa.Infrastructure.CommonUtility;
using TalriZa.Infrastructure.Events;
using TalriZa.Infrastructure.Navigation;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using TalriZa.NLogger;
using TalriZa.Notification;
using TalriZa.Theme.CustomControl;
using TalriZa.Theme.Events;
using BIUCore.Cloud;
using BIUCore.Models;
using DeviceManage;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Utilities.Common;
using Utilities.WindowsAPI;
using AnalyticsHelper = TalriZa.Common.AnalyticsHelper;

namespace TalriZa
{
    [Export]
    public partial class Shell : NormalWindow
    {
        /// <summary>
        /// Device type value in the DEV_BROADCAST_HDR of a WM_DEVICECHANGE message that marks a
        /// logical volume, as in the Win32 device broadcast headers.
        /// </summary>
        private const uint DBT_DEVTYP_VOLUME = 2;

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// SystemDeviceNotifier
        /// </summary>
        private SystemDeviceNotifier _systemDeviceNotifier = new SystemDeviceNotifier();

        /// <summary>
        /// _fpreset resets the C runtime floating-point state before InitializeComponent; a failure
        /// there is only logged, so window creation goes on.
        /// </summary>
        [ImportingConstructor]
        public Shell(IEventAggregator eventAggregator)
        {
            try
            {
                Msvcr110API._fpreset();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("Msvcr110API._fpreset() exception", ex);
            }

            InitializeComponent();

            EventAggregator = eventAggregator;

            // ThreadOption.UIThread makes Prism deliver the expiry event on the UI thread, where
            // the handler shows dialogs and may call Close.
            EventAggregator.GetEvent<CheckEllemex365StateEvent>().Subscribe(OnReceiveCheckEllemex365StateEvent, ThreadOption.UIThread);
        }

        ~Shell()
        {
            EventAggregator.GetEvent<CheckEllemex365StateEvent>().Unsubscribe(OnReceiveCheckEllemex365StateEvent);
        }

        /// <summary>
        /// Kept as DataContext so XAML bindings see it; the getter returns null when DataContext
        /// holds another type.
        /// </summary>
        [Import]
        public ShellViewModel ViewModel
        {
            get
            {
                return DataContext as ShellViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private delegate void ExecuteCommandDelegate(string args1, string args2);

        /// <summary>
        /// BeginInvoke queues ExecuteCommand on the window's dispatcher and returns at once, so
        /// this can be called from another thread and the command runs later, in order with other
        /// queued work.
        /// </summary>
        public void ExecuteCommandNextInstance(string args1, string args2)
        {
            Dispatcher.BeginInvoke(new ExecuteCommandDelegate(ExecuteCommand), args1, args2);
        }

        private void ExecuteCommand(string args1, string args2)
        {
            LogHelper.UILogger.Debug("ExecuteCommand in Shell");
            CommandLineInformation commandParam = new CommandLineInformation();
            // A null second argument gives a one-element array, so ParseCommandParam receives
            // exactly the arguments that were supplied.
            string[] args = null;
            if (args2 == null)
            {
                args = new string[] { args1 };
            }
            else
            {
                args = new string[] { args1, args2 };
            }

            // Activate comes before parsing, so the window is brought forward even when the
            // command ends in the error dialog or does nothing.
            Activate();

            commandParam.ParseCommandParam(args);

            string fileName = Alphaleonis.Win32.Filesystem.Path.GetFileName(commandParam.BackupFilePath);
            // The name comparison ignores case, so "C:\Data\syncknowledge.NBI" is refused with an
            // error dialog before any startup type is handled.
            if (!string.IsNullOrEmpty(fileName) && string.Compare(fileName, "SyncKnowledge.nbi", true) == 0)
            {
                string message = ResourceProvider.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                string title = "Ellemex TalriZa";
                string okBtnContent = ResourceProvider.LoadString("IDS_OK");
                Theme.TaskDialogHelper.ShowTaskDialog(title, message, okBtnContent, null, null);
                return;
            }

            switch (commandParam.StartupType)
            {
                case StartupType.Backup:
                    var job = BIUCore.DataManager.RestorePointManager.LoadRestorePoint(commandParam.BackupFilePath);

                    // A restore point that does not load ends the command without any message.
                    if (job == null)
                    {
                        break;
                    }
                    // Only Backup and SyncFolders jobs navigate; any other job type does nothing.
                    switch (job.Type)
                    {
                        case JobType.Backup:
                            ViewController.Instance.GotoBackupSourcesView(job, true);
                            break;
                        case JobType.SyncFolders:
                            ViewController.Instance.GotoSyncFolderSelectView(job);
                            break;
                    }

                    break;
                case StartupType.Restore:
                    MainHeaderViewModel.Instance.StartBrowseLocal(commandParam.BackupFilePath, false);
                    break;
                case StartupType.NaviToCreateBackup:
                    // Creating a job is skipped while the main window owns other windows.
                    if (!CheckIfCanNavigate())
                    {
                        break;
                    }
                    NavigationParameters parametersNaviToBackup = new NavigationParameters();
                    parametersNaviToBackup.Add(StringConstant.PARAM_KEY_BACKUP_TASK_TYPE, commandParam.JobTaskType);
                    ViewController.Instance.GotoBackupTypeSelectionViewEX(null, parametersNaviToBackup);

                    break;
                case StartupType.NaviToRestore:
                    // Restore navigation runs without the owned-window check.
                    BackupJob jobrestore = JobUtility.GetSelectedBackupJobByID();
                    ViewController.Instance.GotoRestoreSourcesView(jobrestore, null);
                    break;
                case StartupType.NaviToCreateSync:
                    if (!CheckIfCanNavigate())
                    {
                        break;
                    }
                    NavigationParameters parametersNaviToSync = new NavigationParameters();
                    parametersNaviToSync.Add(StringConstant.PARAM_KEY_BACKUP_TASK_TYPE, commandParam.JobTaskType);
                    ViewController.Instance.GotoBackupTypeSelectionViewEX(null, parametersNaviToSync);
                    break;
                case StartupType.NaviToMobileBackup:
                    ViewController.Instance.GotoMobileBackupView(null);
                    break;
                case StartupType.LoginResult:
                    IMyCloud cloud = BIUCore.DataManager.MyCloudInstance;
                    // The first SetToken argument is passed empty; with no cloud instance the
                    // token is dropped.
                    cloud?.SetToken(string.Empty, commandParam.LoginToken);
                    break;
                case StartupType.Stop:
                    Application.Current?.Shutdown();
                    break;
                case StartupType.LaunchKnownHow:
                    Helper.SendEllemexGuideStatusChanged(EllemexGuideStatus.Active);
                    break;
                case StartupType.None:
                    break;

            }
        }

        /// <summary>
        /// True only when a main window exists and owns no windows; with no main window the
        /// null-conditional gives null, and null == 0 is false.
        /// </summary>
        private bool CheckIfCanNavigate()
        {
            return Application.Current.MainWindow?.OwnedWindows.Count == 0;
        }

        /// <summary>
        /// Hides the application instead of closing it: listeners get a ShellContentChangedEvent
        /// with Hidden and the current view name, the guide is set inactive, the window is hidden
        /// and NotifyIconViewModel shows its still-running message.
        /// </summary>
        protected override void OnClose()
        {
            if (Application.Current.MainWindow == null)
            {
                return;
            }

            var shellContentInfo = new ShellContent
            {
                Visibility = Visibility.Hidden
            };

            if (ViewController.Instance.CurrentView != null)
            {
                shellContentInfo.CurrentViewName = ViewController.Instance.CurrentView.ViewName;
            }

            EventAggregator.GetEvent<ShellContentChangedEvent>().Publish(shellContentInfo);

            Helper.SendEllemexGuideStatusChanged(EllemexGuideStatus.Inactice);

            Application.Current.MainWindow.Hide();

            if (NotifyIconViewModel.Instance != null)
            {
                NotifyIconViewModel.Instance.ShowStillRunningMessage();
            }
        }

        /// <summary>
        /// The main window status is reset and the license window closed on every attempt. The
        /// close is cancelled unless the license manager closed the window or the close came from
        /// an alert; only then are guide resources released, the visibility handler detached and
        /// the close reported and tracked before base.OnClosing runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // A failure here is only logged, so the license and cancel handling below still
                // runs.
                ApplicationActionUtility.ResetMainWindowStatus(false);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("Main window OnClosing", ex);
            }

            EllemexLicenseManager.Instance.CloseLicenseWindow(this);

            if (!EllemexLicenseManager.Instance.IsClosedByLicense && !ApplicationActionUtility.GetIsCloseFromAlert())
            {
                e.Cancel = true;

                return;
            }

            EllemexGuideHelper.Instance.InactiveEllemexGuide();
            EllemexGuideHelper.Instance.DeleteEllemexGuideHelperResources();
            EllemexLicenseManager.Instance.CloseLicenseWindow(this);

            // Detached only on a real close; a cancelled close keeps the handler attached.
            this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(Shell_IsVisibleChanged);
            ApplicationActionUtility.NotifyMainWindowClose();

            AnalyticsHelper.TrackEvent("Application", "exit%20PC%20application");
            base.OnClosing(e);
        }

        /// <summary>
        /// DragMove throws InvalidOperationException when the left mouse button is not down, so
        /// that case is logged and ignored.
        /// </summary>
        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (InvalidOperationException ex)
            {
                LogHelper.UILogger.Error("parentWindow DragMove exception", ex);
            }
        }

        /// <summary>
        /// SourceInitialized is the first point where the window has an HWND, so the message hook
        /// and the USB device registration, which both need the handle, are set up here.
        /// </summary>
        private void NormalWindow_SourceInitialized(object sender, EventArgs e)
        {
            // hook in WndProc, register device notification
            IntPtr handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
            var notifier = new DeviceNotification();
            notifier.RegisterUsbDeviceNotification(handle);
        }

        /// <summary>
        /// Acts only on WM_DEVICECHANGE volume arrival and removal. It always returns IntPtr.Zero
        /// and never sets handled, so every message still goes on to normal processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Kernel32API.WM_DEVICECHANGE)
            {
                int wp = wParam.ToInt32();
                switch (wp)
                {
                    case Kernel32API.DBT_DEVICEARRIVAL:
                        // The header is read first because lParam points at a structure whose
                        // layout depends on dbch_DeviceType; only a volume header may be read as
                        // DEV_BROADCAST_VOLUME.
                        if (((Kernel32API.DEV_BROADCAST_HDR)Marshal.PtrToStructure(
                                lParam, typeof(Kernel32API.DEV_BROADCAST_HDR))).dbch_DeviceType
                            == DBT_DEVTYP_VOLUME)
                        {
                            Kernel32API.DEV_BROADCAST_VOLUME volume = (Kernel32API.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(
                                lParam, typeof(Kernel32API.DEV_BROADCAST_VOLUME));
                            string driveLetter = Kernel32API.FirstDriveFromMask(volume.dbch_Unitmask);
                            LogHelper.UILogger.DebugFormat("DBT_DEVICEARRIVAL, Drive [{0}]: has arrived.", driveLetter);

                            // A drive string such as "E" becomes "E:\", and the false flag marks
                            // an arrival; the removal branch passes true.
                            driveLetter += ":\\";
                            DeviceChangedInfo changedInfo = new DeviceChangedInfo(false, driveLetter);
                            DeviceChangedEvent.SharedInstance.OnDeviceChanged(changedInfo);

                            // trigger system device event asynchronously
                            _systemDeviceNotifier?.RaiseDeviceVolumeEventAsync(false, volume);
                        }

                        break;

                    case Kernel32API.DBT_DEVICEREMOVECOMPLETE:
                        if (((Kernel32API.DEV_BROADCAST_HDR)Marshal.PtrToStructure(
                                lParam, typeof(Kernel32API.DEV_BROADCAST_HDR))).dbch_DeviceType
                            == DBT_DEVTYP_VOLUME)
                        {
                            Kernel32API.DEV_BROADCAST_VOLUME volume = (Kernel32API.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(
                                lParam, typeof(Kernel32API.DEV_BROADCAST_VOLUME));
                            string driveLetter = Kernel32API.FirstDriveFromMask(volume.dbch_Unitmask);
                            LogHelper.UILogger.DebugFormat("DBT_DEVICEREMOVECOMPLETE, Drive [{0}]: has removed.", driveLetter);

                            driveLetter += ":\\";
                            DeviceChangedInfo changedInfo = new DeviceChangedInfo(true, driveLetter);
                            DeviceChangedEvent.SharedInstance.OnDeviceChanged(changedInfo);

                            // trigger system device event asynchronously
                            _systemDeviceNotifier?.RaiseDeviceVolumeEventAsync(true, volume);
                        }

                        break;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Shows the home view, then queues license checks at Background priority so they run after
        /// loading finishes: an expired subscription shuts the application down, a refused license
        /// window closes the shell unless a status dialog is already open, and otherwise the
        /// upgrade check runs and the guide opens if the window is visible.
        /// </summary>
        private void NormalWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ViewController.Instance.GotoHomeView(null);

                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        if (EllemexLicenseManager.Instance.IsEllemex365Expired(this))
                        {
                            Application.Current?.Shutdown();
                            return;
                        }

                        if (!EllemexLicenseManager.Instance.ShowLicenseWindow(this))
                        {
                            if (!EllemexLicenseManager.Instance.IsEllemex365StatusDialogExist())
                            {
                                Close();
                            }

                            return;
                        }

                        Helper.CheckAndShowUpgradeDialog(false);

                        if (Visibility == Visibility.Visible)
                        {
                            CheckIsNeedOpenKnowHow();
                        }
                    }));
                }

                // An exception during navigation or queuing skips this subscription and is only
                // logged.
                this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Shell_IsVisibleChanged);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("InitialTaskbar", ex);
            }
        }

        private void CheckIsNeedOpenKnowHow()
        {
            // The && short-circuits, so the guide is activated only when it should launch, and the
            // version is recorded only when activation reports success.
            if (Utility.IsShouldLaunchLiveGuideAtFirstTime() && Helper.SendEllemexGuideStatusChanged(EllemexGuideStatus.Active))
            {
                Utility.SetAppVersionWithLiveGuideLaunched();
            }
        }

        private void Shell_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the window becomes visible, not when it is hidden.
            if ((bool)e.NewValue)
            {
                CheckIsNeedOpenKnowHow();
                Helper.CheckAndShowUpgradeDialog(false);

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                 {
                     CheckApplicationLicenseValidationOnUI();
                 }));
            }
        }

        private void NormalWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 goes through Close, so OnClosing's cancel rules apply, and the handled flag
            // stops further processing; F1 is passed to Helper.F1Pressed.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) &&
                Keyboard.Modifiers == ModifierKeys.Alt)
            {
                Close();
                e.Handled = true;
            }
            else if (e.Key == Key.F1)
            {
                Helper.F1Pressed();
            }
        }

        protected override void OnKeyPressed(object obj)
        {
        }

        private void OnReceiveCheckEllemex365StateEvent(Ellemex365StateEventArgs args)
        {
            // Only an expired state leads to the upgrade dialog and the license check.
            if (args.IsExpired == false)
            {
                return;
            }

            Helper.CheckAndShowUpgradeDialog(false);

            CheckApplicationLicenseValidationOnUI();
        }

        /// <summary>
        /// Validates the license only while the window is visible. A hidden window is shown
        /// instead, and if that makes it visible, Shell_IsVisibleChanged queues this check again.
        /// An open license dialog stops the check, and a failed validation closes the shell after a
        /// restart message when IsProductEllemex365 is false.
        /// </summary>
        private void CheckApplicationLicenseValidationOnUI()
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            try
            {
                if (Visibility != Visibility.Visible)
                {
                    Utility.ShowMainWindow();
                    return;
                }

                // if there is a Dialog window showed in fornt of the main-window, we needn't showing a new license-dlg again.
                if (EllemexLicenseManager.Instance.IsEllemex365StatusDialogExist())
                {
                    LogHelper.UILogger.Debug("CheckApplicationLicenseValidationOnUI, Already has a license dialog popped up, do nothing");
                    return;
                }

                if (EllemexLicenseManager.Instance.CheckingApplicationLicenseValidation(this) == false)
                {
                    if (!EllemexLicenseManager.Instance.IsProductEllemex365)
                    {
                        Theme.TaskDialogHelper.ShowTaskDialog("Ellemex TalriZa", ResourceProvider.LoadString("IDS_RESTART_WHEN_EXPIRED"), ResourceProvider.LoadString("IDS_OK"));
                    }

                    // Close goes through OnClosing, so the cancel rules there still decide whether
                    // the window really closes.
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at debug level and the window is left as it is.
                LogHelper.UILogger.Debug("CheckApplicationLicenseValidationOnUI exception", ex);
            }
        }
    }
}
