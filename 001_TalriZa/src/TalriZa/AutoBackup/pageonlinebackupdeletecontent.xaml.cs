/*
 * Drives the wizard step that deletes content from online backup storage. Page_Loaded marks the
 * host's backup type as online delete, checks the user against the online backup information file,
 * loads that backup into the host's job data and fills the source tree. ValidateData stops the
 * step while another auto-backup process is reported as running. SaveData copies the tree
 * selection into a COM collection, writes a delete job into the host's job data and saves it to a
 * file in the cache folder, then creates and runs a scheduled task from that file. WizardHost has
 * to be assigned before the page loads, because Page_Loaded and LoadOnlineInformation use it
 * without a null check.
 */
namespace TalriZa.AutoBackup
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using TalriZa.Common;
    using TalriZa.Wizard;

    using NBBridgeLib;
    using NBEngineLib;

    /// <summary>
    /// Interaction logic for PageOnlineBackupDeleteContent.xaml
    /// </summary>
    public partial class PageOnlineBackupDeleteContent : 
        Page,
        IWizardPage,
        INotifyPropertyChanged,
        IDisposable
    {
        ///<summary>
        ///PageOnlineBackupDeleteContent
        ///</summary>
        public PageOnlineBackupDeleteContent()
        {
            // InitializeComponent has to run first, because later members such as the SetFocus and
            // WizardHost setters use the XAML-declared userControlSourceSelection.
            this.InitializeComponent();

            this.Tag = false;

            this.backButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));
            this.nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_START_DELETE_ONLINE_CONTENT"));
            
            // Registers only Back and Finish. The Finish entry uses nextButton, whose text is the
            // Finish string, and the page's whole button set is exposed through Buttons.
            this.buttons.Add(WizardButtonType.Back, this.backButton);
            this.buttons.Add(WizardButtonType.Finish, this.nextButton);

            // The IsVisited setter raises PropertyChanged, but no handler can be attached yet
            // inside the constructor, so this only sets the starting value.
            this.IsVisited = false;
            this.IsDataLoaded = false;
        }

        #region public property implementation

        /// <summary>
        /// Gets or sets CurrentPageNumber
        /// </summary>
        public string CurrentPageNumber { get; set; }

        /// <summary>
        /// Gets or sets SetFocus
        /// </summary>
        public bool SetFocus
        {
            get
            {
                return this.setFocus;
            }

            set
            {
                // Focus moves to the source selection control on every assignment, whether the
                // value is true or false.
                this.userControlSourceSelection.Focus();
                this.setFocus = value;
            }
        }

        /// <summary>
        /// Gets CurrentPageId
        /// </summary>
        public WizardPage CurrentPageId
        {
            get
            {
                // The page reports a fixed identity, and NextPageID always points to the online
                // backup status page.
                return WizardPage.OnlineBackup_DeleteContent;
            }
        }

        /// <summary>
        /// Gets StepOverview
        /// </summary>
        public string StepOverview
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_DELETE");
            }
        }

        /// <summary>
        /// Gets StepDescription
        /// </summary>
        public string StepDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_DELETE_CONTENT");
            }
        }

        /// <summary>
        /// Gets NextPageID
        /// </summary>
        public WizardPage NextPageID
        {
            get
            {
                return WizardPage.OnlineBackup_Status;
            }
        }

        /// <summary>
        /// Gets or sets WizardHost
        /// </summary>
        public IWizardHost WizardHost
        {
            get
            {
                return this.wizardHost;
            }

            set
            {
                this.wizardHost = value;
                // Passes the same host on to the child control, so the page and the tree work on
                // one shared job data and preference set.
                this.userControlSourceSelection.WizardHost = this.wizardHost;
            }
        }

        /// <summary>
        /// Gets or sets IsVisited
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
                // Raises the notification on every assignment, even when the value does not
                // change.
                if (null != this.PropertyChanged)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data has been loaded
        /// </summary>
        public bool IsDataLoaded { get; set; }

        #endregion

        #region public event implementation

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region protected method implementation

        /// <summary>
        /// Page_Loaded
        /// </summary>
        /// <param name="sender">Page_Loaded sender</param>
        /// <param name="e">Page_Loaded e</param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Copies the host into the child control again before loading, so the control uses the
            // current host when the tree is filled.
            this.userControlSourceSelection.WizardHost = this.WizardHost;
            // Sets the backup type to online delete before any data is read, so the host knows
            // which kind of job this step builds.
            this.WizardHost.AutoBackupType = AutoBackupType.OnlineDelete;           
            // Records false when verification fails or the backup file cannot be opened. Either
            // way the page is still marked as visited.
            this.IsDataLoaded = this.LoadOnlineInformation();
            this.IsVisited = true;
            this.userControlSourceSelection.Focus();
        }

        #endregion

        #region public method implementation

        /// <summary>
        /// Load Data
        /// </summary>
        /// <returns>boolean value</returns>
        public bool LoadData()
        {
            // Always returns true. The real loading happens in Page_Loaded through
            // LoadOnlineInformation.
            return true;
        }        
        
        /// <summary>
        /// Validate data
        /// </summary>
        /// <returns>boolean value</returns>
        public bool ValidateData()
        {
            // Returns false in two cases: another auto-backup process is reported running, in
            // which case its message is shown, or the check throws. Otherwise it returns true.
            bool retVal = true;
            try
            {
                RunningProcess process = RunningProcess.None;
                string title = "";
                string message = "";

                // The ref arguments receive the process kind, a title and a message. Only the
                // message is shown here, with the application title as the caption.
                if (OnlineAutoBackupUtility.IsAutobackupProcessRunning(ref process, ref title, ref message))
                {
                    string caption = App.AppTitle;
                    CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }
            }
            catch (System.Exception)
            {
                // Any exception during the check counts as failed validation, and no message is
                // shown.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="isExecute">whether launch or not run the delete job</param>
        /// <returns>boolean value</returns>
        public bool SaveData(bool isExecute)
        {
            string Caption = App.AppTitle;
            string Message = "";
            bool bRetValue = false;
            try
            {
                // With no items in the tree, the else branch shows the selection error and returns
                // false without building a collection.
                bool IsTreeViewItemExist = this.userControlSourceSelection.IsTreeViewItemExist;
                if (IsTreeViewItemExist)
                {
                    // Creates the COM collection from its class id. Each call assigns a new
                    // collection to the shared field.
                    this.nbDeleteSourceCollection = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));
                    if (null == this.nbDeleteSourceCollection)
                    {
                        throw new System.Exception("Memory error");
                    }

                    Collection<string> userSelectedPaths = this.userControlSourceSelection.GetSelectedPaths();
                    // An empty selection first shows the error and then throws a COMException. The
                    // catch at the end of the method turns that into a false return.
                    if (userSelectedPaths.Count == 0)
                    {
                        Message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILES_SEL_ERR_DELETE);
                        CustomMessageBox.Show(Message, Caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        throw new COMException("Failed to get user selected paths for delete content process.");
                    }

                    for (int i = 0; i < userSelectedPaths.Count; i++)
                    {
                        this.nbDeleteSourceCollection.Add(userSelectedPaths[i]);
                    }
                    if (null == this.nbDeleteSourceCollection)
                    {
                        throw new COMException("Failed to create collection");
                    }

                    // When isExecute is false, the method stops after filling the collection and
                    // returns true. The filled collection stays in the field until
                    // LoadOnlineInformation or Dispose releases it.
                    if (!isExecute)
                    {
                        return true;
                    }

                    // Source and destination are already added to the collection
                    // so we have to create the data and list.bin filles.
                    //
                    INBProfile nbProfileTrg = null;
                    INBTaskScheduler pTaskSched = null;

                    // Get Online target profile
                    nbProfileTrg =
                        this.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBProfile;
                    // A missing target profile throws System.Exception. The handler below catches
                    // only COMException, so this exception reaches the caller.
                    if (nbProfileTrg == null)
                    {
                        throw new System.Exception("Memory error");
                    }

                    // Save All user data by default
                    // <user domain name>\\<user profile name>
                    string userName = UtilityFunctions.GetUserNameWithJob(VersionControl.OnlineAutoDeleteTaskName);
                    // The job name is built from the current user name together with the online
                    // auto-delete task name.
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, userName);
                    // Together these properties describe a delete job on online storage for the
                    // current domain user. It starts now, runs at logon and is not silent.
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobDelete);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, Medium_Type.eOnlineStorage);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERDOMAIN, Environment.UserDomainName);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERNAME, Environment.UserName);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, false);

                    // The selected paths are stored as the tree flags collection, and the target
                    // profile read above is written back unchanged.
                    this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TREEFLAGS, this.nbDeleteSourceCollection);
                    this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, nbProfileTrg);

                    //
                    // Provide correct paths
                    //
                    string filePath = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as String;
                    string dataFile = VersionControl.OnlineAutoDeleteJobFileName;

                    // The job file sits in the cache folder. Any existing file is deleted first,
                    // so Save writes a file that reflects only the current job data.
                    filePath = Path.Combine(filePath, dataFile);
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    this.WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, filePath);

                    // Just launch the task scheduler
                    pTaskSched = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
                    // If no scheduler is available, the method returns false without showing a
                    // message.
                    if (null == pTaskSched)
                    {
                        return false;
                    }

                    // The scheduler gets the full job file path. The task is created from that
                    // path, and it is run by the bare file name only if creation succeeded.
                    pTaskSched.SetAppParams(filePath);

                    bool bNewTask = pTaskSched.CreateNewTask(filePath, string.Empty);
                    if (bNewTask)
                    {
                        bNewTask = pTaskSched.RunTask(dataFile);                        
                    }

                    // If creating or running the task fails, a message box is shown, but bRetValue
                    // is still set to true below, so SaveData reports success once the job file
                    // has been saved.
                    if (false == bNewTask)
                    {
                        string msg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);

                        MessageBox.Show(msg, Ellemex.Framework.Wpf.EllemexApplication.Current.Name);
                    }

                    bRetValue = true;

                    // Releases the scheduler and profile references taken in this method. The
                    // collection stays in the field because it is also stored in the job data.
                    UtilityFunctions.DisposeCOMObject(pTaskSched);
                    pTaskSched = null;

                    UtilityFunctions.DisposeCOMObject(nbProfileTrg);
                    nbProfileTrg = null;
                }
                else
                {
                    // Uses the same selection error as the empty-path case, shown with the
                    // application title.
                    Message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILES_SEL_ERR_DELETE);
                    CustomMessageBox.Show(Message, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    bRetValue = false;
                }
            }
            catch (COMException)
            {
                // Catches COMExceptions, including the one thrown for an empty selection, and
                // returns false. Other exception types propagate.
                bRetValue = false;
            }
            return bRetValue;
        }

        /// <summary>
        /// Load online information 
        /// </summary>
        /// <returns>returns true if loaded data successfully</returns>
        protected bool LoadOnlineInformation()
        {
            // Change cursor style.
            Mouse.OverrideCursor = Cursors.Wait;

            // The wait cursor set above is cleared at the end of the method. Both the success path
            // and the COMException path reach that reset.
            bool retVal = false;
            try
            {
                // The information file path is the preferences files folder combined with the
                // online auto-backup information file name.
                string infoFile = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as String;
                infoFile = Path.Combine(infoFile, VersionControl.OnlineAutoBackupInfoFile);

                string subscribtionId = this.WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as String;
                string userID = "";
                // Checks the information file against the online subscription id. The returned
                // user id is not used afterwards. A failed check throws a COMException, which the
                // catch below turns into false with no message.
                bool verified = OnlineAutoBackupUtility.VerifyBackupUserID(infoFile, subscribtionId, ref userID);
                if (!verified)
                {
                    throw new COMException("Verification failed: There is no backup information file available to this user");
                }

                // Clears the read-backup-tree flag before loading, so the load that follows runs
                // with that option switched off.
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RO_READ_BACKUP_TREE, false);
                // Only EC_SUCCESS counts as loaded. Any other error code shows the open-failed
                // message and returns false.
                if (this.WizardHost.Data.Load(READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE, infoFile, false, true) == NB_ERROR_CODE.EC_SUCCESS)
                {
                    //// Display tree
                    this.userControlSourceSelection.LoadData(this.nbDeleteSourceCollection);
                    UtilityFunctions.DisposeCOMObject(this.nbDeleteSourceCollection);
                    this.nbDeleteSourceCollection = null;
                    retVal = true;
                }
                else
                {
                    string title = App.AppTitle;
                    string msg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_FILE_OPEN_FAILED);
                    // The message is shown if at least one of the title or the text is non-empty.
                    if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(msg))
                    {
                        CustomMessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    retVal = false;
                }
            }
            catch (COMException)
            {
                retVal = false;
            }

            // Restores the default cursor so the wait cursor does not stay on the next page.
            Mouse.OverrideCursor = null;
            return retVal;
        }

        #endregion
       
        #region public properties

        /// <summary>
        /// Gets Buttons
        /// </summary>
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                return this.buttons;
            }
        }

        #endregion

        /// <summary>
        /// dispose COM object
        /// </summary>
        public void Dispose()
        {
            // Releases the collection and clears the field, so later reads see null instead of a
            // released COM object.
            UtilityFunctions.DisposeCOMObject(this.nbDeleteSourceCollection);
            this.nbDeleteSourceCollection = null;
            
        }

        #region Private member variables

        /// <summary>
        /// wizard host
        /// </summary>
        private IWizardHost wizardHost;
        
        /// <summary>
        /// Backing field for IsVisited. It starts false and is set true each time Page_Loaded runs.
        /// </summary>
        private bool bIsVisited = false;

        /// <summary>
        /// Dictionary to hold button info
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();

        /// <summary>
        /// backbutton
        /// </summary>
        private WizardButtonInfo backButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK)
        };

        /// <summary>
        /// nextbutton
        /// </summary>
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FINISH)
        };

        /// <summary>
        /// setFocus
        /// </summary>
        private bool setFocus;
        /// <summary>
        /// Shared by SaveData, which creates and fills it, by LoadOnlineInformation, which passes
        /// it to the tree and then releases it, and by Dispose, which releases it.
        /// </summary>
        private NBCollection nbDeleteSourceCollection;

        #endregion Private member variables
    }
}
