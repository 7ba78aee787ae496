/*
 * Backs the About popup. It shows the application title and a version line, uses an AboutViewModel
 * as the binding data, and scrolls the application definition text when it is taller than its
 * canvas. The constructor loads the scrolling storyboard from the textbox's resources, so it must
 * run before the textbox's Loaded handler calls UpdateAnimation. UpdateAnimation first resets any
 * run it started earlier, then recomputes both animations from the current heights.
 */
using TalriZa.Infrastructure.EllemexAPIWrapper;
using TalriZa.NLogger;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Utilities.Common;

namespace TalriZa.About
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : TalriZa.Theme.CustomControl.PopupWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// Taken from the ApplicationDefinitionTextbox resources in the constructor. It is then
        /// reused and reconfigured on each UpdateAnimation call rather than recreated.
        /// </summary>
        Storyboard applicationDefinitionStoryboard;

        // Using a DependencyProperty as the backing store for AppTitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AppTitleProperty =
            DependencyProperty.Register("AppTitle", typeof(string), typeof(About), new UIPropertyMetadata(string.Empty));


        // Using a DependencyProperty as the backing store for AppVersion.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AppVersionProperty =
             DependencyProperty.Register("AppVersion", typeof(string), typeof(About), new UIPropertyMetadata(string.Empty));

        public string AppTitle
        {
            get { return (string)GetValue(AppTitleProperty); }
            set { SetValue(AppTitleProperty, value); }
        }

        public string AppVersion
        {
            get { return (string)GetValue(AppVersionProperty); }
            set { SetValue(AppVersionProperty, value); }
        }

        public About()
        {
            InitializeComponent();
            this.DataContext = new AboutViewModel();
            this.applicationDefinitionStoryboard = (Storyboard)this.ApplicationDefinitionTextbox.FindResource("ApplicationDefinitionStoryboard");
            // Under the Windows Store strategy the version stays empty. Otherwise it is the
            // localized version label, a space, and the product version.
            this.AppVersion = Utilities.Generation.GenerationManager.Instance.IsWindowsStoreStrategy ? string.Empty : ResourceProvider.LoadString("IDS_VERSION") + " " + Utility.GetProductVersion();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the link's absolute URI through the shell's default handler. A failure is
                // logged and not rethrown, and the event is marked handled either way.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("About View Hyperlink_RequestNavigate exception:", ex);
            }
            e.Handled = true;
        }

        private void ApplicationDefinitionTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateAnimation();
        }

        private void UpdateAnimation()
        {
            // A storyboard started earlier is paused and sought back to its start. New timings
            // then begin from a clean state instead of mid-scroll.
            if (this.storyboardRuns)
            {
                this.applicationDefinitionStoryboard.Pause(this);
                this.applicationDefinitionStoryboard.Seek(this, TimeSpan.FromSeconds(0), TimeSeekOrigin.BeginTime);
                this.storyboardRuns = false;
            }

            var textHeight = this.ApplicationDefinitionTextbox.ActualHeight;
            var containerHeight = this.ApplicationDefinitionCanvas.ActualHeight;
            this.ApplicationDefinitionContainer.Visibility = string.IsNullOrEmpty(this.ApplicationDefinitionTextbox.Text) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;

            // A height of zero or less means the canvas has no layout size yet. Text that already
            // fits needs no scrolling. Either way nothing starts, and the storyboard stays at its
            // reset start.
            if (containerHeight <= 0 || textHeight <= containerHeight)
            {
                return;
            }

            // The code expects the storyboard to hold at least two DoubleAnimation children. The
            // first scrolls the text out, and the second runs from the canvas height back to zero.
            var animProperty = (DoubleAnimation)this.applicationDefinitionStoryboard.Children[0];
            var animPropertyOver = (DoubleAnimation)this.applicationDefinitionStoryboard.Children[1];

            // Scroll time grows with line count. For example, 10 lines gives 12 seconds after a
            // fixed 4-second pause.
            double duration = ApplicationDefinitionTextbox.LineCount * 1.2;
            double delay = 4.0;
            animProperty.BeginTime = TimeSpan.FromSeconds(delay);
            animProperty.Duration = TimeSpan.FromSeconds(duration);
            animProperty.From = 0;
            animProperty.To = -textHeight;

            // This scales the second animation so it moves at the same rate as the first. For
            // example, with text 300 high, canvas 100 high and duration 12, durationOver =
            // 100/300*12 = 4. That is 25 units per second in both phases, and the second phase
            // starts at 16 seconds.
            double durationOver = containerHeight / textHeight * duration;
            animPropertyOver.BeginTime = TimeSpan.FromSeconds(delay + duration);
            animPropertyOver.Duration = TimeSpan.FromSeconds(durationOver);
            animPropertyOver.From = containerHeight;
            animPropertyOver.To = 0;

            // Passing true makes the storyboard controllable, which the Pause and Seek calls on a
            // later update rely on.
            this.applicationDefinitionStoryboard.Begin(this, true);
            this.storyboardRuns = true;
        }

        /// <summary>
        /// Set only after Begin, so the next UpdateAnimation knows it must reset a running
        /// storyboard first.
        /// </summary>
        private bool storyboardRuns;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
