using BIUCore;
using Microsoft.Practices.Prism.Events;

namespace TalriZa.Infrastructure.Events
{
    /// <summary>
    /// Published, with itself as the payload, whenever a job's running state changes.
    /// </summary>
    public class UIJobStatusChangedEvent : CompositePresentationEvent<UIJobStatusChangedEvent>
    {
        /// <summary>
        /// The job whose state changed.
        /// </summary>
        public Job Job { get; set; }
    }
}
