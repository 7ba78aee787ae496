using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace TalriZa.Commands
{
    /// <summary>
    /// Attached properties that run TheCommandToRun when the public CLR event named by
    /// RoutedEventName fires on the element.
    /// </summary>
    public static class SingleEventCommand
    {
        #region TheCommandToRun

        /// <summary>
        /// TheCommandToRun Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty TheCommandToRunProperty =
            DependencyProperty.RegisterAttached("TheCommandToRun", typeof(ICommand), typeof(SingleEventCommand),
                                                new FrameworkPropertyMetadata((ICommand)null));

        /// <summary>
        /// Gets the TheCommandToRun property.  
        /// </summary>
        public static ICommand GetTheCommandToRun(DependencyObject d)
        {
            return (ICommand)d.GetValue(TheCommandToRunProperty);
        }

        /// <summary>
        /// Sets the TheCommandToRun property.  
        /// </summary>
        public static void SetTheCommandToRun(DependencyObject d, ICommand value)
        {
            d.SetValue(TheCommandToRunProperty, value);
        }

        #endregion

        #region RoutedEventName

        /// <summary>
        /// RoutedEventName Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty RoutedEventNameProperty =
            DependencyProperty.RegisterAttached("RoutedEventName", typeof(string), typeof(SingleEventCommand),
                new FrameworkPropertyMetadata(string.Empty, OnRoutedEventNameChanged));

        /// <summary>
        /// Gets the RoutedEventName property. 
        /// </summary>
        public static string GetRoutedEventName(DependencyObject d)
        {
            return (string)d.GetValue(RoutedEventNameProperty);
        }

        /// <summary>
        /// Sets the RoutedEventName property.  
        /// </summary>
        public static void SetRoutedEventName(DependencyObject d, string value)
        {
            d.SetValue(RoutedEventNameProperty, value);
        }

        /// <summary>
        /// Handles changes to the RoutedEventName property.
        /// </summary>
        private static void OnRoutedEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null or empty name is ignored, so clearing the property attaches nothing.
            string newName = (string)e.NewValue;
            if ((d == null) || string.IsNullOrEmpty(newName))
                return;	// Handle case where the binding was removed.
            // Each name change creates a new hooker that remembers the element, so the command can
            // be read from the element when the event fires.
            EventHooker eventHooker = new EventHooker();
            eventHooker.ObjectWithAttachedCommand = d;

            // Find the user-specified routed event on this object.
            EventInfo ei = d.GetType().GetEvent(newName, BindingFlags.Public | BindingFlags.Instance);
            if (ei != null) {
                ei.RemoveEventHandler(d, eventHooker.GetNewEventHandlerToRunCommand(ei));
                ei.AddEventHandler(d, eventHooker.GetNewEventHandlerToRunCommand(ei));
                
            }
        }

        #endregion
    }
}
