using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// The title bar of a window that draws its own frame: it shows the window's title (unless given
    /// other content), moves the window when dragged and maximizes or restores it on a double click.
    /// </summary>
    public class WindowHeader : ContentControl
    {
        public WindowHeader()
        {
            Loaded += WindowHeader_Loaded;
        }

        private void WindowHeader_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null && Content == null && BindingOperations.GetBindingExpression(this, ContentProperty) == null)
            {
                SetBinding(ContentProperty, new Binding("Title") { Source = window });
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            Window window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }

            if (e.ClickCount == 2 && window.ResizeMode != ResizeMode.NoResize)
            {
                window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
            else if (e.ButtonState == MouseButtonState.Pressed)
            {
                window.DragMove();
            }
        }
    }
}
