/*
 * Drives a two-view page for setting up a file backup job: when it runs (schedule) and how it is
 * stored (name, compression, encryption). On entry, LoadData copies the engine job properties into
 * bindable state through UpdateFromJobData and UpdateOptionItems. LeaveTo then checks license
 * limits, name and password before navigation may continue. SaveData writes everything back
 * through UpdateToJobData, which also saves the job and may start it at once. Radio-style item
 * lists and their check marks are kept in step with the Selected* properties by the property
 * setters. Cloud account notifications re-raise the license-related properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Ellemex.TalriZa.Commands;
using Ellemex.TalriZa.Models;
using Ellemex.TalriZa.Navigation;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Models;
using TalriZa.Home;
using TalriZa.ViewModels;

namespace TalriZa.Backup
{
    /// <summary>
    /// Acts as both the bound view model and the step controller that the navigation framework
    /// calls for load, save and leave.
    /// </summary>
    internal class PageSettingsViewModel : ViewModelBase, INavigationStepController
    {
        /// <summary>
        /// Set only on the first LoadData; holds the job data that the step was opened with.
        /// </summary>
        UIJobData myUiIobData;

        #region INavigationStepController Members

        /// <summary>
        /// Nothing to prepare before loading, so the step always proceeds.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself) { return ResultCode.OK; }

        /// <summary>
        /// On the first visit, builds all state from the job data; on later visits, refreshes only
        /// the compression and encryption options. Any exception, including the argument check,
        /// goes to App.RaiseExceptionIgnoredEvent, and the step still reports OK.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            try
            {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.FileBackupSchedule);
                var uiJobData = stepMyself.UserData as UIJobData;
           
                // A first load needs a UIJobData with engine Data; on a return visit the options
                // are re-read from whatever UserData holds.
                if (isFirst)
                {
                    if (uiJobData == null || uiJobData.Data == null)
                    {
                        throw new ArgumentNullException("userData", "should be class UIJobData");
                    }
                    myUiIobData = uiJobData;
                    // Remembered so that LeaveTo can tell a rename from the job's own name when it
                    // checks for duplicates.
                    _originalName = uiJobData.DisplayName;

                    // Picks a default schedule from the medium before UpdateFromJobData, which
                    // replaces it when the job already has a job type.
                    if (UIJobData.IsFileBackupType(uiJobData.BackupType))
                    {
                        updateScheduleItemForFileBackup(uiJobData);
                    }

                    UpdateFromJobData(uiJobData);
                }
                else
                {
                    UpdateOptionItems(uiJobData);
                }
                // RunNowPlease depends on _isNewJob and the schedule, both of which may have just
                // changed.
                OnPropertyChanged("RunNowPlease");
                // Called with null arguments to refresh the license and upgrade properties once
                // the data is in place.
                OnCloudNotify(null, null);
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Records analytics for the chosen schedule and options, then writes the job back;
        /// UpdateToJobData also saves it and may run it.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            AnalyticsHelper.TrackEvent("FileBackupJob", SelectedScheduleType == JobType.eJobOnce ? "Manual" : "NonManual");

            // Encryption is counted only together with compression, because a None compression
            // turns encryption off in SelectCompressionType.
            if (SelectCompressionType != CompressionTypes.None)
            {
                AnalyticsHelper.TrackEvent("FileBackupJob", "Compression");
                if (IsEncryption)
                {
                    AnalyticsHelper.TrackEvent("FileBackupJob", "Encryption");
                }
            }

            // Unlike LoadData, this check is not caught here, so a missing job reaches the caller
            // as an exception.
            var uiJobData = stepMyself.UserData as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            UpdateToJobData(uiJobData);

            return ResultCode.OK;
        }

        /// <summary>
        /// Decides whether the user may leave the page: license limits send the user to upgrade,
        /// invalid input switches to the view that holds the error, and a duplicate name needs
        /// confirmation.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            var evtName = "Upgrade";
            // The checks run in a fixed order, so evtName keeps the last one that matched:
            // encryption wins over compression, which wins over schedule. Each match still sends
            // its own event.
            if (IsLicenseLimited)
            {
                if (IsShowUpgradeForSchedule)
                {
                    evtName = "Upgrade%20via%20schedule";
                    AnalyticsHelper.TrackEvent("Account", "Upgrade%20via%20schedule");
                }
                if (IsShowUpgradeForCompression)
                {
                    evtName = "Upgrade%20via%20compression";
                    AnalyticsHelper.TrackEvent("Account", "Upgrade%20via%20compression");
                }
                if (IsShowUpgradeForEncryption)
                {
                    evtName = "Upgrade%20via%20encryption";
                    AnalyticsHelper.TrackEvent("Account", "Upgrade%20via%20encryption");
                }

                // Passes the current choices along, so the upgrade flow knows which feature set
                // off the upgrade.
                var settingIfno = new UpgradeSettingInfo {EventName = evtName, ScheduleType = SelectedScheduleType, CompressionType = SelectCompressionType, IsEncryption = IsEncryption};
                DataManager.DataManagerInstance.MainCommandsManager.UpgradeCommand.Execute(settingIfno);

                // Navigation stops here; the upgrade command takes over.
                return ResultCode.NeedTermsPolicy;
            }
            // Trimming writes through the setter, so the saved name and the duplicate check both
            // use the trimmed text.
            BackupName = BackupName.Trim();
            if (!string.IsNullOrEmpty(BackupNameErrorMessage) || !string.IsNullOrEmpty(PasswordErrorMessage))
            {
                // When options are shown and the password is fine, the error must be the name, so
                // the schedule view is shown; when options are hidden and the name is fine, the
                // options view is shown for the password error. With both errors the view stays.
                if (IsShowOptions && string.IsNullOrEmpty(PasswordErrorMessage))
                {
                    IsShowOptions = false;

                }
                else if (!IsShowOptions && string.IsNullOrEmpty(BackupNameErrorMessage))
                {
                    IsShowOptions = true;
                }

                return ResultCode.Failed;
            }

            // A duplicate check runs only when an original name was loaded and the name has
            // changed; it compares against both the display name and the internal name of every
            // listed job.
            if (!string.IsNullOrEmpty(_originalName)
                && _originalName != BackupName
                && _originalName != BackupName
                && DataManager.DataManagerInstance.JobList.ToList().Exists(Item => Item.DisplayName == BackupName || Item.Name == BackupName))
            {
                IsShowOptions = true;

                // Builds the "name exists" text with the name filled in, then appends a continue
                // question on a new line.
                var contentString = string.Format(UtilityFunctions.LoadString("IDS_JOB_NAME_EXIST"), BackupName) + "\r\n" + UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_DOYOU_CONTINUE);
                var result = UtilityFunctions.ShowTaskDialog(string.Empty, contentString, UtilityFunctions.LoadString("IDS_YES"), UtilityFunctions.LoadString("IDS_NO"), null);
                // ShowTaskDialog returns a nullable bool, so a dismissed dialog (null) is treated
                // like No.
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
        /// <summary>
        /// Reads as true for a new job or a manual or continuous schedule, whatever was stored; the
        /// setter can only add a run request in the other cases. UpdateToJobData runs the job after
        /// saving when this is true.
        /// </summary>
        public bool RunNowPlease
        {
            get { return _runNowPlease || _isNewJob || SelectedScheduleType == JobType.eJobOnce || SelectedScheduleType == JobType.eJobContinuousFileBackup; }
            set
            {
                _runNowPlease = value;
                OnPropertyChanged("RunNowPlease");
            }
        }

        bool _isShowOptions;

        /// <summary>
        /// Switches between the schedule view (false) and the options view (true), and logs a page
        /// view only when the value really changes.
        /// </summary>
        public bool IsShowOptions
        {
            get { return _isShowOptions; }
            set
            {
                if (_isShowOptions != value)
                {
                    _isShowOptions = value;
                    AnalyticsHelper.TrackPageView(_isShowOptions ? AnalyticsHelper.Screens.FileBackupOptions : AnalyticsHelper.Screens.FileBackupSchedule);
                    OnPropertyChanged("IsShowOptions");
                }
            }
        }
        /// <summary>
        /// Drives the extra details shown for the continuous schedule.
        /// </summary>
        public bool IsShowContiousDetails
        {
            get { return JobType.eJobContinuousFileBackup == SelectedScheduleType; }
        }

        public bool IsShowManuallyDetails
        {
            get { return JobType.eJobOnce == SelectedScheduleType;}
        }

        #region 1st Page Elements
        public ObservableCollection<PresentationSourceItem> ScheduleItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> MonthlyTypeItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> WeeklyTypeItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> DayItems { get; private set; }
        ICommand _checkedChangedCommand;
        JobType _selectedScheduleType;

        bool _isUseDayInMonthly;
        /// <summary>
        /// Bound to the schedule buttons; each button passes its JobType, which
        /// OnCheckedChangedCommand applies.
        /// </summary>
        public ICommand CheckedChangedCommand
        {
            get { return _checkedChangedCommand ?? (_checkedChangedCommand = new DelegateCommand<object>(OnCheckedChangedCommand, CanExcute)); }
        }

        /// <summary>
        /// The setter is private; the view changes it through CheckedChangedCommand, and the load
        /// paths call it directly.
        /// </summary>
        public JobType SelectedScheduleType
        {
            get { return _selectedScheduleType; }
            private set
            {
                // A value with no matching schedule item is ignored, so types such as eJobMonthly
                // must be mapped before they are assigned.
                var selectItem = ScheduleItems.FirstOrDefault(o => (JobType)o.ID == value);
                if (selectItem == null)
                {
                    return;
                }
                // Only checks the new item; callers that need a single checked item clear the
                // others first, as UpdateFromJobData and updateScheduleItemForFileBackup do.
                selectItem.IsChecked = true;
                _selectedScheduleType = value;

                // Every property derived from the schedule type is re-raised so the pickers, the
                // upgrade banner and RunNowPlease update together.
                OnPropertyChanged("IsShowContiousDetails");
                OnPropertyChanged("IsShowManuallyDetails");

                OnPropertyChanged("IsChecked");
                OnPropertyChanged("HasWeekNumber");
                OnPropertyChanged("HasDayOfMonth");
                OnPropertyChanged("HasDayOfWeek");
                OnPropertyChanged("HasTimePicker");
                OnPropertyChanged("HasMinutePicker");
                OnPropertyChanged("IsShowUpgradeForSchedule");
                OnPropertyChanged("IsLicenseLimited");
                OnPropertyChanged("RunNowPlease");
            }
        }

        /// <summary>
        /// The default is replaced in the constructor by the week of the current month.
        /// </summary>
        MonthlyType _selectedMonthlyType = MonthlyType.First;
        public MonthlyType SelectedMonthlyType
        {
            get { return _selectedMonthlyType; }
            set { _selectedMonthlyType = value; OnPropertyChanged("SelectedMonthlyType"); }
        }

        /// <summary>
        /// The default is replaced in the constructor by today's weekday.
        /// </summary>
        WeeklyType _selectedWeeklyType = WeeklyType.Monday;
        public WeeklyType SelectedWeeklyType
        {
            get { return _selectedWeeklyType; }
            set { _selectedWeeklyType = value; OnPropertyChanged("SelectedWeeklyType"); }
        }

        /// <summary>
        /// 1 to 31, or -1 for the last day of the month, matching the DayItems IDs.
        /// </summary>
        int _selectDay = 1;
        public int SelectDay
        {
            get { return _selectDay; }
            set { _selectDay = value; OnPropertyChanged("SelectDay"); }
        }

        /// <summary>
        /// True when a monthly job runs on a day number (eJobMonthly) instead of a weekday of a
        /// given week (eJobMonthlyDOW). UpdateFromJobData and UpdateToJobData use it to switch
        /// between the two.
        /// </summary>
        public bool IsUseDayInMonly
        {
            get { return _isUseDayInMonthly; }
            set
            {
                if (_isUseDayInMonthly != value)
                {
                    _isUseDayInMonthly = value;
                    OnPropertyChanged("IsUseDayInMonly");
                }
            }
        }

        /// <summary>
        /// The opposite choice to IsUseDayInMonly; UpdateFromJobData clears it when it loads a
        /// day-number monthly job.
        /// </summary>
        bool _isUseWeekDayInMonthly = true;
        public bool IsUseWeekDayInMonthly
        {
            get { return _isUseWeekDayInMonthly; }
            set
            {
                if (_isUseWeekDayInMonthly != value)
                {
                    _isUseWeekDayInMonthly = value;
                    OnPropertyChanged("IsUseWeekDayInMonthly");
                }
            }
        }

        /// <summary>
        /// Both monthly types show the day-of-month and week-number controls.
        /// </summary>
        public bool HasDayOfMonth
        {
            get { return SelectedScheduleType == JobType.eJobMonthlyDOW || SelectedScheduleType == JobType.eJobMonthly; }
        }

        public bool HasWeekNumber
        {
            get { return SelectedScheduleType == JobType.eJobMonthlyDOW || SelectedScheduleType == JobType.eJobMonthly; }
        }

        /// <summary>
        /// These flags build on each other: monthly shows the week number, day of week and time;
        /// weekly shows the day of week and time; daily shows only the time.
        /// </summary>
        public bool HasDayOfWeek
        {
            get { return HasWeekNumber || SelectedScheduleType == JobType.eJobWeekly; }
        }

        public bool HasTimePicker
        {
            get { return HasDayOfWeek || SelectedScheduleType == JobType.eJobDaily; }
        }

        /// <summary>
        /// Only an hourly schedule uses the minute picker, instead of a full time.
        /// </summary>
        public bool HasMinutePicker
        {
            get { return SelectedScheduleType == JobType.eJobHourly; }
        }

        public TimeSpan _dailyTime;
        /// <summary>
        /// Hour and minute of the run time; UpdateToJobData drops the seconds when it writes it.
        /// </summary>
        public TimeSpan DailyTime
        {
            get { return _dailyTime; }
            set { _dailyTime = value; OnPropertyChanged("DailyTime"); }
        }

        public TimeSpan _hourlyTime;
        /// <summary>
        /// Only the Minutes part is used, both when loading and when saving.
        /// </summary>
        public TimeSpan HourlyTime
        {
            get { return _hourlyTime; }
            set { _hourlyTime = value; OnPropertyChanged("HourlyTime"); }
        }

        #endregion

        #region 2nd Page Elements
        
        string _backupName;
        bool _canEditName;
        PageSettingsViewModel.CompressionTypes _selectCompressionType;
        bool _isEncryption;
        bool _isEnableCompression = true;
        string _password;
        string _passwordVerify;
        bool _isEnableEncryption;

        bool isCloudAccountChanged;

        /// <summary>
        /// Raises BackupNameErrorMessage too, so validation shows while the user types.
        /// </summary>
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

        /// <summary>
        /// Returns null when the name is valid; LeaveTo blocks leaving while this is not empty. A
        /// name of only spaces counts as empty, because the check uses the trimmed text.
        /// </summary>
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
                    // The list of forbidden characters is filled into the loaded message so the
                    // user sees which ones to avoid.
                    return string.Format(errorTip, "\\, /, :, *, ?, \", <, >, |, $, .");
                }
                return null;
            }
        }

        /// <summary>
        /// Backed by _canEditName despite that name: true means the name is fixed, and
        /// UpdateToJobData then leaves the display name unchanged.
        /// </summary>
        public bool IsNameReadOnly
        {
            get { return _canEditName; }
            private set
            {
                if (_canEditName != value)
                {
                    _canEditName = value;
                    OnPropertyChanged("IsNameReadOnly");
                }
            }
        }
        public ObservableCollection<PresentationSourceItem> CompressionItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> EncryptionItems { get; private set; }
        /// <summary>
        /// Keeps compression and encryption consistent. None turns encryption off, disables it and
        /// checks its "none" item, while compression stays enabled only for a new job. Any other
        /// level enables compression, and encryption for a new job. Check marks are then synced to
        /// the chosen level.
        /// </summary>
        public PageSettingsViewModel.CompressionTypes SelectCompressionType
        {
            get { return _selectCompressionType; }
            set
            {
                _selectCompressionType = value;
                if (_selectCompressionType == CompressionTypes.None)
                {
                    IsEnableCompression = _isNewJob;
                    // The assignment runs right to left, so encryption is disabled before
                    // IsEncryption is cleared.
                    IsEncryption = IsEnableEncryption = false;
                    foreach (var item in EncryptionItems)
                    {
                        // The encryption item IDs are bools, so this checks the false ("none")
                        // item and unchecks the true one.
                        item.IsChecked = !(bool)item.ID;
                    }
                }
                else
                {
                    IsEnableCompression = true;
                    IsEnableEncryption = _isNewJob;
                }
                foreach (var item in CompressionItems)
                {
                    item.IsChecked = (PageSettingsViewModel.CompressionTypes)item.ID == SelectCompressionType;
                }
                OnPropertyChanged("SelectCompressionType");
                OnPropertyChanged("IsShowUpgradeForOptions");
                OnPropertyChanged("IsLicenseLimited");
            }
        }

        /// <summary>
        /// Check marks are synced only on a real change; setting the same value does not re-check
        /// the items.
        /// </summary>
        public bool IsEncryption
        {
            get { return _isEncryption; }
            set
            {
                if (_isEncryption != value)
                {
                    _isEncryption = value;
                    foreach (var item in EncryptionItems)
                    {
                        // Exactly one item matches: the one whose bool ID equals the new value.
                        item.IsChecked = (bool)item.ID == IsEncryption;
                    }
                    OnPropertyChanged("IsEncryption");
                    OnPropertyChanged("IsShowUpgradeForOptions");
                    OnPropertyChanged("IsLicenseLimited");
                    OnPropertyChanged("PasswordErrorMessage");
                }
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged("Password");
                    OnPropertyChanged("PasswordErrorMessage");
                }
            }
        }

        public string PasswordVerify
        {
            get { return _passwordVerify; }
            set
            {
                if (_passwordVerify != value)
                {
                    _passwordVerify = value;
                    OnPropertyChanged("PasswordVerify");
                    OnPropertyChanged("PasswordErrorMessage");
                }
            }
        }

        /// <summary>
        /// Returns null when encryption is off or disabled, so a password is needed only while it
        /// can be applied. Otherwise the password must be non-empty, at least 8 characters and
        /// equal to the repeat; for example "abcd1234" with a repeat of "abcd123" gives the
        /// not-same message.
        /// </summary>
        public string PasswordErrorMessage
        {
            get
            {
                if (!IsEncryption || !IsEnableEncryption)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(Password))
                {
                    return UtilityFunctions.LoadString("IDS_INPUT_PASSWORD");
                }
                if (Password.Length < 8)
                {
                    return UtilityFunctions.LoadString("IDS_LENGTH_MORE_THAN");
                }
                if (!string.Equals(Password, PasswordVerify))
                {
                    return UtilityFunctions.LoadString("IDS_PASSWORD_NOT_SAME");
                }
                return null;
            }
        }

        /// <summary>
        /// Changing this also re-raises IsOptionEnabled, which depends on it.
        /// </summary>
        public bool IsEnableCompression
        {
            get { return _isEnableCompression; }
            set
            {
                if (_isEnableCompression != value)
                {
                    _isEnableCompression = value;
                    OnPropertyChanged("IsEnableCompression");
                    OnPropertyChanged("IsOptionEnabled");
                }
            }
        }
        public bool IsEnableEncryption
        {
            get { return _isEnableEncryption; }
            set
            {
                if (_isEnableEncryption != value)
                {
                    _isEnableEncryption = value;
                    OnPropertyChanged("IsEnableEncryption");
                    OnPropertyChanged("PasswordErrorMessage");
                    OnPropertyChanged("IsOptionEnabled");
                }
            }
        }

        /// <summary>
        /// True while either option can still be changed.
        /// </summary>
        public bool IsOptionEnabled
        {
            get { return IsEnableEncryption || IsEnableCompression; }
        }

        /// <summary>
        /// Set by OnCloudNotify whenever a cloud notification arrives; it is never reset here.
        /// </summary>
        public bool IsCloudAccountChanged
        {
            get { return isCloudAccountChanged; }
            set
            {
                isCloudAccountChanged = value;
                OnPropertyChanged("IsCloudAccountChanged");
            }
        }
        #endregion

        /// <summary>
        /// Fills the two option lists. The first item of each list is the checked default, and only
        /// the non-none items are marked as pro features. IDs are CompressionTypes values and
        /// bools, which the setters compare against.
        /// </summary>
        private void initOptions()
        {
            CompressionItems = new ObservableCollection<PresentationSourceItem>();
            EncryptionItems = new ObservableCollection<PresentationSourceItem>();

            CompressionItems.Add(new PresentationSourceItem(CompressionTypes.None)
            {
                Title = UtilityFunctions.LoadString("IDS_NONE"),
                Image = UtilityFunctions.LoadImageSource("CompressionNoneUnChecked"),
                ImagePressed = UtilityFunctions.LoadImageSource("CompressionNoneChecked"),
                IsEnable = true,
                IsChecked = true,
                IsProFeature = false
            });

            CompressionItems.Add(new PresentationSourceItem(CompressionTypes.Normal)
            {
                Title = UtilityFunctions.LoadString("IDS_NORMAL"),
                Image = UtilityFunctions.LoadImageSource("CompressionNormalUnChecked"),
                ImagePressed = UtilityFunctions.LoadImageSource("CompressionNormalChecked"),
                IsEnable = true,
                IsProFeature =true
            });

            CompressionItems.Add(new PresentationSourceItem(CompressionTypes.High)
            {
                Title = UtilityFunctions.LoadString("IDS_HIGH"),
                Image = UtilityFunctions.LoadImageSource("CompressionHighUnChecked"),
                ImagePressed = UtilityFunctions.LoadImageSource("CompressionHighChecked"),
                IsEnable = true,
                IsProFeature = true
            });

            EncryptionItems.Add(new PresentationSourceItem(false)
            {
                Title = UtilityFunctions.LoadString("IDS_NONE"),
                Image = UtilityFunctions.LoadImageSource("EncryptNoneUnChecked"),
                ImagePressed = UtilityFunctions.LoadImageSource("EncryptNoneChecked"),
                IsEnable = true,
                IsChecked = true,
                IsProFeature = false
            });

            EncryptionItems.Add(new PresentationSourceItem(true)
            {
                Title = UtilityFunctions.LoadString("IDS_UPGRADE_ENCRYPTION"),
                Image = UtilityFunctions.LoadImageSource("EncryptUnChecked"),
                ImagePressed = UtilityFunctions.LoadImageSource("EncryptChecked"),
                IsEnable = true,
                IsProFeature = true
            });
        }

        /// <summary>
        /// UI compression choices; UpdateOptionItems and UpdateToJobData map them to and from the
        /// engine compression levels.
        /// </summary>
        public enum CompressionTypes
        {
            None,
            Normal,
            High
        }

        /// <summary>
        /// The values are cast straight to NB_JOBDATA_PROPERTY_TYPE when loading and saving, so
        /// each member is also the engine property for that week; renumbering would read and write
        /// other properties.
        /// </summary>
        public enum MonthlyType
        {
            First = 187,
            Second = 188,
            Third = 189,
            Fourth = 190,
            Last = 191
        }

        /// <summary>
        /// Like MonthlyType, each value is used as the engine property for that weekday, so the
        /// numbers must keep their values and not the order of the week.
        /// </summary>
        public enum WeeklyType
        {
            Monday = 108,
            Tuesday = 109,
            Wednesday = 110,
            Thursday = 111,
            Friday = 112,
            Saturday = 106,
            Sunday = 107
        }

        #region Data Operation

        /// <summary>
        /// True when the loaded job has no Name yet. It limits encryption to new jobs and decides
        /// whether encryption and the online profile are written.
        /// </summary>
        bool _isNewJob;
        /// <summary>
        /// The display name at first load; empty for a job without one, which skips the duplicate
        /// check in LeaveTo.
        /// </summary>
        string _originalName;
        bool _runNowPlease;
        ICommand _compressionCheckedChangedCommand;
        ICommand _encryptionCheckedChangedCommand;

        public PageSettingsViewModel()
        {
            // Subscribes to cloud notifications so license changes refresh the upgrade hints; the
            // finalizer unsubscribes.
            DataManager.MyCloudInstance.Notify += OnCloudNotify;

            #region First Page
            // Items appear in this order in the view; the ID of each is the JobType that the
            // command passes back.
            ScheduleItems = new ObservableCollection<PresentationSourceItem>();
            ScheduleItems.Add(new PresentationSourceItem(JobType.eJobOnce)
            {
                Title = UtilityFunctions.LoadString("IDS_MANUALLY"),
                Image = (ImageSource)UtilityFunctions.LoadResource("Manually_Normal"),
                ImagePressed = (ImageSource)UtilityFunctions.LoadResource("Manually_Checked"),
                IsEnable = true,
                IsProFeature = false
            });

            ScheduleItems.Add(new PresentationSourceItem(JobType.eJobMonthlyDOW)
            {
                Title = UtilityFunctions.LoadString("IDS_JOB_TYPE_MONTHLY"),
                Image = (ImageSource)UtilityFunctions.LoadResource("Monthly_Normal"),
                ImagePressed = (ImageSource)UtilityFunctions.LoadResource("Monthly_Checked"),
                IsEnable = true
            });


            ScheduleItems.Add(new PresentationSourceItem(JobType.eJobWeekly)
            {
                Title = UtilityFunctions.LoadString("IDS_JOB_TYPE_WEEKLY"),
                Image = (ImageSource)UtilityFunctions.LoadResource("Weekly_Normal"),
                ImagePressed = (ImageSource)UtilityFunctions.LoadResource("Weekly_Checked"),
                IsEnable = true
            });

            ScheduleItems.Add(new PresentationSourceItem(JobType.eJobDaily)
            {
                Title = UtilityFunctions.LoadString("IDS_JOB_TYPE_DAILY"),
                Image = (ImageSource)UtilityFunctions.LoadResource("Daily_Normal"),
                ImagePressed = (ImageSource)UtilityFunctions.LoadResource("Daily_Checked"),
                IsEnable = true
            });

            ScheduleItems.Add(new PresentationSourceItem(JobType.eJobContinuousFileBackup)
            {
                Title = UtilityFunctions.LoadString("IDS_CONTINOUS"),
                Image = (ImageSource)UtilityFunctions.LoadResource("Continous_Normal"),
                ImagePressed = (ImageSource)UtilityFunctions.LoadResource("Continous_Checked"),
                IsEnable = true
            });

            // Must follow filling ScheduleItems, because the setter looks up the matching item and
            // ignores the value otherwise.
            SelectedScheduleType = JobType.eJobOnce;

            // Each ID is a MonthlyType and so also an engine property; see UpdateFromJobData.
            MonthlyTypeItems = new ObservableCollection<PresentationSourceItem>();
            MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.First)
            {
                Title = UtilityFunctions.LoadString("IDS_MONTHLY_FIRST"),
            });

            MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Second)
            {
                Title = UtilityFunctions.LoadString("IDS_MONTHLY_SECOND"),
            });

            MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Third)
            {
                Title = UtilityFunctions.LoadString("IDS_MONTHLY_THIRD"),
            });

            MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Fourth)
            {
                Title = UtilityFunctions.LoadString("IDS_MONTHLY_FORTH"),
            });

            MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Last)
            {
                Title = UtilityFunctions.LoadString("IDS_MONTHLY_LAST"),
            });

            // Shown Monday to Sunday, even though the enum numbers are in a different order.
            WeeklyTypeItems = new ObservableCollection<PresentationSourceItem>();
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Monday, UtilityFunctions.LoadString("IDS_MONDAY")));
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Tuesday, UtilityFunctions.LoadString("IDS_TUESDAY")));
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Wednesday, UtilityFunctions.LoadString("IDS_WEDNESDAY")));
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Thursday, UtilityFunctions.LoadString("IDS_THURSDAY")));
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Friday, UtilityFunctions.LoadString("IDS_FRIDAY")));
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Saturday, UtilityFunctions.LoadString("IDS_SATURDAY")));
            WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Sunday, UtilityFunctions.LoadString("IDS_SUNDAY")));

            // Maps today's DayOfWeek to WeeklyType; Monday has no case and keeps the initial
            // value.
            WeeklyType todayWeeklyType = WeeklyType.Monday;
            var today = DateTime.Now.DayOfWeek;
            switch (today)
            {
                case DayOfWeek.Tuesday:
                    todayWeeklyType = WeeklyType.Tuesday;
                    break;

                case DayOfWeek.Wednesday:
                    todayWeeklyType = WeeklyType.Wednesday;
                    break;

                case DayOfWeek.Thursday:
                    todayWeeklyType = WeeklyType.Thursday;
                    break;

                case DayOfWeek.Friday:
                    todayWeeklyType = WeeklyType.Friday;
                    break;

                case DayOfWeek.Saturday:
                    todayWeeklyType = WeeklyType.Saturday;
                    break;

                case DayOfWeek.Sunday:
                    todayWeeklyType = WeeklyType.Sunday;
                    break;
                default:
                    break;
            }

            SelectedWeeklyType = todayWeeklyType;
            // Adds the week offset from GetWeekOfMonth to First: an offset of 0 gives First (187),
            // an offset of 2 gives Third (189). Only offsets 0 to 4 land on a named member.
            SelectedMonthlyType = (MonthlyType)((int)(UtilityFunctions.GetWeekOfMonth(DateTime.Now)) + (int)MonthlyType.First);

            // Day numbers 1 to 31, each with the number as its ID and title.
            DayItems = new ObservableCollection<PresentationSourceItem>();
            for (int i = 1; i < 32; i++)
            {
                DayItems.Add(new PresentationSourceItem(i, i.ToString()));
            }
            // The "last day" choice, ID -1, is offered only on Windows Vista or later.
            if (UtilityFunctions.IsWindowsVistaLater())
            {
                DayItems.Add(new PresentationSourceItem(-1, UtilityFunctions.LoadString("IDS_LAST")));
            }

            #endregion

            #region Second Page

            initOptions();
            #endregion
        }

        /// <summary>
        /// Removes the handler that the constructor added.
        /// </summary>
        ~PageSettingsViewModel()
        {
            DataManager.MyCloudInstance.Notify -= OnCloudNotify;
        }

        /// <summary>
        /// Turns a schedule item on or off. Turning off the continuous item also adds a tooltip,
        /// unchecks it and falls back to manual if it was selected, so the selection never stays on
        /// a disabled item.
        /// </summary>
        public void EnableScheduleItems(JobType jobType, bool isEnable)
        {
            var item = ScheduleItems.FirstOrDefault(o => (JobType)o.ID == jobType);
            if (item != null)
            {
                item.IsEnable = isEnable;
                if (!item.IsEnable && jobType == JobType.eJobContinuousFileBackup)
                {
                    item.Tooltip = UtilityFunctions.LoadString("IDS_BACKUP_CONTIOUSLY_TO_DISC");
                    item.IsChecked = false;
                    if ((JobType)item.ID == SelectedScheduleType)
                    {
                        SelectedScheduleType = JobType.eJobOnce;
                    }
                }
            }
        }

        /// <summary>
        /// Notifications can come from another thread, so the handler re-posts itself to the UI
        /// dispatcher with the same arguments and does its work there. LoadData also calls it
        /// directly with nulls.
        /// </summary>
        void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    new Action<object, CloudNotifyEventArgs>(OnCloudNotify),
                                new object[] { sender, e });
                return;
            }
            OnPropertyChanged("IsLicenseLimited");
            OnPropertyChanged("IsShowUpgradeForOptions");
            OnPropertyChanged("IsShowUpgradeForSchedule");
            IsCloudAccountChanged = true;
        }

        /// <summary>
        /// Ignores any parameter that is not a JobType.
        /// </summary>
        void OnCheckedChangedCommand(object parameter)
        {
            if (parameter != null && parameter is JobType)
            {
                SelectedScheduleType = (JobType)parameter;
            }
        }

        /// <summary>
        /// Copies the engine job into the view state: schedule type, week and weekday flags, run
        /// time, day of month, name and options. The order matters, because the time logic reads
        /// HasTimePicker, which depends on the schedule type set first.
        /// </summary>
        void UpdateFromJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("uiJobData", "Shouldn't be null.");
            }

            //Update UI Schedule jobtype from NBJObDataProperyType.
            if (uiJobData.JobType != JobType.eJobNoType)
            {
                // eJobNoType keeps the default from the constructor or from
                // updateScheduleItemForFileBackup; any other type replaces it.
                foreach (var item in ScheduleItems)
                {
                    item.IsChecked = false;
                }
                // eJobMonthly has no item of its own, so it is shown as the monthly item with the
                // day-number mode on.
                if (uiJobData.JobType == JobType.eJobMonthly)
                {
                    IsUseDayInMonly = true;
                    IsUseWeekDayInMonthly = false;
                    SelectedScheduleType = JobType.eJobMonthlyDOW;
                }
                else
                {
                    SelectedScheduleType = uiJobData.JobType;
                }
            }

            //Update Month Types
            foreach (var item in MonthlyTypeItems)
            {
                // Reads the engine's bool flag for each week; if several are set, the last one in
                // list order becomes the selection.
                var propertyType = (NBEngineLib.NB_JOBDATA_PROPERTY_TYPE)item.ID;
                item.IsChecked = (bool)uiJobData.Data.GetProperty(propertyType);
                if (item.IsChecked)
                {
                    SelectedMonthlyType = (MonthlyType)item.ID;
                }
            }

            //Update Day Types
            foreach (var item in WeeklyTypeItems)
            {
                // Same for weekdays; the last set flag in Monday to Sunday order wins.
                var propertyType = (NBEngineLib.NB_JOBDATA_PROPERTY_TYPE)item.ID;
                item.IsChecked = (bool)uiJobData.Data.GetProperty(propertyType);
                if (item.IsChecked)
                {
                    SelectedWeeklyType = (WeeklyType)item.ID;
                }
            }

            //Update Time and Date
            var time = DateTime.MaxValue;
            // Stays at MaxValue for schedules without a time picker, so the fallback below turns
            // it into the current time.
            if (HasTimePicker || HasMinutePicker)
            {
                time = uiJobData.JobStartDate;
                // An unset start date, at either DateTime limit, falls back to the job's creation
                // date.
                if (time <= DateTime.MinValue || time >= DateTime.MaxValue)
                {
                    time = uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE);
                }
                // Hourly jobs keep only the stored minute, on a fixed date with the current hour
                // and second.
                if (HasMinutePicker)
                {
                    time = new DateTime(1982, 8, 14, DateTime.Now.Hour, time.Minute, DateTime.Now.Second);
                }
            }

            // Any value still at a limit, including the initial MaxValue, becomes now.
            if (time <= DateTime.MinValue || time >= DateTime.MaxValue)
            {
                time = DateTime.Now;
            }

            // For example, a start of 14:05:30 gives DailyTime 14:05:30 and HourlyTime 00:05:00.
            DailyTime = new TimeSpan(time.Hour, time.Minute, time.Second);

            HourlyTime = new TimeSpan(0, time.Minute, 0);

            // Only a day-number monthly job reads the day: the engine's last-day flag gives -1,
            // otherwise the day of the start date is used.
            if (IsUseDayInMonly)
            {
                bool isLastDay = (bool)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_LASTDAY);
                if (isLastDay)
                {
                    SelectDay = -1;
                }
                else
                {
                    SelectDay = time.Day;
                }
            }
            //Update BackupName
            _isNewJob = string.IsNullOrEmpty(uiJobData.Name);
            // Encryption can be enabled only for a new job; for an existing one the control stays
            // disabled.
            IsEnableEncryption = _isNewJob;
            if (_isNewJob)
            {
                //create new job and new name
                BackupName = UIJobData.GetUniqueJobName(uiJobData.BackupType);
            }
            else
            {
                //edit a exsited job, and re-assign the canEditName flag
                BackupName = uiJobData.DisplayName;
                // An empty display name, or one equal to the internal name, is replaced by the
                // internal name and locks editing.
                if (string.IsNullOrEmpty(BackupName) || uiJobData.DisplayName == uiJobData.Name)
                {
                    BackupName = uiJobData.Name;
                    IsNameReadOnly = true;
                }
            }
            // UpdateOptionItems runs after this, so its compression and medium rules can still
            // clear IsEncryption; for example a None compression turns it off.
            IsEncryption = uiJobData.IsEncrypt;
            Password = (string)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD);
            //update Options
            UpdateOptionItems(uiJobData);
        }

        /// <summary>
        /// Maps the engine compression settings to a CompressionTypes choice and applies the medium
        /// rules. LoadData calls it alone on return visits, so it uses only _isNewJob and the job
        /// data.
        /// </summary>
        void UpdateOptionItems(UIJobData uiJobData)
        {
            //Update Compression type
            bool isCompression = (bool)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION);
            NBEngineLib.COMPRESSION_LEVEL compressionLevel = (NBEngineLib.COMPRESSION_LEVEL)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSIONLEVEL);
            // The flag off, or COMPRESSION_COPY_FILES, gives None; COMPRESSION_LEVEL_HIGH gives
            // High; every other level gives Normal.
            SelectCompressionType = isCompression ?
                compressionLevel == NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_COPY_FILES ? CompressionTypes.None :
                compressionLevel == NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_HIGH ? CompressionTypes.High : CompressionTypes.Normal
                : CompressionTypes.None;

            //Disable compression item
            if (!_isNewJob && SelectCompressionType != CompressionTypes.None)
            {
                // An existing compressed job cannot return to no compression, so the None item is
                // disabled.
                var noneCompression = CompressionItems.FirstOrDefault(o => (CompressionTypes)o.ID == CompressionTypes.None);
                if (noneCompression != null)
                {
                    noneCompression.IsEnable = false;
                }
            }

            //Update Display for cloud.
            var mediumType = uiJobData.Data == null ? uiJobData.MediumType : (NBEngineLib.Medium_Type)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
            // The medium comes from the engine Data when present, and from the UIJobData
            // otherwise.
            if (mediumType == NBEngineLib.Medium_Type.eOnlineStorage)
            {
                // Online storage hides the options and forces no compression and no encryption,
                // both disabled. The explicit IsEnableCompression = false overrides the _isNewJob
                // value that the setter just applied.
                IsShowOptions = false;

                SelectCompressionType = CompressionTypes.None;
                IsEnableCompression = false;

                IsEncryption = false;
                IsEnableEncryption = false;

            }
            else
            {
                // Assigning the same value re-runs the setter, so the enablement flags and check
                // marks match the final state for local media.
                SelectCompressionType = SelectCompressionType;
            }
        }

        /// <summary>
        /// Writes the view state into the engine job, saves it, and runs it when RunNowPlease is
        /// true. A failed save is reported through the task scheduler and the job is not run.
        /// </summary>
        void UpdateToJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("uiJobData", "Shouldn't be null.");
            }

            // The UI monthly type is stored as eJobMonthly when the day-number mode is on, which
            // reverses the mapping in UpdateFromJobData.
            uiJobData.JobType = SelectedScheduleType;
            if (uiJobData.JobType == JobType.eJobMonthlyDOW)
            {
                if (IsUseDayInMonly)
                {
                    uiJobData.JobType = JobType.eJobMonthly;
                }
            }
            // For file backup types, the backup type follows the medium: online storage gives
            // eBackupToCloud, anything else eFileBackup.
            if (UIJobData.IsFileBackupType(uiJobData.BackupType))
            {
                var mediumType = uiJobData.Data == null ? uiJobData.MediumType : (NBEngineLib.Medium_Type)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                uiJobData.BackupType = mediumType == NBEngineLib.Medium_Type.eOnlineStorage ? NBEngineLib.NBBackupType.eBackupToCloud : NBEngineLib.NBBackupType.eFileBackup;
            }
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, uiJobData.JobType);
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, uiJobData.BackupType);                        

            // The highest run level setting copies the shadow copy setting, so both stay in step.
            bool setHighLevel = (bool)uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USESHADOWCOPY);
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_SET_HIGHET_RUN_LEVEL, setHighLevel);

            //Update Day Types
            if (HasDayOfWeek)
            {
                // Writes one bool per weekday property, exactly one of them true, for the selected
                // weekday.
                foreach (var item in WeeklyTypeItems)
                {
                    NB_JOBDATA_PROPERTY_TYPE proTypeType = (NB_JOBDATA_PROPERTY_TYPE)item.ID;
                    uiJobData.Data.SetProperty(proTypeType, SelectedWeeklyType == (WeeklyType)item.ID);
                }
            }

            //Update Month Types
            if (HasWeekNumber)
            {
                // Same for the week flags: only the selected week is set to true.
                foreach (var item in MonthlyTypeItems)
                {
                    NB_JOBDATA_PROPERTY_TYPE proTypeType = (NB_JOBDATA_PROPERTY_TYPE)item.ID;
                    uiJobData.Data.SetProperty(proTypeType, SelectedMonthlyType == (MonthlyType)item.ID);
                }
            }


            //Update Time and Date
            if (HasTimePicker || HasMinutePicker)
            {
                // Builds the start date on today's date; the hourly case replaces the hour with 0
                // and keeps only the chosen minute.
                DateTime tempDate = DateTime.Now;
                if (HasTimePicker)
                {
                    tempDate = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day, DailyTime.Hours, DailyTime.Minutes, 0);
                }
                if (HasMinutePicker)
                {
                    tempDate = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day, 0, HourlyTime.Minutes, 0);
                }
                // A day-number monthly job stores the day in a January date of the current year.
                // For example, day 15 at 09:30 gives 15 January, 09:30:00.
                if (IsUseDayInMonly)
                {
                    // The last-day choice sets the engine flag and keeps today's day number, since
                    // the flag defines the run day.
                    if (SelectDay == -1)
                    {
                        uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_LASTDAY, true);
                        tempDate = new DateTime(tempDate.Year, 1, tempDate.Day, DailyTime.Hours, DailyTime.Minutes, 0);
                    }
                    else
                    {
                        uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_LASTDAY, false);
                        tempDate = new DateTime(tempDate.Year, 1, SelectDay, DailyTime.Hours, DailyTime.Minutes, 0);
                    }
                }
                uiJobData.JobStartDate = tempDate;
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, tempDate);

            }
            //Update Compression 
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION, SelectCompressionType != CompressionTypes.None);
            // Normal maps to COMPRESSION_LEVEL_MEDIUM, High to COMPRESSION_LEVEL_HIGH, and None to
            // COMPRESSION_LEVEL_UNKNOW, next to the compression flag written just before.
            NBEngineLib.COMPRESSION_LEVEL compressionLevel = (COMPRESSION_LEVEL)(SelectCompressionType == CompressionTypes.Normal ? NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_MEDIUM :
                        SelectCompressionType == CompressionTypes.High ? NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_HIGH : NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_UNKNOW);
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSIONLEVEL, compressionLevel);

            // The online profile and the encryption settings are written only for new jobs; an
            // existing job keeps its stored encryption properties.
            if (_isNewJob)
            {
                try
                {
                    // A cloud job gets its online profile from the signed-in account. Any failure
                    // is only traced, so saving goes on without it.
                    if (uiJobData.MediumType == NBEngineLib.Medium_Type.eOnlineStorage)
                    {
                        if (DataManager.MyCloudInstance.MyAccount != null && DataManager.MyCloudInstance.MyAccount.IsSignedIn)
                        {
                            IJobData jobData = uiJobData.Data;
                            if (jobData != null)
                            {
                                TalriZa.AutoBackup.OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData,
                                DataManager.MyCloudInstance.MyAccount.Email,
                                DataManager.MyCloudInstance.MyAccount.Password);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format(" OnlineAutoBackupUtility.UpdateJobOnlineProfile exception: {0}", ex.Message));
                }

                // Encryption needs both the enabled control and the user's choice; it then uses
                // AES with the entered password.
                if (IsEnableEncryption && IsEncryption)
                {
                    uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION, true);
                    uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPTALGOTYPE, NBEngineLib.CRYPT_ALGO_TYPE.CRYPT_ALGO_AES);
                    uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, Password);
                }
                else
                {
                    uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION, false);
                }
            }

            // A GUID is created only once, for a job without one, and is stored both on the
            // UIJobData and in the engine data.
            if (string.IsNullOrEmpty(uiJobData.JobGuid))
            {
                uiJobData.JobGuid = Guid.NewGuid().ToString();
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, uiJobData.JobGuid);
            }
            //New job or rename old job
            if (!IsNameReadOnly)
            {
                //the BackupName can be user input
                uiJobData.DisplayName = BackupName;
                // The display name is written only when IsNameReadOnly is false; a locked name
                // keeps the stored one.
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISPLAY_NAME, uiJobData.DisplayName);
            }
            //update the job name when creating new job
            if (string.IsNullOrEmpty(uiJobData.Name))
            {
                // A new job uses its GUID as the internal name, and this is what marks it as
                // existing on later loads.
                uiJobData.Name = uiJobData.JobGuid;
            }
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, uiJobData.Name);

            // for save job
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME, uiJobData.Name);
            // Both backup name properties are set to the internal name, not to the display name.
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, uiJobData.Name);

            //Update Create Date time.
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);

            // The creation date is set to now on every save, before Save is called.
            ResultCode resultCode = uiJobData.Save();
            if (resultCode != ResultCode.OK)
            {
                uiJobData.TaskScheduler.ReportError(uiJobData.TaskScheduler.GetLastError());
                return;
            }

            // Runs only after a successful save, because a failure returns above.
            if (RunNowPlease)
            {
                uiJobData.Run();
            }

        }
        /// <summary>
        /// Chooses the default schedule for a file backup: daily for CD media, continuous for other
        /// media, and manual when automatic schedules are license-limited.
        /// </summary>
        void updateScheduleItemForFileBackup(UIJobData uiJobData)
        {
            foreach (var item in ScheduleItems)
            {
                item.IsChecked = false;
            }

            if (uiJobData.MediumType == NBEngineLib.Medium_Type.eCD)
            {
                SelectedScheduleType = IsAutomaticalScheduleLimited ? JobType.eJobOnce : JobType.eJobDaily;
            }
            else
            {
                SelectedScheduleType = IsAutomaticalScheduleLimited ? JobType.eJobOnce : JobType.eJobContinuousFileBackup;
            }
        }

        #endregion

        #region LiveUpdate

        /// <summary>
        /// Bound to the compression buttons, each of which passes its CompressionTypes value.
        /// </summary>
        public ICommand CompressionCheckedChangedCommand
        {
            get { return _compressionCheckedChangedCommand ?? (_compressionCheckedChangedCommand = new DelegateCommand<object>(OnCompressionCheckedChangedCommand, CanExcute)); }
        }

        /// <summary>
        /// Parameters of any other type are ignored.
        /// </summary>
        void OnCompressionCheckedChangedCommand(object parameter)
        {
            if (parameter != null && parameter is CompressionTypes)
            {
                SelectCompressionType = (CompressionTypes)parameter;
            }
        }

        /// <summary>
        /// Bound to the encryption buttons, each of which passes its bool ID.
        /// </summary>
        public ICommand EncryptionCheckedChangedCommand
        {
            get { return _encryptionCheckedChangedCommand ?? (_encryptionCheckedChangedCommand = new DelegateCommand<object>(OnEncryptionCheckedChangedCommand, CanExcute)); }
        }

        void OnEncryptionCheckedChangedCommand(object parameter)
        {
            if (parameter != null && parameter is bool)
            {
                IsEncryption = (bool)parameter;
            }
        }

        /// <summary>
        /// True when any chosen option or schedule needs an upgrade; LeaveTo then starts the
        /// upgrade flow.
        /// </summary>
        public bool IsLicenseLimited
        {
            get { return IsShowUpgradeForOptions || IsShowUpgradeForSchedule; }
        }

        public bool IsShowUpgradeForOptions
        {
            get { return IsShowUpgradeForEncryption || IsShowUpgradeForCompression; }
        }

        /// <summary>
        /// True only while encryption is chosen and the license limits advanced encryption.
        /// </summary>
        public bool IsShowUpgradeForEncryption
        {
            get
            {
                if (IsEncryption && UtilityFunctions.IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_AdvancedEncryption))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only while a compression level other than None is chosen and the license limits
        /// compression.
        /// </summary>
        public bool IsShowUpgradeForCompression
        {
            get
            {
                if (SelectCompressionType != CompressionTypes.None && UtilityFunctions.IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Asks the cloud instance with NB_LicenseLim_BIU_NULL; a true result limits every schedule
        /// except manual.
        /// </summary>
        public bool IsAutomaticalScheduleLimited
        {
            get { return DataManager.MyCloudInstance.IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL); }
        }

        /// <summary>
        /// Manual is always allowed, so any other schedule asks for an upgrade while schedules are
        /// limited.
        /// </summary>
        public bool IsShowUpgradeForSchedule
        {
            get { return IsAutomaticalScheduleLimited && SelectedScheduleType != JobType.eJobOnce; }
        }

        #endregion
    }
}
