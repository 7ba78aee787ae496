using System;
using System.IO;
using NBEngineLib;
using TalriZa.Common;

namespace TalriZa.Home
{
    /// <summary>
    /// What the job lists, the home page and the job management ask of a job beyond its stored
    /// fields: its kind, its start, its state on disk and its next run.
    /// </summary>
    public partial class UIJobData
    {
        /// <summary>
        /// isJob is true for a job (a job list entry) and false for a backup of the history lists.
        /// </summary>
        public UIJobData(IJobData data, bool isJob)
            : this(data)
        {
            this.IsBackupList = !isJob;
        }

        /// <summary>
        /// The next run of the job that the scheduler runs under this name; the job file of that
        /// name in the engine's job folder holds it. DateTime.MaxValue when there is none.
        /// </summary>
        public static DateTime GetNextRunTimeFromTaskScheduler(string jobName)
        {
            DateTime nextRun = DateTime.MaxValue;
            string jobFolder = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            if (string.IsNullOrEmpty(jobName) || string.IsNullOrEmpty(jobFolder))
            {
                return nextRun;
            }

            string jobFile = Path.Combine(jobFolder, jobName + ".nji");
            if (File.Exists(jobFile))
            {
                IJobData job = new JobData();
                job.Load(READ_DATA_TYPES.RD_DEFAULT, jobFile, false, true);
                using (UIJobData uiJobData = new UIJobData(job, true))
                {
                    nextRun = uiJobData.NextRun;
                }
            }

            return nextRun;
        }

        /// <summary>
        /// The name the job is shown under.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISPLAY_NAME);
                }

                return retVal;
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISPLAY_NAME, value);
                    this.NotifyPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// When the job was created; DateTime.MaxValue when unknown.
        /// </summary>
        public DateTime JobCreateDate
        {
            get
            {
                DateTime retVal = DateTime.MaxValue;
                if (jobData != null)
                {
                    object createDate = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE);
                    if (createDate != null)
                    {
                        retVal = (DateTime)createDate;
                    }
                }

                return retVal;
            }
        }

        public bool IsDriveBackupJob
        {
            get
            {
                return this.BackupType == NBBackupType.eDriveNormalBackup || this.BackupType == NBBackupType.eDriveIncrementalBackup;
            }
        }

        public bool IsSyncJob
        {
            get { return this.BackupType == NBBackupType.eFileSync; }
        }

        /// <summary>
        /// The last run was stopped by the user: it failed without a reason of its own.
        /// </summary>
        public bool IsAborted
        {
            get
            {
                if (jobData == null || this.JobExecutionStatus != JobStatus.eJobFailed)
                {
                    return false;
                }

                INBCollection reasons = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_REASONS) as INBCollection;
                bool hasReason = reasons != null && reasons.GetCount() > 0;
                UtilityFunctions.DisposeCOMObject(reasons);
                return !hasReason;
            }
        }

        /// <summary>
        /// The planned start of the job; DateTime.MaxValue when there is none.
        /// </summary>
        public DateTime JobStartDate
        {
            get
            {
                DateTime retVal = DateTime.MaxValue;
                if (jobData != null)
                {
                    object startDate = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE);
                    if (startDate != null)
                    {
                        retVal = (DateTime)startDate;
                    }
                }

                return retVal;
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, value);
                    this.NotifyPropertyChanged("JobStartDate");
                }
            }
        }

        /// <summary>
        /// A backup whose writing did not finish.
        /// </summary>
        public bool IsDirtyBackup
        {
            get
            {
                return jobData != null && (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DIRTY_BACKUP);
            }
        }

        public Medium_Type MediumType
        {
            get
            {
                Medium_Type retVal = Medium_Type.eNone;
                if (jobData != null)
                {
                    retVal = (Medium_Type)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_MEDIUM_TYPE);
                }

                return retVal;
            }
        }

        /// <summary>
        /// The job's or backup's file is no longer on disk.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                string filePath = this.JobFilePath;
                return !string.IsNullOrEmpty(filePath) && !File.Exists(filePath);
            }
        }

        public int INumberOfBackupToKeep
        {
            get
            {
                int retVal = 0;
                if (jobData != null)
                {
                    retVal = (int)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NUMBEROFBACKUPSTOKEEP);
                }

                return retVal;
            }
        }
    }
}
