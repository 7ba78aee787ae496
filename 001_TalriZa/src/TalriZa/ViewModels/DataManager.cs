/*
 * Keeps the application's in-memory lists of backup jobs, sync jobs and backups, loads them from
 * the engine's history list, and keeps them current as jobs and backups are added, updated or
 * removed. One shared instance, created on first access, owns a DataCenter whose observable lists
 * are filled by FillList from the history list's collections. Each Fill method clears its target
 * list first and then sets its own initialized flag. Two derived views are built lazily on top of
 * those lists: JobBackupList pairs each backup job with the backups sharing its JobGuid, and
 * BackUpJobAndBackUpDataList flattens that pairing into job-then-backups order. The Update methods
 * edit the observable lists in place and, for backup jobs and backups, mirror each change into
 * JobBackupList.
 */
namespace TalriZa.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using TalriZa.Common;
    using TalriZa.Restore.Models;
    using UIJD = TalriZa.Home.UIJobData;

    internal partial class DataManager : IDisposable
    {
        #region Fields
        /// <summary>
        /// Owns the observable lists that most properties return directly; it is created once in
        /// the constructor.
        /// </summary>
        private TalriZa.Models.DataCenter dataCenter = null;
        /// <summary>
        /// The one shared instance, created lazily by DataManagerInstance.
        /// </summary>
        private static DataManager datamanagerinstance = null;
        /// <summary>
        /// Engine history list from which every Fill method imports its data; Dispose releases it.
        /// </summary>
        private NBEngineLib.IHistoryList historyList;
        /// <summary>
        /// Dispose releases each of these COM collection fields that is non-null; FillList also
        /// releases a non-null one passed to it before importing.
        /// </summary>
        private NBEngineLib.INBCollection JoblistCollection = null;
        private NBEngineLib.INBCollection BackuplistCollection = null;
        private NBEngineLib.INBCollection DriveBackuplistCollection = null;
        private NBEngineLib.INBCollection SynclistCollection = null;
        /// <summary>
        /// Cache behind JobBackupList; it is rebuilt whenever it is null or empty.
        /// </summary>
        private ObservableCollection<JobBackupData> jobbackupList = null;
        /// <summary>
        /// Cache behind BackUpJobAndBackUpDataList; UpdateJBList clears and refills it, so that
        /// property must have been read first to create it.
        /// </summary>
        private ObservableCollection<UIJD> backUpJobAndBackUpDataList = null;
        private ObservableCollection<BackupInfo> backupInfoList = null;
        private List<BackupInfo> localBackupInfoList = new List<BackupInfo>();
        private Dictionary<string, BackupInfo> incrementalBackupInfoHash = new Dictionary<string, BackupInfo>();
        private List<BackupInfo> incrementalBackupInfoList = new List<BackupInfo>();
        private ObservableCollection<UIJD> currentJobList = null;
        #endregion

        #region Static       
        /// <summary>
        /// Creates the instance on the first read and returns the same object on every later read.
        /// </summary>
        public static DataManager DataManagerInstance
        {
            get
            {
                if (datamanagerinstance == null)
                {
                    datamanagerinstance = new DataManager();
                }
                return datamanagerinstance;
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// Each flag is set true by its Fill method after that list is loaded. ReleaseBackupList
        /// reads the first four flags to choose which engine collections to release, and
        /// IsBackupInitialized gates the lazy fill in BackUpList.
        /// </summary>
        public bool BackupJobListInitialized { get; set; }
        public bool BackupListInitialized { get; set; }
        public bool DriveBackupListInitialized { get; set; }
        public bool SyncJobListInitialized { get; set; }
        public bool IsBackupInitialized { get; set; }

        public NBEngineLib.IHistoryList HistoryList
        {
            get { return historyList; }
        }


        public ObservableCollection<UIJD> CurrentJobList
        {
            get { return currentJobList; }
            set { currentJobList = value; }
        }

        /// <summary>
        /// Gets all the items in the backup list.
        /// </summary>
        /// <returns><see cref="List"/> containing an item for each job in the backup list</returns>
        public ObservableCollection<UIJD> BackUpList
        {
            get
            {

                // The first read loads file, data and drive backups through FillBackData; later
                // reads return the list as it stands, kept current by UpdateBackupList.
                if (!IsBackupInitialized)
                {
                    FillBackData();
                }
                return dataCenter.OCBackupList;
            }
        }

        /// <summary>
        /// Unlike BackUpList, this property and the list properties after it load nothing; each
        /// list stays empty until its Fill method has run.
        /// </summary>
        public ObservableCollection<UIJD> FileBackUpList
        {
            get
            {
                return dataCenter.OCFileBackUpList;
            }
        }

        public ObservableCollection<UIJD> DriveBackUpList
        {
            get
            {
                return dataCenter.OCDriveBackUpList;
            }
        }

        public ObservableCollection<UIJD> BackUpJobList
        {
            get
            {
                return dataCenter.OCBackUpJobList;
            }
        }

        public ObservableCollection<UIJD> SyncJobList
        {
            get
            {
                return dataCenter.OCSyncJobList;
            }
        }

        public ObservableCollection<UIJD> JobList
        {
            // Builds a new collection on every read, holding the backup jobs followed by the sync
            // jobs, with Union dropping repeated items; adding to or removing from the result
            // leaves the source lists unchanged.
            get { return new ObservableCollection<UIJD>(dataCenter.OCBackUpJobList.Union(dataCenter.OCSyncJobList)); }
        }

        public ObservableCollection<JobBackupData> JobBackupList
        {
            get
            {
                // An empty cache counts as unbuilt, so if the backup job list had not been filled
                // yet, the next read tries again.
                if (jobbackupList == null || jobbackupList.Count < 1)
                {
                    jobbackupList = new ObservableCollection<JobBackupData>();
                    ConstructJobBackupList();
                }

                return jobbackupList;
            }
        }

        public ObservableCollection<UIJD> BackUpJobAndBackUpDataList
        {
            get
            {
                // Follows the same rebuild-when-empty rule as JobBackupList; ConstructJBlist fills
                // the new collection.
                if (backUpJobAndBackUpDataList == null || backUpJobAndBackUpDataList.Count < 1)
                {
                    backUpJobAndBackUpDataList = new ObservableCollection<UIJD>();
                    ConstructJBlist();
                }

                return backUpJobAndBackUpDataList;
            }
        }

        public ObservableCollection<BackupInfo> BackupInfoList
        {
            get
            {
                // Built only when null, so unlike the two caches above, an empty result is not
                // retried.
                if (backupInfoList == null)
                {
                    backupInfoList = new ObservableCollection<BackupInfo>();
                    ConstructBackupInfoList();
                }

                return backupInfoList;
            }
        }

        private CommandsManager _mainCommandsManager = null;
        /// <summary>
        /// Created in the constructor; the null check recreates it only if the field has been
        /// cleared.
        /// </summary>
        public CommandsManager MainCommandsManager
        {
            get
            {
                if (_mainCommandsManager == null)
                {
                    _mainCommandsManager = new CommandsManager();
                }
                return _mainCommandsManager;
            }
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        private DataManager()
        {
            // dataCenter must exist before any list property is read; the Fill methods return
            // early when it is null.
            dataCenter = new TalriZa.Models.DataCenter();
            historyList = new NBEngineLib.HistoryList();

            BackupJobListInitialized = false;
            BackupListInitialized = false;
            DriveBackupListInitialized = false;
            SyncJobListInitialized = false;
            IsBackupInitialized = false;
            _mainCommandsManager = new CommandsManager();
        }

        /// <summary>
        /// Runs only when Dispose was not called, and releases the same COM objects.
        /// </summary>
        ~DataManager()
        {
            Dispose(false);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the backup job list and the backups, skipping whichever is already loaded, so
        /// repeated calls do not import again.
        /// </summary>
        public void InitialBackUpJobDataAndBackUpData()
        {
            if (!BackupJobListInitialized)
            {
                FillBackUpJobList(NBEngineLib.NBHistoryListType.eNBListJob);
            }
            if (!IsBackupInitialized)
            {
                FillBackData();
            }
        }

        /// <summary>
        /// Fills the backup job list.
        /// </summary>
        public void FillBackUpJobList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;

            if (dataCenter.OCBackUpJobList != null)
            {
                dataCenter.OCBackUpJobList.Clear();
            }
            // Passing true turns off the dirty-backup filter in FillList, so every job in the
            // collection is listed.
            FillList(listType, JoblistCollection, dataCenter.OCBackUpJobList, true);
            BackupJobListInitialized = true;
        }

        /// <summary>
        /// Fills the backups.
        /// </summary>
        public void FillBackData()
        {
            // File backups and data backups both go through FillBackupList and share
            // BackuplistCollection, but each call refreshes a different observable list.
            FillBackupList(NBEngineLib.NBHistoryListType.eNBListFileBackup);
            FillBackupList(NBEngineLib.NBHistoryListType.eNBListDataBackups);
            FillDriveBackupList(NBEngineLib.NBHistoryListType.eNBListDriveBackup);
            // Setting IsBackupInitialized last lets BackUpList and
            // InitialBackUpJobDataAndBackUpData skip this work on later calls.
            IsBackupInitialized = true;
        }

        /// <summary>
        /// Only the file-backup and data-backup types are handled; any other type changes no list
        /// but still sets BackupListInitialized.
        /// </summary>
        private void FillBackupList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;

            NBEngineLib.NBHistoryListType type = listType;
            switch (type)
            {
                case NBEngineLib.NBHistoryListType.eNBListFileBackup:
                    if (dataCenter.OCFileBackUpList != null)
                    {
                        dataCenter.OCFileBackUpList.Clear();
                    }
                    // Passing false turns on the filter in FillList that leaves out backups whose
                    // IsDirtyBackup is true.
                    FillList(listType, BackuplistCollection, dataCenter.OCFileBackUpList, false);
                    break;
                case NBEngineLib.NBHistoryListType.eNBListDataBackups:
                    if (dataCenter.OCBackupList != null)
                    {
                        dataCenter.OCBackupList.Clear();
                    }
                    FillList(listType, BackuplistCollection, dataCenter.OCBackupList, false);
                    break;
            }
            BackupListInitialized = true;
        }
        public void FillDriveBackupList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;
            if (dataCenter.OCDriveBackUpList != null)
            {
                dataCenter.OCDriveBackUpList.Clear();
            }
            // Drive backups are filtered like other backups, so dirty ones are left out.
            FillList(listType, DriveBackuplistCollection, dataCenter.OCDriveBackUpList, false);
            DriveBackupListInitialized = true;
        }

        /// <summary>
        /// Constructs a list of jobs for the Schedule View.
        /// </summary>
        public void FillSyncJobList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;

            if (dataCenter.OCSyncJobList != null)
            {
                dataCenter.OCSyncJobList.Clear();
            }
            // Sync jobs, like backup jobs, are listed without the dirty-backup filter.
            FillList(listType, SynclistCollection, dataCenter.OCSyncJobList, true);
            SyncJobListInitialized = true;
        }

        /// <summary>
        /// Find a job according to its name.
        /// </summary>
        /// <param name="jobName">Job's name.</param>
        /// <returns>A job.</returns>
        public UIJD FindJob(string jobName)
        {
            // Returns null when the name is null or empty, when no job in JobList has that name,
            // or when a COM call fails; any other exception reaches the caller.
            UIJD job = null;
            try
            {
                // Both ArgumentNullExceptions thrown in this block are caught below, so a bad name
                // and a missing job both end as a null result.
                if (String.IsNullOrEmpty(jobName))
                {
                    throw new ArgumentNullException("jobName Should be null or empty.");
                }
                // Searches backup jobs and then sync jobs, and the first job whose Name equals
                // jobName exactly is returned.
                var query = new ObservableCollection<UIJD>(
                            from job1 in DataManagerInstance.JobList
                            where job1.Name == jobName
                            select job1);
                if (query == null || query.Count <= 0)
                {
                    throw new ArgumentNullException(jobName, "Can't find this job.");
                }
                job = query[0];
            }
            catch (COMException)
            {
                //do nothing
            }
            catch (ArgumentNullException)
            {
                //do nothing
            }
            catch (Exception)
            {
                throw;
            }
            return job;
        }

        /// <summary>
        /// Fills a list of NBData from one of the job lists in HistoryList.
        /// </summary>
        /// <param name="listType">Type of the list in HistoryList.</param>
        /// <param name="listCollection">Listcollection.</param>
        /// <param name="ocList">NbData list.</param>
        private void FillList(NBEngineLib.NBHistoryListType listType,
                              NBEngineLib.INBCollection listCollection,
                              ObservableCollection<UIJD> ocList,
                              bool isIgnoreParentIsNull)
        {
            // Releases the collection the caller passed, if any, before a fresh one is fetched
            // from the history list.
            if (listCollection != null)
            {
                UtilityFunctions.DisposeCOMObject(listCollection);
                listCollection = null;
            }

            // Nothing is added when the import does not report EC_SUCCESS, so the target list
            // stays as the caller left it; after the Fill methods' Clear, that list is empty.
            if (historyList.ImportBackUps(App.NBEngine, listType, false) == NBEngineLib.NB_ERROR_CODE.EC_SUCCESS)
            {
                listCollection = historyList.GetCollection(listType) as NBEngineLib.INBCollection;
                if (listCollection != null)
                {
                    // Walks the collection by position and skips null entries.
                    for (ulong i = 0; i < listCollection.GetCount(); i++)
                    {
                        object data = listCollection.At(i);
                        if (data != null)
                        {
                            // The same flag goes to UIJD's constructor and also controls filtering
                            // here: when it is false, a job whose IsDirtyBackup is true is left
                            // out; when it is true, every non-null entry is added.
                            UIJD job = new UIJD(data as NBEngineLib.IJobData, isIgnoreParentIsNull);
                            bool judge = true;
                            if (!isIgnoreParentIsNull)
                            {
                                judge = job.IsDirtyBackup == false;
                            }
                            if (judge)
                            {
                                ocList.Add(job);
                            }

                        }
                    }
                }
                // Runs after every successful import. The Fill methods set their flag only after
                // FillList returns, so on the first fill of a list its own flag is still false
                // when this method decides what to release.
                ReleaseBackupList(historyList);
            }
        }

        /// <summary>
        /// Pairs each backup job with every entry of OCBackupList that has the same JobGuid,
        /// keeping OCBackupList order. A job with no backups still gets an entry with an empty
        /// list, and a backup whose job is not listed appears nowhere. Example: jobs A and B with
        /// backups a1, b1, a2 give A→[a1, a2] and B→[b1].
        /// </summary>
        private void ConstructJobBackupList()
        {
            for (int i = 0; i < dataCenter.OCBackUpJobList.Count; i++)
            {
                JobBackupData jb = new JobBackupData();
                UIJD job = dataCenter.OCBackUpJobList[i];
                jb.JobData = job;
                for (int j = 0; j < dataCenter.OCBackupList.Count; j++)
                {
                    UIJD back = dataCenter.OCBackupList[j];
                    if (job.JobGuid == back.JobGuid)
                    {
                        jb.BackupDataList.Add(back);
                    }
                }
                this.jobbackupList.Add(jb);
            }
        }

        /// <summary>
        /// If the pairing came out empty, the job list and data backups are reloaded. The loop
        /// below reads JobBackupList again, and because its cache is still empty the getter
        /// rebuilds it from the reloaded lists.
        /// </summary>
        private void ConstructJBlist()
        {
            if (this.JobBackupList == null || this.JobBackupList.Count < 1)
            {
                FillBackUpJobList(NBEngineLib.NBHistoryListType.eNBListJob);
                FillBackupList(NBEngineLib.NBHistoryListType.eNBListDataBackups);
            }
            // Flattens the pairs so that each job is followed directly by its own backups, e.g. A,
            // a1, a2, B, b1.
            for (int i = 0; i < this.JobBackupList.Count; i++)
            {
                JobBackupData data = this.JobBackupList[i];
                backUpJobAndBackUpDataList.Add(data.JobData);
                for (int j = 0; j < data.BackupDataList.Count; j++)
                {
                    backUpJobAndBackUpDataList.Add(data.BackupDataList[j]);
                }
            }
        }

        public NBEngineLib.WizardType WizardType { get; set; }

        private void ConstructBackupInfoList()
        {
            for (int i = 0; i < dataCenter.OCBackupList.Count; i++)
            {
                UIJD job = dataCenter.OCBackupList[i];
                var data = job.Data;
            }
        }
        private void ConstructDriveBackupInfoList()
        {
        }
        #region Private Helper

        public void UpdateList(NBEngineLib.JobType jobType, UIJD jobData)
        {
        }
        /// <summary>
        /// Inserts into a list kept newest first. A backup is first passed to
        /// FilterBackupJobIfExist, which may already have placed or replaced it; a true result
        /// means there is nothing more to do.
        /// </summary>
        private void AddOCListItem(ObservableCollection<UIJD> jbList, UIJD jobData)
        {
            if (jobData.IsBackupList)
            {
                if (FilterBackupJobIfExist(jbList, jobData))
                {
                    //has exist, not need adding
                    return;
                }
            }

            DateTime newDate = jobData.BackupDateTime;
            int i;
            // Finds the first item that is not online storage and whose date is not later than the
            // new one; online-storage items are passed over whatever their date. Example: dates
            // 10, 8, 5 and a new 7 stop at index 2, giving 10, 8, 7, 5. An equal date goes before
            // the existing item, and if the scan never stops the item is appended.
            for (i = 0; i < jbList.Count(); i++)
            {
                DateTime oldDate = jbList.ElementAt(i).BackupDateTime;
                NBEngineLib.Medium_Type type = jbList.ElementAt(i).MediumType;
                if (type != NBEngineLib.Medium_Type.eOnlineStorage && !(newDate < oldDate))
                {
                    break;
                }
            }
            jbList.Insert(i, jobData);
        }
        /// <summary>
        /// Backups are matched by JobFilePath and jobs by JobGuid. Each match is replaced at its
        /// own index, so the order is kept, and an item not already in the list is not added.
        /// </summary>
        private void UpdateOCListItem(ObservableCollection<UIJD> jbList, UIJD jobData)
        {
            if (jobData.IsBackupList)
            {
                for (int i = 0; i < jbList.Count();i++ )
                {
                    if(jbList[i].JobFilePath == jobData.JobFilePath)
                    {
                        // Removing and then inserting at the same index raises a remove and an add
                        // CollectionChanged event for any subscriber.
                        jbList.RemoveAt(i);
                        jbList.Insert(i, jobData);
                    }
                }
            }
            else
            {
                for (int i = 0; i < jbList.Count(); i++)
                {
                    if (jbList[i].JobGuid == jobData.JobGuid)
                    {
                        jbList.RemoveAt(i);
                        jbList.Insert(i, jobData);
                    }
                }
            }
        }
        /// <summary>
        /// An item is removed only when its JobFilePath matches and either its JobGuid matches or
        /// jobData is flagged deleted; in the deleted case the path alone decides.
        /// </summary>
        private void RemoveOCListItem(ObservableCollection<UIJD> jbList, UIJD jobData)
        {
            for (int i = 0; i < jbList.Count(); i++)
            {

                if (jbList[i].JobFilePath == jobData.JobFilePath)
                {
                    if (jbList[i].JobGuid == jobData.JobGuid
                        || jobData.IsDeleted)
                    {
                        jbList.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when the caller must not insert. For file-update backups, a CD backup is
        /// appended at the end and reported as handled; otherwise the first item with the same
        /// BackupName is replaced in place. Other backup types are only checked for an item with
        /// the same JobFilePath, which is left unchanged. False means the item is new, and
        /// AddOCListItem inserts it by date.
        /// </summary>
        private bool FilterBackupJobIfExist(ObservableCollection<UIJD> jbList, UIJD jobData)
        {
            bool isExist = false;
            if (jobData.BackupType == NBEngineLib.NBBackupType.eFileUpdateBackup)
            {
                if (jobData.MediumType == NBEngineLib.Medium_Type.eCD)
                {
                    jbList.Add(jobData);
                    isExist = true;
                }
                else
                {
                    for (int i = 0; i < jbList.Count(); i++)
                    {
                        if (jbList[i].BackupName == jobData.BackupName)
                        {
                            jbList.RemoveAt(i);
                            jbList.Insert(i, jobData);
                            isExist = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < jbList.Count(); i++)
                {
                    if (jbList[i].JobFilePath == jobData.JobFilePath)
                    {
                        isExist = true;
                        break;
                    }
                }
            }
            return isExist;
        }
        /// <summary>
        /// Changes OCBackUpJobList and then mirrors the change into JobBackupList; an unknown
        /// action returns before either step.
        /// </summary>
        public void UpdateBackUpJobList(UIJD jobData, UpDatingEnum udEnum)
        {
            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    AddOCListItem(dataCenter.OCBackUpJobList, jobData);
                    break;
                case UpDatingEnum.eUpdate:
                    UpdateOCListItem(dataCenter.OCBackUpJobList, jobData);
                    break;
                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.OCBackUpJobList, jobData);
                    break;
                default:
                    return;
            }
            UpdateJobDataOfJobBackupList(jobData, udEnum);
        }
        /// <summary>
        /// Unlike UpdateBackUpJobList, an unknown action changes no list here but still reaches the
        /// JobBackupList step.
        /// </summary>
        public void UpdateBackupList(UIJD jobData, UpDatingEnum udEnum)
        {
            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    AddOCListItem(dataCenter.OCBackupList, jobData);
                    break;
                case UpDatingEnum.eUpdate:
                    UpdateOCListItem(dataCenter.OCBackupList, jobData);
                    break;
                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.OCBackupList, jobData);
                    break;
            }
            // Keeps the per-job backup lists in JobBackupList in line with OCBackupList, and may
            // trim old backups from both.
            UpdateBackupListOfJobBackupList(jobData, udEnum);
        }
        /// <summary>
        /// The file backup, drive backup and sync lists have no paired structure, so their Update
        /// methods change only the observable list.
        /// </summary>
        public void UpdateFileBackupList(UIJD jobData, UpDatingEnum udEnum)
        {
            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    AddOCListItem(dataCenter.OCFileBackUpList, jobData);
                    break;
                case UpDatingEnum.eUpdate:
                    UpdateOCListItem(dataCenter.OCFileBackUpList, jobData);
                    break;
                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.OCFileBackUpList, jobData);
                    break;
            }
        }
        public void UpdateDriveBackupList(UIJD jobData, UpDatingEnum udEnum)
        {
            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    AddOCListItem(dataCenter.OCDriveBackUpList, jobData);
                    break;
                case UpDatingEnum.eUpdate:
                    UpdateOCListItem(dataCenter.OCDriveBackUpList, jobData);
                    break;
                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.OCDriveBackUpList, jobData);
                    break;
            }
        }

        /// <summary>
        /// Whether the image file exists decides the action. If it exists, the backup is added to
        /// the backup list (and its job's entry) and to the drive list; otherwise it is removed
        /// from both.
        /// </summary>
        public void UpdateDriveIncBackup(string nbiFilePath, UIJD uiJobData)
        {
            if (File.Exists(nbiFilePath))
            {
                UpdateBackupList(uiJobData, UpDatingEnum.eAdd);
                UpdateDriveBackupList(uiJobData, UpDatingEnum.eAdd);
            }
            else
            {
                UpdateBackupList(uiJobData, UpDatingEnum.eRemove);
                UpdateDriveBackupList(uiJobData, UpDatingEnum.eRemove);
            }
        }

        public void UpdateSyncList(UIJD jobData, UpDatingEnum udEnum)
        {
            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    AddOCListItem(dataCenter.OCSyncJobList, jobData);
                    break;
                case UpDatingEnum.eUpdate:
                    UpdateOCListItem(dataCenter.OCSyncJobList, jobData);
                    break;
                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.OCSyncJobList, jobData);
                    break;
            }
        }

        /// <summary>
        /// A null jobData rebuilds the flat job-and-backups list instead of changing one entry.
        /// Reading JobBackupList here may build the pairing first if it was empty.
        /// </summary>
        public void UpdateJobDataOfJobBackupList(UIJD jobData, UpDatingEnum udEnum)
        {
            if (jobData != null)
            {
                switch (udEnum)
                {
                    case UpDatingEnum.eAdd:
                        // A job whose JobGuid is already paired is not added twice; a new job
                        // starts with no backups.
                        if (JobBackupList.Any(jb => jb.JobData.JobGuid == jobData.JobGuid))
                        {
                            break;
                        }
                        JobBackupData newJB = new JobBackupData();
                        newJB.JobData = jobData;
                        JobBackupList.Add(newJB);
                        break;
                    case UpDatingEnum.eUpdate:
                        for (int i = 0; i < JobBackupList.Count; i++)
                        {
                            JobBackupData thisJobBackupData = JobBackupList[i];
                            if (thisJobBackupData.JobData.JobGuid == jobData.JobGuid)
                            {
                                thisJobBackupData.JobData = jobData;
                            }
                        }
                        break;
                    case UpDatingEnum.eRemove:
                        for (int i = 0; i < JobBackupList.Count; i++)
                        {
                            JobBackupData removeJB = JobBackupList[i];
                            if (removeJB.JobData.JobGuid == jobData.JobGuid)
                            {
                                JobBackupList.RemoveAt(i);
                            }
                        }
                        break;
                }
            }
            else
            {
                UpdateJBList();
            }
        }
        /// <summary>
        /// A null jobData rebuilds the flat list. Otherwise the change applies to the backup list
        /// of every entry whose job has the backup's JobGuid.
        /// </summary>
        private void UpdateBackupListOfJobBackupList(UIJD jobData, UpDatingEnum udEnum)
        {
            if (jobData != null)
            {
                switch (udEnum)
                {
                    case UpDatingEnum.eAdd:
                        for (int i = 0; i < JobBackupList.Count; i++)
                        {
                            JobBackupData thisJobBackupData = JobBackupList[i];
                            if (thisJobBackupData.JobData.JobGuid == jobData.JobGuid)
                            {
                                thisJobBackupData.BackupDataList.Add(jobData);

                                #region if over INumberOfBackupToKeep the remove one and the dataManager would be notified.
                                // Only file-update and drive-normal jobs have a retention limit,
                                // and the limit is read from the new backup's
                                // INumberOfBackupToKeep.
                                if (thisJobBackupData.JobData.BackupType == NBEngineLib.NBBackupType.eFileUpdateBackup
                                    || thisJobBackupData.JobData.BackupType == NBEngineLib.NBBackupType.eDriveNormalBackup)
                                {
                                    if (thisJobBackupData.BackupDataList.Count > jobData.INumberOfBackupToKeep)
                                    {
                                        // Sorting oldest first puts the backups to drop at index
                                        // 0. Example: with a limit of 3 and 5 backups, the loop
                                        // runs for j = 5 and j = 4, removing the two oldest and
                                        // leaving 3.
                                        int count = thisJobBackupData.BackupDataList.Count;
                                        thisJobBackupData.BackupDataList.Sort(new SortAscending());
                                        for (int j = count; j > jobData.INumberOfBackupToKeep; j--)
                                        {
                                            UIJD oldBUJD = thisJobBackupData.BackupDataList[0];
                                            thisJobBackupData.BackupDataList.RemoveAt(0);
                                            // Trimmed backups also leave OCBackupList, and for
                                            // drive-normal jobs the drive backup list too, so the
                                            // views stay in step with the pairing.
                                            RemoveOCListItem(dataCenter.OCBackupList, oldBUJD);
                                            if (thisJobBackupData.JobData.BackupType == NBEngineLib.NBBackupType.eDriveNormalBackup)
                                            {
                                                RemoveOCListItem(dataCenter.OCDriveBackUpList, oldBUJD);
                                            }
                                        }
                                    }
                                }                                
                                #endregion
                            }
                        }
                        break;
                    case UpDatingEnum.eUpdate:
                        for (int i = 0; i < JobBackupList.Count; i++)
                        {
                            JobBackupData thisJobBackupData = JobBackupList[i];
                            if (thisJobBackupData.JobData.JobGuid == jobData.JobGuid)
                            {
                                // Matches on JobFilePath; a backup not yet paired is appended
                                // rather than dropped.
                                int j = thisJobBackupData.BackupDataList.FindIndex(jb => jb.JobFilePath == jobData.JobFilePath);
                                if (j >= 0)
                                {
                                    thisJobBackupData.BackupDataList[j] = jobData;
                                }
                                else
                                {
                                    thisJobBackupData.BackupDataList.Add(jobData);
                                }
                            }
                        }
                        break;
                    case UpDatingEnum.eRemove:
                        for (int i = 0; i < JobBackupList.Count; i++)
                        {
                            JobBackupData thisJobBackupData = JobBackupList[i];
                            if (thisJobBackupData.JobData.JobGuid == jobData.JobGuid)
                            {
                                // For the backup's own job, the entry whose backup GUID matches is
                                // removed.
                                RemoveSpecialBackup(ref thisJobBackupData, jobData);
                            }
                            else
                            {
                                // For other jobs, a deleted backup triggers a sweep that drops any
                                // backup whose file no longer exists on disk; the j-- stops the
                                // next item from being skipped after a removal.
                                if (jobData.IsDeleted)
                                {
                                    for (int j = 0; j < thisJobBackupData.BackupDataList.Count; j++)
                                    {
                                        UIJD removeJB = thisJobBackupData.BackupDataList[j];
                                        if (File.Exists(removeJB.JobFilePath) == false)
                                        {
                                            thisJobBackupData.BackupDataList.RemoveAt(j);
                                            j--;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                UpdateJBList();
            }
        }
        /// <summary>
        /// Compares the backup GUID property read from each backup's engine data with that of
        /// jobData; string.Compare returns 0 for equal strings, including two nulls.
        /// </summary>
        private void RemoveSpecialBackup(ref JobBackupData jobBackupData, UIJD jobData)
        {
            for (int i = 0; i < jobBackupData.BackupDataList.Count; i++)
            {
                UIJD removeJB = jobBackupData.BackupDataList[i];
                string data1 = (string)removeJB.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                string data2 = (string)jobData.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                if (string.Compare(data1, data2) == 0)
                {
                    jobBackupData.BackupDataList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Clears and refills the flat list. The field must already exist, which is the case once
        /// BackUpJobAndBackUpDataList has been read.
        /// </summary>
        private void UpdateJBList()
        {            
            backUpJobAndBackUpDataList.Clear();
            ConstructJBlist();
        }
        public void UpdateBackupInfoList()
        {
        }

        /// <summary>
        /// Releases the engine's collections after an import: the job and sync collections together
        /// when either job list has been loaded, and the data-backups collection when either backup
        /// list has been loaded.
        /// </summary>
        private void ReleaseBackupList(NBEngineLib.IHistoryList historylist)
        {
            if (BackupJobListInitialized || SyncJobListInitialized)
            {
                historylist.ReleaseCollection(NBEngineLib.NBHistoryListType.eNBListJob
                                            | NBEngineLib.NBHistoryListType.eNBListSyncJob);
            }
            if (BackupListInitialized || DriveBackupListInitialized)
            {
                historylist.ReleaseCollection(NBEngineLib.NBHistoryListType.eNBListDataBackups);
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases the COM objects and tells the runtime that the finalizer need not run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool isDisposed = false;
        /// <summary>
        /// The explicit call and the finalizer release the same objects, and each released field is
        /// set to null; isDisposed makes any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool bdisposing)
        {
            if (!this.isDisposed)
            {
                if (JoblistCollection != null)
                {
                    Marshal.ReleaseComObject(JoblistCollection);
                    JoblistCollection = null;
                }
                if (BackuplistCollection != null)
                {
                    Marshal.ReleaseComObject(BackuplistCollection);
                    BackuplistCollection = null;
                }
                if (DriveBackuplistCollection != null)
                {
                    Marshal.ReleaseComObject(DriveBackuplistCollection);
                    DriveBackuplistCollection = null;
                }
                if (SynclistCollection != null)
                {
                    Marshal.ReleaseComObject(SynclistCollection);
                    SynclistCollection = null;
                }
                if (historyList != null)
                {
                    UtilityFunctions.DisposeCOMObject(historyList);
                    historyList = null;
                }
            }
            isDisposed = true;
        }
        #endregion
        #endregion

        #region class SortAscending
        /// <summary>
        /// Orders by BackupDateTime, earliest first, so after sorting index 0 holds the oldest
        /// backup; equal dates compare as 0.
        /// </summary>
        class SortAscending : IComparer<UIJD>
        {
            public int Compare(UIJD x, UIJD y)
            {
                if (x.BackupDateTime > y.BackupDateTime)
                    return 1;
                else if (x.BackupDateTime < y.BackupDateTime)
                    return -1;
                else
                    return 0;
            }
        }
        #endregion
    }
}
