// Stands in for Prism 4's Microsoft.Practices.Prism.Events.EventBase: the common base of the events the event
// aggregator hands out.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Base of every event kept by an <see cref="IEventAggregator"/>.
    /// </summary>
    public abstract class EventBase
    {
    }
}
