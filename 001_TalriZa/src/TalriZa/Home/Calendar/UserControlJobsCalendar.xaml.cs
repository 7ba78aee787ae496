namespace TalriZa.Home.Calendar
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The job list's calendar: the month or the day view of the same jobs. The view buttons of
    /// the job list show which one is current.
    /// </summary>
    public partial class UserControlJobsCalendar : UserControl
    {
        public static readonly RoutedEvent DateSelectedEvent = EventManager.RegisterRoutedEvent("DateSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlJobsCalendar));

        private ObservableCollection<UIJobData> jobsList = new ObservableCollection<UIJobData>();
        private CalendarMode displayMode = CalendarMode.Month;
        private Button buttonJobsList;
        private Button buttonMonth;
        private Button buttonDay;

        public UserControlJobsCalendar()
        {
            InitializeComponent();
            this.userControlJobsMonthCalendar.JobsList = this.jobsList;
            this.userControlJobsDayCalendar.JobsList = this.jobsList;
            this.userControlJobsMonthCalendar.SelectedDateChanged = new System.Windows.Forms.MethodInvoker(this.MonthCalendar_SelectedDateChanged);
            this.userControlJobsMonthCalendar.ChangeViewButtonClicked = new System.Windows.Forms.MethodInvoker(this.MonthCalendar_ChangeViewButtonClicked);
        }

        public event RoutedEventHandler DateSelected
        {
            add { AddHandler(DateSelectedEvent, value); }
            remove { RemoveHandler(DateSelectedEvent, value); }
        }

        public ObservableCollection<UIJobData> JobsList
        {
            get { return this.jobsList; }
        }

        public UserControlJobsDayCalendar UserControlJobsDayCalendar
        {
            get { return this.userControlJobsDayCalendar; }
        }

        public System.Windows.Forms.MethodInvoker RefreshJobsList
        {
            set
            {
                this.userControlJobsMonthCalendar.RefreshJobsList = value;
                this.userControlJobsDayCalendar.RefreshJobsList = value;
            }
        }

        public StartWizardDelegate StartWizard
        {
            set
            {
                this.userControlJobsMonthCalendar.StartWizard = value;
                this.userControlJobsDayCalendar.StartWizard = value;
            }
        }

        public DateTime CurrentDate
        {
            get { return this.displayMode == CalendarMode.Month ? this.userControlJobsMonthCalendar.CurrentDate : this.userControlJobsDayCalendar.CurrentDate; }
            set
            {
                this.userControlJobsMonthCalendar.CurrentDate = value;
                this.userControlJobsDayCalendar.CurrentDate = value;
            }
        }

        public CalendarMode DisplayMode
        {
            get { return this.displayMode; }
            set
            {
                this.displayMode = value;
                this.userControlJobsMonthCalendar.Visibility = value == CalendarMode.Month ? Visibility.Visible : Visibility.Collapsed;
                this.userControlJobsDayCalendar.Visibility = value == CalendarMode.Day ? Visibility.Visible : Visibility.Collapsed;
                SetButtonStyles();
            }
        }

        /// <summary>
        /// The job list's view buttons; the one of the view shown gets the selected style.
        /// </summary>
        public void SetButtonArray(Button buttonJobsList, Button buttonMonth, Button buttonDay)
        {
            this.buttonJobsList = buttonJobsList;
            this.buttonMonth = buttonMonth;
            this.buttonDay = buttonDay;
            SetButtonStyles();
        }

        /// <summary>
        /// Draws the view shown for the current date.
        /// </summary>
        public void NavigateCalendar()
        {
            if (this.displayMode == CalendarMode.Month)
            {
                this.userControlJobsMonthCalendar.DisplayMonth(this.userControlJobsMonthCalendar.CurrentDate);
            }
            else
            {
                this.userControlJobsDayCalendar.DisplayDay(this.userControlJobsDayCalendar.CurrentDate);
            }
        }

        private void SetButtonStyles()
        {
            if (this.buttonJobsList == null || this.buttonMonth == null || this.buttonDay == null)
            {
                return;
            }

            Style normal = this.TryFindResource("CalendarButton") as Style;
            Style selected = this.TryFindResource("SelectedCalendarButton") as Style;
            this.buttonJobsList.Style = normal;
            this.buttonMonth.Style = this.displayMode == CalendarMode.Month ? selected : normal;
            this.buttonDay.Style = this.displayMode == CalendarMode.Day ? selected : normal;
        }

        private void MonthCalendar_SelectedDateChanged()
        {
            this.userControlJobsDayCalendar.CurrentDate = this.userControlJobsMonthCalendar.CurrentDate;
            RaiseEvent(new RoutedEventArgs(DateSelectedEvent, this));
        }

        /// <summary>
        /// The week link of a day opens that day.
        /// </summary>
        private void MonthCalendar_ChangeViewButtonClicked()
        {
            this.userControlJobsDayCalendar.CurrentDate = this.userControlJobsMonthCalendar.CurrentDate;
            DisplayMode = CalendarMode.Day;
            NavigateCalendar();
        }
    }
}
