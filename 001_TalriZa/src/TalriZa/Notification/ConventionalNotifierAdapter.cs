/*
 * Shows notifications as tray balloon tips with a warning icon through the application's
 * NotifyIcon; ToastActivedEventArgs carries an app user model id and an argument.
 */
using System;
using System.Windows;
using TalriZa.NLogger;

namespace TalriZa.Notification
{
    class ToastActivedEventArgs : EventArgs
    {
        internal string AppUserModelId
        {
            get;
            set;
        }

        internal string Argument
        {
            get;
            set;
        }
    }

    class ConventionalNotifierAdapter : INotifierAdapter
    {
        /// <summary>
        /// Read once when the adapter is created; if the application is not an App,
        /// SendNotification does nothing.
        /// </summary>
        App currentApp = Application.Current as App;

        public void SendNotification(string title,string content)
        {
            this.currentApp?.NotifyIcon?.ShowBalloonTip(title, content, TaskbarNotification.BalloonIcon.Warning);
        }

        public event EventHandler<ToastActivedEventArgs> OnActived;

        public void Uninitialize()
        {
            
        }
    }
}
