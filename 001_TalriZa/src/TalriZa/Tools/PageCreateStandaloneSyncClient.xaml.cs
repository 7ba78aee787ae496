/*
 * Wizard page that collects a target for a standalone sync client and, on finish, builds and
 * launches the job. Selection events from the embedded targets control copy the chosen path and
 * medium type into the page, and the device info only for an optical device. ValidateData accepts
 * any non-empty path and records the outcome in IsVisited, which raises PropertyChanged. SaveData
 * writes these values and fixed job settings into WizardHost.Data, saves the job to a file under
 * the cache files path and passes that file to the engine's task scheduler. NextPageID returns
 * WizardPageNone and the only button offered is Finish.
 */
namespace TalriZa.Tools
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Ellemex.Framework.Wpf;
    using NBBridgeLib;
    using NBEngineLib;
    using System;
    using System.Collections.Generic;
    using TalriZa.Common;
    using TalriZa.Wizard;
    using System.IO;
    using System.Runtime.InteropServices;

    public partial class PageCreateStandaloneSyncClient : Page, IWizardPage, INotifyPropertyChanged, System.IDisposable
    {
        #region Variables
        private bool setFocus;
        #endregion // Variables
        private bool bIsVisited;

        /// <summary>
        /// Holds only the Finish entry, added in the constructor; Buttons returns this same
        /// dictionary.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// Built during field initialization, so App.NBEngine must already be set when the page is
        /// constructed; its tool tip is added later by LoadToolTips.
        /// </summary>
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_NOW)
        };

        #region Constructor
        public PageCreateStandaloneSyncClient()
        {
            InitializeComponent();
            LoadToolTips();
            buttons.Add(WizardButtonType.Finish, nextButton);
            IsVisited = false;
        }
        #endregion // Constructor

        #region Properties
        public bool SetFocus
        {
            get
            {
                return this.setFocus;
            }
            // The setter moves focus to the fixed drives button whatever value is assigned, then
            // stores the value.
            set
            {
                userControlTargets.buttonFixedDrives.Focus();
                setFocus = value;
            }
        }

        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get
            {
                return WizardPage.CreateStandaloneSyncClient_TargetSelection;
            }
        }

        public string StepOverview
        {
            get
            {
                return string.Empty;
            }
        }

        public string StepDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_SYNCTOOL_DESC");
            }
        }

        public WizardPage NextPageID
        {
            get
            {
                return WizardPage.WizardPageNone;
            }
        }

        public IWizardHost WizardHost { get; set; }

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
                {

                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        public bool IsDataLoaded { get; set; }

        public Medium_Type MediumType { get; set; }

        /// <summary>
        /// Property used to denote the device info of the selected SCSI Device
        /// </summary>
        public ISCSIDeviceInfo DeviceInfo { get; set; }

        #endregion // Properties

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Methods

        /// <summary>
        /// Nothing is actually loaded; the first call only sets the flag, so this always returns
        /// true.
        /// </summary>
        public bool LoadData()
        {
            if (!IsDataLoaded)
            {
                IsDataLoaded = true;
            }

            return IsDataLoaded;
        }

        public bool ValidateData()
        {
            bool result = false;
            // Only emptiness is checked; the path is not tested for existence here.
            if (!string.IsNullOrEmpty(textBoxPath.Text))
            {
                result = true;
            }

            IsVisited = result;
          
            return result;
        }

        /// <summary>
        /// The order matters: job data is filled in, saved to a file, and only then handed to the
        /// task scheduler by that file's path. It returns false only when no scheduler is available
        /// or the task is already running, or when a COMException occurs. A failed start still
        /// returns true after a message.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            try
            {
                // DeviceInfo is set only by the optical device handler and cleared by the path
                // handler, so this collection is written only for an optical target.
                if (DeviceInfo != null)
                {
                    NBCollection deviceCollection = new NBEngineLib.NBCollection();
                    deviceCollection.Add(DeviceInfo);
                    WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SCSIDEVICES, deviceCollection);

                    if (deviceCollection != null)
                    {
                        UtilityFunctions.DisposeCOMObject(deviceCollection);
                        deviceCollection = null;
                    }
                }

                NBCollection targetPathsCollection = new NBEngineLib.NBCollection();
                if (targetPathsCollection == null)
                {
                    return false;
                }
                targetPathsCollection.Add(textBoxPath.Text);

                WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, targetPathsCollection);
                if (targetPathsCollection != null)
                {
                    UtilityFunctions.DisposeCOMObject(targetPathsCollection);
                    targetPathsCollection = null;
                }
                // TRGMEDIA first receives the raw MediumType; for hard disk and removable targets
                // it is overwritten just below.
                WizardHost.Data.SetProperty(
                         NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, MediumType);

                // MediaType
                if ((MediumType == Medium_Type.eHDD) || (MediumType == Medium_Type.eRemoveable))
                {
                    // A removable target is stored as eHDD, so it produces the same job media
                    // value as a hard disk, and no disc type is written for either.
                    WizardHost.Data.SetProperty(
                           NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, Medium_Type.eHDD);
                }
                else
                {
                    // For any other medium TRGMEDIA keeps MediumType and the disc type comes from
                    // the combo box text: exactly "CD" gives NB_Disc_Type_CD, while any other
                    // text, such as "DVD" or "cd", gives NB_Disc_Type_DVD.
                    string mediaType = (comboBoxMediaType.SelectedItem as ComboBoxItem).Content.ToString();
                    NB_Disc_Type mediaUsage = mediaType.Equals("CD") ? NB_Disc_Type.NB_Disc_Type_CD : NB_Disc_Type.NB_Disc_Type_DVD;
                    WizardHost.Data.SetProperty(
                            NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISCTYPE, mediaUsage);
                }

                string jobName = UtilityFunctions.LoadString("IDS_CREATE_STANDALONE_CLIENT");
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, NBEngineLib.JobType.eJobCreateSyncClient);
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, jobName);
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);
                // The job runs at logon and its start date is two days after saving; saving at
                // noon sets noon two days later.
                DateTime jobStartDate = DateTime.Now.AddDays(2.0);
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, jobStartDate);                
                string defaultJobPath = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                // The file name is fixed, so every run overwrites the same job file under the
                // cache path, and the running-task check below is tied to this one path.
                const string jobFileName = "StandaloneSyncClient.nji";
                defaultJobPath = Path.Combine(defaultJobPath, jobFileName);
                WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, defaultJobPath);

                // If App.NBEngine is null the job file is still saved but nothing is scheduled,
                // and the method returns true.
                if (App.NBEngine != null)
                {
                    INBTaskScheduler schedulerObj = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
                    if (schedulerObj == null)
                    {
                        return false;
                    }

                    schedulerObj.SetAppParams(defaultJobPath);

                    bool result = false;
                    // A task already running for the same job file is not replaced; the user is
                    // warned and false is returned after the scheduler object is released.
                    if (schedulerObj.IsTaskRunning(defaultJobPath))
                    {
                        CustomMessageBox.Show(string.Format(UtilityFunctions.LoadString("IDS_JOB_ALREADY_RUNNING"), UtilityFunctions.LoadString("IDS_CREATE_DATA_SYNC_CLIENT")), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        UtilityFunctions.DisposeCOMObject(schedulerObj);
                        return false;
                    }

                    // RunTask is tried only when CreateNewTask succeeded, so a failure in either
                    // step leads to the same message.
                    result = schedulerObj.CreateNewTask(defaultJobPath, string.Empty);
                    if (result && schedulerObj != null)
                    {
                        result = schedulerObj.RunTask(defaultJobPath);
                    }

                    if (!result)
                    {
                        string message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                        MessageBox.Show(message, EllemexApplication.Current.Name);
                    }

                    if (schedulerObj != null)
                    {
                        UtilityFunctions.DisposeCOMObject(schedulerObj);
                    }
                }
            }
            catch (COMException)
            {
                // A COM failure means the job was not created or started
                return false;
            }
            return true;
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }
        #endregion // Methods

        #region IDisposable Members

        /// <summary>
        /// Holds nothing to release; SaveData releases its COM objects itself.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region EventHandlers
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Columns 3 to 5 of the embedded targets grid are collapsed to zero width and two
            // target buttons made unfocusable, narrowing what this page offers.
            userControlTargets.gridTargets.ColumnDefinitions[3].Width = new GridLength(0);
            userControlTargets.gridTargets.ColumnDefinitions[4].Width = new GridLength(0);
            userControlTargets.gridTargets.ColumnDefinitions[5].Width = new GridLength(0);

            userControlTargets.buttonNetworkDrives.Focusable = false;
            userControlTargets.buttonOnlineStorage.Focusable = false;
            // The wizard host is passed on here rather than in the constructor, where its setter
            // cannot yet have run.
            userControlTargets.userControlTargets.WizardHost = WizardHost;
            userControlTargets.buttonFixedDrives.Focus();
        }

        private void SelectedTargetPath(object sender, RoutedEventArgs e)
        {
            // Choosing a plain path clears DeviceInfo so SaveData does not write a device left
            // over from an earlier optical selection.
            textBoxPath.Text = userControlTargets.SelectedTargetPath;
            DeviceInfo = null;
            MediumType = userControlTargets.MediumType;
            textBoxPath.Focus();
        }

        private void SelectedTargetOpticalDevice(object sender, RoutedEventArgs e)
        {
            textBoxPath.Text = userControlTargets.SelectedTargetPath;
            DeviceInfo = userControlTargets.SelectedDeviceInfo;
            MediumType = userControlTargets.MediumType;
            textBoxPath.Focus();            
        }
        #endregion

        #region Private Methods
        private void LoadToolTips()
        {
            this.nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_START_CREATION_OF_STANDALONE_SYNC_CLIENT"));
            textBoxPath.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SELECTEDDRIVE"));
            comboBoxMediaType.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_MEDIATYPE_FOR_SYNCLIENT_DISC"));
        }
        #endregion
    }    
}
