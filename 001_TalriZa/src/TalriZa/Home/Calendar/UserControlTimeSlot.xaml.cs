namespace TalriZa.Home.Calendar
{
    using System.Windows.Controls;

    /// <summary>
    /// One half-hour row of the day calendar: the hour (on full hours) and, in gridJobs, one
    /// column a job that runs in it. Its DataContext is a ListBoxItemInfo.
    /// </summary>
    public partial class UserControlTimeSlot : UserControl
    {
        public UserControlTimeSlot()
        {
            InitializeComponent();
        }
    }
}
