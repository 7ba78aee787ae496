/*
 * Lets the user choose where a drive image is restored: back onto the source's own location, or
 * onto another disk or partition picked in the targets control. LoadData finds the active source
 * item in the job's drive collection and notes whether it is a whole disk. Page_Loaded then
 * creates a partition manager and, once a wait window has been drawn, fills the targets control
 * from the computer's live drive collection. ValidateData checks the chosen target for size,
 * location and active-partition rules, asks the user where needed, and lets the partition manager
 * lay out the restore. SaveData writes the chosen disk's items and the restore flags into the job
 * data and, when executing, saves a template and starts it as a scheduled task; it and Dispose
 * release the COM objects held in fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using NBEngineLib;
using NBBridgeLib;
using TalriZa.Common;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for Pageproc_drive_targetselection.xaml.
    /// </summary>
    public partial class PageDriveTargetSelection : System.Windows.Controls.Page, TalriZa.Wizard.IWizardPage, INotifyPropertyChanged, IDisposable
    {
        #region Fields / Properties
        /// <summary>
        /// Registered as a dependency property with a default of false, so the value can take part
        /// in property bindings and change notification; the constructor sets it to true only when
        /// the restricted usage level of the drive-image-as-target feature is allowed.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsAdancedOptionRestrictedProperty =
        System.Windows.DependencyProperty.Register("IsAdancedOptionRestricted", typeof(bool), typeof(PageDriveTargetSelection),
        new System.Windows.UIPropertyMetadata(false));

        /// <summary>
        /// CLR wrapper over the dependency property; reads and writes go through GetValue and
        /// SetValue, so the property system stays the one store of the value.
        /// </summary>
        public bool IsAdancedOptionRestricted
        {
            get
            {
                return (bool)this.GetValue(IsAdancedOptionRestrictedProperty);
            }
            set
            {
                this.SetValue(IsAdancedOptionRestrictedProperty, value);
            }
        }

        /// <summary>
        /// Set by LoadPartitionManager from the targets control's result; true when that control
        /// reports the source among the live drives, which is what enables the original-path radio
        /// button.
        /// </summary>
        bool IsOrignalSourceValid { get; set; }
        /// <summary>
        /// True when the active source item of the job is a whole disk rather than a partition.
        /// Most lookups branch on it: disk sources match disk items by path, partition sources
        /// match partition items by size and sectors.
        /// </summary>
        bool IsDiskAsSource { get; set; }

        /// <summary>
        /// Holds the wait window only while a drive read is queued; the queued work closes it and
        /// sets it back to null.
        /// </summary>
        TalriZa.Common.WindowWait waitWindow;
        /// <summary>
        /// Re-entry guard for LoadDriveInformation, set before the read is queued and cleared when
        /// the queued work ends.
        /// </summary>
        bool _isLoadingDriversInfo;
        #endregion  Fields / Properties
        

        /// <summary>
        /// Button List 
        /// </summary>
        Dictionary<TalriZa.Wizard.WizardButtonType, Wizard.WizardButtonInfo> buttons = new Dictionary<Wizard.WizardButtonType, Wizard.WizardButtonInfo>();
        /// <summary>
        /// Back button
        /// </summary>
        Wizard.WizardButtonInfo backButton = new Wizard.WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_BBACK)
        };
        /// <summary>
        /// Next button button
        /// </summary>
        Wizard.WizardButtonInfo nextButton = new Wizard.WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_WIA_START_AC)//"Start Restore"
        };
        #region Constructor
        /// <summary>
        /// Builds the page with both wizard buttons enabled, the visited and loaded flags cleared,
        /// and the expert options shown, hidden or restricted according to the license checks
        /// below.
        /// </summary>
        public PageDriveTargetSelection()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, since the tooltips are attached to the named
            // controls it creates.
            this.LoadToolTips();
            //Register the buttons to be visible 
            this.buttons.Add(Wizard.WizardButtonType.Back, backButton);
            // The start-restore button is registered under the Finish key, so the host shows it as
            // the button that ends the wizard.
            this.buttons.Add(Wizard.WizardButtonType.Finish, nextButton);

            // LoadData later sets both flags to true; until then the template load in LoadData
            // still has to run.
            this.IsVisited = false;
            this.IsDataLoaded = false;

            this.IsOrignalSourceValid = false;
            this.IsDiskAsSource = false;

            // Hide this option if top level features is not licensed.
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_RESTORE_DRIVE_IMAGE_AS_TARGET, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ENABLE) == false)
            {
                // When the feature's enable level is not allowed, the expert options expander is
                // collapsed and the restricted check is skipped entirely.
                this.expanderExpertOptions.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Disable the option if expert level feature is not licensed.
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_RESTORE_DRIVE_IMAGE_AS_TARGET, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTED) == true)
                {
                    // Only reached when the feature is enabled; a positive check at the restricted
                    // level flips the dependency property for the expert options.
                    this.IsAdancedOptionRestricted = true;
                }
            }
        }
        #endregion Constructor
        #region Selection handling
        /// <summary>
        ///  Selection of target type
        /// </summary>
        DriveBackupItem SourceDriveInfo = null;
        /// <summary>
        /// Created in Page_Loaded, initialized on first use in LoadPartitionManager, and
        /// uninitialized and released in SaveData or Dispose; ValidateData only calls Create on it
        /// while it is non-null.
        /// </summary>
        IPartitionManager PartitionManager = null;
        /// <summary>
        /// Live disks and partitions read from the partition manager. Every target lookup on this
        /// page scans it in collection order, so the order in which disk items precede their
        /// partitions matters to GetSelectedDiskNumber and IsVlidDiskIsSelected. Null until the
        /// first successful read.
        /// </summary>
        INBCollection TargetDriveCollection = null;

        #endregion COM : Selection handling

        #region IWizardPage implementation
        /// <summary>
        /// Backing field of SetFocus; storing it has no effect of its own, the focus move happens
        /// in the setter.
        /// </summary>
        public bool setFocus = false;
        public string CurrentPageNumber { get { return "2"; } }
        public NBEngineLib.WizardPage CurrentPageId { get { return NBEngineLib.WizardPage.NBWIZ_PAGE_DRIVERESTORE_PARTITION_DETAILS; } }

        /// <summary>
        /// Any assignment, true or false, moves keyboard focus to whichever radio button is
        /// checked, and the custom-path button when neither is.
        /// </summary>
        public bool SetFocus
        {
            get
            {
                return setFocus;
            }
            set
            {
                if (radioButtonOrignalPath.IsChecked == true)
                {
                    this.radioButtonOrignalPath.Focus();
                }
                else
                {
                    this.radioButtonCustomPath.Focus();
                }
                setFocus = value;
            }
        }

        public string StepOverview { get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_DRIVE_TARGET_SELECTION_TITLE); } }
        public string StepDescription { get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_DRIVE_TARGET_SELECTION_INFORMATION); } }
        public NBEngineLib.WizardPage NextPageID { get { return NBEngineLib.WizardPage.NBWIZ_PAGE_DRIVERESTORE_PARTITION_DETAILS; } }
        public TalriZa.Wizard.IWizardHost WizardHost { get; set; }

        bool bIsVisited = false;
        /// <summary>
        /// Raises PropertyChanged on every assignment, including one that leaves the value
        /// unchanged.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return bIsVisited;
            }
            set
            {
                bIsVisited = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        //Whether data for the page is loaded.
        public bool IsDataLoaded { get; set; }

        /// <summary>
        /// Raised only by the IsVisited setter.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Loads the data for the page. This method needs to be called once to initialize the field.
        /// </summary>
        /// <returns>true if successful.</returns>
        public bool LoadData()
        {
            try
            {
                // The stored drive restore template is read only on the first call, so expert
                // options chosen by the user survive a return to this page.
                if (this.IsDataLoaded == false)
                {
                    JobData JobData = new JobDataClass();
                    if (JobData != null)
                    {
                        //Loads the stored template information eg pathname list for restore, progress log flag etc
                        if (JobData.Load(READ_DATA_TYPES.READ_DATA_FROM_JOBFILE,
                                                "DriveRestoreTemplateFile.nji", false) == NB_ERROR_CODE.NB_NoError)
                        {
                            //Store the engine pointer to parent
                            this.userControlExpertOptions.WizardHost = this.WizardHost;
                            // The expert options control needs WizardHost set first; it reads its
                            // initial settings from the template job data.
                            this.userControlExpertOptions.LoadData(JobData);
                        }
                        // The temporary job data is released as soon as the expert options have
                        // read it; it is not kept in a field.
                        UtilityFunctions.DisposeCOMObject(JobData); JobData = null;
                    }
                }
                // The source side comes from the job data of the wizard, not from the partition
                // manager; a null collection ends the method with false before the loaded flags
                // are set.
                INBCollection Collection = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_DRIVES_COLLECTION) as INBCollection;
                if (Collection == null)
                {
                    return false;
                }

                // Reset first, so a second call can turn a disk source back into a partition
                // source.
                this.IsDiskAsSource = false;
                // Each item whose drive state is true replaces SourceDriveInfo, so the last active
                // partition wins unless an active disk item is met, which stops the loop. For
                // example, items [partition A active, partition C active] give C; [partition A
                // active, disk B active, partition C active] give disk B with IsDiskAsSource true.
                for (UInt64 nInd = 0; nInd < (UInt64)Collection.GetCount(); nInd++)
                {
                    DriveBackupItem DriveInfo = Collection.At(nInd) as DriveBackupItem;
                    if (DriveInfo == null)
                    {
                        continue;
                    }
                    bool bActiveState = (bool)DriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE);
                    if (bActiveState == true)
                    {
                        SourceDriveInfo = null;
                        SourceDriveInfo = DriveInfo;
                        bool bIsDisk = (bool)DriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);
                        if (bIsDisk == true)
                        {
                            IsDiskAsSource = true;
                            // The label of the target list is changed only for disk sources;
                            // partition sources keep the text set up with the control.
                            this.textBlockPartitions.Text = UtilityFunctions.LoadString("IDS_DRIVE_SOURCE_DISK");
                            break;
                        }
                    }
                }

                // Only the collection is released here; the item kept in SourceDriveInfo is
                // released in Dispose.
                UtilityFunctions.DisposeCOMObject(Collection); Collection = null;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            // Reached also after a COM or other exception, so the page counts as loaded and
            // visited and true is returned unless the collection was null.
            this.IsDataLoaded = true;
            this.IsVisited = true;
            return this.IsDataLoaded;
        }

        /// <summary>
        /// Validates the data for the page. Also updates the underlying Preferences COM object for the data entered in the page.
        /// </summary>
        /// <returns>true if the data is valid.</returns>
        public bool ValidateData()
        {
            // To control the Retsore Button
            bool bRetVal = true;
            try
            {
                // Retrieving application name
                string appTitle = App.AppTitle;
                string message = "";

                // First check: the selected path must match a live item of the right kind, a disk
                // for a disk source and a partition for a partition source.
                if (this.IsProperTargetIsSelected() == false)
                {
                    if (this.IsDiskAsSource)
                    {
                        message = UtilityFunctions.LoadString("IDS_HARD_DISK_ERROR_MSG");
                    }
                    else
                    {
                        message = UtilityFunctions.LoadString("IDS_PARTITION_ERROR_MSG");
                    }

                    // The box is shown when either the title or the message has text; only when
                    // both are empty is the failure silent.
                    if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                    {
                        // Show the message in the messge box.
                        CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return false;
                }

                if (this.SourceDriveInfo != null)
                {
                    // The size check runs only for a target picked by the user; the original
                    // location is taken to fit the image.
                    if (this.radioButtonCustomPath.IsChecked == true)
                    {
                        long nSourceSize = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_TOTAL_SIZE);

                        // Bootable or locked partitions and whole disks are compared by their full
                        // size (NB_DBI_SIZE) rather than the total size read first.
                        bool bIsBootable = (bool)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_BOOTABLE);
                        bool bIsVolumeLocked = (bool)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_LOCKED);

                        if (bIsBootable == true || bIsVolumeLocked == true || this.IsDiskAsSource)
                        {
                            nSourceSize = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);
                        }

                        // A negative size counts as no usable selection. Example: a source of 50
                        // GB against a target of 40 GB fails here with the small-target message.
                        if ((this.userControlTargetsDevice.SelectedTargetSize < 0) || (this.userControlTargetsDevice.SelectedTargetSize < nSourceSize))
                        {
                            message = UtilityFunctions.LoadString("IDS_DRIVE_RESTORE_SMALL_TARGET_ERROR");
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                // Show the message in the messge box.
                                CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return false;
                        }
                    }
                }

                // -1 means no live item matched the selected target, which is also what
                // GetSelectedDiskNumber returns on any exception.
                int nDiskNumber = this.GetSelectedDiskNumber();
                if (nDiskNumber < 0) // Disk number so that it can be identified when user click on restore button.
                {
                    message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_TARGET_NOT_SELECTED_FOR_RESTORE);
                    if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                    {
                        // Show the message in the messge box.
                        CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return false;
                }


                // Disk sources check every partition on the chosen disk through
                // IsVlidDiskIsSelected; partition sources check the one selected path.
                TalriZa.Wizard.TARGET_PART_RESULT nRet = TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionValid;
                if (this.IsDiskAsSource)
                {
                    nRet = IsVlidDiskIsSelected();
                }
                else
                {
                    nRet = IsValidTarget(this.textBlockSelectedTarget.Text);
                }

                // Outcomes fall into three groups: valid continues; active image, system,
                // eTargetPartitionBIU and eTargetPartitionBIUCache show an error and fail; the
                // active cases ask Yes or No and continue or fail on the answer.
                switch (nRet)
                {
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionValid:
                        {
                            break;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionActiveImage:
                        {
                            bRetVal = false;
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_TARGET_IS_ACTIVE_IMAGE_PARTITION);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                // Show the message in the messge box.
                                CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return bRetVal;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionActiveWithRunningOS:
                        {
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_TARGET_IS_ACTIVE_PARTITION_WITH_OS);
                            // With both title and message empty the question is skipped and
                            // validation carries on as if the user had said Yes.
                            if (string.IsNullOrEmpty(appTitle) && string.IsNullOrEmpty(message))
                            {
                                break;
                            }

                            if (CustomMessageBox.Show(message, appTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                            {
                                return false;
                            }
                            break;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionActive:
                        {
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_CFG_RESTORE_DISK_CONSEQ_WARN_ACTIVE);
                            // Same rule as above: an empty title and message let validation go on
                            // without asking.
                            if (string.IsNullOrEmpty(appTitle) && string.IsNullOrEmpty(message))
                            {
                                break;
                            }

                            // Show the message in the messge box.
                            if (CustomMessageBox.Show(message, appTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                            {
                                return false;
                            }
                            break;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionOS:
                        {
                            bRetVal = false;
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_WIA_CANT_RESTORE_OVER_SYSTEM);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                // Show the message in the messge box.
                                CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return bRetVal;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionBIU:
                        {
                            bRetVal = false;
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_WIA_CANT_RESTORE_OVER_BING_INSTALLED);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                // Show the message in the messge box.
                                CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return bRetVal;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetPartitionBIUCache:
                        {
                            bRetVal = false;
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_WIA_CANT_RESTORE_OVER_BING_CACHE_LOCATION);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                // Show the message in the messge box.
                                CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return bRetVal;
                        }
                    // A Yes here returns true at once, so the boot-record check, the partition
                    // manager layout and the expert options validation below do not run for this
                    // outcome.
                    case Wizard.TARGET_PART_RESULT.eTargetHasOtherActiveRunningOS:
                        {
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_ANOTHER_ACTIVE_DESTINATION_WITH_OS);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                if (CustomMessageBox.Show(message, appTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                    case Wizard.TARGET_PART_RESULT.eTargetHasOtherActive:
                        {
                            // Starts as No, so when neither title nor message has text and no box
                            // appears, the method returns false.
                            MessageBoxResult msgResult = MessageBoxResult.No;
                            message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_ANOTHER_ACTIVE_DESTINATION);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                msgResult = CustomMessageBox.Show(message, appTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);
                            }
                            // Both No and Cancel end validation with false; only Yes falls through
                            // to the later checks.
                            if (msgResult == MessageBoxResult.No)
                            {
                                return false;
                            }
                            else if (msgResult == MessageBoxResult.Cancel)
                            {
                                return false;
                            }
                            break;
                        }
                    default:
                        {
                            bRetVal = false;
                            break;
                        }
                }
                // Only the default branch reaches here with bRetVal false, which covers
                // eTargetPartitionFailed and any other unlisted result.
                if (bRetVal == false)
                {
                    message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_TARGET_NOT_SELECTED_FOR_RESTORE);
                    if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                    {
                        // Show the message in the messge box.
                        CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return bRetVal;
                }
                // The partition manager layout runs only for partition sources; disk sources go
                // straight to the expert options check.
                if (this.PartitionManager != null && this.SourceDriveInfo != null && (!this.IsDiskAsSource))
                {
                    // Validation for original source
                    DriveBackupItem TargetDriveItem = this.GetTargetDriveItem(nDiskNumber);
                    if (TargetDriveItem != null)
                    {
                        // Check MBR is choosen...
                        bool bBootable = (bool)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_ACTIVE_STATE);
                        // Start sectors of the source and target partitions are compared, although
                        // the local names speak of boot record sizes.
                        long sourceMBRSize = (Int64)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                        long selectedMBRSize = (Int64)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);

                        //Restors the boot record may cause problem when the target disk contains a GPT disk.
                        bool bIsGPT = (bool)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_GPT);
                        // The warning needs an active source, differing start sectors, and a
                        // target disk that holds at least one non-GPT partition (IsTargetDiskEmpty
                        // returns false).
                        if (bBootable && (sourceMBRSize != selectedMBRSize) && (!IsTargetDiskEmpty()))
                        {
                            // ignore the warning if Advanced 4K Format Disk comparability
                            if ( !(sourceMBRSize == 2048 && selectedMBRSize == 63 && bIsGPT ) )
                            {
                                message = App.NBEngine.LoadString(NBRES_RESID.NBRES_ID_RESTORE_DIFFERENT_MBR_DRIVE);
                                if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                                {
                                    if (CustomMessageBox.Show(message, appTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                        // Create is given the wizard's job data together with the source and
                        // target items; only a non-success result is acted on here.
                        DRIVE_RESULT nRetVal = this.PartitionManager.Create((JobData)this.WizardHost.Data, this.SourceDriveInfo, TargetDriveItem);
                        if (nRetVal != DRIVE_RESULT.DRIVE_RESULT_SUCCESS)
                        {
                            NBRES_RESID stReason = NBRES_RESID.NBRES_ID_RESTORE_UNABLE_TO_RESTORE;
                            // Four known results map to their own messages; any other failure code
                            // falls back to the general unable-to-restore message.
                            switch (nRetVal)
                            {
                                case DRIVE_RESULT.DRIVE_RESULT_TARGET_PARTITION_TOO_SMALL: //The size of the target partition is less than the image partition
                                    {
                                        stReason = NBRES_RESID.NBRES_ID_RESTORE_TARGET_PART_SIZE_SMALL;
                                        break;
                                    }
                                case DRIVE_RESULT.DRIVE_RESULT_SOURCE_SIZE_GREATER_THAN_TARGET:
                                    {
                                        stReason = NBRES_RESID.NBRES_ID_RESTORE_SMALL_TARGET;
                                        break;
                                    }
                                case DRIVE_RESULT.DRIVE_RESULT_SKIP_PE_RESTORE:
                                    {
                                        stReason = NBRES_RESID.NBRES_ID_RESTORE_SKIP_PE;
                                        break;
                                    }
                                case DRIVE_RESULT.DRIVE_RESULT_CANCELLED_RESTORE: //The restore was cancelled by choosing not to delete an existing partition
                                    {
                                        stReason = NBRES_RESID.NBRES_ID_RESTORE_PE_CANCELLED;
                                        break;
                                    }
                                default:
                                    {
                                        stReason = NBRES_RESID.NBRES_ID_RESTORE_UNABLE_TO_RESTORE;
                                        break;
                                    }
                            }

                            message = App.NBEngine.LoadString(stReason);
                            if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                            {
                                // Show the message in the messge box.
                                CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return false;
                        }
                    }

                }
                // Runs last, so expert settings are checked only once the target itself is
                // accepted; any exception during validation yields false.
                bRetVal = this.userControlExpertOptions.ValidateData();
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            return bRetVal;
        }


        /// <summary>
        /// Returns true when every item of the selected disk is a GPT item or the disk item itself,
        /// and false when the disk has no items or any non-GPT partition. Exceptions end the scan
        /// and count as empty.
        /// </summary>
        private bool IsTargetDiskEmpty()
        {
            // GetSelectedDriveItems also sets the drive state of the items it collects, so this
            // check writes those flags as a side effect.
            INBCollection _TargetItems = this.GetSelectedDriveItems(this.GetSelectedDiskNumber());
            try
            {
                if (_TargetItems == null || _TargetItems.GetCount() <= 0)
                {
                    return false;
                }
                for (UInt64 nInd = 0; nInd < (UInt64)_TargetItems.GetCount(); nInd++)
                {
                    DriveBackupItem LiveDriveItem = _TargetItems.At(nInd) as DriveBackupItem;
                    if (LiveDriveItem != null)
                    {
                        bool bIsGPT = (bool)LiveDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_GPT);
                        bool bIsDisk = (bool)LiveDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);

                        if (bIsGPT == false && bIsDisk == false)
                        {
                            UtilityFunctions.DisposeCOMObject(_TargetItems);  _TargetItems = null;
                            return false;
                        }
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }

            UtilityFunctions.DisposeCOMObject(_TargetItems); _TargetItems = null;
            return true;
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="isExecute"></param>
        /// <returns></returns>
        public bool SaveData(bool isExecute)
        {
            try
            {
                // The chosen disk's items come back with their drive state set: for a partition
                // source only the matching partition is true, for a disk source only the disk item
                // is.
                INBCollection _TargetItems = this.GetSelectedDriveItems(this.GetSelectedDiskNumber());
                if (_TargetItems == null)
                {
                    return false;
                }

                // The target items become the job's restore target devices; the local collection
                // is released right after handing it to the job data.
                this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_RESTORETARGET_DEVICES_COLLECTION, _TargetItems);
                UtilityFunctions.DisposeCOMObject(_TargetItems); _TargetItems = null;

                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOB_RESTORE_FROM_DRIVES, true);

                // Each radio button is checked separately; when neither is checked the
                // original-path flag in the job data is left as it was.
                if (this.radioButtonOrignalPath.IsChecked == true)
                {
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_RESTORE_TO_ORIGINAL_PATH, true);
                }

                if (this.radioButtonCustomPath.IsChecked == true)
                {
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_RESTORE_TO_ORIGINAL_PATH, false);
                }

                // The expert options write their settings into the job for the drive restore type
                // before the job type itself is set.
                userControlExpertOptions.SaveData(JobType.NB_JOB_TYPE_DRIVE_RESTORE);

                //Set the settings for running the restore job.
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_JOBTYPE, JobType.NB_JOB_TYPE_DRIVE_RESTORE);

                //Set whether restore started from wizard.
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_RESTORE_FROM_WIZARD, true);
                if (App.NBEngine != null)
                {
                    // Without isExecute only the job data is updated; the template file and the
                    // task are made only when the restore is to run.
                    if (isExecute == true)
                    {
                        INBTaskScheduler TaskScheduler = null;
                        TaskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINESTRING_TASKSCHEDULER);
                        if (TaskScheduler == null)
                        {
                            return false;
                        }

                        string strTempLocation = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFS_STRING_TEMPLATE_LOC) as string;

                        // A unique template name is built from the prefix, the current time and
                        // the .nji extension; the same name is stored in the job data.
                        string temp_template = UtilityFunctions.CreateUniqueFileName("DriveRestore", DateTime.Now, ".nji");

                        this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOB_TEMPLATENAME, temp_template);
                        this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_RESTORETIME, DateTime.Now);

                        // The full path places the template in the preferences' template folder;
                        // SetAppParams is given this path before the job data is saved to it.
                        strTempLocation = Path.Combine(strTempLocation, temp_template);

                        // Sets the name of this template in the calling process's parameters.
                        TaskScheduler.SetAppParams(strTempLocation);
                        // Save the template file into Task folder for TaskEngine to do the backup later...
                        this.WizardHost.Data.Save(READ_DATA_TYPES.READ_DATA_FROM_ALL, strTempLocation);
                        // A task is created only when none exists for the path, and only a newly
                        // created task is run; an existing task is left as it is.
                        bool bIsReateTask = false;
                        if (TaskScheduler.IsTaskExist(strTempLocation) == false)// if already task exist dont create task
                        {
                            // Creates a Task and sets the required operation

                            bIsReateTask = TaskScheduler.CreateNewTask(strTempLocation, "");
                        }
                        // The scheduler task name is the template file name without folder or
                        // extension.
                        string stTaskScheduler = Path.GetFileNameWithoutExtension(strTempLocation);
                        if (bIsReateTask == true)
                        {
                            // Starts the task with the specified name,Runs an existing Task  immediately
                            TaskScheduler.RunTask(stTaskScheduler);
                        }
                        if (TaskScheduler != null) { UtilityFunctions.DisposeCOMObject(TaskScheduler); TaskScheduler = null; }
                    }
                }

                //Clean up
                if (TargetDriveCollection != null) { UtilityFunctions.DisposeCOMObject(TargetDriveCollection); TargetDriveCollection = null; }
                if (PartitionManager != null)
                {
                    PartitionManager.Uninitialize();
                    UtilityFunctions.DisposeCOMObject(PartitionManager); PartitionManager = null;
                }
            }
            catch (COMException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retrieves the buttons to be made visible on this page.
        /// This dictionary should at least have an entry for back and finish buttons. The key should
        /// be the TalriZa.Wizard.WizardButtonType enum.
        /// </summary>
        /// <value></value>
        public Dictionary<TalriZa.Wizard.WizardButtonType, Wizard.WizardButtonInfo> Buttons { get { return this.buttons; } }

        /// <summary>
        /// Inherited from IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            //Dispose the source drive item that we have got it from the collection
            UtilityFunctions.DisposeCOMObject(this.SourceDriveInfo);
            // The partition manager is uninitialized before release, the same order SaveData uses.
            if (this.TargetDriveCollection != null) { UtilityFunctions.DisposeCOMObject(this.TargetDriveCollection); }
            if (this.PartitionManager != null)
            {
                this.PartitionManager.Uninitialize();
                UtilityFunctions.DisposeCOMObject(this.PartitionManager); this.PartitionManager = null;
            }

            // The expert options control releases its own objects.
            this.userControlExpertOptions.DisposeObject();
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Page loaded event to update the information list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Columns 1, 3 and 4 of the shared targets grid are given zero width, leaving only the
            // columns this page uses.
            this.userControlTargetsDevice.gridTargets.ColumnDefinitions[1].Width = new GridLength(0);
            this.userControlTargetsDevice.gridTargets.ColumnDefinitions[3].Width = new GridLength(0);
            this.userControlTargetsDevice.gridTargets.ColumnDefinitions[4].Width = new GridLength(0);

            // Of the four device buttons only the fixed-drive one stays in the tab order.
            this.userControlTargetsDevice.buttonFixedDrives.Focusable = true;
            this.userControlTargetsDevice.buttonNetworkDrives.Focusable = false;
            this.userControlTargetsDevice.buttonOnlineStorage.Focusable = false; ;
            this.userControlTargetsDevice.buttonOpticalDrives.Focusable = false;

            this.userControlTargetsDevice.userControlTargets.WizardHost = this.WizardHost;

            try
            {
                // A manager kept from an earlier load is reused; SaveData nulls it, so a reload
                // after saving creates a new one.
                if (this.PartitionManager == null)
                {
                    this.PartitionManager = new PartitionManagerClass();
                }

                // A COM error while creating the manager is swallowed; the radio focus below still
                // runs.
                this.LoadDriveInformation();
            }
            catch (COMException)
            {
            }
            if (this.radioButtonOrignalPath.IsChecked == true)
            {
                this.radioButtonOrignalPath.Focus();
            }
            else
            {
                this.radioButtonCustomPath.Focus();
            }
        }

        /// <summary>
        /// Reads the computer's drives through the partition manager and offers the targets; a wait
        /// window shows meanwhile. A read still running is not started twice.
        /// </summary>
        private void LoadDriveInformation()
        {
            // A read already queued is not started again; the flag is cleared only by the queued
            // work.
            if (this._isLoadingDriversInfo)
            {
                return;
            }
            this._isLoadingDriversInfo = true;
            this.waitWindow = new TalriZa.Common.WindowWait();
            this.waitWindow.Title = App.AppTitle;
            this.waitWindow.textBlockText.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PLEASE_WAIT);
            this.waitWindow.Owner = Window.GetWindow(this);
            // Show is not modal, so the method returns and the dispatcher can draw the window
            // before the queued work runs.
            this.waitWindow.Show();
            // At background priority the wait window is drawn before the drives are read.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new LoadFromPartitionManagerDelegate(delegate
            {
                // LoadPartitionManager catches its own exceptions, so the flag is always reset and
                // the wait window closed after it.
                this.LoadPartitionManager();
                this._isLoadingDriversInfo = false;
                this.waitWindow.Close();
                this.waitWindow = null;
            }));
        }

        /// <summary>
        /// Delegate type used to queue LoadPartitionManager on the dispatcher.
        /// </summary>
        delegate void LoadFromPartitionManagerDelegate();
        void LoadPartitionManager()
        {
            try
            {
                string strSource = "";
                if (this.PartitionManager == null)
                {
                    return;
                }

                // The manager is initialized only while no collection is held, so later loads
                // reuse the collection already read; a failed Initialize leaves it null.
                if ((TargetDriveCollection == null) && PartitionManager.Initialize() == true)
                {
                    TargetDriveCollection = PartitionManager.GetCollection(NB_PARTITION_MANAGER_COLLECTION_TYPE.NB_PM_DRIVES_COLLECTION) as INBCollection;
                }
                // With no live drives nothing on the page changes, including the radio buttons and
                // the selected target.
                if (TargetDriveCollection == null || TargetDriveCollection.GetCount() <= 0)
                {
                    return;
                }

                // The targets control fills its list from the live collection and reports through
                // strSource where it found the source.
                this.IsOrignalSourceValid = this.userControlTargetsDevice.LoadDrivesPartitionManager(
                                            TargetDriveCollection,
                                            this.SourceDriveInfo,
                                            ref strSource);
                if (this.IsOrignalSourceValid == true && string.IsNullOrEmpty(strSource) == false)
                {
                    if (this.IsDiskAsSource == false)
                    {
                        //Note - Always display Volume with ":" or "\" (i.e. C:\), not with both(i.e. C:\:)
                        strSource = strSource.TrimEnd(new char[] { '\\' });
                        strSource = strSource.TrimEnd(new char[] { ':' });
                        strSource += ':';
                        strSource += '\\';
                    }
                    this.textBlockSourceDrive.Text = strSource;
                    this.textBlockSelectedTarget.Text = strSource;
                    // The info panel's restore target follows the selected target from the start.
                    this.WizardHost.UserControlInfoPanel.Info.RestoreTargetPath = strSource;
                    
                    // Checking the radio button runs radioButtonOrignalPath_Checked, which
                    // disables the targets control and copies the source text into the selected
                    // target.
                    this.radioButtonOrignalPath.IsChecked = true;
                    this.radioButtonOrignalPath.Focus();
                    this.radioButtonOrignalPath.IsEnabled = true;
                    this.textBlockSelectedTarget.Visibility = Visibility.Visible;
                    this.imageSelectedTargetDrive.Visibility = Visibility.Visible;
                }
                else
                {
                    // When the source is not found among the live drives, the selected target is
                    // cleared and only a display name for the source is set.
                    this.textBlockSelectedTarget.Text = string.Empty;
                    this.textBlockSourceDrive.Text = string.Empty;
                    this.WizardHost.UserControlInfoPanel.Info.RestoreTargetPath = string.Empty;
                    if (this.SourceDriveInfo != null)
                    {
                        // Display name fallback: drive path, then volume label, then volume GUID;
                        // if all are empty the source text stays empty.
                        string stDriveRoot = (string)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_DRIVE_PATH);
                        if (string.IsNullOrEmpty(stDriveRoot))
                        {
                            stDriveRoot = (string)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_VOLUME_LABEL);
                        }
                        if (string.IsNullOrEmpty(stDriveRoot))
                        {
                            stDriveRoot = (string)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_VOLUME_GUID);
                        }

                        if (string.IsNullOrEmpty(stDriveRoot) == false)
                        {
                            this.textBlockSourceDrive.Text = stDriveRoot;
                        }
                    }
                    // The original option is disabled and the custom one checked, so the user has
                    // to pick a target in the control.
                    this.radioButtonOrignalPath.IsChecked = false;
                    this.radioButtonOrignalPath.IsEnabled = false;
                    this.radioButtonCustomPath.IsChecked = true;
                    this.radioButtonCustomPath.Focus();
                    this.imageSelectedTargetDrive.Visibility = Visibility.Hidden;
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Copies the control's selected path into the page; an empty path leaves the check image
        /// and the info panel as they were.
        /// </summary>
        private void SelectedTargetPath(object sender, RoutedEventArgs e)
        {
            this.textBlockSelectedTarget.Text = userControlTargetsDevice.SelectedTargetPath;
            if (string.IsNullOrEmpty(this.textBlockSelectedTarget.Text) == false)
            {
                this.imageSelectedTargetDrive.Visibility = Visibility.Visible;
                this.WizardHost.UserControlInfoPanel.Info.RestoreTargetPath = this.textBlockSelectedTarget.Text;
            }
            // Focus moves on to the expert options once a target is picked.
            expanderExpertOptions.Focus();
        }
        #endregion

        /// <summary>
        /// Choosing the original location locks the targets control and shows the source as the
        /// selected target, so later lookups match by the source's size and sectors.
        /// </summary>
        private void radioButtonOrignalPath_Checked(object sender, RoutedEventArgs e)
        {
            userControlTargetsDevice.IsEnabled = false;
            this.radioButtonOrignalPath.IsChecked = true;
            this.textBlockSelectedTarget.Visibility = Visibility.Visible;
            this.textBlockSelectedTarget.Text = this.textBlockSourceDrive.Text;
            this.imageSelectedTargetDrive.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Choosing another location clears the target and hides its image until SelectedTargetPath
        /// fills it from the control.
        /// </summary>
        private void radioButtonCustomPath_Checked(object sender, RoutedEventArgs e)
        {
            userControlTargetsDevice.IsEnabled = true;
            this.textBlockSelectedTarget.Text = "";
            this.textBlockSelectedTarget.Visibility = Visibility.Visible;
            this.imageSelectedTargetDrive.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Finds the disk item whose path equals the selected text, then runs IsValidTarget on each
        /// later non-MBR item with the same disk number and returns the first result that is not
        /// valid; the disk is valid when none fails.
        /// </summary>
        Wizard.TARGET_PART_RESULT IsVlidDiskIsSelected()
        {
            try
            {
                if (string.IsNullOrEmpty(this.textBlockSelectedTarget.Text) || this.TargetDriveCollection == null || this.TargetDriveCollection.GetCount() <= 0)
                {
                    return Wizard.TARGET_PART_RESULT.eTargetPartitionFailed;
                }

                // Starts at 0 and changes only when the disk item is found; items before it are
                // skipped by the bFound test, so only partitions listed after their disk are
                // checked.
                int diskpartition = 0;
                bool bFound = false;

                for (UInt64 nInd = 0; nInd < (UInt64)TargetDriveCollection.GetCount(); nInd++)
                {
                    DriveBackupItem NBDriveItem = TargetDriveCollection.At(nInd) as DriveBackupItem;
                    if (NBDriveItem != null)
                    {
                        int nDriveDiskNumber = (int)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DISK_NUMBER);
                        bool bIsDisk = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);
                        bool bMBRPartition = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_MBR);
                        string stPath = (string)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_DRIVE_PATH);

                        // Path comparison ignores case; a disk item with an empty path never
                        // matches.
                        if (bIsDisk == true && (string.IsNullOrEmpty(stPath) == false && string.Compare(stPath, this.textBlockSelectedTarget.Text, true) == 0))
                        {
                            diskpartition = nDriveDiskNumber;
                            bFound = true;
                        }
                        else if (bMBRPartition == false && diskpartition == nDriveDiskNumber)
                        {
                            // Partitions with no drive path cannot be checked by path and are
                            // passed over.
                            if (bFound == true && string.IsNullOrEmpty(stPath) == false)
                            {
                                Wizard.TARGET_PART_RESULT nResult = IsValidTarget(stPath);
                                if (nResult != Wizard.TARGET_PART_RESULT.eTargetPartitionValid)
                                {
                                    return nResult;
                                }
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
                // Only COM errors are caught here; other exceptions reach the caller, where
                // ValidateData turns them into false.
                return Wizard.TARGET_PART_RESULT.eTargetPartitionFailed;
            }
            return Wizard.TARGET_PART_RESULT.eTargetPartitionValid;
        }

        /// <summary>
        /// Runs the location checks in a fixed order and returns the first that matches: system
        /// root, active partition, program folder, template folder, entries of the temp list, and
        /// the job's image path. The order decides the message, e.g. a system partition that is
        /// also active reports eTargetPartitionOS.
        /// </summary>
        TalriZa.Wizard.TARGET_PART_RESULT IsValidTarget(string strTargetPath)
        {
            try
            {
                if (string.IsNullOrEmpty(strTargetPath))
                {
                    return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionFailed;
                }
                // A substring test on the root of the system folder. Example: with the system on
                // "C:\", a target of "C:\" or "C:" gives eTargetPartitionOS, while "D:\" goes on
                // to the next check.
                if (Path.GetPathRoot(Environment.SystemDirectory).Contains(strTargetPath))
                {
                    return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionOS;
                }
                // Active partitions that are not the system root get eTargetPartitionActive, which
                // ValidateData turns into a Yes or No question.
                if (this.IsActivePartition(strTargetPath))
                {
                    if (Path.GetPathRoot(Environment.SystemDirectory).Contains(strTargetPath))
                    {
                        return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionActiveWithRunningOS;
                    }
                    return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionActive;
                }
                // The folder of the running assembly, read from its code base; the first
                // "file///".Length - 1 characters, that is six, are removed from the start of the
                // folder string.
                string BiuInstalledPath = System.IO.Path.GetDirectoryName(this.GetType().Assembly.CodeBase)
                            .Remove(0, "file///".Length - 1);

                // A target whose path appears inside the program folder is refused.
                if (BiuInstalledPath.Contains(strTargetPath))
                {
                    return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionBIU;
                }

                string strTempLocation = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFS_STRING_TEMPLATE_LOC) as string;
                // The template folder from the preferences is tested the same way; a null value
                // from the preferences raises an exception, which gives eTargetPartitionFailed.
                if (strTempLocation.Contains(strTargetPath))
                {                    
                    return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionBIUCache;
                }

                INBCollection NBCollection = this.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_TEMP_LIST) as INBCollection;
                if (NBCollection != null)
                {
                    // Any non-empty entry of the job's temp list that contains the target path
                    // counts as an image in use.
                    for (UInt64 nInd = 0; nInd < (UInt64)NBCollection.GetCount(); nInd++)
                    {
                        string strName = NBCollection.At(nInd) as string;
                        if (string.IsNullOrEmpty(strName) == false && strName.Contains(strTargetPath))
                        {
                            return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionActiveImage;
                        }
                    }
                }
                string strImage = this.WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PATH_NAME) as string;
                if (string.IsNullOrEmpty(strImage) == false)
                {
                    // The job's image path must equal the target exactly, ignoring case, unlike
                    // the substring tests above.
                    if (string.Compare(strImage, strTargetPath, true) == 0)
                    {
                        return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionActiveImage;
                    }
                }
            }
            catch (Exception)
            {
                return TalriZa.Wizard.TARGET_PART_RESULT.eTargetPartitionFailed;
            }
            return Wizard.TARGET_PART_RESULT.eTargetPartitionValid;
        }

        /// <summary>
        /// Returns the active state of the first non-disk, non-MBR item whose drive path equals the
        /// target, ignoring case; no match, no collection or any exception give false.
        /// </summary>
        bool IsActivePartition(string stTarget)
        {
            try
            {
                if (string.IsNullOrEmpty(stTarget) || this.TargetDriveCollection == null || this.TargetDriveCollection.GetCount() <= 0)
                {
                    return false;
                }

                for (UInt64 nInd = 0; nInd < (UInt64)TargetDriveCollection.GetCount(); nInd++)
                {
                    DriveBackupItem NBDriveItem = TargetDriveCollection.At(nInd) as DriveBackupItem;
                    if (NBDriveItem != null)
                    {
                        bool bIsDisk = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);
                        if (bIsDisk == false)
                        {
                            bool bMBRPartition = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_MBR);
                            if (bMBRPartition == false)
                            {
                                string stPath = (string)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_DRIVE_PATH);
                                if (string.IsNullOrEmpty(stPath) == false && string.Compare(stPath, stTarget, true) == 0)
                                {
                                    bool bIsActive = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_ACTIVE_STATE);
                                    return bIsActive;
                                }
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Matches the selected text against the drive paths of the live items and accepts the
        /// first match only if its kind fits the source: a disk item for a disk source, a partition
        /// item otherwise.
        /// </summary>
        bool IsProperTargetIsSelected()
        {
            try
            {
                string selectedDrive = this.textBlockSelectedTarget.Text;
                if (string.IsNullOrEmpty(selectedDrive) || this.TargetDriveCollection == null || this.TargetDriveCollection.GetCount() <= 0)
                {
                    return false;
                }

                for (UInt64 nInd = 0; nInd < (UInt64)TargetDriveCollection.GetCount(); nInd++)
                {
                    DriveBackupItem NBDriveItem = TargetDriveCollection.At(nInd) as DriveBackupItem;
                    if (NBDriveItem != null)
                    {
                        bool bIsDisk = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);
                        string stPath = (string)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_DRIVE_PATH);
                        if (string.IsNullOrEmpty(stPath) == false && string.Compare(stPath, selectedDrive, true) == 0)
                        {
                            if (this.IsDiskAsSource == true)
                            {
                                if (bIsDisk == true)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            //For partition
                            if (bIsDisk == true)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            // No match at all is accepted for a partition source but refused for a disk source.
            // Example: a selected text absent from the collection gives true for a partition
            // source and false for a disk source.
            if (this.IsDiskAsSource)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the disk number of the live item that matches the current selection, or -1 when
        /// nothing matches, nothing is selected, or an exception occurs.
        /// </summary>
        int GetSelectedDiskNumber()
        {
            try
            {
                if (string.IsNullOrEmpty(this.textBlockSelectedTarget.Text) || this.TargetDriveCollection == null || this.TargetDriveCollection.GetCount() <= 0)
                {
                    return -1;
                }
                // Tracks the path of the last disk item seen, so each partition is tied to the
                // disk listed before it in collection order.
                String strDiskSelected = "";
                int diskpartition = -1;
                for (UInt64 nInd = 0; nInd < (UInt64)TargetDriveCollection.GetCount(); nInd++)
                {
                    DriveBackupItem NBDriveItem = TargetDriveCollection.At(nInd) as DriveBackupItem;
                    if (NBDriveItem != null)
                    {
                        int nDriveDiskNumber = (int)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DISK_NUMBER);
                        long nDriveSize = (long)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);
                        string stPath = (string)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_DRIVE_PATH);
                        bool bIsGPT = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_GPT);
                        long nPartitionStartSector = (long)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                        long nPartitionEndSector = (long)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_END_SECTOR);

                        bool bIsDisk = (bool)NBDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);
                        if (bIsDisk == true)
                        {
                            strDiskSelected = stPath;
                        }

                        // A disk source matches by path alone, ignoring case.
                        if (this.IsDiskAsSource && string.IsNullOrEmpty(stPath) == false && string.Compare(stPath, this.textBlockSelectedTarget.Text, true) == 0)
                        {
                            diskpartition = nDriveDiskNumber;
                            break;
                        }
                        else if (this.IsDiskAsSource == false)
                        {
                            // A user-picked partition must match the control's size, start and end
                            // sectors, and its preceding disk path must equal
                            // SelectedTargetDiskNumber, ignoring case; the first item meeting all
                            // of these gives the result.
                            if (this.radioButtonCustomPath.IsChecked == true)
                            {
                                if (this.userControlTargetsDevice.SelectedTargetSize != nDriveSize ||
                                    this.userControlTargetsDevice.SelectedTargetEndSector != nPartitionEndSector ||
                                    this.userControlTargetsDevice.SelectedTargetStartSector != nPartitionStartSector ||
                                    string.IsNullOrEmpty(strDiskSelected) ||
                                    string.Compare(strDiskSelected, this.userControlTargetsDevice.SelectedTargetDiskNumber, true) != 0)
                                {
                                    continue;
                                }
                                diskpartition = nDriveDiskNumber;
                                break;
                            }

                            // The original location matches the source's size and sectors only,
                            // without a disk test; the first partition in collection order with
                            // the same geometry wins. With neither radio button checked the loop
                            // ends with -1.
                            if (this.radioButtonOrignalPath.IsChecked == true)
                            {
                                long nSourceSize = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);
                                long nSourceEndSector = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_END_SECTOR);
                                long nSourceStartSector = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                                if (nSourceSize != nDriveSize || nSourceEndSector != nPartitionEndSector || nSourceStartSector != nPartitionStartSector)
                                {
                                    continue;
                                }
                                diskpartition = nDriveDiskNumber;
                                break;
                            }
                        }
                    }
                }
                return diskpartition;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// Returns a new collection of the disk item and all partitions on the given disk, after
        /// setting each item's drive state: the disk item takes IsDiskAsSource, and for partition
        /// sources only the partition matching the selection is true. Null for a negative disk
        /// number or no live drives.
        /// </summary>
        public INBCollection GetSelectedDriveItems(int nDiskNumber)
        {
            NBCollectionClass SelectedDriveItems = new NBCollectionClass();
            if (SelectedDriveItems == null || nDiskNumber < 0)
            {
                return null;
            }
            try
            {
                if (this.TargetDriveCollection == null || this.TargetDriveCollection.GetCount() <= 0)
                {
                    return null;
                }

                for (UInt64 nInd = 0; nInd < (UInt64)TargetDriveCollection.GetCount(); nInd++)
                {
                    DriveBackupItem TargetDriveItem = TargetDriveCollection.At(nInd) as DriveBackupItem;
                    if (TargetDriveItem != null)
                    {
                        int nTargetDiskNumber = (int)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DISK_NUMBER);
                        bool bIsDisk = (bool)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);

                        if (bIsDisk == true && nTargetDiskNumber == nDiskNumber)
                        {
                            // For a disk source the disk item is marked true; for a partition
                            // source it is kept but marked false.
                            TargetDriveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE, this.IsDiskAsSource);
                            SelectedDriveItems.Add(TargetDriveItem);
                        }
                        else if (bIsDisk == false && nDiskNumber == nTargetDiskNumber && this.IsDiskAsSource == false)
                        {
                            long nPartitionStartSector = (long)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                            long nPartitionEndSector = (long)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_END_SECTOR);
                            long nPartitionSize = (long)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);

                            // Matching rules are the same as in GetSelectedDiskNumber: the
                            // control's geometry for a picked target, the source's geometry for
                            // the original location.
                            if (this.radioButtonCustomPath.IsChecked == true)
                            {
                                //Set current state
                                if (this.userControlTargetsDevice.SelectedTargetSize == nPartitionSize &&
                                    this.userControlTargetsDevice.SelectedTargetEndSector == nPartitionEndSector &&
                                    this.userControlTargetsDevice.SelectedTargetStartSector == nPartitionStartSector)
                                {
                                    TargetDriveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE, true);
                                }
                                else
                                {
                                    TargetDriveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE, false);
                                }
                            }
                            else if (this.radioButtonOrignalPath.IsChecked == true)
                            {
                                long nSourceSize = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);
                                long nSourceEndSector = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_END_SECTOR);
                                long nSourceStartSector = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                                if (nSourceSize == nPartitionSize && nPartitionEndSector == nSourceEndSector && nPartitionStartSector == nSourceStartSector)
                                {
                                    TargetDriveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE, true);
                                }
                                else
                                {
                                    TargetDriveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE, false);
                                }
                            }
                            // Partitions are added whichever radio button is checked; with neither
                            // checked their drive state is left unchanged.
                            SelectedDriveItems.Add(TargetDriveItem);
                        }
                        else if (bIsDisk == false && nDiskNumber == nTargetDiskNumber && this.IsDiskAsSource == true)
                        {
                            // For a disk source every partition is added with its drive state
                            // false, so only the disk item is marked.
                            TargetDriveItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DRIVE_STATE, false);
                            SelectedDriveItems.Add(TargetDriveItem);
                        }
                    }
                }
            }
            catch (COMException)
            {
            }
            // A COM error part way through returns the items gathered so far rather than null.
            return SelectedDriveItems;
        }

        /// <summary>
        /// Returns the live disk item for a disk source, or for a partition source the partition on
        /// the given disk whose size and sectors match the selection; null when nothing matches or
        /// an exception occurs.
        /// </summary>
        public DriveBackupItem GetTargetDriveItem(int nDiskNumber)
        {
            if (nDiskNumber < 0)
            {
                return null;
            }
            try
            {
                if (this.TargetDriveCollection == null || this.TargetDriveCollection.GetCount() <= 0)
                {
                    return null;
                }

                for (UInt64 nInd = 0; nInd < (UInt64)TargetDriveCollection.GetCount(); nInd++)
                {
                    DriveBackupItem TargetDriveItem = TargetDriveCollection.At(nInd) as DriveBackupItem;
                    if (TargetDriveItem != null)
                    {
                        int nTargetDiskNumber = (int)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_DISK_NUMBER);
                        bool bIsDisk = (bool)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_IS_DISK);
                        string stPath = (string)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_STRING_DRIVE_PATH);

                        // Disk sources are matched by disk number alone, without a path check.
                        if (bIsDisk == true && nTargetDiskNumber == nDiskNumber && this.IsDiskAsSource == true)
                        {
                            return TargetDriveItem;
                        }

                        if (bIsDisk == false && nDiskNumber == nTargetDiskNumber && this.IsDiskAsSource == false)
                        {
                            long nPartitionStartSector = (long)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                            long nPartitionEndSector = (long)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_END_SECTOR);
                            long nPartitionSize = (long)TargetDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);

                            if (this.radioButtonCustomPath.IsChecked == true)
                            {
                                //Set current state
                                if (this.userControlTargetsDevice.SelectedTargetSize != nPartitionSize ||
                                    this.userControlTargetsDevice.SelectedTargetEndSector != nPartitionEndSector ||
                                    this.userControlTargetsDevice.SelectedTargetStartSector != nPartitionStartSector)
                                {
                                    continue;
                                }
                                return TargetDriveItem;
                            }

                            // Original-location matching uses the source item, so SourceDriveInfo
                            // must have been set by LoadData.
                            if (this.radioButtonOrignalPath.IsChecked == true)
                            {
                                long nSourceSize = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_SIZE);
                                long nSourceEndSector = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_END_SECTOR);
                                long nSourceStartSector = (long)this.SourceDriveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DBI_START_SECTOR);
                                if (nSourceSize == nPartitionSize && nPartitionEndSector == nSourceEndSector && nPartitionStartSector == nSourceStartSector)
                                {
                                    return TargetDriveItem;
                                }
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// Loads the tooltips for the controls
        /// </summary>
        private void LoadToolTips()
        {
            // The tooltips go on the button info objects, not on controls, so the host shows them
            // with the wizard buttons.
            backButton.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));//"Go Back to previous page"

            //When a user has reached this page, the text is "Start Restore"
            //but if this page is visited later, the page gets re-branded to "Apply"
            //So, retaining the same tooltip irrespective of the text
            nextButton.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_START_DRIVE_RESTORE"));//"Start the Restore process"

            radioButtonOrignalPath.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_RESTORE_TO_ORIGINAL_HARD_DISK"));//"Restore to original hard disk"
            radioButtonCustomPath.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_RESTORE_TO_ANOTHER_HARD_DISK"));// "Restore to another hard disk"
            textBlockSelectedTarget.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_SELECTED_TARGET"));// "Selected target"
            expanderExpertOptions.ToolTip = UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_EXPERT_OPTIONS_RESTORE"));// "Set Expert options first and then Restore"
        }

        /// <summary>
        /// Keyboard focus on a radio button checks it, so tabbing onto an option selects it and
        /// runs its Checked handler.
        /// </summary>
        private void radioButtonOrignalPath_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (radioButtonOrignalPath.IsChecked == false)
            {
                radioButtonOrignalPath.IsChecked = true;
            }
        }

        private void radioButtonCustomPath_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (radioButtonCustomPath.IsChecked == false)
            {
                radioButtonCustomPath.IsChecked = true;
            }
        }

        /// <summary>
        /// Return and Space are swallowed when the full usage level is not allowed, so the expert
        /// options cannot be opened from the keyboard.
        /// </summary>
        private void expanderExpertOptions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_RESTORE_DRIVE_IMAGE_AS_TARGET, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_FULL) == false)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The mouse counterpart: any button press on the expander is swallowed under the same
        /// license check.
        /// </summary>
        private void expanderExpertOptions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_RESTORE_DRIVE_IMAGE_AS_TARGET, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_FULL) == false)
            {
                e.Handled = true;
            }
        }
    }
}
