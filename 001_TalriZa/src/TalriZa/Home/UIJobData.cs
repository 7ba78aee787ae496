/*
 * Wraps an engine job or backup-history record (IJobData) for WPF binding. Each property reads or
 * writes one engine property through GetProperty/SetProperty and falls back to a fixed default
 * when no record is wrapped. The class also builds display strings and context-menu entries, and
 * runs, enables or exports the job through the task scheduler. IsBackupList switches many members
 * between the job view and the backup-history view. UIJobDataAccessManager is a shared singleton
 * holding the current sort column, and the < and > operators read it to pick the property they
 * compare, so SetAccessFlag has to be called before sorting. Dispose releases the wrapped COM
 * object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NBEngineLib;
using System.ComponentModel;
using System.Windows;
using NBBridgeLib;
using System.IO;
using TalriZa.Common;
using TalriZa.Common.Converters;
using System.Windows.Forms;

namespace TalriZa.Home
{
    /// <summary>
    /// Manager that maintains the flag for accessing the attribute
    /// </summary>
    public class UIJobDataAccessManager
    {
        /// <summary>
        /// Current sort flag, read by the UIJobData comparison operators; it holds the enum's
        /// default value until SetAccessFlag is first called.
        /// </summary>
        private UIJobDataAccessFlag uiAccessFlag;

        /// <summary>
        /// Accessor for the AccessFlag, this will be used to access 
        /// the UI flag
        /// </summary>
        public UIJobDataAccessFlag UIAccessFlag
        {
            get { return uiAccessFlag; }
        }

        /// <summary>
        /// Single shared instance, created by the Instance getter on first access.
        /// </summary>
        private static UIJobDataAccessManager instance;
        /// <summary>
        /// Dictionary maintaining the data in AccessFlags against the key- 
        /// "Name", "JobTpe" , "BackUp size", "Status"
        /// </summary>
        private Dictionary<string, UIJobDataAccessFlag> flagDeport = new Dictionary<string, UIJobDataAccessFlag>();

        /// <summary>
        /// The keys are localized column header texts loaded from the resource table, so a lookup
        /// succeeds only with the exact header text the list view shows. If two of the six
        /// resources load the same text, Add throws ArgumentException.
        /// </summary>
        private UIJobDataAccessManager()
        {

            if (flagDeport == null)
            {
                flagDeport = new Dictionary<string, UIJobDataAccessFlag>();
            }
            flagDeport.Clear();

            string colName = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_JOB_NAME");
            flagDeport.Add(colName, UIJobDataAccessFlag.Name);


            colName = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_DATE_TIME");
            
            flagDeport.Add(colName, UIJobDataAccessFlag.Date);

            colName = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_TYPE");

            flagDeport.Add(colName, UIJobDataAccessFlag.Type);

            colName = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_STATUS");

            flagDeport.Add(colName, UIJobDataAccessFlag.Status);

            colName = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_SCHEDULE");
            flagDeport.Add(colName, UIJobDataAccessFlag.Schedule);

            colName = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_SIZE");
             flagDeport.Add(colName, UIJobDataAccessFlag.Size);
                
        }

        /// <summary>
        /// The instance is created once and then reused, so a flag set through it applies to every
        /// later UIJobData comparison.
        /// </summary>
        public static UIJobDataAccessManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UIJobDataAccessManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when sortName is not one of the six
        /// loaded header texts, and the current flag is left unchanged. For example, passing the
        /// text loaded for IDS_LIST_VIEW_COLUMN_SIZE makes &lt; and &gt; compare BackupSize.
        /// </summary>
        public void SetAccessFlag(string sortName)
        {

            this.uiAccessFlag = flagDeport[sortName];


        }
    }

    /// <summary>
    /// wrapper class around engine IJobData
    /// </summary>
    public partial class UIJobData : IDisposable, INotifyPropertyChanged
    {
        #region Enums

        /// <summary>
        /// Stored in MenuData.Data so the handler of a clicked menu entry can tell which action it
        /// stands for; BackUpDelete is used for backup-list entries and Delete for job entries.
        /// </summary>
        public enum MenuOptions
        {
            Run,
            Copy,
            Modify,
            ToggleStatus,
            Export,
            Delete,
            Restore,
            Search,
            Properties,
            BackUpDelete
        }

        public enum EnableState
        {
            Enabled,
            Disabled
        }

        #endregion
        #region Members

        /// <summary>
        /// The wrapped engine record. Most getters return a default while it is null, and Dispose
        /// releases it and sets it back to null.
        /// </summary>
        private IJobData jobData;

        #endregion

        #region Event Declarations

        /// <summary>
        /// Raised through NotifyPropertyChanged by the JobExecutionStatus and JobEnableState
        /// setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties
        /// <summary>
        /// flag that determines whether the UI needs to be rebuilt after a filter action
        /// </summary>
        private bool filtersFlag = true;
        /// <summary>
        /// Backing value for IsExpandFlag, which selects the ExpandImage path.
        /// </summary>
        private bool isExpandFlag = false;


        /// <summary>
        /// Leaves jobData null, so the null-checked properties return their fallback values until
        /// Data is assigned.
        /// </summary>
        public UIJobData()
        {
            this.IsBackupList = false;
        }


        /// <summary>
        /// When true, ToString, ItemName, ItemDateTime, ItemState, the JobType source, the two
        /// render flags and the context menu all switch to the backup-history view.
        /// </summary>
        public bool IsBackupList
        {
            get;
            set;
        }



        /// <summary>
        /// IsBackupList is not set here and keeps the auto-property default of false.
        /// </summary>
        public UIJobData(IJobData data)
        {
            jobData = data;

        }

        /// <summary>
        /// Destructor to cleanup the underlying C++ objects
        /// </summary>
        ~UIJobData()
        {
            // The finalizer passes false, but Dispose(bool) releases the COM object whatever the
            // flag is.
            Dispose(false);
        }

        /// <summary>
        /// Jobs underlying data
        /// </summary>
        public IJobData Data
        {
            get { return jobData; }

            set
            {
                jobData = value;
            }
        }


        /// <summary>
        /// Returns the elevated scheduler when the job uses shadow copy or is a local disk image
        /// backup, and the regular one otherwise. Run and ToggleStatus reach the task through this
        /// property. With no wrapped record both checks read their defaults (false and file/folder
        /// backup), so the regular scheduler is returned.
        /// </summary>
        internal INBTaskScheduler TaskScheduler
        {
            get
            {
                if (IsUseShadowCopy || this.BackupType == (NBEngineLib.NBBackupType)(BACKUP_TYPE.BACKUP_TYPE_LOCAL_DISK_IMAGE))
                {
                    return PageJobList.TaskSchedulerElevated;
                }
                return PageJobList.TaskScheduler;
            }
        }

        /// <summary>
        /// Name of job
        /// </summary>
        public string Name
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    // The engine hands back an object, which is cast to string here.
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_NAME);
                }

                return retVal;
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_NAME, value);
                }
            }
        }

        /// <summary>
        /// Returns the same text as ItemName: the backup name in the backup list and the job name
        /// otherwise.
        /// </summary>
        public override string ToString()
        {
            if (this.IsBackupList == true)
                return this.BackupName;
            else
                return this.Name;
        }

        /// <summary>
        /// Name of backup
        /// </summary>
        public string BackupName
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_NAME);
                }

                return retVal;
            }
        }

        public string JobFilePath
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    // Reads the engine's data-path property and returns an empty string when no
                    // record is wrapped.
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DATA_PATH);
                }

                return retVal;
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DATA_PATH, value);
                }
            }
        }

        /// <summary>
        /// Scheduled and unscheduled job types map straight to the job name plus ".nji", so a job
        /// named "Docs" gives "Docs.nji". Any other type gets a name built by CreateUniqueFileName
        /// from the name and the creation time. The result is empty when no record is wrapped,
        /// which makes Run and ToggleStatus return false.
        /// </summary>
        public string JobFileName
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    if (this.JobType == JobType.JT_AT_LOGON
                        || this.JobType == JobType.JT_AT_STARTUP
                        || this.JobType == JobType.JT_DAILY
                        || this.JobType == JobType.JT_MONTHLY
                        || this.JobType == JobType.JT_IMMEDIATE
                        || this.JobType == JobType.JT_REAL_TIME
                        || this.JobType == JobType.JT_SYSTEM_IDLE
                        || this.JobType == JobType.JT_WEEKLY
                        || this.JobType == JobType.JT_NO_SCHEDULE)
                    {
                        retVal = this.Name + ".nji";
                    }
                    else
                    {
                        // The nullable cast lets a missing creation time fall through to
                        // DateTime.Now instead of failing.
                        DateTime? jobTime = (DateTime?)(jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CREATION_TIME));
                        retVal = UtilityFunctions.CreateUniqueFileName(this.Name, jobTime.HasValue ? jobTime.Value : DateTime.Now, ".nji");
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// DateTime.MaxValue stands for no wrapped record or no stored time, so under the Date sort
        /// such items compare later than any dated item.
        /// </summary>
        public DateTime NextRun
        {
            get
            {
                DateTime retVal = DateTime.MaxValue;
                if (jobData != null)
                {
                    object nextRunTime = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NEXT_RUN_TIME);
                    if (nextRunTime != null)
                    {
                        retVal = (DateTime)(nextRunTime);
                    }
                }

                return retVal;
            }

        }


        /// <summary>
        /// Uses the same DateTime.MaxValue fallback as NextRun, here for the last execution time.
        /// </summary>
        public DateTime LastExecuted
        {
            get
            {
                DateTime retVal = DateTime.MaxValue;
                if (jobData != null)
                {
                    object nextRunTime = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LAST_EXECUTED_TIME);
                    if (nextRunTime != null)
                    {
                        retVal = (DateTime)(nextRunTime);
                    }
                }

                return retVal;
            }

        }


        /// <summary>
        /// Uses the same DateTime.MaxValue fallback, here for the time the backup was taken.
        /// </summary>
        public DateTime BackupDateTime
        {
            get
            {
                DateTime retVal = DateTime.MaxValue;
                if (jobData != null)
                {
                    object jobTime = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_TIME);
                    if (jobTime != null)
                    {
                        retVal = (DateTime)(jobTime);
                    }
                }

                return retVal;
            }

        }


        /// <summary>
        /// This is the date the Date sort compares: the backup time in the backup list and the next
        /// run time otherwise.
        /// </summary>
        public DateTime ItemDateTime
        {
            get
            {
                DateTime retVal;
                if (this.IsBackupList)
                {
                    retVal = BackupDateTime;
                }
                else
                {
                    retVal = this.NextRun;
                }

                return retVal;
            }

        }

        /// <summary>
        /// Returns JS_COMPLETED when no record is wrapped. The setter writes the status to the
        /// engine and then notifies bindings.
        /// </summary>
        public JobStatus JobExecutionStatus
        {
            get
            {

                JobStatus retVal = JobStatus.JS_COMPLETED;
                if (jobData != null)
                {
                    retVal = (JobStatus)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_STATUS);
                }
                return retVal;

            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_STATUS, value);
                    // BackupSize and ContextMenu are notified as well, so bindings re-read the
                    // size and rebuild the menu, whose Run and Modify entries depend on the
                    // running state.
                    this.NotifyPropertyChanged("JobExecutionStatus");
                    this.NotifyPropertyChanged("BackupSize");
                    this.NotifyPropertyChanged("ContextMenu");

                }
            }
        }
        /// <summary>
        /// Job type pre backup,post backup,daily, weekly, monthly, 
        /// </summary>
        public JobType JobType
        {
            // The getter reads the history job type in the backup list and the job type otherwise,
            // and returns JT_NO_SCHEDULE with no wrapped record. The setter always writes the job
            // type property, in both modes.
            get
            {
                JobType retVal = JobType.JT_NO_SCHEDULE;
                if (jobData != null)
                {
                    if (IsBackupList)
                        retVal = (JobType)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_HISTORY_JOB_TYPE));
                    else
                        retVal = (JobType)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_TYPE));
                }
                return retVal;
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_TYPE, value);
                }
            }
        }

        /// <summary>
        /// SyncType
        /// </summary>
        public NBSyncType SyncType
        {
            get
            {
                // Returns SYNC_TYPE_GENERAL when no record is wrapped.
                NBSyncType retVal = NBSyncType.SYNC_TYPE_GENERAL;
                if (jobData != null)
                {
                    retVal = (NBSyncType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNC_TYPE);
                }
                return retVal;
            }
        }
                

        /// <summary>
        /// Left Folder
        /// </summary>
        public string LeftFolder
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    // The left and right folder getters each return an empty string when no record
                    // is wrapped.
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNCMODE_LEFT);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Right Folder
        /// </summary>
        public string RightFolder
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNCMODE_RIGHT);
                }
                return retVal;
            }

        }


        /// <summary>
        /// Job type as a string
        /// </summary>
        public String JobTypeValue
        {
            // Maps the job type to a localized label. Any type without a case below, such as
            // JT_NO_SCHEDULE, leaves the empty string.
            get
            {
                string retVal = String.Empty;

                JobType jobType = this.JobType;
                switch (jobType)
                {
                    case NBEngineLib.JobType.JT_IMMEDIATE:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_ONCE");
                        break;

                    case NBEngineLib.JobType.JT_DAILY:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_DAILY");
                        break;

                    case NBEngineLib.JobType.JT_WEEKLY:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_WEEKLY");
                        break;

                    case NBEngineLib.JobType.JT_MONTHLY:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_MONTHLY");

                        break;

                    case NBEngineLib.JobType.JT_REAL_TIME:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_DIRECTORY_CHANGE");

                        break;

                    case NBEngineLib.JobType.JT_AT_STARTUP:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_SYSTEM_STARTUP");
                        break;

                    case NBEngineLib.JobType.JT_AT_LOGON:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_LOG_ON");
                        break;

                    case NBEngineLib.JobType.JT_SYSTEM_IDLE:
                        retVal = UtilityFunctions.LoadString("IDS_JOB_TYPE_IDLE");
                        break;

                }

                return retVal;

            }
        }


        /// <summary>
        /// Size of back
        /// </summary>
        public long BackupSize
        {
            // Returns 0 when no record is wrapped. The unboxing cast needs the engine to return a
            // boxed long; any other boxed type throws InvalidCastException.
            get
            {
                long retVal = 0;
                if (jobData != null)
                {
                    retVal = (long)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESTINATION_FILE_SIZE_BYTES);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Size of back
        /// </summary>
        public long CompressBackupSize
        {
            // Same rules as BackupSize, applied to the compressed destination size.
            get
            {
                long retVal = 0;
                if (jobData != null)
                {
                    retVal = (long)jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSED_DESTINATION_FILE_SIZE);
                }
                return retVal;
            }
        }


        /// <summary>
        /// Whether job is enabled of disabled
        /// </summary>
        public EnableState JobEnableState
        {
            // This reads jobData without a null check, so a wrapped record is required. The
            // engine's bool is mapped to Enabled or Disabled.
            get
            {
                EnableState retVal = EnableState.Disabled;
                bool jobEnabled = (bool)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_ENABLED));
                retVal = jobEnabled ? EnableState.Enabled : EnableState.Disabled;
                return retVal;
            }
            // Only the wrapped data changes; the scheduled task is switched by ToggleStatus.
            set
            {
                jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_ENABLED, value == EnableState.Enabled);
                // CurrentJobState is derived from this value, so its binding is notified too.
                this.NotifyPropertyChanged("JobEnableState");
                this.NotifyPropertyChanged("CurrentJobState");
            }
        }

        public string CurrentJobState
        {
            get
            {
                // Starts with one engine resource string and replaces it with another when the job
                // is enabled.
                string stateVal = App.NBEngine.LoadString((NBRES_RESID)5697);

                if (EnableState.Enabled == this.JobEnableState)
                {
                    stateVal = App.NBEngine.LoadString((NBRES_RESID)3247);
                }


                return stateVal;
            }
        }

        /// <summary>
        /// In the backup list, a completed status shows the IDS_JOB_STATUS_COMPLETED text and any
        /// other status goes through JobDataTypeConverter with null target, parameter and culture.
        /// In the job list it shows CurrentJobState. The Status sort compares this text.
        /// </summary>
        public string ItemState
        {
            get
            {
                JobDataTypeConverter converter = new JobDataTypeConverter();
                string retVal = null;

                if (this.IsBackupList)
                {
                    if (this.JobExecutionStatus == JobStatus.JS_COMPLETED)
                    {
                        retVal = UtilityFunctions.LoadString("IDS_JOB_STATUS_COMPLETED");
                    }
                    else
                    {
                        retVal = (string)converter.Convert(this.JobExecutionStatus, null, null, null);
                    }
                }
                else
                {
                    retVal = this.CurrentJobState;
                }

                return retVal;
            }
        }
        /// <summary>
        /// The folder and file totals each return 0 when no record is wrapped and need the engine
        /// value boxed as a long.
        /// </summary>
        public long Folders
        {
            get
            {
                long retVal = 0;
                if (jobData != null)
                {
                    retVal = (long)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TOTAL_DIRECTORIES);
                }
                return retVal;
            }
        }

        public long Files
        {
            get
            {
                long retVal = 0;
                if (jobData != null)
                {
                    retVal = (long)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TOTAL_FILES);
                }
                return retVal;
            }

        }

        public string Comments
        {
            get
            {
                string retVal = string.Empty;
                if (jobData != null)
                {
                    // Returns the engine's comments text, or an empty string when no record is
                    // wrapped.
                    retVal = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMMENTS);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Backup type
        /// </summary>
        public NBBackupType BackupType
        {
            // Returns BACKUP_TYPE_FILE_FOLDER_BACKUP when no record is wrapped. The value drives
            // TaskScheduler, the Type sort and the backup-list menu.
            get
            {
                NBBackupType retVal = NBBackupType.BACKUP_TYPE_FILE_FOLDER_BACKUP;
                if (jobData != null)
                {
                    retVal = (NBBackupType)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_TYPE));
                }
                return retVal;
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_TYPE, value);
                }
            }
        }

        /// <summary>
        /// Encryption type
        /// </summary>
        public CRYPT_ALGO_TYPE EncryptionType
        {
            // Returns ALGO_NONE when no record is wrapped.
            get
            {
                CRYPT_ALGO_TYPE retVal = CRYPT_ALGO_TYPE.ALGO_NONE;
                if (jobData != null)
                {
                    retVal = (CRYPT_ALGO_TYPE)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPTALGOTYPE));
                }
                return retVal;
            }
        }

        public List<TalriZa.Models.PathListItemWrapper> TargetPaths
        {
            get
            {
                List<TalriZa.Models.PathListItemWrapper> retVal = null;
                if (jobData != null)
                {
                    INBCollection targetPaths = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM) as INBCollection;
                    // Returns null rather than an empty list when the target collection is missing
                    // or has no entries.
                    if (targetPaths != null && targetPaths.GetCount() > 0)
                    {
                        retVal = new List<TalriZa.Models.PathListItemWrapper>();
                        // The index is a ulong to match GetCount and At, and GetCount is called
                        // again on each pass.
                        for (ulong count = 0; count < targetPaths.GetCount(); count++)
                        {
                            // Entries that are not path list items are left out.
                            IPathListItem item = targetPaths.At(count) as IPathListItem;
                            if (item != null)
                            {
                                retVal.Add(TalriZa.Models.PathListItemWrapper.Converter(item));
                            }
                        }
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Shadow copy flag
        /// </summary>
        public bool IsUseShadowCopy
        {
            // Read by TaskScheduler to decide whether the elevated scheduler is used.
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USE_SHADOW_COPY));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Each of these option flags returns false when no record is wrapped and otherwise unboxes
        /// the engine's bool.
        /// </summary>
        public bool IsCompress
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESS_FILES));
                }

                return retVal;
            }

        }

        public bool IsEncrypt
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPT_FILES));
                }
                return retVal;
            }

        }

        /// <summary>
        /// Delete the Empty flag
        /// </summary>
        public bool IsDeleteEmptyFolders
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DELETE_EMPTY_FOLDERS));
                }
                return retVal;
            }

        }

        public bool IsRemoveUnusedSectors
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_OPTIMIZE_DISC));
                }
                return retVal;
            }
        }

        public bool IsEjectDisc
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EJECT_DISC));
                }
                return retVal;
            }
        }

        public bool IsEraseWritableDisc
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ERASE_RW_DISC));
                }
                return retVal;
            }
        }

        public bool IsMultiSessionDVD
        {
            get
            {
                bool retVal = false;
                if (jobData != null)
                {
                    retVal = (bool)(jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MULTI_SESSION_DVD));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Delivers context menu actions against the job data
        /// </summary>
        public List<MenuData> ContextMenu
        {
            // Builds a new list on every read, so raising PropertyChanged for "ContextMenu" makes
            // bindings fetch entries that match the current state.
            get { return GetMenuOptions(); }
        }

        /// <summary>
        /// RootJobs expanding response
        /// </summary>
        public bool IsExpandFlag
        {
            get { return this.isExpandFlag; }
            // The setter stores the value but raises no PropertyChanged event.
            set
            {
                if (this.isExpandFlag != value)
                {
                    this.isExpandFlag = value;
                }
            }
        }

        /// <summary>
        /// Root job expanded that associates the icon responses
        /// </summary>
        public string ExpandImage
        {
            // The paths are relative resource locations, picked by the expand state.
            get
            {

                if (IsExpandFlag)
                {
                    return "/Resources/RootExpand.png";
                }
                else
                {
                    return "/Resources/RootUnExpand.png";
                }

            }

        }
                

        /// <summary>
        /// flag that determines whether the UI needs to be rebuilt after a filter action
        /// </summary>
        public bool FiltersFlag
        {
            // Defaults to true through its field initializer.
            get { return filtersFlag; }
            set { filtersFlag = value; }
        }

        /// <summary>
        /// flag that determines whether the instance is job or backup
        /// </summary>
        public Visibility IsJobRenderFlag
        {
            // Uses Hidden, which keeps the element's layout space, while IsBackUpRenderFlag uses
            // Collapsed, which gives the space up.
            get
            {
                if (IsBackupList)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// flag that determines whether the instance is job or backup
        /// </summary>
        public Visibility IsBackUpRenderFlag
        {
            // Visible for backup entries, and Collapsed for job entries so they take no layout
            // space.
            get
            {
                if (IsBackupList)
                {
                    return Visibility.Visible;
                }
                else
                {
                   return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The Name sort compares this text.
        /// </summary>
        public string ItemName
        {
            get
            {
                if (IsBackupList)
                {
                    return this.BackupName;
                }

                return this.Name;
            }
        }

        /// <summary>
        /// Guid
        /// </summary>
        public string JobGuid
        {
            // Returns null rather than an empty string when no record is wrapped.
            get
            {
                if (jobData != null)
                {
                    return (string)jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_GUID);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (jobData != null)
                {
                    jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_GUID, value);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks the scheduler to start the task named by JobFileName without its extension;
        /// "Docs.nji" becomes task "Docs". Returns false when there is no scheduler, the file name
        /// is empty, the job is disabled or already running, or the scheduler throws COMException.
        /// Otherwise it returns RunTask's result.
        /// </summary>
        public bool Run()
        {
            bool retVal = false;

            string jobFileName = this.JobFileName;
            if (TaskScheduler != null && !string.IsNullOrEmpty(jobFileName))
            {
                try
                {
                    string jobFileNameWithOutExt = Path.GetFileNameWithoutExtension(jobFileName);
                    // Both checks come before the scheduler call, so a disabled or already running
                    // job is not started.
                    if (JobEnableState == EnableState.Enabled && this.JobExecutionStatus != JobStatus.JS_RUNNING)
                    {
                        retVal = TaskScheduler.RunTask(jobFileNameWithOutExt);
                    }
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Exports the job to the selected file name
        /// </summary>
        public void Export()
        {
            // Uses the Windows Forms save dialog. It starts in the user's Documents folder with
            // the job name as the file name, adds ".nji" when no extension is typed, and asks
            // before overwriting. If the dialog is cancelled, nothing is written.
            SaveFileDialog saveJob = new SaveFileDialog();
            saveJob.AddExtension = true;
            saveJob.DefaultExt = ".nji";
            saveJob.OverwritePrompt = true;
            saveJob.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveJob.FileName = this.Name;
            saveJob.Filter = UtilityFunctions.GetFileFilters(UtilityFunctions.FILE_FIlTER_TYPE.Job_File_Filter);
            if (DialogResult.OK == saveJob.ShowDialog())
            {
                // Writes the in-memory job data to the path the user chose.
                jobData.Save(READ_DATA_TYPES.READ_FROM_MEMORY, saveJob.FileName);
            }
        }

        /// <summary>
        /// Requests the opposite of the current JobEnableState from the scheduler: a disabled job
        /// becomes EnableTask(name, true) and an enabled one EnableTask(name, false). Returns false
        /// on a missing scheduler, an empty file name or COMException.
        /// </summary>
        public bool ToggleStatus()
        {
            bool retVal = false;

            string jobFileName = this.JobFileName;
            if (TaskScheduler != null && !string.IsNullOrEmpty(jobFileName))
            {
                try
                {
                    string jobFileNameWithOutExt = Path.GetFileNameWithoutExtension(jobFileName);
                    bool isEnable = JobEnableState == EnableState.Disabled ? true : false;
                    retVal = TaskScheduler.EnableTask(jobFileNameWithOutExt, isEnable);
                   
                    
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns false for any job that is not weekly. For a weekly job it reads the engine's
        /// schedule flag for the given day.
        /// </summary>
        public bool IsWeekDayIncluded(DayOfWeek day)
        {
            bool retVal = false;

            if (this.JobType == NBEngineLib.JobType.JT_WEEKLY)
            {
                switch (day)
                {
                    case DayOfWeek.Friday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_FRI);
                        break;

                    case DayOfWeek.Monday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_MON);
                        break;
                    case DayOfWeek.Saturday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_SAT);
                        break;

                    case DayOfWeek.Sunday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_SUN);
                        break;

                    case DayOfWeek.Thursday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_THU);
                        break;

                    case DayOfWeek.Tuesday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_TUE);
                        break;

                    case DayOfWeek.Wednesday:
                        retVal = (bool)this.jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SCHEDULE_WED);
                        break;

                }

            }

            return retVal;
        }


        /// <summary>
        /// Compares by whichever column the shared UIJobDataAccessManager flag names. Names use
        /// culture-sensitive string.Compare on ItemName, dates use ItemDateTime, Schedule and Type
        /// compare enum names as text, Size compares BackupSize as numbers, and Status compares
        /// ItemState text.
        /// </summary>
        public static bool operator <(UIJobData left, UIJobData right)
        {
            switch (UIJobDataAccessManager.Instance.UIAccessFlag)
            {
                case UIJobDataAccessFlag.Name:
                    // For example, "Alpha" against "Beta" compares negative, so the result is
                    // true.
                    if (string.Compare(left.ItemName, right.ItemName) < 0)
                        return true;
                    else
                        return false;
                case UIJobDataAccessFlag.Date:
                    if (DateTime.Compare(left.ItemDateTime, right.ItemDateTime) < 0)
                        return true;
                    else
                        return false;

                case UIJobDataAccessFlag.Schedule:
                    // Enum names are compared alphabetically, not by numeric value: "JT_DAILY"
                    // sorts before "JT_WEEKLY", so a daily job is less than a weekly one.
                    if (string.Compare(left.JobType.ToString(), right.JobType.ToString()) < 0)
                        return true;
                    else
                        return false;

                case UIJobDataAccessFlag.Type:
                    if (string.Compare(left.BackupType.ToString(), right.BackupType.ToString()) < 0)
                        return true;
                    else
                        return false;

                case UIJobDataAccessFlag.Size:
                    // For example, 500 bytes against 2048 bytes gives true.
                    if (left.BackupSize < right.BackupSize)
                    {
                        return true;
                    }
                    else
                        return false;

                case UIJobDataAccessFlag.Status:
                    if (string.Compare(left.ItemState.ToString(), right.ItemState.ToString()) < 0)
                        return true;
                    else
                        return false;

                // A flag with no case makes both < and > return false, so the two items compare as
                // neither smaller nor larger.
                default:
                    return false;
            }


        }

        /// <summary>
        /// Mirrors operator &lt; case by case but tests for a positive comparison, so equal values
        /// give false from both operators.
        /// </summary>
        public static bool operator >(UIJobData left, UIJobData right)
        {
            switch (UIJobDataAccessManager.Instance.UIAccessFlag)
            {
                case UIJobDataAccessFlag.Name:

                    if (string.Compare(left.ItemName, right.ItemName) > 0)
                        return true;
                    else
                        return false;
                case UIJobDataAccessFlag.Date:
                    if (DateTime.Compare(left.ItemDateTime, right.ItemDateTime) > 0)
                        return true;
                    else
                        return false;

                case UIJobDataAccessFlag.Schedule:
                    if (string.Compare(left.JobType.ToString(), right.JobType.ToString()) > 0)
                        return true;
                    else
                        return false;

                case UIJobDataAccessFlag.Type:
                    if (string.Compare(left.BackupType.ToString(), right.BackupType.ToString()) > 0)
                        return true;
                    else
                        return false;

                case UIJobDataAccessFlag.Size:
                    if (left.BackupSize > right.BackupSize)
                    {
                        return true;
                    }
                    else
                        return false;

                case UIJobDataAccessFlag.Status:
                    if (string.Compare(left.ItemState.ToString(), right.ItemState.ToString()) > 0)
                        return true;
                    else
                        return false;

                default:
                    return false;
            }


        }
        #endregion
               
        #region Private Methods
        /// <summary>
        /// event declaration for the wpf UI
        /// </summary>
        /// <param name="info"></param>
        private void NotifyPropertyChanged(string info)
        {
            // Without subscribers the handler is null, and the check keeps that from throwing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Indvidual option generator to be used in a menu item renderer
        /// </summary>
        /// <returns></returns>

        private List<MenuData> GetMenuOptions()
        {

            // The enable and running states are read once here and shared by all the entries
            // below.
            bool enabled = this.JobEnableState == EnableState.Enabled;
            bool isRunning = this.JobExecutionStatus == JobStatus.JS_RUNNING;
            List<MenuData> menuItems = new List<MenuData>();
            // Backup entries get Restore, Search, a separator and BackUpDelete, all enabled.
            if (this.IsBackupList)
            {
                   // populate the options for restore, search and delete
                enabled = ((NBEngineLib.NBBackupType)(BACKUP_TYPE.BACKUP_TYPE_LOCAL_DISK_IMAGE) != this.BackupType);
                menuItems.Add(new MenuData() { Data = MenuOptions.Restore, IsEnabled = true, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_RESTORE") });
                menuItems.Add(new MenuData() { Data = MenuOptions.Search, IsEnabled = true, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_SEARCH") });
                menuItems.Add(new MenuData() { IsSeparator = true }); // separator bar

                // Each call creates its own Image for the delete entry, loaded from a relative
                // resource Uri.
                System.Windows.Controls.Image deleteButton = new System.Windows.Controls.Image();
                deleteButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/Resources/Delete_color.png", UriKind.Relative));

                menuItems.Add(new MenuData() { Data = MenuOptions.BackUpDelete, IsEnabled = true, Icon = deleteButton, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_DELETE") });
               

            }
            else
            {
                // populate the options for job
                menuItems.Add(new MenuData() { Data = MenuOptions.Run, IsEnabled = enabled && !isRunning, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_RUNNOW") });
                // Copy is disabled only for the NO_CHANGE job type.
                menuItems.Add(new MenuData() { Data = MenuOptions.Copy, IsEnabled = this.JobType != JobType.NO_CHANGE, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_COPY")});
                // Modify needs an enabled job that is not running and whose type is not NO_CHANGE.
                menuItems.Add(new MenuData() { Data = MenuOptions.Modify, IsEnabled = enabled && !isRunning && this.JobType != JobType.NO_CHANGE, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_MODIFY") });

                // ToggleStatus is always enabled. Its caption offers Deactivate for an enabled job
                // and Activate otherwise.
                menuItems.Add(new MenuData() { Data = MenuOptions.ToggleStatus, IsEnabled = true, Header = UtilityFunctions.LoadString(JobEnableState == EnableState.Enabled ? "IDS_JOBSMENU_DEACTIVATE" : "IDS_JOBSMENU_ACTIVATE") });
                menuItems.Add(new MenuData() { Data = MenuOptions.Export, IsEnabled = true, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_EXPORT") });
                menuItems.Add(new MenuData() { IsSeparator = true }); // separator bar

                System.Windows.Controls.Image deleteButton = new System.Windows.Controls.Image();
                deleteButton.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/Resources/Delete_color.png", UriKind.Relative));

                menuItems.Add(new MenuData() { Data = MenuOptions.Delete, IsEnabled = true, Icon = deleteButton, Header = UtilityFunctions.LoadString("IDS_JOBSMENU_DELETE") });

            }

            return menuItems;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Finalization is suppressed after the explicit release, so the finalizer does not run
        /// Dispose(false) a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // After this, null-checked getters return their defaults, and Run and ToggleStatus
            // return false because JobFileName is empty.
            UtilityFunctions.DisposeCOMObject(jobData);
            jobData = null;

        }

        #endregion
    }

}
