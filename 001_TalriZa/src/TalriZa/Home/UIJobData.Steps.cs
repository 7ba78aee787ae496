using System.Collections.Generic;
using System.IO;
using NBBridgeLib;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Models;

namespace TalriZa.Home
{
    /// <summary>
    /// What the navigation-step pages (backup settings, sync settings, restore source) ask of a
    /// job: its kind, its sources and target account, its password, and saving it with its task.
    /// </summary>
    public partial class UIJobData
    {
        public static bool IsFileBackupType(NBBackupType backupType)
        {
            return backupType == NBBackupType.eFileNormalBackup
                || backupType == NBBackupType.eFileIncrementalBackup
                || backupType == NBBackupType.eFileUpdateBackup
                || backupType == NBBackupType.eFileDifferentialBackup
                || backupType == NBBackupType.eFileSmartBackup
                || backupType == NBBackupType.eFileBackup
                || backupType == NBBackupType.eBackupToCloud;
        }

        /// <summary>
        /// A name for a new job of this kind that no scheduled job uses yet, e.g. the file backup
        /// name followed by 1, then 2.
        /// </summary>
        public static string GetUniqueJobName(NBBackupType backupType)
        {
            string baseName;
            if (backupType == NBBackupType.eFileSync)
            {
                baseName = UtilityFunctions.LoadString("IDS_SYNC");
            }
            else if (backupType == NBBackupType.eDriveNormalBackup || backupType == NBBackupType.eDriveIncrementalBackup)
            {
                baseName = UtilityFunctions.LoadString("IDS_DRIVE_BACKUP");
            }
            else
            {
                baseName = UtilityFunctions.LoadString("IDS_FILE_BACKUP");
            }

            return UtilityFunctions.SetJobName(baseName);
        }

        public static bool IsRestoreJob(JobType jobType)
        {
            return jobType == JobType.eJobFileRestore || jobType == JobType.eJobDriveRestore;
        }

        /// <summary>
        /// The job a status report belongs to: job files carry the user's name before the job's
        /// own (UtilityFunctions.GetUserNameWithJob), which is taken off here.
        /// </summary>
        public static string ParseOwnerJobName(string jobName, JobType jobType)
        {
            string userPrefix = UtilityFunctions.GetUserNameWithJob(string.Empty);
            if (!string.IsNullOrEmpty(jobName) && jobName.StartsWith(userPrefix))
            {
                return jobName.Substring(userPrefix.Length);
            }

            return jobName;
        }

        /// <summary>
        /// The file tree (JSON) of a backup that was moved: the recorded tree file's name beside
        /// the backup file; null when it is not there.
        /// </summary>
        public string TryToFindJson()
        {
            if (jobData == null)
            {
                return null;
            }

            string treeFile = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_TREE_FILE_PATH) as string;
            string backupFile = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH) as string;
            if (string.IsNullOrEmpty(treeFile) || string.IsNullOrEmpty(backupFile))
            {
                return null;
            }

            string candidate = Path.Combine(Path.GetDirectoryName(backupFile), Path.GetFileName(treeFile));
            return File.Exists(candidate) ? candidate : null;
        }

        public string BackupGuid
        {
            get
            {
                return jobData == null ? null : (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
            }
        }

        public string PasswordHint
        {
            get
            {
                return jobData == null ? string.Empty : (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORDHINT);
            }
        }

        /// <summary>
        /// A backup to the online storage.
        /// </summary>
        public bool IsCloudBackup
        {
            get { return this.BackupType == NBBackupType.eBackupToCloud || this.MediumType == Medium_Type.eOnlineStorage; }
        }

        public bool IsOnlineAutoBackup
        {
            get { return this.JobType == JobType.eJobOnlineAutomatic; }
        }

        /// <summary>
        /// The account the backup is stored under: the first target profile; null when there is none.
        /// </summary>
        public NBProfileWrapper TargetProfile
        {
            get
            {
                if (jobData == null)
                {
                    return null;
                }

                INBCollection profiles = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBCollection;
                INBProfile profile = (profiles != null && profiles.GetCount() > 0) ? profiles.At(0) as INBProfile : null;
                return profile == null ? null : new NBProfileWrapper(profile);
            }
        }

        /// <summary>
        /// The e-mail of the online account a cloud backup belongs to.
        /// </summary>
        public string CloudEmail
        {
            get
            {
                NBProfileWrapper profile = this.TargetProfile;
                return profile == null ? string.Empty : profile.UserName;
            }
        }

        /// <summary>
        /// The job's sources, one entry a source list item; null when there is no job data.
        /// </summary>
        public List<PathListItemWrapper> SourcePaths
        {
            get
            {
                if (jobData == null)
                {
                    return null;
                }

                List<PathListItemWrapper> sourcePaths = new List<PathListItemWrapper>();
                INBCollection items = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM) as INBCollection;
                for (ulong i = 0; items != null && i < items.GetCount(); i++)
                {
                    IPathListItem item = items.At(i) as IPathListItem;
                    if (item != null)
                    {
                        sourcePaths.Add(PathListItemWrapper.Converter(item));
                    }
                }

                UtilityFunctions.DisposeCOMObject(items);
                return sourcePaths;
            }
        }

        /// <summary>
        /// Whether the password opens the encrypted backup; the engine checks it.
        /// </summary>
        public bool CheckPassword(string password)
        {
            if (jobData == null)
            {
                return false;
            }

            jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, password);
            return (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION_PASSWORD_VALID);
        }

        /// <summary>
        /// Saves the job as its name's .nji in the engine's job folder, then creates its scheduled
        /// task or updates the one it has.
        /// </summary>
        public ResultCode Save()
        {
            string jobFolder = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            INBTaskScheduler scheduler = this.TaskScheduler;
            if (jobData == null || string.IsNullOrEmpty(jobFolder) || string.IsNullOrEmpty(this.Name))
            {
                return ResultCode.InvalidParams;
            }

            if (scheduler == null)
            {
                return ResultCode.Failed;
            }

            string jobPath = Path.Combine(jobFolder, this.Name + ".nji");
            jobData.Save(READ_DATA_TYPES.RD_DEFAULT, jobPath);

            scheduler.SetAppParams(jobPath);
            bool saved = scheduler.IsTaskExist(jobPath)
                ? scheduler.UpdateTask(jobPath, string.Empty)
                : scheduler.CreateNewTask(jobPath, string.Empty);
            return saved ? ResultCode.OK : ResultCode.Failed;
        }
    }
}
