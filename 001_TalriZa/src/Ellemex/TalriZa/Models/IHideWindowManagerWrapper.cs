/*
 * Declares one query that returns job progress entries as a list.
 */
using System.Collections.Generic;

namespace Ellemex.TalriZa.Models
{
    public interface IHideWindowManagerWrapper
    {
        List<JobProgressChangedEventArgs> QueryRunningJobs();
    }
}
