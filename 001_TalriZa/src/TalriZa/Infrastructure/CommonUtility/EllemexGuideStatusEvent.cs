using Microsoft.Practices.Prism.Events;

namespace TalriZa.Infrastructure.CommonUtility
{
    /// <summary>
    /// Published when the live guide is switched on or off, or asked to open.
    /// </summary>
    public class EllemexGuideStatusEvent : CompositePresentationEvent<EllemexGuideStatusEventArgs>
    {
    }
}
