// Stands in for Prism 4's Microsoft.Practices.Prism.Events.IEventAggregator: only the members the application calls.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
