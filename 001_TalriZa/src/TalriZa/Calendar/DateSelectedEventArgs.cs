using System.Windows;

namespace TalriZa.Calendar
{
    /// <summary>
    /// Defines DateSelectedEventArgs
    /// </summary>
    public class DateSelectedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Gets or sets the type of the date selection
        /// </summary>
        /// <value>The type of the selection.</value>
        public DateSelectionType SelectionType { get; set; }

        /// <summary>
        /// Default constructor for DateSelectedEventArgs
        /// </summary>
        public DateSelectedEventArgs()
        {
            // Without a routed event the selection type defaults to a single click, and the raiser
            // assigns RoutedEvent before raising.
            SelectionType = DateSelectionType.SingleClick;
        }

        /// <summary>
        /// Creates a new instance of DateSelectedEventArgs class
        /// </summary>
        /// <param name="routedEvent">The routed event</param>
        /// <param name="type">The selection type</param>
        public DateSelectedEventArgs(RoutedEvent routedEvent, DateSelectionType type) : base(routedEvent)
        {
            // Source is left unset, so WPF fills it in with the raising element when the event is
            // raised.
            this.SelectionType = type;
        }

        /// <summary>
        /// Creates a new instance of DateSelectedEventArgs class
        /// </summary>
        /// <param name="routedEvent">The routed event</param>
        /// <param name="source">The source</param>
        /// <param name="type">The selection type</param>
        public DateSelectedEventArgs(RoutedEvent routedEvent, object source, DateSelectionType type) : base(routedEvent, source)
        {
            // Source is given here, so handlers see this value rather than the raising element.
            this.SelectionType = type;
        }
    }
}
