/*
 * A popup window that shows a message, waiting or result page, or an HTML address, in its
 * framePages frame, chosen by its view model's DisplayMode. The view model must be set as
 * DataContext before Loaded and must implement INotifyPropertyChanged and ICommonWindowViewModel.
 * On load the window subscribes to the view model and shows the current mode, and each later
 * "DisplayMode" change navigates again. The pages are created on first use and then reused, all
 * sharing the window's DataContext. Closing is refused while the view model's CanClose returns
 * false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using UIControls;
using System.Diagnostics;

namespace TalriZa.SmartPhone.CommonWindow
{
    /// <summary>
    /// Interaction logic for CommonWindow.xaml
    /// </summary>
    public partial class CommonWindow : PopupWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Each cached page stays null until its mode is first shown. After that the same instance
        /// is reused.
        /// </summary>
        WaitingPage _waitingPage;
        MessagePage _messagePage;
        ResultPage _resultPage;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        /// <summary>
        /// NavigateTo handles each of these four values. Any other value makes it throw
        /// NotSupportedException.
        /// </summary>
        public enum DisplayMode
        {            
            DisplayMessage,
            DisplayWaiting,
            DisplayResult,
            DisplayHtml,
        }

        public CommonWindow()
        {
            // Don't show in TaskBar.
            this.ShowInTaskbar = false;
            InitializeComponent();
        }

        ~CommonWindow()
        {
            // Any exception from clearing the DataContext during finalization is caught and
            // written to Trace, so none escapes the finalizer.
            try
            {
                this.DataContext = null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Before close window, check whether there are any needs to be closed.
            ICommonWindowViewModel viewModel = this.DataContext as ICommonWindowViewModel;
            // Only a view model implementing ICommonWindowViewModel can veto closing. A
            // DataContext of any other type never blocks it.
            if (viewModel != null && !viewModel.CanClose())
            {
                e.Cancel = true;
            }

            // The base method runs even after a cancel, so it sees e.Cancel already set.
            base.OnClosing(e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            if (this.DataContext == null)
            {
                // The checks run in this order: DataContext set, then INotifyPropertyChanged, then
                // ICommonWindowViewModel. The subscription is added before the last check, so it
                // is already attached if that check throws.
                throw new ArgumentNullException("Please set  CommonWindow's view model.");
            }

            INotifyPropertyChanged dataModel = this.DataContext as INotifyPropertyChanged;
            if (dataModel == null)
            {
                throw new ArgumentNullException("Please implement ICommonWindowViewModel for your CommonWindow's view model.");
            }

            // Begin monitoring.
            dataModel.PropertyChanged += new PropertyChangedEventHandler(CommonWindow_PropertyChangedEventHandler);

            ICommonWindowViewModel commonData = this.DataContext as ICommonWindowViewModel;
            if (commonData == null)
            {
                throw new ArgumentNullException("Please implement ICommonWindowViewModel for your CommonWindow's view model.");
            }

            // Display the first page.
            NavigateTo(commonData.DisplayMode);
        }

        private void Window_UnLoaded(object sender, RoutedEventArgs e)
        {
            INotifyPropertyChanged dataModel = this.DataContext as INotifyPropertyChanged;
            if (dataModel != null)
            {
                // End Monitoring.
                dataModel.PropertyChanged -= new PropertyChangedEventHandler(CommonWindow_PropertyChangedEventHandler);
            }
        }

        protected override bool CanCloseWindow()
        {
            var viewModel = this.DataContext as ICommonWindowViewModel;
            // This requires the DataContext to implement ICommonWindowViewModel. Otherwise
            // viewModel is null and the call throws NullReferenceException.
            bool closingStatus = viewModel.CanClose();

            return closingStatus;
        }

        protected override void OnCloseWindow()
        {
            // Close then runs OnClosing, which asks CanClose again, so a successful close calls
            // CanClose twice.
            if (this.CanCloseWindow())
            {
                this.Close();
            }
        }

        void CommonWindow_PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The mode is read again from the DataContext rather than from sender. Changes to
                // every other property are ignored.
                case "DisplayMode":
                    ICommonWindowViewModel commonData = this.DataContext as ICommonWindowViewModel;
                    NavigateTo(commonData.DisplayMode);
                    break;
            }
        }

        private void NavigateTo(DisplayMode mode)
        {
            // The Close button is shown again on every navigation. The waiting branch hides it
            // only at the moment it first creates the waiting page.
            this.IsShowCloseButton = true;
            Object navigateTarget = null;
            
            switch (mode)
            {
                case DisplayMode.DisplayMessage:
                    if (_messagePage == null)
                    {
                        // Each page type needs its own view model interface. The check runs only
                        // when the page is first created.
                        if (this.DataContext is IMessagePageViewModel)
                        {
                            _messagePage = new MessagePage();
                            _messagePage.DataContext = this.DataContext;
                        }
                        else
                        {
                            throw new ArgumentNullException("Please implement IMessagePageViewModel for your CommonWindow's view model.");
                        }
                    }

                    navigateTarget = _messagePage;

                    break;
                case DisplayMode.DisplayWaiting:
                    if (_waitingPage == null)
                    {
                        if (this.DataContext is IWaitingPageViewModel)
                        {
                            _waitingPage = new WaitingPage();

                            // Disable clicking the Close button.
                            this.IsShowCloseButton = false;

                            _waitingPage.DataContext = this.DataContext;
                        }
                        else
                        {
                            throw new ArgumentNullException("Please implement IWaitingPageViewModel for your CommonWindow's view model.");
                        }
                    }

                    navigateTarget = _waitingPage;

                    break;

                case DisplayMode.DisplayResult:
                    if (_resultPage == null)
                    {
                        if (this.DataContext is IResultPageViewModel)
                        {
                            _resultPage = new ResultPage();
                            _resultPage.DataContext = this.DataContext;
                        }
                        else
                        {
                            throw new ArgumentNullException("Please implement IResultPageViewModel for your CommonWindow's view model.");
                        }
                    }

                    navigateTarget = _resultPage;

                    break;
                case DisplayMode.DisplayHtml:
                    // HTML mode caches nothing and navigates the frame directly. SourceUrl must be
                    // an absolute URI string, or the Uri constructor throws UriFormatException.
                    var viewModel = DataContext as IHtmlPageViewModel;
                    if (viewModel == null)
                    {
                        throw new ArgumentNullException("Please implement IResultPageViewModel for your CommonWindow's view model.");
                    }

                    framePages.Navigate(new Uri(viewModel.SourceUrl));
                    break;
                default:
                    throw new NotSupportedException("this mode not supported!");
            }


            // navigateTarget is set only by the three page modes, so HTML mode skips this second
            // navigation.
            if (navigateTarget != null)
            {
                //Navigate to the content.
                framePages.Navigate(navigateTarget);
            }
        }
    }
}
