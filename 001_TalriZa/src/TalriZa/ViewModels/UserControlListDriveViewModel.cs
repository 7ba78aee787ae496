/*
 * Drives the restore-source ListBox of its owner control and tracks which drive is chosen for
 * restore. LoadDriveBackupItem reads the drive backup items from the wizard's job data and builds
 * a disk-and-partition tree from them. It binds the restorable partitions of that tree to the
 * ListBox. When the selection changes, the change command updates the bound properties and the
 * wizard info bar, then forwards a fit-to-target flag to the page view model.
 * GetSelectedSourceDriveColl and GetSelectedDriveItems set CHECKED_FOR_RESTORE on the engine's
 * drive items and return them in new collections, working from the tree and from the separate list
 * that LoadRestoreDriveList builds. Each of these methods reads state that its loader builds
 * first.
 */
namespace TalriZa.ViewModels {
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using TalriZa.Commands;
    using TalriZa.Common;
    using TalriZa.DrivesExplorer;
    using TalriZa.Restore.Models;
    using TalriZa.Wizard;
    using NBEngineLib;

    /// <summary>
    /// View Model for the ListBox in RestoreSourceSelectionPage
    /// </summary>
    internal class UserControlListDriveViewModel:ViewModelBase {
        #region Private members
        /// <summary>
        /// Page view model that receives the fit-to-target flag through its own
        /// UserControlListDriveChangedCommand on each selection change; when null, that step is
        /// skipped.
        /// </summary>
        private RestoreSourceSelectionViewModel _viewModelPage;
        /// <summary>
        /// Control whose ListBoxDriveList this view model fills and reads; most methods use it
        /// without a null check.
        /// </summary>
        private UserControlListDrive _owner;
        /// <summary>
        /// Disk tree built by LoadDriveBackupItem; it stays null until then, and while it is null
        /// GetIndexOfEnabledDrives and GetSelectedSourceDriveColl return their "nothing" value.
        /// </summary>
        private ComputerSystemData myComputerSystemInfo;
        /// <summary>
        /// ItemsSource of the ListBox, holding only enabled partitions that have data to restore,
        /// in collection order, so a ListBox index is an index into this list.
        /// </summary>
        private ObservableCollection<PartitionData> _partitionDataList; 
        private long _backupSize = 0;
        private bool _isArchiveBackup = false;
        private DateTime _backupDate;
        private string _textBackupLocation;
        private string totalSizeInHighestUnit;
        private string usedSpaceInHighestUnit;
        private bool _isOSPartition = false;
        private bool _isShowPartitionDetails;
        private ICommand _userControlListDriveChangedCommand;
        private ICommand _createBootableDiscCommand;
        /// <summary>
        /// Entries built by LoadRestoreDriveList and indexed by GetSelectedDriveItems; it is
        /// created on first load and cleared, not replaced, on later loads.
        /// </summary>
        private ObservableCollection<HardDiskData> partitionList = null;
        #endregion

        #region Properties
        /// <summary>
        /// Used to display the Data for the backup
        /// </summary>
        public long BackupSize {
            get { 
                return _backupSize; 
            }
            // The setter is private, so only UpdateViewInformation and the selection handler
            // change this value; each change raises PropertyChanged so bound views refresh.
            private set { 
                _backupSize = value;
                this.OnPropertyChanged("BackupSize");
            }
        }

        /// <summary>
        /// Used to display that the backup is archive
        /// </summary>
        public bool IsArchiveBackup {
            get { 
                return _isArchiveBackup; 
            }
            private set { 
                _isArchiveBackup = value;
                this.OnPropertyChanged("IsArchiveBackup");
            }
        }

        /// <summary>
        /// Used to show the backup date
        /// </summary>
        public DateTime BackupDate {
            get { 
                return _backupDate;  
            }
            private set { 
                _backupDate = value;
                this.OnPropertyChanged("BackupDate");
            }
        }

        /// <summary>
        /// Backup location text, filled from BackupInfo.RestoreTargetPath by UpdateViewInformation.
        /// </summary>
        public string TextBackupLocation {
            get { 
                return _textBackupLocation; 
            }
            private set { 
                 _textBackupLocation = value;
                 this.OnPropertyChanged("TextBackupLocation");
            }
        }

        /// <summary>
        /// Formatted total size, copied from the selected partition when the ListBox selection
        /// changes.
        /// </summary>
        public string TotalSizeInHighestUnit {
            get {
                return totalSizeInHighestUnit;
            }

            set {
                totalSizeInHighestUnit = value;
                this.OnPropertyChanged("TotalSizeInHighestUnit");
            }
        }

        /// <summary>
        /// Formatted used space, copied from the selected partition when the ListBox selection
        /// changes.
        /// </summary>
        public string UsedSpaceInHighestUnit {
            get {
                return usedSpaceInHighestUnit;
            }

            set {
                usedSpaceInHighestUnit = value;
                this.OnPropertyChanged("UsedSpaceInHighestUnit");
            }
        }

        /// <summary>
        /// True when the selected partition is marked as the OS partition; set by the selection
        /// handler.
        /// </summary>
        public bool IsOSPartition {
            get {
                return _isOSPartition;
            }

            set {
                _isOSPartition = value;
                this.OnPropertyChanged("IsOSPartition");
            }
        }

        public IWizardHost WizardHost {
            get; 
            set; 
        }

        /// <summary>
        /// Set true at the end of a complete LoadDriveBackupItem and false by ClearExplorer; a
        /// COMException during loading leaves it unchanged.
        /// </summary>
        public bool IsDataLoaded {
            get; private set;
        }

        /// <summary>
        /// True when the ListBox holds at least one item; it expects the owner and its ListBox to
        /// exist.
        /// </summary>
        public bool IsTreeViewItemExist {
            get {
                if(_owner.ListBoxDriveList.Items.Count > 0) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Determines if the details of the partition should be shown.
        /// This is used in WizardPageFullSystemBackupReady (VerifyBackup) instead of WizardPageBasicSystemBackupSummaryReady
        /// </summary>
        public bool IsShowPartitionDetails {
            get {
                return _isShowPartitionDetails;
            }

            set {
                _isShowPartitionDetails = value;
                this.OnPropertyChanged("IsShowPartitionDetails");
            }
        }

        /// <summary>
        /// Passes through to the ListBox selection; it reads -1 and ignores writes when the owner
        /// or its ListBox is missing, so callers must treat -1 as no selection.
        /// </summary>
        public int SelectedIndex {
            get {
                if(_owner == null || _owner.ListBoxDriveList == null) {
                    return -1;
                }
                return _owner.ListBoxDriveList.SelectedIndex;
            }

            set { 
                if(_owner == null || _owner.ListBoxDriveList == null) {
                    return;
                }
                _owner.ListBoxDriveList.SelectedIndex = value;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created on first access and cached so bindings keep one instance; its CanExecute always
        /// returns true, so the command is never disabled.
        /// </summary>
        public ICommand UserControlListDriveChangedCommand {
            get {
                if(this._userControlListDriveChangedCommand == null) {
                    this._userControlListDriveChangedCommand
                            = new DelegateCommand<Object>(this.OnUserControlListDriveChanged, this.CanExecute);
                }
                return this._userControlListDriveChangedCommand;
            }
        }

        /// <summary>
        /// Created on first access and cached like the selection command, and likewise never
        /// disabled.
        /// </summary>
        public ICommand CreateBootableDiscCommand {
            get {
                if(this._createBootableDiscCommand == null) {
                    this._createBootableDiscCommand
                            = new DelegateCommand<Object>(this.OnCreateBootableDiscCommand, this.CanExecute);
                }
                return this._createBootableDiscCommand;
            }
        }
        #endregion
        ~UserControlListDriveViewModel() {
            this.Dispose();
        }

        public void Dispose() {
            
        }

        /// <summary>
        /// Only stores the two references; no data exists until LoadDriveBackupItem or
        /// LoadRestoreDriveList runs.
        /// </summary>
        public UserControlListDriveViewModel(UserControlListDrive owner, RestoreSourceSelectionViewModel viewModel) {
            this._viewModelPage = viewModel;
            this._owner = owner;
        }

        /// <summary>
        /// This will return the valid selection for enabled drives, this is used instead of SelectedIndex when restoring
        /// to bare metal as that also include disable drives.
        /// </summary>
        /// <param name="driveDisplay"></param>
        /// <returns></returns>
        public int GetIndexOfEnabledDrives(string driveDisplay) {
            // Returns -1 until LoadDriveBackupItem has built the disk tree.
            if(myComputerSystemInfo == null) {
                return -1;
            }

            int intIndex = -1;
            int intCount = 0;
            // Walks the disks and their partitions in order and counts only enabled PartitionData
            // entries, so the count at the match is the position among enabled partitions. For
            // example, with partitions A (enabled), B (disabled) and C (enabled), asking for C's
            // display string returns 1 because B is not counted.
            for(int intDisc = 0; intDisc < this.myComputerSystemInfo.AllHardDiskDrives.Count; intDisc++) {
                for(int intPartition = 0; intPartition < this.myComputerSystemInfo.AllHardDiskDrives[intDisc].Partitions.Count; intPartition++) {
                    PartitionData pData = this.myComputerSystemInfo.AllHardDiskDrives[intDisc].Partitions[intPartition] as PartitionData;
                    if(pData != null && pData.IsEnable) {
                        if(driveDisplay == pData.DisplayString) {
                            intIndex = intCount;
                            break;
                        }
                        ++intCount;
                    }
                }
            }

            return intIndex;
        }

        /// <summary>
        /// Does the initial default selection for the ListBox
        /// </summary>
        public void DefaultSelect() {
            // Does nothing when the owner, its ListBox or any items are missing.
            if(_owner != null && _owner.ListBoxDriveList != null && _owner.ListBoxDriveList.Items.Count > 0) {
                var partitionDataItem = _owner.ListBoxDriveList.Items[0] as PartitionData;
                // The first item is chosen when its radio button is visible or it is the only
                // item; otherwise the second item is chosen. LoadDriveBackupItem hides the radio
                // button of system partitions, so a three-item list that starts with a system
                // partition selects index 1.
                if(partitionDataItem.IsRadioBtnVisible == Visibility.Visible || _owner.ListBoxDriveList.Items.Count == 1) {
                    this.SelectedIndex = 0;
                } else if(_owner.ListBoxDriveList.Items.Count > 1) {
                    this.SelectedIndex = 1;
                }
                                 
            }
        }

        public void LoadDriveBackupItem() {
            // Without a wizard host there is no job data to read, so the list is left as it is.
            if(this.WizardHost == null) {
                return;
            }

            try {
                //Disassociate with foreach(collection data type can change all times when user is clicking like crazy)
                this._owner.ListBoxDriveList.ItemsSource = null;

                // Drive backup items come from the wizard's job data; if the collection is
                // missing, the ListBox stays unbound and the previous lists are kept.
                INBCollection collection
                        = this.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM) as INBCollection;
                if(collection == null) {
                    return;
                }
                /*Initialize ObserverableCollection*/
                this._partitionDataList = new ObservableCollection<PartitionData>();

                // The tree is rebuilt from scratch on each call, with the backup name as its
                // display string and the .nbi file icon.
                this.myComputerSystemInfo = new ComputerSystemData();
                this.myComputerSystemInfo.Icon = UtilityFunctions.LoadFileIcon(".nbi");
                this.myComputerSystemInfo.DisplayString = (string)this.WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME) ?? String.Empty;
                // discSelectionIndex points at the disk seen most recently so that later partition
                // items attach to it, partitionNumber restarts for each disk, and
                // partitionSelectionIndex holds the list entry to select at the end.
                int discSelectionIndex = -1;
                int partitionNumber = 0;
                int partitionSelectionIndex = -1;
                for(ulong numItem = 0; numItem < collection.GetCount(); numItem++) {
                    DriveBackupItem backupItem = collection.At(numItem) as DriveBackupItem;
                    // An entry that is not a DriveBackupItem ends the scan, so the items after it
                    // are not loaded.
                    if(backupItem == null) {
                        break;
                    }

                    bool isDisk = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                    bool isIncludedForRestore = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED);
                    // A disk item opens a new group: the disk index advances and partition
                    // numbering resets to 0, so that disk's first partition gets number 1.
                    if(isDisk) {
                        var diskData = new DiskData();
                        if(diskData == null) {
                            return;
                        }
                        diskData.DiskItem = backupItem;
                        diskData.Model = (string)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL) ?? String.Empty;
                        diskData.Vendor = (string)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR) ?? String.Empty;
                        diskData.Letter = (string)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER) ?? String.Empty;
                        diskData.IsCheckBoxVisible = Visibility.Collapsed;
                        // The disk's radio button is shown only when the item is checked for
                        // restore.
                        diskData.IsRadioBtnVisible = isIncludedForRestore == true ? Visibility.Visible : Visibility.Collapsed;
                        discSelectionIndex++;
                        partitionNumber = 0;
                        diskData.IsRemovable = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK);
                        diskData.IsDynamic = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_DISK);
                        diskData.Number = (int)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);
                        diskData.TotalSize = (long)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        diskData.FreeSpace = 0;
                        myComputerSystemInfo.AllHardDiskDrives.Add(diskData);
                    } else {
                        bool isExtend = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED);
                        // Extended partitions are skipped and do not take a partition number; for
                        // example, primary, extended and logical partitions on one disk are
                        // numbered 1 and 2.
                        if(isExtend == false) {
                            var partition = new PartitionData();
                            if(partition == null) {
                                return;
                            }
                            partition.DriveItem = backupItem;
                            partition.PartitionNumber = ++partitionNumber;
                            Byte partitionType = (Byte)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE);
                            bool isDynamicVolume = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_VOLUME);
                            // A partition is disabled when its type is the unused or EMDISK type,
                            // when it is a dynamic volume, or when it is not checked; otherwise it
                            // is enabled.
                            partition.IsEnable = (partitionType == (Byte)NB_UDISK_PARTITION_TYPE.NB_UDISK_PARTITION_ID_UNUSED
                                                    || isDynamicVolume == true
                                                    || partitionType == (Byte)NB_UDISK_PARTITION_TYPE.NB_UDISK_PARTITION_ID_EMDISK
                                                    || isIncludedForRestore == false)
                                                    ? false : true;

                            partition.Letter = (string)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER) ?? String.Empty;
                            partition.Label = (string)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL) ?? String.Empty;
                            // Removability is taken from the disk the partition belongs to.
                            partition.IsRemovable = myComputerSystemInfo.AllHardDiskDrives[discSelectionIndex].IsRemovable;
                            partition.IsSystem = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_OS_PARTITION);
                            partition.TotalSize = (long)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                            partition.UsedSpace = (long)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_COMPRESSSIZE);
                            partition.FileSystem = (string)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE) ?? String.Empty;
                            partition.IsChecked = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_BACKUP);
                            partition.IsCheckBoxVisible = Visibility.Collapsed; //Do not make sense with show, It is a restore.
                            // System partitions get a hidden radio button, and DefaultSelect
                            // relies on this to pass over a leading system partition.
                            partition.IsRadioBtnVisible = partition.IsSystem == true ? Visibility.Hidden : Visibility.Visible;
                            partition.Parent = this.myComputerSystemInfo.AllHardDiskDrives[discSelectionIndex];
                            // The parent disk is set unchecked each time one of its partitions is
                            // added.
                            partition.Parent.IsChecked = false;
                            partition.BytesPerSector = (long)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_BYTES_PER_SECTOR);
                            partition.IsSupportFitToTarget = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_SUPPORT_FIT_TO_TARGET);
                            myComputerSystemInfo.AllHardDiskDrives[discSelectionIndex].Children.Add(partition);

                            // Only enabled partitions that report data to restore reach the
                            // ListBox; the others stay in the tree as children of their disk.
                            if(partition.IsEnable) {
                                bool isNoDataToBackup = (bool)backupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_NO_DATA_TO_BACKUP);
                                if(!isNoDataToBackup) {
                                    _partitionDataList.Add(partition);
                                    // If several partitions are checked, the last one wins; for
                                    // example, checked entries at positions 0 and 2 give index 2.
                                    // If none are checked, the index stays -1 and the ListBox
                                    // shows no selection.
                                    if(partition.IsChecked == true) {
                                        partitionSelectionIndex = _partitionDataList.Count - 1;
                                    }
                                }
                            }

                        }
                    }
                }
                // The ListBox is bound only after the whole list is built, so it receives the
                // finished collection.
                this.IsDataLoaded = true;
                this._owner.ListBoxDriveList.ItemsSource = _partitionDataList;
                this._owner.ListBoxDriveList.SelectedIndex = partitionSelectionIndex;
                // The engine collection is released after the scan; the view objects keep their
                // own references to the items taken from it.
                UtilityFunctions.DisposeCOMObject(collection);
                collection = null;
            } catch(System.Runtime.InteropServices.COMException) {
                return;
            }            
        }

        /// <summary>
        /// Unbinds the ListBox and marks the data as unloaded; the disk tree and the lists
        /// themselves are kept.
        /// </summary>
        public void ClearExplorer() {
            if(this._owner.ListBoxDriveList != null) {
                this._owner.ListBoxDriveList.ItemsSource = null;
            }
            this.IsDataLoaded = false;
        }

        /// <summary>
        /// This function will return a NBColelction containing all the included DriveBackupItem. It will be used
        /// for the DriverRestore script and for determine if external driver is needed.
        /// The only driver item which is included for restore is the one newly selected by the user by clicking
        /// on the listbox or through program
        /// </summary>
        public INBCollection GetSelectedSourceDriveColl() {
            // The index comes from the owner control, not from SelectedIndex, and it must fall
            // inside the enabled-partition list.
            int selIndex = _owner.GetSelectIndex();
            if(myComputerSystemInfo == null || _partitionDataList == null || selIndex < 0 || selIndex >= _partitionDataList.Count) {
                return null;
            }
            PartitionData  driveDataDisplayed = _partitionDataList[selIndex];
            if(driveDataDisplayed == null) {
                return null;
            }
            var resultCollection = new NBCollection();
            var propertyType = NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE;
            // As a side effect, the chosen entry gets its radio button marked checked.
            driveDataDisplayed.IsRadioChecked = true;
            // Every disk item is added with CHECKED_FOR_RESTORE false. Every partition entry that
            // is not a master boot record entry is added with the flag true only when the selected
            // entry's display string equals the display string of the disk's child at the same
            // index. The result holds these items in tree order.
            for(var discIndex = 0; discIndex < myComputerSystemInfo.AllHardDiskDrives.Count; ++discIndex) {
                myComputerSystemInfo.AllHardDiskDrives[discIndex].DiskItem.SetProperty(propertyType, false);
                resultCollection.Add(myComputerSystemInfo.AllHardDiskDrives[discIndex].DiskItem);
                for(var partitionIndex = 0; partitionIndex < myComputerSystemInfo.AllHardDiskDrives[discIndex].Partitions.Count; ++partitionIndex) {
                    // Master boot record entries are skipped and do not appear in the result.
                    if(myComputerSystemInfo.AllHardDiskDrives[discIndex].Partitions[partitionIndex].GetType() == typeof(MasterBootRecordData)) {
                        continue;
                    }
                    var partitionData = myComputerSystemInfo.AllHardDiskDrives[discIndex].Partitions[partitionIndex] as PartitionData;

                    partitionData.DriveItem.SetProperty(propertyType, _partitionDataList[selIndex].DisplayString == myComputerSystemInfo.AllHardDiskDrives[discIndex].Children[partitionIndex].DisplayString);
                    resultCollection.Add(partitionData.DriveItem);
                }
            }
            return resultCollection;
        }

        /// <summary>
        /// Returns the selected entry's display string, or an empty string when nothing is loaded
        /// or the owner's index is out of range.
        /// </summary>
        public String GetSelectedSourceDrive() {
            var selIndex = _owner.GetSelectIndex();
            if(_partitionDataList == null || selIndex < 0 || selIndex >= _partitionDataList.Count) {
                return String.Empty;
            }
            return _partitionDataList[selIndex].DisplayString;
        }
        
        /// <summary>
        /// This function returns the drive item containing the selected VolumeUUID, StartSector and EndSector to be replaced in
        /// DriveBackupItems.BackupInfo.BackupInformation Node with attribute=” HdName="\\.\PHYSICALDRIVEnn"" Device="nn".
        /// The returned drive is used to replace nodes in BackupInformation as user can change the offset in restore.
        /// If the returned value is NULL we will skip replacing the nodes caused by offset changes
        /// </summary>
        /// <param name="driveCollection"></param>
        /// <returns></returns>
        public INBCollection GetSelectedDriveItems(INBCollection driveCollection) {
            // Returns null when there is nothing to match: no collection, an empty one, or no
            // entries built by LoadRestoreDriveList.
            if(driveCollection == null || driveCollection.GetCount() <= 0 || partitionList == null || partitionList.Count < 1) {
                return null;
            }
            DriveBackupItem driveItem = null;
            // A single entry is used directly. With more entries the ListBox selection picks one,
            // and a missing selection is first forced to index 0, which also changes what the
            // ListBox shows.
            if(partitionList.Count == 1) {
                driveItem = partitionList[0].DiskItem;
            } else if(partitionList.Count > 1) {
                if(_owner.ListBoxDriveList.SelectedIndex < 0) {
                    _owner.ListBoxDriveList.SelectedIndex = 0;
                }
                driveItem = partitionList[_owner.ListBoxDriveList.SelectedIndex].DiskItem;
            }
            if(driveItem == null) {
                return null;
            }
            var resultCollection = new NBCollection();
            if(resultCollection == null) {
                return null;
            }
            try {
                var isDiskItem = (bool)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                // The size, start sector and end sector of the chosen entry form the key used to
                // find matching items in driveCollection.
                long actualSize = (long)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                long startSector = (long)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);
                long endSector = (long)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR);
                for(ulong itemIndex = 0; itemIndex < driveCollection.GetCount(); ++itemIndex) {
                    var diskItem = driveCollection.At(itemIndex) as DriveBackupItem;
                    if(diskItem != null) {
                        var isDisk = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                        long driveTotalSize = (long)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        long driveStartSector = (long)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);
                        long driveEndSector = (long)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR);
                        // An item is flagged for restore only when all three values match. For
                        // example, a chosen entry of size 1048576 from sector 2048 to 4095 flags
                        // an item with the same three values and clears the flag on one that
                        // starts at 4096.
                        bool val = (actualSize == driveTotalSize && startSector == driveStartSector && endSector == driveEndSector) == true ? true : false;
                        diskItem.SetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE, val);
                        // Every item is added whether flagged or not, so the result lists the same
                        // items as driveCollection, in the same order.
                        resultCollection.Add(diskItem);
                    }
                }                 
 
            } catch(System.Runtime.InteropServices.COMException) {
                resultCollection = null;
            } catch(Exception) {
                resultCollection = null;
            }
            return resultCollection;
        }

        public void LoadRestoreDriveList(INBCollection driveCollection) {
            try {
                if(driveCollection == null) {
                    return;
                }
                // The list is created once and reused across loads, and it is cleared before each
                // refill.
                if(this.partitionList == null) {
                    this.partitionList = new ObservableCollection<HardDiskData>();
                    if(this.partitionList == null) {
                        return;
                    }
                }
                int discSelectionIndex = this.partitionList == null ? -1 : _owner.GetSelectIndex();

                if(this.partitionList != null && this.partitionList.Count > 0) {
                    this.partitionList.Clear();
                }
                // Each disk item sets isRemovable, and the value carries over to the partitions
                // that follow it, so partition entries take the removability of the disk before
                // them.
                bool isRemovable = false; 
                for(ulong numItem = 0; numItem < driveCollection.GetCount(); numItem++) {
                    DriveBackupItem diskItem = driveCollection.At(numItem) as DriveBackupItem;
                    if(diskItem == null) {
                        continue;
                    }
                    bool isDisk = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                    bool isIncludedForRestore = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED);
                    string strLetter = (string)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                    if(isDisk) {
                        isRemovable = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK);
                    }
                       
                    HardDiskData diskData = new HardDiskData();
                    if(diskData == null) {
                        return;
                    }

                    diskData.BackupInfo = null;

                    // Disk entries are added only when checked and only in the VerifyBackup
                    // wizard; in other wizards the list holds partitions alone.
                    if(isDisk && isIncludedForRestore != false && WizardHost.WizardType == WizardType.VerifyBackup) {
                        diskData.DiskItem = diskItem;
                        if(isRemovable) {
                            // The resource chosen depends on whether a drive letter exists; the
                            // letter itself is appended afterwards.
                            diskData.DisplayString = String.IsNullOrEmpty(strLetter) ? UtilityFunctions.LoadString("IDS_REMOVABLE_HARD_DISK") :
                                                                                       UtilityFunctions.LoadString("IDS_REMOVABLE_HARD");
                        } else {
                            bool isDynamicDisk = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_DISK);
                            // Non-removable disks use one of four resources: dynamic or basic,
                            // each with and without a letter.
                            diskData.DisplayString = String.IsNullOrEmpty(strLetter) ? 
                                                     (isDynamicDisk ? App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DYNAMIC_HARD_DISK) : UtilityFunctions.LoadString("IDS_BASIC_HARD_DISK"))
                                                     : (isDynamicDisk ? UtilityFunctions.LoadString("IDS_DYNAMIC_HARD") : UtilityFunctions.LoadString("IDS_BASIC_HARD"));
                        }
                        if(!String.IsNullOrEmpty(strLetter)) {
                            diskData.DisplayString += " " + strLetter;
                        }
                        diskData.IsDisk = isDisk;
                        diskData.IsRemovable = isRemovable;
                        string model = (string)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL);
                        string vendor = (string)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR);
                        // Model and vendor are appended in parentheses, both when both exist,
                        // otherwise whichever exists. For example, letter "E:", model "M1" and
                        // vendor "V1" give the resource text followed by " E: (M1 V1)".
                        if(!String.IsNullOrEmpty(vendor) && !String.IsNullOrEmpty(model)) {
                            diskData.DisplayString += " (" + model + " " + vendor + ")";
                        } else if(!String.IsNullOrEmpty(model)) {
                            diskData.DisplayString += " (" + model + ")";
                        } else if(!String.IsNullOrEmpty(vendor)) {
                            diskData.DisplayString += " (" + vendor + ")";
                        }
                        partitionList.Add(diskData);

                    } else if(!isDisk) {
                        bool isExtend = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED);
                        var isDynamicVolume = (bool)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_VOLUME);
                        Byte partitionType = (Byte)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE);
                        // Unused and EMDISK partition types are never listed, whatever their
                        // checked state.
                        if(partitionType == (Byte)NB_UDISK_PARTITION_TYPE.NB_UDISK_PARTITION_ID_UNUSED 
                        || partitionType == (Byte)NB_UDISK_PARTITION_TYPE.NB_UDISK_PARTITION_ID_EMDISK){
                            isIncludedForRestore = false;
                        }
                        // Extended partitions and unchecked partitions get no entry.
                        if(isExtend == false && isIncludedForRestore != false) {
                            diskData.DiskItem = diskItem;
                            diskData.DisplayString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DB_LIST_HEADER_PARTITION);
                            diskData.IsDisk = isDisk;
                            diskData.IsRemovable = isRemovable;
                            string label = (string)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
                            string fileSys = (string)diskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                            // The suffix uses the first of these that applies: label with letter,
                            // letter alone, label alone, file system. For example, label "Data"
                            // with letter "D:" gives the partition header followed by " : (Data
                            // D:)"; with neither and file system "NTFS", the suffix is " :
                            // (NTFS)".
                            if(!String.IsNullOrEmpty(strLetter) && !String.IsNullOrEmpty(label)) {
                                diskData.DisplayString += " : (" + label + " " + strLetter + ")";
                            } else if(!String.IsNullOrEmpty(strLetter)) {
                                diskData.DisplayString += " : (" + strLetter + ")";
                            } else if(!String.IsNullOrEmpty(label)) {
                                diskData.DisplayString += " : (" + label + ")";
                            } else if(!String.IsNullOrEmpty(fileSys)) {
                                diskData.DisplayString += " : (" + fileSys + ")";
                            }
                            if(isIncludedForRestore) {
                                partitionList.Add(diskData);
                            }
                        } 
                    }
                }
            } catch(System.Runtime.InteropServices.COMException) {
                return;
            } catch(Exception) {
                return;
            }
        }

        /// <summary>
        /// Copies four values from the backup info into bound properties; a null argument changes
        /// nothing.
        /// </summary>
        public void UpdateViewInformation(BackupInfo backupInfo) {
            if(backupInfo == null) {
                return;
            }
            BackupSize = backupInfo.BackupSize;
            IsArchiveBackup = backupInfo.IsArchiveBackup;
            BackupDate = backupInfo.BackupDate;
            TextBackupLocation = backupInfo.RestoreTargetPath;
        }

        /// <summary>
        /// Always returns true, so both commands are always enabled.
        /// </summary>
        private bool CanExecute(object parameter) {
            return true;
        }

        /// <summary>
        /// Casts the running application's main window to WindowMain and asks it to start the image
        /// tool download.
        /// </summary>
        private void OnCreateBootableDiscCommand(Object parameter) {
            var main = ((Application)Ellemex.Framework.Wpf.EllemexApplication.Current).MainWindow as WindowMain;
            main.LaunchImageToolDownload();
        }

        private void OnUserControlListDriveChanged(Object parameter) {
            // The parameter must be an EventParameters whose sender is the ListBox; any other
            // parameter, or a ListBox with no selection, is ignored.
            EventParameters eventParas = parameter as EventParameters;
            if(eventParas == null) {
                return;
            }
            ListBox listbox = eventParas.Sender as ListBox;
            if(listbox.SelectedIndex < 0) {
                return;
            }
            // The ListBox index is used directly as an index into _partitionDataList, because
            // LoadDriveBackupItem sets that list as the ListBox's ItemsSource.
            BackupSize = (long)_partitionDataList[listbox.SelectedIndex].DriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_BACKUP_DATA_SIZE);
            TotalSizeInHighestUnit = _partitionDataList[listbox.SelectedIndex].TotalSizeInHighestUnit;
            UsedSpaceInHighestUnit = _partitionDataList[listbox.SelectedIndex].UsedSpaceInHighestUnit;
            IsOSPartition = _partitionDataList[listbox.SelectedIndex].IsSystem;
            long bytesPerSector = (long)_partitionDataList[listbox.SelectedIndex].DriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_BYTES_PER_SECTOR);
            // update wizard widthbar driv string when item selected changed
            WizardHost.UserControlInfoBar.Info.Drives.Clear();
            // After the info bar's drive list is cleared, only the newly selected partition is
            // added, so the bar shows a single drive.
            this.WizardHost.UserControlInfoBar.Info.Drives.Add(_partitionDataList[listbox.SelectedIndex]);
            WizardHost.UserControlInfoBar.Info.IsRestoreSourceVisible = Visibility.Visible;
            if(_viewModelPage != null && _viewModelPage.UserControlListDriveChangedCommand != null) {
                // Fit-to-target is true only for 512-byte sectors: 512 gives true and 4096 gives
                // false. The page view model receives this flag as its command parameter.
                var isFitToTarget = bytesPerSector.Equals(512L);
                _viewModelPage.UserControlListDriveChangedCommand.Execute(isFitToTarget);                
            }

        }            

    }
}
