using Microsoft.Practices.Prism.Events;

namespace TalriZa.Modules.Backup.Helpers
{
    /// <summary>
    /// Asks the views that list the jobs' sources to load them again; the payload names the job,
    /// or is null for all jobs.
    /// </summary>
    public class UpdateJobSourcesEvent : CompositePresentationEvent<object>
    {
    }
}
