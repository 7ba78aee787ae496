using System;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.Wpf;
using TalriZa.Home.ViewModels;

namespace TalriZa.Home
{
    /// <summary>
    /// The main window's home page: the welcome page (one-click backup, start tiles, job overview)
    /// or the list of backup and sync jobs to manage.
    /// </summary>
    public partial class PageMain : Page, IDisposable
    {
        public enum DisplayMode
        {
            Welcome,
            ManageBackupAndSyncjobs
        }

        private DisplayMode mode;
        private PageWelcome pageWelcome;

        public PageMain()
        {
            InitializeComponent();
            this.pageWelcome = new PageWelcome();
            this.frameWelcome.Navigate(this.pageWelcome);
        }

        public PageWelcome PageWelcome
        {
            get { return this.pageWelcome; }
        }

        /// <summary>
        /// Showing the job list reads the jobs again, and the main window reports their progress to
        /// the new list.
        /// </summary>
        public DisplayMode Mode
        {
            get { return this.mode; }
            set
            {
                this.mode = value;
                if (value == DisplayMode.ManageBackupAndSyncjobs)
                {
                    PageManageBackupAndSyncjobsViewModel viewModel = new PageManageBackupAndSyncjobsViewModel();
                    WindowMain mainWindow = EllemexApplication.Current.MainWindow as WindowMain;
                    if (mainWindow != null)
                    {
                        mainWindow.PageManageBackupAndSyncjobsViewModel = viewModel;
                    }

                    this.scrollViewerManageJobs.DataContext = viewModel;
                    this.frameWelcome.Visibility = Visibility.Collapsed;
                    this.scrollViewerManageJobs.Visibility = Visibility.Visible;
                }
                else
                {
                    this.scrollViewerManageJobs.Visibility = Visibility.Collapsed;
                    this.frameWelcome.Visibility = Visibility.Visible;
                }
            }
        }

        public void Dispose()
        {
            IDisposable welcomeViewModel = this.pageWelcome.DataContext as IDisposable;
            if (welcomeViewModel != null)
            {
                welcomeViewModel.Dispose();
            }
        }
    }
}
