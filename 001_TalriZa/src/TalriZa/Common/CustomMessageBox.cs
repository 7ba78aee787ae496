using System.Linq;
using System.Windows;

namespace TalriZa.Common
{
    /// <summary>
    /// The application's message box: a modal message over the window the user works in.
    /// </summary>
    public static class CustomMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(null, messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Without an owner the box belongs to the application's active window, or to its main
        /// window when none is active.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (owner == null && Application.Current != null)
            {
                owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive)
                    ?? Application.Current.MainWindow;
            }

            if (owner != null && owner.IsVisible)
            {
                return MessageBox.Show(owner, messageBoxText, caption, button, icon);
            }

            return MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
