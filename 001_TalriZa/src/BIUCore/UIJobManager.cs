// Stands in for the job manager of the backup core, whose job runner is not part of this
// program: it keeps the core's backup and sync jobs, and no job of it ever runs.
using System;
using System.Collections.Generic;
using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore
{
    /// <summary>
    /// The backup core's backup and sync jobs.
    /// </summary>
    public class UIJobManager
    {
        private readonly List<BackupJob> backupJobList = new List<BackupJob>();
        private readonly List<Job> syncJobList = new List<Job>();

        /// <summary>
        /// Raised by the job runner each time a job changes its running state; the sender is the
        /// runner.
        /// </summary>
        public event EventHandler<Job> JobRunningStateChanged;

        public IList<BackupJob> BackupJobList
        {
            get { return backupJobList; }
        }

        public IList<Job> SyncJobList
        {
            get { return syncJobList; }
        }

        /// <summary>
        /// Removes the job; a job that is not there counts as removed.
        /// </summary>
        public ErrorCode DeleteBackupJob(BackupJob job)
        {
            backupJobList.Remove(job);
            return ErrorCode.NoError;
        }

        public ErrorCode DeleteSyncJob(Job job)
        {
            syncJobList.Remove(job);
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Stops the job if it runs, then calls onStopped (when given). No job of the core runs
        /// here, so there is nothing to stop.
        /// </summary>
        public void ForceStop(Job job, Action onStopped)
        {
            if (onStopped != null)
            {
                onStopped();
            }
        }

        /// <summary>
        /// Stops whatever job runs now, then calls onStopped (when given).
        /// </summary>
        public void ForceStopRunningJob(Action onStopped)
        {
            ForceStop(null, onStopped);
        }
    }
}
