/*
 * Code-behind for a popup window that stays out of the taskbar and binds to a new
 * WindowFinderViewModel.
 */
using System.Windows;
using System.Windows.Controls;

using UIControls;
using TalriZa.ViewModels;

namespace TalriZa.Restore
{
    public partial class WindowFinder : PopupWindow
    {
        /// <summary>
        /// ShowInTaskbar is set before InitializeComponent, and DataContext is replaced with a
        /// fresh view model each time.
        /// </summary>
        public WindowFinder(object dataSource)
        {
            ShowInTaskbar = false;
            InitializeComponent();

            DataContext = new WindowFinderViewModel();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_UnLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
