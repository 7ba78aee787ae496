namespace TalriZa.Tools
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using Ellemex.Framework.Wpf;
    using NBBridgeLib;
    using NBEngineLib;
    using TalriZa.Common;
    using TalriZa.Wizard;

    /// <summary>
    /// The page of the bootable disc wizard: the optical drive that gets the disaster recovery
    /// disc. Finish saves the job and hands it to the task scheduler, which runs it at once.
    /// </summary>
    public partial class PageCreateBootableDisc : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private bool bIsVisited;

        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();

        private WizardButtonInfo finishButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_NOW)
        };

        public PageCreateBootableDisc()
        {
            InitializeComponent();
            textBlockCreateBootableDiscDesc.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_BOOTABLE_DISC_DESC);
            // The page ends the wizard, so it has only a Finish button.
            buttons.Add(WizardButtonType.Finish, finishButton);
            IsVisited = false;
        }

        #region IWizardPage Members

        public bool SetFocus { get; set; }

        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.CreateBootableDisc_TargetSelection; }
        }

        public string StepOverview
        {
            get { return string.Empty; }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_BOOTABLE_DISC); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.WizardPageNone; }
        }

        public IWizardHost WizardHost { get; set; }

        public bool IsVisited
        {
            get { return this.bIsVisited; }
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

        /// <summary>
        /// The optical device picked in the targets control.
        /// </summary>
        public ISCSIDeviceInfo DeviceInfo { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool LoadData()
        {
            IsDataLoaded = true;
            return IsDataLoaded;
        }

        /// <summary>
        /// An optical drive must be picked.
        /// </summary>
        public bool ValidateData()
        {
            IsVisited = DeviceInfo != null;
            return IsVisited;
        }

        /// <summary>
        /// Writes the drive and disc type into the job, saves it in the cache folder and has the
        /// task scheduler create and run the task. False when no scheduler is there, the task is
        /// already running or an engine call fails.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            try
            {
                NBCollection deviceCollection = new NBCollection();
                deviceCollection.Add(DeviceInfo);
                WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SCSIDEVICES, deviceCollection);
                UtilityFunctions.DisposeCOMObject(deviceCollection);

                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, Medium_Type.eCD);
                NB_Disc_Type discType = comboBoxMediaType.SelectedIndex == 0 ? NB_Disc_Type.NB_Disc_Type_CD : NB_Disc_Type.NB_Disc_Type_DVD;
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISCTYPE, discType);
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobCreateBootDisc);
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_BOOTABLE_DISC));

                string jobPath = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                jobPath = Path.Combine(jobPath, "BootableDisc.nji");
                // The scheduler finds the job only by this file, so it is saved first.
                WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, jobPath);

                INBTaskScheduler schedulerObj = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER) as INBTaskScheduler;
                if (schedulerObj == null)
                {
                    return false;
                }
                schedulerObj.SetAppParams(jobPath);

                if (schedulerObj.IsTaskRunning(jobPath))
                {
                    CustomMessageBox.Show(string.Format(UtilityFunctions.LoadString("IDS_JOB_ALREADY_RUNNING"), App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_BOOTABLE_DISC)), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    UtilityFunctions.DisposeCOMObject(schedulerObj);
                    return false;
                }

                bool result = schedulerObj.CreateNewTask(jobPath, string.Empty);
                if (result)
                {
                    result = schedulerObj.RunTask(jobPath);
                }
                if (!result)
                {
                    MessageBox.Show(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER), EllemexApplication.Current.Name);
                }
                UtilityFunctions.DisposeCOMObject(schedulerObj);
            }
            catch (COMException)
            {
                // As on the standalone sync client page, a COM failure means the job was not
                // created or started.
                return false;
            }
            return true;
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        #endregion

        /// <summary>
        /// The page holds no engine object between calls.
        /// </summary>
        public void Dispose()
        {
        }

        #region EventHandlers

        /// <summary>
        /// Only the optical drives column of the targets stays visible.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            userControlTargets.gridTargets.ColumnDefinitions[0].Width = new GridLength(0);
            for (int column = 2; column < userControlTargets.gridTargets.ColumnDefinitions.Count; column++)
            {
                userControlTargets.gridTargets.ColumnDefinitions[column].Width = new GridLength(0);
            }
            userControlTargets.userControlTargets.WizardHost = WizardHost;
            userControlTargets.buttonOpticalDrives.Focus();
        }

        private void SelectedTargetOpticalDevice(object sender, RoutedEventArgs e)
        {
            textBoxPath.Text = userControlTargets.SelectedTargetPath;
            DeviceInfo = userControlTargets.SelectedDeviceInfo;
        }

        #endregion
    }
}
