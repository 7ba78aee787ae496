/*
 * Wizard page where the user picks a backup and a verification method; it turns those choices into
 * a verify job and hands it to an engine task scheduler. The embedded selection control drives the
 * page through two callbacks. One reports file versus image backup, which sets IsFileBackup and
 * the visible method buttons. The other, DiskSelection, is wired in Page_Loaded and enables or
 * disables content comparison. LoadData loads that control once, ValidateData records its result
 * in IsVisited, and SaveData writes everything into WizardHost.Data, saves it as a job file and
 * runs a task.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.ComponentModel; using System.Diagnostics; using System.Globalization; using System.IO; using System.Runtime.InteropServices; using System.Windows; using System.Windows.Controls; using System.Windows.Data; using System.Windows.Media; using System.Windows.Navigation; using System.Windows.Media.Imaging; using System.Windows.Input; using TalriZa.Common; using TalriZa.Restore; using TalriZa.Wizard; using NBEngineLib; using NBBridgeLib;

namespace TalriZa.Backup
{
    /// <summary>
    /// Interaction logic for PageVerifyBackup.xaml
    /// </summary>
    public partial class PageVerifyBackup : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private bool
            setFocus = false,
            bIsVisited = false;

        /// <summary>
        /// Set by the selection control's callback; false means an image backup, which shows the
        /// size-based method, sends the selected drive list in SaveData and yields an image verify
        /// job.
        /// </summary>
        public bool
            IsFileBackup { get; set; }

        public delegate void DiskSelectionDelegate(bool isDriveSelection);

        /// <summary>
        /// The constructor adds one entry, Finish mapped to nextButton, so the host's Finish button
        /// carries the start-verification text and tooltip.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// A field initializer runs before the constructor body, so App.NBEngine is already needed
        /// here to load the button text.
        /// </summary>
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.IDS_BTN_START_VERIFICATION)
        };

        List<string> BackUpLists = new List<string>();

        /// <summary>
        /// InitializeComponent must come first because it creates userControlBackupSelection and
        /// the radio buttons used next; IsDataLoaded starts false so the first LoadData call loads
        /// the control.
        /// </summary>
        public PageVerifyBackup()
        {
            InitializeComponent();
            userControlBackupSelection.IsFileBackupSelection += new UserControlBackupSelection.IsSelectedFileBackupDelegate(userControlBackupSelection_IsFileBackup);
            this.LoadToolTips();
            buttons.Add(WizardButtonType.Finish, nextButton);
            IsVisited = false;
            IsDataLoaded = false;
        }

        #region IWizardPage Members

        public string CurrentPageNumber
        {
            get;
            set;
        }

        public NBEngineLib.WizardPage CurrentPageId
        {
            get
            {
                return (NBEngineLib.WizardPage)NBPAGES.PAGE_VERIFY;
            }
        }

        public string StepOverview
        {
            get
            {
                return "";
            }
        }

        public bool SetFocus
        {
            get
            {
                return this.setFocus;
            }
            set
            {
                this.setFocus = value;
            }
        }

        public string StepDescription
        {
            get
            {
                return App.NBEngine.LoadString(NBRES_RESID.IDS_STEP_DESC_VERIFY_BACKUP);
            }
        }

        public NBEngineLib.WizardPage NextPageID
        {
            get
            {
                return (NBEngineLib.WizardPage)NBPAGES.PAGE_NONE;
            }
        }

        public IWizardHost WizardHost { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// ValidateData writes its own result here.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return this.bIsVisited;
            }
            set
            {
                this.bIsVisited = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
            }
        }

        public bool IsDataLoaded { get; set; }

        // Handler for property changed events.
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Loads the selection control with the wizard host only on the first call; later calls do
        /// nothing and return true. If Load throws, IsDataLoaded stays false and the next call
        /// tries again.
        /// </summary>
        public bool LoadData()
        {
            if (IsDataLoaded == false)
            {
                userControlBackupSelection.Load(WizardHost, string.Empty);
                IsDataLoaded = true;
            }
            return IsDataLoaded;
        }

        /// <summary>
        /// The selection control is checked first, and its failure returns false without touching
        /// IsVisited. Only image backups verified by content comparison get the drive checks. A
        /// missing drive also returns false with IsVisited unchanged, while a failed drive
        /// selection or any exception sets IsVisited to false.
        /// </summary>
        public bool ValidateData()
        {
            bool bIsValid = true;

            //check if UserControlBackupSelection is visited or not.
            if (!userControlBackupSelection.ValidateData())
                return false;

            try
            {

                if (IsFileBackup == false)
                {
                    if (radioButtonVerifyByContents.IsChecked == true)
                    {
                        bIsValid = userControlBackupSelection.VerifyDriveSelection();

                        if (bIsValid == true)
                        {
                            string driveLetter = userControlBackupSelection.GetSelectedDriveLetter();

                            // A null or empty letter skips the existence check and leaves the
                            // result true; a non-empty path that Directory.Exists cannot find
                            // brings up the message and rejects the page.
                            if (string.IsNullOrEmpty(driveLetter) == false && !Directory.Exists(driveLetter))
                            {
                                string strDialogBoxTitle = App.AppTitle;
                                string strDialogBoxMsg = UtilityFunctions.LoadString("IDS_VERIFY_DRIVE_NOT_EXIST");

                                if (!string.IsNullOrEmpty(strDialogBoxTitle) || !string.IsNullOrEmpty(strDialogBoxMsg))
                                    CustomMessageBox.Show(strDialogBoxMsg, strDialogBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);


                                return false;
                            }
                        }
                    }

                }
            }
            catch (Exception )
            {
                bIsValid = false;
            }

            this.IsVisited = bIsValid;
            return bIsValid;
        }

        /// <summary>
        /// Writes the method, drives, file-verify flag, job type and scheduled flag into
        /// WizardHost.Data, saves that data as a job file in the tasks folder, then creates and
        /// runs a task for it. With no backup GUID nothing is written and the result is still true;
        /// any exception yields false.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            try
            {
                bool bIsDrive = !IsFileBackup;
                // Stays NONE when no method button is checked, and NONE is then written as the
                // verify method.
                VERIFY_BACKUP_METHOD verifymethod = VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_NONE;

                if (radioButtonVerifyByContents.IsChecked == true)
                    verifymethod = VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_COMPARE_FILE_CONTENTS;
                else if (radioButtonVerifyByCRC.IsChecked == true)
                    verifymethod = VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_USE_CRC;
                else if (radioButtonVerifyByModified.IsChecked == true)
                    verifymethod = VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_USE_MODIFIED_DATE;
                else if (radioButtonVerifyByWithOutSrc.IsChecked == true)
                    verifymethod = VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_USE_SIZE;

                string backupGuid = userControlBackupSelection.GetSelectedBackup();
                string dupSetName = userControlBackupSelection.GetSelectedBackupName();


                if (string.IsNullOrEmpty(backupGuid) == false)
                {

                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_VERIFY_METHOD, verifymethod);

                    //check if we need to pass the drive information..
                    if (IsFileBackup == false)
                    {
                        // For image backups a missing or empty drive list returns false, but only
                        // after the verify method has already been written to the job data.
                        INBCollection driveNameCollection = userControlBackupSelection.GetSelectedDriveList();
                        if (driveNameCollection == null || driveNameCollection.GetCount() == 0)
                            return false;

                        WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.COLL_DRIVES_NAME, driveNameCollection);

                        UtilityFunctions.DisposeCOMObject(driveNameCollection);
                        driveNameCollection = null;

                    }

                    // File backups take the drive flag from the job data instead; the unboxing
                    // cast throws if that property is not a bool, and the outer catch turns that
                    // into false.
                    if (IsFileBackup == true)
                        bIsDrive = (bool)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_IS_BACKUP_TO_LOCAL_DRIVE_SELECTED);    //check if the preselected Source is going to local drive or UFD or network drive

                    // The flag survives only for a drive target checked by contents or CRC.
                    // Example: an image backup starts with true, but verifying by size gives
                    // false, so PROP_VERIFY_FILES is false and the USB scheduler is chosen below.
                    bIsDrive = (bIsDrive == true &&
                        (verifymethod == VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_COMPARE_FILE_CONTENTS || verifymethod == VERIFY_BACKUP_METHOD.VERIFY_BACKUP_METHOD_USE_CRC)) ? true : false;
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_VERIFY_FILES, bIsDrive);

                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_JOB_TYPE, (this.IsFileBackup == true) ? NBEngineLib.JobType.NB_JOB_FILE_VERIFY : NBEngineLib.JobType.NB_JOB_IMAGE_VERIFY);    //verfy file level
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_JOB_SCHEDULED, true);         //set job schedule to true


                    // Without an engine no job file is saved and no task is created, yet the
                    // method returns true.
                    if (App.NBEngine != null)
                    {
                        INBTaskScheduler taskScheduler = null;
                        // A null scheduler returns false after the job data has already been
                        // updated.
                        taskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(bIsDrive == true ? NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASK_SCHEDULER : NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_USB_TASK_SCHEDULER);
                        if (taskScheduler == null)
                            return false;

                        // The as cast gives null when the preference is not a string, and
                        // Path.Combine then throws ArgumentNullException, which the general catch
                        // turns into false.
                        string taskDirectory = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.PROP_PREF_TASKS_DIR) as String;

                        if (string.IsNullOrEmpty(dupSetName))
                            dupSetName = "Verify";

                        // The name comes from the backup set name, or the default above, plus the
                        // current time and the .nji extension; only this bare name is stored as
                        // the current job path, not the combined folder path.
                        string jobFileName = UtilityFunctions.CreateUniqueFileName(dupSetName, DateTime.Now, ".nji");

                        WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_CURRENT_JOB_PATH, jobFileName);

                        // DateTime.Now is read again here, so the start time can differ slightly
                        // from the time used in the file name.
                        WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.PROP_CURRENT_JOB_START_TIME, DateTime.Now);//Back up time

                        taskDirectory = System.IO.Path.Combine(taskDirectory, jobFileName);
                        taskScheduler.SetAppParams(taskDirectory);

                        //save the file first... 
                        WizardHost.Data.Save(READ_DATA_TYPES.READ_JOB_TYPE_FILE, taskDirectory);

                        // The task is named after the job file without its extension, so a job
                        // file X.nji gives task X; if creation fails no task runs but the method
                        // still returns true.
                        if (taskScheduler.CreateNewTask(taskDirectory, ""))
                        {
                            string taskName = Path.GetFileNameWithoutExtension(taskDirectory);
                            taskScheduler.RunTask(taskName);
                        }
                        if (taskScheduler != null)
                            UtilityFunctions.DisposeCOMObject(taskScheduler);
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException )
            {
                return false;
            }
            catch (System.Exception )
            {
                return false;
            }
            return true;

        }

        #endregion
        #region IWizardPage Members

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                return buttons;
            }
        }
        #endregion        
        #region IDisposable Members

        public void Dispose()
        {

        }

        #endregion

        /// <summary>
        /// File backups show the contents, CRC and modified-date options, then re-enable contents
        /// and check it. Image backups show contents and the size-based option and hide CRC and
        /// modified date. They leave the current check as it is.
        /// </summary>
        private void userControlBackupSelection_IsFileBackup(bool isFileBackup)
        {
            this.IsFileBackup = isFileBackup;
            // DiskSelection(true) may have disabled the contents button; a file backup turns it
            // back on.
            if (IsFileBackup && !radioButtonVerifyByContents.IsEnabled)
                radioButtonVerifyByContents.IsEnabled = IsFileBackup;

            radioButtonVerifyByContents.Visibility = Visibility.Visible;
            if (IsFileBackup)
                radioButtonVerifyByContents.IsChecked = true;
            radioButtonVerifyByWithOutSrc.Visibility = IsFileBackup ? Visibility.Collapsed : Visibility.Visible;             
            radioButtonVerifyByCRC.Visibility = IsFileBackup ? Visibility.Visible : Visibility.Collapsed;
            radioButtonVerifyByModified.Visibility = IsFileBackup ? Visibility.Visible : Visibility.Collapsed;
            textBlockVerifyBackupDesc.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hands DiskSelection to the selection control as its callback each time the page loads.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            userControlBackupSelection.DiskSelection = DiskSelection;
        }

        /// <summary>
        /// A drive selection disables content comparison and checks the size-based option; any
        /// other selection re-enables content comparison and checks it.
        /// </summary>
        public void DiskSelection(bool isDriveSelection)
        {
            if (isDriveSelection == true)
            {
                this.radioButtonVerifyByContents.IsEnabled = false;
                this.radioButtonVerifyByWithOutSrc.IsChecked = true;
            }
            else
            {
                this.radioButtonVerifyByContents.IsEnabled = true;
                this.radioButtonVerifyByContents.IsChecked = true;
            }
        }

        private void LoadToolTips()
        {
            this.nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_START_VERIFICATION"));
            this.radioButtonVerifyByCRC.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VERIFY_BY_CRC"));
            this.radioButtonVerifyByWithOutSrc.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VERIFY_BY_WITH_OUT_SRC"));
            this.radioButtonVerifyByModified.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VERIFY_BY_MODIFIED_DATE_TIME"));
            this.radioButtonVerifyByContents.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VERIFY_BY_CONTENTS"));
        }

        #region [KeyboardBug fix]
        /// <summary>
        /// Moving keyboard focus onto a method button also checks it, so the checked method that
        /// SaveData reads follows the focused button; the three handlers below do the same for
        /// their buttons.
        /// </summary>
        private void radioButtonVerifyByContents_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.radioButtonVerifyByContents.IsChecked == false)
                this.radioButtonVerifyByContents.IsChecked = true;
        }

        private void radioButtonVerifyByCRC_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.radioButtonVerifyByCRC.IsChecked == false)
                this.radioButtonVerifyByCRC.IsChecked = true;
        }

        private void radioButtonVerifyByModified_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.radioButtonVerifyByModified.IsChecked == false)
                this.radioButtonVerifyByModified.IsChecked = true;
        }

        private void radioButtonVerifyByWithOutSrc_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.radioButtonVerifyByWithOutSrc.IsChecked == false)
                this.radioButtonVerifyByWithOutSrc.IsChecked = true;
        }
        #endregion
    }

}
