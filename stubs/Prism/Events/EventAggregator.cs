// Stands in for Prism 4's Microsoft.Practices.Prism.Events.EventAggregator.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Creates each event type on its first request and returns that instance afterwards. Exported
    /// to MEF as the one shared IEventAggregator.
    /// </summary>
    [Export(typeof(IEventAggregator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (this.events)
            {
                EventBase existing;
                if (!this.events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    this.events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }
}
