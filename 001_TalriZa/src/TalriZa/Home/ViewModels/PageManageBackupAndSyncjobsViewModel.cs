/*
 * Builds and updates the rows of the manage-jobs page from the data manager singleton. On
 * construction it makes sure the sync and backup job lists are filled and creates one row per job,
 * skipping jobs whose name contains a fixed marker string. Each row gets the backup entries that
 * share its job GUID, and jobs already running in the core window are then marked as started.
 * Later engine updates arrive through Refresh, SetRunBackupProgress and SetJobStatus. Each of
 * these matches rows by job name and updates every row with that name.
 */
using System.Collections.ObjectModel;
using System.Linq;
using TalriZa.Models;
using TalriZa.ViewModels;
using NBEngineLib;
using TalriZa.Messaging;
using System;
using EnableState = TalriZa.Home.UIJobData.EnableState;

namespace TalriZa.Home.ViewModels
{
    public class PageManageBackupAndSyncjobsViewModel : ViewModelBase
    {
        /// <summary>
        /// The setter raises no change notification, so rows are added to the existing collection
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<ManageJobsListItemViewModel> _manageJobsListCollection;
        public ObservableCollection<ManageJobsListItemViewModel> ManageJobsListCollection
        {
            get { return _manageJobsListCollection; }
            set { _manageJobsListCollection = value; }
        }

        public ObservableCollection<UIJobData> BackupList
        {
            get
            {
                return DataManager.DataManagerInstance.BackUpList;
            }
        }
        
        public PageManageBackupAndSyncjobsViewModel()
        {
            this._manageJobsListCollection = new ObservableCollection<ManageJobsListItemViewModel>();

            InitManageJobsListCollection();
        }

        /// <summary>
        /// Keeps only entries flagged as backup list items whose JobGuid matches the row's job;
        /// e.g. three backups of job A and two of job B give row A a list of three.
        /// </summary>
        private void InitBackupDataList(ManageJobsListItemViewModel manageJobsListItemViewModel)
        {
            manageJobsListItemViewModel.BackUpDataList
                = new ObservableCollection<UIJobData>(
                        DataManager.DataManagerInstance.BackUpList.Where(
                           (backupData) =>
                           {
                               return backupData.IsBackupList
                                   && backupData.JobGuid == manageJobsListItemViewModel.UIJobData.JobGuid;
                           }));
        }

        /// <summary>
        /// Loads the job definition from filePath only to learn its name; the matching rows then
        /// get their enable state updated from jobstatus and their backup list rebuilt from the
        /// data manager's current list.
        /// </summary>
        public void Refresh(JobStatus jobstatus, string filePath) 
        {
            // The 'as' yields null only if JobData does not implement IJobData, and then nothing
            // is refreshed.
            IJobData job = new JobData() as IJobData;
            if (job == null)
            {
                return;
            }
            job.Load(READ_DATA_TYPES.RD_DEFAULT, filePath, false, true);
            
            UIJobData uiJobData = new UIJobData(job, true);
            
            // Jobs carrying the same marker that is skipped when the list is built are ignored
            // here too.
            if (uiJobData.Name.Contains("Ellemex LIVEBackup"))
            {
                return;
            }

            ManageJobsListCollection.Where((manageJobsListItemViewModel) =>
                {
                    return manageJobsListItemViewModel.UIJobData.Name == uiJobData.Name;
                }).ToList()
                .ForEach((manageJobsListItemViewModel) =>
                    {
                        UpdateStatus(jobstatus, manageJobsListItemViewModel);

                        manageJobsListItemViewModel.BackUpDataList
                                 = new ObservableCollection<UIJobData>(
                                         DataManager.DataManagerInstance.BackUpList.Where(
                                            (backupData) =>
                                            {
                                                return backupData.IsBackupList
                                                    && backupData.JobGuid == manageJobsListItemViewModel.UIJobData.JobGuid;
                                            }));
                    });
        }
        /// <summary>
        /// On failure or completion, a job with no schedule type becomes disabled and a daily,
        /// weekly or monthly job becomes enabled; other statuses and other job types leave the
        /// state unchanged.
        /// </summary>
        private void UpdateStatus(NBEngineLib.JobStatus jobStatus, ManageJobsListItemViewModel item)
        {
            if (jobStatus == JobStatus.eJobFailed || jobStatus == JobStatus.eJobCompleted)
            {
                if (item.UIJobData.JobType == 0 || item.UIJobData.JobType == JobType.eJobNoType)
                {
                    item.UIJobData.JobEnableState = EnableState.Disabled;
                }
                else if (item.UIJobData.JobType == JobType.eJobDaily || item.UIJobData.JobType == JobType.eJobWeekly || item.UIJobData.JobType == JobType.eJobMonthly)
                {
                    item.UIJobData.JobEnableState = EnableState.Enabled;
                }
            }
        }

        private void InitManageJobsListCollection()
        {
            // Lists already marked as initialized are not filled again, so a second page reuses
            // the loaded lists.
            if (!DataManager.DataManagerInstance.SyncJobListInitialized)
            {
                DataManager.DataManagerInstance.FillSyncJobList(NBHistoryListType.eNBListSync);
            }

            if (!DataManager.DataManagerInstance.BackupJobListInitialized)
            {
                DataManager.DataManagerInstance.FillBackUpJobList(NBHistoryListType.eNBListJob);
            }

            foreach (var jobItem in DataManager.DataManagerInstance.JobList)
            {
                if (jobItem.Name.Contains("Ellemex LIVEBackup"))
                {
                    continue;
                }
                ManageJobsListItemViewModel manageJobsListItemViewModel = new ManageJobsListItemViewModel();
                manageJobsListItemViewModel.UIJobData = jobItem;

                InitBackupDataList(manageJobsListItemViewModel);

                ManageJobsListCollection.Add(manageJobsListItemViewModel);
            }

            // Runs after every row exists, because it matches running jobs against the row
            // collection.
            InitRunningJobList();
        }

        /// <summary>
        /// Asks the instance manager, when it is a hide window manager, for entries that describe
        /// jobs running in the core window; returns early when there is no core window or no list.
        /// </summary>
        private void InitRunningJobList()
        {
            IHideWindowManager hwm = App.NBInstanceManager as IHideWindowManager;
            if (hwm != null)
            {
                if (hwm.IsCoreWindowExist() == 0)
                {
                    return;
                }

                Array nameProgressList = hwm.GetNBCoreWindowExistNameProgressList() as Array;
                if (nameProgressList == null)
                {
                    return;
                }
                int nameProgressLen = nameProgressList.Length;

                if (nameProgressList.Length > 0)
                {
                    for (int i = 0; i < ManageJobsListCollection.Count; i++)
                    {
                        ManageJobsListItemViewModel j = ManageJobsListCollection[i];

                        for (int k = 0; k < nameProgressLen; k++)
                        {
                            string v = nameProgressList.GetValue(k).ToString();
                            // An entry is used only when splitting it on '?' gives exactly four
                            // fields and the first equals the row's job name; the second field is
                            // the percent, e.g. "Docs?37?x?y" gives "37%" and progress 37.
                            string[] vName = v.Split('?');
                            if (vName.Length == 4 && vName[0].Equals(j.UIJobData.Name))
                            {
                                j.JobPercent = vName[1] + "%";
                                j.JobProgress = int.Parse(vName[1]);
                                j.JobExecutionStatus = JobStatus.eJobStarted;
                                // A running job is shown as enabled whatever its stored state.
                                j.UIJobData.JobEnableState = EnableState.Enabled;
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Sets the percent text and the progress of every row named jobName and marks it as
        /// started, which shows its progress panel.
        /// </summary>
        public void SetRunBackupProgress(string jobName, int nProgress, string jobType, string backupType)
        {
            string jobPercent = string.Empty;
            jobPercent = nProgress.ToString() + "%";

            ManageJobsListCollection.Where((manageJobsListItemViewModel) =>
                {
                    return manageJobsListItemViewModel.UIJobData.Name == jobName;
                }).ToList().ForEach((manageJobsListItemViewModel) =>
                    {
                        manageJobsListItemViewModel.JobPercent = jobPercent;
                        manageJobsListItemViewModel.JobProgress = nProgress;
                        manageJobsListItemViewModel.JobExecutionStatus = JobStatus.eJobStarted;
                    });
        }

        /// <summary>
        /// jobStatus must be the exact, case-sensitive name of a JobStatus member or a numeric
        /// string, since Enum.Parse throws otherwise; e.g. "eJobCompleted" hides the row's progress
        /// panel.
        /// </summary>
        public void SetJobStatus(string jobName, string jobStatus, string jobType, string backupType)
        {
            ManageJobsListCollection.Where((manageJobsListItemViewModel) =>
                {
                    return manageJobsListItemViewModel.UIJobData.Name == jobName;
                }).ToList().ForEach((manageJobsListItemViewModel) =>
                    {
                        manageJobsListItemViewModel.JobExecutionStatus
                            = (JobStatus)Enum.Parse(typeof(JobStatus), jobStatus);
                    });
        }
    }
}
