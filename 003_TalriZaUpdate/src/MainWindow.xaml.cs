/*
 * The updater's main window. Its constructor places a browser overlay over BdBrowser, and the
 * constructor that takes arguments turns the command line into a caller, picks an update strategy
 * from it, and binds a view model. The view model raises named Action messages. The window maps
 * them to application shutdown, release-note navigation, overlay visibility and the waiting masks,
 * and runs each one on the UI dispatcher. When the overlay finishes loading a page, it is resized
 * over BdBrowser and the waiting mask is hidden.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using TalriZaUpdate.CustomerControl;
using TalriZaUpdate.Event;
using TalriZaUpdate.Model;
using TalriZaUpdate.Strategy;
using TalriZaUpdate.Utility;

namespace TalriZaUpdate
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : NormalWindow
    {
        private WebBrowserOverlayEX wbo;
        private MainWindowViewModel viewModel;

        public MainWindow()
        {
            InitializeComponent();

            if (wbo == null)
            {
                // The overlay shows itself only once this window is visible, because its
                // constructor waits for the owner to become visible.
                wbo = new WebBrowserOverlayEX(BdBrowser);
                wbo.WebBrowser.Navigated += fwb_Navigated;
            }
        }

        /// <summary>
        /// this() runs first, so the overlay exists before the view model is wired. Only this
        /// constructor sets viewModel, and ShowWindow and OnClosing both use it.
        /// </summary>
        public MainWindow(string[] paramters)
            : this()
        {
            ApplicationCallerParamter para = Utility.Utility.GetApplicationCallerParamter(paramters);          
            ILiveUpdateStrategy strategy = StrategyFactory.CreateLiveUpdateStrategy(para);

            viewModel = new MainWindowViewModel(strategy);
            viewModel.Action += viewModel_Action;
            viewModel.NotifyUIVisibility += viewModel_NotifyUIVisibility;
            DataContext = viewModel;
        }

        private void NormalWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void NormalWindow_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        public void ShowWindow()
        {
            // The strategy runs first, and only then does the view model decide whether the window
            // is shown or hidden.
            viewModel.RunStrategy();
            if (viewModel.IsShowWindow())
            {
                this.Show();
            }
            else
            {
                this.Hide();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The overlay is torn down only if it has loaded. The Navigated handler is removed
            // before Dispose stops and disposes the browser, and Close comes last.
            if (wbo != null && wbo.IsLoaded)
            {
                wbo.WebBrowser.Navigated -= fwb_Navigated;
                wbo.Dispose();
                wbo.Close();
                wbo = null;
            }

            // The window unsubscribes before StopAll, so any Action raised while stopping is not
            // handled here.
            viewModel.Action -= viewModel_Action;
            viewModel.NotifyUIVisibility -= viewModel_NotifyUIVisibility;
            viewModel.StopAll();

            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }


        void viewModel_Action(object sender, ActionEventArgs args)
        {
            switch (args.Message)
            {
                case "SkipVersion":
                case "CancelDownload":
                case "Exit":
                    // Exit requests are queued with BeginInvoke rather than run right away. When
                    // the background caller posts one, the application shuts down with code -1
                    // only if this window is hidden. A posted exit never closes a window the user
                    // can see. Any other poster always shuts down.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            if (args.Poster == ActionEventArgs.Caller.BackgroundCaller)
                            {
                                if (!IsVisible)
                                {
                                     Application.Current.Shutdown(-1);
                                }
                            }
                            else
                            {
                                Application.Current.Shutdown(-1);
                            }

                        }));
                    break;
                case "NewVersionExist":
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // An empty ReleaseNoteLink leaves everything unchanged. Otherwise the load
                        // mask appears, IsShowReleaseNote is cleared, and the overlay starts
                        // loading the notes.
                        if (viewModel.ReleaseNoteLink.Length > 0)
                        {
                            LoadWebMask.Visibility = Visibility.Visible;

                            viewModel.IsShowReleaseNote = false;

                            wbo.WebBrowser.Navigate(viewModel.ReleaseNoteLink);
                        }

                    }));
                    break;
                case "HideWebbrowser":
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // Hiding and showing depend on IsShowReleaseNote: the overlay is hidden
                        // only while it is false. It is shown and reloaded with the link only
                        // while it is true.
                        if (!viewModel.IsShowReleaseNote)
                        {
                            wbo.Visibility = Visibility.Hidden;
                        }
                    }));
                    break;

                case "ShowWebbrowser":
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        if (viewModel.IsShowReleaseNote)
                        {
                            wbo.Visibility = Visibility.Visible;

                            wbo.WebBrowser.Navigate(viewModel.ReleaseNoteLink);
                        }
                    }));
                    break;
                case "ShowMask":
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        WaitingMask.Visibility = Visibility.Visible;
                    }));
                    break;
                case "HideMask":
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        WaitingMask.Visibility = Visibility.Hidden;
                    }));
                    break;
            }

        }      

        /// <summary>
        /// Hidden and Collapsed both hide the window. Each request runs synchronously on the UI
        /// dispatcher.
        /// </summary>
        void viewModel_NotifyUIVisibility(object sender, MainWindowVisibilityEventArgs args)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    switch (args.Visibility)
                    {
                        case Visibility.Visible:
                            this.Show();
                            break;
                        case Visibility.Hidden:
                        case Visibility.Collapsed:
                            this.Hide();
                            break;
                    }
                }));
        }

        void fwb_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            if (wbo != null)
            {
                // DocumentCompleted is attached from here, so the completion handler runs only
                // after a navigation has happened.
                wbo.WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            }
        }

        void WebBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    // When a page finishes, BdBrowser is revealed first so the overlay can be
                    // resized to its laid-out area. Then the waiting mask is removed. Any
                    // exception is ignored.
                    BdBrowser.Visibility = Visibility.Visible;

                    if(wbo != null)
                    {
                        wbo.AutoReSize();
                    }

                    WaitingMask.Visibility = Visibility.Hidden;

                    Trace.WriteLine("docEvents_onreadystatechange complete.");
                }));                
            }
            catch (Exception)
            {
            }            
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // The link opens outside the app, and a failure to start it is ignored. Handled is
                // set either way, so the window itself never navigates.
                Process.Start(e.Uri.AbsoluteUri);
            }
            catch
            {
            }

            e.Handled = true;
        }
    }
}
