/*
 * Contract for a notification backend that sends title/content toasts and reports their
 * activation.
 */
using System;

namespace TalriZa.Notification
{
    interface INotifierAdapter
    {
        void Uninitialize();
        
        void SendNotification(string title, string content);

        event EventHandler<ToastActivedEventArgs> OnActived;
    }
}
