using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel;
using System.Windows.Input;
using System.Runtime.InteropServices;
using TalriZa.Common;
using Ellemex.Framework.Wpf;
using TalriZa.Wizard;
using NBEngineLib;
using NBBridgeLib;

namespace TalriZa.AutoBackup
{
	/// <summary>
	/// Interaction logic for PageOnlineBackupRestoreContent.xaml
	/// </summary>
	public partial class PageOnlineBackupRestoreContent : Page, IWizardPage, INotifyPropertyChanged
#region interface IDisposable
        , IDisposable
#endregion
    {
        private bool setFocus;
        #region Variables
        /// <summary>
		/// List of buttons to be displayed on this screen.
		/// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
		/// <summary>
		/// Define custom properties for Back and Next button
		/// </summary>
        private WizardButtonInfo backButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK) };
        private WizardButtonInfo nextButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_RESTORE_NOW) };

        private IWizardHost wizardHost;
        private bool bIsVisited = false;

		#endregion
		#region Public Member functions
		/// <summary>
		/// Contructor
		/// </summary>
        public PageOnlineBackupRestoreContent()
        {
            InitializeComponent();
            this.backButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));
            this.nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_START_ONLINE_CONTENT_RESTORE"));
            this.buttons.Add(WizardButtonType.Back, this.backButton);
            // The Restore Now button is registered as Finish, so this page ends the wizard instead
            // of moving to a next step.
            this.buttons.Add(WizardButtonType.Finish, this.nextButton);
            this.IsVisited = false;
            this.IsDataLoaded = false;
        }

		#endregion
		#region IWizardPage implementation

        /// <summary>
        /// Gets or sets the progress bar fields no e.g "(2/4)"
        /// </summary>
        public string CurrentPageNumber { get; set; }
        /// <summary>
        /// Gets the current page ID
        /// </summary>
        public WizardPage CurrentPageId { get { return WizardPage.OnlineBackup_RestoreContent; } }

        /// <summary>
        /// Sets or gets the focus of the page
        /// </summary>
        public bool SetFocus
        {
            get { return this.setFocus; }
            set { this.setFocus = value; }
        }
        /// <summary>
        /// Gets the step name for the page
        /// </summary>
        public string StepOverview { get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AUTOBACKUP_STRING); } }

        /// <summary>
        /// Gets the description for the page
        /// </summary>
        public string StepDescription { get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_RESTORE_CONTENT); } }

        /// <summary>
        /// Gets the next page id
        /// </summary>
        public WizardPage NextPageID { get { return WizardPage.OnlineBackup_Status; } }

        /// <summary>
        /// Set the host, provides the interface to switch between panels of the wizard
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
                // Page_Loaded hands the host over again, so the control has the current host
                // whether it is set before or after the page loads.
                this.userControlSourceSelection.WizardHost = this.wizardHost;
            }
        }

        /// <summary>
		/// Get the IsVisited status of the page
		/// </summary>
		public bool IsVisited
		{
			get
			{
				return this.bIsVisited;
			}
            // PropertyChanged is raised on every set, even when the value does not change.
            set
            {
                // Set the IsVisitted status of the page to the new value
                this.bIsVisited = value;

                // if the event has subscribers, then notify them
                if (PropertyChanged != null)
                {
                    // Raise the PropertyChanged event
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
		}

        /// <summary>
        /// Gets and sets a bool variable indicating whether data is 
        /// loaded into this page or not
        /// </summary>
        public bool IsDataLoaded { get; set; }
        #region INotifyPropertyChanged Members

        /// <summary>
        /// PropertyChanged event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // This covers the case where the control was created after WizardHost was assigned.
            userControlSourceSelection.WizardHost = WizardHost;
        }

        /// <summary>
		/// This method loads data into this screen.
		/// </summary>
		/// <returns>True on success, false otherwise</returns>
		public bool LoadData()
		{
			if ( !this.IsDataLoaded )
			{
				this.IsVisited = true;
                // The host is marked as an online restore before the backup info is read.
                this.wizardHost.AutoBackupType = AutoBackupType.OnlineRestore;
                // IsDataLoaded becomes true only when loading succeeds, so a failed load is tried
                // again on the next LoadData call. IsVisited is set either way.
                this.IsDataLoaded = this.LoadOnlineInformation();
			}

			return this.IsDataLoaded;
		}

        /// <summary>
        /// Validate data in this screen
        /// </summary>
        /// <returns>true on success, false otherwise</returns>
        public bool ValidateData()
        {
            bool result = true;
            try
            {
                // Saving is part of validation, so leaving the page also writes the job file and
                // starts the task. Any exception becomes false and the page stays.
                result = SaveData(true);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Save Data in this screen
        /// </summary>
        /// <param name="isExecute">If job should be executed now</param>
        /// <returns>true on success, false otherwise</returns>
        public bool SaveData(bool isExecute)
        {
            string strCaption = App.AppTitle;
            string strText = "";
            bool bRetVal = false;
            NBCollection pSelectionCollection = null;
            INBProfile pProfile = null;

            try
            {
                Collection<string> arrSelectedPaths = this.userControlSourceSelection.GetSelectedPaths();
                if (arrSelectedPaths.Count == 0)
                {
                    strText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILES_SEL_ERR_RESTORE);
                    CustomMessageBox.Show(strText, strCaption, MessageBoxButton.OK, MessageBoxImage.Information);
                    // The user has already been told. The throw only lands in the catch below, so
                    // an empty selection returns false and saves no job.
                    throw new COMException("Failed get user selected restore paths");
                }

                pSelectionCollection = new NBCollection();
                // Every selected path goes into the collection in the order the control returned
                // them.
                for (int index = 0; index < arrSelectedPaths.Count; index++)
                {
                    pSelectionCollection.Add(arrSelectedPaths[index]);
                }

                // The profile is read from the job data and written back below along with the new
                // selection.
                pProfile = this.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBProfile;
                if (pProfile == null || pSelectionCollection == null)
                {
                    throw new Exception("Memory error");
                }

                string onlineAutoRestoreTaskName = VersionControl.OnlineAutoRestoreTaskName;
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, onlineAutoRestoreTaskName);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobFileRestore);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, Medium_Type.eOnlineStorage);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERDOMAIN, Environment.UserDomainName);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERNAME, Environment.UserName);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, false);

                this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TREEFLAGS, pSelectionCollection);
                this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, pProfile);

                string sConfigPath = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                // The file name is fixed, so every save replaces the same job file in the cache
                // folder.
                sConfigPath = Path.Combine(sConfigPath, VersionControl.OnlineAutoRestoreJobFileName);

                // Removing the old file first means a failed Save leaves no earlier job file at
                // this path for the task to pick up.
                if (File.Exists(sConfigPath))
                {
                    File.Delete(sConfigPath);
                }

                this.WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, sConfigPath);

                INBTaskScheduler taskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
                if (taskScheduler == null)
                {
                    throw new Exception("Unable to get Task Scheduler.");
                }

                // The scheduler gets the job file path before the task is created or updated.
                taskScheduler.SetAppParams(sConfigPath);
                string taskName = VersionControl.OnlineAutobackupTaskName;//task name that will start online backup/restore job
                bool bIsTaskSchedulerSuccess = false;

                // Existence and running go by the shared online task name, while create and update
                // are given the job file path. An existing task is updated rather than created
                // twice.
                if (!taskScheduler.IsTaskExist(taskName))
                {
                    bIsTaskSchedulerSuccess = taskScheduler.CreateNewTask(sConfigPath, string.Empty);
                }
                else
                {
                    bIsTaskSchedulerSuccess = taskScheduler.UpdateTask(sConfigPath, string.Empty);
                }

                // The task is run only if creating or updating it succeeded. Either failure ends
                // in the same single message.
                if (bIsTaskSchedulerSuccess == true)
                {
                    bIsTaskSchedulerSuccess = taskScheduler.RunTask(taskName);
                }

                if (!bIsTaskSchedulerSuccess)
                {
                    string strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                    MessageBox.Show(strMessage, EllemexApplication.Current.Name);
                }

                // Released here only when nothing above has thrown.
                UtilityFunctions.DisposeCOMObject(taskScheduler);
                taskScheduler = null;

                // Still true when the task could not be created, updated or run. The job file is
                // already saved and the user got a message box.
                bRetVal = true;
            }
            catch (COMException)
            {
                bRetVal = false;
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            finally
            {
                // Runs on every path, including the early throw for an empty selection, so both
                // COM references are released whether or not the job was saved.
                UtilityFunctions.DisposeCOMObject(pSelectionCollection);
                pSelectionCollection = null;

                UtilityFunctions.DisposeCOMObject(pProfile);
                pProfile = null;
            }
            return bRetVal;
        }

        #endregion

        #region IWizardPage Members

		/// <summary>
		/// Property to return list of buttons
		/// </summary>
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
               return buttons;
            }
        }
        #endregion


        #region Functions to prepare media

        /// <summary>
        /// This method loads information about stored online content
        /// </summary>
        /// <returns>true on success, false otherwise</returns>
        protected bool LoadOnlineInformation()
        {
            bool bRetVal = false;

            try
            {
                // A wait cursor shows while the stored content is read. Only COM errors are caught
                // here, and they make the method return false.
                Mouse.OverrideCursor = Cursors.Wait;

                // The backup info file sits in the folder from the files preference.
                string backupTree = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                backupTree = Path.Combine(backupTree, VersionControl.OnlineAutoBackupInfoFile);

                // The flag is set before Load so the read uses it turned off.
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RO_READ_BACKUP_TREE, false);
                this.WizardHost.Data.Load(READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_FILE, backupTree, false, true);

                //Load stored content in view
                this.userControlSourceSelection.LoadData(null);

                Mouse.OverrideCursor = null;
                bRetVal = true;
            }
            catch (COMException)
            {
                Mouse.OverrideCursor = null;
                bRetVal = false;
            }
            return bRetVal;
        }


        #endregion Functions to prepare media

        #region IDisposable Members

        /// <summary>
        /// Release unmanaged objects
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
