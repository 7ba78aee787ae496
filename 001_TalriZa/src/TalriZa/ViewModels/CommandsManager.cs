using System;
using System.Collections.Generic;
using System.Linq;
using TalriZa.AdditionalTasks;
using TalriZa.Commands;
using TalriZa.Messaging;
using NBEngineLib;

using System.Windows;
using Ellemex.Framework.Wpf;
using TalriZa.Models;
using TalriZa.Wizard;
using TalriZa.Common;
using TalriZa.Home;
using System.IO;
using TalriZa.NotifyingAndUpdating;
using TalriZa.Common.Controls;
using System.Windows.Input;
using TalriZa.Home.ViewModels;
using System.Windows.Controls;

using System.Runtime.InteropServices;

using System.IO.Compression;

namespace TalriZa.ViewModels
{        
    /// <summary>
    /// Routes the home page tiles and the Manage and Restore row actions to wizards, navigation,
    /// the licence upgrade dialog and job deletion. It registers itself with the shared mediator so
    /// that OnCheckBoxClick can receive check box messages.
    /// </summary>
    public partial class CommandsManager : ViewModelBase
    {
        Mediator mediatorMessaging;

        #region << Instance Fields >>
        #region Home Page

        private ICommand _selectBackupCommand;
        private ICommand _autoBackupCommand;
        private ICommand _backupFilesCommand;
        private ICommand _backupCategoriesCommand;
        private ICommand _driveBackupCommand;
        private ICommand _cloningCommand;
        private ICommand _selectSyncCommand;
        private ICommand _createSyncCommand;
        private ICommand _syncMyDesktopCommand;
        private ICommand _syncMediaLibraryCommand;

        private ICommand _selectManageAndRestoreCommand;
        private ICommand _manageJobsCommand;
        private ICommand _restoreBackupsCommand;
        private ICommand _showAllJobsCommand;

        private ICommand _upgradeCommand;

        private ICommand _deleteJobCommand;
        private ICommand _toggleStatusCommand;
        private ICommand _deleteSelectedBackupsCommand;
        private ICommand _runNowCommand;
        private ICommand _editCommand;
        private ICommand _copyCommand;
        private ICommand cancelCommand;
        private ICommand _restoreCommand;
        #endregion
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandsManager"/> class.
        /// </summary>
        public CommandsManager() : base()
        {
            mediatorMessaging = App.mediator;
            // Registration lets the mediator call the [MediatorMessageSink] methods on this
            // instance. This includes the private OnCheckBoxClick.
            this.mediatorMessaging.Register(this);
        }

        #region ICommand properties
        /// <summary>
        /// Gets a command for Auto Selecting task of the program.
        /// </summary>
        public ICommand AutoBackupCommand
        {
            get
            {
                if (this._autoBackupCommand == null)
                {
                    // Every command is created lazily on first get and then cached, so the binding
                    // always sees the same ICommand instance. Each one shares the CanExcute
                    // predicate defined in the base class.
                    this._autoBackupCommand = new DelegateCommand<object>(this.OnAutoBackup, this.CanExcute);
                }

                return this._autoBackupCommand;
            }
        }

        /// <summary>
        /// Gets a command for BackUpFiles task of the program.
        /// </summary>
        public ICommand BackupFilesCommand
        {
            get
            {
                if (this._backupFilesCommand == null)
                {
                    this._backupFilesCommand = new DelegateCommand<object>(this.OnBackupFiles, this.CanExcute);
                }

                return this._backupFilesCommand;
            }
        }

        /// <summary>
        /// Gets a command for back Up Catergories task of the program.
        /// </summary>
        public ICommand BackupCategoriesCommand
        {
            get
            {
                if (this._backupCategoriesCommand == null)
                {
                    this._backupCategoriesCommand = new DelegateCommand<object>(this.OnBackupCategories, this.CanExcute);
                }

                return this._backupCategoriesCommand;
            }
        }

        /// <summary>
        /// Gets a command for drive backup task of the program.
        /// </summary>
        public ICommand DriveBackupCommand
        {
            get
            {
                if (this._driveBackupCommand == null)
                {
                    this._driveBackupCommand = new DelegateCommand<object>(this.OnDriveBackup, this.CanExcute);
                }

                return this._driveBackupCommand;
            }
        }

        /// <summary>
        /// Gets a command for cloning task of the program.
        /// </summary>
        public ICommand CloningCommand
        {
            get
            {
                if (this._cloningCommand == null)
                {
                    this._cloningCommand = new DelegateCommand<object>(this.OnCloning, this.CanExcute);
                }

                return this._cloningCommand;
            }
        }

        /// <summary>
        /// Gets a command for create sync task of the program.
        /// </summary>
        public ICommand CreateSyncCommand
        {
            get
            {
                if (this._createSyncCommand == null)
                {
                    this._createSyncCommand = new DelegateCommand<object>(this.OnCreateSync, this.CanExcute);
                }

                return this._createSyncCommand;
            }
        }

        /// <summary>
        /// Gets a command for sync my desktop task of the program.
        /// </summary>
        public ICommand SyncMyDesktopCommand
        {
            get
            {
                if (this._syncMyDesktopCommand == null)
                {
                    this._syncMyDesktopCommand = new DelegateCommand<object>(this.OnSyncMyDesktop, this.CanExcute);
                }

                return this._syncMyDesktopCommand;
            }
        }

        /// <summary>
        /// Gets a command for sync media library task of the program.
        /// </summary>
        public ICommand SyncMediaLibraryCommand
        {
            get
            {
                if (this._syncMediaLibraryCommand == null)
                {
                    this._syncMediaLibraryCommand = new DelegateCommand<object>(this.OnSyncMediaLibrary, this.CanExcute);
                }

                return this._syncMediaLibraryCommand;
            }
        }

        /// <summary>
        /// Gets a command for entering a task group of the program.
        /// </summary>
        public ICommand EnterGroupCommand
        {
            get
            {
                if (this._selectManageAndRestoreCommand == null)
                {
                    this._selectManageAndRestoreCommand = new DelegateCommand<object>(this.OnEnterGroup, this.CanExcute);
                }
                return this._selectManageAndRestoreCommand;
            }
        }

        /// <summary>
        /// Gets a command for manage jobs task of the program.
        /// </summary>
        public ICommand ManageJobsCommand
        {
            get
            {
                if (this._manageJobsCommand == null)
                {
                    this._manageJobsCommand = new DelegateCommand<object>(this.OnManageJobs, this.CanExcute);
                }

                return this._manageJobsCommand;
            }
        }

        /// <summary>
        /// Gets a command for restore backups task of the program.
        /// </summary>
        public ICommand RestoreBackupsCommand
        {
            get
            {
                if (this._restoreBackupsCommand == null)
                {
                    this._restoreBackupsCommand = new DelegateCommand<object>(this.OnRestoreBackups, this.CanExcute);
                }

                return this._restoreBackupsCommand;
            }
        }

        /// <summary>
        /// Gets a command for Show All Jobs of the program.
        /// </summary>
        public ICommand ShowAllJobsCommand
        {
            get
            {
                if (this._showAllJobsCommand == null)
                {
                    // This is the only command built with the parameterless DelegateCommand,
                    // because OnShowAllJobs takes no argument.
                    this._showAllJobsCommand = new DelegateCommand(this.OnShowAllJobs, this.CanExcute);
                }
                return this._showAllJobsCommand;
            }
        }

        /// <summary>
        /// Gets a command for upgrading the host application
        /// </summary>
        public ICommand UpgradeCommand
        {
            get
            {
                if (this._upgradeCommand == null)
                {
                    this._upgradeCommand = new DelegateCommand<object>(this.OnUpgrade, this.CanExcute);
                }
                return this._upgradeCommand;
            }
        }
        #endregion

        #region Private methods
        #region Home Page
        /// <summary>
        /// If user clickes on a task group this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnEnterGroup(object parameter)
        {
            // Anything that is not an ITaskGroup, including null, is ignored rather than navigated
            // to.
            ITaskGroup taskGroup = parameter as ITaskGroup;
            if (taskGroup == null)
            {
                return;
            }

            // The main window is cast with as, so when it is not a WindowMain the click does
            // nothing.
            var mainWindow = ((EllemexApplication)Application.Current).MainWindow as WindowMain;
            if (mainWindow != null)
            {
                mainWindow.NaviageToTaskSelection(taskGroup);
            }
        }

        /// <summary>
        /// If user clickes on "Backup File(s) or Folder(s)" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnBackupFiles(object parameter)
        {
            // IsFeatureAllowed with the RESTRICTION usage type returning true sends the user to
            // the upgrade dialog, not the wizard. The same inverted branch appears in every
            // licensed task below.
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
            }
            else
            {
                StartWizard(WizardType.Backup_File, TaskStatus.None, String.Empty, new WizardOptions(null));
            }
        }


        /// <summary>
        /// If user clickes on "Backup Categoriess(s) task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnBackupCategories(object parameter)
        {
            // Category backup is checked against the FileBackup limitation, the same as file
            // backup.
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
            }
            else
            {
                StartWizard(WizardType.Backup_Categories, TaskStatus.None, String.Empty, new WizardOptions(null));
            }
        }

        /// <summary>
        /// If user clickes on "Auto Select Files...(s) task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnAutoBackup(object parameter)
        {
            // Auto backup is gated by the online-backup limitation rather than a module
            // limitation.
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
            }
            else
            {
                StartWizard(WizardType.AutoBackup, TaskStatus.None, String.Empty, new WizardOptions(null));
            }
        }

        /// <summary>
        /// If user clickes on "Backup Drive(s)" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnDriveBackup(object parameter)
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
            }
            else
            {
                StartWizard(WizardType.Backup_Drive, TaskStatus.None, String.Empty, new WizardOptions(null));
            }
        }

        /// <summary>
        /// If user clickes on "Cloning(s)" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnCloning(object parameter)
        {
            // Cloning shares the DriveBackup limitation, so a restricted licence offers the
            // upgrade before the message box is ever reached.
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
            }
            else
            {
                CustomMessageBox.Show("Cloning", "not implemented yet", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// If user clickes on "Create a new sync" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnCreateSync(object parameter)
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
            }
            else
            {
                StartWizard(WizardType.Sync_CreateNew, TaskStatus.None, String.Empty, new WizardOptions(null));
            }
        }

        /// <summary>
        /// If user clickes on "Sync My desktop" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnSyncMyDesktop(object parameter)
        {
            CustomMessageBox.Show("Sync My desktop", "not implemented yet", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// If user clickes on "Sync Media library" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnSyncMediaLibrary(object parameter)
        {
            CustomMessageBox.Show("Sync Media library", "not implemented yet", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// If user clickes on "Manage Jobs" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnManageJobs(object parameter)
        {
            OnShowAllJobs();
        }
        /// <summary>
        /// If user clickes on "Restore Backups" task this method will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnRestoreBackups(object parameter)
        {
            // Restore has no licence check and opens the restore wizard with no job file name.
            StartWizard(WizardType.Restore_FileAndDrive, TaskStatus.None, String.Empty, new WizardOptions(null));

        }

        /// <summary>
        /// If user clickes on "Show All Jobs" task this method will be invoked
        /// </summary>
        private void OnShowAllJobs()
        {
            WindowMain mainWindow = Application.Current.MainWindow as WindowMain;
            // The main window is not null-checked here, unlike StartWizard.
            mainWindow.NavigateToJob();
        }
        /// <summary>
        /// If user clickes on "Upgrade" this method will be invoked, this will evoke the Upgrade Dialog
        /// </summary>
        /// <param name="parameter"></param>
        private void OnUpgrade(object parameter)
        {
            // A hard cast, so App.NBEngine must implement IUpgrade or this throws
            // InvalidCastException.
            IUpgrade upgrade = (IUpgrade)App.NBEngine;
            upgrade.ShowUpgrade();
        }


        /// <summary>
        /// Starting wizard from here
        /// </summary>
        private void StartWizard(WizardType type, TaskStatus status, string fileName,WizardOptions wizardOptions)
        {
            // Every wizard on the home page goes through here. Nothing happens when the main
            // window is not a WindowMain.
            WindowMain mainWindow = ((EllemexApplication)Application.Current).MainWindow as WindowMain;

            if (mainWindow != null)
            {
                mainWindow.StartWizard(type, status, fileName, wizardOptions);
            }
        }

        #endregion
       
        #region Mange And Restore Page

        #region Delete Job
        /// <summary>
        /// Gets a command for manage and restore task of the program.
        /// </summary>
        public ICommand DeleteJobCommand
        {
            get
            {
                if (this._deleteJobCommand == null)
                {
                    this._deleteJobCommand = new DelegateCommand<object>(this.OnDeleteJobCommand, this.CanExcute);
                }
                return this._deleteJobCommand;
            }
        }

        /// <summary>
        /// If user clicks on "Task" -> "Delete" or clicks on the Trash bin in "Manage" column in the Manage and Resotre
        /// page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnDeleteJobCommand(object parameter)
        {
            // The parameter must be a Button whose DataContext is a list row. A missing row throws
            // NullReferenceException before any dialog opens.
            Button button = parameter as Button;

            ManageJobsListItemViewModel manageJobsListItemViewModel = button.DataContext as ManageJobsListItemViewModel;

            UIJobData jobData = manageJobsListItemViewModel.UIJobData;

            int nNumberofTasks = 0;
            List<UIJobData> listofDataInGroup = null;

            //If task group is deleted then ask for deletion of files
            if ((jobData != null) && (!jobData.IsBackupList))
            {
                String guid = jobData.JobGuid;
                listofDataInGroup = DataManager.DataManagerInstance.BackUpList.Where(backupData => backupData.IsBackupList && backupData.JobGuid == guid).ToList();

                nNumberofTasks = listofDataInGroup.Count;
            }
            bool? dialogResult;
            dialogResult = null;
            bool deleteFilesWithJob = true;

            // The first two flags tell the dialog whether to offer the option about the job's
            // stored files. It is offered only when at least one backup list belongs to the job.
            if (nNumberofTasks > 0)
            {
                dialogResult = UtilityFunctions.ShowDeleteJobTaskDialog(Application.Current.MainWindow, true, true,out deleteFilesWithJob);
            }
            else
            {
                dialogResult = UtilityFunctions.ShowDeleteJobTaskDialog(Application.Current.MainWindow, false,false,out deleteFilesWithJob);

            }



            try
            {
                IHistoryList historyList = DataManager.DataManagerInstance.HistoryList;


                // A cancelled or closed dialog gives null or false, and nothing is deleted.
                if ((dialogResult.HasValue) && (dialogResult.Value) && (historyList != null))
                {

                    // The job itself is removed for all days. The notification, side panel and
                    // list row are updated only when the engine reports success.
                    if (historyList.Delete(App.NBEngine,
                        jobData.Data as JobData, NBDeleteType.eNBDeleteAllDays))
                    {
                        // Sync jobs and backup jobs raise different notification actions.
                        if (jobData.BackupType == NBBackupType.eFileSync)
                        {
                            NotifyUpdating notifyUpdating =
                                new NotifyUpdating(jobData, ActionStatus.eDeleteAsyncJob);
                        }
                        else
                        {
                            NotifyUpdating notifyUpdating =
                                new NotifyUpdating(jobData, ActionStatus.eDeleteABackupJob);
                        }
                        UpdateSidePanelJobView(jobData, TalriZa.Home.UIJobData.MenuOptions.Delete);
                        WindowMain parentWindow = Application.Current.MainWindow as WindowMain;

                        //Remove from the internal list
                        if (manageJobsListItemViewModel != null)
                            parentWindow.PageManageBackupAndSyncjobsViewModel.ManageJobsListCollection.Remove(manageJobsListItemViewModel);
                    }
                }

                //If Task group is deleted and delete files is also selected then proceed to delete all the 
                //sub tasks
                if ((nNumberofTasks > 0) && (!deleteFilesWithJob) && (dialogResult.HasValue) && (dialogResult.Value) &&
                    (historyList != null))
                {
                    foreach (UIJobData uijobElement in listofDataInGroup)
                    {
                        // Each backup list is deleted by contents. A failed delete skips only its
                        // notification and the loop continues.
                        if (historyList.Delete(App.NBEngine,
                        uijobElement.Data as JobData, NBDeleteType.eNBDeleteContents))
                        {
                            NotifyUpdating notifyUpdating =
                                        new NotifyUpdating(uijobElement, ActionStatus.eDeleteABackupList);
                        }

                    }
                }

                historyList = null;
            }
            catch (COMException)
            {

            }
        }

        /// <summary>
        /// Update the sidepanel
        /// </summary>
        /// <param name="jobData"></param>
        /// <param name="menuOptions"></param>
        private void UpdateSidePanelJobView(UIJobData jobData, TalriZa.Home.UIJobData.MenuOptions menuOptions)
        {
            WindowMain mainWindow = ((EllemexApplication)Application.Current).MainWindow as WindowMain;
            mainWindow.UpdateJobView(jobData, menuOptions);

        }

        private bool CanDeleteJob()
        {
            return true;
        }
        #endregion

        #region ToggleStatus
        /// <summary>
        /// Gets a command for manage and restore task of the program.
        /// </summary>
        public ICommand ToggleStatusCommand
        {
            get
            {
                if (this._toggleStatusCommand == null)
                {
                    this._toggleStatusCommand = new DelegateCommand<object>(this.OnToggleStatusCommand, this.CanExcute);
                }
                return this._toggleStatusCommand;
            }
        }

        /// <summary>
        /// If user clicks on "Task" -> "Toggle Status" or clicks on the Paused/Running Icon in "Status" column in the Manage and Restor 
        /// page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnToggleStatusCommand(object parameter)
        {
            Button button = parameter as Button;
            ManageJobsListItemViewModel manageJobsListItemViewModel = button.DataContext as ManageJobsListItemViewModel;
            UIJobData jobData = manageJobsListItemViewModel.UIJobData;

            // Pausing or resuming is left entirely to UIJobData. No UI state is changed here.
            jobData.ToggleStatus();


        }

        private bool CanToggleStatus()
        {
            return true;
        }
        #endregion


        #region DeleteSelectedBackup
        /// <summary>
        /// Gets a command for manage and restore task of the program.
        /// </summary>
        public ICommand DeleteSelectedBackupsCommand
        {
            get
            {
                if (this._deleteSelectedBackupsCommand == null)
                {
                    this._deleteSelectedBackupsCommand = new DelegateCommand<object>(this.OnDeleteSelectedBackupsCommand, this.CanExcute);
                }
                return this._deleteSelectedBackupsCommand;
            }
        }

        /// <summary>
        /// If user deletes the checked backups of a job in the Manage and Restore
        /// page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnDeleteSelectedBackupsCommand(object parameter)
        {
            Button button = parameter as Button;
            ManageJobsListItemViewModel manageJobsListItemViewModel = button.DataContext as ManageJobsListItemViewModel;

            try
            {
                IHistoryList historyList = DataManager.DataManagerInstance.HistoryList;
                // This enumerates CheckedBackupDataList while removing from BackUpDataList, a
                // separate collection, so the loop stays valid.
                foreach (UIJobData element in manageJobsListItemViewModel.CheckedBackupDataList)
                {
                    if (historyList.Delete(App.NBEngine,
                    element.Data as JobData, NBDeleteType.eNBDeleteContents))
                    {
                        NotifyUpdating notifyUpdating =
                                    new NotifyUpdating(element, ActionStatus.eDeleteABackupList);

                    }

                    // The row is removed from the list even when the engine delete returned false.
                    manageJobsListItemViewModel.BackUpDataList.Remove(element);

                }

            }
            catch (Exception)
            {
                throw;
            }
            // This is reached only when no exception escaped, so a failure leaves the checked
            // selection intact.
            manageJobsListItemViewModel.CheckedBackupDataList.Clear();

        }
        private bool CanDeleteSelectedBackups()
        {
            return true;
        }
        #endregion

        #region Run Now
        /// <summary>
        /// Gets a command for manage and restore task of the program
        /// </summary>
        public ICommand RunNowCommand
        {
            get
            {
                if (this._runNowCommand == null)
                {
                    this._runNowCommand = new DelegateCommand<object>(this.OnRunNowCommand, this.CanExcute);
                }
                return this._runNowCommand;
            }
        }

        /// <summary>
        /// If user clicks on "Task" -> "Run Now" or clicks on the Run button in
        /// the Manage and Restore page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnRunNowCommand(object parameter)
        {
            // Starts false, so any caught exception, or Run returning false, shows the task
            // scheduler message in finally.
            bool bOperationSucceeded = false;
            try
            {
                Button button = parameter as Button;
                ManageJobsListItemViewModel manageJobsListItemViewModel =
                    button.DataContext as ManageJobsListItemViewModel;
                UIJobData jobData = manageJobsListItemViewModel.UIJobData;
                bOperationSucceeded = jobData.Run();

                // The progress panel is shown only after Run returns without throwing. It is shown
                // even if Run returned false.
                manageJobsListItemViewModel.IsProgressBarPanelVisible = Visibility.Visible;

            }
            catch (COMException)
            {

            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The finally block also runs for an exception that is rethrown, so the message
                // box appears before that exception propagates.
                if (!bOperationSucceeded)
                {
                    // the task scheduler service may be stop
                    // prompt user to run task scheduler service
                    string  strErrorMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                    MessageBox.Show(strErrorMessage, Ellemex.Framework.Wpf.EllemexApplication.Current.Name);
                }
            }
        }
        private bool CanRunNow()
        {
            return true;
        }
        #endregion

        #region Edit
        /// <summary>
        /// Gets a command for manage and restore task of the program
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (this._editCommand == null)
                {
                    this._editCommand = new DelegateCommand<object>(this.OnEditCommand, this.CanExcute);
                }
                return this._editCommand;
            }
        }

        /// <summary>
        /// If user clicks on "Task" -> "Edit..." or clicks on the Edit Link in
        /// the Manage and Restore page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnEditCommand(object parameter)
        {
            Button button = parameter as Button;
            ManageJobsListItemViewModel manageJobsListItemViewModel =
                button.DataContext as ManageJobsListItemViewModel;

            UIJobData jobData = manageJobsListItemViewModel.UIJobData;

            {
                WizardOptions wizardOptions = new WizardOptions(null);
                wizardOptions.Mode = WizardMode.Update;

                // The wizard type comes from the job kind: drive backup first, then sync,
                // otherwise file backup. Copy uses the same mapping.
                WizardType nWizardType = WizardType.Backup_File;
                if (jobData.IsDriveBackupJob)
                {
                    nWizardType = WizardType.Backup_Drive;
                }
                else if (jobData.IsSyncJob)
                {
                    nWizardType = WizardType.Sync_CreateNew;
                }

                WindowMain mainWindow = Application.Current.MainWindow as WindowMain;
                // The job file path is passed so the wizard opens the existing job in Update mode.
                mainWindow.StartWizard(nWizardType, TaskStatus.None, jobData.JobFilePath, wizardOptions);
            }
        }
        private bool CanEdit()
        {
            return true;
        }
        #endregion

        #region Copy
        /// <summary>
        /// Gets a command for manage and restore task of the program
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (this._copyCommand == null)
                {
                    this._copyCommand = new DelegateCommand<object>(this.OnCopyCommand, this.CanExcute);
                }
                return this._copyCommand;
            }
        }

        /// <summary>
        /// If user clicks on "Task" -> "Copy..." or clicks on the Copy Link in
        /// the Manage and Restore page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnCopyCommand(object parameter)
        {
            Button button = parameter as Button;
            ManageJobsListItemViewModel manageJobsListItemViewModel =
                button.DataContext as ManageJobsListItemViewModel;

            UIJobData jobData = manageJobsListItemViewModel.UIJobData;

            // Get the new name for copied job item
            EnterNewName enterNewName = new EnterNewName();

            enterNewName.Message = UtilityFunctions.LoadString("IDS_ENTER_COPY_NAME");

            WindowMain mainWindow = Application.Current.MainWindow as WindowMain;

            enterNewName.Owner = mainWindow;
            bool? bResult = enterNewName.ShowDialog();

            // Cancel, null or an empty name abandons the copy.
            if (bResult.HasValue && bResult.Value && !String.IsNullOrEmpty(enterNewName.EnteredName))
            {
                // A duplicate name resets the flag for the next use and aborts without starting
                // the wizard.
                if (enterNewName.IsReduplicatedName)
                {
                    enterNewName.IsReduplicatedName = false;
                    return;
                }
            

                // The new name is handed to the wizard host before StartWizard. When the host is
                // null the name is dropped and the wizard still starts.
                if (mainWindow.WizardHost != null)
                {
                    mainWindow.WizardHost.CopyJobName = enterNewName.EnteredName;
                }

                WizardOptions wizardOptions = new WizardOptions(null);
                // Copy mode with the source job's file path lets the wizard build a new job from
                // the existing one.
                wizardOptions.Mode = WizardMode.Copy;

                WizardType nWizardType = WizardType.Backup_File;
                if (jobData.IsDriveBackupJob)
                {
                    nWizardType = WizardType.Backup_Drive;
                }
                else if (jobData.IsSyncJob)
                {
                    nWizardType = WizardType.Sync_CreateNew;
                }

                mainWindow.StartWizard(nWizardType, TaskStatus.None, jobData.JobFilePath, wizardOptions);
            }
        }
        private bool CanCopy()
        {
            return true;
        }
        #endregion

        #region Cancel
        public ICommand CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = new DelegateCommand<object>(CancelJob, this.CanExcute);
                }
                return this.cancelCommand;
            }
        }
        /// <summary>
        /// Public, and unlike the other handlers it expects an ImageButton. Any other parameter, or
        /// a missing row or job, is ignored.
        /// </summary>
        public void CancelJob(Object obj)
        {
            ImageButton imageButton = obj as ImageButton;

            if (imageButton == null)
                return;

            ManageJobsListItemViewModel manageJobsListItemViewModel =
                imageButton.DataContext as ManageJobsListItemViewModel;

            if ((manageJobsListItemViewModel != null) && (manageJobsListItemViewModel.UIJobData != null))
            {
                //Stop the running job
                UtilityFunctions.StopRunningJob(manageJobsListItemViewModel.UIJobData.Name, manageJobsListItemViewModel.UIJobData.BackupType, false);
            }
        }
        #endregion
        
        #region Restore
        /// <summary>
        /// Gets a command for manage and restore task of the program
        /// </summary>
        public ICommand RestoreCommand
        {
            get
            {
                if (this._restoreCommand == null)
                {
                    this._restoreCommand = new DelegateCommand<object>(this.OnRestoreCommand, this.CanExcute);
                }
                return this._restoreCommand;
            }
        }

        /// <summary>
        /// If user clicks on "Task" -> "Restore" or clicks on the Editrestore Link in
        /// the Manage and Restore page, this meothd will be invoked
        /// </summary>
        /// <param name="parameter"></param>
        private void OnRestoreCommand(object parameter)
        {
            Button button = parameter as Button;
            ManageJobsListItemViewModel manageJobsListItemViewModel =
                button.DataContext as ManageJobsListItemViewModel;

            UIJobData jobData = manageJobsListItemViewModel.UIJobData;
            IJobData dataBackup = jobData.Data;

            //Get the Job Guid
            String jobGuid = (String)dataBackup.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);

                StartWizard(WizardType.Restore_FileAndDrive, TaskStatus.None, jobGuid, new WizardOptions(null));
        }
        private bool CanRestore()
        {
            return true;
        }
        #endregion
        #endregion
        #endregion

        #region OnCheckBoxclick Event
        /// <summary>
        /// Called when user clicks on the check box in a list of files in manage and resotre page
        /// </summary>
        /// <param name="parameter"></param>
        [MediatorMessageSink("OnCheckBoxClick", ParameterType = typeof(object))]
        private void OnCheckBoxClick(object parameter)
        {
            CheckBox checkBox = parameter as CheckBox;
            // A null or non-CheckBox parameter throws here. Only a null DataContext is tolerated.
            UIJobData uiJobData = checkBox.DataContext as UIJobData;

            if (uiJobData == null)
                return;

            WindowMain mainWindow = ((EllemexApplication)Application.Current).MainWindow as WindowMain;

            //Get the corresponding item in ManageJobsListItemViewModel
            ManageJobsListItemViewModel item = mainWindow.PageManageBackupAndSyncjobsViewModel.ManageJobsListCollection.
                First(s => s.BackUpDataList.Contains(uiJobData));


            //Only add the checkbox event for particular element
            if (checkBox.IsChecked == true)
            {
                // Add does not check for duplicates. The same item could be added twice if a
                // checked event repeats.
                item.CheckedBackupDataList.Add(uiJobData);
            }
            else
            {
                item.CheckedBackupDataList.Remove(uiJobData);
            }

        }
        #endregion
    }
}
