/*
 * Wraps a PasswordBox with a watermark: a template element named "textBlock" is hidden while the
 * box has focus, and otherwise shown only when the password is empty. Setting Password from code
 * and losing focus both run the same visibility check, and Focus is forwarded to the inner box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for WatermarkPasswordBox.xaml
    /// </summary>
    public partial class WaterMarkPasswordBox : UserControl
    {
        /// <summary>
        /// Registered without default metadata, so the watermark text is null until it is set.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty =
        DependencyProperty.Register("WatermarkText", typeof(String), typeof(WaterMarkPasswordBox));

        public WaterMarkPasswordBox()
        {
            this.InitializeComponent();
        }

        public String Password
        {
            get { return this.passwordBox.Password; }
            set
            {
                this.passwordBox.Password = value;
                // Re-checked here because otherwise only focus changes update the watermark.
                this.SetTextBlockVisibility();
            }
        }

        public String WaterMarkText
        {
            get { return (String)GetValue(WatermarkTextProperty); }
            set { SetValue(WatermarkTextProperty, value); }
        }

        public new void Focus()
        {
            this.passwordBox.Focus();
        }

        private void passwordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // FindName returns null when the template has no element named textBlock, so the
            // result is checked before use.
            UIElement element = this.passwordBox.Template.FindName("textBlock", this.passwordBox) as UIElement;

            if (element != null)
            {
                element.Visibility = Visibility.Hidden;
            }
        }

        private void passwordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.SetTextBlockVisibility();
        }

        private void SetTextBlockVisibility()
        {
            UIElement element = this.passwordBox.Template.FindName("textBlock", this.passwordBox) as UIElement;

            // A null password and an empty one both show the watermark.
            if (String.IsNullOrEmpty(this.Password))
            {
                if (element != null)
                {
                    element.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (element != null)
                {
                    element.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
