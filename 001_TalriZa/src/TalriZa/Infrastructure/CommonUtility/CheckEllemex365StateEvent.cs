using Microsoft.Practices.Prism.Events;

namespace TalriZa.Infrastructure.CommonUtility
{
    /// <summary>
    /// Published when a job finds the Ellemex 365 subscription no longer valid, so the shell checks
    /// the licence again.
    /// </summary>
    public class CheckEllemex365StateEvent : CompositePresentationEvent<Ellemex365StateEventArgs>
    {
    }
}
