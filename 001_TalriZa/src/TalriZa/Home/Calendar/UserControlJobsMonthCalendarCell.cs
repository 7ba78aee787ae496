using System.Windows.Controls;
using System.Windows;

namespace TalriZa.Home.Calendar
{
    /// <summary>
    /// One day of the month calendar: its title and the jobs that run that day. Clicks inside it
    /// reach the calendar with the cell as their source; the week link opens the day view.
    /// </summary>
    public partial class UserControlJobsMonthCalendarCell : UserControl
    {
        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register("Date", typeof(System.DateTime), typeof(UserControlJobsMonthCalendarCell));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(UserControlJobsMonthCalendarCell));

        private System.Collections.ObjectModel.ObservableCollection<UIJobData> jobsList = new System.Collections.ObjectModel.ObservableCollection<UIJobData>();
        private System.Collections.ObjectModel.ObservableCollection<UserControlJobItem> jobItems = new System.Collections.ObjectModel.ObservableCollection<UserControlJobItem>();

        public UserControlJobsMonthCalendarCell()
        {
            InitializeComponent();
            this.jobsList.CollectionChanged += JobsList_CollectionChanged;
        }

        /// <summary>
        /// Reloads the jobs and redraws the calendar after a job item changed a job.
        /// </summary>
        public static System.Windows.Forms.MethodInvoker RefreshCalendar { get; set; }

        /// <summary>
        /// The job items of every cell start the wizard through this delegate.
        /// </summary>
        public static StartWizardDelegate StartWizard
        {
            set { UserControlJobItem.StartWizard = value; }
        }

        public System.DateTime Date
        {
            get { return (System.DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<UIJobData> JobsList
        {
            get { return this.jobsList; }
        }

        public System.Collections.ObjectModel.ObservableCollection<UserControlJobItem> JobItems
        {
            get { return this.jobItems; }
        }

        public void SetWeekLinkVisible(bool isVisible)
        {
            ApplyTemplate();
            Button weekLink = this.Template.FindName("buttonWeekLink", this) as Button;
            if (weekLink != null)
            {
                weekLink.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void JobsList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.jobItems.Clear();
            foreach (UIJobData job in this.jobsList)
            {
                UserControlJobItem item = new UserControlJobItem();
                item.Data = job;
                item.RefreshDayView = RefreshCalendar;
                this.jobItems.Add(item);
            }
        }
    }
}
