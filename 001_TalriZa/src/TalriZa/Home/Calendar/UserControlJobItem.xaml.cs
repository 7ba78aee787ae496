/*
 * Shows one backup job as an item in the calendar day view and runs that job's context-menu
 * actions. The host assigns Data, the instance RefreshDayView callback and the static StartWizard
 * delegate. Menu clicks then either act on the job directly, open the wizard, or delete the job
 * after the user confirms. When an action reports a change, the control calls RefreshDayView.
 * Selection and side-panel updates go to the application's main window, which is cast to
 * WindowMain.
 */
namespace TalriZa.Home.Calendar
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using NBEngineLib;
    using NBBridgeLib;

    /// <summary>
    /// Interaction logic for UserControlJobItem.xaml
    /// </summary>
    public partial class UserControlJobItem : UserControl
    {
        private UIJobData jobData;
        private System.Windows.Forms.MethodInvoker refreshDayView;
        /// <summary>
        /// The delegate is static and shared by every instance, so setting it once covers all
        /// items. It must be set before Copy or Modify is chosen, because it is invoked without a
        /// null check.
        /// </summary>
        private static StartWizardDelegate startWizard;

        public UserControlJobItem()
        {
            InitializeComponent();
            // Setting the DataContext to the control itself lets the XAML bind to its own
            // properties, such as DisplayString. Item_MouseDown relies on this to recover the item
            // from the sender.
            this.DataContext = this;
        }

        public string DisplayString
        {
            get
            {
                if (jobData != null)
                {
                    return jobData.Name;
                }

                return string.Empty;
            }
        }

        public UIJobData Data
        {
            get
            {
                return this.jobData;
            }
            set
            {
                this.jobData = value;
            }
        }

        public System.Windows.Forms.MethodInvoker RefreshDayView
        {
            get
            {
                return this.refreshDayView;
            }
            set
            {
                this.refreshDayView = value;
            }
        }

        public static StartWizardDelegate StartWizard 
        {
            set
            {
                startWizard = value;
            }
        }

        private void OnModify(object sender, RoutedEventArgs e)
        {
                this.textBoxJobDesc.Focus();
        }

        /// <summary>
        /// Assumes the sender's DataContext is this control, as the constructor set it, and records
        /// it as the main window's selected calendar item.
        /// </summary>
        private void Item_MouseDown(object sender, RoutedEventArgs e)
        {
            WindowMain window = (WindowMain)Application.Current.MainWindow;
            UserControl control = sender as UserControl;
            window.CalendarSelectedJobItem = control.DataContext as UserControlJobItem;
        }

        private void contextMenuJobData_Click(object sender, RoutedEventArgs e)
        {
            // The job comes from the context menu's DataContext, and the chosen action comes from
            // the clicked MenuItem's MenuData. If there is no job, the click is ignored.
            UIJobData jobData = (sender as ContextMenu).DataContext as UIJobData;
            if (jobData != null)
            {
                MenuData data = ((e.OriginalSource as System.Windows.Controls.MenuItem).DataContext as MenuData);
                // Only ToggleStatus and Delete can set this flag. Run, Copy, Modify and Export
                // never trigger a day-view refresh.
                bool refreshCalendarDayView = false;

                switch ((UIJobData.MenuOptions)data.Data)
                {
                    case UIJobData.MenuOptions.Run:
                        jobData.Run();
                        break;
                    case UIJobData.MenuOptions.Copy:

                        var copyWizardOptions = new TalriZa.Wizard.WizardOptions() { Mode = Wizard.WizardMode.Copy };

                        // The wizard type follows the backup type. Last60Days gives
                        // ImportFromHistory, SaveSet gives ImportSaveSet, and any other type gives
                        // BackupSetup. Copy and Modify differ only in the wizard Mode.
                        var wizardType = jobData.BackupType == NBBackupType.NBBackupTypeLast60Days ? WizardType.ImportFromHistory :
                                                  (jobData.BackupType == NBBackupType.NBBackupTypeSaveSet ? WizardType.ImportSaveSet : WizardType.BackupSetup);

                        startWizard(wizardType, Wizard.TaskStatus.None, jobData.JobFilePath, copyWizardOptions);
                        break;
                    case UIJobData.MenuOptions.Modify:

                        var modifyWizardOptions = new TalriZa.Wizard.WizardOptions() { Mode = Wizard.WizardMode.Update };

                        var wizType = jobData.BackupType == NBBackupType.NBBackupTypeLast60Days ? WizardType.ImportFromHistory :
                                                  (jobData.BackupType == NBBackupType.NBBackupTypeSaveSet ? WizardType.ImportSaveSet : WizardType.BackupSetup);

                        startWizard(wizType, Wizard.TaskStatus.None, jobData.JobFilePath, modifyWizardOptions);
                        break;
                    case UIJobData.MenuOptions.ToggleStatus:
                        refreshCalendarDayView = jobData.ToggleStatus();
                        break;
                    case UIJobData.MenuOptions.Export:
                        jobData.Export();
                        break;
                    case UIJobData.MenuOptions.Delete:
                        {
                            string caption = (string)this.FindResource("IDS_DELETEJOB_HEADING");
                            string sProgMessage = (string)this.FindResource("IDS_DELETEJOB_DESCRIPTION");
                            string option1 = (string)this.FindResource("IDS_DELETEJOB_YES");
                            string option2 = (string)this.FindResource("IDS_DELETEJOB_NO");
                            // The dialog returns a nullable bool. Only an explicit true continues;
                            // false or null leaves the job untouched.
                            bool? isDeleteJob = Common.UtilityFunctions.ShowTaskDialog(caption, sProgMessage, option1, option2, string.Empty);

                            try
                            {
                                var jobdata = new HistoryListClass();
                                if (isDeleteJob.HasValue == true && isDeleteJob.Value == true && jobdata != null)
                                {
                                    // Uses NBJobAndHistory on the engine. The side panel is
                                    // updated whatever Delete returns, but the day view refreshes
                                    // only if Delete returned true.
                                    refreshCalendarDayView = jobdata.Delete(App.NBEngine, jobData.Data as JobData, NBDeleteType.NBJobAndHistory);
                                    this.UpdateSidePanelJobView(jobData, UIJobData.MenuOptions.Delete);
                                }
                            }
                            catch (System.Runtime.InteropServices.COMException)
                            {
                            }
                        }
                        break;
                }

                if (refreshCalendarDayView == true)
                {
                    // The refresh callback must be assigned whenever an action can return true
                    // here.
                    refreshDayView();
                }
            }
        }

        /// <summary>
        /// Passes the job and the action to the main window, so the side-panel job list can reflect
        /// the change.
        /// </summary>
        private void UpdateSidePanelJobView(UIJobData jobData, UIJobData.MenuOptions menuOptions)
        {
            WindowMain window = Application.Current.MainWindow as WindowMain;
            window.UpdateJobView(jobData, menuOptions);
        }
    }
}
