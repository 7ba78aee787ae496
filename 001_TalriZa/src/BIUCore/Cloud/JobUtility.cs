using System;
using System.Linq;
using BIUCore.Models;

namespace BIUCore.Cloud
{
    /// <summary>
    /// Finds the backup job the user has selected.
    /// </summary>
    public static class JobUtility
    {
        /// <summary>
        /// The id of the backup job selected on the home view; null while none is.
        /// </summary>
        public static string SelectedBackupJobID { get; set; }

        /// <summary>
        /// The selected backup job, or null when none is selected or it is gone.
        /// </summary>
        public static BackupJob GetSelectedBackupJobByID()
        {
            string id = SelectedBackupJobID;
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            return DataManager.UIJobManagerInstance.BackupJobList.FirstOrDefault(job => string.Equals(job.JobID, id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
