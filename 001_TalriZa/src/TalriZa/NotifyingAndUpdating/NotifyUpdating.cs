using System;
using System.Runtime.InteropServices;
using NBEngineLib;
using TalriZa.ViewModels;
using UIJobData = TalriZa.Home.UIJobData;

namespace TalriZa.NotifyingAndUpdating
{
    /// <summary>
    /// Brings the application's job and backup lists (DataManager) up to date after a page created,
    /// changed or deleted a job or a backup, or after a job ended. Creating the object does the
    /// update. Lists that DataManager has not filled yet are left alone: they are read from the
    /// engine when they are first filled.
    /// </summary>
    public class NotifyUpdating
    {
        /// <summary>
        /// A job was saved to its job file: the file is read and the job added to, or replaced in,
        /// the job list.
        /// </summary>
        public NotifyUpdating(string jobFilePath, ActionStatus actionStatus)
        {
            if (string.IsNullOrEmpty(jobFilePath) || !DataManager.DataManagerInstance.BackupJobListInitialized)
            {
                return;
            }

            JobData jobData = new JobData();
            try
            {
                if (jobData.Load(READ_DATA_TYPES.RD_DEFAULT, jobFilePath, false, true) != NB_ERROR_CODE.EC_SUCCESS)
                {
                    TalriZa.Common.UtilityFunctions.DisposeCOMObject(jobData);
                    return;
                }
            }
            catch (COMException e)
            {
                App.RaiseExceptionIgnoredEvent(e);
                TalriZa.Common.UtilityFunctions.DisposeCOMObject(jobData);
                return;
            }

            Update(new UIJobData(jobData), actionStatus);
        }

        public NotifyUpdating(UIJobData jobData, ActionStatus actionStatus)
        {
            if (jobData != null)
            {
                Update(jobData, actionStatus);
            }
        }

        /// <summary>
        /// A job ended: when a backup job completed, its new backup is read by filling the backup
        /// lists again.
        /// </summary>
        public NotifyUpdating(JobStatus jobStatus, JobType jobType, NBBackupType backupType, string jobName)
        {
            DataManager dataManager = DataManager.DataManagerInstance;
            if (jobStatus != JobStatus.eJobCompleted || !dataManager.IsBackupInitialized
                || backupType == NBBackupType.eNoBackup || backupType == NBBackupType.eFileSync)
            {
                return;
            }

            dataManager.BackUpList.Clear();
            dataManager.FileBackUpList.Clear();
            dataManager.DriveBackUpList.Clear();
            dataManager.FillBackData();
        }

        private static void Update(UIJobData jobData, ActionStatus actionStatus)
        {
            DataManager dataManager = DataManager.DataManagerInstance;
            switch (actionStatus)
            {
                case ActionStatus.eCreateAFileBackupJob:
                case ActionStatus.eCreateADriveBackupJob:
                    if (dataManager.BackupJobListInitialized)
                    {
                        dataManager.UpdateBackUpJobList(jobData, UpDatingEnum.eAdd);
                    }
                    break;
                case ActionStatus.eUpdateAFileBackupJob:
                    if (dataManager.BackupJobListInitialized)
                    {
                        dataManager.UpdateBackUpJobList(jobData, UpDatingEnum.eUpdate);
                    }
                    break;
                case ActionStatus.eDeleteABackupJob:
                    if (dataManager.BackupJobListInitialized)
                    {
                        dataManager.UpdateBackUpJobList(jobData, UpDatingEnum.eRemove);
                    }
                    break;
                case ActionStatus.eDeleteAsyncJob:
                    if (dataManager.SyncJobListInitialized)
                    {
                        dataManager.UpdateSyncList(jobData, UpDatingEnum.eRemove);
                    }
                    break;
                case ActionStatus.eDeleteABackupList:
                    if (dataManager.IsBackupInitialized)
                    {
                        dataManager.UpdateBackupList(jobData, UpDatingEnum.eRemove);
                        dataManager.UpdateFileBackupList(jobData, UpDatingEnum.eRemove);
                        dataManager.UpdateDriveBackupList(jobData, UpDatingEnum.eRemove);
                    }
                    break;
            }
        }
    }
}
