using System.Collections.Generic;
using BIUCore.Models;

namespace TalriZa.Modules.Restore.Models
{
    /// <summary>
    /// The restore points of one backup job: the job as it was at each of its backups.
    /// </summary>
    public class RestorePoint
    {
        public RestorePoint(BackupJob backupJob)
        {
            BackupJob = backupJob;
            RestorePointList = new List<BackupJob>();
        }

        public BackupJob BackupJob { get; private set; }

        public IList<BackupJob> RestorePointList { get; private set; }
    }
}
