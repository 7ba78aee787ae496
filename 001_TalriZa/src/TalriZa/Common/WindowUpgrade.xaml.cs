/*
 * Shows an upgrade page in an embedded browser, or a no-connection state when the connectivity
 * check fails. The constructor checks connectivity once, picks the title, binds the window to
 * itself and builds a default address carrying the executing assembly's file version. ShowDialog,
 * when connected, attaches the browser's navigation handlers and starts a BackgroundWorker whose
 * DoWork posts the navigation back to the dispatcher behind a waiting mask. The Navigated handler
 * sets the browser to silent mode and reveals it. OnRetry re-checks connectivity and navigates
 * again, while OnLogin records a Login result that callers read through GetResult once the dialog
 * returns.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.ComponentModel;
using TalriZa.Commands;


namespace TalriZa.Common
{
    public partial class WindowUpgrade : CustomToolWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Field initializers run before the constructor body, so both titles are already loaded
        /// when the constructor picks one.
        /// </summary>
        String upgradeTitle = UtilityFunctions.LoadString("IDS_UPGRADETOPRO");
        String proFeatureTitle = UtilityFunctions.LoadString("IDS_UPGRADE_PROFEATURE");
        /// <summary>
        /// Stays ResultAction.Null (0) unless OnLogin runs.
        /// </summary>
        ResultAction Result { get; set;}
        /// <summary>
        /// Holds the versioned default address unless the (owner, uri) constructor replaces it, and
        /// DoWork reads it when it navigates.
        /// </summary>
        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                NotifyPropertyChanged("Source");
            }
        }
        public bool IsConnectedToInternet
        {
            get { return isConnectedToInternet; }
            set
            {
                isConnectedToInternet = value;
                NotifyPropertyChanged("IsConnectedToInternet");
            }
        }
        public string NoInternetDescription
        {
            get { return noInternetDescription; }
            set
            {
                noInternetDescription = value;
                NotifyPropertyChanged("NoInternetDescription");
            }
        }
        public string AppVersion
        {
            get { return appVersion; }
            set
            {
                appVersion = value;
                NotifyPropertyChanged("AppVersion");
            }
        }

        private Uri source;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Holds true until the constructor stores the result of the connectivity check.
        /// </summary>
        private bool isConnectedToInternet = true;
        private string noInternetDescription = UtilityFunctions.LoadString("IDS_UPGRADE_NONETWORK_DESCRIPTION");

        private string appVersion = string.Empty; 
        private string defaultUrl = "https://upgrade.example/r/iam-pc-upgrade";

        /// <summary>
        /// Null means the window closed without the login command being run.
        /// </summary>
        public enum ResultAction
        {
            Null = 0,

            Login = 1,
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Create a new WindowUpgrade object
        // Associate WindowUpgrade.xaml with this source code file.
        public WindowUpgrade()
        {
            InitializeComponent();

            // Connectivity is checked only here and in OnRetry, and the title is not changed again
            // after this.
            IsConnectedToInternet = UtilityFunctions.IsConnectedToInternet();
            if (IsConnectedToInternet)
            {
                this.Title = upgradeTitle;
            }
            else
            {
                this.Title = proFeatureTitle;
            }
            // The XAML binds to this window's own properties and commands.
            this.DataContext = this;


            // The commands run OnLogin and OnRetry.
            LoginCommand = new DelegateCommand(OnLogin);
            RetryCommand = new DelegateCommand(OnRetry);       

            // Get version
            Assembly asm = Assembly.GetExecutingAssembly();
            // Reads the file-version resource of the executing assembly's file on disk.
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(asm.Location);
            AppVersion = fileVersionInfo.FileVersion;
            // Build the default Uri
            defaultUrl = defaultUrl + "?v=" + fileVersionInfo.FileVersion;
            Source = new Uri(defaultUrl);
        }

        /// <summary>
        /// Owner is assigned only when a window is passed, so a null owner leaves it unset.
        /// </summary>
        public WindowUpgrade(Window owner)
            : this()
        {
            if (owner != null)
            {
                Owner = owner;
            }
        }

        public WindowUpgrade(Window owner, Uri uri)
            : this(owner)
        {
            // A null uri here makes DoWork skip navigation.
            Source = uri;

            // Determine if owner is null.
            if (this.Owner == null)
            {
                // With no owner given, the first open application window named "windowMain"
                // becomes the owner.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Name == "windowMain")
                    {
                        this.Owner = window;
                        break;
                    }
                }
            }
        }

        // Destroy the WindowUpgrade object
        ~WindowUpgrade()
        {
        }

        // Instantiates the object and shows the object modally
        public void ShowDialog()
        {
            // This method hides Window.ShowDialog, so it runs only when called through a
            // WindowUpgrade reference, and it discards the base method's result.
            if (IsConnectedToInternet)
            {
                NavigateToUir();
            }
            else
            {
                // Offline, the browser and the waiting mask stay collapsed.
                webBrowser.Visibility = Visibility.Collapsed;
                WaitingMask.Visibility = Visibility.Collapsed;
            }
            // Blocks until the window closes, after which GetResult reports the chosen action.
            base.ShowDialog();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detaches the handlers that NavigateToUir attaches.
            this.webBrowser.WebBrowserControl.Navigating -= WebBrowserControl_Navigating;
            this.webBrowser.WebBrowserControl.Navigated -= WebBrowserControl_Navigated;

            base.OnClosing(e);
        }
        private void WebBrowserControl_Navigating(object sender, NavigatingCancelEventArgs e)
        {
        }

        void WebBrowserControl_Navigated(object sender, NavigationEventArgs e)
        {
            bool bSilent = true;

            // Gets the private field of the WPF WebBrowser that holds its underlying ActiveX
            // IWebBrowser2 object.
            System.Reflection.FieldInfo fiIWebBrowser2 = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // If the field or its value is missing, the handler returns early and the browser is
            // not made visible.
            if (fiIWebBrowser2 == null)
                return;

            object objIWebBrowser2 = fiIWebBrowser2.GetValue(webBrowser.WebBrowserControl);

            if (objIWebBrowser2 == null)
                return;

            // Setting the IWebBrowser2 Silent property to true suppresses the control's dialog
            // boxes, such as script error prompts.
            objIWebBrowser2.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objIWebBrowser2, new object[] { bSilent });

            // Call on the main GUI thread to prevent slowness and wait.
            App.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
            new Action(() =>
            {
                // Once a page has been navigated to, the browser replaces the waiting mask.
                webBrowser.Visibility = Visibility.Visible;
                WaitingMask.Visibility = Visibility.Collapsed;
            }));

            
            
            Trace.WriteLine("WebBrowserControl_Navigated End.");
        }

        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unsubscribes both handlers from the worker once its work is done.
            this.backgroundWorker.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Runs on a worker thread, but the browser control has thread affinity, so the navigation
        /// is posted to the UI dispatcher and the worker ends almost at once.
        /// </summary>
        void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (null != Source)
            {
                App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        // show waiting mask
                        WaitingMask.Visibility = Visibility.Visible;
                        try
                        {
                            webBrowser.WebBrowserControl.Navigate(Source);
                        }
                        catch(Exception)
                        {
                            // A failed Navigate is tried once more, and a second exception is not
                            // caught here.
                            webBrowser.WebBrowserControl.Navigate(Source);
                        }
                    }));
            }

            // Cancellation only marks the result as cancelled, because the posted navigation has
            // already been queued.
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Loads about:blank in a Windows Forms browser, polls IsBusy every 500 ms, then reads
        /// navigator.userAgent from the DOM window through late-bound calls.
        /// </summary>
        private string GetDefaultUserAgent()
        {
            System.Windows.Forms.WebBrowser webBrowser1 = new System.Windows.Forms.WebBrowser();
            webBrowser1.Navigate("about:blank");
            while (webBrowser1.IsBusy)
            {
                System.Threading.Thread.Sleep(500);
            }

            object document = webBrowser1.Document.Window.DomWindow;
            Type type = document.GetType();
            object navigator = type.InvokeMember("navigator", System.Reflection.BindingFlags.GetProperty, null,
                 document, null);
            Type navigatorType = navigator.GetType();
            object userAgent = navigatorType.InvokeMember("userAgent", System.Reflection.BindingFlags.GetProperty, null,
                 navigator, null);

            return userAgent.ToString();
        }

        public void NavigateToURL(Uri source)
        {
            Uri theURL = source;
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(theURL);
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                using (Stream stream = resp.GetResponseStream())
                {
                    // Decodes with the response's declared character set, and an empty or unknown
                    // name throws into the catch below.
                    using (StreamReader streamReader = new StreamReader(stream, Encoding.GetEncoding(resp.CharacterSet)))
                    {
                        string html = streamReader.ReadToEnd();
                        // Non-ASCII characters become numeric entities before the markup is passed
                        // to NavigateToString.
                        html = ConvertExtendedASCII(html);

                        webBrowser.WebBrowserControl.NavigateToString(html);
                    }
                }
            }
            catch (System.Exception exp)
            {
                // Any failure, whether in the request, the decoding or the navigation, is traced
                // and swallowed, leaving the browser unchanged.
                Trace.WriteLine("NavigateToURL exception: {0}", exp.Message);
            }
        }

        /// <summary>
        /// Works per UTF-16 code unit, and a null argument throws at ToCharArray.
        /// </summary>
        public static string ConvertExtendedASCII(string HTML)
        {
            string retVal = "";
            char[] s = HTML.ToCharArray();
            foreach (char c in s)
            {
                // Each character above 127 becomes a decimal entity; for example, 'é' (233)
                // becomes "&#233;". Empty input returns "".
                if (Convert.ToInt32(c) > 127) retVal += "&#" + Convert.ToInt32(c) + ";"; else retVal += c;
            }
            return retVal;
        }

        // Return the result action
        public ResultAction GetResult()
        {
            return Result;
        }

        /// <summary>
        /// Each call attaches the navigation handlers and replaces the worker. A busy worker is
        /// only asked to cancel before its reference is dropped.
        /// </summary>
        private void NavigateToUir()
        {          
            webBrowser.WebBrowserControl.Navigating += WebBrowserControl_Navigating;
            webBrowser.WebBrowserControl.Navigated += WebBrowserControl_Navigated;
            // Check if worker is running
            if (backgroundWorker != null)
            {
                if (backgroundWorker.IsBusy)
                {
                    backgroundWorker.CancelAsync();
                }

                backgroundWorker = null;
            }

            // Initialize BackgroundWorker
            backgroundWorker = new BackgroundWorker();
            // CancelAsync throws InvalidOperationException unless WorkerSupportsCancellation is
            // true.
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        public DelegateCommand LoginCommand
        {
            get;
            set;
        }

        public DelegateCommand RetryCommand
        {
            get;
            set;
        }

        public void OnLogin()
        {
            // The result is set before Close so that it is in place when ShowDialog returns.
            Result = ResultAction.Login;
            Close();
        }

        public void OnRetry()
        {
            // The browser is made visible only later, by the Navigated handler.
            IsConnectedToInternet = UtilityFunctions.IsConnectedToInternet();   
            if (IsConnectedToInternet)
                NavigateToUir();
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
