/*
 * Jobs page whose two menu items act as a view switch. Loading checks the job item and clears the
 * calendar item. Checking the calendar item clears the job item and raises SwitchToCalendarView,
 * which is skipped when no handler is attached.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Windows; using System.Windows.Controls; using System.Windows.Data; using System.Windows.Documents; using System.Windows.Input; using System.Windows.Media; using System.Windows.Media.Imaging; using System.Windows.Navigation;
using TalriZa.Common;

namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for PageJobs.xaml
    /// </summary>
    public partial class PageJobs : Page
    {
        /// <summary>
        /// Uses the Windows Forms MethodInvoker delegate: no arguments and no return value.
        /// </summary>
        public event System.Windows.Forms.MethodInvoker SwitchToCalendarView;

        public PageJobs()
        {
            InitializeComponent();

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            menuItemCalendar.IsChecked = false;
            menuItemJob.IsChecked = true;
            
        }

        private void menuItemCalendar_Checked(object sender, RoutedEventArgs e)
        {
            menuItemJob.IsChecked = false;
            if (SwitchToCalendarView != null)
                SwitchToCalendarView();
        }

    }
}
