/*
 * Builds and keeps up to date the job lists for a job overview. There is a full list of backup and
 * sync jobs loaded from the DataManager, a list of running jobs, and a display list of at most
 * three entries. InitializeJobViewData and LoadData fill the lists. AddRunBackup, RemoveRunBackup,
 * SetRunBackupProgress and AddScheduledJobAndUpdateJobView keep them current as jobs start,
 * progress and finish. The display list takes running jobs first; when none run it takes the next
 * scheduled job and then the most recently executed backups, and with running jobs the latest
 * backups fill the slots left after them. Picking a job removes it from the full list and adds a
 * copy back at its end, using two helper lists as shared state. The commands read the job from the
 * DataContext of the button passed in, then open wizards or start and stop jobs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TalriZa.Home.Models;
using NBEngineLib;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.ViewModels;
using TalriZa.Common.Controls;
using TalriZa.Wizard;
using System.Windows;
using Ellemex.Framework.Wpf;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using TalriZa.Models;
using System.Management;
using EnableState = TalriZa.Home.UIJobData.EnableState;

namespace TalriZa.Home.ViewModels
{
    /// <summary>
    /// The collections are exposed for binding, and their contents are changed only through the
    /// update methods below.
    /// </summary>
    public class UserControlJobViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Upper bound on display entries: UpdateJobDataShowList stops adding running jobs at this
        /// count, and the remaining slots go to latest backups.
        /// </summary>
        const int DISPLAY_JOB_COUNT = 3;
        /// <summary>
        /// Every known job as an overview entry. Picked entries are removed and then re-added as
        /// copies at the end, so the order changes after each rebuild.
        /// </summary>
        private ObservableCollection<JobOverviewData> jobsViewDataList;
        /// <summary>
        /// Entries bound for display, cleared and refilled whenever the view is recalculated.
        /// </summary>
        private ObservableCollection<JobOverviewData> jobsViewDataShowList;
        /// <summary>
        /// Jobs currently running, matched by Name everywhere, so auto-backup jobs are stored under
        /// their localized generic name.
        /// </summary>
        private ObservableCollection<JobOverviewData> jobsViewDataRunningList;

        /// <summary>
        /// Latest-backup picks of the current CalLatestBackup pass. GetLatestBackup compares new
        /// picks only against its first entry, and CalLatestBackup uses it to put the picks back
        /// into the full list.
        /// </summary>
        private ObservableCollection<JobOverviewData> jobsViewDataFirstTwoBackup;
        /// <summary>
        /// Scheduled pick from GetLastScheduledBackup. It is cleared by InitializeJobViewData and
        /// UpdateJobView, not by CalScheduledBackup.
        /// </summary>
        private ObservableCollection<JobOverviewData> jobsViewDataScheduledOneBackup;

        /// <summary>
        /// Written by UpdateTaskBarBinding with the name of the first running job. As a plain
        /// auto-property, setting it raises no change notification.
        /// </summary>
        public string RunningJobNameBindingtoTaskBar { get; set; }

        /// <summary>
        /// Read-only, so callers change its contents through AddRunBackup and RemoveRunBackup
        /// rather than replacing the collection.
        /// </summary>
        public ObservableCollection<JobOverviewData> JobsViewDataRunningList
        {
            get { return jobsViewDataRunningList; }
        }

        public ObservableCollection<JobOverviewData> JobsViewDataList
        {
            get { return jobsViewDataList; }
            set { jobsViewDataList = value; }
        }
        
        /// <summary>
        /// The setter only swaps the field and raises no notification, and all later rebuilds work
        /// on whichever collection the field then holds.
        /// </summary>
        public ObservableCollection<JobOverviewData> JobsViewDataShowList
        {
            get { return jobsViewDataShowList; }
            set { jobsViewDataShowList = value; }
        }

        private ICommand runCommand;
        /// <summary>
        /// Created on first access and reused afterwards. CanRun always returns true, so the
        /// command is always enabled.
        /// </summary>
        public ICommand RunCommand
        {
            get
            {
                if (runCommand == null)
                {
                    runCommand = new DelegateCommand<object>(RunJob, CanRun);
                }

                return runCommand;
            }
        }
        private ICommand restoreCommand;
        /// <summary>
        /// Same lazy pattern; it opens the restore wizard on the job's GUID.
        /// </summary>
        public ICommand RestoreCommand
        {
            get
            {
                if (restoreCommand == null)
                {
                    restoreCommand = new DelegateCommand<object>(RestoreJob, CanRun);
                }

                return restoreCommand;
            }
        }

        private ICommand cancelCommand;
        /// <summary>
        /// Same lazy pattern; it stops the job shown on the button.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand<object>(CancelJob, CanRun);
                }
                
                return cancelCommand;
            }
        }

        private ICommand copyCommand;
        /// <summary>
        /// Same lazy pattern; it asks for a new name and opens a wizard in copy mode.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (copyCommand == null)
                {
                    copyCommand = new DelegateCommand<object>(CopyJob, CanRun);
                }
                return copyCommand;
            }
        }

        private ICommand editCommand;
        /// <summary>
        /// Same lazy pattern; it opens the job's wizard in update mode.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (editCommand == null)
                {
                    editCommand = new DelegateCommand<object>(EditJob, CanRun);
                }
                return editCommand;
            }
        }

        private ICommand showAllJobCommand;
        /// <summary>
        /// Uses the parameterless DelegateCommand, and CanShowAllJob keeps it always enabled.
        /// </summary>
        public ICommand ShowAllJobCommand
        {
            get
            {
                if (showAllJobCommand == null)
                {
                    showAllJobCommand = new DelegateCommand(ShowAllJob, CanShowAllJob);
                }
                return showAllJobCommand;
            }
        }
        /// <summary>
        /// All five collections start empty, and LoadData must be called to fill them.
        /// </summary>
        public UserControlJobViewViewModel()
        {
            jobsViewDataList = new ObservableCollection<JobOverviewData>();    
            jobsViewDataShowList = new ObservableCollection<JobOverviewData>();    
            jobsViewDataRunningList = new ObservableCollection<JobOverviewData>();

            jobsViewDataFirstTwoBackup = new ObservableCollection<JobOverviewData>();
            jobsViewDataScheduledOneBackup = new ObservableCollection<JobOverviewData>();
        }

        /// <summary>
        /// Expects a Button whose DataContext is a JobOverviewData; the job is looked up in
        /// DataManager by its Name and started.
        /// </summary>
        private void RunJob(object obj)
        {
            // Stays false unless Run returns true, so the finally block reports failure for a
            // false result and also after any exception, including those rethrown below.
            bool ok = false; 
            try
            {
                Button btn = obj as Button;
                JobOverviewData viewData = btn.DataContext as JobOverviewData;

                UIJobData ViewJob = DataManager.DataManagerInstance.FindJob(viewData.Name);

                ok = ViewJob.Run();
                // The progress panel is made visible once Run returns, whether it returned true or
                // false.
                viewData.IsProgressBarPanelVisible = Visibility.Visible;
            }
            catch (COMException)
            {
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception)
            {
                // COM and null-argument failures stop here and are reported only by the message in
                // finally; any other exception propagates after that message is shown.
                throw;
            }   
            finally
            {
                if (!ok)
                {
                    // The text is loaded from the engine's resources and shown with the
                    // application name as caption.
                    string errMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                    MessageBox.Show(errMsg, EllemexApplication.Current.Name);
                }
            }
        }
        
        /// <summary>
        /// Stops the job named by the button's JobOverviewData through StopRunningJob, passing its
        /// backup type and false.
        /// </summary>
        private void CancelJob(object obj)
        {
            ImageButton btn = obj as ImageButton;
            if (obj == null)
                return;

            JobOverviewData viewData = btn.DataContext as JobOverviewData;
            // A button without a JobOverviewData context cancels nothing.
            if (viewData == null)
                return;

            UtilityFunctions.StopRunningJob(viewData.Name, viewData.BackupType, false);
        }

        /// <summary>
        /// Scans DataManager's job list for the first job whose stored name equals the entry's Name
        /// and opens the file-and-drive restore wizard for it; when no name matches, nothing
        /// happens.
        /// </summary>
        private void RestoreJob(object parameter)
        {            
            Button btn = parameter as Button;
            if (parameter == null)
                return;

            JobOverviewData viewData = btn.DataContext as JobOverviewData;

            for (int i = 0; i < DataManager.DataManagerInstance.JobList.Count; ++i)
            {
                IJobData jobData = DataManager.DataManagerInstance.JobList[i].Data;
                if (viewData.Name == (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME))
                {
                    String guid = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);
                    WindowMain MainWindow = (WindowMain)EllemexApplication.Current.MainWindow;
                    // This wizard receives the job GUID, while the copy and edit wizards receive
                    // the job file path.
                    MainWindow.StartWizard(NBEngineLib.WizardType.Restore_FileAndDrive, TalriZa.Wizard.TaskStatus.None, guid, new WizardOptions());
                    return;
                }

            }
        }
        /// <summary>
        /// The wizard copies the job from its file path. If the name dialog is cancelled or the
        /// name is empty, no wizard starts. A name flagged as duplicate resets the flag and
        /// returns without opening the wizard.
        /// </summary>
        private void CopyJob(object parameter)
        {
            Button btn = parameter as Button;
            JobOverviewData data = btn.DataContext as JobOverviewData;
            
            // The name dialog is modal and owned by the main window.
            EnterNewName inputControl = new EnterNewName();
            inputControl.Message = UtilityFunctions.LoadString("IDS_ENTER_COPY_NAME");
            WindowMain MainWindow = EllemexApplication.Current.MainWindow as WindowMain;
            inputControl.Owner = MainWindow;
            bool? result = inputControl.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true together with a non-empty
            // name goes on.
            if (result.HasValue && result.Value && (!string.IsNullOrEmpty(inputControl.EnteredName)))
            {
                if (inputControl.IsReduplicatedName == true)
                {
                    inputControl.IsReduplicatedName = false;
                    return;
                }
                // Without a WizardHost the new name is not stored, but the wizard below is still
                // started.
                if (MainWindow.WizardHost != null)
                {
                    MainWindow.WizardHost.CopyJobName = inputControl.EnteredName;
                }
                
            }
            else
            {
                return;
            }

            // Fresh options set to Copy mode; the backup type then decides which wizard opens.
            WizardOptions opt = new WizardOptions();
            opt.Mode = WizardMode.Copy;

            // Drive normal and incremental backups open the drive wizard, sync opens the sync
            // wizard, and every other type opens the file wizard.
            WizardType wType = (data.BackupType == NBBackupType.eDriveNormalBackup) || (data.BackupType == NBBackupType.eDriveIncrementalBackup) ? WizardType.Backup_Drive : 
                               (data.BackupType == NBBackupType.eFileSync) ? WizardType.Sync_CreateNew : WizardType.Backup_File;
            MainWindow.StartWizard(wType, TalriZa.Wizard.TaskStatus.None, data.JobFilePath, opt);
        }
        /// <summary>
        /// Opens the wizard CopyJob would choose for the entry's backup type, but in Update mode
        /// and without asking for a name.
        /// </summary>
        private void EditJob(object parameter)
        {
            Button btn = parameter as Button;
            JobOverviewData data = btn.DataContext as JobOverviewData;

            WizardOptions opt = new WizardOptions();
            opt.Mode = WizardMode.Update;

            // Same mapping as in CopyJob, so the two must be kept in step when backup types are
            // added.
            WizardType wType = (data.BackupType == NBBackupType.eDriveNormalBackup) || (data.BackupType == NBBackupType.eDriveIncrementalBackup) ? WizardType.Backup_Drive : 
                               (data.BackupType == NBBackupType.eFileSync) ? WizardType.Sync_CreateNew : WizardType.Backup_File;

            WindowMain MainWindow = EllemexApplication.Current.MainWindow as WindowMain;

            MainWindow.StartWizard(wType, TalriZa.Wizard.TaskStatus.None, data.JobFilePath, opt);
        }

        /// <summary>
        /// Shared by the run, restore, cancel, copy and edit commands; it ignores the parameter and
        /// always allows execution.
        /// </summary>
        private bool CanRun(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Switches the main window's page to the job-management mode, reading the window through
        /// Application.Current, while the other handlers use EllemexApplication.Current.
        /// </summary>
        private void ShowAllJob( )
        {
            WindowMain mainWindow = Application.Current.MainWindow as WindowMain;
            mainWindow.PageMain.Mode = PageMain.DisplayMode.ManageBackupAndSyncjobs;
        }
        private bool CanShowAllJob(  )
        {
            return true;
        }
        /// <summary>
        /// Full rebuild: saved jobs are loaded first, and running jobs are merged in only if the
        /// core window check returns non-zero.
        /// </summary>
        public void LoadData()
        {
            this.InitializeJobViewData();

            IHideWindowManager HideCore = App.NBInstanceManager as IHideWindowManager;
            if (HideCore != null && HideCore.IsCoreWindowExist() != 0)
            {
                // The list arrives as an object; a result that is not an array becomes null, and
                // InitializeRunningJobViewData then returns at once.
                Array arr = HideCore.GetNBCoreWindowExistNameProgressList() as Array;
                this.InitializeRunningJobViewData(arr);
            }

        }
        /// <summary>
        /// Updates the first running entry whose Name matches and ignores unmatched names.
        /// Auto-backup jobs are first renamed to their localized name so they match the name
        /// AddRunBackup stored.
        /// </summary>
        public void SetRunBackupProgress(string jobName, int nProgress, string jobType, string backupType)
        {
            // For example, nProgress 42 gives JobProgress 42 and JobPercent "42%".
            string sPercent = string.Empty;
            sPercent = nProgress.ToString();
            sPercent += "%";
            NBBackupType nbBackupType = NBBackupType.eNoBackup;
            JobType jobT = NBEngineLib.JobType.eJobNoType;

            if (this.GetJobBackupType(jobType, backupType, out jobT, out nbBackupType))
            {
                jobName = this.GetJobNameByJobBackupType(jobT, nbBackupType);
            } 
            for (int i = 0; i < this.jobsViewDataRunningList.Count; ++i)
            {
                JobOverviewData runViewData = this.jobsViewDataRunningList[i];
                if (runViewData.Name == jobName)
                {
                    this.jobsViewDataRunningList[i].JobProgress = nProgress;
                    this.jobsViewDataRunningList[i].JobPercent = sPercent;
                    return;
                }
            }
        }
        
        /// <summary>
        /// Describes the first running job for the taskbar. It returns true and writes that job's
        /// progress to nTValue when any job runs; otherwise it returns false and leaves nTValue
        /// unchanged.
        /// </summary>
        public bool UpdateTaskBarBinding( ref int nTValue )
        {
            bool isRunningBackupJob = false;
            if (this.JobsViewDataRunningList.Count != 0)
            {
                JobOverviewData runViewData = this.JobsViewDataRunningList[0];
                // Auto-backup entries carry the generic localized name in Name, so their reported
                // name in Autobackupname is shown instead. This test matches GetJobBackupType
                // except for its no-backup case.
                if ((runViewData.BackupType == NBBackupType.eFileSmartBackup) ||
                   ((runViewData.BackupType == NBBackupType.eFileUpdateBackup) && (runViewData.JobType == JobType.eJobAutoBackup)))
                {
                    this.RunningJobNameBindingtoTaskBar = runViewData.Autobackupname;
                }
                else
                {
                    this.RunningJobNameBindingtoTaskBar = runViewData.Name;
                }
                nTValue = runViewData.JobProgress;
                isRunningBackupJob = true;
            }
            else
            {
                isRunningBackupJob = false;
            }
            return isRunningBackupJob;
        }
        /// <summary>
        /// Rebuilds the display list from running jobs, most recently added first, then fills the
        /// free slots with latest backups. With one running job, one entry is added and
        /// CalLatestBackup is asked for two more; with three or more, only the last three added
        /// appear and no backups are picked.
        /// </summary>
        public void UpdateJobDataShowList()
        {
            this.JobsViewDataShowList.Clear();
            int i;
            for (i = (this.JobsViewDataRunningList.Count - 1); i >= 0; --i)
            {
                
                    this.jobsViewDataShowList.Add(this.JobsViewDataRunningList[i]);
            
                
                if(this.JobsViewDataShowList.Count == DISPLAY_JOB_COUNT)
                {
                    return;
                }
            }
            // Slots left for latest backups; this path never adds a scheduled entry.
            int nSUrpulsCount = DISPLAY_JOB_COUNT - this.jobsViewDataShowList.Count;

            this.CalLatestBackup(this.jobsViewDataList, nSUrpulsCount);
        }

        /// <summary>
        /// Picks the single most recently executed backup or sync entry, adds a copy to the display
        /// list and removes the original from the given list, so repeated calls pick ever older
        /// jobs.
        /// </summary>
        public void GetLatestBackup(ObservableCollection<JobOverviewData> jobViewDatalist)
        {
            if (jobViewDatalist == null || jobViewDatalist.Count <= 0)
                return;
            JobOverviewData tmpViewData = null;
            JobOverviewData latestBackup = null;
            int latestBackupIndex = 0;
            int nJobViewDataListCount = jobViewDatalist.Count;
            // Sentinel in year 100: an entry whose LastExecuted is not later than this is never
            // picked.
            DateTime latestBackupDate = new DateTime(100, 1, 1);

            for (int i = 0; i < nJobViewDataListCount; ++i)
            {
                tmpViewData = jobViewDatalist[i];
                // Running jobs, merge and one-click jobs, and jobs with no status are never
                // candidates.
                if ((tmpViewData.JobExecutionStatus == NBEngineLib.JobStatus.eJobStarted) ||
                    (tmpViewData.JobType == NBEngineLib.JobType.eJobMergeDriveBackup) ||
                    (tmpViewData.JobType == NBEngineLib.JobType.eJobOneClickBackup) ||
                    (tmpViewData.JobExecutionStatus == NBEngineLib.JobStatus.eJobNoStatus))
                    continue;

                // The first remaining candidate seeds the comparison. Because of >=, a later entry
                // with an equal time replaces the pick, so ties go to the highest index.
                if (latestBackup == null)
                    latestBackup = jobViewDatalist[i];
                if ((tmpViewData != null) && (tmpViewData.LastExecuted >= latestBackup.LastExecuted) && (tmpViewData.LastExecuted > latestBackupDate))
                {
                    latestBackup = tmpViewData;
                    latestBackupIndex = i;
                }
            }
            // A pick is used only when it is dated after the sentinel, which also means
            // latestBackupIndex was set in the same iteration that chose it.
            if ((latestBackup != null) && (latestBackup.LastExecuted > latestBackupDate))
            {
                JobOverviewData viewData = new JobOverviewData();
                // The display list gets a new entry filled by Clone, not the list entry itself.
                viewData.Clone(latestBackup);

                switch (viewData.BackupType)
                {
                    case NBEngineLib.NBBackupType.eFileNormalBackup:
                    case NBEngineLib.NBBackupType.eFileIncrementalBackup:
                    case NBEngineLib.NBBackupType.eFileUpdateBackup:
                    case NBEngineLib.NBBackupType.eFileDifferentialBackup:
                    case NBEngineLib.NBBackupType.eDriveNormalBackup:
                    case NBEngineLib.NBBackupType.eDriveIncrementalBackup:
                    case NBEngineLib.NBBackupType.eFileSync:
                        {
                            // Nothing is added when the pick has the same name as the first pick
                            // of this pass, and in that case the entry also stays in the list.
                            if (this.jobsViewDataFirstTwoBackup.Count <= 0 || (this.jobsViewDataFirstTwoBackup[0].Name != viewData.Name))
                            {
                                this.jobsViewDataShowList.Add(viewData);
                                this.jobsViewDataFirstTwoBackup.Add(viewData);
                                this.jobsViewDataList.RemoveAt(latestBackupIndex);
                            }
                        }
                        break;
                    // Other backup types, such as smart backup, are neither shown nor removed.
                    default:
                        break; ;
                }
            }
        }

        /// <summary>
        /// Resets the latest-backup picks, runs GetLatestBackup nCount times, then appends a copy
        /// of each pick to the list so it still holds every job. With nCount 2 and jobs A (newest),
        /// B, C, the list ends as C, A', B', and A and B are shown. A zero or negative count
        /// returns before the picks are cleared.
        /// </summary>
        public void CalLatestBackup(ObservableCollection<JobOverviewData> jobViewDatalist, int nCount)
        {
            if (nCount <= 0)
                return;
            if (jobViewDatalist != null)
            {
                this.jobsViewDataFirstTwoBackup.Clear();
                for (int i = 0; i < nCount; ++i)
                {
                    this.GetLatestBackup(jobViewDatalist);
                    
                }
                for (int i = 0; i < this.jobsViewDataFirstTwoBackup.Count; ++i)
                {
                    JobOverviewData viewData = new JobOverviewData();
                    viewData.Clone(this.jobsViewDataFirstTwoBackup[i]);
                    jobViewDatalist.Add(viewData);
                }
            }
        }
        /// <summary>
        /// Finds the enabled job with the earliest future NextRun among once, daily, weekly and
        /// monthly schedules, shows it marked as scheduled, and removes it from the full list.
        /// </summary>
        public void GetLastScheduledBackup(ObservableCollection<JobOverviewData> jobViewDatalist)
        {
            JobOverviewData tmpViewData = null;
            JobOverviewData nextToBackup = null;
            int lastScheduledBackupIndex = 0;
            // The list is not null-checked here; CalScheduledBackup does that before calling.
            int nJobViewDataListCount = jobViewDatalist.Count;
            for (int i = 0; i < nJobViewDataListCount; ++i)
            {
                tmpViewData = jobViewDatalist[i];
                // Disabled jobs are skipped, and so are jobs with no type unless they also have no
                // status.
                if ((tmpViewData.JobEnableState != EnableState.Disabled) && ((tmpViewData.JobType != NBEngineLib.JobType.eJobNoType) ||
                    (tmpViewData.JobExecutionStatus == NBEngineLib.JobStatus.eJobNoStatus)))
                {
                    if ((tmpViewData.JobExecutionStatus == NBEngineLib.JobStatus.eJobStarted) || (tmpViewData.BackupType == NBBackupType.eFileSmartBackup) || 
                        (tmpViewData.JobType == NBEngineLib.JobType.eJobOneClickBackup))
                        continue;
                    // A run time that has already passed is not shown as upcoming.
                    if (tmpViewData.NextRun < DateTime.Now)
                        continue;
                    if (tmpViewData != null)
                    {
                        if (tmpViewData.JobType != NBEngineLib.JobType.eJobOnce && tmpViewData.JobType != NBEngineLib.JobType.eJobDaily &&
                        tmpViewData.JobType != NBEngineLib.JobType.eJobWeekly && tmpViewData.JobType != NBEngineLib.JobType.eJobMonthly)
                            continue;
                        // The first qualifying entry seeds the pick, and the strict < keeps the
                        // earlier entry on ties.
                        if (nextToBackup == null)
                        {
                            nextToBackup = jobViewDatalist[i];
                            lastScheduledBackupIndex = i;
                        }
                        if (tmpViewData.NextRun < nextToBackup.NextRun)
                        {
                            nextToBackup = tmpViewData;
                            lastScheduledBackupIndex = i;
                        }
                    }
                }
            }
            if (nextToBackup != null)
            {
                JobOverviewData viewData = new JobOverviewData();
                viewData.Clone(nextToBackup);
                switch (viewData.BackupType)
                {
                    case NBEngineLib.NBBackupType.eFileNormalBackup:
                    case NBEngineLib.NBBackupType.eFileIncrementalBackup:
                    case NBEngineLib.NBBackupType.eFileUpdateBackup:
                    case NBEngineLib.NBBackupType.eFileDifferentialBackup:
                    case NBEngineLib.NBBackupType.eDriveNormalBackup:
                    case NBEngineLib.NBBackupType.eDriveIncrementalBackup:
                    case NBEngineLib.NBBackupType.eFileSync:
                        {
                            // Only the scheduled pick gets IsScheduledTask set; latest-backup
                            // entries never do here.
                            viewData.IsScheduledTask = true;
                            this.jobsViewDataShowList.Add(viewData);
                            this.jobsViewDataScheduledOneBackup.Add(viewData);
                            // The index comes from the parameter list but is removed from the
                            // jobsViewDataList field; every caller here passes that same field.
                            this.jobsViewDataList.RemoveAt(lastScheduledBackupIndex);
                        }
                        break;
                    default:
                        break; ;
                }
            }
        }

        /// <summary>
        /// Picks at most one scheduled entry, then appends copies of the scheduled picks to the
        /// list so it keeps every job. It does not clear jobsViewDataScheduledOneBackup itself;
        /// both callers clear it before each rebuild.
        /// </summary>
        public void CalScheduledBackup(ObservableCollection<JobOverviewData> jobViewDatalist)
        {
            if (jobViewDatalist != null)
            {
                this.GetLastScheduledBackup(jobViewDatalist);

                for (int i = 0; i < this.jobsViewDataScheduledOneBackup.Count; ++i)
                {
                    JobOverviewData viewData = new JobOverviewData();
                    viewData.Clone(this.jobsViewDataScheduledOneBackup[i]);
                    jobViewDatalist.Add(viewData);
                }
            }
        }
        /// <summary>
        /// Builds an entry from the given fields, replaces any entry with the same name in the full
        /// list (for job types UpdateJobViewList accepts), and rebuilds the display list.
        /// </summary>
        public void AddScheduledJobAndUpdateJobView(string jobName, NBEngineLib.JobStatus jobStatus, NBEngineLib.JobType jobType
            , NBEngineLib.NBBackupType backupType, DateTime nextRun,DateTime lastExecuted)
        {
            JobOverviewData newJobViewData = new JobOverviewData();
            newJobViewData.Name = jobName;
            newJobViewData.LastExecuted = lastExecuted;
            newJobViewData.JobExecutionStatus = jobStatus;
            newJobViewData.JobType = jobType;
            newJobViewData.BackupType = backupType;
            newJobViewData.NextRun = nextRun;
            newJobViewData.ParentDatacontext = this;
            this.UpdateJobViewList(newJobViewData);
            this.UpdateJobView();
        }
        
        /// <summary>
        /// Registers a newly started job in the running list. All three type strings are parsed
        /// with Enum.Parse, so an unknown name throws ArgumentException.
        /// </summary>
        public void AddRunBackup(string filePath, string jobRunningName, string jobStatus, string jobType, string backupType)
        {
            int nCount = this.jobsViewDataRunningList.Count;
            string autopackupName = string.Empty;
            NBBackupType nbBackupType = NBBackupType.eNoBackup;
            JobType jobTp = NBEngineLib.JobType.eJobNoType;
            // Auto-backups are listed under a localized generic name, and the reported name is
            // kept in Autobackupname.
            if (this.GetJobBackupType(jobType, backupType, out jobTp, out nbBackupType))
            {
                autopackupName = jobRunningName;
                jobRunningName = this.GetJobNameByJobBackupType(jobTp, nbBackupType);
            }
            // The listed automatic, restore, verify, clone, sync and utility job types are never
            // added as running.
            switch (jobTp)
            {
                case NBEngineLib.JobType.eJobOnlineAutomatic:
                case NBEngineLib.JobType.eJobDiscAutomatic:
                case NBEngineLib.JobType.eJobAutoBackup:
                case NBEngineLib.JobType.eJobFileRestore:
                case NBEngineLib.JobType.eJobDelete:
                case NBEngineLib.JobType.eJobCreateBootDisc:
                case NBEngineLib.JobType.eJobDriveRestore:
                case NBEngineLib.JobType.eJobFileVerify:
                case NBEngineLib.JobType.eJobDriveVerify:
                case NBEngineLib.JobType.eJobDriveClone:
                case NBEngineLib.JobType.eJobSynchronize:
                case NBEngineLib.JobType.eJobCreateFiles:
                case NBEngineLib.JobType.eJobCreateSyncClient:
                case NBEngineLib.JobType.eJobCreateAutoBackupClient:
                case NBEngineLib.JobType.eJobImport:
                case NBEngineLib.JobType.eJobExport:
                case NBEngineLib.JobType.eJobMergeDriveBackup:
                case NBEngineLib.JobType.eJobOneClickBackup:
                    {
                        return;
                    }
                default:
                    break;
            }
            // A job already running under the same name is not added twice.
            for (int i = 0; i < nCount; ++i)
            {
                if (jobRunningName == this.jobsViewDataRunningList[i].Name)
                {
                    return;
                } 
            }
            
            JobOverviewData newRunJobViewData = new JobOverviewData();
            if (autopackupName.Length > 0)
            {
                newRunJobViewData.Autobackupname = autopackupName;
            }
            newRunJobViewData.Name = jobRunningName;
            // The start time is now, so UpdateSchedule below sets NextRun one interval ahead of
            // now for daily, weekly and monthly jobs.
            newRunJobViewData.LastExecuted = System.DateTime.Now;
            newRunJobViewData.JobExecutionStatus = (NBEngineLib.JobStatus )System.Enum.Parse(typeof(NBEngineLib.JobStatus), jobStatus);
            newRunJobViewData.JobType = jobTp;
            newRunJobViewData.BackupType = nbBackupType;
            newRunJobViewData.JobFilePath = filePath;
            newRunJobViewData.ParentDatacontext = this;
            this.UpdateSchedule(newRunJobViewData, 1, 0);
                   
            // The same object goes into the running list and, through UpdateJobViewList, into the
            // full list, where it replaces the entry with that name.
            this.jobsViewDataRunningList.Add(newRunJobViewData);

            this.UpdateJobViewList(newRunJobViewData);

            // The rebuild also re-picks latest backups for the slots left after the running jobs.
            this.UpdateJobDataShowList();

            
        }
        /// <summary>
        /// Takes a finished job out of the running list and updates its status and type from the
        /// reported strings. It copies LastExecuted and refreshes NextRun from the matching
        /// full-list entry, then rebuilds the view.
        /// </summary>
        public void RemoveRunBackup( string jobRunningName, string jobStatus, string jobType, string backupType)
        {
            JobOverviewData runJobViewData = null;
            NBBackupType nbBackupType = NBBackupType.eNoBackup;
            JobType jobTp = NBEngineLib.JobType.eJobNoType;
            if (this.GetJobBackupType(jobType, backupType, out jobTp, out nbBackupType))
            {
                jobRunningName = this.GetJobNameByJobBackupType(jobTp, nbBackupType);
            }
             
            for (int i = 0; i < this.jobsViewDataRunningList.Count; ++i)
            {
                runJobViewData = this.jobsViewDataRunningList[i];
                if (jobRunningName == runJobViewData.Name)
                {
                    this.jobsViewDataRunningList.Remove(runJobViewData);
                    runJobViewData.JobExecutionStatus = (NBEngineLib.JobStatus)System.Enum.Parse(typeof(NBEngineLib.JobStatus), jobStatus);
                    runJobViewData.JobType = jobTp;
                    runJobViewData.BackupType = nbBackupType;
                    for (int j = 0; j < this.jobsViewDataList.Count; ++j)
                    {
                        if (runJobViewData.Name == this.jobsViewDataList[j].Name)
                        {
                            this.jobsViewDataList[j].JobExecutionStatus = (NBEngineLib.JobStatus)System.Enum.Parse(typeof(NBEngineLib.JobStatus), jobStatus);
                            runJobViewData.LastExecuted = this.jobsViewDataList[j].LastExecuted;
                            // NextRun is read back from the task scheduler, overwriting the value
                            // UpdateSchedule computed in AddRunBackup.
                            this.jobsViewDataList[j].NextRun = UIJobData.GetNextRunTimeFromTaskScheduler(runJobViewData.Name);
                            break;
                        }                       
                    }
                    
                    this.UpdateJobView();

                }
            }
        }
        
        public void UpdateJobView(JobOverviewData jobViewData, TalriZa.Home.UIJobData.MenuOptions menuOptions)
        {
            
        }

        /// <summary>
        /// Parses the core window's running-job strings, each made of four '?'-separated fields:
        /// name, progress, backup type name and job type name. Strings with another field count are
        /// ignored, and a non-numeric progress throws FormatException.
        /// </summary>
        private void InitializeRunningJobViewData(Array arr)
        {
            if (arr == null)
            {
                return;
            }
            int Length = arr.Length;
            if (arr.Length > 0)
            {
                for (int i = 0; i < Length; ++i)
                {
                    string runningjobinfo = arr.GetValue(i).ToString();
                    // For example, the fields Docs, 40, eFileNormalBackup and eJobDaily give the
                    // name Docs, JobProgress 40, JobPercent "40%" and a NextRun one day from now.
                    string[] info = runningjobinfo.Split('?');

                    if (info.Length == 4)
                    {
                        JobOverviewData viewData = new JobOverviewData();
                        viewData.JobProgress = Int32.Parse(info[1]);
                        viewData.JobPercent = info[1] + "%";
                        viewData.JobExecutionStatus = NBEngineLib.JobStatus.eJobStarted;

                        NBEngineLib.NBBackupType BT = NBEngineLib.NBBackupType.eNoBackup;
                        NBEngineLib.JobType JT = NBEngineLib.JobType.eJobNoType;
                        // The job type comes from the fourth field and the backup type from the
                        // third, the reverse of their order in the string.
                        if (this.GetJobBackupType(info[3], info[2], out JT, out BT))
                        {
                            viewData.Autobackupname = info[0];
                            viewData.Name = this.GetJobNameByJobBackupType(JT, BT);
                        }
                        else
                        {
                            viewData.Name = info[0];
                        }

                        viewData.JobType = JT;
                        viewData.BackupType = BT;
                        viewData.ParentDatacontext = this;
                        viewData.LastExecuted = System.DateTime.Now;
                        switch (viewData.JobType)
                        {
                            case NBEngineLib.JobType.eJobOnlineAutomatic:
                            case NBEngineLib.JobType.eJobDiscAutomatic:
                            case NBEngineLib.JobType.eJobAutoBackup:
                            case NBEngineLib.JobType.eJobFileRestore:
                            case NBEngineLib.JobType.eJobDelete:
                            case NBEngineLib.JobType.eJobCreateBootDisc:
                            case NBEngineLib.JobType.eJobDriveRestore:
                            case NBEngineLib.JobType.eJobFileVerify:
                            case NBEngineLib.JobType.eJobDriveVerify:
                            case NBEngineLib.JobType.eJobDriveClone:
                            case NBEngineLib.JobType.eJobSynchronize:
                            case NBEngineLib.JobType.eJobCreateFiles:
                            case NBEngineLib.JobType.eJobCreateSyncClient:
                            case NBEngineLib.JobType.eJobCreateAutoBackupClient:
                            case NBEngineLib.JobType.eJobImport:
                            case NBEngineLib.JobType.eJobExport:
                            case NBEngineLib.JobType.eJobMergeDriveBackup:
                            case NBEngineLib.JobType.eJobOneClickBackup:
                                {
                                    // continue skips only this string; the remaining strings are
                                    // still processed.
                                    continue;
                                }
                            default:
                                {
                                    this.UpdateSchedule(viewData, 1, 0);
                                    // Only entries accepted by DecideIfJobValid are added to the
                                    // running and full lists.
                                    if (UtilityFunctions.DecideIfJobValid(viewData.Name) == true)
                                    {
                                        this.jobsViewDataRunningList.Add(viewData);
                                        this.UpdateJobViewList(viewData);
                                    }
                                }
                                break;
                        }
                    }
                }
                // Rebuilt once after all strings, and only when the array has elements.
                this.UpdateJobDataShowList();
                
            }
        }
        /// <summary>
        /// Clears all five lists and rebuilds the full list from DataManager's jobs, first filling
        /// DataManager's sync and backup lists if they are not yet initialized.
        /// </summary>
        private void InitializeJobViewData()
        {
            this.jobsViewDataList.Clear(); 
            this.jobsViewDataShowList.Clear();
            this.jobsViewDataRunningList.Clear();
            this.jobsViewDataFirstTwoBackup.Clear();
            this.jobsViewDataScheduledOneBackup.Clear();
            // Access-violation, null-reference and COM exceptions are swallowed, and the lists
            // stay as far as they were built.
            try
            {
                    if (!DataManager.DataManagerInstance.SyncJobListInitialized)
                    {
                        DataManager.DataManagerInstance.FillSyncJobList(NBEngineLib.NBHistoryListType.eNBListSync);
                    }
                    if (!DataManager.DataManagerInstance.BackupJobListInitialized)
                    {
                        DataManager.DataManagerInstance.FillBackUpJobList(NBEngineLib.NBHistoryListType.eNBListJob);
                    }
                    
                    for (int i = 0; i < DataManager.DataManagerInstance.JobList.Count; ++i)
                    {
                        IJobData jobData = DataManager.DataManagerInstance.JobList[i].Data;
                        if (jobData != null)
                        {
                            JobOverviewData viewData = new JobOverviewData();
                            // A null property value fails these unboxing casts with
                            // NullReferenceException, which the handler below catches.
                            viewData.IsUseShadowCopy = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USESHADOWCOPY);
                            viewData.JobFilePath = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTIVE_FILE_PATH);
                            viewData.BackupType = (NBBackupType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                            viewData.JobExecutionStatus = (NBEngineLib.JobStatus)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTATUS);
                            viewData.JobType = (JobType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE);
                            viewData.BackupSize = (long)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUALDATASIZE);
                            bool bIsJobEnable = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_IS_ENABLED);
                            if (bIsJobEnable == true)
                            {
                                viewData.JobEnableState = EnableState.Enabled;
                            }
                            else
                            {
                                viewData.JobEnableState = EnableState.Disabled;
                            }
                            object jobExecuteTime = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBEXECUTEDDATE);
                            // LastExecuted is set only when the job reports an executed date.
                            if (jobExecuteTime != null)
                            {
                                viewData.LastExecuted = (DateTime)jobExecuteTime;
                            }
                            viewData.Name = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME);
                            // The next run time is read from the task scheduler by job name.
                            viewData.NextRun = UIJobData.GetNextRunTimeFromTaskScheduler(viewData.Name);
                            string backupName = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME);
                            viewData.ParentDatacontext = this;

                            this.jobsViewDataList.Add(viewData);
                        }
                    }
                    if (this.jobsViewDataList != null && this.jobsViewDataList.Count > 0)
                    {
                        // The scheduled pick comes first and latest backups fill the rest: one
                        // scheduled job leaves two slots, none leaves three.
                        this.CalScheduledBackup(this.jobsViewDataList);
                        this.CalLatestBackup(this.jobsViewDataList, DISPLAY_JOB_COUNT - this.jobsViewDataScheduledOneBackup.Count);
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
        /// Moves NextRun forward by nInternal intervals of the job's schedule. useWhichTime 0
        /// counts from LastExecuted and any other value from the current NextRun. A weekly job with
        /// nInternal 1 and useWhichTime 0 gets LastExecuted plus 7 days; manual and other types
        /// keep NextRun unchanged.
        /// </summary>
        private void UpdateSchedule(JobOverviewData jobData, int nInternal, int useWhichTime)
        {
            switch (jobData.JobType)
            {
                case NBEngineLib.JobType.eJobDaily:
                    {
                        jobData.NextRun = useWhichTime == 0 ? jobData.LastExecuted.AddDays(nInternal) : jobData.NextRun.AddDays(nInternal);
                    }
                    break;
                case NBEngineLib.JobType.eJobWeekly:
                    {
                        jobData.NextRun = useWhichTime == 0 ? jobData.LastExecuted.AddDays(7 * nInternal) : jobData.NextRun.AddDays(7 * nInternal);
                    }
                    break;
                case NBEngineLib.JobType.eJobMonthly:
                    {
                        // AddMonths clamps to the last day when the target month is shorter.
                        jobData.NextRun = useWhichTime == 0 ? jobData.LastExecuted.AddMonths(nInternal) : jobData.NextRun.AddMonths(nInternal);
                    }
                    break;
                case NBEngineLib.JobType.eJobManual:
                default:
                    {
                    }
                    break;
            }
        }
        /// <summary>
        /// Does nothing for the listed job types. For any other type, including no type and
        /// directory-change jobs, it removes the first entry with the same name and appends the
        /// given entry at the end.
        /// </summary>
        private void UpdateJobViewList(JobOverviewData jobData)
        {
            switch (jobData.JobType)
            {
                case NBEngineLib.JobType.eJobOnlineAutomatic:
                case NBEngineLib.JobType.eJobDiscAutomatic:
                case NBEngineLib.JobType.eJobAutoBackup:
                case NBEngineLib.JobType.eJobFileRestore:
                case NBEngineLib.JobType.eJobDelete:
                case NBEngineLib.JobType.eJobCreateBootDisc:
                case NBEngineLib.JobType.eJobDriveRestore:
                case NBEngineLib.JobType.eJobFileVerify:
                case NBEngineLib.JobType.eJobDriveVerify:
                case NBEngineLib.JobType.eJobDriveClone:
                case NBEngineLib.JobType.eJobSynchronize:
                case NBEngineLib.JobType.eJobCreateFiles:
                case NBEngineLib.JobType.eJobCreateSyncClient:
                case NBEngineLib.JobType.eJobCreateAutoBackupClient :
                case NBEngineLib.JobType.eJobImport :
                case NBEngineLib.JobType.eJobExport :
                    {

                    }
                    break;
                case NBEngineLib.JobType.eJobNoType:
                case NBEngineLib.JobType.eJobOnDirChange:
                default:
                    {
                        for (int i = 0; i < this.jobsViewDataList.Count; ++i)
                        {
                            if (jobData.Name == this.jobsViewDataList[i].Name)
                            {
                                this.jobsViewDataList.RemoveAt(i);
                                break;
                            }
                        }

                        this.jobsViewDataList.Add(jobData);

                    }
                    break;
            }
        }
        
        /// <summary>
        /// Inserts running entries other than the one with the given name into the display list
        /// after the latest-backup picks, at positions offset by the number of those picks.
        /// </summary>
        private void AddRunningJobList(JobOverviewData jobViewData)
        {
            int nBeginIndex = this.jobsViewDataFirstTwoBackup.Count;
            for (int i = 0; i < this.jobsViewDataRunningList.Count; ++i)
            {
                if (jobViewData.Name != this.jobsViewDataRunningList[i].Name)
                {
                    this.jobsViewDataShowList.Insert(nBeginIndex + i, this.jobsViewDataRunningList[i]);
                }
            }
        }
        /// <summary>
        /// Rebuilds the display list from scratch. With no running jobs, the next scheduled job
        /// comes first and latest backups fill the remaining slots. With running jobs,
        /// UpdateJobDataShowList shows them and fills the rest with latest backups, without a
        /// scheduled entry.
        /// </summary>
        private void UpdateJobView()
        {
            this.JobsViewDataShowList.Clear();
            this.jobsViewDataFirstTwoBackup.Clear();
            this.jobsViewDataScheduledOneBackup.Clear();
            if (this.JobsViewDataRunningList.Count == 0)
            {
                this.CalScheduledBackup(this.jobsViewDataList);
                this.CalLatestBackup(this.jobsViewDataList, DISPLAY_JOB_COUNT - this.jobsViewDataScheduledOneBackup.Count);
            }
            else if (this.JobsViewDataRunningList.Count != 0)
            {
                this.UpdateJobDataShowList();
            }
        }

        /// <summary>
        /// Parses both type names and reports whether the pair is an auto-backup: any smart backup,
        /// or an update or no-backup type together with the auto-backup job type. Backup
        /// eFileUpdateBackup with job eJobDaily parses but returns false.
        /// </summary>
        private bool GetJobBackupType(string jobType, string backupType, out JobType jobTp, out NBBackupType nbBt)
        {
            bool bret = false;

            jobTp = (NBEngineLib.JobType)System.Enum.Parse(typeof(NBEngineLib.JobType), jobType);
            nbBt = (NBEngineLib.NBBackupType)System.Enum.Parse(typeof(NBEngineLib.NBBackupType), backupType);
            if ((nbBt == NBBackupType.eFileSmartBackup) ||
                (((nbBt == NBBackupType.eFileUpdateBackup) || (nbBt == NBBackupType.eNoBackup)) && (jobTp == JobType.eJobAutoBackup)))
            {
                bret = true;
            }
            else
            {
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// Maps an auto-backup pair to its localized name: smart backup gives the local auto-backup
        /// string, and update or no-backup with the auto-backup job gives the online one. Any other
        /// pair gives an empty string; callers here only use it after GetJobBackupType returns
        /// true.
        /// </summary>
        private string GetJobNameByJobBackupType(JobType jobTp, NBBackupType nbBt)
        {
            string str = string.Empty;
            if (NBBackupType.eFileSmartBackup == nbBt)
            {
                str = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AUTOBACKUP_TOLOCAL_STRING);
            }
            else if (NBBackupType.eFileUpdateBackup == nbBt || NBBackupType.eNoBackup == nbBt)
            {
                if (jobTp == JobType.eJobAutoBackup)
                {
                    str = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_AUTOBACKUP);
                }
            }
            return str;
        }
    }
}
