using Microsoft.Practices.Prism.Events;

namespace TalriZa.Infrastructure.Interface
{
    /// <summary>
    /// Published with the view the main region now shows (an IViewInfo when it has one).
    /// </summary>
    public class CurrentViewUpdatedEvent : CompositePresentationEvent<object>
    {
    }
}
