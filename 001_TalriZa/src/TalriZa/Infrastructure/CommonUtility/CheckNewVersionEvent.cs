using Microsoft.Practices.Prism.Events;

namespace TalriZa.Infrastructure.CommonUtility
{
    /// <summary>
    /// Published after every update check, whether or not a newer version was found.
    /// </summary>
    public class CheckNewVersionEvent : CompositePresentationEvent<NewVersionEventArgs>
    {
    }
}
