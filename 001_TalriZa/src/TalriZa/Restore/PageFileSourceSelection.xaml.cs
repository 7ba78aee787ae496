/*
 * Drives the restore wizard's source page, where the user picks files either in an explorer tree
 * fed by the backup list or in a search view with a basket. A context-menu button switches between
 * the two views. ValidateData captures the explorer selection that SaveData later writes into the
 * wizard's job data, so the two run in that order. To list files from a drive backup, the page
 * saves a "CreateBackupFiles" job, schedules and runs it, and then follows job status messages
 * from the instance manager. Those messages show or hide a modal wait window and open the
 * resulting backup. WizardHost must be set before LoadData, ValidateData, SaveData or any
 * scheduler use, since all read through it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using NBEngineLib;
using NBBridgeLib;

using TalriZa.Common;
using System.ComponentModel;
using TalriZa.Wizard;
using TalriZa.FilesExplorer;
using TalriZa.Restore.Models;
using System.Runtime.InteropServices;
using System.Windows.Automation.Peers;
using System.Windows.Media.Animation;
using System.Windows.Interop;

namespace TalriZa.Restore
{
    #region Class PageFileView

    /// <summary>
    /// Interaction logic for PageFileSourceSelection.xaml
    /// </summary>
    public partial class PageFileSourceSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        #region Member

        #region Enumaration

        #region FilesView

        /// <summary>
        /// ExplorerView is the first member, so an unset eRestoreFileView means the explorer view.
        /// </summary>
        public enum FilesView
        {
            ExplorerView,
            SearchView
        }

        #endregion

        #endregion

        private Button buttonFilesView;

        Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// Filled by ValidateData from the explorer tree and read by SaveData; it is not refreshed
        /// anywhere else.
        /// </summary>
        private Collection<string> selectedRestorePaths = new Collection<string>();
        private WizardButtonInfo nextButton = new WizardButtonInfo { IsEnabled = true, Text = UtilityFunctions.LoadString("IDS_NEXT_OPTN") };

        #endregion

        private WindowWait waitWindow;
        /// <summary>
        /// Set through the backup selection control's SetOnlineSyncProcess event and cleared when
        /// the online job succeeds. It decides which task StopRunningTask stops and which success
        /// branch OnUpdateJobStatus takes.
        /// </summary>
        private bool isOnlineSyncProcessRunning = false;

        /// <summary>
        /// Set when the user cancels the wait window, so a success reported afterwards for the
        /// online job does not open the downloaded backup.
        /// </summary>
        private bool isProcessAborted = false;
        private bool setFocus;
        private IWizardHost wizardHost;
        private bool bIsVisited;

        #region Properties

        #region FilesView

        public FilesView eRestoreFileView { get; set; }                 // Captures the choosed view in Restore functionality

        #endregion

        public string BackupFilePath { get; set; }

        /// <summary>
        /// Reads through WizardHost on each access, so it is usable only after the host is
        /// assigned.
        /// </summary>
        private INBTaskScheduler TaskScheduler
        {
            get
            {
                return WizardHost.TaskScheduler;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Hooks both child controls to this page's handlers. Creating files and disabling the main
        /// window are shared by the backup selection and the search view, so both end in the same
        /// scheduler job and wait window. The page starts unvisited with an empty tree node.
        /// </summary>
        public PageFileSourceSelection()
        {
            InitializeComponent();
            userControlBackupSelection.LoadExplorerTree += new UserControlBackupSelection.LoadExplorerTreeDelegate(userControlLoadExplorerTree_LoadExplorerTree);
            userControlBackupSelection.ClearExplorerTree += new UserControlBackupSelection.ClearExplorerTreeDelegate(userControlExplorerTree_Clear);
            userControlBackupSelection.CreateFilesFromDriveBackup += new UserControlBackupSelection.CreateFilesFromDriveBackuDelegate(userControlBackupSelection_CreateFiles);
            userControlBackupSelection.SetOnlineSyncProcess += new UserControlBackupSelection.SetOnlineSyncProcessDelegate(userControlBackSelection_SetOnlineSyncProcess);
            userControlBackupSelection.DisableMainWindow += new UserControlBackupSelection.DisableMainWindowDelegate(userControlMainWindow_Disable);
            userControlFilesSearchView.CreateFilesFromDriveBackup += new UserControlFilesSearchView.CreateFilesFromDriveBackuDelegate(userControlBackupSelection_CreateFiles);
            userControlFilesSearchView.DisableMainWindow += new UserControlFilesSearchView.DisableMainWindowDelegate(userControlMainWindow_Disable);
            LoadToolTips();
            buttons.Add(WizardButtonType.Next, nextButton);

            IsVisited = false;
            IsDataLoaded = false;
            userControlSourceSelection.LoadEmptyNode();             // if page FileSourceSelection is visted first time

        }
        #endregion
        #region Property Delegate

        /// <summary>
        /// Ignores null, keeping the previous button. It only stores the button; AddButtonDelegate
        /// attaches the handlers.
        /// </summary>
        public Button ButtonFilesView
        {
            set
            {
                if (value != null)
                {
                    buttonFilesView = value;
                }
            }
        }

        public UserControlFilesSearchView UserControlFilesSearchView
        {
            get
            {
                return this.userControlFilesSearchView;
            }

        }
        #region AddButtonDelegate

        /// <summary>
        /// The context menu's first item switches to the explorer view and the second to the search
        /// view. Each call adds handlers again, so pairing it with RemoveButtonDelegate keeps
        /// handlers from being attached twice.
        /// </summary>
        public void AddButtonDelegate(Button butt)
        {
            this.buttonFilesView = butt;

            if (buttonFilesView != null)
            {
                (buttonFilesView.ContextMenu.Items[0] as MenuItem).Click += new RoutedEventHandler(ExplorerView_Click);
                (buttonFilesView.ContextMenu.Items[1] as MenuItem).Click += new RoutedEventHandler(SearchView_Click);
                buttonFilesView.KeyDown += new KeyEventHandler(buttonFilesView_KeyDown);
            }
        }

        #endregion

        #region RemoveButtonDelegate

        /// <summary>
        /// Detaches exactly the handlers AddButtonDelegate attached. Both view-switch handlers call
        /// this, so after a switch the menu stays inert until AddButtonDelegate is called again.
        /// </summary>
        public void RemoveButtonDelegate()
        {
            if (buttonFilesView != null)
            {
                (buttonFilesView.ContextMenu.Items[0] as MenuItem).Click -= new RoutedEventHandler(ExplorerView_Click);
                (buttonFilesView.ContextMenu.Items[1] as MenuItem).Click -= new RoutedEventHandler(SearchView_Click);
                buttonFilesView.KeyDown -= new KeyEventHandler(buttonFilesView_KeyDown);

            }
        }

        #region Files View

        private void buttonFilesView_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab moves focus to the search view's backup combo box whichever view is showing. Any
            // other key focuses the page itself. Focus failures are swallowed.
            if (e.Key == Key.Tab)
            {
                try
                {
            if (this.userControlFilesSearchView.comboBoxSearchInBackup != null)
            {
                        this.userControlFilesSearchView.comboBoxSearchInBackup.Focus();
                    }
                }
                catch(Exception)
                {

                }
            }
            else
            {
            this.Focus();
            }
        }

        private void ExplorerView_Click(object sender, RoutedEventArgs e)
        {
            // Choosing the view already shown returns early, leaving the handlers attached.
            if (eRestoreFileView == FilesView.ExplorerView)
            {
                return;
            }

            RemoveButtonDelegate();
            LoadExplorerView();
        }

        private void LoadExplorerView()
        {
            eRestoreFileView = FilesView.ExplorerView;
            this.userControlBackupSelection.Visibility = System.Windows.Visibility.Visible;
            this.userControlSourceSelection.Visibility = System.Windows.Visibility.Visible;
            this.userControlFilesSearchView.Visibility = System.Windows.Visibility.Collapsed;
            // Both view loaders clear the search text, so switching views always starts with an
            // empty search box.
            this.userControlFilesSearchView.comboBoxSearchFiles.Text = "";

        }
        private void SearchView_Click(object sender, RoutedEventArgs e)
        {
            if (eRestoreFileView == FilesView.SearchView)
            {
                return;
            }

            RemoveButtonDelegate();
            LoadSearchView();
        }

        private void LoadSearchView()
        {
            eRestoreFileView = FilesView.SearchView;
            this.userControlBackupSelection.Visibility = System.Windows.Visibility.Collapsed;
            this.userControlSourceSelection.Visibility = System.Windows.Visibility.Collapsed;
            this.userControlFilesSearchView.Visibility = System.Windows.Visibility.Visible;
            this.userControlFilesSearchView.comboBoxSearchFiles.Text = "";

            // Only the search view rebuilds its backup list on switching; the explorer view keeps
            // whatever tree is already loaded.
            GetBackupsForSearchView();
        }
        #endregion

        #region Backup Selection Tab
        /// <summary>
        /// Returns false at once for an empty drive label. Otherwise it writes a
        /// "CreateBackupFiles.nji" job file into the preferences' job folder, deleting any older
        /// copy first. It then replaces any scheduler task of that name with a new one and runs it.
        /// The result is true only when both task creation and the run succeed. Any exception gives
        /// false. Completion is reported later through NBInstanceManager_SetJobStatus.
        /// </summary>
        public bool userControlBackupSelection_CreateFiles(string driveLabel, string nbiPath)
        {
            bool result = false;
            try
            {
                if (String.IsNullOrEmpty(driveLabel))
                    return result;

                // Creating backup corrupted files will happen in background with NBExecutor
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_JOBTYPE, JobType.BackupFiles);            // set job type as crreating backup corrupted files

                // Hide the NBExectuor window
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_RUN_MINIMIZED, true);

                // The job runs minimized and not silently, as set just above.
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_EXECUTE_COMMAND_SILENTLY, false);
                string folderPath = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.PREFERENCES_PROPERTY_JOBPATH) as string;
                folderPath = Path.Combine(folderPath, "CreateBackupFiles.nji");

                // Delete the corresponding .nji file if that already exists
                if (System.IO.File.Exists(folderPath))
                    File.Delete(folderPath);

                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_RUNTIME_JOBNAME, "CreateBackupFiles");
                DateTime date = (DateTime)this.WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_TIME_EXECUTION);
                // The execution time read from the job data is replaced by the current time plus
                // two days before saving.
                date = DateTime.Now.AddDays(2);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_TIME_EXECUTION, date);

                // The job data must be saved to the .nji file before the scheduler is given that
                // path.
                this.WizardHost.Data.Save(READ_DATA_TYPES.USERDEFINED_JOBDATA, folderPath);
                // Without an engine or a scheduler, the job file is still written but nothing is
                // scheduled, and the result stays false.
                if (App.NBEngine != null && TaskScheduler != null)
                {
                    TaskScheduler.SetAppParams(folderPath);
                    if (TaskScheduler.IsTaskExist(folderPath))
                    {
                        TaskScheduler.DeleteTask(folderPath);
                    }
                    result = TaskScheduler.CreateNewTask(folderPath, "");
                    if (result == true)
                    {
                        // Runs the task by its name, the same name StopRunningTask uses to stop
                        // it.
                        result = TaskScheduler.RunTask("CreateBackupFiles");
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        private void userControlExplorerTree_Clear()
        {
            try
            {
                // Shows the wait cursor while the tree is cleared and restores the default cursor
                // afterwards.
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                userControlSourceSelection.ClearFileExplorer();
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            catch (Exception)
            {
            }
        }

        private void userControlLoadExplorerTree_LoadExplorerTree()
        {
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                // Reloads the explorer tree from the job data currently held by the wizard host.
                // COM and other exceptions are swallowed.
                userControlSourceSelection.LoadData(null);
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                comException = null;
            }
            catch (Exception exception)
            {
                exception = null;
            }
        }


        private void userControlMainWindow_Disable(bool isShow, string desc, bool isCreateFile)
        {
            // Forwards to ShowWaitWindow, so a child control's request disables the whole owner
            // window until the wait window is hidden.
            ShowWaitWindow(isShow, desc, isCreateFile);
        }


        #endregion
        #endregion
        #region IWizardPage Members
        #region Properties

        public bool SetFocus
        {
            get
            {
                return setFocus;
            }
            set
            {
                setFocus = value;
            }
        }

        /// <summary>
        /// Fixed values: this is wizard step "1", and Next leads to destination selection.
        /// </summary>
        public string CurrentPageNumber
        {
            get
            {
                return "1";
            }
        }

        public WizardPage CurrentPageId
        {
            get
            {
                return WizardPage.WIZARDPAGE_FILE_SOURCE_SELECTION;
            }
        }
        public string StepOverview
        {
            get { return UtilityFunctions.LoadString("IDS_RESTORE_WIZ_SOURCE_SELECTION_OVERVIEW"); }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString("IDS_RESTORE_WIZ_SOURCE_SELECTION_DESCRIPTION"); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.WIZARDPAGE_DESTINATION_SELECTION; }
        }

        public IWizardHost WizardHost
        {
            get
            {
                return wizardHost;
            }

            set
            {
                // The file explorer and the search view receive the same host, so all use one
                // job data object.
                wizardHost = value;
                this.userControlSourceSelection.WizardHost = this.wizardHost;
                this.userControlFilesSearchView.WizardHost = this.wizardHost;
            }
        }

        public bool IsVisited
        {
            get
            {
                return bIsVisited;
            }
            set
            {
                bIsVisited = value;
                OnPropertyChanged("IsVisited");
            }
        }

        public bool IsDataLoaded { get; set; }

        #endregion
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region Methods

        #region LoadData
        /// <summary>
        /// Passes BackupFilePath to the backup selection control, or an empty string when it is
        /// unset. It then hands that control a callback so changes to its backup list can rebuild
        /// the search view's list. The current view is reapplied, so a revisited page keeps the
        /// view last chosen. It always returns true.
        /// </summary>
        public bool LoadData()
        {
            #region Backup Selection Tab
            string backupLocation = string.Empty;
            if (!string.IsNullOrEmpty(this.BackupFilePath))
            {
                backupLocation = this.BackupFilePath;
            }
            // Load backup taken history
            this.userControlBackupSelection.Load(this.WizardHost, backupLocation);
            this.userControlBackupSelection.updateSearchBackupList = new UserControlBackupSelection.UpdateSearchBackupList(GetBackupsForSearchView);

            #endregion
            #region View Type

            if (eRestoreFileView == FilesView.SearchView)
            {
                LoadSearchView();
            }
            else
            {
                LoadExplorerView();
            }
            #endregion
            #region Page Condition

            IsVisited = true;
            IsDataLoaded = true;
            #endregion

            return IsVisited;

        }
        #endregion
        #region ValidateData

        public bool ValidateData()
        {
            bool bSuccess = true;
            try
            {
                string caption = App.AppTitle;
                string errorMessage = "";
                // The online medium check comes first: while an online autobackup process runs,
                // validation fails with that process's own message and no other checks run.
                Medium_Type eMediumType = (Medium_Type)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_MEDIUM_TYPE);
                if (eMediumType == Medium_Type.MEDIUM_TYPE_USER_ONLINE)
                {
                    RunningProcess runningProcess = RunningProcess.None;
                    string runningFolder = "";
                    string message = "";
                    if (OnlineAutoBackupUtility.IsAutobackupProcessRunning(ref runningProcess, ref runningFolder, ref message))
                    {
                        CustomMessageBox.Show(message, caption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }
                }

                // Without any item in the filter tree, the page fails with the filter error
                // regardless of view.
                bool bIsValid = this.userControlSourceSelection.IsTreeViewItemExist;

                if (bIsValid)
                {
                    if (eRestoreFileView == FilesView.ExplorerView)
                    {
                        // Captures the explorer selection here; SaveData relies on it, so
                        // ValidateData must run before SaveData.
                        selectedRestorePaths = this.userControlSourceSelection.GetSelectedPaths();
                        if (selectedRestorePaths.Count == 0)
                        {
                            errorMessage = UtilityFunctions.LoadString("IDS_RESTORE_EXPLORER_VALIDATE_ERR");
                            bSuccess = false;
                        }
                    }
                    else if (eRestoreFileView == FilesView.SearchView)
                    {
                        // In the search view only the basket counts; an empty basket fails.
                        if (userControlFilesSearchView.BasketItemPaths.Count == 0)
                        {
                            errorMessage = UtilityFunctions.LoadString("IDS_EMPTY_BASKET");
                            bSuccess = false;
                        }
                    }
                }
                else
                {
                    errorMessage = UtilityFunctions.LoadString("IDS_RESTORE_FILTER_VALIDATE_ERR");                // No item selected in file filter tree view
                    bSuccess = false;
                }

                if (bIsValid)
                {
                    if (bSuccess)
                    {
                        // For local disk, network, FTP and external device media, the backup
                        // device must also be reachable for the backup's archive type. Other media
                        // skip this check.
                        switch (eMediumType)
                        {
                            case Medium_Type.MEDIUM_TYPE_LOCAL_DISK:
                            case Medium_Type.MEDIUM_TYPE_USER_NETWORK:
                            case Medium_Type.MEDIUM_TYPE_USER_FTP:
                            case Medium_Type.MEDIUM_TYPE_EXTERNAL_DEVICE:

                                NBBackupType eArcType = (NBBackupType)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_ARCTYPE);
                                bSuccess = this.userControlBackupSelection.CheckExternalDeviceIsAvailabel(eArcType);
                                break;
                        }
                    }
                }
                if (bIsValid)
                {
                    if (!bSuccess)
                    {
                        // A failure without a specific message, such as the device check, falls
                        // back to a generic resource text.
                        if (string.IsNullOrEmpty(errorMessage))
                        {
                            errorMessage = this.FindResource("IDS_FILES_SEL_ERR_RESTORE").ToString();
                        }
                    }
                }

                if (bSuccess == false)
                {
                    // The box shows when either the caption or the message is non-empty. On an
                    // exception no message is shown and the result is false.
                    if (!string.IsNullOrEmpty(caption) || !string.IsNullOrEmpty(errorMessage))
                    {
                        CustomMessageBox.Show(errorMessage, caption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
            catch (Exception exception)
            {
                exception = null;
                bSuccess = false;
            }

            return bSuccess;
        }

        #endregion ValidateData

        #region SaveData

        /// <summary>
        /// Writes the paths of the current view into the job data's file collection. Explorer paths
        /// come from the last ValidateData call and search paths from the basket. If the list for
        /// the current view is empty, no collection is built and the method returns false. The
        /// collection is disposed after it has been handed to the job data. Only COM exceptions are
        /// turned into false; other exceptions propagate to the caller.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            bool bSuccess = true;

            try
            {
                NBCollection tmpCollection = null;

                if (selectedRestorePaths.Count > 0)
                {
                    if (eRestoreFileView == FilesView.ExplorerView)
                    {
                        tmpCollection = new NBCollection();
                        if (tmpCollection == null)
                        {
                            return false;
                        }
                        for (int i = 0; i < selectedRestorePaths.Count; i++)
                        {
                            tmpCollection.Add(selectedRestorePaths[i]);
                        }
                    }
                }

                // Checked after the explorer branch, but only the search view builds a collection
                // here, so each view uses only its own list.
                if (userControlFilesSearchView.BasketItemPaths.Count > 0)
                {
                    if (eRestoreFileView == FilesView.SearchView)
                    {
                        tmpCollection = new NBCollection();
                        if (tmpCollection == null)
                        {
                            return false;
                        }

                        for (int i = 0; i < userControlFilesSearchView.BasketItemPaths.Count; i++)
                        {
                            tmpCollection.Add(userControlFilesSearchView.BasketItemPaths[i]);
                        }
                    }
                }
                if (tmpCollection == null)
                {
                    return false;
                }


                this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.JOBDATA_COLLECTION_PROPERTY_FILES, tmpCollection);
                string val = this.WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.JOBDATA_PROPERTY_NBI_FILE) as string;
                UtilityFunctions.DisposeCOMObject(tmpCollection);

            }
            catch (System.Runtime.InteropServices.COMException)
            {
                bSuccess = false;
            }
            return bSuccess;

        }
        #endregion
        #region Buttons

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }
        #endregion
        #region Dispose

        public void Dispose()
        {
        }
        #endregion
        #endregion
        #endregion

        #region INotifyPropertyChanged Members

        void OnPropertyChanged(string changed)
        {
           if (this.PropertyChanged != null)
           {
              this.PropertyChanged(this, new PropertyChangedEventArgs(changed));
           }
        }
        #endregion
        #endregion

        #region Page events

        /// <summary>
        /// While the page is shown it follows the jobs the scheduler runs for it (the online
        /// download and the files created from a drive backup).
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes on load and unsubscribes on unload, so status messages reach this page
            // only while it is shown.
            App.NBInstanceManager.SetJobStatus += NBInstanceManager_SetJobStatus;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            App.NBInstanceManager.SetJobStatus -= NBInstanceManager_SetJobStatus;
        }

        /// <summary>
        /// The payload is '?'-separated: field 0 is the JobStatus name, field 1 the job file.
        /// </summary>
        private void NBInstanceManager_SetJobStatus(string param)
        {
            string[] para = param.Split('?');
            JobStatus status;
            // Messages with fewer than two fields, or whose first field does not parse as a
            // JobStatus, are ignored.
            if (para.Length > 1 && Enum.TryParse(para[0], out status))
            {
                OnUpdateJobStatus(para[1], status);
            }
        }

        #endregion

        #region store Online Synchronization process

        public void userControlBackSelection_SetOnlineSyncProcess(bool IsRunning)
        {
            this.isOnlineSyncProcessRunning = IsRunning;
        }

        #endregion

        #region delegate : Update Job status

        /// <summary>
        /// Classifies the job by its file name: isOnlineSync is false for the online autobackup
        /// job, true for CreateBackupFiles, and null for any other job, which is ignored. Contains
        /// is case-sensitive, so the path must carry the upper-case file name to match.
        /// </summary>
        public void OnUpdateJobStatus(string jobFile, JobStatus status)
        {
            Nullable<bool> isOnlineSync = null;

            if (!string.IsNullOrEmpty(jobFile))
            {
                string onlineSyncString = "Online Autobackup.nji".ToUpper();
                if (jobFile.Contains(onlineSyncString))
                {
                    isOnlineSync = false;
                }
                else
                {
                    string createBackupFilesString = "CreateBackupFiles.nji".ToUpper();
                    if (jobFile.Contains(createBackupFilesString))
                    {
                        isOnlineSync = true;
                    }
                }
            }

            if (isOnlineSync == null)
            {
                return;
            }

            // A running online job opens a cancellable wait window and resets the abort flag. A
            // running CreateBackupFiles job changes nothing here.
            if (status == JobStatus.JOBSTATUS_RUNNING)
            {
                if (isOnlineSync == false)
                {
                    string desc = UtilityFunctions.LoadString("IDS_ONLINE_WAIT_WINDOW_RESTORE");
                    ShowWaitWindow(true, desc, true);
                    isProcessAborted = false;

                }
            }
            else if (isOnlineSyncProcessRunning && status == JobStatus.JOBSTATUS_SUCCESSFUL)
            {
                if (isOnlineSync == false)
                {
                    userControlBackSelection_SetOnlineSyncProcess(false);
                    // The online download is expected as "AutobackupOnline.nbi" in the autobackup
                    // folder. It is opened only if the user did not cancel, a user ID is known,
                    // the file exists, and the backup's user ID matches. In every other case the
                    // tree is cleared.
                    string tempBackupLocation = wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.PREFERENCES_PROPERTY_AUTOBACKUPPATH) as string;
                    tempBackupLocation = Path.Combine(tempBackupLocation, "AutobackupOnline.nbi");
                    string userId = this.WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.USERDATA_PROPERTY_USERID) as string;

                    if (!isProcessAborted && !string.IsNullOrEmpty(userId) && System.IO.File.Exists(tempBackupLocation))
                    {
                        string errorMsg = "";
                        bool userIDMath = OnlineAutoBackupUtility.VerifyBackupUserID(tempBackupLocation, userId, ref errorMsg);
                        if (userIDMath == true)
                        {
                            userControlBackupSelection.OpenBackup(tempBackupLocation, true);
                        }
                        else
                        {
                            userControlExplorerTree_Clear();
                        }
                    }
                    else
                    {
                        userControlExplorerTree_Clear();
                    }
                    // The wait window closes on every outcome of this branch.
                    ShowWaitWindow(false, string.Empty, false);
                }
            }
            else if (isOnlineSync == true && status == JobStatus.JOBSTATUS_SUCCESSFUL && !isOnlineSyncProcessRunning)
            {
                ShowWaitWindow(false, string.Empty, false);
                System.Windows.Application.Current.MainWindow.Focus();
                // Opens the file named in the status message in whichever view is active. If the
                // file is missing, the explorer view clears its tree, while the search view is
                // left unchanged.
                if (eRestoreFileView == FilesView.ExplorerView)
                {
                    if (System.IO.File.Exists(jobFile))
                    {
                        userControlBackupSelection.OpenBackup(jobFile, true);
                    }
                    else
                    {
                        userControlExplorerTree_Clear();
                    }
                }
                if (eRestoreFileView == FilesView.SearchView)
                {
                    if (System.IO.File.Exists(jobFile))
                    {
                        userControlFilesSearchView.OpenBackup(jobFile, true);
                    }
                }

            }
            else if (status == JobStatus.JOBSTATUS_FAILED)
            {
                // Any failed job among the two recognised ones closes the wait window and clears
                // the tree.
                ShowWaitWindow(false, string.Empty, false);
                userControlExplorerTree_Clear();
            }

            // Show failed operation message
            if ((bool)isOnlineSync && status == JobStatus.JOBSTATUS_FAILED)
            {
                System.Windows.Application.Current.MainWindow.Focus();
                string caption = App.AppTitle;
                string errorMessage = UtilityFunctions.LoadString("IDS_RESTORE_ONLINE_PROCESS_FAILED_MSG");

                if (!string.IsNullOrEmpty(caption) && !string.IsNullOrEmpty(errorMessage))
                {
                    CustomMessageBox.Show(errorMessage, caption, System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        #endregion

        #region Search

        #region GetBackupsForSearchView

        /// <summary>
        /// Does nothing in the explorer view. Otherwise it rebuilds the search view's list as a
        /// flat sequence: each visible non-local backup is followed by its incremental backups,
        /// those whose parent GUID equals its GUID and differs from their own. listIndex counts
        /// positions in that flat list, and curIndex records where the selected backup landed,
        /// compared case-insensitively, or stays -1. For example, if A has two incrementals and B
        /// is selected, A is 0, its incrementals are 1 and 2, and B gives curIndex 3.
        /// </summary>
        private void GetBackupsForSearchView()
        {
            if (this.eRestoreFileView == FilesView.ExplorerView)
            {
                return;
            }
            if (this.userControlFilesSearchView.BackupInfoList.Count > 0)
            {
                // The binding is cleared before the list is emptied, and only when the list holds
                // entries.
                this.userControlFilesSearchView.ClearBinding();
                this.userControlFilesSearchView.BackupInfoList.Clear();
            }
            int curIndex = -1;
            int listIndex = 0;
            for (int i = 0; i < userControlBackupSelection.BackupInfoList.Count; i++)
            {
                if (userControlBackupSelection.BackupInfoList.ElementAt(i).IsOnlineBackupVisible == Visibility.Visible && userControlBackupSelection.BackupInfoList.ElementAt(i).IsLocalBackup == false)
                {
                    BackupInfo temBackupInfo = userControlBackupSelection.BackupInfoList.ElementAt(i);
                    if (String.Compare(temBackupInfo.BackupGUID, this.userControlBackupSelection.SelectedBackupGUID, true) == 0)
                    {
                        curIndex = listIndex;
                    }
                    listIndex = listIndex + 1;

                    this.userControlFilesSearchView.BackupInfoList.Add(temBackupInfo);
                    for (int j = 0; j < userControlBackupSelection.IncrementalBackupInfoList.Count; j++)
                    {
                        BackupInfo item = userControlBackupSelection.IncrementalBackupInfoList.ElementAt(j);
                        if (item.BackupGUID != item.BackupParentGUID)
                        {
                            if (item.BackupParentGUID == temBackupInfo.BackupGUID)
                            {
                                listIndex = listIndex + 1;
                                this.userControlFilesSearchView.BackupInfoList.Add(item);
                            }
                        }
                    }
                }
            }

            this.userControlFilesSearchView.DisplayBackupInfoList(curIndex);
        }

        #endregion GetBackupsForSearchView

        #endregion Search

        #region ShowWaitWindow
        /// <summary>
        /// To show or hide the wait window to user
        /// </summary>
        /// <param name="bShow">To show or hide the wait window</param>
        /// <param name="description">Wait window information</param>
        protected void ShowWaitWindow(bool bShow, string description, bool enableCancelBtn)
        {
            // Showing builds a new wait window owned by the page's window and disables that owner
            // until hidden. Its cancel button calls StopRunningTask. Hiding closes and re-enables
            // only when a wait window is held. Exceptions are swallowed.
            try
            {
                if (bShow)
                {
                    waitWindow = null;
                    waitWindow = new WindowWait();
                    waitWindow.Title = App.AppTitle;
                    waitWindow.textBlockText.Text = description;
                    waitWindow.Owner = Window.GetWindow(this);
                    waitWindow.CancelButtonVisible = enableCancelBtn;
                    waitWindow.StopRunningTask += new WindowWait.StopRunningTaskDelegate(StopRunningTask);
                    Window.GetWindow(this).IsEnabled = false;

                    waitWindow.Show();
                }
                else
                {
                    if (waitWindow != null)
                    {
                        waitWindow.Close();
                        Window.GetWindow(this).IsEnabled = true;
                        waitWindow = null;
                    }
                }
            }
            catch (Exception exception)
            {
                exception = null;
            }
        }
        #endregion

        #region StopRunningTask
        /// <summary>
        /// Marks the process as aborted so a later success for the online job is not opened. It
        /// then picks the task name: the user-specific online autobackup job while the online sync
        /// runs, otherwise "CreateBackupFiles", whose job file is also deleted. The extension is
        /// stripped from the name, and the task is stopped only if it exists and is running. The
        /// wait window is closed either way.
        /// </summary>
        private void StopRunningTask()
        {
            this.isProcessAborted = true;
            string taskName;

            if (isOnlineSyncProcessRunning == true)
            {
                taskName = TalriZa.Common.UtilityFunctions.GetUserNameWithJob("Online Autobackup.nji");
            }
            else
            {
                taskName = "CreateBackupFiles";

                // Delete the job file also
                string jobFileNameWithPath = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.PREFERENCES_PROPERTY_JOBPATH) as string;
                jobFileNameWithPath = Path.Combine(jobFileNameWithPath, "CreateBackupFiles.nji");

                // Delete the corresponding .nji file if that already exists
                if (System.IO.File.Exists(jobFileNameWithPath))
                    File.Delete(jobFileNameWithPath);
            }

            taskName = System.IO.Path.GetFileNameWithoutExtension(taskName);
            if (this.TaskScheduler != null)
            {
                if (this.TaskScheduler.IsTaskExist(taskName) == true)
                {
                    if (this.TaskScheduler.IsTaskRunning(taskName) == true)
                    {
                        this.TaskScheduler.StopTask(taskName);
                    }
                }
            }

            ShowWaitWindow(false, string.Empty, false);
        }
        #endregion

        #region LoadToolTips

        private void LoadToolTips()
        {
            // The Next button's tooltip is built once at construction from a resource key.
            this.nextButton.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_NEXT_BUTTON"));
        }
        #endregion

    }
    #endregion
}
