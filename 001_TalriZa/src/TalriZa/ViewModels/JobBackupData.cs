/*
 * Pairs one UIJobData item with a list of further UIJobData items, both exposed as plain settable
 * properties with no checks.
 */
using System.Collections.Generic;
using TalriZa.Home;

namespace TalriZa.ViewModels
{
    internal class JobBackupData
    {
        #region CONSTRUCTORS
        public JobBackupData()
        {
            // The list starts empty rather than null, but its setter accepts any value, null
            // included.
            backupDataList = new List<UIJobData>();
        }
        #endregion // CONSTRUCTORS

        #region PRIVATE MEMBER
        private UIJobData jobData;
        private List<UIJobData> backupDataList;
        #endregion

        #region PROPERTIES
        public UIJobData JobData
        {
            get
            { return jobData; }
            set
            { jobData = value; }
        }

        public List<UIJobData> BackupDataList
        {
            get
            {
                return backupDataList;
            }
            set
            {
                backupDataList = value;
            }
        }
        #endregion
    }
}
