/*
 * Keeps a WPF job list in step with a backup engine's job history and its running jobs, and
 * exposes the shown list as the DataContext. InitializeJobViewData reads the history page into
 * jobsViewDataList and then builds the shown list. The shown list has up to two latest backups
 * first, then any running jobs, then up to two scheduled jobs. AddRunBackup, SetRunBackupProgress
 * and RemoveRunBackup follow a run from start to finish, matched by name. "Global" jobs
 * (backup-now, or a full mirror) are renamed to a resource string so their start, progress and end
 * messages all map to one entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using NBEngineLib;
using System.Collections.ObjectModel;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using TalriZa.Common;
using TalriZa.Home;

namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for UserControlJobView.xaml
    /// </summary>
    public partial class UserControlJobView : UserControl
    {
        /// <summary>
        /// Every job read from the history page. Entries chosen as latest or scheduled are taken
        /// out while the shown list is built and then added back as clones.
        /// </summary>
        private ObservableCollection<JobViewData> jobsViewDataList;
        /// <summary>
        /// The list bound to the view. Its order is latest backups, then running jobs, then
        /// scheduled jobs, and the Insert positions elsewhere depend on this order.
        /// </summary>
        private ObservableCollection<JobViewData> jobsViewDataShowList;
        /// <summary>
        /// Jobs reported as running. Entries are matched by Name, so each name is kept once when
        /// added through AddRunBackup.
        /// </summary>
        private ObservableCollection<JobViewData> jobsViewDataRunningList;
        /// <summary>
        /// Clones chosen as the latest backups, at most two per build. Its Count is where running
        /// entries start in the shown list.
        /// </summary>
        private ObservableCollection<JobViewData> jobsViewDataFirstTwoBackup;
        /// <summary>
        /// Clones chosen as the next scheduled runs, at most two per build.
        /// </summary>
        private ObservableCollection<JobViewData> jobsViewDataScheduledTwoBackup;

        /// <summary>
        /// Engine collection for the current history page. It is released before each reload and in
        /// Dispose.
        /// </summary>
        private NBEngineLib.INBCollection jobsColl = null;
        private NBEngineLib.IHistoryList historyList;
        // History list type
        private NBEngineLib.NBHistoryListType historyListType = NBEngineLib.NBHistoryListType.NBHistoryLIST_JOBS;
        public System.Collections.Generic.List<string> runningJobNameList = new System.Collections.Generic.List<string>();
      
        public UserControlJobView()
        {
            InitializeComponent();
            // No method here sets this back to false after construction; loading jobs or adding a
            // run sets it to true.
            IsJobSecheduled = false;
            
            historyList = new NBEngineLib.HistoryListClass();
            jobsViewDataList = new ObservableCollection<JobViewData>();
            jobsViewDataShowList = new ObservableCollection<JobViewData>();
            //binding running job list save bind datagrid.
            jobsViewDataRunningList = new ObservableCollection<JobViewData>();
            jobsViewDataFirstTwoBackup = new ObservableCollection<JobViewData>();
            jobsViewDataScheduledTwoBackup = new ObservableCollection<JobViewData>();

            // The view binds to this collection instance, so all changes are made in place rather
            // than by assigning a new list.
            this.DataContext = jobsViewDataShowList;
        }

        /// <summary>
        /// Filled by UpdateTaskBarBingding from the first running job.
        /// </summary>
        public string RunningJobNameBindingtoTaskBar { get; set; }

        /// <summary>
        /// Registered without metadata, so its default is false.
        /// </summary>
        public static readonly DependencyProperty IsJobSecheduledProperty = DependencyProperty.Register("IsJobSecheduled", typeof(bool), typeof(UserControlJobView));
        public bool IsJobSecheduled
        {
            get { return (bool)this.GetValue(IsJobSecheduledProperty); }
            set { this.SetValue(IsJobSecheduledProperty, value); }
        }
        public ObservableCollection<JobViewData> JobsViewDataRunningList
        {   
            get { return this.jobsViewDataRunningList; }    
        }

        public ObservableCollection<JobViewData> JobsViewDataList
        {
            get { return this.jobsViewDataList; }
            set { this.jobsViewDataList = value; }
        }
        public ObservableCollection<JobViewData> JobsViewDataShowList
        {
            get { return this.jobsViewDataShowList; }
            set { this.jobsViewDataShowList = value; }
        }
        /// <summary>
        /// Releases the engine collection held from the last history load. The field keeps its
        /// reference afterwards.
        /// </summary>
        public void Dispose()
        {
            if (null != jobsColl)
            {
                UtilityFunctions.DisposeCOMObject(jobsColl);
            }
        }
        /// <summary>
        /// Takes running-job strings of the form name?progress?backupType?jobType. Entries that do
        /// not split into exactly four parts are skipped. A progress part that is not an integer
        /// makes int.Parse throw.
        /// </summary>
        public void InitializeRunningJobViewData(Array arr)
        {
            if (null == arr)
            {
                return;
            }

            int nLength = arr.Length;
            // Running entries go after the latest-backup entries already in the shown list.
            int nSize = jobsViewDataFirstTwoBackup.Count;

            if(arr.Length > 0)
            {
                for(int i = 0; i < nLength; i++)
                {
                    string strRunningJob = arr.GetValue(i).ToString();
                    string[] jobStringArr = strRunningJob.Split('?');
                    if(jobStringArr.Length == 4)
                    {
                        JobViewData newjob = new JobViewData();
                        newjob.JobProgress = int.Parse(jobStringArr[1]);
                        newjob.JobPercent = jobStringArr[1] + "%";
                        newjob.JobExecutionStatus = JobStatus.NBJOBSTATUS_RUNNING;
                        NBEngineLib.NBBackupType nbBackupType = NBBackupType.NBBACKUP_ALL;
                        NBEngineLib.JobType jType = JobType.JOB_TP_NONE;
                        

                        // The fourth part is passed as the job type and the third as the backup
                        // type. A global job shows the resource name and keeps the reported name
                        // in Autobackupname.
                        if(GetJobBackupType(jobStringArr[3], jobStringArr[2], ref jType, ref nbBackupType))
                        {
                            newjob.Name = GetJobNameByJobBackupType(jType, nbBackupType);
                            newjob.Autobackupname = jobStringArr[0];
                        }
                        else
                        {
                            newjob.Name = jobStringArr[0];
                        }
                        
                        newjob.JobType = jType;
                        newjob.BackupType = nbBackupType;

                        // The position counts from the loop index. With two latest backups and
                        // entries i = 0 and 1, they land at 2 and 3, ahead of the scheduled
                        // entries.
                        this.jobsViewDataRunningList.Add(newjob);
                        // Insert show list will not change position of first two new job(latest backup and schedule run)
                        this.jobsViewDataShowList.Insert(nSize + i, newjob);
                    }
                }
            }

        }
        /// <summary>
        /// Rebuilds every list from page 0 of the job history, then picks the latest and scheduled
        /// entries. LastExecuted and NextRun are set only when the engine returns a value.
        /// </summary>
        public void InitializeJobViewData()
        {
            this.jobsViewDataList.Clear();
            this.jobsViewDataShowList.Clear();
            this.jobsViewDataRunningList.Clear();
            this.jobsViewDataFirstTwoBackup.Clear();
            this.jobsViewDataScheduledTwoBackup.Clear();
        
            // Access-violation, null-reference and COM exceptions are caught and ignored. The
            // lists keep whatever was added before the failure, and the UnInitSource call after
            // the loop is then skipped.
            try
            {
                //History_LIST_JOB Number value = 16
                if (historyList.InitSource(historyListType))
                {
                    // Releases the collection from an earlier load before the field is replaced.
                    UtilityFunctions.DisposeCOMObject(jobsColl);
                    jobsColl = historyList.GetPage(0) as NBEngineLib.INBCollection;
                    if (null != jobsColl)
                    {
                        for (ulong i = 0; i < jobsColl.GetCount(); i++)
                        {
                            NBEngineLib.IJobData iJobData = jobsColl.At(i) as NBEngineLib.IJobData;

                            if (null != iJobData)
                            {
                                JobViewData jobViewData = new JobViewData();

                                jobViewData.BackupType = (NBEngineLib.NBBackupType)iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                                
                                jobViewData.JobExecutionStatus = (NBEngineLib.JobStatus)iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_STATUS);

                                jobViewData.JobType = (NBEngineLib.JobType)iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TYPE);

                                object nowValue = iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LASTEXEC);

                                if (null != nowValue)
                                {
                                    jobViewData.LastExecuted = (DateTime)nowValue;
                                }

                                jobViewData.Name = (string)iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME);

                                object sNextRun = iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NEXTRUN);
                                if (null != sNextRun)
                                {
                                    jobViewData.NextRun = (DateTime)sNextRun;
                                }

                                string jobID = (string)iJobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBID);
                                this.jobsViewDataList.Add(jobViewData);
                            }
                        }

                        // Latest backups are picked before scheduled ones. The scheduled entries
                        // are appended after them, which gives the shown-list order that later
                        // inserts rely on.
                        if (jobsViewDataList != null && jobsViewDataList.Count > 0)
                        {
                            IsJobSecheduled = true;

                            //Calculate class member instance jobsViewDataFirstTwoBackup;
                            CalLatestBackup(jobsViewDataList);

                            //Calculate class member instance jobsViewDataScheduledTwoBackup;
                            CalScheduledBackup(jobsViewDataList);
                        }
                    }
                    //free resource, restore the state before init sourceis invoked
                    historyList.UnInitSource();
                }
            }
            catch (AccessViolationException)
            {
            }
            catch (NullReferenceException)
            {
            }
            catch (COMException)
            {
            }
        }
        /// <summary>
        /// Finds the job with the newest LastExecuted that is neither running nor a backup-now run.
        /// Because the test is &gt;=, a tie goes to the later index. A clone is added to the shown
        /// and latest lists only for full, incremental or differential backups.
        /// </summary>
        public void GetLatestBackup(ObservableCollection<JobViewData> jobViewDatalist)
        {
            if (jobViewDatalist == null || jobViewDatalist.Count < 1)
                return;

            JobViewData temp = null;
            JobViewData retJob = null;
            int nIndex = 0;

            // find the first item which status is not running.
            for (int i = 0; i < jobViewDatalist.Count; i++)
            {
                temp = jobViewDatalist[i];
                if (temp.JobExecutionStatus != NBEngineLib.JobStatus.NBJOBSTATUS_RUNNING && temp.BackupType != NBEngineLib.NBBackupType.NBBACKUP_BACKUPNOW)
                {
                    if (null == retJob)
                    {
                        retJob = jobViewDatalist[i];
                    }

                    // The first match compares equal to itself, so nIndex is always set to the
                    // index of the selected job.
                    if (temp != null && temp.LastExecuted >= retJob.LastExecuted)
                        {
                            retJob = temp;
                            nIndex = i;
                        }
                    
                }
            }

            if (null != retJob)
            {
                // Prevent from being modified
                JobViewData job = new JobViewData();
                // A clone is shown, so later changes to the history entry do not reach the
                // displayed row.
                job.Clone(retJob);
                
                switch (job.BackupType)
                {
                    case NBEngineLib.NBBackupType.NBBACKUP_ALL:
                    case NBEngineLib.NBBackupType.NBBACKUP_INC:
                    case NBEngineLib.NBBackupType.NBBACKUP_DIFF:
                        {
                            if (job.JobExecutionStatus != JobStatus.NBJOBSTATUS_RUNNING)
                            {
                                this.jobsViewDataShowList.Add(job);
                                this.jobsViewDataFirstTwoBackup.Add(job);
                                // The source entry is removed so the next call picks the next
                                // newest. The index was found in the argument list and is applied
                                // to jobsViewDataList; these match because every caller passes
                                // that list. If the best job has another backup type, nothing is
                                // removed, so a second call picks it again and adds nothing.
                                this.jobsViewDataList.RemoveAt(nIndex);
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        // The class var will enssure only gemerate 2 latest backup job including running job
        public void CalLatestBackup(System.Collections.ObjectModel.ObservableCollection<JobViewData> jobViewDatalist)
        {
            // Two calls give the two newest. For example, with an INC job run at 10:00 and an ALL
            // job run at 12:00, the first call takes 12:00 and the second takes 10:00.
            if (null != jobViewDatalist)
            {
                GetLatestBackup(jobViewDatalist);
                GetLatestBackup(jobViewDatalist);

                // Clones of the chosen jobs are appended back, so the history list keeps every
                // job; the chosen ones move to its end.
                for (int i = 0; i < jobsViewDataFirstTwoBackup.Count; i++)
                {
                    // Prevent from being modified
                    JobViewData newJob = new JobViewData();
                    newJob.Clone(jobsViewDataFirstTwoBackup[i]);

                    jobViewDatalist.Add(newJob);
                }
               
            }
        }
        /// <summary>
        /// Finds the daily, weekly or monthly job with the earliest NextRun that is neither running
        /// nor a backup-now run. Because the test is strict, a tie goes to the first index. A null
        /// argument throws at Count, and CalScheduledBackup guards against that.
        /// </summary>
        public void GetLastScheduledBackup(ObservableCollection<JobViewData> jobViewDatalist)
        {
            JobViewData temp = null;
            JobViewData retJob = null;
            int nIndex = 0;
            int nLength = jobViewDatalist.Count;
            
            // find the first item which status is not running.
            for (int i = 0; i < nLength; i++)
            {
                temp = jobViewDatalist[i];
                if (temp.JobExecutionStatus != NBEngineLib.JobStatus.NBJOBSTATUS_RUNNING
                    && temp.BackupType != NBEngineLib.NBBackupType.NBBACKUP_BACKUPNOW && temp != null)
                {   
                    if (temp.JobType == NBEngineLib.JobType.JOB_TP_DAILY 
                        || temp.JobType == NBEngineLib.JobType.JOB_TP_WEEKLY 
                        || temp.JobType == NBEngineLib.JobType.JOB_TP_MONTHLY)

                    {
                        if (null == retJob)
                        {
                            retJob = jobViewDatalist[i];
                            nIndex = i;
                        }

                        // The first match is compared with itself and fails the strict test.
                        // nIndex was already set when it was taken.
                        if (temp.NextRun < retJob.NextRun)
                        {
                            retJob = temp;
                            nIndex = i;
                        }
                    }
                }
            }

            if (null != retJob)
            {
                // Prevent from being modified
                JobViewData job = new JobViewData();
                job.Clone(retJob);

                switch (job.BackupType)
                {
                    case NBEngineLib.NBBackupType.NBBACKUP_ALL:
                    case NBEngineLib.NBBackupType.NBBACKUP_INC:
                    case NBEngineLib.NBBackupType.NBBACKUP_DIFF:
                        {
                            // Marks the clone so the view can tell scheduled entries from latest
                            // ones.
                            job.IsScheduledTask = true;
                            this.jobsViewDataShowList.Add(job);
                            this.jobsViewDataScheduledTwoBackup.Add(job);
                            // Removal lets the second call find the next earliest run. The index
                            // rule is the same as in GetLatestBackup.
                            this.jobsViewDataList.RemoveAt(nIndex);
                            break;
                        }
                    default:
                        break;
                }
            }

        }
        public void CalScheduledBackup(System.Collections.ObjectModel.ObservableCollection<JobViewData> jobViewDatalist)
        {
            if (null != jobViewDatalist)
            {
                // Runs after CalLatestBackup, so the clones it appended can also be chosen here.
                GetLastScheduledBackup(jobViewDatalist);
                GetLastScheduledBackup(jobViewDatalist);

                // Adds the chosen jobs back as clones so the history list stays complete.
                for (int i = 0; i < jobsViewDataScheduledTwoBackup.Count; i++)
                {
                    JobViewData newJob = new JobViewData();
                    newJob.Clone(jobsViewDataScheduledTwoBackup[i]);
                    jobViewDatalist.Add(newJob);
                }
            }
        }
        /// <summary>
        /// Adds a newly started run to the running and shown lists and updates its history entry. A
        /// name already in the running list is ignored, but IsJobSecheduled is still set. Status,
        /// job type and backup type arrive as enum names or numbers, and Enum.Parse throws on
        /// anything else.
        /// </summary>
        public void AddRunBackup(string jobRunningName, string jobStatus, string jobType, string backupType)
        {
            IsJobSecheduled = true;

            // These counts are taken before the add, so they give the insert position after the
            // latest backups and the runs already shown.
            int nRunningSize = this.jobsViewDataRunningList.Count;
            int nInitialSize = this.jobsViewDataFirstTwoBackup.Count;

            string jab = string.Empty;

            NBEngineLib.NBBackupType nbBackupType = NBBackupType.NBBACKUP_ALL;
            NBEngineLib.JobType jType = JobType.JOB_TP_NONE;

            //Global job
            if (GetJobBackupType(jobType, backupType, ref jType, ref nbBackupType))
            {
                // The reported name is kept for the task bar, and the entry is matched under the
                // resource name from here on.
                jab = jobRunningName;
                jobRunningName = GetJobNameByJobBackupType(jType, nbBackupType);
            }
            for (int i = 0; i < nRunningSize; i++)
            {
                if (jobRunningName == jobsViewDataRunningList[i].Name)
                {
                    return;
                }
            }

            JobViewData job = new JobViewData();
            if (jab.Length > 0)
            {
                job.Autobackupname = jab;
            }
            job.Name = jobRunningName;
            
            job.LastExecuted = DateTime.Now;
            // NextRun is set one day, seven days or one calendar month after the start time. A
            // weekly run started at 09:00 gets a NextRun seven days later at 09:00. Other job
            // types keep the default.
            job.JobExecutionStatus = (JobStatus)Enum.Parse(typeof(JobStatus), jobStatus);
            job.JobType = jType;
            job.BackupType = nbBackupType;

            switch (job.JobType)
            {
                case JobType.JOB_TP_DAILY:
                    {
                        job.NextRun = job.LastExecuted.AddDays(1);
                        break;
                    }
                case JobType.JOB_TP_WEEKLY:
                    {
                        job.NextRun = job.LastExecuted.AddDays(7);
                        break;
                    }
                case JobType.JOB_TP_MONTHLY:
                    {
                        job.NextRun = job.LastExecuted.AddMonths(1);
                        break;
                    }
                default:
                    break;
            }

            this.jobsViewDataRunningList.Add(job);

            // For scheduled or unlisted job types, this same object replaces the history entry of
            // the same name.
            UpdateJobViewList(job);

            // With two latest backups and one running job, the new entry goes to index 3, ahead of
            // the scheduled entries.
            this.jobsViewDataShowList.Insert(nInitialSize + nRunningSize, job);
        }
        /// <summary>
        /// Ends a run. It removes the run from the running and shown lists, copies the final status
        /// to it and to the history entry of the same name, and then rebuilds the shown list.
        /// </summary>
        public void RemoveRunBackup(string jobRunningName, string jobStatus, string jobType, string backupType)
        {
            JobViewData jobData = null;

            NBEngineLib.NBBackupType nbBackupType = NBBackupType.NBBACKUP_ALL;
            NBEngineLib.JobType jType = JobType.JOB_TP_NONE;

            //Global job
            if (GetJobBackupType(jobType, backupType, ref jType, ref nbBackupType))
            {
                jobRunningName = GetJobNameByJobBackupType(jType, nbBackupType);
            }

            // The search uses the resolved name, so a global job is found under its resource name
            // as in AddRunBackup.
            for (int i = 0; i < jobsViewDataRunningList.Count; i++)
            {
                jobData = jobsViewDataRunningList[i] as JobViewData;
                if (jobRunningName == jobData.Name)
                {
                    this.jobsViewDataRunningList.Remove(jobData);
                    this.jobsViewDataShowList.Remove(jobData);

                    jobData.JobExecutionStatus = (JobStatus)Enum.Parse(typeof(JobStatus), jobStatus);

                    jobData.JobType = jType;
                    jobData.BackupType = nbBackupType;

                    // Only the first history entry with this name is updated.
                    for (int j = 0; j < this.jobsViewDataList.Count; j++)
                    {
                        JobViewData temJobViewData = this.jobsViewDataList[j] as JobViewData;
                        if (jobData.Name == temJobViewData.Name)
                        {
                            temJobViewData.JobExecutionStatus = (JobStatus)Enum.Parse(typeof(JobStatus), jobStatus);
                            // The finished run takes its last-run time from the history entry.
                            // NextRun is recomputed from that time with the same day, week and
                            // month steps as AddRunBackup.
                            jobData.LastExecuted = temJobViewData.LastExecuted;

                            switch (jobData.JobType)
                            {
                                case JobType.JOB_TP_DAILY:
                                    {
                                        temJobViewData.NextRun = temJobViewData.LastExecuted.AddDays(1);
                                        break;
                                    }
                                case JobType.JOB_TP_WEEKLY:
                                    {
                                        temJobViewData.NextRun = temJobViewData.LastExecuted.AddDays(7);
                                        break;
                                    }
                                case JobType.JOB_TP_MONTHLY:
                                    {
                                        temJobViewData.NextRun = temJobViewData.LastExecuted.AddMonths(1);
                                        break;
                                    }
                                default:
                                    break;
                            }
                            break;
                        }
                    }
                    // Rebuilds the latest and scheduled picks from the updated history and puts
                    // back the running jobs other than this one.
                    UpdateJobView(jobData);
                }
            }
        }
        /// <summary>
        /// Only Delete does anything. It removes the first history entry with the same name, if
        /// there is one, and then always rebuilds the shown list. Any other option leaves every
        /// list unchanged.
        /// </summary>
        public void UpdateJobView(JobViewData jobViewData, UIJobData.MenuOptions menuOptions)
        {
            switch (menuOptions)
            {
                case UIJobData.MenuOptions.Delete:
                    {
                        int nIndex = 0;
                        for (int i = 0; i < this.jobsViewDataList.Count; i++)
                        {
                            if (jobViewData.Name == this.jobsViewDataList[i].Name)
                            {
                                nIndex = i;
                                this.jobsViewDataList.RemoveAt(nIndex);
                                break;
                            }
                        }
                        UpdateJobView(jobViewData);
                        break;
                    }
                default:
                    break;

            }

        }
        /// <summary>
        /// Jobs of the listed one-off types are left out of the history list. Daily, weekly,
        /// monthly and any other type replace the first entry with the same name, or are appended
        /// when there is none.
        /// </summary>
        private void UpdateJobViewList(JobViewData jobData)
        {
            switch (jobData.JobType)
            {
                case JobType.JOB_TP_FULL:
                case JobType.JOB_TP_MIRROR:
                case JobType.JOB_TP_SINGLEVHD:
                case JobType.JOB_TP_MULTISHOT:
                case JobType.JOB_TP_STARTUP:
                case JobType.JOB_TP_STARTXP:
                case JobType.JOB_TP_STARTCUSTWE:
                case JobType.JOB_TP_VTLEXPORT:
                case JobType.JOB_TP_BACKUPNOW:
                case JobType.JOB_TP_SMARTIMAGE:
                case  JobType.JOB_TP_AUTOSAVE:
                case JobType.JOB_TP_AUTOSAVE_POOL:
                case JobType.JOB_TP_AUTOSAVE_BURN:
                case JobType.JOB_TP_ARCHIVE:    
                case JobType.JOB_TP_RUNPROGRAM:
                case JobType.JOB_TP_RUNBATCH:
                case JobType.JOB_TP_BACKUPNOWP2V:
                case JobType.JOB_TP_SINGLEP2V:
                case JobType.JOB_TP_BKUPP2VNOW:        
                    {
                        break;
                    }
                case JobType.JOB_TP_DAILY:
                case JobType.JOB_TP_WEEKLY:
                case JobType.JOB_TP_MONTHLY:
                default:
                {
                    for (int i = 0; i < jobsViewDataList.Count; i++)
                    {
                        if (jobData.Name == jobsViewDataList[i].Name)
                        {
                            jobsViewDataList.RemoveAt(i);
                            break;
                        }
                    }

                    // The entry is appended at the end, so a replaced job also moves to the end of
                    // the history list.
                    jobsViewDataList.Add(jobData);
                    break;
                }
            }
        }
        /// <summary>
        /// Puts running jobs back into the shown list after the latest backups, except the one
        /// whose name matches the argument. The position uses the running-list index, so the order
        /// of running jobs is kept.
        /// </summary>
        private void AddRunningJobList(JobViewData jobViewData)
        {
            int nInitSize = jobsViewDataFirstTwoBackup.Count;
            
            for (int i = 0; i < this.jobsViewDataRunningList.Count; i++)
            {
                if (jobViewData.Name != jobsViewDataRunningList[i].Name)
                {
                    this.jobsViewDataShowList.Insert(nInitSize + i, jobsViewDataRunningList[i] as JobViewData);
                }
            }
        }
        /// <summary>
        /// Rebuilds the shown list from the history and the running list. The order of the calls
        /// gives the layout of latest, then running, then scheduled.
        /// </summary>
        private void UpdateJobView(JobViewData jobViewData)
        {
            // The helper lists are cleared too; otherwise their old Count and entries would be
            // appended again and would shift the insert positions.
            this.jobsViewDataShowList.Clear();
            this.jobsViewDataFirstTwoBackup.Clear();
            this.jobsViewDataScheduledTwoBackup.Clear();

            CalLatestBackup(jobsViewDataList);
            CalScheduledBackup(jobsViewDataList);
            AddRunningJobList(jobViewData);

        }
        /// <summary>
        /// Updates the progress value and the "n%" text of the first running entry with the
        /// resolved name. A name that is not running is ignored. For example, progress 42 sets
        /// JobProgress to 42 and JobPercent to "42%".
        /// </summary>
        public void SetRunBackupProgress(string jobName, int nProgress, string jobType, string backupType)
        {
            string newPercent = string.Empty;
            newPercent = nProgress.ToString() + "%";

            //Global job
            NBEngineLib.NBBackupType nbBackupType = NBBackupType.NBBACKUP_ALL;
            NBEngineLib.JobType jType = JobType.JOB_TP_NONE;

            if (GetJobBackupType(jobType, backupType, ref jType, ref nbBackupType))
            {
                //Global job
                jobName = GetJobNameByJobBackupType(jType, nbBackupType);
            }
            
            for(int i = 0;i < jobsViewDataRunningList.Count;i++)
            {
                JobViewData ob = jobsViewDataRunningList[i];
                if (ob.Name == jobName)
                {
                    jobsViewDataRunningList[i].JobProgress = nProgress;
                    jobsViewDataRunningList[i].JobPercent = newPercent;
                    return;
                }
            }
        }
        /// <summary>
        /// Parses both strings with Enum.Parse, which accepts names or numeric text and throws on
        /// unknown or null input. It returns true for global jobs: any backup-now run, or a full
        /// backup of a mirror job. The parsed values are returned through the ref parameters in
        /// every case.
        /// </summary>
        private bool GetJobBackupType(string jobType, string backupType, ref NBEngineLib.JobType jobTp, ref NBEngineLib.NBBackupType nbBt)
        {
            bool nRetCode = false;
            jobTp = (NBEngineLib.JobType)Enum.Parse(typeof(NBEngineLib.JobType), jobType);
            nbBt = (NBEngineLib.NBBackupType)Enum.Parse(typeof(NBEngineLib.NBBackupType), backupType);

            if (nbBt == NBEngineLib.NBBackupType.NBBACKUP_BACKUPNOW ||
                (nbBt == NBEngineLib.NBBackupType.NBBACKUP_ALL && jobTp == NBEngineLib.JobType.JOB_TP_MIRROR))
            {
                nRetCode = true;
            }
            else
            {
                nRetCode = false;
            }

            return nRetCode;
        }

        /// <summary>
        /// Returns the display name used for global jobs: one resource string for backup-now and
        /// another for full mirror jobs. Any other pair gives an empty string, so callers use it
        /// only after GetJobBackupType returns true.
        /// </summary>
        private string GetJobNameByJobBackupType(NBEngineLib.JobType jobTp, NBEngineLib.NBBackupType nbBt)
        {
            string strRunningName = string.Empty;

            if (NBBackupType.NBBACKUP_BACKUPNOW == nbBt)
            {
                strRunningName = UtilityFunctions.LoadString("IDS_UPDATE_STATUS_SCHEDULED_BACKUP_NOW"); 
            }
            else if (NBBackupType.NBBACKUP_ALL == nbBt && jobTp == JobType.JOB_TP_MIRROR)
            {
                strRunningName = UtilityFunctions.LoadString("IDS_DT_APPTITLE");
            }

            return strRunningName;
        }

        /// <summary>
        /// Reports the first running job to the task bar. For backup-now and full backups it shows
        /// Autobackupname, which holds the reported name of a global job; for other backups it
        /// shows Name. It returns false and leaves nTValue and the name untouched when nothing is
        /// running.
        /// </summary>
        public bool UpdateTaskBarBingding(ref int nTValue)
        {
            bool fRef = false;
            if (this.JobsViewDataRunningList.Count !=0)
            {
                //Update status info
                JobViewData job = this.JobsViewDataRunningList[0] as JobViewData;

                if (job.BackupType == NBBackupType.NBBACKUP_BACKUPNOW
                    || job.BackupType == NBBackupType.NBBACKUP_ALL)
                {
                    this.RunningJobNameBindingtoTaskBar = job.Autobackupname;
                }
                else
                {
                    this.RunningJobNameBindingtoTaskBar = job.Name;
                }

                // Progress is passed back as the whole-number percentage set by
                // SetRunBackupProgress or read at initialization.
                nTValue = job.JobProgress;

                fRef = true;
            }
            return fRef;
        }
    }
}
