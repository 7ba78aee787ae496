using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.TalriZa.Commands;
using Ellemex.TalriZa.Models;
using Ellemex.TalriZa.Navigation;
using NBEngineLib;
using TalriZa.Backup;
using TalriZa.Common;
using TalriZa.Models;
using TalriZa.Home;
using TalriZa.ViewModels;

namespace TalriZa.Sync
{
    /// <summary>
    /// View model of the second page of the sync wizard (SyncSettings): the schedule and the name
    /// of the sync job. Saving writes them into the job, saves it with its task and runs it when
    /// RunNowPlease is set.
    /// </summary>
    internal class SyncSettingsViewModel : ViewModelBase, INavigationStepController, IDisposable
    {
        UIJobData myUiJobData;
        bool _isNewJob;
        bool _runNowPlease;
        string _originalName;
        string _backupName;
        bool _isNameReadOnly;
        JobType _selectedScheduleType;
        PageSettingsViewModel.MonthlyType _selectedMonthlyType = PageSettingsViewModel.MonthlyType.First;
        PageSettingsViewModel.WeeklyType _selectedWeeklyType = PageSettingsViewModel.WeeklyType.Monday;
        TimeSpan _dailyTime;
        ICommand _checkedChangedCommand;

        public SyncSettingsViewModel()
        {
            DataManager.MyCloudInstance.Notify += OnCloudNotify;

            ScheduleItems = new ObservableCollection<PresentationSourceItem>
            {
                new PresentationSourceItem(JobType.eJobOnce, UtilityFunctions.LoadString("IDS_MANUALLY")),
                new PresentationSourceItem(JobType.eJobMonthlyDOW, UtilityFunctions.LoadString("IDS_JOB_TYPE_MONTHLY")),
                new PresentationSourceItem(JobType.eJobWeekly, UtilityFunctions.LoadString("IDS_JOB_TYPE_WEEKLY")),
                new PresentationSourceItem(JobType.eJobDaily, UtilityFunctions.LoadString("IDS_JOB_TYPE_DAILY"))
            };
            SelectedScheduleType = JobType.eJobOnce;

            MonthlyTypeItems = new ObservableCollection<PresentationSourceItem>
            {
                new PresentationSourceItem(PageSettingsViewModel.MonthlyType.First, UtilityFunctions.LoadString("IDS_MONTHLY_FIRST")),
                new PresentationSourceItem(PageSettingsViewModel.MonthlyType.Second, UtilityFunctions.LoadString("IDS_MONTHLY_SECOND")),
                new PresentationSourceItem(PageSettingsViewModel.MonthlyType.Third, UtilityFunctions.LoadString("IDS_MONTHLY_THIRD")),
                new PresentationSourceItem(PageSettingsViewModel.MonthlyType.Fourth, UtilityFunctions.LoadString("IDS_MONTHLY_FORTH")),
                new PresentationSourceItem(PageSettingsViewModel.MonthlyType.Last, UtilityFunctions.LoadString("IDS_MONTHLY_LAST"))
            };

            WeeklyTypeItems = new ObservableCollection<PresentationSourceItem>
            {
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Monday, UtilityFunctions.LoadString("IDS_MONDAY")),
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Tuesday, UtilityFunctions.LoadString("IDS_TUESDAY")),
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Wednesday, UtilityFunctions.LoadString("IDS_WEDNESDAY")),
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Thursday, UtilityFunctions.LoadString("IDS_THURSDAY")),
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Friday, UtilityFunctions.LoadString("IDS_FRIDAY")),
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Saturday, UtilityFunctions.LoadString("IDS_SATURDAY")),
                new PresentationSourceItem(PageSettingsViewModel.WeeklyType.Sunday, UtilityFunctions.LoadString("IDS_SUNDAY"))
            };

            DailyTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
        }

        #region INavigationStepController Members

        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Only the first visit reads the job; later visits keep the user's schedule and name.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            if (isFirst)
            {
                var uiJobData = stepMyself.UserData as UIJobData;
                if (uiJobData == null || uiJobData.Data == null)
                {
                    throw new ArgumentNullException("userData", "should be class UIJobData");
                }
                myUiJobData = uiJobData;
                UpdateFromJobData(uiJobData);
            }
            OnPropertyChanged("RunNowPlease");
            OnCloudNotify(null, null);
            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            var uiJobData = stepMyself.UserData as UIJobData ?? myUiJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            AnalyticsHelper.TrackEvent("SyncJob", SelectedScheduleType == JobType.eJobOnce ? "Manual" : "NonManual");
            UpdateToJobData(uiJobData);
            return ResultCode.OK;
        }

        /// <summary>
        /// An automatic schedule under the subscription limit starts the upgrade instead of leaving
        /// the page; an invalid name keeps the page; a name another job has is asked about.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            if (IsLicenseLimited)
            {
                AnalyticsHelper.TrackEvent("Account", "Upgrade%20via%20schedule");
                var settingInfo = new UpgradeSettingInfo { Creator = UpgradeSettingInfo.JobCreator.Sync, EventName = "Upgrade%20via%20schedule", ScheduleType = SelectedScheduleType };
                DataManager.DataManagerInstance.MainCommandsManager.UpgradeCommand.Execute(settingInfo);
                return ResultCode.NeedTermsPolicy;
            }

            BackupName = BackupName == null ? null : BackupName.Trim();
            if (!string.IsNullOrEmpty(BackupNameErrorMessage))
            {
                return ResultCode.Failed;
            }

            if (_originalName != BackupName
                && DataManager.DataManagerInstance.JobList.ToList().Exists(item => item.DisplayName == BackupName || item.Name == BackupName))
            {
                var contentString = string.Format(UtilityFunctions.LoadString("IDS_JOB_NAME_EXIST"), BackupName) + "\r\n" + UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_DOYOU_CONTINUE);
                var result = UtilityFunctions.ShowTaskDialog(string.Empty, contentString, UtilityFunctions.LoadString("IDS_YES"), UtilityFunctions.LoadString("IDS_NO"), null);
                if (result != true)
                {
                    return ResultCode.Failed;
                }
            }

            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        #endregion

        #region Schedule

        public ObservableCollection<PresentationSourceItem> ScheduleItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> MonthlyTypeItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> WeeklyTypeItems { get; private set; }

        public ICommand CheckedChangedCommand
        {
            get { return _checkedChangedCommand ?? (_checkedChangedCommand = new DelegateCommand<object>(OnCheckedChangedCommand, CanExcute)); }
        }

        public JobType SelectedScheduleType
        {
            get { return _selectedScheduleType; }
            set
            {
                // A type with no schedule button is ignored.
                var selectItem = ScheduleItems.FirstOrDefault(o => (JobType)o.ID == value);
                if (selectItem == null)
                {
                    return;
                }
                foreach (var item in ScheduleItems)
                {
                    item.IsChecked = item == selectItem;
                }
                _selectedScheduleType = value;

                OnPropertyChanged("SelectedScheduleType");
                OnPropertyChanged("HasWeekNumber");
                OnPropertyChanged("HasDayOfWeek");
                OnPropertyChanged("HasTimePicker");
                OnPropertyChanged("IsLicenseLimited");
            }
        }

        public PageSettingsViewModel.MonthlyType SelectedMonthlyType
        {
            get { return _selectedMonthlyType; }
            set { _selectedMonthlyType = value; OnPropertyChanged("SelectedMonthlyType"); }
        }

        public PageSettingsViewModel.WeeklyType SelectedWeeklyType
        {
            get { return _selectedWeeklyType; }
            set { _selectedWeeklyType = value; OnPropertyChanged("SelectedWeeklyType"); }
        }

        public TimeSpan DailyTime
        {
            get { return _dailyTime; }
            set { _dailyTime = value; OnPropertyChanged("DailyTime"); }
        }

        public bool HasWeekNumber
        {
            get { return SelectedScheduleType == JobType.eJobMonthlyDOW; }
        }

        public bool HasDayOfWeek
        {
            get { return HasWeekNumber || SelectedScheduleType == JobType.eJobWeekly; }
        }

        public bool HasTimePicker
        {
            get { return HasDayOfWeek || SelectedScheduleType == JobType.eJobDaily; }
        }

        void OnCheckedChangedCommand(object parameter)
        {
            if (parameter is JobType)
            {
                SelectedScheduleType = (JobType)parameter;
            }
        }

        #endregion

        #region Name and state

        public string BackupName
        {
            get { return _backupName; }
            set
            {
                _backupName = value;
                OnPropertyChanged("BackupName");
                OnPropertyChanged("BackupNameErrorMessage");
            }
        }

        public string BackupNameErrorMessage
        {
            get
            {
                var trimedName = BackupName == null ? null : BackupName.Trim();
                if (string.IsNullOrEmpty(trimedName))
                {
                    return UtilityFunctions.LoadString("IDS_JOB_NAME_EMPTY");
                }
                if (UtilityFunctions.ContainsInvalidCharacters(trimedName))
                {
                    string errorTip = UtilityFunctions.LoadString("IDS_BACKUP_NAME_INVALID_CHARACTER");
                    return string.Format(errorTip, "\\, /, :, *, ?, \", <, >, |, $, .");
                }
                return null;
            }
        }

        public bool IsNameReadOnly
        {
            get { return _isNameReadOnly; }
            private set
            {
                _isNameReadOnly = value;
                OnPropertyChanged("IsNameReadOnly");
            }
        }

        /// <summary>
        /// Set by the page: true for a new job and for an edited job whose folders or sync type
        /// changed.
        /// </summary>
        public bool RunNowPlease
        {
            get { return _runNowPlease; }
            set
            {
                _runNowPlease = value;
                OnPropertyChanged("RunNowPlease");
            }
        }

        /// <summary>
        /// Automatic schedules need a paid plan while the subscription limitation is on; manual
        /// syncs never do.
        /// </summary>
        public bool IsLicenseLimited
        {
            get { return SelectedScheduleType != JobType.eJobOnce && DataManager.MyCloudInstance.IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL); }
        }

        void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            OnPropertyChanged("IsLicenseLimited");
        }

        #endregion

        #region Data Operation

        void UpdateFromJobData(UIJobData uiJobData)
        {
            // A monthly-by-day job is shown under the single Monthly button.
            if (uiJobData.JobType != JobType.eJobNoType)
            {
                SelectedScheduleType = uiJobData.JobType == JobType.eJobMonthly ? JobType.eJobMonthlyDOW : uiJobData.JobType;
            }

            // The MonthlyType and WeeklyType values are the engine's property ids of the flags.
            foreach (var item in MonthlyTypeItems)
            {
                if ((bool)uiJobData.Data.GetProperty((NB_JOBDATA_PROPERTY_TYPE)item.ID))
                {
                    SelectedMonthlyType = (PageSettingsViewModel.MonthlyType)item.ID;
                }
            }
            foreach (var item in WeeklyTypeItems)
            {
                if ((bool)uiJobData.Data.GetProperty((NB_JOBDATA_PROPERTY_TYPE)item.ID))
                {
                    SelectedWeeklyType = (PageSettingsViewModel.WeeklyType)item.ID;
                }
            }

            DateTime time = uiJobData.JobStartDate;
            if (time > DateTime.MinValue && time < DateTime.MaxValue)
            {
                DailyTime = new TimeSpan(time.Hour, time.Minute, 0);
            }

            _isNewJob = string.IsNullOrEmpty(uiJobData.Name);
            if (_isNewJob)
            {
                BackupName = UIJobData.GetUniqueJobName(uiJobData.BackupType);
            }
            else
            {
                BackupName = uiJobData.DisplayName;
                // A job shown by its internal name keeps that name.
                if (string.IsNullOrEmpty(BackupName) || uiJobData.DisplayName == uiJobData.Name)
                {
                    BackupName = uiJobData.Name;
                    IsNameReadOnly = true;
                }
                _originalName = BackupName;
            }
        }

        void UpdateToJobData(UIJobData uiJobData)
        {
            uiJobData.JobType = SelectedScheduleType;
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, uiJobData.JobType);

            if (HasDayOfWeek)
            {
                foreach (var item in WeeklyTypeItems)
                {
                    uiJobData.Data.SetProperty((NB_JOBDATA_PROPERTY_TYPE)item.ID, SelectedWeeklyType == (PageSettingsViewModel.WeeklyType)item.ID);
                }
            }
            if (HasWeekNumber)
            {
                foreach (var item in MonthlyTypeItems)
                {
                    uiJobData.Data.SetProperty((NB_JOBDATA_PROPERTY_TYPE)item.ID, SelectedMonthlyType == (PageSettingsViewModel.MonthlyType)item.ID);
                }
            }
            if (HasTimePicker)
            {
                DateTime now = DateTime.Now;
                uiJobData.JobStartDate = new DateTime(now.Year, now.Month, now.Day, DailyTime.Hours, DailyTime.Minutes, 0);
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, uiJobData.JobStartDate);
            }

            // A new job gets a GUID, which is also its file name.
            if (string.IsNullOrEmpty(uiJobData.JobGuid))
            {
                uiJobData.JobGuid = Guid.NewGuid().ToString();
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, uiJobData.JobGuid);
            }
            if (!IsNameReadOnly)
            {
                uiJobData.DisplayName = BackupName;
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISPLAY_NAME, uiJobData.DisplayName);
            }
            if (string.IsNullOrEmpty(uiJobData.Name))
            {
                uiJobData.Name = uiJobData.JobGuid;
            }
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, uiJobData.Name);
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);

            // On a failed save the scheduler error is reported and the job is not run.
            ResultCode resultCode = uiJobData.Save();
            if (resultCode != ResultCode.OK)
            {
                uiJobData.TaskScheduler.ReportError(uiJobData.TaskScheduler.GetLastError());
                return;
            }

            if (RunNowPlease)
            {
                uiJobData.Run();
            }
        }

        #endregion

        public void Dispose()
        {
            DataManager.MyCloudInstance.Notify -= OnCloudNotify;
        }
    }
}
