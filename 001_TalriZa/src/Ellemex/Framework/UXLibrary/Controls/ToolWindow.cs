using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// A dialog window drawn by the "ToolWindowTemplate" resource when the application has one. In
    /// the template, PART_TitleCloseButton closes the window (hidden while IsCloseButtonHidden is
    /// set) and PART_TitleBar moves it.
    /// </summary>
    public class ToolWindow : Window
    {
        public static readonly DependencyProperty IsCloseButtonHiddenProperty = DependencyProperty.Register(
            "IsCloseButtonHidden", typeof(bool), typeof(ToolWindow), new PropertyMetadata(false, OnIsCloseButtonHiddenChanged));

        private ButtonBase closeButton;

        public bool IsCloseButtonHidden
        {
            get { return (bool)GetValue(IsCloseButtonHiddenProperty); }
            set { SetValue(IsCloseButtonHiddenProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            ControlTemplate template = TryFindResource("ToolWindowTemplate") as ControlTemplate;
            if (template != null)
            {
                Template = template;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (closeButton != null)
            {
                closeButton.Click -= CloseButton_Click;
            }

            closeButton = GetTemplateChild("PART_TitleCloseButton") as ButtonBase;
            if (closeButton != null)
            {
                closeButton.Click += CloseButton_Click;
                UpdateCloseButton();
            }

            UIElement titleBar = GetTemplateChild("PART_TitleBar") as UIElement;
            if (titleBar != null)
            {
                titleBar.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
            }
        }

        private static void OnIsCloseButtonHiddenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ToolWindow)d).UpdateCloseButton();
        }

        private void UpdateCloseButton()
        {
            if (closeButton != null)
            {
                closeButton.Visibility = IsCloseButtonHidden ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
