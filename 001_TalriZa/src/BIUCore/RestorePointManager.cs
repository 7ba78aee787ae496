// Part of the stand-in for the backup core: the restore points are recorded by the core's job
// runner, which is not part of this program, so none are recorded here.
using System;
using System.Collections.Generic;
using System.Linq;
using BIUCore.Error;
using BIUCore.Models;
using TalriZa.Modules.Restore.Models;

namespace BIUCore
{
    /// <summary>
    /// The backup core's jobs by their files, and the restore points of its backup jobs: one entry
    /// a job, holding the job as it was at each of its backups.
    /// </summary>
    public class RestorePointManager
    {
        private readonly UIJobManager jobManager;
        private readonly List<RestorePoint> restorePoints = new List<RestorePoint>();

        public RestorePointManager(UIJobManager jobManager)
        {
            this.jobManager = jobManager;
        }

        /// <summary>
        /// The backup or sync job stored in the job file; null when no job of the core is stored
        /// there. The path is compared without regard to case.
        /// </summary>
        public Job LoadRestorePoint(string jobFilePath)
        {
            if (string.IsNullOrEmpty(jobFilePath))
            {
                return null;
            }

            return jobManager.BackupJobList.Cast<Job>().Concat(jobManager.SyncJobList)
                .FirstOrDefault(job => string.Equals(job.JobFilePath, jobFilePath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Hands out the restore points of all backup jobs; the caller picks the entry of its job.
        /// </summary>
        public ErrorCode LoadRestorePointWithJob(BackupJob job, ref IList<RestorePoint> points)
        {
            points = new List<RestorePoint>(restorePoints);
            return ErrorCode.NoError;
        }

        public void DeleteAllRestorePoint(BackupJob job)
        {
            if (job == null)
            {
                return;
            }

            restorePoints.RemoveAll(point => point.BackupJob != null && string.Equals(point.BackupJob.JobID, job.JobID, StringComparison.OrdinalIgnoreCase));
        }
    }
}
