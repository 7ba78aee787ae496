/*
 * Shows the scheduled jobs in one of two child controls, a sortable list view and a month/day
 * calendar, hosted in a frame that three view buttons switch between. RefreshJobsList reads items
 * from a COM history list chosen by NBHistoryListType. Task items go into both controls.
 * JobAndBackup loads jobs and backups separately, groups each backup under the job with the same
 * JobGuid, and lists every job followed by its backups, with only the jobs in the calendar. In
 * that mode the list view sorts through SortList, which reorders the jobs alone and rebuilds the
 * merged rows so backups stay under their job. The page also forwards delegates to both controls,
 * points the main window's remove and export buttons at the visible control, and keeps two
 * task-scheduler COM objects in static fields shared by every instance.
 */
namespace TalriZa.Home
{
    using TalriZa.Common;
    using TalriZa.Home.Calendar;
    using NBBridgeLib;
    using NBEngineLib;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using CalendarMode = TalriZa.Home.Calendar.CalendarMode;
    using MethodInvoker = System.Windows.Forms.MethodInvoker;

    public partial class PageJobList : Page, IDisposable
    {
        /// <summary>
        /// Chooses what RefreshJobsList loads: JobAndBackup gives the merged job-and-backup view,
        /// Task fills both controls, and any other type is read without adding rows to either
        /// control.
        /// </summary>
        private NBHistoryListType historyListType = NBHistoryListType.JobAndTask;
        private bool toolTipsLoaded;
        private JobsViewMode displayMode;
        private JobsViewMode prevDispMode;
        /// <summary>
        /// True between the page's Loaded and Unloaded events; while it is set, changing
        /// HistoryListType reloads the jobs at once.
        /// </summary>
        private bool isAlreadyUpdated;
        /// <summary>
        /// Shared by every PageJobList. The TaskScheduler getters fetch it from the engine on first
        /// use, and any instance's Dispose releases and clears it.
        /// </summary>
        private static INBTaskScheduler taskScheduler;
        private static INBTaskScheduler elevatedTaskScheduler;
        private UserControlJobList userControlJobList = new UserControlJobList();
        private UserControlJobsCalendar userControlCalendar = new UserControlJobsCalendar();
        /// <summary>
        /// Maps each job's JobGuid to the backups found for it. It is rebuilt on every JobAndBackup
        /// refresh and reused by SortList to put the backups back under each job after sorting.
        /// </summary>
        private Dictionary<string, List<UIJobData>> dicTable = new Dictionary<string, List<UIJobData>>();
        /// <summary>
        /// Jobs of the last JobAndBackup refresh, in the order SortList leaves them; MergeList
        /// walks this list to build the visible rows.
        /// </summary>
        private List<UIJobData> jobsListAgent = new List<UIJobData>();
        /// <summary>
        /// Backups of the last JobAndBackup refresh; only read while dicTable is built.
        /// </summary>
        private List<UIJobData> backUpsListAgent = new List<UIJobData>();
        /// <summary>
        /// Result page currently held from the history list; it is released before the next GetPage
        /// replaces it.
        /// </summary>
        private INBCollection jobsColl;
        private IHistoryList historyList;
        private MethodInvoker jobsListUpdated;
        private MethodInvoker selectedDateChanged;
        private string jobName = string.Empty;
        private UpdateJobViewDelegate updateJobView;

        /// <summary>
        /// Setting this also hands the same delegate to the job list control, but not to the
        /// calendar.
        /// </summary>
        public UpdateJobViewDelegate UpdateJobView
        {
            get
            {
                return this.updateJobView;
            }

            set
            {
                this.updateJobView = value;
                this.userControlJobList.UpdateJobView = value;
            }
        }

        /// <summary>
        /// Wires both child controls to call back into RefreshJobsList, then loads the jobs once.
        /// historyList must exist before that first refresh because AddItemsToList reads it;
        /// otherwise the failure would be swallowed as a NullReferenceException and the lists would
        /// stay empty.
        /// </summary>
        public PageJobList()
        {
            this.InitializeComponent();
            this.userControlJobList.RefreshJobsList = new MethodInvoker(this.RefreshJobsList);
            this.userControlCalendar.RefreshJobsList = new MethodInvoker(this.RefreshJobsList);
            this.userControlCalendar.DateSelected += new RoutedEventHandler(this.userControlCalendar_DateSelected);
            this.userControlCalendar.SetButtonArray(this.buttonJobsList, this.buttonMonth, this.buttonDay);
            this.historyList = new HistoryListClass();
            this.RefreshJobsList();
            this.UpdateViewModeButtonStyle();
        }

        public string JobName
        {
            get
            {
                return this.jobName;
            }

            set
            {
                this.jobName = value;
                this.MarkAsSelected(this.jobName);
            }
        }

        public void MarkAsSelected(string jobName)
        {
            this.userControlJobList.MarkAsSelected(jobName);
        }

        ~PageJobList()
        {
            this.Dispose(false);
        }

        public JobsViewMode DisplayMode
        {
            get
            {
                return this.displayMode;
            }

            set
            {
                // The previous mode is stored only when the value actually changes, but the button
                // styles are refreshed on every set, including an unchanged one.
                if (this.displayMode != value)
                {
                    this.prevDispMode = this.displayMode;
                    this.displayMode = value;
                }

                this.UpdateViewModeButtonStyle();
            }
        }

        public DateTime Date
        {
            get
            {
                return this.userControlCalendar.CurrentDate;
            }

            set
            {
                this.userControlCalendar.CurrentDate = value;
            }
        }

        public CalendarMode CalendarDisplayMode
        {
            get
            {
                return this.userControlCalendar.DisplayMode;
            }

            set
            {
                this.userControlCalendar.DisplayMode = value;
            }
        }

        public StartWizardDelegate StartWizard
        {
            set
            {
                this.userControlCalendar.StartWizard = value;
                this.userControlJobList.StartWizard = value;
            }
        }

        public static INBTaskScheduler TaskScheduler
        {
            get
            {
                // Cached in the static field until some instance's Dispose clears it; the next
                // read after that fetches it again.
                if (PageJobList.taskScheduler == null)
                {
                    PageJobList.taskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
                }

                return PageJobList.taskScheduler;
            }
        }

        public static INBTaskScheduler TaskSchedulerElevated
        {
            get
            {
                // Same lazy fetch and shared cache as TaskScheduler, but for the elevated
                // scheduler.
                if (PageJobList.elevatedTaskScheduler == null)
                {
                    PageJobList.elevatedTaskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                }

                return PageJobList.elevatedTaskScheduler;
            }
        }

        /// <summary>
        /// In JobAndBackup mode this calendar collection holds only the jobs, without their
        /// backups.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<UIJobData> JobsList
        {
            get
            {
                return this.userControlCalendar.JobsList;
            }
        }

        public UserControlJobList UserControlJobList
        {
            get
            {
                return this.userControlJobList;
            }
        }

        public UserControlJobsCalendar UserControlJobsCalendar
        {
            get
            {
                return this.userControlCalendar;
            }
        }

        public MethodInvoker JobsListUpdate
        {
            set
            {
                this.jobsListUpdated = value;
            }
        }

        public MethodInvoker SelectedDateChanged
        {
            set
            {
                this.selectedDateChanged = value;
            }
        }

        public NBHistoryListType HistoryListType
        {
            get
            {
                return this.historyListType;
            }

            set
            {
                this.historyListType = value;
                // The jobs reload at once only while the page is loaded; otherwise the new type
                // takes effect on the next RefreshJobsList call.
                if (this.isAlreadyUpdated == true)
                {
                    this.RefreshJobsList();
                }
            }
        }

        /// <summary>
        /// Rebuilds both controls' collections for the current HistoryListType. Both are cleared
        /// first, so if one of the caught errors occurs below, the controls stay empty or partly
        /// filled and jobsListUpdated is not raised.
        /// </summary>
        public void RefreshJobsList()
        {
            this.userControlJobList.JobsList.Clear();
            this.userControlCalendar.JobsList.Clear();
            try
            {
                // The job list control's resources are taken in key order: the first entry's
                // GridView is used for Task, and the second for every other type.
                ICollection keys = this.userControlJobList.Resources.Keys;
                object[] keyList = (object[])keys.SyncRoot;
                if (this.historyListType == NBHistoryListType.Task)
                {
                    userControlJobList.listViewJobsList.View = userControlJobList.Resources[keyList[0]] as GridView;
                }
                else
                {
                    userControlJobList.listViewJobsList.View = userControlJobList.Resources[keyList[1]] as GridView;
                }

                // Installing SortList makes column sorting reorder the jobs while keeping their
                // backups beneath them; the other types clear the custom sort below.
                if (this.historyListType == NBHistoryListType.JobAndBackup)
                {
                    this.userControlJobList.listViewJobsList.CustomSortFunction = new TalriZa.Common.SortableListView.SortFunction(this.SortList);

                    this.jobsListAgent.Clear();
                    this.backUpsListAgent.Clear();

                    this.AddItemsToList(NBHistoryListType.Job, this.jobsListAgent);
                    this.AddItemsToList(NBHistoryListType.Backup, this.backUpsListAgent);

                    // dicTable must be emptied before MakeDictionary runs, because its Add throws
                    // on a key left over from an earlier refresh.
                    this.dicTable.Clear();
                    this.MakeDictionary(this.dicTable, this.jobsListAgent, this.backUpsListAgent);

                    // Example: jobs A and B, backups a1 and a2 for A, b1 for B, and x1 for an
                    // unknown GUID give list rows A, a1, a2, B, b1 and calendar rows A, B; x1 is
                    // dropped.
                    this.MergeList(this.jobsListAgent, this.dicTable);

                    if (this.jobsListUpdated != null)
                    {
                        this.jobsListUpdated();
                    }

                    // Selection is restored after the rows were replaced, using the name last set
                    // through JobName.
                    this.MarkAsSelected(this.JobName);
                }
                else
                {
                    this.userControlJobList.listViewJobsList.CustomSortFunction = null;
                    // No target list is passed, so only a Task history adds rows, straight into
                    // both controls.
                    this.AddItemsToList(this.historyListType, null);

                    if (this.jobsListUpdated != null)
                    {
                        this.jobsListUpdated();
                    }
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
        /// Gets the list of selected jobs in Job list
        /// </summary>
        public List<string> GetSelectedJobsList()
        {
            // Collects JobFileName for each selected row in selection order; in JobAndBackup mode,
            // selected backup rows are included too.
            IList selectedItems = this.userControlJobList.listViewJobsList.SelectedItems;
            int selectedCount = selectedItems.Count;
            List<string> jobslist = new List<string>();
            if (selectedCount > 0)
            {
                for (int nIndex = 0; nIndex < selectedCount; nIndex++)
                {
                    UIJobData selectedJob = selectedItems[nIndex] as UIJobData;
                    string filePath = selectedJob.JobFileName;
                    jobslist.Add(filePath);
                }
            }

            return jobslist;
        }

        /// <summary>
        /// Exports the first selected row. A backup row is replaced by its job: the rows above it
        /// are searched upward for the nearest non-backup row with the same JobGuid, which
        /// MergeList places just before its backups. If no such row is found, the backup row itself
        /// is exported.
        /// </summary>
        public void ExportOneJob()
        {
            IList selectedItems = this.userControlJobList.listViewJobsList.SelectedItems;
            if (selectedItems.Count > 0)
            {
                UIJobData selectedJob = selectedItems[0] as UIJobData;
                if (selectedJob.IsBackupList)
                {
                    int selectIndex = this.userControlJobList.listViewJobsList.SelectedIndex;
                    for (int i = selectIndex - 1; i >= 0; i--)
                    {
                        UIJobData data = this.userControlJobList.listViewJobsList.Items[i] as UIJobData;
                        if ((data.JobGuid == selectedJob.JobGuid) && (!data.IsBackupList))
                        {
                            selectedJob = data;
                            break;
                        }
                    }
                }

                selectedJob.Export();
            }
        }

        private void buttonJobsList_Click(object sender, RoutedEventArgs e)
        {
            if (this.DisplayMode != JobsViewMode.ListView)
            {
                this.DisplayMode = JobsViewMode.ListView;
                this.ChangeView(false);
            }
        }

        private void buttonMonth_Click(object sender, RoutedEventArgs e)
        {
            if ((DisplayMode == JobsViewMode.CalanderView) && (this.userControlCalendar.DisplayMode == CalendarMode.Month))
            {
                return;
            }

            // The frame is navigated only when coming from the list view. If the calendar is
            // already showing, only its month/day mode changes.
            bool navigate = true;
            if (DisplayMode == JobsViewMode.CalanderView)
            {
                navigate = false;
            }

            // Writes the field directly rather than through DisplayMode, so prevDispMode is not
            // updated and this handler does not restyle the buttons.
            this.displayMode = JobsViewMode.CalanderView;
            userControlCalendar.DisplayMode = CalendarMode.Month;
            this.ChangeView(navigate);
        }

        private void buttonDay_Click(object sender, RoutedEventArgs e)
        {
            WindowMain window = (WindowMain)System.Windows.Application.Current.MainWindow;
            if ((this.DisplayMode == JobsViewMode.CalanderView) && (this.userControlCalendar.DisplayMode == CalendarMode.Day))
            {
                return;
            }

            // Points the main window's remove and export buttons at the day view's list box before
            // switching, so those commands act on that day's jobs.
            window.buttonRemoveJob.CommandTarget = this.UserControlJobsCalendar.UserControlJobsDayCalendar.listBoxJobs;
            window.buttonExportJob.CommandTarget = this.UserControlJobsCalendar.UserControlJobsDayCalendar.listBoxJobs;

            bool navigate = true;
            if (this.DisplayMode == JobsViewMode.CalanderView)
            {
                navigate = false;
            }

            this.displayMode = JobsViewMode.CalanderView;
            this.userControlCalendar.DisplayMode = CalendarMode.Day;
            this.ChangeView(navigate);
        }

        private void userControlCalendar_DateSelected(object sender, RoutedEventArgs e)
        {
            if (this.selectedDateChanged != null)
            {
                this.selectedDateChanged();
            }
        }

        /// <summary>
        /// Sets the title and description from engine strings for the current DisplayMode and shows
        /// the matching control. The flag matters only for the calendar: when false, the frame is
        /// left as it is and only NavigateCalendar runs. Callers pass false when the calendar is
        /// already the frame's page.
        /// </summary>
        private void ChangeView(bool flag)
        {
            if ((this.userControlCalendar != null) && (this.userControlJobList != null))
            {
                WindowMain window = System.Windows.Application.Current.MainWindow as WindowMain;
                if (this.frameJobsListViews != null)
                {
                    this.textBlockTitle.Text = string.Empty;

                    if (this.DisplayMode == JobsViewMode.ListView)
                    {
                        this.textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.S_IDS_MJ_TITLE_JOBS);
                        this.textBlockDesc.Text = App.NBEngine.LoadString(NBRES_RESID.S_IDS_MJ_TITLE_DESC_JOBS);

                        // The main window's remove and export commands are retargeted to the list
                        // view before it is shown, mirroring what buttonDay_Click does for the day
                        // view.
                        window.buttonRemoveJob.CommandTarget = this.userControlJobList.listViewJobsList;
                        window.buttonExportJob.CommandTarget = this.userControlJobList.listViewJobsList;
                        this.frameJobsListViews.Navigate(this.userControlJobList);
                    }
                    else
                    {
                        this.textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.S_IDS_UI_CALNDAR);
                        this.textBlockDesc.Text = App.NBEngine.LoadString(NBRES_RESID.S_IDS_MJ_TITLE_DESC_EVENTS);

                        this.userControlCalendar.NavigateCalendar();

                        if (flag == true)
                        {
                            this.frameJobsListViews.Navigate(this.userControlCalendar);
                        }
                    }
                }
            }
        }

        private void NBEngine_SetJobStatus(string jobFilePath, JobStatus status)
        {
            // Set the status of the jobs
            string jobFileName = Path.GetFileName(jobFilePath);
            // Only the file-name part of the path is matched, case-insensitively under the current
            // culture, against each calendar row.
            if (!string.IsNullOrEmpty(jobFileName))
            {
                for (int iIndex = 0; iIndex < userControlCalendar.JobsList.Count; iIndex++)
                {
                    if (userControlCalendar.JobsList[iIndex].JobFileName.Equals(jobFileName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        userControlCalendar.JobsList[iIndex].JobExecutionStatus = status;
                        // The same index is written in both controls, which assumes the two
                        // collections hold the same items in the same order, as a Task refresh
                        // fills them.
                        userControlJobList.JobsList[iIndex].JobExecutionStatus = status;
                    }
                }
            }
        }

        public void LoadToolTips()
        {
            this.toolTipsLoaded = true;
        }

        /// <summary>
        /// Shows the current view; from now on a change of the history type reloads the jobs.
        /// </summary>
        private void pageJobList_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.toolTipsLoaded)
            {
                this.LoadToolTips();
            }

            // Setting this before ChangeView makes later HistoryListType changes reload
            // immediately. ChangeView(true) navigates the frame to the active control whichever
            // view is current.
            this.isAlreadyUpdated = true;
            this.ChangeView(true);
        }

        private void pageJobList_Unloaded(object sender, RoutedEventArgs e)
        {
            this.isAlreadyUpdated = false;
        }

        /// <summary>
        /// Gives the SelectedCalendarButton style to the button for the current view and
        /// CalendarButton to the other two. In calendar mode with a calendar mode other than Day or
        /// Month, no style changes.
        /// </summary>
        private void UpdateViewModeButtonStyle()
        {
            Style selectedStyle = (Style)this.FindResource("SelectedCalendarButton");
            Style normalStyle = (Style)this.FindResource("CalendarButton");

            if (this.DisplayMode == JobsViewMode.ListView)
            {
                this.buttonJobsList.Style = selectedStyle;
                this.buttonMonth.Style = normalStyle;
                this.buttonDay.Style = normalStyle;
            }

            if ((DisplayMode == JobsViewMode.CalanderView) && (this.userControlCalendar.DisplayMode == CalendarMode.Day))
            {
                this.buttonDay.Style = selectedStyle;
                this.buttonMonth.Style = normalStyle;
                this.buttonJobsList.Style = normalStyle;
            }

            if ((DisplayMode == JobsViewMode.CalanderView) && (this.userControlCalendar.DisplayMode == CalendarMode.Month))
            {
                this.buttonMonth.Style = selectedStyle;
                this.buttonDay.Style = normalStyle;
                this.buttonJobsList.Style = normalStyle;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does the same release whether called from Dispose or from the finalizer. Because the
        /// schedulers are static, disposing any page releases them for all pages, and the getters
        /// fetch new ones on the next use.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            TalriZa.Common.UtilityFunctions.DisposeCOMObject(PageJobList.taskScheduler);
            PageJobList.taskScheduler = null;
            TalriZa.Common.UtilityFunctions.DisposeCOMObject(PageJobList.elevatedTaskScheduler);
            PageJobList.elevatedTaskScheduler = null;
            TalriZa.Common.UtilityFunctions.DisposeCOMObject(this.historyList);
        }

        /// <summary>
        /// Opens the history source for listType, reads only the first page of results, wraps each
        /// non-null item as UIJobData, and closes the source. Items go into jobslist when one is
        /// given, and into both controls only for Task. Errors of the three caught kinds are
        /// swallowed, keeping whatever was added so far.
        /// </summary>
        private void AddItemsToList(NBHistoryListType listType, List<UIJobData> jobslist)
        {
            try
            {
                if (this.historyList.InitSource(listType))
                {
                    NBHistoryListType backUpType = NBHistoryListType.Backup;
                    // Releasing the previous page before the field is overwritten means only one
                    // result collection is held at a time.
                    TalriZa.Common.UtilityFunctions.DisposeCOMObject(this.jobsColl);
                    this.jobsColl = this.historyList.GetPage(0) as INBCollection;
                    if (this.jobsColl != null)
                    {
                        for (ulong uIndex = 0; uIndex < this.jobsColl.GetCount(); uIndex++)
                        {
                            object job = this.jobsColl.At(uIndex);
                            if (job != null)
                            {
                                UIJobData uiJob = new UIJobData(job as IJobData);
                                // Backup rows are flagged so ExportOneJob can tell them from jobs,
                                // and their FiltersFlag is cleared.
                                if (listType == backUpType)
                                {
                                    uiJob.IsBackupList = true;
                                    uiJob.FiltersFlag = false;
                                }

                                if (jobslist != null)
                                {
                                    jobslist.Add(uiJob);
                                }

                                if (listType == NBHistoryListType.Task)
                                {
                                    this.userControlJobList.JobsList.Add(uiJob);
                                    this.userControlCalendar.JobsList.Add(uiJob);
                                }
                            }
                        }
                    }

                    // Reached only when InitSource returned true; a false return skips both
                    // reading and closing the source.
                    this.historyList.UnInitSource();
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
        /// Gives every job an empty backup list keyed by its JobGuid, then files each backup under
        /// its job's key; backups whose JobGuid matches no job are dropped. Job GUIDs must be
        /// distinct, because a repeated one makes Add throw ArgumentException, which is not among
        /// the errors RefreshJobsList catches.
        /// </summary>
        private void MakeDictionary(Dictionary<string, List<UIJobData>> dicTable, List<UIJobData> tmpJobsList, List<UIJobData> tmpBackUpsList)
        {
            for (int nPos = 0; nPos < tmpJobsList.Count; nPos++)
            {
                UIJobData Job = tmpJobsList[nPos];
                dicTable.Add(Job.JobGuid, new List<UIJobData>());
            }

            for (int nPos = 0; nPos < tmpBackUpsList.Count; nPos++)
            {
                UIJobData Backup = tmpBackUpsList[nPos];
                if (dicTable.ContainsKey(Backup.JobGuid))
                {
                    dicTable[Backup.JobGuid].Add(Backup);
                }
            }
        }

        /// <summary>
        /// Fills the list view with each job followed by its backups, and the calendar with the
        /// jobs alone, in the order of tmpJobsList. Both collections are cleared first, so this
        /// also serves to rebuild after a sort.
        /// </summary>
        private void MergeList(List<UIJobData> tmpJobsList, Dictionary<string, List<UIJobData>> dicTable)
        {
            this.userControlJobList.JobsList.Clear();
            this.userControlCalendar.JobsList.Clear();
            for (int index = 0; index < tmpJobsList.Count; index++)
            {
                UIJobData job = tmpJobsList[index];

                this.userControlJobList.JobsList.Add(job);
                this.userControlCalendar.JobsList.Add(job);

                // The lookup cannot miss, because MakeDictionary created a key for every job in
                // this same list.
                List<UIJobData> backUps = dicTable[job.JobGuid];
                for (int backUpIndex = 0; backUpIndex < backUps.Count; backUpIndex++)
                {
                    this.userControlJobList.JobsList.Add(backUps[backUpIndex]);
                }
            }
        }

        /// <summary>
        /// Passes sortBy to UIJobDataAccessManager, then reorders only jobsListAgent and rebuilds
        /// both collections through MergeList, so each job's backups follow it after any sort. With
        /// one job or none, it returns before rebuilding. It always reports true.
        /// </summary>
        private bool SortList(string sortBy, ListSortDirection direction, bool reSort)
        {
            UIJobDataAccessManager.Instance.SetAccessFlag(sortBy);
            if (this.jobsListAgent.Count <= 1)
            {
                return true;
            }

            if (reSort)
            {
                // reSort selects a full ascending quicksort; otherwise the current job order is
                // reversed.
                this.QuickAscendingSort(this.jobsListAgent, 0, this.jobsListAgent.Count - 1);
            }
            else
            {
                this.BinarySort(this.jobsListAgent, 0, this.jobsListAgent.Count - 1);
            }

            this.MergeList(this.jobsListAgent, this.dicTable);

            return true;
        }

        /// <summary>
        /// Reverses the range start..end in place by swapping its ends inward until they meet; for
        /// example, [A, B, C, D] becomes [D, C, B, A] after swapping A with D and B with C.
        /// </summary>
        private void BinarySort(List<UIJobData> sortArray, int start, int end)
        {
            int iStart = start;
            int iEnd = end;

            UIJobData tempJobdata = null;

            while (iStart <= iEnd)
            {
                tempJobdata = sortArray[iStart];
                sortArray[iStart] = sortArray[iEnd];
                sortArray[iEnd] = tempJobdata;

                iStart++;
                iEnd--;
            }
        }

        /// <summary>
        /// Recursive quicksort: partitions the range around its first element, then sorts the parts
        /// left and right of the returned position, skipping any part that is empty.
        /// </summary>
        private void QuickAscendingSort(List<UIJobData> sortArray, int start, int end)
        {
            int position = this.QuickSortSplit(sortArray, start, end);
            if (position > start)
            {
                this.QuickAscendingSort(sortArray, start, position - 1);
            }

            if (end > position)
            {
                this.QuickAscendingSort(sortArray, position + 1, end);
            }
        }

        /// <summary>
        /// Partitions around the first element by moving a hole: scanning from the right, the first
        /// element not greater than the pivot fills the hole at nLeft; scanning from the left, the
        /// first element not less than it fills the hole at nRight. Example: [3, 1, 4, 2] becomes
        /// [2, 1, 4, 4], then the pivot fills the last hole to give [2, 1, 3, 4], returning 2.
        /// </summary>
        private int QuickSortSplit(List<UIJobData> sortArray, int nBegin, int nEnd)
        {
            int nLeft = nBegin;
            int nRight = nEnd;

            UIJobData dataTemp = sortArray[nLeft];

            while (nLeft < nRight)
            {
                // The scan also stops on an element equal to the pivot, so equal elements can end
                // up on either side of it.
                while (sortArray[nRight] > dataTemp && (nLeft != nRight))
                {
                    nRight--;
                }

                if (nRight != nLeft)
                {
                    sortArray[nLeft] = sortArray[nRight];
                    nLeft++;
                }

                while (sortArray[nLeft] < dataTemp && (nLeft != nRight))
                {
                    nLeft++;
                }

                if (nLeft != nRight)
                {
                    sortArray[nRight] = sortArray[nLeft];
                    nRight--;
                }
            }

            // The pivot, kept in dataTemp since its slot was first overwritten, fills the final
            // hole, with nothing greater before it and nothing smaller after it.
            sortArray[nLeft] = dataTemp;
            return nLeft;
        }
    }
}
