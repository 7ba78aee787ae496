using System;
using System.Windows;

namespace TalriZa.Infrastructure.CommonUtility
{
    /// <summary>
    /// The main window's way out. Closing it only hides it to the tray, unless the user has asked to
    /// quit (from the tray menu) or the licence closes the application.
    /// </summary>
    public static class ApplicationActionUtility
    {
        private static bool isCloseFromAlert;

        /// <summary>
        /// Raised once the main window has closed for good.
        /// </summary>
        public static event EventHandler MainWindowClosed;

        /// <summary>
        /// Brings a minimized main window back to its normal state, so it closes (and is next shown)
        /// in that state. With isCloseRequested the window's next Closing is let through; a later
        /// call with false leaves that request standing.
        /// </summary>
        public static void ResetMainWindowStatus(bool isCloseRequested)
        {
            if (isCloseRequested)
            {
                isCloseFromAlert = true;
            }

            Window mainWindow = Application.Current != null ? Application.Current.MainWindow : null;
            if (mainWindow != null && mainWindow.WindowState == WindowState.Minimized)
            {
                mainWindow.WindowState = WindowState.Normal;
            }
        }

        public static bool GetIsCloseFromAlert()
        {
            return isCloseFromAlert;
        }

        public static void NotifyMainWindowClose()
        {
            EventHandler handlers = MainWindowClosed;
            if (handlers != null)
            {
                handlers(null, EventArgs.Empty);
            }
        }
    }
}
