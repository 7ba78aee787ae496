/*
 * Code-behind for the feedback window. It creates its own view model as the DataContext and
 * forwards Loaded and Unloaded to it. Between those two events it listens for CloseWindowEvent, so
 * the view model can close the window by publishing that event without holding a reference to the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TalriZa.Theme.CustomControl;
using TalriZa.Feedback.Events;
using TalriZa.Infrastructure.Configurations;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace TalriZa.Feedback
{
    public partial class FeedbackView : NormalWindow
    {
        FeedbackViewModel ViewModel;

        IEventAggregator eventAggregator;

        public FeedbackView()
        {
            this.InitializeComponent();

            ViewModel = new FeedbackViewModel();
            this.DataContext = ViewModel;

            
        }

        private void NormalWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Loaded(sender, e);

            //Subscribe Event
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            if (eventAggregator != null)
            {
                // UIThread delivery runs Close on the dispatcher thread, whichever thread
                // publishes the event.
                eventAggregator.GetEvent<CloseWindowEvent>().Subscribe(OnCloseWindow, ThreadOption.UIThread);
            }
        }

        private void NormalWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            //UnsubscribeEvent
            if (eventAggregator != null)
            {
                // Unsubscribing here pairs with the subscription made in Loaded, so a closed
                // window no longer receives close requests.
                eventAggregator.GetEvent<CloseWindowEvent>().Unsubscribe(OnCloseWindow);
            }

            ViewModel.Unloaded(sender, e);
        }

        private void OnCloseWindow(object obj)
        {
            this.Close();
        }
    }
}
