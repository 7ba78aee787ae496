/*
 * A check box subclass that adds no behaviour of its own: it holds hover and progress brushes,
 * image sizes, progress content and a running flag as dependency properties for a style or
 * template to bind to. The inherited IsChecked state still toggles on click.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace UIControls
{
    public class BackupButton : CheckBox
    {
        #region DependencyProperty

        /// <summary>
        /// The brush defaults are shared system brushes: transparent for the hover and progress
        /// backgrounds, and white for the progress foreground.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundProperty =
           DependencyProperty.Register("HoverBackground", typeof(Brush), typeof(BackupButton), new UIPropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty ProgressBackgroundProperty =
           DependencyProperty.Register("ProgressBackground", typeof(Brush), typeof(BackupButton), new UIPropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty ProgressForegroundProperty =
          DependencyProperty.Register("ProgressForeground", typeof(Brush), typeof(BackupButton), new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// The boxed default must be a double to match typeof(double), because registration rejects
        /// a default of another type, such as the int 211. Width and height share the same 211
        /// default.
        /// </summary>
        public static readonly DependencyProperty LoadImageHeightProperty =
          DependencyProperty.Register("LoadImageHeight", typeof(double), typeof(BackupButton), new UIPropertyMetadata((double)211.0));

        public static readonly DependencyProperty LoadImageWidthProperty =
         DependencyProperty.Register("LoadImageWidth", typeof(double), typeof(BackupButton), new UIPropertyMetadata((double)211.0));

        /// <summary>
        /// Typed as object with a null default, so it can hold a string, an element or any other
        /// content.
        /// </summary>
        public static readonly DependencyProperty ProgressContentProperty =
           DependencyProperty.Register("ProgressContent", typeof(object), typeof(BackupButton), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsRunningProperty =
          DependencyProperty.Register("IsRunning", typeof(bool), typeof(BackupButton), new UIPropertyMetadata(false, IsRunningPropertyChangedCallBack));

        private static void IsRunningPropertyChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }



        #endregion

        #region Public
        /// <summary>
        /// Bindings, styles and animations call GetValue and SetValue directly, so logic added to
        /// these wrappers would not run for them.
        /// </summary>
        public object ProgressContent
        {
            get { return GetValue(ProgressContentProperty); }
            set { SetValue(ProgressContentProperty, value); }
        }

        public Brush HoverBackground
        {
            get { return (Brush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        public Brush ProgressBackground
        {
            get { return (Brush)GetValue(ProgressBackgroundProperty); }
            set { SetValue(ProgressBackgroundProperty, value); }
        }

        public Brush ProgressForeground
        {
            get { return (Brush)GetValue(ProgressForegroundProperty); }
            set { SetValue(ProgressForegroundProperty, value); }
        }

        public double LoadImageWidth
        {
            get { return (double)GetValue(LoadImageWidthProperty); }
            set { SetValue(LoadImageWidthProperty, value); }
        }

        public double LoadImageHeight
        {
            get { return (double)GetValue(LoadImageHeightProperty); }
            set { SetValue(LoadImageHeightProperty, value); }
        }

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public BackupButton()
        {
            // Pointing DefaultStyleKey at this type makes WPF look up the style keyed by
            // BackupButton instead of the CheckBox one.
            this.DefaultStyleKey = typeof(BackupButton);
        }

    }

        #endregion
}
