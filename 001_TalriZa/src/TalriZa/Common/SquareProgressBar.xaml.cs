using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for SquareProgressBar.xaml
    /// </summary>
    public partial class SquareProgressBar : UserControl
    {
        /// <summary>
        /// Registers ProgressValue as an int defaulting to 0; each change is forwarded to
        /// UpdateProgress through the callback, which also runs for bindings and styles.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty =
             DependencyProperty.Register(
            "ProgressValue",
            typeof(int),
            typeof(SquareProgressBar),
            new UIPropertyMetadata(0, VaulePropertyChanged));

        // Using a DependencyProperty as the backing store for ProgressValue.  This enables animation, styling, binding, etc...       
        int millsecondesCurrent = 0;
        /// <summary>
        /// Length of the full colour sweep in milliseconds, matching the 1.5 second animations in
        /// the XAML.
        /// </summary>
        private readonly int totalTick = 1500;

        public SquareProgressBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps a percentage onto the storyboard so the sweep stops at that fraction of totalTick.
        /// Values below 0 or above 100 are ignored and leave the bar unchanged.
        /// </summary>
        private void UpdateProgress(int nProgressValue)
        {
            double fProgressValue = nProgressValue / 100.0;
            if (fProgressValue < 0 || fProgressValue > 1)
            {
                return;
            }
            // The storyboard comes from the BeginStoryboard declared in the Loaded trigger. It is
            // null until that trigger has supplied one, and then no progress is shown.
            Storyboard storyboard = this.beginStroyBoard.Storyboard;

            if (storyboard != null)
            {
                //邊寬度=400pix，顏色動畫時間為0~1500毫秒
                int msProgressValue = (int)(fProgressValue * totalTick);
                TimeSpan? time = storyboard.BeginTime;
                // A negative BeginTime starts the storyboard as if it were already that far in.
                // The previous end point becomes the start, so the bar grows from where it was
                // instead of restarting at zero.
                TimeSpan retValue = new TimeSpan(0, 0, 0, 0, millsecondesCurrent * -1);
                storyboard.BeginTime = retValue;
                // Caps the run at the new point. For example, 40 gives 0.4 × 1500 = 600 ms of the
                // 1500 ms sweep.
                storyboard.Duration = new TimeSpan(0, 0, 0, 0, msProgressValue);
                // Remembered so the next call can resume from here.
                this.millsecondesCurrent = msProgressValue;
                storyboard.Begin();
            }
        }

        public int ProgressValue
        {
            get
            {
                return (int)GetValue(ProgressValueProperty);
            }
            set
            {
                SetValue(ProgressValueProperty, value);
            }
        }

        private static void VaulePropertyChanged(object sender,
                     DependencyPropertyChangedEventArgs e)
        {
            int nNewValue = (int)(e.NewValue);
            SquareProgressBar ctl = sender as SquareProgressBar;
            ctl.UpdateProgress(nNewValue);
        }
    }
}
