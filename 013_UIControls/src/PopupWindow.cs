using System.Windows;
using System.Windows.Controls;

namespace UIControls
{
    /// <summary>
    /// Dialog window whose own close button (PART_CloseButton of its template) can be hidden; a
    /// click on it goes through OnCloseWindow, which closes only when CanCloseWindow allows it.
    /// </summary>
    public class PopupWindow : Window
    {
        public static readonly DependencyProperty IsShowCloseButtonProperty =
            DependencyProperty.Register("IsShowCloseButton", typeof(bool), typeof(PopupWindow), new FrameworkPropertyMetadata(true));

        public bool IsShowCloseButton
        {
            get { return (bool)GetValue(IsShowCloseButtonProperty); }
            set { SetValue(IsShowCloseButtonProperty, value); }
        }

        static PopupWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWindow), new FrameworkPropertyMetadata(typeof(PopupWindow)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button closeButton = GetTemplateChild("PART_CloseButton") as Button;
            if (closeButton != null)
            {
                closeButton.Click += (sender, e) => OnCloseWindow();
            }
        }

        protected virtual bool CanCloseWindow()
        {
            return true;
        }

        protected virtual void OnCloseWindow()
        {
            if (CanCloseWindow())
            {
                Close();
            }
        }
    }
}
