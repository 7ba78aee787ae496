using System;

namespace BIUCore.Models
{
    /// <summary>
    /// A backup job of the backup core, with the time it last ran.
    /// </summary>
    public class BackupJob : Job
    {
        public BackupJob()
        {
            Type = JobType.Backup;
        }

        /// <summary>
        /// MinValue while the job has never run.
        /// </summary>
        public DateTime LastRunTime { get; set; }
    }
}
