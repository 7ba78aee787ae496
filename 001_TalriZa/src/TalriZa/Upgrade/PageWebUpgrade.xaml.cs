/*
 * Hosts an upgrade wizard step as a WPF page that shows a web page in an embedded WinForms browser
 * overlay and watches whether the cloud account changes while the page is open. LoadData builds
 * the target address from the step's UpgradeSettingInfo and the signed-in account. Page_Loaded
 * checks connectivity, sets the title and login message, creates the overlay and starts navigation
 * on a BackgroundWorker, which hands the Navigate call to the dispatcher. While the page is
 * loaded, a 10-second timer asks the cloud instance to refresh. Each cloud notification compares
 * total space and plan ID against the values captured at load and navigates back when they differ,
 * or once Close has requested a refresh. New-window requests from the page open in the shell's
 * default handler, limited to http and https.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.TalriZa.Commands;
using TalriZa.Common;
using Ellemex.TalriZa.Navigation;
using TalriZa.Models;
using TalriZa.ViewModels;
using System.Windows.Threading;
using TalriZa.WindowsAPI;
using System.Reflection;
using TalriZa.Wizard;

namespace TalriZa.Upgrade
{
    public partial class PageWebUpgrade : Page, INotifyPropertyChanged, INavigationStepController
    {
        #region property
        public System.Windows.Input.ICommand CloseCommand { get; set; }
        public DelegateCommand LoginCommand { get; set; }
        public DelegateCommand RetryCommand { get; set; }

        private System.Uri source;
        /// <summary>
        /// The setter always raises PropertyChanged, even when the same Uri is assigned again.
        /// </summary>
        public System.Uri Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                NotifyPropertyChanged("Source");
            }
        }

        /// <summary>
        /// Starts as true and is refreshed by Page_Loaded and OnRetry. StartNavigate reads it to
        /// choose between navigating and hiding the browser.
        /// </summary>
        public bool IsConnectedToInternet
        {
            get { return _isConnectedToInternet; }
            set
            {
                _isConnectedToInternet = value;
                NotifyPropertyChanged("IsConnectedToInternet");
            }
        }

        public string NoInternetDescription
        {
            get { return _noInternetDescription; }
            set
            {
                _noInternetDescription = value;
                NotifyPropertyChanged("NoInternetDescription");
            }
        }

        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                _appVersion = value;
                NotifyPropertyChanged("AppVersion");
            }
        }

        /// <summary>
        /// Set to false once Close starts an account refresh, and reset to true on every load.
        /// </summary>
        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set
            {
                _isButtonEnabled = value;
                NotifyPropertyChanged("IsButtonEnabled");
            }
        }

        public string LoginMessage
        {
            get { return _loginMessage; }
            set
            {
                _loginMessage = value;
                NotifyPropertyChanged("LoginMessage");
            }
        }

        /// <summary>
        /// Both title strings are loaded once per page instance, when the fields are initialized.
        /// </summary>
        string upgradeTitle = UtilityFunctions.LoadString("IDS_UPGRADETOPRO");
        string proFeatureTitle = UtilityFunctions.LoadString("IDS_UPGRADE_PROFEATURE");
        private bool _isConnectedToInternet = true;
        private string _noInternetDescription = UtilityFunctions.LoadString("IDS_UPGRADE_NONETWORK_DESCRIPTION");
        private string _appVersion = string.Empty;
        private bool _isButtonEnabled = true;
        private string _loginMessage = UtilityFunctions.LoadString("IDS_ONLINE_TRYAGAIN");
        #endregion

        #region WebPage
        /// <summary>
        /// Base address for navigation. The constructor appends a version query to it, and LoadData
        /// replaces it entirely with the result of GetOriginalUrl.
        /// </summary>
        private string defaultUrl = "https://portal.example/r/iam-pc-upgrade";
        private UpgradeSettingInfo settingInfo;
        private BackgroundWorker backgroundWorker;
        private WebBrowserOverlay wbo;
        private System.Windows.Forms.WebBrowser fwb;
        /// <summary>
        /// Set by RefreshAccountInfo when Close is used. It makes the next cloud notification
        /// navigate back, and it stops Page_Unloaded from starting a second refresh.
        /// </summary>
        private bool isNeedRefreshAccountInfo = false;
        private string accountPlanID = string.Empty;

        private System.Windows.Threading.DispatcherTimer _timerRefreshAccount;
        /// <summary>
        /// Together with accountPlanID, this is a snapshot taken at load. It falls back to 0 and
        /// "1001" when there is no account, the same fallback IsAccountChanged uses.
        /// </summary>
        private long accountTotalSpace = 0;
        #endregion

        #region constructor, destructor or release

        public PageWebUpgrade()
        {
            InitializeComponent();
            this.wizardButtonBack.Content = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACK);

            LoginCommand = new DelegateCommand(OnLogin);
            RetryCommand = new DelegateCommand(OnRetry);
            CloseCommand = new DelegateCommand(OnClose);

            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Diagnostics.FileVersionInfo fvi =
                System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            // The file version of the executing assembly is used both for display and as a query
            // parameter.
            AppVersion = fvi.FileVersion;

            defaultUrl += "?v=" + fvi.FileVersion;
            Source = new Uri(defaultUrl);

            // The page is its own binding source, so XAML bindings to the commands and notifying
            // properties resolve against this instance.
            this.DataContext = this;

            // The handler is removed only in the finalizer, so notifications keep reaching this
            // instance while it is not on screen. GoBack then ignores them unless this page is
            // current.
            TalriZa.ViewModels.DataManager.MyCloudInstance.Notify += OnCloudNotify;

            // The timer is created once with a 10-second interval. Page_Loaded starts it and
            // Page_Unloaded stops it.
            if (_timerRefreshAccount == null)
            {
                _timerRefreshAccount = new System.Windows.Threading.DispatcherTimer();
                _timerRefreshAccount.Interval = new TimeSpan(0, 0, 10);
                _timerRefreshAccount.Tick += OnTimerRefreshAccount;
            }
        }

        /// <summary>
        /// The finalizer disposes any overlay still held and unsubscribes from cloud notifications.
        /// </summary>
        ~PageWebUpgrade()
        {
            if (wbo != null)
            {
                wbo.Dispose();
            }

            TalriZa.ViewModels.DataManager.MyCloudInstance.Notify -= OnCloudNotify;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // State is reset on every load because the same page can be loaded again after it was
            // unloaded. The browser and mask stay hidden until navigation begins or the document
            // completes.
            isNeedRefreshAccountInfo = false;
            IsButtonEnabled = true;
            this.BdBrowser.Visibility = Visibility.Collapsed;
            this.WaitingMask.Visibility = Visibility.Collapsed;
            IsConnectedToInternet = UtilityFunctions.IsConnectedToInternet();
            if (IsConnectedToInternet)
            {
                this.Title = upgradeTitle;
            }
            else
            {
                this.Title = proFeatureTitle;
            }

            bool isFreeAccount = false;
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null)
            {
                // The case-insensitive comparison treats plan ID "1001" as a free account in any
                // letter case.
                if (string.Compare(TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.PlanID,
                    "1001", true) == 0)
                {
                    isFreeAccount = true;
                }
            }

            // A signed-in free account gets the try-again text. A paid account or no sign-in gets
            // the login text.
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                if (isFreeAccount)
                {
                    LoginMessage = UtilityFunctions.LoadString("IDS_ONLINE_TRYAGAIN");
                }
                else
                {
                    LoginMessage = UtilityFunctions.LoadString("IDS_ONLINE_LOGIN");
                }
            }
            else
            {
                LoginMessage = UtilityFunctions.LoadString("IDS_ONLINE_LOGIN");
            }

            // The overlay is created lazily. Page_Unloaded disposes it and sets it to null, so
            // each load after an unload builds a fresh one with its handlers.
            if (wbo == null)
            {
                wbo = new WebBrowserOverlay(BdBrowser);
                // The object set as ObjectForScripting is reachable from page script as
                // window.external, which is how the page calls ShowWindowWithUrl.
                wbo.WebBrowser.ObjectForScripting = new IAMServerJsToClient();
                wbo.WebBrowser.BeforeNewWindow += new EventHandler(WebBrowser_BeforeNewWindow);
                wbo.WebBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(fwb_Navigating);
                wbo.WebBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(fwb_Navigated);
            }
            wbo.IsEnabled = true;

            // Snapshot of plan and space taken before navigation starts. IsAccountChanged later
            // compares the current account against these values.
            accountTotalSpace = (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null ? TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.TotalSpace : 0);
            accountPlanID = (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null ? TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.PlanID : "1001");

            StartNavigate();

            if (_timerRefreshAccount != null)
            {
                // The timer starts after navigation begins, so its first refresh request comes
                // about 10 seconds after load.
                _timerRefreshAccount.Start();
            }
        }

        void WebBrowser_BeforeNewWindow(object sender, EventArgs e)
        {
            // The event arguments are cast to the extended type, whose Url and Cancel are used
            // below.
            WebBrowserExtendedNavigatingEventArgs webBrowserExtendedNavigatingEventArgs =
                e as WebBrowserExtendedNavigatingEventArgs;
            Uri targetUri;
            // Only absolute http or https addresses are opened. A relative address or another
            // scheme such as mailto is dropped, but the request is still cancelled.
            if (Uri.TryCreate(webBrowserExtendedNavigatingEventArgs.Url, UriKind.Absolute, out targetUri)
                && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
            {
                ShellAPI.ShellExecute(IntPtr.Zero, "open", targetUri.AbsoluteUri, string.Empty,
                    string.Empty, WindowsAPI.ShellAPI.ShowCommands.SW_SHOWNORMAL);
            }
            // Always cancelled, so the embedded browser never opens a window of its own.
            webBrowserExtendedNavigatingEventArgs.Cancel = true;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_timerRefreshAccount != null)
            {
                _timerRefreshAccount.Stop();
            }

            // Starts one refresh when a signed-in account is present, unless Close already started
            // one.
            if (!isNeedRefreshAccountInfo && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                TalriZa.ViewModels.DataManager.MyCloudInstance.StartRefreshOnce();
            }

            // The overlay is torn down only when it reports IsLoaded. The handlers are removed
            // with fresh delegate instances, which works because delegate equality compares target
            // and method.
            if (wbo != null && wbo.IsLoaded)
            {
                wbo.WebBrowser.Navigating -= new System.Windows.Forms.WebBrowserNavigatingEventHandler(fwb_Navigating);
                wbo.WebBrowser.Navigated -= new System.Windows.Forms.WebBrowserNavigatedEventHandler(fwb_Navigated);
                wbo.Dispose();
                wbo.Close();
                wbo = null;
            }
        }

        /// <summary>
        /// Each tick requests a refresh only while an account is signed in. This lets a purchase
        /// made in the web page show up as a change in plan or space.
        /// </summary>
        private void OnTimerRefreshAccount(object sender, EventArgs e)
        {
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                TalriZa.ViewModels.DataManager.MyCloudInstance.StartRefreshOnce();
            }
        }

        private void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            // Notifications may arrive off the UI thread. The handler re-posts itself with the
            // same arguments through BeginInvoke and returns, so the checks below always run on
            // the dispatcher thread.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<object, CloudNotifyEventArgs>(OnCloudNotify), new Object[] { sender, e });
                return;
            }

            // After Close has requested a refresh, any notification navigates back, whether or not
            // the account changed.
            if (this.isNeedRefreshAccountInfo)
            {
                GoBack();
                return;
            }

            if (IsAccountChanged())
            {
                GoBack();
            }
        }

        /// <summary>
        /// Returns true when total space or plan ID differs from the load snapshot. For example,
        /// loaded as plan "1001" with 0 space, a notification showing a larger space or another
        /// plan ID gives true. This plan comparison is case-sensitive.
        /// </summary>
        private bool IsAccountChanged()
        {
            long totalSpace = (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null ? TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.TotalSpace : 0);
            string planID = (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null ? TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.PlanID : "1001");
            if (this.accountTotalSpace != totalSpace || (string.Compare(accountPlanID, planID) != 0))
            {
                return true;
            }
            return false;
        }

        private void GoBack()
        {
            WindowMain windowMain = System.Windows.Application.Current.MainWindow as WindowMain;
            // Navigates back only when the main window's current page has this page as its
            // DataContext, so notifications that arrive after the user has left do nothing.
            if (windowMain == null || windowMain.CurrentPage == null || windowMain.CurrentPage.DataContext != this)
            {
                return;
            }
            windowMain.NavigateBack(null);
        }

        #endregion

        #region WebBrowser event process

        void fwb_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            if (wbo != null)
            {
                // DocumentCompleted is attached here from the Navigated event of the overlay's
                // browser.
                wbo.WebBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            }
        }

        void WebBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // Invoke runs synchronously at Background priority. It shows the browser, resizes
                // the overlay and hides the waiting mask. Any exception from the dispatch is
                // swallowed.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(
                                                                 () =>
                                                                 {
                                                                     BdBrowser.Visibility = Visibility.Visible;
                                                                     if(wbo != null)
                                                                     {
                                                                         wbo.AutoReSize();
                                                                     }

                                                                     this.WaitingMask.Visibility = Visibility.Collapsed;
                                                                     System.Diagnostics.Trace.WriteLine("docEvents_onreadystatechange complete.");
                                                                 }));
            }
            catch (System.Exception ex)
            {
            }
        }

        void fwb_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
           
        }

        #endregion

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Both handlers are detached when the worker finishes, so the worker keeps no
            // reference to the page after it is dropped.
            backgroundWorker.DoWork -= new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// navigate web page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a pool thread, but the browser must be used on the UI thread. The
            // work is only to post the mask and the Navigate call through BeginInvoke, so DoWork
            // returns almost at once.
            if (null != Source)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() =>
                    {
                        this.WaitingMask.Visibility = Visibility.Visible;
                        try
                        {
                            // A navigation exception is swallowed, which leaves the waiting mask
                            // visible.
                            wbo.WebBrowser.Navigate(Source);
                            string strTrace = "Start to navigate to IAM web page, url is ";
                            strTrace += Source.OriginalString;
                            System.Diagnostics.Trace.WriteLine(strTrace);
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }));
            }

            // Cancellation is checked only after the navigation has been posted, so a cancelled
            // worker still navigates.
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
            }
        }
        #region onLogin
        /// <summary>
        /// A signed-in free account only triggers an account refresh, so a finished purchase is
        /// picked up. A paid account, or no sign-in at all, runs OpenCloudCommand.
        /// </summary>
        public void OnLogin()
        {
            bool isFreeAccount = false;
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null)
            {
                if (string.Compare(TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.PlanID,
                    "1001", true) == 0)
                {
                    isFreeAccount = true;
                }
            }

            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                if (isFreeAccount)
                {
                    TalriZa.ViewModels.DataManager.MyCloudInstance.StartRefreshOnce();
                }
                else
                {
                    TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.OpenCloudCommand.Execute(null);
                }
            }
            else
            {
                TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.OpenCloudCommand.Execute(null);
            }
        }
        #endregion

        #region oRetry
        public void OnRetry()
        {
            // Re-checks connectivity and navigates again when online. The title set in Page_Loaded
            // is left as it was.
            this.IsConnectedToInternet = UtilityFunctions.IsConnectedToInternet();
            if (IsConnectedToInternet)
            {
                NavigateToUri();
            }
        }
        #endregion

        #region onClose
        private void OnClose()
        {
            // A call from another thread is re-posted to the dispatcher and then returns, so
            // RefreshAccountInfo always runs on the UI thread.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(OnClose));
                return;
            }
            RefreshAccountInfo();
        }

        private void RefreshAccountInfo()
        {
            // When signed in, it hides and disables the overlay, shows the mask, disables the
            // buttons and requests a refresh. The resulting notification navigates back through
            // OnCloudNotify. Without a sign-in, it goes back at once.
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                isNeedRefreshAccountInfo = true;
                wbo.Visibility = Visibility.Collapsed;
                wbo.IsEnabled = false;
                WaitingMask.Visibility = Visibility.Visible;
                IsButtonEnabled = false;
                TalriZa.ViewModels.DataManager.MyCloudInstance.StartRefreshOnce();
            }
            else
            {
                GoBack();
            }
        }
        #endregion

        #region navigate to iam website
        private void StartNavigate()
        {
            // Offline, both the browser and the mask stay collapsed, leaving the page's offline
            // content in view.
            if (IsConnectedToInternet)
            {
                NavigateToUri();
            }
            else
            {
                BdBrowser.Visibility = Visibility.Collapsed;
                WaitingMask.Visibility = Visibility.Collapsed;
            }
        }

        private void NavigateToUri()
        {
            // A busy worker is only flagged for cancellation before being dropped, and a
            // navigation it already posted still runs. A new worker is created on every call.
            if (backgroundWorker != null)
            {
                if (backgroundWorker.IsBusy)
                {
                    backgroundWorker.CancelAsync();
                }
                backgroundWorker = null;
            }
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }
        #endregion

        #region Navigation

        private string GetOriginalUrl(UpgradeSettingInfo settingInfo)
        {
            // Builds the address with its query parameters. Email is escaped, while user ID and
            // affiliate ID are appended as they are, each only when non-empty and only for a
            // signed-in account. A null settingInfo throws at the Creator check, and LoadData
            // catches that.
            string url = "https://portal.example/r/iam-pc-upgrade?utm_source=NBIU%20PC";
            bool isAccountValid = false;
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null && TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                isAccountValid = true;
                string accountEmail = TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.Email;
                if (!string.IsNullOrEmpty(accountEmail))
                {
                    url += "&email=";
                    url += System.Uri.EscapeDataString(accountEmail);
                }

                string accountUserId = TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.UserID;
                if (!string.IsNullOrEmpty(accountUserId))
                {
                    url += "&userid=";
                    url += accountUserId;
                }

                string accountAffiliateId = TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.AffiliateID;
                if (!string.IsNullOrEmpty(accountAffiliateId))
                {
                    url += "&affiliateid=";
                    url += accountAffiliateId;
                }
            }

            bool isFreeAccount = false;
            if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null)
            {
                if (string.Compare(TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.PlanID, "1001", true) == 0)
                {
                    isFreeAccount = true;
                }
            }

            // The first matching branch appends one campaign term. For example, a Backup job with
            // no sign-in, an unmatched EventName and a weekly schedule gets the Weekly term. A
            // signed-in paid account with the same job gets nothing appended.
            if (settingInfo.Creator == UpgradeSettingInfo.JobCreator.Backup)
            {
                // EventName is compared, case-sensitively, with strings that are already
                // percent-encoded, so callers must pass names in that form.
                if ((isFreeAccount || !isAccountValid) && 0 == string.Compare(settingInfo.EventName, "Upgrade%20via%20NAS"))
                {
                    url += "&utm_medium=IAM%20-%20Target%20Selection&utm_term=NAS&utm_campaign=NBIU%20PC%20IAM";
                }
                else if (!isAccountValid && 0 == string.Compare(settingInfo.EventName, "Upgrade%20via%20not%20enough%20storage%20popup"))
                {
                    url += "&utm_medium=IAM%20-%20Target%20Selection&utm_term=Online%20Login&utm_campaign=NBIU%20PC%20IAM";
                }
                else if (isAccountValid && 0 == string.Compare(settingInfo.EventName, "Upgrade%20via%20not%20enough%20storage%20popup"))
                {
                     url += "&utm_medium=IAM%20-%20Target%20Selection&utm_term=Online%20More%20Storage&utm_campaign=NBIU%20PC%20IAM";
                }
                else if ((isFreeAccount || !isAccountValid) && (settingInfo.ScheduleType == NBEngineLib.JobType.eJobMonthly || settingInfo.ScheduleType == NBEngineLib.JobType.eJobMonthlyDOW))
                {
                    url += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Monthly&utm_campaign=NBIU%20PC%20IAM";
                }
                else if ((isFreeAccount || !isAccountValid) && settingInfo.ScheduleType == NBEngineLib.JobType.eJobWeekly)
                {
                    url += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Weekly&utm_campaign=NBIU%20PC%20IAM";
                }
                else if ((isFreeAccount || !isAccountValid) && settingInfo.ScheduleType == NBEngineLib.JobType.eJobDaily)
                {
                    url += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Daily&utm_campaign=NBIU%20PC%20IAM";
                }
                else if ((isFreeAccount || !isAccountValid) && settingInfo.ScheduleType == NBEngineLib.JobType.eJobContinuousFileBackup)
                {
                    url += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Continuously&utm_campaign=NBIU%20PC%20IAM";
                }
                else if ((isFreeAccount || !isAccountValid) && settingInfo.CompressionType != TalriZa.Backup.PageSettingsViewModel.CompressionTypes.None)
                {
                    url += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Compression&utm_campaign=NBIU%20PC%20IAM";
                }
                else if ((isFreeAccount || !isAccountValid) && settingInfo.IsEncryption)
                {
                    url += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Encryption&utm_campaign=NBIU%20PC%20IAM";
                }
            }
            else if (settingInfo.Creator == UpgradeSettingInfo.JobCreator.Sync)
            {
                // Sync jobs get a term only for a free account or no sign-in. Schedules other than
                // monthly, weekly, daily or continuous add nothing.
                if (isFreeAccount || !isAccountValid)
                {
                    if ((isFreeAccount || !isAccountValid) && (settingInfo.ScheduleType == NBEngineLib.JobType.eJobMonthly || settingInfo.ScheduleType == NBEngineLib.JobType.eJobMonthlyDOW))
                    {
                        url += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Monthly&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isFreeAccount || !isAccountValid) && settingInfo.ScheduleType == NBEngineLib.JobType.eJobWeekly)
                    {
                        url += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Weekly&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isFreeAccount || !isAccountValid) && settingInfo.ScheduleType == NBEngineLib.JobType.eJobDaily)
                    {
                        url += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Daily&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isFreeAccount || !isAccountValid) && settingInfo.ScheduleType == NBEngineLib.JobType.eJobContinuousFileBackup)
                    {
                        url += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Continuously&utm_campaign=NBIU%20PC%20IAM";
                    }
                }
            }

            return url;
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged on the calling thread. Bindings refresh only when the name
        /// matches a property exactly.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

        #region INavigationStepController Members

        /// <summary>
        /// Preprocessor, SaveData, LeaveTo and Close all return OK without doing any work.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            try
            {
                if (stepMyself != null)
                {
                    // UserData that is not an UpgradeSettingInfo becomes null. GetOriginalUrl then
                    // throws, the exception is logged, and Source keeps its previous address.
                    settingInfo = stepMyself.UserData as UpgradeSettingInfo;
                    defaultUrl = GetOriginalUrl(settingInfo);
                    // The version is appended again with "&", because GetOriginalUrl replaced the
                    // address that the constructor had built.
                    defaultUrl += "&v=";
                    defaultUrl += AppVersion;
                    Source = new Uri(defaultUrl);
                }
            }
            catch (System.Exception ex)
            {
                string format = "PageWebUpgrade translate UpgradeSettingInfo exception: {0}";
                string strTrace = string.Format(format, ex.Message);
                System.Diagnostics.Trace.WriteLine(strTrace);
            }
            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        #endregion

    }

    /// <summary>
    /// ComVisible is needed for the WinForms browser to expose this object to page script through
    /// ObjectForScripting.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class IAMServerJsToClient
    {
        /// <summary>
        /// Applies the same filter as BeforeNewWindow, opening only absolute http or https
        /// addresses in the shell. extraParam is ignored.
        /// </summary>
        public void ShowWindowWithUrl(string urlString, System.Object extraParam)
        {
            Uri targetUri;
            if (!Uri.TryCreate(urlString, UriKind.Absolute, out targetUri)
                || (targetUri.Scheme != Uri.UriSchemeHttp && targetUri.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }
            WindowsAPI.ShellAPI.ShellExecute(IntPtr.Zero, "open", targetUri.AbsoluteUri, string.Empty, string.Empty, WindowsAPI.ShellAPI.ShowCommands.SW_SHOWNORMAL);
        }
    }
}
