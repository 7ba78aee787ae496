/*
 * Runs a dialog where the user picks when a backup job runs: a start date from a calendar control,
 * an hour and minute, weekday boxes for weekly jobs, or an idle time in minutes for idle-triggered
 * jobs. The job type is fixed at construction and decides which controls RefreshControls enables.
 * Assigning Data reads the job's stored settings through GetProperty and pushes them into the
 * controls via SelectedDate. The OK handler checks the inputs with ValidateData, writes them back
 * through SetProperty, and sets IsConfigured and a true DialogResult. Several handlers keep OK
 * disabled while the chosen day or time lies in the past.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Calendar;
using TalriZa.Common;

namespace TalriZa.Backup
{
    /// <summary>
    /// Interaction logic for WindowScheduleJob.xaml
    /// </summary>
    public partial class WindowScheduleJob : CustomToolWindow
    {
        /// <summary>
        /// Holds the chosen start. It starts as today at midnight and is overwritten by
        /// SelectedDate and the calendar handler. The OK handler overwrites it again, adding the
        /// typed hour and minute with zero seconds.
        /// </summary>
        private DateTime date = System.DateTime.Now.Date;
        /// <summary>
        /// Job settings object: read in the Data setter and RefreshControls, written in
        /// buttonOK_Click. ValidateData refuses to go on while it is null.
        /// </summary>
        private IJobData data = null;
        /// <summary>
        /// Set once any weekday property read in RefreshControls is true. It then stops
        /// SetDayofWeek from checking the box for the start date's weekday. Nothing in this class
        /// clears it.
        /// </summary>
        private bool isDaySet = false;
        /// <summary>
        /// Becomes true only after the start date has been written to the job data in the OK
        /// handler. Callers read it through IsConfigured.
        /// </summary>
        private bool isConfigured = false;
        private JobType jobType = JobType.eJobNoType;

        public WindowScheduleJob(JobType eJobType)
        {
            // The job type must be given here because RefreshControls, ValidateData and the OK
            // handler all branch on it. The controls themselves come from the markup via
            // InitializeComponent.
            InitializeComponent();
            this.jobType = eJobType;
        }

        /// <summary>
        /// True once OK stored at least the start date. It stays false after Cancel, after failed
        /// validation, or when the first SetProperty throws a COMException.
        /// </summary>
        public bool IsConfigured
        {
            get 
            { 
                return this.isConfigured; 
            }
        }

        /// <summary>
        /// Write-only: stores the job data and loads its values into the form. A null value is
        /// kept, but the setter returns before reading anything, so the controls keep their
        /// defaults. For idle jobs the idle minutes are read first. The start date is then assigned
        /// through SelectedDate, which fills the time boxes, calendar and weekday boxes. A
        /// COMException from the engine stops loading at that point and is swallowed.
        /// </summary>
        public IJobData Data
        {
            set
            {
                this.data = value;

                try
                {
                    if (this.data == null)
                        return;

                    if (jobType == JobType.eJobOnIdle)
                    {
                        // The property comes back as an object and Convert.ToInt32 turns it into a
                        // number, so the box shows it without leading zeros.
                        object obj = this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBIIDLETIME);
                        this.textBoxIdleMinutes.Text = Convert.ToInt32(obj).ToString();
                    }

                    // The cast expects the engine to return a DateTime for the start date.
                    this.SelectedDate = (DateTime)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE);
                }
                catch (COMException)
                {
                }
            }
        }

        public System.DateTime SelectedDate
        {
            // Returns the stored date, including any hour and minute the OK handler has applied.
            get
            {
                return this.date;
            }

            // Besides storing the value, the setter fills the hour and minute boxes, moves the
            // calendar and reconfigures the controls for the job type. It enables OK only if the
            // date part is today or later; the time of day is not compared here.
            set
            {
                this.date = value;
                // Pads single-digit values to two characters, so 7 becomes "07" while 12 stays
                // "12"; the minute line below does the same.
                this.textBoxHour.Text = (this.date.Hour.ToString().Length == 1) ? "0" + this.date.Hour.ToString() : this.date.Hour.ToString();
                this.textBoxMinute.Text = (this.date.Minute.ToString().Length == 1) ? "0" + this.date.Minute.ToString() : this.date.Minute.ToString();

                this.userControlCalendar.CurrentDate = this.date;

                RefreshControls();

                // Comparing only dates means a start earlier today still enables OK; ValidateData
                // rejects a past time later.
                bool condition = date.Date >= System.DateTime.Now.Date;
                EnableOKButton(condition);
            }
        }

        /// <summary>
        /// Sets which inputs are usable for the job type. Weekly jobs show the stored weekdays.
        /// Once, daily and monthly jobs disable all weekday boxes and the idle box. Idle jobs allow
        /// only the idle minutes, and any other type disables every input. Called from the
        /// SelectedDate setter.
        /// </summary>
        private void RefreshControls()
        {
            switch (this.jobType)
            {
                case JobType.eJobWeekly:

                    // Clears all seven boxes first, so that only the days stored in the job data
                    // end up checked.
                    this.checkBoxMonday.IsChecked = false;
                    this.checkBoxTuesday.IsChecked = false;
                    this.checkBoxWednesday.IsChecked = false;
                    this.checkBoxThursday.IsChecked = false;
                    this.checkBoxFriday.IsChecked = false;
                    this.checkBoxSaturday.IsChecked = false;
                    this.checkBoxSunday.IsChecked = false;
                    this.textBoxIdleMinutes.IsEnabled = false;

                    try
                    {
                        // Each true day property checks its box and records in isDaySet that the
                        // job already has a day. A COMException on any property stops the
                        // remaining days from being read, but keeps the ones already checked.
                        if (this.jobType == JobType.eJobWeekly)
                        {
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY))
                                this.checkBoxMonday.IsChecked = this.isDaySet = true;
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY))
                                this.checkBoxTuesday.IsChecked = this.isDaySet = true;
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY))
                                this.checkBoxWednesday.IsChecked = this.isDaySet = true;
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY))
                                this.checkBoxThursday.IsChecked = this.isDaySet = true;
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY))
                                this.checkBoxFriday.IsChecked = this.isDaySet = true;
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY))
                                this.checkBoxSaturday.IsChecked = this.isDaySet = true;
                            if ((bool)this.data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY))
                                this.checkBoxSunday.IsChecked = this.isDaySet = true;
                        }
                    }
                    catch (COMException)
                    {
                    }

                    // Falls back to the start date's weekday when no stored day was true. For
                    // example, a start date that falls on a Thursday checks only the Thursday box.
                    this.SetDayofWeek();

                    break;

                case JobType.eJobOnce:
                case JobType.eJobDaily:
                case JobType.eJobMonthly:

                    // These types use neither weekdays nor idle time. The date, hour and minute
                    // inputs are left in whatever state they already have.
                    this.checkBoxMonday.IsEnabled = false;
                    this.checkBoxTuesday.IsEnabled = false;
                    this.checkBoxWednesday.IsEnabled = false;
                    this.checkBoxThursday.IsEnabled = false;
                    this.checkBoxFriday.IsEnabled = false;
                    this.checkBoxSaturday.IsEnabled = false;
                    this.checkBoxSunday.IsEnabled = false;
                    this.textBoxIdleMinutes.IsEnabled = false;

                    break;

                case JobType.eJobOnIdle:

                    this.checkBoxMonday.IsEnabled = false;
                    this.checkBoxTuesday.IsEnabled = false;
                    this.checkBoxWednesday.IsEnabled = false;
                    this.checkBoxThursday.IsEnabled = false;
                    this.checkBoxFriday.IsEnabled = false;
                    this.checkBoxSaturday.IsEnabled = false;
                    this.checkBoxSunday.IsEnabled = false;
                    // Idle jobs start from idleness, not a clock time, so the time boxes and
                    // calendar are switched off and only the idle minutes can be edited.
                    // ValidateData checks that box only while it is enabled.
                    this.textBoxHour.IsEnabled = false;
                    this.textBoxMinute.IsEnabled = false;
                    this.userControlCalendar.IsEnabled = false;

                    this.textBoxIdleMinutes.IsEnabled = true;
                    
                    break;

                default:

                    // Unknown or unset job types leave nothing editable, so only Cancel or OK can
                    // be used.
                    this.checkBoxMonday.IsEnabled = false;
                    this.checkBoxTuesday.IsEnabled = false;
                    this.checkBoxWednesday.IsEnabled = false;
                    this.checkBoxThursday.IsEnabled = false;
                    this.checkBoxFriday.IsEnabled = false;
                    this.checkBoxSaturday.IsEnabled = false;
                    this.checkBoxSunday.IsEnabled = false;
                    this.textBoxHour.IsEnabled = false;
                    this.textBoxMinute.IsEnabled = false;
                    this.userControlCalendar.IsEnabled = false;
                    this.textBoxIdleMinutes.IsEnabled = false;

                    break;
            }
        }

        /// <summary>
        /// Checks the one box matching the current date's weekday, unless isDaySet shows that a
        /// stored day was already applied. It only ever checks boxes and never clears them.
        /// </summary>
        private void SetDayofWeek()
        {
            if (this.isDaySet)
                return;

            switch (this.date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    this.checkBoxMonday.IsChecked = true;
                    break;

                case DayOfWeek.Tuesday:
                    this.checkBoxTuesday.IsChecked = true;
                    break;

                case DayOfWeek.Wednesday:
                    this.checkBoxWednesday.IsChecked = true;
                    break;

                case DayOfWeek.Thursday:
                    this.checkBoxThursday.IsChecked = true;
                    break;

                case DayOfWeek.Friday:
                    this.checkBoxFriday.IsChecked = true;
                    break;

                case DayOfWeek.Saturday:
                    this.checkBoxSaturday.IsChecked = true;
                    break;

                case DayOfWeek.Sunday:
                    this.checkBoxSunday.IsChecked = true;
                    break;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reports false to the dialog's caller and leaves the job data untouched.
            this.DialogResult = false;
            this.Close();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Validation failure keeps the dialog open with its message already shown. On success
            // the result is set to true before any data is written. So even if the engine throws a
            // COMException partway through, the dialog still closes with a true result, and
            // IsConfigured tells the caller whether the start date was stored.
            if (this.ValidateData() == false)
                return;

            this.DialogResult = true;

            // Combines the calendar date with the typed hour and minute, with zero seconds; an
            // empty box counts as 0.
            this.date = new DateTime(this.date.Year,
                                     this.date.Month,
                                     this.date.Day,
                                     (String.IsNullOrEmpty(this.textBoxHour.Text) == true) ? 0 : Convert.ToInt32(this.textBoxHour.Text),
                                     (String.IsNullOrEmpty(this.textBoxMinute.Text) == true) ? 0 : Convert.ToInt32(this.textBoxMinute.Text),
                                     0);

            try
            {
                // Written first, so a COMException here skips everything below and leaves
                // IsConfigured false.
                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, this.date);
                
                this.isConfigured = true;

                if (this.jobType == JobType.eJobWeekly)
                {
                    // When no box is checked, only the start date's weekday is stored as true; for
                    // example, a Saturday start stores just the Saturday property. The other six
                    // day properties are not written in this branch.
                    if (this.checkBoxMonday.IsChecked == false &&
                        this.checkBoxTuesday.IsChecked == false &&
                        this.checkBoxWednesday.IsChecked == false &&
                        this.checkBoxThursday.IsChecked == false &&
                        this.checkBoxFriday.IsChecked == false &&
                        this.checkBoxSaturday.IsChecked == false &&
                        this.checkBoxSunday.IsChecked == false)
                    {
                        switch (date.DayOfWeek)
                        {
                            case DayOfWeek.Monday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY, true);
                                break;

                            case DayOfWeek.Tuesday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY, true);
                                break;

                            case DayOfWeek.Wednesday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY, true);
                                break;

                            case DayOfWeek.Thursday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY, true);
                                break;

                            case DayOfWeek.Friday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY, true);
                                break;

                            case DayOfWeek.Saturday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY, true);
                                break;

                            case DayOfWeek.Sunday:
                                this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY, true);
                                break;
                        }
                    }
                    else
                    {
                        // Writes all seven days, so days left unchecked in the dialog are stored
                        // as false. IsChecked is a nullable bool and is passed as such.
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY, this.checkBoxMonday.IsChecked);
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY, this.checkBoxTuesday.IsChecked);
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY, this.checkBoxWednesday.IsChecked);
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY, this.checkBoxThursday.IsChecked);
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY, this.checkBoxFriday.IsChecked);
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY, this.checkBoxSaturday.IsChecked);
                        this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY, this.checkBoxSunday.IsChecked);
                    }
                }

                if (this.jobType == JobType.eJobOnIdle)
                {
                    // ValidateData has already checked that this value is 1 to 999 while the idle
                    // box is enabled.
                    this.data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBIIDLETIME, Convert.ToInt32(this.textBoxIdleMinutes.Text));
                }
            }
            catch (COMException)
            {
            }

            // Close runs whether or not the engine calls succeeded.
            this.Close();
        }

        private void userControlCalendar_DateSelected(object sender, RoutedEventArgs e)
        {
            // Takes the clicked calendar date and ignores the time boxes; the cast expects the
            // event source to be the calendar control. Unlike the SelectedDate setter, it does not
            // call RefreshControls, so the weekday boxes keep their state. OK is enabled for today
            // or later.
            this.date = (e.Source as UserControlCalendar).CurrentDate;
            bool condition = date.Date >= System.DateTime.Now.Date;
            EnableOKButton(condition);
        }

        /// <summary>
        /// Returns false without a message while no job data is set. For the four clock-based job
        /// types it checks hour 0 to 23, minute 0 to 59 and that the start has not already passed;
        /// for idle jobs it checks the idle minutes. At the first problem it shows a localized
        /// message from the engine, focuses the offending box where there is one, and returns
        /// false.
        /// </summary>
        private bool ValidateData()
        {
            if (this.data == null)
                return false;

            string message = "";
            string caption = App.AppTitle;

            if (this.jobType == JobType.eJobOnce || this.jobType == JobType.eJobDaily || this.jobType == JobType.eJobWeekly || this.jobType == JobType.eJobMonthly)
            {
                // hour
                if (String.IsNullOrEmpty(this.textBoxHour.Text) || UtilityFunctions.IsNumber(this.textBoxHour.Text) == false ||
                    (UtilityFunctions.IsNumber(this.textBoxHour.Text) && (Convert.ToInt32(this.textBoxHour.Text) > 23 ||
                                                                          Convert.ToInt32(this.textBoxHour.Text) < 0)))
                {
                    message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALID_DATE_TIME);
                    CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);

                    this.textBoxHour.Focus();

                    return false;
                }

                //minutes
                if (String.IsNullOrEmpty(this.textBoxMinute.Text) || UtilityFunctions.IsNumber(this.textBoxMinute.Text) == false ||
                    (UtilityFunctions.IsNumber(this.textBoxMinute.Text) && (Convert.ToInt32(this.textBoxMinute.Text) > 59 ||
                                                                            Convert.ToInt32(this.textBoxMinute.Text) < 0)))
                {
                    message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALID_DATE_TIME);
                    CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);

                    this.textBoxMinute.Focus();

                    return false;
                }

                // Seconds are set to 59 so the current minute still counts as future. With the
                // clock at 14:30:20, choosing 14:30 gives 14:30:59, which is not earlier than now
                // and passes. Choosing 14:29 gives 14:29:59 and fails.
                DateTime FromDateTime = new DateTime(this.date.Year,
                                     this.date.Month,
                                     this.date.Day,
                                     (String.IsNullOrEmpty(this.textBoxHour.Text) == true) ? 0 : Convert.ToInt32(this.textBoxHour.Text),
                                     (String.IsNullOrEmpty(this.textBoxMinute.Text) == true) ? 0 : Convert.ToInt32(this.textBoxMinute.Text),
                                     59);

                if (FromDateTime < DateTime.Now)
                {
                    // Shows the message without moving focus, since the date or either time box
                    // could be at fault.
                    message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALID_DATE_TIME);
                    CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    
                    return false;
                }
            }

            // idle minutes
            if (jobType == JobType.eJobOnIdle && this.textBoxIdleMinutes.IsEnabled && ((String.IsNullOrEmpty(this.textBoxIdleMinutes.Text) == true) ||
                                        (UtilityFunctions.IsNumber(this.textBoxIdleMinutes.Text) == false) ||
                                        ((UtilityFunctions.IsNumber(this.textBoxIdleMinutes.Text) == true) && 
                                         (Convert.ToInt32(this.textBoxIdleMinutes.Text) > 999 || Convert.ToInt32(this.textBoxIdleMinutes.Text) < 1))))
            {
                // Reached when the idle box is empty, not numeric, or outside 1 to 999; for
                // instance, both 0 and 1000 fail.
                message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALID_IDLE_MINUTES);
                CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);

                this.textBoxIdleMinutes.Focus();

                return false;
            }

            return true;
        }

        private void windowScheduleJob_Loaded(object sender, RoutedEventArgs e)
        {
            // Tooltips are attached once the window has loaded.
            AddToolTips();
        }

        /// <summary>
        /// Public, so code outside this class can gate the OK button too; inside this class it is
        /// driven by date comparisons.
        /// </summary>
        public void EnableOKButton(bool isEnabled)
        {
            this.buttonOK.IsEnabled = isEnabled;
        }

        public void AddToolTips()
        {
            // All seven weekday boxes share one tooltip resource key, as do the hour and minute
            // boxes. Each key is wrapped in a ToolTipData and turned into a tooltip by
            // UtilityFunctions.
            this.checkBoxMonday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.checkBoxTuesday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.checkBoxWednesday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.checkBoxThursday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.checkBoxFriday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.checkBoxSaturday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.checkBoxSunday.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAYS"));
            this.textBoxHour.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_STARTING_TIME"));
            this.textBoxMinute.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_STARTING_TIME"));
            this.textBoxIdleMinutes.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_IDLE_MINUTES"));
            this.userControlCalendar.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_STARTING_DATE"));
            this.buttonOK.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OK_BUTTON"));
            this.buttonCancel.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_BUTTON"));
        }

        private void textBoxHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whenever the hour text changes, recomputes the start from the current date and both
            // time boxes with the same 59-second rule as ValidateData, and disables OK once that
            // moment has passed. Any conversion or DateTime error, such as non-numeric text or
            // hour 24, is swallowed and leaves the button as it was.
            try
            {
                DateTime FromDateTime = new DateTime(date.Year,
                                     date.Month,
                                     date.Day,
                                     (String.IsNullOrEmpty(this.textBoxHour.Text) == true) 
                                     ? 0 
                                     : Convert.ToInt32(this.textBoxHour.Text),
                                     (String.IsNullOrEmpty(this.textBoxMinute.Text) == true) 
                                     ? 0 
                                     : Convert.ToInt32(this.textBoxMinute.Text),
                                     59);

                bool condition = FromDateTime < DateTime.Now;
                EnableOKButton(!condition);
            }
            catch { }
        }

        private void textBoxHour_LostFocus(object sender, RoutedEventArgs e)
        {
            // Pads a single character to two when the box loses focus, so "9" becomes "09"; empty
            // and longer text are left unchanged.
            this.textBoxHour.Text = (this.textBoxHour.Text.Length == 1) ? "0" + this.textBoxHour.Text : this.textBoxHour.Text;
        }

        private void textBoxMinute_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same two-character padding for the minute box, so "5" becomes "05".
            this.textBoxMinute.Text = (this.textBoxMinute.Text.Length == 1) ? "0" + this.textBoxMinute.Text : this.textBoxMinute.Text;
        }
    }
}
