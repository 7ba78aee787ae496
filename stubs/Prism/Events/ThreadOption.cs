// Stands in for Prism 4's Microsoft.Practices.Prism.Events.ThreadOption: only the values the application uses.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// The thread on which a subscriber is called.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// Called on the thread that publishes.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// Queued to the WPF dispatcher of the application; called on the publishing thread when
        /// there is no application.
        /// </summary>
        UIThread
    }
}
