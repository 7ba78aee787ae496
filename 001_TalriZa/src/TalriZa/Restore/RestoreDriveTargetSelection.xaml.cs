/*
 * Lets the user pick where a drive image is restored, either the original location or another disk
 * or partition, and turns that choice into restore job data. LoadData finds the item checked for
 * restore in the wizard's drive data and records whether it is a whole disk. Page_Loaded creates a
 * partition manager COM object and reads this computer's drives through a dispatcher callback.
 * GetSourceDrive then looks for the source's original location and sets the radio buttons.
 * ValidateData checks the target against the drive list, the sector sizes and protected locations,
 * then asks the partition manager whether the layout can be made. SaveData makes it, writes the
 * target items and job properties, and can start the job through an elevated task scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using NBEngineLib;
using TalriZa.DrivesExplorer;
using TalriZa.Wizard;
using System.Diagnostics;
using TalriZa.Common;
using System.ComponentModel;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for RestoreDriveTargetSelection.xaml
    /// </summary>
    public partial class RestoreDriveTargetSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Exposed through Buttons; the constructor fills it with exactly two entries, Back and
        /// Finish, so adding either key again would throw.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// Field initializers run before the constructor body, so App.NBEngine must already exist
        /// when this page is constructed or these string lookups fail.
        /// </summary>
        WizardButtonInfo backButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK)
        };
        /// <summary>
        /// Registered under WizardButtonType.Finish rather than a Next key, so this page acts as
        /// the last wizard step and its button text is the restore-now string.
        /// </summary>
        WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_RESTORE_NOW)
        };
        /// <summary>
        /// The drive item from the wizard's job data that is checked for restore, set by LoadData.
        /// Every geometry comparison on the original-path option reads its size and sector
        /// properties, so LoadData must run before those methods are called.
        /// </summary>
        DriveBackupItem SourceDriveInfo = null;
        /// <summary>
        /// Holds the first drive shown in the wizard's info bar once GetSourceDrive runs.
        /// ValidateData compares its BytesPerSector with the chosen target device's.
        /// </summary>
        PartitionData _sourceDrive = new PartitionData();
        /// <summary>
        /// Setter raises PropertyChanged so bindings to SourceDrive refresh when GetSourceDrive
        /// replaces it.
        /// </summary>
        public PartitionData SourceDrive
        {
            get
            {
                return _sourceDrive;
            }
            set
            {
                _sourceDrive = value;
                OnPropertyChanged("SourceDrive");
            }
        }

        /// <summary>
        /// COM partition manager created once in Page_Loaded. Initialize2 must succeed before its
        /// drive collection is read, and SaveData and Dispose call Uninitialize before releasing
        /// it.
        /// </summary>
        private IPartitionManager _partitionManager = null;
        /// <summary>
        /// Drive items for this computer from the partition manager. It mixes whole-disk items
        /// (DISK true) with partition items, and each carries a disc number. Null means nothing is
        /// loaded, and most lookups then return null, -1, false or eTargetPartitionFailed.
        /// </summary>
        private INBCollection _targetDriveCollection = null;
        /// <summary>
        /// Returns the live dictionary built in the constructor, not a copy made on each call.
        /// </summary>
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }
        /// <summary>
        /// Shown by LoadDriveInformation and closed by its dispatcher callback.
        /// </summary>
        WindowWait waitWindow;
        /// <summary>
        /// Routed command that the constructor binds to F5 so the drive list can be read again.
        /// </summary>
        private RoutedCommand refreshDrivesListCommand;
        /// <summary>
        /// Guards LoadDriveInformation against starting a second read. It is cleared both in
        /// GetSourceDrive and in the dispatcher callback.
        /// </summary>
        private bool _isLoadingDriversInfo = false;
        /// <summary>
        /// Result of the targets control's search for the source's original location. It decides
        /// whether the original-path radio button is enabled.
        /// </summary>
        private bool IsOrignalSourceValid { get; set; }
        /// <summary>
        /// True when the item checked for restore is a whole disk. It switches every lookup and
        /// check in the page between matching a disk by its letter text and matching a partition by
        /// size and sectors.
        /// </summary>
        private bool IsDiskAsSource { get; set; }

        /// <summary>
        /// Defaults to false; the constructor sets it to true only when the advanced-options
        /// feature is allowed under restriction usage.
        /// </summary>
        public static readonly DependencyProperty IsAdancedOptionRestrictedProperty =
           DependencyProperty.Register(
               "IsAdancedOptionRestricted",
               typeof(bool),
               typeof(RestoreDriveTargetSelection),
               new UIPropertyMetadata(false)); 

        public bool IsAdancedOptionRestricted
        {
            get
            {
                return (bool)GetValue(IsAdancedOptionRestrictedProperty);
            }
            set
            {
                SetValue(IsAdancedOptionRestrictedProperty, value);
            }
        } 

        /// <summary>
        /// The default bottom margin of 290 matches the collapsed expander; the Expanded and
        /// Collapsed handlers switch between a bottom of 0 and 290.
        /// </summary>
        public static readonly DependencyProperty MarginValueProperty = DependencyProperty.Register("MarginValue", typeof(Thickness),
           typeof(RestoreDriveTargetSelection), new UIPropertyMetadata(new Thickness(24, 10, 0, 290)));   

        public Thickness MarginValue
        {
            get { return (Thickness)GetValue(MarginValueProperty); }
            set { SetValue(MarginValueProperty, value); }
        }
       
        /// <summary>
        /// Fixed step number shown for this page.
        /// </summary>
        public string CurrentPageNumber
        {
            get { return "2"; }
        }

        /// <summary>
        /// CurrentPageId and NextPageID both return Restore_DriveTargetSelection.
        /// </summary>
        public NBEngineLib.WizardPage CurrentPageId
        {
            get { return WizardPage.Restore_DriveTargetSelection; }
        }

        private bool setFocus;
        /// <summary>
        /// Before storing the value, the setter focuses whichever radio button is checked, whatever
        /// value is passed. If neither is checked, the custom button gets focus, and its
        /// GotKeyboardFocus handler then checks it.
        /// </summary>
        public bool SetFocus
        {
            get { return setFocus; }
            set
            {
                if (radioButtonOrignalPath.IsChecked==true)
                {
                    radioButtonOrignalPath.Focus();
                }
                else
                {
                    radioButtonCustomPath.Focus();
                }
                setFocus = value;
            }
        }

        public string StepOverview
        {
            // Step heading text from the engine's string resources.
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGET_RESTORE); }
        }

        public string StepDescription
        {
            // Step description, loaded by key through UtilityFunctions rather than by resource id.
            get { return UtilityFunctions.LoadString("IDS_RESTORE_STEP2A_DESC"); }
        }

        public NBEngineLib.WizardPage NextPageID
        {
            get { return WizardPage.Restore_DriveTargetSelection; }
        }

        /// <summary>
        /// Set by the wizard host. LoadData, SaveData, Page_Loaded and the validation methods
        /// dereference it, so it must be set before any of them run.
        /// </summary>
        public TalriZa.Wizard.IWizardHost WizardHost { get; set; }

        public RestoreDriveTargetSelection()
        {
            // Must run first, because the later lines use controls such as expanderExpertOptions
            // that come from the XAML.
            InitializeComponent();
            // Back and Finish are the only buttons this page shows.
            buttons.Add(WizardButtonType.Back, backButton);
            buttons.Add(WizardButtonType.Finish, nextButton);
            // Both flags start false, so the first LoadData call loads the restore template into
            // the expert options.
            IsVisited = false;
            IsDataLoaded = false;
            IsOrignalSourceValid = false;
            IsDiskAsSource = false;

            // F5 is wired with an InputBinding plus a CommandBinding on the page, so pressing it
            // while focus is inside the page calls LoadDriveInformation whenever CanExecute
            // allows.
            refreshDrivesListCommand = new RoutedCommand();
            InputBinding refreshDocOutlineInputBinding = new InputBinding(refreshDrivesListCommand, new KeyGesture(Key.F5));
            InputBindings.Add(refreshDocOutlineInputBinding);
            CommandBinding refreshDrivesListCommandBinding = new CommandBinding(refreshDrivesListCommand);
            refreshDrivesListCommandBinding.Executed += ExecuteRefreshDrivesListCommand;
            refreshDrivesListCommandBinding.CanExecute += CanExecuteRefreshDrivesListCommand;
            CommandBindings.Add(refreshDrivesListCommandBinding);
            // If the feature is not even allowed for advertisement, the expert options are hidden.
            // The early return skips the restriction query, so IsAdancedOptionRestricted stays
            // false.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                expanderExpertOptions.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // Reached only when the feature is at least advertised; a restriction grant marks the
            // options as restricted.
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                IsAdancedOptionRestricted = true;
            }
        }

        /// <summary>
        /// Raises PropertyChanged itself instead of calling OnPropertyChanged; the backing field
        /// bIsVisited is declared further down.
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

        /// <summary>
        /// Collects every item in _targetDriveCollection that lies on the given disk and sets each
        /// one's CHECKED_FOR_RESTORE flag before adding it, so the result tells the job which item
        /// to restore onto. With a disk as the source, the disk item is flagged true and its
        /// partitions false. With a partition as the source, the disk item is false and only the
        /// partition whose size, start and end sectors all match is true.
        /// </summary>
        public NBEngineLib.INBCollection GetSelectedDriveItems(int nDiskNumber)
        {
            NBEngineLib.INBCollection prColliter = null;
            prColliter = new NBEngineLib.NBCollection();
            // GetSelectedDiskNumber returns -1 when nothing matches. That value lands here and
            // gives null, and SaveData then stops with false.
            if (prColliter == null || nDiskNumber < 0)
            {
                return null;
            }

            try
            {

                // An empty or unloaded drive list also yields null rather than an empty
                // collection.
                if (_targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
                {
                    return null;
                }
                for (ulong i = 0; i < _targetDriveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = _targetDriveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        int nDisk = (int)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER));
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                        // The disk item of the chosen disk is always included; its flag equals
                        // IsDiskAsSource, so it is marked only when a whole disk is restored.
                        if (bIsDisk && nDisk == nDiskNumber)
                        {
                            item.SetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, IsDiskAsSource);
                            prColliter.Add(item);
                        }
                        else if (!bIsDisk && nDiskNumber == nDisk && !IsDiskAsSource)
                        {
                            long nTargetDriveStartSector = (long)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR));
                            long nTargetDriveEndSector = (long)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR));
                            long nTargetDriveSize = (long)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE));
                            // Custom path compares with the selection from the targets control.
                            // Example: a selection of start 2048, end 206847 and a matching size
                            // flags that partition true, while a partition starting at 206848 on
                            // the same disk is flagged false.
                            if (radioButtonCustomPath.IsChecked == true)
                            {
                                if (userControlTargetsDevice.SelectedTargetSize == nTargetDriveSize &&
                                    userControlTargetsDevice.SelectedTargetEndSector == nTargetDriveEndSector &&
                                    userControlTargetsDevice.SelectedTargetStartSector == nTargetDriveStartSector)
                                {
                                    item.SetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, true);

                                }
                                else
                                {
                                    item.SetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, false);
                                }
                            }
                            else if (radioButtonOrignalPath.IsChecked == true)
                            {
                                // Original path compares with the source item's own geometry, so
                                // only the partition at the source's old place is flagged.
                                long nSourceDriveSize = (long)(SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE));
                                long nSourceDriveStartSector = (long)(SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR));
                                long nSourceDriveEndSector = (long)(SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR));
                                if (nSourceDriveSize == nTargetDriveSize &&
                                    nSourceDriveEndSector == nTargetDriveEndSector &&
                                    nSourceDriveStartSector == nTargetDriveStartSector)
                                {
                                    item.SetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, true);

                                }
                                else
                                {
                                    item.SetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, false);
                                }
                                
                            }

                            // Added whether or not it matched; the flag set above is what
                            // separates the target from the others on the disk.
                            prColliter.Add(item);
                        }
                        else if (!bIsDisk && nDiskNumber == nDisk && IsDiskAsSource)
                        {
                            item.SetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, false);
                            prColliter.Add(item);
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            return prColliter;
        }

        /// <summary>
        /// Gets the Target drive item based on the specified disk number.
        /// </summary>
        /// <param name="nDiskNumber">Disk number.</param>
        public NBEngineLib.DriveBackupItem GetTargetDriveItem(int nDiskNumber)
        {
            if (nDiskNumber < 0)
            {
                return null;
            }
            try
            {
                if (_targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
                {
                    return null;
                }
                for (ulong i = 0; i < _targetDriveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = _targetDriveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        int nDisk = (int)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER));
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                        int i32BytesPerSector = (int)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_BYTES_PER_SECTOR));
                        string strTargetPath = (string)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER));
                        // Extended partitions are never returned in the partition case, even when
                        // their geometry matches the selection.
                        bool bExtended=(bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED));

                        // Disk source: the first disk item with this number is the target.
                        if (bIsDisk && nDisk == nDiskNumber && IsDiskAsSource)
                        {
                            return item;
                        }
                        else if (!bIsDisk && nDiskNumber == nDisk && !IsDiskAsSource )
                        {
                            long nTargetDriveStartSector = (long)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR));
                            long nTargetDriveEndSector = (long)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR));
                            long nTargetDriveSize = (long)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE));
                            // Custom path: a partition must equal the control's selected size,
                            // start and end sectors.
                            if (radioButtonCustomPath.IsChecked == true)
                            {
                                if (userControlTargetsDevice.SelectedTargetSize == nTargetDriveSize &&
                                    userControlTargetsDevice.SelectedTargetEndSector == nTargetDriveEndSector &&
                                    userControlTargetsDevice.SelectedTargetStartSector == nTargetDriveStartSector &&
                                    !bExtended)
                                {
                                    return item;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else if (radioButtonOrignalPath.IsChecked == true)
                            {
                                // Original path: a partition must equal the source item's size,
                                // start and end sectors.
                                long nSourceDriveSize = (long)(SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE));
                                long nSourceDriveStartSector = (long)(SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR));
                                long nSourceDriveEndSector = (long)(SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR));
                                if (nSourceDriveSize == nTargetDriveSize &&
                                    nSourceDriveEndSector == nTargetDriveEndSector &&
                                    nSourceDriveStartSector == nTargetDriveStartSector &&
                                    !bExtended)
                                {
                                    return item;
                                }
                            }
                          
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
            // Also reached when neither radio button is checked, because then no partition branch
            // can return an item.
            return null;

        }

        /// <summary>
        /// Runs on each visit. On the first, it loads the restore template job file and hands it to
        /// the expert options. On every visit, it scans the wizard's drive items for those checked
        /// for restore. A checked disk ends the scan and sets IsDiskAsSource; otherwise the last
        /// checked partition becomes SourceDriveInfo. Example: [partition A checked, partition B
        /// checked] leaves B; [disk checked, partition checked] stops at the disk.
        /// </summary>
        public bool LoadData()
        {
            try
            {
                if (!IsDataLoaded)
                {
                    NBEngineLib.JobData pData = new NBEngineLib.JobData();
                    if (pData != null)
                    {
                        // The template is read only while IsDataLoaded is false; since the end of
                        // this method sets it true even after a failed load, the template is not
                        // tried again on later visits.
                        if (pData.Load(NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_DRIVE, "DriveRestoreTemplateFile.nji", false, true) == NBEngineLib.NB_ERROR_CODE.EC_SUCCESS)
                        {
                            userControlExpertOptions.WizardHost = WizardHost;
                            userControlExpertOptions.LoadData(pData);
                        }
                        // Released whether or not Load succeeded; the expert options control got
                        // the data before this point.
                        UtilityFunctions.DisposeCOMObject(pData);
                    }
                }

                // A null collection returns false before IsDataLoaded is set, so the next call
                // will load the template again.
                NBEngineLib.INBCollection pDataCollection = WizardHost.Data.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM) as NBEngineLib.INBCollection;
                if (pDataCollection == null)
                {
                    return false;
                }
                // Reset before the scan so a disk chosen on an earlier visit does not carry over
                // when a partition is now checked.
                IsDiskAsSource = false;
                for (ulong i = 0; i < pDataCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = pDataCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        bool bIsSelected = (bool)item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE);
                        if (bIsSelected)
                        {
                            SourceDriveInfo = null;
                            SourceDriveInfo = item;
                            bool bIsDisk = (bool)item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                            if (bIsDisk)
                            {
                                IsDiskAsSource = true;
                                // Only the disk case changes this label; with a partition source
                                // it keeps whatever text it already had.
                                textBlockPartitions.Text = UtilityFunctions.LoadString("IDS_DRIVE_SOURCE_DISK");
                                break;
                            }
                        }
                    }
                }
                UtilityFunctions.DisposeCOMObject(pDataCollection);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
            // Exceptions are swallowed above, so a failed scan still marks the page loaded and
            // visited and returns true.
            IsDataLoaded = true;
            IsVisited = true;
            return IsDataLoaded;
        }

        private bool bIsVisited = false;
        /// <summary>
        /// Gate for the one-time template load in LoadData.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters. CanCreatePartition(true) asks the partition manager to create the target
        /// layout first, then the flagged target items and job properties are written to
        /// WizardHost.Data. When isExecute is true, the job is saved to a file and run as a
        /// scheduled task. Finally the drive list and partition manager are released, so
        /// Page_Loaded must read the drives again before the page is used once more.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            try
            {
                if (!CanCreatePartition(true))
                {
                    return false;
                }
                // -1 from GetSelectedDiskNumber gives a null collection here, which ends the save
                // after the partition manager has already been asked to create.
                NBEngineLib.INBCollection targetDriveItemsCollection = GetSelectedDriveItems(GetSelectedDiskNumber());
                if (targetDriveItemsCollection == null)
                {
                    return false;
                }

                // The host data takes the collection under TARGET_DB_ITEMS; the local reference is
                // released right after.
                WizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_DB_ITEMS, targetDriveItemsCollection);

                UtilityFunctions.DisposeCOMObject(targetDriveItemsCollection);
                targetDriveItemsCollection = null;
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_SET_HIGHET_RUN_LEVEL, true);
                // RESTORE_ON_ORIGINAL is written only for whichever radio button is checked; with
                // neither checked the job keeps its earlier value.
                if (radioButtonOrignalPath.IsChecked == true)
                {
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_ON_ORIGINAL, true);
                }

                if (radioButtonCustomPath.IsChecked == true)
                {
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_ON_ORIGINAL, false);
                }
                // Expert options are written into the job before the job type and run-on-logon
                // flags.
                userControlExpertOptions.SaveData(JobType.eJobDriveRestore);
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, NBEngineLib.JobType.eJobDriveRestore);
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);


                if (App.NBEngine != null)
                {
                    if (isExecute)
                    {
                        // The elevated scheduler is needed only when executing. If it is missing,
                        // false is returned after the job properties above were already written.
                        NBBridgeLib.INBTaskScheduler pScheduler = App.NBEngine.GetProperty(NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                        if (pScheduler == null)
                        {
                            return false;
                        }
                        string strCacheFilePath = WizardHost.Preferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                        // The same unique name is stored as the job name and joined to the cache
                        // folder to form the file path; the start date comes from a separate
                        // DateTime.Now call.
                        string strJobFileName = UtilityFunctions.CreateUniqueFileName("DriveRestore", DateTime.Now, ".nji");
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, strJobFileName);
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                         
                        // This one path is used as the scheduler's parameters, the file the job
                        // data is saved to, and the key of the task.
                        strCacheFilePath = System.IO.Path.Combine(strCacheFilePath, strJobFileName);
                        pScheduler.SetAppParams(strCacheFilePath);
                        // Saved before the task is created so the task has a job file to point to.
                        WizardHost.Data.Save(NBEngineLib.READ_DATA_TYPES.RD_DEFAULT, strCacheFilePath);
                        bool result=false;
                        // A new task is created only when none exists for this path. If one
                        // already exists, result stays false and RunTask is skipped, so an
                        // existing task is not started from here.
                        if (!pScheduler.IsTaskExist(strCacheFilePath))
                        {
                            result=pScheduler.CreateNewTask(strCacheFilePath, "");
                        }
                        if (result)
                        {
                            pScheduler.RunTask(strCacheFilePath);
                        }

                        if (pScheduler != null)
                        {
                            UtilityFunctions.DisposeCOMObject(pScheduler);
                        }
                    }
                }
                // Both shared objects are set to null after release so later calls treat the
                // drives as not loaded.
                if (_targetDriveCollection != null)
                {
                    UtilityFunctions.DisposeCOMObject(_targetDriveCollection);
                    _targetDriveCollection = null;
                }
                if (_partitionManager != null)
                {
                    _partitionManager.Uninitialize();
                    UtilityFunctions.DisposeCOMObject(_partitionManager);
                    _partitionManager = null;
                }
            }
            catch (System.Runtime.InteropServices.COMException) { return false; }
            catch (System.Exception) { return false; }
            return true;
        }

        /// <summary>
        /// Runs the checks in a fixed order, each showing a message and returning false on failure.
        /// The order is: the target text must name an item of the right kind; a custom target must
        /// be large enough; a disk number must resolve; the target's classification and sector size
        /// must fit. After that, CanCreatePartition(false) runs a dry check, and the expert options
        /// validate last. Any exception gives false.
        /// </summary>
        public bool ValidateData()
        {
            bool bres = true;
            try
            {
                string caption = App.AppTitle;
                string strMessage = "";
                // The message depends on whether a whole disk or a partition is being restored.
                if (!IsProperTargetIsSelected())
                {
                    if (IsDiskAsSource)
                    {
                        strMessage = UtilityFunctions.LoadString("IDS_HARD_DISK_ERROR_MSG");
                    }
                    else
                    {
                        strMessage = UtilityFunctions.LoadString("IDS_PARTITION_ERROR_MSG");
                    }

                    // The message box is skipped only when both the caption and the message are
                    // empty.
                    if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                    {
                        CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);


                    }
                    return false;
                }
                if (SourceDriveInfo != null)
                {
                    
                    // The size check applies only to the custom path; the original place is taken
                    // to fit.
                    if (radioButtonCustomPath.IsChecked == true)
                    {
                        // Compressed size is the default, but FAT12, FAT16, exFAT and disk sources
                        // use the actual size. Example: compressed 3 GB and actual 10 GB; a 5 GB
                        // target passes for a source with none of those flags but fails for a
                        // FAT16 source, since 5 < 10.
                        Int64 nSourceImageSize = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_COMPRESSSIZE);
                        bool bFAT12 = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FAT_12);
                        bool bFAT16 = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FAT_16);
                        bool bExFAT = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXFAT);
                        if (bFAT12 || bFAT16 || bExFAT || IsDiskAsSource)
                        {
                            nSourceImageSize = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);

                        }
                        // A negative selected size is also rejected.
                        if (userControlTargetsDevice.SelectedTargetSize < 0 || userControlTargetsDevice.SelectedTargetSize < nSourceImageSize)
                        {
                            strMessage = UtilityFunctions.LoadString("IDS_DRIVE_RESTORE_SMALL_TARGET_ERROR");
                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return false;
                        }
                    }
                }

                // -1 means no disk matched the selection.
                if (GetSelectedDiskNumber() < 0)
                {
                    strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_TARGET_PATH_ERR);
                    if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                    {
                        CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return false;
                }

                TargetPartResult TargetExist = TargetPartResult.eTargetPartitionValid;
                if (IsDiskAsSource)
                {
                    TargetExist = IsVlidDiskIsSelected();
                }
                else
                {
                    // Partition source: the target text itself is classified.
                    TargetExist = IsValidTarget(textBlockSelectedTarget.Text);
                    // The sector check runs only after a target device has been chosen through the
                    // control. Example: a 512-byte target with a 4096-byte source shows the
                    // 4K-to-512 pair of messages. Any other mismatching pair still returns false,
                    // with strMessage empty from its initial value.
                    if (_currentTargetDeviceInfo != null && _currentTargetDeviceInfo.BytesPerSector != SourceDrive.BytesPerSector)
                    {
                        Trace.WriteLine("BytesPerSector mismatched!!");
                        if (_currentTargetDeviceInfo.BytesPerSector.Equals(512) && SourceDrive.BytesPerSector.Equals(4096))
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_4KBTO512) + "\n"
                                + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_SELECT_4KB);
                        }
                        else if (_currentTargetDeviceInfo.BytesPerSector.Equals(4096) && SourceDrive.BytesPerSector.Equals(512))
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_512TO4KB) + "\n"
                                + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_SELECT_512B);
                        }


                        CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                        return false;
                    }
                }
                // Failed gives the generic target path message further down.
                if (TargetExist == TargetPartResult.eTargetPartitionFailed)
                {
                    bres = false;
                }
                else
                {
                    // ActiveImage comes from IsValidTarget when the target path appears in the
                    // job's target paths or equals its active file path.
                    if (TargetExist == TargetPartResult.eTargetPartitionActiveImage)
                    {
                        strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_OPEN_IMAGE_FILE_MSG);
                        if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                        {
                            CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return false;
                    }
                    else
                    {
                        // Yes falls through to the later checks; No stops validation.
                        if (TargetExist == TargetPartResult.eTargetPartitionActiveWithRunningOS)
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ACTIVE_DRIVE_MESSAGE);
                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                if (CustomMessageBox.Show(strMessage, caption,
                                MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                                {
                                    return false;
                                }

                            }
                        }
                        else if (TargetExist == TargetPartResult.eTargetPartitionActive)
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ACTIVE_PARTITION_MSG);

                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                if (CustomMessageBox.Show(strMessage, caption,
                                MessageBoxButton.YesNo, MessageBoxImage.Asterisk) ==
                                MessageBoxResult.No)
                                {
                                    return false;
                                }
                            }

                        }
                        else if (TargetExist == TargetPartResult.eTargetPartitionOS)
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_OPERATING_SYSTEM_DRIVE_MESSAGE);
                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return false;
                        }
                        else if (TargetExist == TargetPartResult.eTargetPartitionBIU)
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BIU_DRIVE_MSG);
                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return false;
                        }
                        else if (TargetExist == TargetPartResult.eTargetPartitionBIUCache)
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CACHE_PATH_RESTORE_CONFLICT);
                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                            }
                            return false;
                        }
                        else if (TargetExist == TargetPartResult.eTargetHasOtherActiveRunningOS)
                        {
                                strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ACTIVE_PARTITION_RUNNING_OS);

                                if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                                {
                                    if (CustomMessageBox.Show(strMessage, caption,
                                        MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                                    {
                                        return true;
                                    }
                                }
                            return false;

                        }
                        else if (TargetExist == TargetPartResult.eTargetHasOtherActive)
                        {
                            MessageBoxResult result = MessageBoxResult.No;
                                strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ACTIVE_PARTITION_WARNING);

                                if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                                {
                                    result = CustomMessageBox.Show(strMessage, caption,
                                       MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);
                                }

                                if (result == MessageBoxResult.No)
                                    return false;
                                else if (result == MessageBoxResult.Cancel)
                                    return false;
                        }
                    }

                }
                // Reached only for eTargetPartitionFailed.
                if (bres == false)
                {
                    strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_TARGET_PATH_ERR);
                    if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                    {
                        CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return false;
                }
                // Passing false makes the partition manager only check the layout, without
                // creating it.
                bres = CanCreatePartition(false);
                if (bres == false)
                {
                    return false;
                }
                // The expert options have the last word on the result.
                bres = userControlExpertOptions.ValidateData();
            }
            catch (System.Exception) { bres = false; }
            return bres;
        }

        /// <summary>
        /// bflag chooses between Create (true, from SaveData) and CanCreate (false, from
        /// ValidateData). Only a partition source with the manager, the source item and a matching
        /// target item reaches the partition manager. Disk sources, a missing manager or no
        /// matching target return true without asking it. Before asking, it writes the
        /// fit-to-source or fit-to-target flags and may ask about a start sector change.
        /// </summary>
        private bool CanCreatePartition(bool bflag)
        {
            bool bres = true;
            string caption = App.AppTitle;
            string strMessage = "";
           
            TargetPartResult TargetExist = TargetPartResult.eTargetPartitionValid;
            if (IsDiskAsSource)
            {
                TargetExist = IsVlidDiskIsSelected();
            }
            else
            {
                TargetExist = IsValidTarget(textBlockSelectedTarget.Text);
            }
            // This classification returns true before any fit flags are written or the partition
            // manager is asked.
            if (TargetExist == TargetPartResult.eTargetHasOtherActiveRunningOS)
            {
                return true;
            }
            if (_partitionManager != null && SourceDriveInfo != null && !IsDiskAsSource)
            {
                NBEngineLib.DriveBackupItem TargetDriveInfo = GetTargetDriveItem(GetSelectedDiskNumber());
                if (TargetDriveInfo != null)
                {
                    bool bActive = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_ACTIVE);
                    bool bEFI = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_EFI_SYSTEM);
                    Int64 nSourceImageStartSector = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);
                    Int64 nTargetDriveStartSector = (Int64)TargetDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);
                 
                    bool bUnUsed = (bool)(TargetDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_UNALLOCATED));

                    bool bFAT12 = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FAT_12);
                    bool bFAT16 = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FAT_16);
                    bool bExFAT = (bool)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXFAT);
                    // Holds the source item's actual size, which is compared with the size
                    // selected in the targets control.
                    Int64 nTargetDriveSize = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                    // Worked cases for a 100 GB source: a 100 GB selection fits to source; 80 GB
                    // fits to target; 120 GB fits to source only if the target is unallocated or
                    // the source is FAT12, FAT16 or exFAT, and otherwise fits to target.
                    if (userControlTargetsDevice.SelectedTargetSize==nTargetDriveSize)
                    {
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOSOURCE, true);
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOTARGET, false);
                    }
                    else if (userControlTargetsDevice.SelectedTargetSize < nTargetDriveSize)
                    {
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOSOURCE, false);
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOTARGET, true);
                    }
                    else if (userControlTargetsDevice.SelectedTargetSize > nTargetDriveSize)
                    {
                        if (bUnUsed || bFAT12 || bFAT16 || bExFAT)
                        {
                            WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOSOURCE,true);
                            WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOTARGET,false);
                        }
                        else
                        {
                            WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOSOURCE, false);
                            WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FITTOTARGET, true);
                        }
                    }
                    // An active source whose start sector differs from the target's asks for
                    // confirmation, but only when the target disk has a used partition. The single
                    // pairing of source start 2048 with target start 63 on an unallocated target
                    // continues without asking.
                    if (bActive && nSourceImageStartSector != nTargetDriveStartSector 
                        && !IsTargetDiskEmpty())
                    {
                        if (nSourceImageStartSector == 2048 && nTargetDriveStartSector == 63 && bUnUsed)
                        {
                        }
                        else
                        {
                            strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_START_SECTOR_MSG);

                            if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                            {
                                if (CustomMessageBox.Show(strMessage, caption,
                                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                                {
                                    return false;
                                }
                            }
                        }

                    }
                    NBEngineLib.DRIVE_RESULT nRes = NBEngineLib.DRIVE_RESULT.DRIVE_SUCCESS;
                    if (bflag)
                    {
                        // Create receives the wizard's job data with the fit flags just set.
                        nRes = _partitionManager.Create((NBEngineLib.JobData)WizardHost.Data, SourceDriveInfo, TargetDriveInfo);
                    }
                    else
                    {
                        nRes = _partitionManager.CanCreate((NBEngineLib.JobData)WizardHost.Data, SourceDriveInfo, TargetDriveInfo);
                    }
                    if (nRes != NBEngineLib.DRIVE_RESULT.DRIVE_SUCCESS)
                    {
                        // Results not listed below keep the generic cannot-create-partition text.
                        NBRES_RESID nResid = NBRES_RESID.NBRES_IDS_DRIVE_CANNOT_CREATE_PARTITION;
                        switch (nRes)
                        {
                            case NBEngineLib.DRIVE_RESULT.DRIVE_CANNOT_CREATE_PARTITION:
                                nResid = NBRES_RESID.NBRES_IDS_DRIVE_CANNOT_CREATE_PARTITION;
                                break;
                            case NBEngineLib.DRIVE_RESULT.DRIVE_CANNOT_CREATE_PRIMARY:
                                nResid = NBRES_RESID.NBRES_IDS_DRIVE_CANNOT_CREATE_PRIMARY;
                                break;
                            case NBEngineLib.DRIVE_RESULT.DRIVE_CANNOT_CREATE_LOGICAL:
                                nResid = NBRES_RESID.NBRES_IDS_DRIVE_CANNOT_CREATE_LOGICAL;
                                break;
                            case NBEngineLib.DRIVE_RESULT.DRIVE_OVERLAPING_WITH_EXISTING:
                                nResid = NBRES_RESID.NBRES_IDS_DRIVE_OVERLAPING_WITH_EXISTING;
                                break;
                            case NBEngineLib.DRIVE_RESULT.DRIVE_TARGET_HAS_SMALLER_SIZE:
                                nResid = NBRES_RESID.NBRES_IDS_DRIVE_TARGET_HAS_SMALLER_SIZE;
                                break;
                            case NBEngineLib.DRIVE_RESULT.DRIVE_NOT_SUPPORTED_MBR_OVER_2TB:
                                // The over-2TB result is shown with the text about free space on
                                // an MBR disk.
                                nResid = NBRES_RESID.NBRES_IDS_DRIVE_RESTORE_NOT_ENOUGH_FREE_SPACE_ON_MBR;
                                break;
                        }
                        strMessage = App.NBEngine.LoadString(nResid);
                        if ((!String.IsNullOrEmpty(caption)) || (!String.IsNullOrEmpty(strMessage)))
                        {
                           CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return false;
                    }
                }
            }
            return bres;
        }

        /// <summary>
        /// True only when every partition item on the selected disk is unallocated; no items at all
        /// gives false. GetSelectedDriveItems sets each item's restore flag as a side effect of
        /// this call. Example: [disk item, unallocated region] gives true; adding any allocated
        /// partition gives false.
        /// </summary>
        private bool IsTargetDiskEmpty()
        {
            NBEngineLib.INBCollection targetDriveItemsCollection = GetSelectedDriveItems(GetSelectedDiskNumber());
            try
            {
                if (targetDriveItemsCollection == null || targetDriveItemsCollection.GetCount() <= 0)
                {
                    return false;
                }
                for (ulong i = 0; i < targetDriveItemsCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = targetDriveItemsCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        // bUsed holds the UNALLOCATED property, so !bUsed means an allocated
                        // partition.
                        bool bUsed = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_UNALLOCATED));
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                       
                        if (!bUsed && !bIsDisk)
                        {
                            UtilityFunctions.DisposeCOMObject(targetDriveItemsCollection);
                            targetDriveItemsCollection = null;
                            return false;
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException) { }
            catch (System.Exception) { }
            // Also reached after a caught exception, in which case the method returns true.
            UtilityFunctions.DisposeCOMObject(targetDriveItemsCollection);
            targetDriveItemsCollection = null;
            return true;
        }

        /// <summary>
        /// Releases the source item, the drive list and the partition manager (after Uninitialize),
        /// then lets the expert options control release its own objects.
        /// </summary>
        public void Dispose()
        {
            UtilityFunctions.DisposeCOMObject(SourceDriveInfo);
            if (_targetDriveCollection != null)
            {
                UtilityFunctions.DisposeCOMObject(_targetDriveCollection);
            }
            if (_partitionManager != null)
            {
                _partitionManager.Uninitialize();
                UtilityFunctions.DisposeCOMObject(_partitionManager);
                _partitionManager = null;
            }
            userControlExpertOptions.DisposeObject();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Hides five columns of the targets grid by setting their width to 0 and lets only the
        /// fixed-drives button take focus. It hooks device change events and creates the partition
        /// manager once. If no drive list is loaded, it starts the asynchronous read; otherwise it
        /// only works out the original target again.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            userControlTargetsDevice.gridTargets.ColumnDefinitions[1].Width = new System.Windows.GridLength(0);
            userControlTargetsDevice.gridTargets.ColumnDefinitions[0].Width = new System.Windows.GridLength(0);
            userControlTargetsDevice.gridTargets.ColumnDefinitions[2].Width = new System.Windows.GridLength(0);
            userControlTargetsDevice.gridTargets.ColumnDefinitions[3].Width = new System.Windows.GridLength(0);
            userControlTargetsDevice.gridTargets.ColumnDefinitions[4].Width = new System.Windows.GridLength(0);

            userControlTargetsDevice.buttonFixedDrives.Focusable = true;
            userControlTargetsDevice.buttonNetworkDrives.Focusable = false;
            userControlTargetsDevice.buttonOnlineStorage.Focusable = false;
            userControlTargetsDevice.buttonOpticalDrives.Focusable = false;
            userControlTargetsDevice.userControlTargets.WizardHost = WizardHost;
            // Loaded can fire more than once; Page_Unloaded removes this handler so it is not
            // added twice.
            WindowMain.DeviceChanged += WindowMain_DeviceChanged;

            try
            {
                
                if (_partitionManager == null)
                {
                    // Created from its class id through COM activation, only when no manager
                    // exists yet.
                    _partitionManager = (IPartitionManager)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("0D30097C-0909-4C29-9383-E549956F5667")));
                }
                
                if (_targetDriveCollection == null)
                {
                    // The read happens later in a dispatcher callback, so SourceDrive below still
                    // holds its value from before this reload.
                    LoadDriveInformation();
                }
                else
                {
                    GetSourceDrive();
                }
         
                
                userControlTargetsDevice.OriginalTarget = SourceDrive.LabelLetter; 
            }
            catch (System.Runtime.InteropServices.COMException) { }
            if (radioButtonOrignalPath.IsChecked==true)
            {
                radioButtonOrignalPath.Focus();
            }
            else
            {
                radioButtonCustomPath.Focus();
            }
        }

        private void WindowMain_DeviceChanged()
        {
            // Any device change reads the drives again; LoadDriveInformation ignores it while a
            // read is running.
            LoadDriveInformation();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            WindowMain.DeviceChanged -= WindowMain_DeviceChanged;
        }
        private delegate void GetSourceDriveDelegate();
        /// <summary>
        /// Asks the targets control to load the drives and find where SourceDriveInfo originally
        /// was; strResult receives that path. If found, the original-path option is checked and
        /// enabled and its path is shown. If not, the source is named by letter, then label, then
        /// file system type, and the custom path is forced.
        /// </summary>
        private void GetSourceDrive()
        {
            // SourceDrive takes the first info bar drive only when the list is non-empty;
            // otherwise the previous value stays.
            if (WizardHost.UserControlInfoBar.Info.Drives != null
                && WizardHost.UserControlInfoBar.Info.Drives.Count > 0)
            {
                SourceDrive = WizardHost.UserControlInfoBar.Info.Drives[0];
            }
            string strResult = string.Empty;
            // Without drives there is nothing to match, so only the loading flag is cleared.
            if (_targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
            {
                _isLoadingDriversInfo = false;
                return;
            }
            IsOrignalSourceValid = userControlTargetsDevice.LoadDrivesPartitionManager(_targetDriveCollection, SourceDriveInfo, ref strResult);
                
            if (IsOrignalSourceValid && !String.IsNullOrEmpty(strResult))
            {
                // Partition paths are normalized to a letter, colon and backslash. Example: "D:"
                // becomes "D" after both trims and then "D:\"; "D:\" ends the same way.
                if (!IsDiskAsSource)
                {
                    strResult = strResult.TrimEnd('\\');
                    strResult = strResult.TrimEnd(':');
                    strResult += ':';
                    strResult += '\\';
                }
                textBlockSourceDrive.Text = strResult;

                // The original path becomes the selected target, and IsProperTargetIsSelected and
                // the other lookups match drive items by this text.
                textBlockSelectedTarget.Text = strResult;
                WizardHost.UserControlInfoPanel.Info.RestoreTargetPath = strResult;
                radioButtonOrignalPath.IsChecked = true;
                radioButtonOrignalPath.Focus();
                radioButtonOrignalPath.IsEnabled = true;
                textBlockSelectedTarget.Visibility = Visibility.Visible;
                imageSelectedTargetDrive.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockSelectedTarget.Text = string.Empty;
                textBlockSourceDrive.Text = string.Empty;
                WizardHost.UserControlInfoPanel.Info.RestoreTargetPath = string.Empty;
                if (SourceDriveInfo != null)
                {
                    string strSourceName = SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                    if (String.IsNullOrEmpty(strSourceName))
                    {
                        strSourceName = SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
                    }
                    if (String.IsNullOrEmpty(strSourceName))
                    {
                        strSourceName = SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                    }
                    if (!String.IsNullOrEmpty(strSourceName))
                    {
                        textBlockSourceDrive.Text = strSourceName;
                    }
                }

                // The original option is disabled as well as unchecked so the user cannot pick a
                // location that was not found.
                radioButtonOrignalPath.IsChecked = false;
                radioButtonOrignalPath.IsEnabled = false;
                radioButtonCustomPath.IsChecked = true;
                radioButtonCustomPath.Focus();
                imageSelectedTargetDrive.Visibility = Visibility.Hidden;
            }
            _isLoadingDriversInfo = false;
        }
        
        private delegate void LoadFromPartitionManagerDelegate();
        /// <summary>
        /// Reads the drive collection only when Initialize2 succeeds, but calls GetSourceDrive
        /// either way. After a failed initialization the collection is still null, because
        /// LoadDriveInformation cleared it, so GetSourceDrive returns early.
        /// </summary>
        private void LoadPartitionManager()
        {
            try
            {
                if (_partitionManager == null)
                {
                    _isLoadingDriversInfo = false; 
                    return ;
                }
                if (_partitionManager.Initialize2())
                {
                    _targetDriveCollection = _partitionManager.GetCollection(NB_PARTITION_MANAGER_COLLECTION_TYPE.NB_PARTITION_MANAGER_COLLECTION_DRIVES) as NBEngineLib.INBCollection;
                }
                GetSourceDrive();
            }
            catch (System.Runtime.InteropServices.COMException) { }
            catch (System.Exception) { }
            
        }
        /// <summary>
        /// Reads the computer's drives again through the partition manager and refreshes the
        /// target choice; a wait window shows meanwhile. A read still running is not started twice.
        /// </summary>
        private void LoadDriveInformation()
        {
            if (_isLoadingDriversInfo)
            {
                return;
            }
            _isLoadingDriversInfo = true;
            // The old list is released first, so lookups during the read see no drives.
            if (_targetDriveCollection != null)
            {
                UtilityFunctions.DisposeCOMObject(_targetDriveCollection);
                _targetDriveCollection = null;
            }
            waitWindow = new WindowWait();
            waitWindow.Title = App.AppTitle;
            waitWindow.textBlockText.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PLEASE_WAIT);
            // Owned by this page's window so it stays in front of it.
            waitWindow.Owner = Window.GetWindow(this);
            waitWindow.Show();
            // At background priority the wait window is drawn before the drives are read.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new LoadFromPartitionManagerDelegate(delegate
            {
                LoadPartitionManager();
                // Cleared here too, since GetSourceDrive is skipped when LoadPartitionManager
                // returns early or throws.
                _isLoadingDriversInfo = false;
                waitWindow.Close();
                waitWindow = null;
            }));
        }

        /// <summary>
        /// Device info of the last target chosen in the targets control, null until the first
        /// choice; ValidateData uses it for the sector size check.
        /// </summary>
        private TalriZa.Common.UserControlTargets.DeviceInfo _currentTargetDeviceInfo = null;

        /// <summary>
        /// Copies the control's chosen path into the selected target text, which is what every
        /// lookup method matches against.
        /// </summary>
        private void SelectedTargetPath(object sender, RoutedEventArgs e)
        {
            textBlockSelectedTarget.Text = userControlTargetsDevice.SelectedTargetPath; 
            // Either branch ends with the control's current device info.
            if (_currentTargetDeviceInfo == null)
            {
                _currentTargetDeviceInfo = new TalriZa.Common.UserControlTargets.DeviceInfo();
                _currentTargetDeviceInfo = userControlTargetsDevice.SelectedDeviceInfoForRestoreDriveTargetPage;
            }
            else
            {
                _currentTargetDeviceInfo = userControlTargetsDevice.SelectedDeviceInfoForRestoreDriveTargetPage;
            }
            // An empty path leaves the image and the info panel path unchanged.
            if (!string.IsNullOrEmpty(textBlockSelectedTarget.Text))
            {
                imageSelectedTargetDrive.Visibility = Visibility.Visible;
                WizardHost.UserControlInfoPanel.Info.RestoreTargetPath = textBlockSelectedTarget.Text;   
            }
            // Focus moves on to the expert options after a choice.
            expanderExpertOptions.Focus();
        }

        private void radioButtonOrignalPath_Checked(object sender, RoutedEventArgs e)
        {            
            // The targets control is disabled, and the selected target becomes the source text
            // that GetSourceDrive set to the original path.
            userControlTargetsDevice.IsEnabled = false;
            radioButtonOrignalPath.IsChecked = true;
            textBlockSelectedTarget.Visibility = Visibility.Visible;
            textBlockSelectedTarget.Text = textBlockSourceDrive.Text;
            imageSelectedTargetDrive.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Enabling the control also clears the selected target, so validation fails until the user
        /// picks a new one.
        /// </summary>
        private void radioButtonCustomPath_Checked(object sender, RoutedEventArgs e)
        {
            userControlTargetsDevice.IsEnabled = true;
            textBlockSelectedTarget.Text = "";
            textBlockSelectedTarget.Visibility = Visibility.Visible;
            imageSelectedTargetDrive.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Checks the partitions of the selected target disk
        /// </summary>
        /// <returns></returns>
        private TargetPartResult IsVlidDiskIsSelected()
        {
            // Walks the items in collection order. A disk item whose letter equals the selected
            // text (ignoring case) marks its disk number; each later non-extended item on that
            // disk with a letter goes through IsValidTarget. The first result other than Valid is
            // returned. Items before the matching disk are skipped, since bIsSelectedDisk is still
            // false for them.
            try
            {
                // Empty text or no drives counts as a failed target.
                if (String.IsNullOrEmpty(textBlockSelectedTarget.Text) || _targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
                {
                    return TargetPartResult.eTargetPartitionFailed;
                }
                int nCurrentDiskNumber = 0;
                bool bIsSelectedDisk = false;
                for (ulong i = 0; i < _targetDriveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = _targetDriveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {

                        int nDiskNumber = (int)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER));
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                        string strSelectedTargetPath = (string)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER));
                        if (bIsDisk && !String.IsNullOrEmpty(strSelectedTargetPath) && String.Compare(strSelectedTargetPath, textBlockSelectedTarget.Text, true) == 0)
                        {
                            nCurrentDiskNumber = nDiskNumber;
                            bIsSelectedDisk = true;
                            continue;
                        }
                        bool bIsExtended = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED));
                        if (!bIsExtended && nCurrentDiskNumber == nDiskNumber)
                        {
                            if (bIsSelectedDisk && !String.IsNullOrEmpty(strSelectedTargetPath))
                            {
                                TargetPartResult targetExist = IsValidTarget(strSelectedTargetPath);
                                if (targetExist != TargetPartResult.eTargetPartitionValid)
                                {
                                    return targetExist;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Only COM failures are caught here; other exceptions reach the caller's handler.
                return TargetPartResult.eTargetPartitionFailed;
            }
            return TargetPartResult.eTargetPartitionValid;
        }
        /// <summary>
        /// Check whether target is already available or not
        /// </summary>
        /// <param name="strTargetPath"></param>
        /// <returns></returns>
        private TargetPartResult IsValidTarget(string strTargetPath)
        {
            try
            {
                // Checks run in this order, and the first hit decides the result.
                if (string.IsNullOrEmpty(strTargetPath))
                {
                    return TargetPartResult.eTargetPartitionFailed;
                }
                // A substring test against the system directory's root. Example: with a root of
                // "C:\", both "C:\" and "C:" are classed as the OS drive.
                if (System.IO.Path.GetPathRoot(System.Environment.SystemDirectory).Contains(strTargetPath))
                {
                    return TargetPartResult.eTargetPartitionOS;
                }
                if (IsActivePartition(strTargetPath))
                {
                    return TargetPartResult.eTargetPartitionActive;
                }
                string strExePath = System.IO.Path.GetDirectoryName(this.GetType().Assembly.CodeBase);
                // Removes the first six characters, the length of "file///" less one, so the
                // scheme part of the CodeBase-derived text is dropped before the containment test.
                strExePath = strExePath.Remove(0, "file///".Length - 1);
                if (strExePath.Contains(strTargetPath))
                {
                    return TargetPartResult.eTargetPartitionBIU;
                }
                string strCachePath = WizardHost.Preferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                // A null cache path throws here, and the catch below turns that into
                // eTargetPartitionFailed.
                if (strCachePath.Contains(strTargetPath))
                {
                    return TargetPartResult.eTargetPartitionBIUCache;
                }

                NBEngineLib.INBCollection targetCollection = WizardHost.Data.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as NBEngineLib.INBCollection;
                if (targetCollection != null)
                {
                    for (ulong i = 0; i < targetCollection.GetCount(); i++)
                    {
                        string strItem = targetCollection.At(i) as string;
                        // A substring test, so a target of "D:\" matches any job target path on
                        // that drive.
                        if (!string.IsNullOrEmpty(strItem) && strItem.Contains(strTargetPath))
                        {
                            UtilityFunctions.DisposeCOMObject(targetCollection);
                            targetCollection = null;
                            return TargetPartResult.eTargetPartitionActiveImage;
                        }
                    }
                }
                UtilityFunctions.DisposeCOMObject(targetCollection);
                targetCollection = null;
                string strActivePath = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTIVE_FILE_PATH) as string;
                // An exact, case-insensitive match with the job's active file path also counts as
                // an image in use.
                if (!string.IsNullOrEmpty(strActivePath) && String.Compare(strActivePath, strTargetPath, true) == 0)
                {
                    return TargetPartResult.eTargetPartitionActiveImage;
                }
            }
            catch (System.Exception)
            {
                return TargetPartResult.eTargetPartitionFailed;
            }

            return TargetPartResult.eTargetPartitionValid;
        }



        /// <summary>
        /// Returns True if the partition with the specified drive letter is the active partition.
        /// </summary>
        /// <returns></returns>
        private bool IsActivePartition(string stTarget)
        {
            // The first non-disk, non-extended item whose letter matches (ignoring case) decides;
            // no match or any exception gives false.
            try
            {
                if (String.IsNullOrEmpty(stTarget) || _targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
                {
                    return false;
                }
                for (ulong i = 0; i < _targetDriveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = _targetDriveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                        if (!bIsDisk)
                        {
                            bool bExtended = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED));
                            if (!bExtended)
                            {
                                string strTargetPath = (string)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER));
                                if (!String.IsNullOrEmpty(strTargetPath) && String.Compare(strTargetPath, stTarget, true) == 0)
                                {
                                    bool bActive = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_ACTIVE));
                                    return bActive;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            { return false; }
            catch (System.Exception)
            { return false; }
            return false;

        }
        /// <summary>
        /// Checks whether selected drive is proper drive or not
        /// </summary>
        /// <returns></returns>
        private bool IsProperTargetIsSelected()
        {
            // The first item whose letter equals the selected text decides: a disk source needs a
            // disk item, and a partition source needs a partition item.
            try
            {
                string strTargetPath = textBlockSelectedTarget.Text;
                if (String.IsNullOrEmpty(strTargetPath) || _targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
                {
                    return false;
                }
                for (ulong i = 0; i < _targetDriveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = _targetDriveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                        string strSelectedTargetPath = (string)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER));
                        if (!String.IsNullOrEmpty(strSelectedTargetPath) && String.Compare(strSelectedTargetPath, strTargetPath, true) == 0)
                        {
                            if (IsDiskAsSource)
                            {
                                if (bIsDisk)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if (bIsDisk)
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
            }
            catch (System.Runtime.InteropServices.COMException)
            { return false; }
            catch (System.Exception)
            { return false; }
            // With no match, a partition source still passes and a disk source fails.
            return (!IsDiskAsSource);

        }

        /// <summary>
        /// Gets selected disk number of target
        /// </summary>
        /// <returns></returns>
        private int GetSelectedDiskNumber()
        {
            // Walks the items in order. strDiskPath keeps the letter of the latest disk item, so
            // each partition is tied to the disk listed before it. A disk source matches the
            // selected text. A custom-path partition must equal the selection's size and sectors,
            // not be extended, and sit under the disk the control names. An original-path
            // partition must equal the source's geometry. The result is -1 when nothing matches.
            try
            {
                if (String.IsNullOrEmpty(textBlockSelectedTarget.Text) || _targetDriveCollection == null || _targetDriveCollection.GetCount() <= 0)
                {
                    return (-1);
                }

                string strDiskPath = "";
                int nDiskNumber = -1;
                for (ulong i = 0; i < _targetDriveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem item = _targetDriveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (item != null)
                    {
                        int nDisk = (int)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER));
                        // Named for the source but read from the current target item.
                        Int64 nSourceDriveSize = (Int64)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE));
                        string strTargetPath = (string)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER));
                        bool bUnallocated = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_UNALLOCATED));
                        Int64 nTargetStartSector = (Int64)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR));
                        Int64 nTargetEndSector = (Int64)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR));
                        bool bIsDisk = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK));
                        bool bExtended = (bool)(item.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED));
                        if (bIsDisk)
                        {
                            strDiskPath = strTargetPath;

                        }
                        // Disk source: the first item whose letter equals the selected text gives
                        // the disk number.
                        if (IsDiskAsSource && !String.IsNullOrEmpty(strTargetPath) && String.Compare(strTargetPath, textBlockSelectedTarget.Text, true) == 0)
                        {
                            nDiskNumber = nDisk;
                            break;
                        }
                        if (!IsDiskAsSource)
                        {
                            // Each non-matching item skips to the next, so the original-path block
                            // below is never reached while the custom path is checked.
                            if (radioButtonCustomPath.IsChecked == true)
                            {
                                if (userControlTargetsDevice.SelectedTargetSize != nSourceDriveSize
                                    || userControlTargetsDevice.SelectedTargetEndSector != nTargetEndSector
                                    || userControlTargetsDevice.SelectedTargetStartSector != nTargetStartSector
                                    || bExtended
                                    || String.IsNullOrEmpty(strDiskPath)||(String.Compare(strDiskPath,userControlTargetsDevice.SelectedTargetDiskNumber,true)!=0))
                                {
                                    continue;
                                }
                                nDiskNumber = nDisk;
                                break;
                            }

                        }

                        if (!IsDiskAsSource)
                        {
                            if (radioButtonOrignalPath.IsChecked == true)
                            {
                                // Original path: the same geometry test, but against
                                // SourceDriveInfo instead of the control's selection.
                                Int64 nSourceImageSize = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                                Int64 nSourceImageStartSector = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);

                                Int64 nSourceImageEndSector = (Int64)SourceDriveInfo.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR);

                                if (nSourceImageSize != nSourceDriveSize
                             || nSourceImageEndSector != nTargetEndSector
                             || nSourceImageStartSector != nTargetStartSector
                                || bExtended)
                                {
                                    continue;
                                }
                                nDiskNumber = nDisk;
                                break;
                            }
                        }
                    }
                }
                return (nDiskNumber);
            }
            catch (System.Runtime.InteropServices.COMException)
            { return (-1); }
            catch (System.Exception)
            { return (-1); }
        }

        /// <summary>
        /// Sets the tooltips of the two wizard buttons, both radio buttons, the selected target
        /// text and the expert options from resource keys.
        /// </summary>
        private void LoadToolTips()
        {
            backButton.ToolTip=UtilityFunctions.CreateTooltip
                                     (new ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));
                  nextButton.ToolTip=UtilityFunctions.CreateTooltip
                              (new ToolTipData("IDS_TOOLTIP_START_DRIVE_RESTORE"));
                  radioButtonOrignalPath.ToolTip =
                              UtilityFunctions.CreateTooltip
                              (new ToolTipData("IDS_TOOLTIP_RESTORE_TO_ORIGINAL_HARD_DISK"));
                  radioButtonCustomPath.ToolTip =
                              UtilityFunctions.CreateTooltip
                              (new ToolTipData("IDS_TOOLTIP_RESTORE_TO_ANOTHER_HARD_DISK"));
                  textBlockSelectedTarget.ToolTip =
                              UtilityFunctions.CreateTooltip
                              (new ToolTipData("IDS_TOOLTIP_SELECTED_TARGET"));

                 expanderExpertOptions.ToolTip=UtilityFunctions.CreateTooltip
                              (new ToolTipData("IDS_TOOLTIP_EXPERT_OPTIONS_RESTORE"));
        }

        /// <summary>
        /// Focusing an unchecked radio button checks it, so tabbing onto an option also selects it
        /// and runs its Checked handler.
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

        private void expanderExpertOptions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return and Space would toggle the expander; the keypress is swallowed unless the
            // feature is allowed for consume usage.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                {
                    e.Handled = true;
                }
            }
        }

        private void expanderExpertOptions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse press on the expander is blocked under the same license check as the keys.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                e.Handled = true;
            }
        }

        private void ExecuteRefreshDrivesListCommand(object sender, ExecutedRoutedEventArgs e)
        {
            LoadDriveInformation();
        }

        private void CanExecuteRefreshDrivesListCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // F5 is available whenever the targets control exists, even while a read is running,
            // which LoadDriveInformation itself guards against.
            e.CanExecute = (userControlTargetsDevice != null);
        }

        private void expanderExpertOptions_Expanded(object sender, RoutedEventArgs e)
        {
            // Drops the bottom margin to 0 while the expert options are open.
            MarginValue = new Thickness(24, 10, 0, 0);
        }

        private void expanderExpertOptions_Collapsed(object sender, RoutedEventArgs e)
        {
            // Restores the 290 bottom margin, the same as the property's default.
            MarginValue = new Thickness(24, 10, 0, 290);
        }
    }
}
