/*
 * Drives the updater window from live-update progress reports. The constructor subscribes
 * LiveUpdateCallback to the LiveUpdateManager singleton; each report is mapped to a UIState, and
 * setting CurrentUIState runs ChangeUIPresentation, which fills the bound text properties and
 * raises Action events asking listeners to show or hide the browser and mask. User commands call
 * back into LiveUpdateManager, and every report is also forwarded to the injected strategy.
 * RunStrategy starts that strategy after construction, and Dispose detaches from the manager.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TalriZa.LiveUpdate;
using TalriZaUpdate.Event;
using TalriZaUpdate.Model;
using TalriZaUpdate.Strategy;
using Ellemex.TalriZa.Commands;

namespace TalriZaUpdate
{
    /// <summary>
    /// View model of the update main window.
    /// </summary>
    internal class MainWindowViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Action names sent in ActionEventArgs through RaiseAction; a receiver has to match these
        /// exact strings.
        /// </summary>
        public const string ACTION_NEWVERSIONEXIST = "NewVersionExist";
        public const string ACTION_SKIPVERSION = "SkipVersion";
        public const string ACTION_CANCELDOWNLOAD = "CancelDownload";
        public const string ACTION_EXIT = "Exit";
        public const string ACTION_HIDEWEBBROWSER = "HideWebbrowser";
        public const string ACTION_SHOWWEBBROWSER = "ShowWebbrowser";
        public const string ACTION_SHOWMASK = "ShowMask";
        public const string ACTION_HIDEMASK = "HideMask";

        /// <summary>
        /// Set only by the second constructor; while null, RunStrategy does nothing,
        /// LiveUpdateCallback ignores every report and IsShowWindow returns true.
        /// </summary>
        private ILiveUpdateStrategy iStrategy;
        /// <summary>
        /// Starts unsignaled; StopAll and OnExit set it, releasing anything waiting for the update
        /// run to end. As a manual-reset event it stays set once set.
        /// </summary>
        private ManualResetEvent strategyCompletedEvent = new ManualResetEvent(false);
        private string title = Utility.Utility.LoadString("IDS_UPDATE_TITLE");
        private string actionInfo = string.Empty;
        private string releaseNoteLink = "https://my.updates.example/";
        private string mainInfo = string.Empty;
        private bool isShowReleaseNote;
        private double progress;
        /// <summary>
        /// True until the first version-check result or network failure arrives; OnTryDownload sets
        /// it back to true.
        /// </summary>
        private bool isFirstTimeConnectToServer = true;
        private UIState currentUIState;
        private BitmapSource uacIcon = Utility.Utility.GetUACIcon();
        /// <summary>
        /// Evaluated once at construction; OnLaunch checks the running app again itself.
        /// </summary>
        private bool doesRelatedAppExist = Utility.Utility.DoesTalriZaAppExist();
        private string appVersion = string.Empty;
        private string copyright = "© 2014 Example Software and its licensors";
        /// <summary>
        /// Set by OnTryDownload so the next successful version check skips the new-version prompt
        /// and starts downloading at once; cleared when that happens.
        /// </summary>
        private bool isInRetryModel;

        public event ActionEventHandler Action;

        public event UIVisibilityEventHandler NotifyUIVisibility;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Property
        public ManualResetEvent StrategyCompletedEvent
        {
            get { return strategyCompletedEvent; }
            set { strategyCompletedEvent = value; }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ActionInfo
        {
            get { return actionInfo; }
            set
            {
                actionInfo = value;
                OnPropertyChanged("ActionInfo");
            }
        }

        public string ReleaseNoteLink
        {
            get { return releaseNoteLink; }
            set
            {
                releaseNoteLink = value;
                OnPropertyChanged("ReleaseNoteLink");
            }
        }

        public string MainInfo
        {
            get { return mainInfo; }
            set
            {
                mainInfo = value;
                OnPropertyChanged("MainInfo");
            }
        }

        public bool IsShowReleaseNote
        {
            get { return isShowReleaseNote; }
            set
            {
                isShowReleaseNote = value;
                OnPropertyChanged("IsShowReleaseNote");
            }
        }

        public double Progress
        {
            get { return progress; }
            set
            {
                progress = value;
                OnPropertyChanged("Progress");
            }
        }

        public bool IsFirstTimeConnectToServer
        {
            get { return isFirstTimeConnectToServer; }
            set
            {
                // Equal values return early, so listeners are notified only on a real change.
                if (isFirstTimeConnectToServer == value)
                {
                    return;
                }
                isFirstTimeConnectToServer = value;
                OnPropertyChanged("IsFirstTimeConnectToServer");
            }
        }

        public UIState CurrentUIState
        {
            get { return currentUIState; }
            set
            {
                // Equal values return early, so ChangeUIPresentation and the notification run only
                // when the state actually changes; re-entering the same state redraws nothing,
                // which is why the network-error case in LiveUpdateCallback redraws by hand.
                if (value == currentUIState)
                {
                    return;
                }
                currentUIState = value;
                ChangeUIPresentation(currentUIState);
                OnPropertyChanged("CurrentUIState");
            }
        }

        public BitmapSource UACIcon
        {
            get { return uacIcon; }
            set { uacIcon = value; }
        }

        public BitmapSource UACIconOnLaunch
        {
            // Null while DoesRelatedAppExist is true, otherwise the UAC icon.
            get { return DoesRelatedAppExist ? null : UACIcon; }
        }

        public bool DoesRelatedAppExist
        {
            get { return doesRelatedAppExist; }
            set
            {
                doesRelatedAppExist = value;
                OnPropertyChanged("DoesRelatedAppExist");
            }
        }

        public string AppVersion
        {
            get { return appVersion; }
            set
            {
                appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }

        public string Copyright
        {
            get { return copyright; }
            set
            {
                copyright = value;
                OnPropertyChanged("Copyright");
            }
        }

        public ICommand UpdateNewVersionCommand { get; set; }

        public ICommand SkipVersionCommand { get; set; }

        public ICommand CancelDownloadCommand { get; set; }

        public ICommand TryDownloadCommand { get; set; }

        public ICommand ExitCommand { get; set; }

        public ICommand LaunchCommand { get; set; }
        #endregion Property

        public MainWindowViewModel()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            AppVersion = Utilities.UtilityFunctions.LoadString("IDS_VERSION") + " " + versionInfo.FileVersion;
            if (!string.IsNullOrEmpty(versionInfo.LegalCopyright))
            {
                Copyright = versionInfo.LegalCopyright;
            }

            InitCommand();
            // The manager is process-wide; Dispose(bool) removes this handler again.
            LiveUpdateManager.Instance.LiveUpdateState += LiveUpdateCallback;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so commands and the manager subscription
        /// exist before the strategy is stored; a report arriving in between is dropped by the null
        /// check in LiveUpdateCallback.
        /// </summary>
        public MainWindowViewModel(ILiveUpdateStrategy iStrategy)
            : this()
        {
            this.iStrategy = iStrategy;
        }

        ~MainWindowViewModel()
        {
            // Takes the same path as Dispose(true), since Dispose(bool) does not look at its flag.
            Dispose(false);
        }

        /// <summary>
        /// Cancels any transfer, tears the manager down and signals completion so waiters are
        /// released, without raising an Exit action.
        /// </summary>
        public void StopAll()
        {
            LiveUpdateManager.Instance.Cancel();
            LiveUpdateManager.Instance.Destory();
            StrategyCompletedEvent.Set();
        }

        private void InitCommand()
        {
            // UpdateNewVersionCommand is also executed from LiveUpdateCallback in retry mode, so
            // OnUpdateNewVersion runs both from the user and from update reports.
            UpdateNewVersionCommand = new DelegateCommand(OnUpdateNewVersion);
            SkipVersionCommand = new DelegateCommand(OnSkipVersion);
            CancelDownloadCommand = new DelegateCommand(OnCancelDownload);
            TryDownloadCommand = new DelegateCommand(OnTryDownload);
            // These two take a parameter: the caller name for OnExit and the force flag for
            // OnLaunch.
            ExitCommand = new DelegateCommand<object>(OnExit);
            LaunchCommand = new DelegateCommand<object>(OnLaunch, CanExcute);
        }

        public void RunStrategy()
        {
            if (iStrategy == null)
            {
                return;
            }
            // Init receives this view model before Run so the strategy can reach its commands;
            // NullUpdateStrategy relies on that to execute ExitCommand.
            iStrategy.Init(this);
            iStrategy.Run();
        }

        /// <summary>
        /// Always true, so LaunchCommand is always enabled.
        /// </summary>
        protected bool CanExcute(object parameter)
        {
            return true;
        }

        private void RaiseAction(ActionEventArgs args)
        {
            // Copying the delegate first means a subscriber removed on another thread between the
            // check and the call cannot cause a null invocation.
            var handler = Action;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void LiveUpdateCallback(LiveUpdateProcess process)
        {
            if (iStrategy == null)
            {
                return;
            }

            switch (process.State)
            {
                case enumLiveUpdateProcessState.StateCheckLiveUpdate:
                    var product = LiveUpdateManager.Instance.LiveUpdateProduct;
                    // True only when a product exists and its version is marked as skipped.
                    bool isSkipVersion = product != null && product.IsSkipVersion;
                    // When Creator is "talriza" (compared case-insensitively), a skipped version
                    // is offered anyway.
                    if (string.Compare(iStrategy.Creator, "talriza", true) == 0)
                    {
                        isSkipVersion = false;
                    }

                    // A product whose version is not skipped counts as an update; a null product
                    // or a skipped version is shown as up to date.
                    if (product != null && !isSkipVersion)
                    {
                        if (!isInRetryModel)
                        {
                            // MainInfo becomes two lines: the newest version, then the text of
                            // PackageSize.
                            MainInfo = product.NewestVersion;
                            MainInfo += Environment.NewLine;
                            MainInfo = MainInfo + product.PackageSize.ToString();
                            ReleaseNoteLink = product.ReleaseNotesURL;
                            CurrentUIState = UIState.NewVersionExist;
                        }
                        else
                        {
                            // Retry path: the user already chose to update, so the prompt is
                            // skipped, the mask raised by OnTryDownload is hidden, the browser is
                            // shown again and the download starts directly.
                            isInRetryModel = false;
                            CurrentUIState = UIState.Downloading;
                            RaiseAction(new ActionEventArgs(true, ACTION_HIDEMASK));
                            RaiseAction(new ActionEventArgs(true, ACTION_SHOWWEBBROWSER));
                            UpdateNewVersionCommand.Execute(null);
                        }
                    }
                    else
                    {
                        CurrentUIState = UIState.UpToDate;
                    }
                    // Runs after either outcome of the check.
                    IsFirstTimeConnectToServer = false;
                    break;
                case enumLiveUpdateProcessState.StateCheckNetwork:
                    // Only failures are handled here; a successful network check only reaches the
                    // strategy.
                    if (!process.IsSuccess)
                    {
                        IsFirstTimeConnectToServer = false;
                        // A repeated failure would hit the setter's equality guard and redraw
                        // nothing, so the error UI is shown directly to reload its text and raise
                        // ACTION_HIDEMASK again, hiding the mask that OnTryDownload showed.
                        if (CurrentUIState == UIState.NetWorkError)
                        {
                            ShowNetWorkErrorUI();
                        }
                        CurrentUIState = UIState.NetWorkError;
                    }
                    break;
                case enumLiveUpdateProcessState.StateDownloading:
                    // The first progress report switches to Downloading; later ones are no-ops in
                    // the setter and only copy the product's progress.
                    CurrentUIState = UIState.Downloading;
                    Progress = LiveUpdateManager.Instance.LiveUpdateProduct.Progress;
                    break;
                case enumLiveUpdateProcessState.StateDownloadEnd:
                    // Success leads to the install prompt, failure to the retry prompt.
                    CurrentUIState = process.IsSuccess ? UIState.Launch : UIState.DownloadFailed;
                    break;
            }

            // Forwarded for every report, including states the switch does not handle, after the
            // view model has updated its own state.
            iStrategy.ExcuteEvent(process);
        }

        private void ChangeUIPresentation(UIState state)
        {
            // States not listed here leave the displayed text unchanged.
            switch (state)
            {
                case UIState.NewVersionExist:
                    ShowNewVersionExistUI();
                    break;
                case UIState.Downloading:
                    ShowDownloadingUI();
                    break;
                case UIState.DownloadFailed:
                    ShowDownloadFailedUI();
                    break;
                case UIState.Launch:
                    ShowLaunchUI();
                    break;
                case UIState.TalriZaAppExist:
                    ShowKillMainAppUI();
                    break;
                case UIState.UpToDate:
                    ShowUpToDateUI();
                    break;
                case UIState.NetWorkError:
                    ShowNetWorkErrorUI();
                    break;
            }
        }

        private void ShowNewVersionExistUI()
        {
            IsShowReleaseNote = true;
            ActionInfo = Utility.Utility.LoadString("IDS_UPDATE_FOUNDNEWVERSION");
            // The only state that raises ACTION_NEWVERSIONEXIST, and only when the state actually
            // changes to NewVersionExist.
            RaiseAction(new ActionEventArgs(true, ACTION_NEWVERSIONEXIST));
        }

        private void ShowDownloadingUI()
        {
            IsShowReleaseNote = true;
            ActionInfo = Utility.Utility.LoadString("IDS_UPDATE_DONWLOADING");
        }

        private void ShowDownloadFailedUI()
        {
            IsShowReleaseNote = true;
            ActionInfo = Utility.Utility.LoadString("IDS_UPDATE_TRYDOWNLOAD");
        }

        private void ShowLaunchUI()
        {
            IsShowReleaseNote = true;
            ActionInfo = Utility.Utility.LoadString("IDS_UPDATE_TOINSTALL");
        }

        private void ShowKillMainAppUI()
        {
            // Clears the version text and asks listeners to hide the browser so the prompt to exit
            // the running app stands alone.
            ActionInfo = Utility.Utility.LoadString("IDS_UPDATE_EXITMAINAPP");
            MainInfo = string.Empty;
            IsShowReleaseNote = false;
            RaiseAction(new ActionEventArgs(true, ACTION_HIDEWEBBROWSER));
        }

        private void ShowUpToDateUI()
        {
            ActionInfo = Utility.Utility.LoadString("IDS_UPDATE_UPTODATENEW");
            MainInfo = string.Empty;
            IsShowReleaseNote = false;
        }

        private void ShowNetWorkErrorUI()
        {
            ActionInfo = Utility.Utility.LoadString("IDS_INTERNET_DISCONNECTION");
            MainInfo = string.Empty;
            IsShowReleaseNote = false;
            // Hides the mask so the error text is not covered after a retry.
            RaiseAction(new ActionEventArgs(true, ACTION_HIDEMASK));
        }

        /// <summary>
        /// Public so code outside this class can raise NotifyUIVisibility; nothing in this class
        /// calls it.
        /// </summary>
        public void OnNotifyUIVisibility(MainWindowVisibilityEventArgs args)
        {
            var handler = NotifyUIVisibility;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnUpdateNewVersion()
        {
            LiveUpdateManager.Instance.Download();
        }

        private void OnSkipVersion()
        {
            // Marked as a user action, since only SkipVersionCommand reaches this method.
            LiveUpdateManager.Instance.SkipThisVersion();
            RaiseAction(new ActionEventArgs(true, ACTION_SKIPVERSION) { Poster = ActionEventArgs.Caller.UserCaller });
        }

        private void OnCancelDownload()
        {
            LiveUpdateManager.Instance.Cancel();
            RaiseAction(new ActionEventArgs(true, ACTION_CANCELDOWNLOAD) { Poster = ActionEventArgs.Caller.UserCaller });
        }

        private void OnTryDownload()
        {
            LiveUpdateManager.Instance.Cancel();
            IsFirstTimeConnectToServer = true;
            // Retry sequence: cancel the current work, reset the progress flags and text, hide the
            // browser, show the mask, then check again; the retry flag makes the next successful
            // check start downloading without a prompt.
            isInRetryModel = true;
            IsShowReleaseNote = false;
            ActionInfo = string.Empty;
            MainInfo = string.Empty;
            RaiseAction(new ActionEventArgs(true, ACTION_HIDEWEBBROWSER) { Poster = ActionEventArgs.Caller.UserCaller });
            RaiseAction(new ActionEventArgs(true, ACTION_SHOWMASK) { Poster = ActionEventArgs.Caller.UserCaller });
            LiveUpdateManager.Instance.StartCheck(false);
        }

        private void OnExit(object parameter)
        {
            // Signalled before the Exit action is raised, so waiters are released even if a
            // handler throws.
            StrategyCompletedEvent.Set();
            string callerName = parameter == null ? string.Empty : parameter.ToString();
            ActionEventArgs.Caller poster;
            // Only the exact text UserCaller marks a user exit; any other value, null included, is
            // treated as a background exit.
            switch (callerName)
            {
                case "UserCaller":
                    poster = ActionEventArgs.Caller.UserCaller;
                    break;
                default:
                    poster = ActionEventArgs.Caller.BackgroundCaller;
                    break;
            }
            RaiseAction(new ActionEventArgs(true, ACTION_EXIT) { Poster = poster });
        }

        private void OnLaunch(object isForceLaunch)
        {
            // Convert.ToBoolean maps null to false, so a command without a parameter is not
            // forced.
            bool forceLaunch = Convert.ToBoolean(isForceLaunch);
            // While the related app is running and launch is not forced, the UI switches to the
            // prompt asking to exit it instead of launching.
            if (Utility.Utility.DoesTalriZaAppExist() && !forceLaunch)
            {
                CurrentUIState = UIState.TalriZaAppExist;
                return;
            }
            LiveUpdateManager.Instance.Launch();
        }

        public bool IsShowWindow()
        {
            // Without a strategy the window is always shown; otherwise the strategy decides.
            return iStrategy == null || iStrategy.IsShowWindow();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Uninitializes the strategy and then removes the manager handler, whether called from
            // Dispose or from the finalizer.
            if (iStrategy != null)
            {
                iStrategy.Uninit();
            }
            LiveUpdateManager.Instance.LiveUpdateState -= LiveUpdateCallback;
        }
    }
}
