/*
 * Fills a WPF combo box either with disk and partition entries taken from an engine drive
 * collection or with backup entries taken from BackupInfo lists, and reports which entry the user
 * picks. Each Load method clears and refills the shared partitionList, binds it as the combo's
 * ItemsSource and then restores or sets a selection. Because the combo is bound to that list, the
 * combo's SelectedIndex is used directly as an index into partitionList by the selection handler
 * and by every getter. A selection change calls the disk-selection callback for drive entries, or
 * one of three backup callbacks depending on the kind of BackupInfo. GetSelectedDriveItems turns
 * the current drive selection into a new engine collection whose items carry a checked-for-restore
 * flag, and both it and LoadRestoreDriveList read WizardHost, so that property has to be assigned
 * before either is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using NBEngineLib;
using System.Windows;
using System.Windows.Controls;

using TalriZa.Wizard;
using TalriZa.Restore.Models;


namespace TalriZa.Common
{
    public partial class UserControlRestoreDriveCombo : UserControl
    {
        /// <summary>
        /// Set only by LoadToolTips; the Loaded handler checks it so that repeated Loaded events do
        /// not call LoadToolTips again once it has run.
        /// </summary>
        bool toolTipsLoaded = false;

        /// <summary>
        /// To store details of disk/partition
        /// To Restore and Verify jobs.
        /// </summary>
        ObservableCollection<HardDiskData> partitionList;
        /// <summary>
        /// Exposes the same collection instance that the Load methods clear, refill and bind as
        /// ItemsSource. Assigning a different instance changes what the getters index into, but the
        /// combo keeps showing the old source until a Load method rebinds it.
        /// </summary>
        public ObservableCollection<HardDiskData> PartitionList
        {
            get { return this.partitionList; }
            set { this.partitionList = value; }
        }

        /// <summary>
        /// Single callback, replaced on each assignment through DiskSelection; the selection
        /// handler calls it only for entries that carry a DiskItem, and a null value simply skips
        /// the call.
        /// </summary>
        DiskSelectionDelegate diskSelection;

        #region CtorDtor
        public UserControlRestoreDriveCombo()
        {
            // Creates comboBoxDriveList from the XAML, so it must run before any method here
            // touches the combo.
            InitializeComponent();
        }
        #endregion
        #region public property
        // wizardhost object for getting information whether to show eject button

        public IWizardHost WizardHost
        {
            // WizardType is read in two places: LoadRestoreDriveList lists disk entries only when
            // it is VerifyBackup, and GetSelectedDriveItems uses it to choose how items are
            // flagged for restore.
            get;
            set;
        }
        #endregion
        #region Events

        private void userControlDrivesCombo_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control is re-added to the
            // visual tree, so the flag limits this to the first time.
            if (!toolTipsLoaded)
            {
                LoadToolTips();
            }
        }

        /// <summary>
        ///Raise events according to type of selected item and gets information of Disks, Partitions or Backups
        /// </summary>
        private void comboBoxDriveList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Does nothing until a Load method has filled partitionList and the combo has a
                // selection. SelectedIndex can be used as a list index here because ItemsSource is
                // partitionList itself, so both share the same order.
                if (null != partitionList && this.comboBoxDriveList.SelectedIndex != -1 && null != this.comboBoxDriveList.SelectedItem && this.comboBoxDriveList.SelectedIndex <= partitionList.Count)
                {
                    int index = this.comboBoxDriveList.SelectedIndex;
                    // Only LoadRestoreDriveList assigns DiskItem; entries built by the backup
                    // loaders set BackupInfo and never assign DiskItem, so this splits drive
                    // entries from backup entries.
                    if (null != partitionList[index].DiskItem)
                    {
                        // Both values are read live from the engine item at selection time rather
                        // than taken from HardDiskData, so they reflect the item's current state.
                        bool isDiskSelected = ((bool)(partitionList[index].DiskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK)));
                        string diskLetter = ((string)(partitionList[index].DiskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER)));

                        // The callback gets true for a disk, for any item without a letter, and
                        // for a partition whose letter does not resolve to an existing directory;
                        // it gets false only for a partition whose letter names an existing
                        // directory. For example, a listed partition with a letter whose drive is
                        // mounted gives false, while the whole disk gives true.
                        if (diskSelection != null)
                        {
                            //in case letter is not assigned to diskitem, letter is empty, raise event in both cases of selected and deselected
                            if (isDiskSelected || string.IsNullOrEmpty(diskLetter))
                                diskSelection(true);
                            else if (!(isDiskSelected) && !string.IsNullOrEmpty(diskLetter) && !Directory.Exists(diskLetter))
                                diskSelection(true);
                            else
                                diskSelection(false);
                        }
                    }
                    else if (null != partitionList[index].BackupInfo && partitionList[index].BackupInfo.IsLocalBackup)
                    {
                        // The three backup kinds are tested in the order local, incremental,
                        // differential, and the first match wins, so a BackupInfo reporting more
                        // than one kind raises only the first matching callback. The date, size,
                        // target and accessibility passed on are the values copied into
                        // HardDiskData at load time, not values re-read from BackupInfo.
                        if (LoadLocalBackup != null)
                            loadLocalBackup(partitionList[index].BackupInfo, partitionList[index].BackupDate, partitionList[index].BackupSize, partitionList[index].BackupTarget, partitionList[index].BackupAccessible);
                    }
                    else if (null != partitionList[index].BackupInfo && partitionList[index].BackupInfo.IsIncrementalBackup)
                    {
                        // Reached only when the backup is not flagged local; a null callback means
                        // the selection is ignored.
                        if (LoadIncrementalBackup != null)
                            LoadIncrementalBackup(partitionList[index].BackupInfo, partitionList[index].BackupDate, partitionList[index].BackupSize, partitionList[index].BackupTarget, partitionList[index].BackupAccessible);
                    }
                    else if (null != partitionList[index].BackupInfo && partitionList[index].BackupInfo.IsDifferentialBackup)
                    {
                        // Reached only when the backup is neither local nor incremental; if it is
                        // none of the three kinds, the selection raises nothing.
                        if (LoadDifferentBackup != null)
                            LoadDifferentBackup(partitionList[index].BackupInfo, partitionList[index].BackupDate, partitionList[index].BackupSize, partitionList[index].BackupTarget, partitionList[index].BackupAccessible);
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (System.Exception)
            {
            }
        }
        #endregion
        #region delegate methods
        /// <summary>
        /// Delegate to bubble up selection event from
        /// wrapping class who has instantiated this class.
        /// </summary>
        public delegate void LoadLocalBackupDelegate(BackupInfo backupInfo, DateTime backupDate, long backupSize, string backupTarget, string backupAccessible);
        /// <summary>
        /// Delegate to bubble up selection event from
        /// wrapping class who has instantiated this class.
        /// </summary>
        public delegate void LoadIncrementalBackupDelegate(BackupInfo backupInfo, DateTime backupDate, long backupSize, string backupTarget, string backupAccessible);
        /// <summary>
        /// Delegate to bubble up selection event from
        /// wrapping class who has instantiated this class.
        /// </summary>
        public delegate void LoadDifferentialBackupDelegate(BackupInfo backupInfo, DateTime backupDate, long backupSize, string backupTarget, string backupAccessible);
        /// <summary>
        /// Delegate to inform relative control that disk is selected or deselected.
        /// This is used in case Restore and Verify jobs.
        /// </summary>
        public delegate void DiskSelectionDelegate(bool isDriveSelection);
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handler to bubble up selection event from
        /// wrapping class who has instantiated this class.
        /// </summary>
        
        public event LoadLocalBackupDelegate loadLocalBackup;
        /// <summary>
        /// Provides a handler to which user has subscribed.
        /// </summary>
        public LoadLocalBackupDelegate LoadLocalBackup
        {
            // Reads and writes the same delegate field that backs the loadLocalBackup event, so
            // assigning through this property replaces every handler added with += on the event,
            // while += on the event adds to what was set here.
            get { return loadLocalBackup; }
            set { loadLocalBackup = value; }
        }
        /// <summary>
        /// Handler to bubble up selection event from
        /// wrapping class who has instantiated this class.
        /// </summary>

        public event LoadIncrementalBackupDelegate loadIncrementalBackup;
        /// <summary>
        /// Provides a handler to which user has subscribed.
        /// </summary>
        public LoadIncrementalBackupDelegate LoadIncrementalBackup
        {
            // Shares its backing field with the loadIncrementalBackup event; assignment here
            // discards handlers added through the event.
            get { return loadIncrementalBackup; }
            set { loadIncrementalBackup = value; }
        }
        /// <summary>
        /// Handler to bubble up selection event from
        /// wrapping class who has instantiated this class.
        /// </summary>

        public event LoadDifferentialBackupDelegate loadDifferentBackup;
        /// <summary>
        /// Provides a handler to which user has subscribed.
        /// </summary>
        public LoadDifferentialBackupDelegate LoadDifferentBackup
        {
            // Shares its backing field with the loadDifferentBackup event; assignment here
            // discards handlers added through the event.
            get { return loadDifferentBackup; }
            set { loadDifferentBackup = value; }
        }

        /// <summary>
        /// Provides a handler to which user has subscribed.
        /// </summary>
        /// this event will be raised when user selects a disk
        /// to restore ( in case of cross disk ) or
        /// to verify(in case of disk verification job)
        public DiskSelectionDelegate DiskSelection
        {
            // Write-only; setting null turns off disk-selection notifications without affecting
            // the backup callbacks.
            set { diskSelection = value; }
        }


        #endregion
        /// <summary>
        /// Fill ComboBox with list of partitions.
        /// If partition not present relative to disk then display
        /// only disk and grey out partition.
        /// </summary>
        public void LoadRestoreDriveList(INBCollection driveCollection)
        {
            try
            {
                // A null collection returns early and leaves both the existing list and the
                // combo's binding untouched.
                if (null == driveCollection)
                {
                    return;
                }
                if (null == this.partitionList)
                {
                    this.partitionList = new ObservableCollection<HardDiskData>();
                    if (null == this.partitionList)
                    {
                        return;
                    }
                }
                // The old position is captured before Clear, because clearing the bound collection
                // can reset the combo's selection. It restores the same position, not the same
                // item, so after a reload the entry at that index may be a different drive.
                int lastSelectedIndex = (null != this.partitionList) ? this.comboBoxDriveList.SelectedIndex : -1;
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.partitionList.Clear();
                }
                // Declared outside the loop and assigned only when a disk item is met, so each
                // partition entry takes the removable flag of the last disk that came before it in
                // the collection. For example, a removable disk followed by two partitions gives
                // both partitions IsRemovable true.
                bool removable = false;
                for (UInt64 i = 0; i < driveCollection.GetCount(); i++)
                {
                    // Items that are not DriveBackupItem objects are skipped without an entry.
                    NBEngineLib.DriveBackupItem item = driveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (null != item)
                    {
                        // GetProperty returns object and each value is unboxed to the expected
                        // type; a mismatch throws, the catch below ends the load, and the
                        // rebinding and selection steps at the end are skipped.
                        bool disk = ((bool)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK)));
                        bool IsChecked = ((bool)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED)));
                        string szDiskVolumeLetter = ((string)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER)));
                        if (disk)
                        {
                            removable = ((bool)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK)));
                        }
                        HardDiskData hddata = new HardDiskData();
                        if (null == hddata)
                        {
                            return;
                        }
                        hddata.BackupInfo = null;

                        // do not add disk that is not cross disk for restore job and not included for verify job
                        if (disk && IsChecked != false && WizardHost.WizardType == WizardType.VerifyBackup)
                        {
                            hddata.DiskItem = item;
                            if (removable)
                            {
                                // The label has two resource variants, one used when the disk has
                                // no letter and one used when a letter follows. The display string
                                // is built as label, then a space and the letter if there is one,
                                // then the model and vendor in parentheses.
                                hddata.DisplayString = string.IsNullOrEmpty(szDiskVolumeLetter) ? UtilityFunctions.LoadString("IDS_REMOVABLE_HARD_DISK") : UtilityFunctions.LoadString("IDS_REMOVABLE_HARD");
                            }
                            else
                            {
                                if (((bool)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_DISK))))
                                {
                                    // For a dynamic disk without a letter the label comes from the
                                    // engine's resources through App.NBEngine; the other labels
                                    // come from UtilityFunctions.
                                    hddata.DisplayString = string.IsNullOrEmpty(szDiskVolumeLetter) ? App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DYNAMIC_HARD_DISK) : UtilityFunctions.LoadString("IDS_DYNAMIC_HARD");
                                }
                                else
                                {
                                    hddata.DisplayString = string.IsNullOrEmpty(szDiskVolumeLetter) ? UtilityFunctions.LoadString("IDS_BASIC_HARD_DISK") : UtilityFunctions.LoadString("IDS_BASIC_HARD");
                                }
                            }
                            if (!string.IsNullOrEmpty(szDiskVolumeLetter))
                            {
                                hddata.DisplayString += " " + szDiskVolumeLetter;
                            }
                            hddata.IsDisk = disk;
                            hddata.IsRemovable = removable;
                            string strModel = ((string)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL)));
                            string strManufacturer = ((string)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR)));
                            // Model comes before vendor when both exist, and either one alone is
                            // used if the other is empty. With model M1 and vendor V1 the suffix
                            // is " (M1 V1)"; if both are empty, nothing is appended.
                            if (!string.IsNullOrEmpty(strManufacturer) && !string.IsNullOrEmpty(strModel))
                            {
                                hddata.DisplayString += " (" + strModel + " " + strManufacturer + ")";
                            }
                            else if (!string.IsNullOrEmpty(strModel))
                            {
                                hddata.DisplayString += " (" + strModel + ")";
                            }
                            else if (!string.IsNullOrEmpty(strManufacturer))
                            {
                                hddata.DisplayString += " (" + strManufacturer + ")";
                            }
                            this.partitionList.Add(hddata);
                        }
                        else if (!disk)
                        {
                            // Partition branch: extended partitions and unchecked partitions are
                            // dropped, and only the remaining ones get an entry.
                            bool isExtended = ((bool)item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED));
                            bool isDynamic = ((bool)item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_VOLUME));
                            byte partitiontype = (byte)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE));
                            // Partitions with these two type codes are forced to unchecked, so
                            // they are never listed whatever their CHECKED property says.
                            if (partitiontype == 0x00 || partitiontype == 0x82)
                            {
                                IsChecked = false;
                            }
                            // Extended partitions never produce an entry.
                            if (isExtended == false)
                            {
                                if (IsChecked)
                                {
                                    hddata.DiskItem = item;
                                    // Starts from the partition header resource and appends one
                                    // detail in this order of preference: label and letter, then
                                    // letter, then label, then file system type. With label Data
                                    // and letter X the result is the header followed by " : (Data
                                    // X)"; if all four are empty, the header is shown alone.
                                    hddata.DisplayString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DB_LIST_HEADER_PARTITION);
                                    hddata.IsDisk = disk;
                                    hddata.IsRemovable = removable;

                                    string szVolumeLabel = ((string)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL)));
                                    string szFileSystemType = ((string)(item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE)));
                                    if (!string.IsNullOrEmpty(szDiskVolumeLetter) && !string.IsNullOrEmpty(szVolumeLabel))
                                    {
                                        hddata.DisplayString += " : (" + szVolumeLabel + " " + szDiskVolumeLetter + ")";
                                    }
                                    else if (!string.IsNullOrEmpty(szDiskVolumeLetter))
                                    {
                                        hddata.DisplayString += " : (" + szDiskVolumeLetter + ")";
                                    }
                                    else if (!string.IsNullOrEmpty(szVolumeLabel))
                                    {
                                        hddata.DisplayString += " : (" + szVolumeLabel + ")";
                                    }
                                    else if (!string.IsNullOrEmpty(szFileSystemType))
                                    {
                                        hddata.DisplayString += " : (" + szFileSystemType + ")";
                                    }
                                    if (IsChecked)
                                    {
                                        this.partitionList.Add(hddata);
                                    }
                                }
                            }
                        }
                    }
                }
                /// Clear items of combo to load new list in combo 
                this.comboBoxDriveList.ItemsSource = null;
                // ItemsSource was set to null just before this, so that rebinding the same
                // collection instance makes the combo rebuild its items. An empty result leaves
                // the combo with no source, and IsDriveListLoaded then reports false.
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.comboBoxDriveList.ItemsSource = this.partitionList;
                    // -1 means nothing was selected before this load, as on the first load, so the
                    // first entry is selected; otherwise the previous position is applied again.
                    if (lastSelectedIndex == -1)
                    {
                        this.comboBoxDriveList.SelectedIndex = 0;
                    }
                    else
                    {
                        this.comboBoxDriveList.SelectedIndex = lastSelectedIndex;
                    }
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
        /// Checks if Drivelist is loaded
        /// </summary>
        public bool IsDriveListLoaded()
        {
            // Counts the combo's items, which come from the bound partitionList, so this is true
            // only after a Load method produced at least one entry.
            return (this.comboBoxDriveList.Items.Count > 0);
        }

        /// <summary>
        /// finds corresspondig selected item . it find name of drive .
        /// it is used in restore edit.
        /// </summary>
        public string GetSelectedDrive()
        {
            // Returns the text shown for the selected entry, which for drives is the composed
            // label and for backups is the file name. It returns empty when nothing valid is
            // selected or when the lookup throws.
            string selectedDrive = string.Empty;
            try
            {
                if (null != this.partitionList && this.partitionList.Count > 0 && this.comboBoxDriveList.SelectedIndex > -1 && this.comboBoxDriveList.SelectedIndex < this.partitionList.Count)
                {
                    selectedDrive = this.partitionList[this.comboBoxDriveList.SelectedIndex].DisplayString;
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return selectedDrive;
        }

        /// <summary>
        /// Get selected drive letter
        /// </summary>
        public string GetSelectedDriveLetter()
        {
            // The letter is read live from the engine item. It is empty for backup entries, which
            // have no DiskItem, when there is no valid selection, and when the item has no letter.
            string driveLetter = string.Empty;
            try
            {
                if (null != this.partitionList && this.partitionList.Count > 0 && this.comboBoxDriveList.SelectedIndex > -1 && this.comboBoxDriveList.SelectedIndex < this.partitionList.Count && null != this.partitionList[this.comboBoxDriveList.SelectedIndex].DiskItem)
                {
                    driveLetter = ((string)(this.partitionList[this.comboBoxDriveList.SelectedIndex].DiskItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER)));
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return driveLetter;
        }

        /// <summary>
        /// finds corresspondig selected item . it find BackupInfo .
        /// it is used in restore edit.
        /// </summary>
        public BackupInfo GetSelectedBackupInfo()
        {
            // Returns null for drive entries, which have no BackupInfo, when there is no valid
            // selection, and when any exception is caught.
            try
            {
                if (null != this.partitionList && this.partitionList.Count > 0 && this.comboBoxDriveList.SelectedIndex > -1 && this.comboBoxDriveList.SelectedIndex < this.partitionList.Count && null != this.partitionList[this.comboBoxDriveList.SelectedIndex].BackupInfo)
                {
                    return this.partitionList[this.comboBoxDriveList.SelectedIndex].BackupInfo;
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
        /// get selected combo index
        /// </summary>
        public int GetSelectedIndex()
        {
            // Any index outside partitionList, including the combo's own -1 for no selection, is
            // reported as -2.
            if (-1 < this.comboBoxDriveList.SelectedIndex && this.comboBoxDriveList.SelectedIndex < this.partitionList.Count)
            {
                return this.comboBoxDriveList.SelectedIndex;
            }
            return -2;
            
        }

        /// <summary>
        /// set selected combo index
        /// </summary>
        public void SetSelectedIndex(int nIndex)
        {
            // Indices outside the combo's current items are ignored and leave the selection
            // unchanged; the bound is the combo's Items.Count, not partitionList.
            if (this.comboBoxDriveList.Items.Count > nIndex && nIndex > -1)
            {
                this.comboBoxDriveList.SelectedIndex = nIndex;
            }
        }

        /// <summary>
        /// Forms collection to be dragged to edit user cotrol.
        /// </summary>
        public INBCollection GetSelectedDriveItems(INBCollection driveCollection)
        {
            // Returns null when the input is empty, nothing is loaded, nothing valid is selected,
            // the selected entry is a backup without DiskItem, or the collection cannot be
            // created.
            if (null == driveCollection || driveCollection.GetCount() <= 0 || null == this.partitionList || this.partitionList.Count == 0)
            {
                return null;
            }

            NBEngineLib.DriveBackupItem oDriveItem = null;

            if (this.comboBoxDriveList.SelectedIndex > -1 && this.comboBoxDriveList.SelectedIndex < this.partitionList.Count)
            {
                oDriveItem = this.partitionList[this.comboBoxDriveList.SelectedIndex].DiskItem;
            }
            if (null == oDriveItem)
            {
                return null;
            }
            // Creates a new engine collection through its COM class id. SetProperty is then called
            // on the items obtained from driveCollection, and those same references are added to
            // this collection.
            NBCollection pBackArray = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));
            if (null == pBackArray)
            {
                return null;
            }
            try
            {
                // The selected item's actual size, start sector and end sector together act as its
                // identity when matching the items of driveCollection.
                bool isDisk = ((bool)(oDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK)));
                long actualsize = ((long)(oDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE)));
                long startsector = ((long)(oDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR)));
                long endsector = ((long)(oDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR)));
                NB_DRIVEBACKUPITEM_PROPERTY_TYPE prop = NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE;

                for (UInt64 i = 0; i < driveCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem pDriveItem = driveCollection.At(i) as NBEngineLib.DriveBackupItem;
                    if (pDriveItem != null)
                    {
                        bool tempDisk = ((bool)(pDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK)));
                        // isDisk and the wizard type do not change inside the loop, so every item
                        // takes the same branch. In the verify-disk case each item is flagged with
                        // whether it is itself a disk: disks get true and partitions false, and
                        // all of them are added.
                        if (isDisk && this.WizardHost.WizardType == WizardType.VerifyBackup)
                        {
                            pDriveItem.SetProperty(prop, tempDisk);
                            pBackArray.Add(pDriveItem);
                        }
                        else
                        {
                            // Otherwise an item is flagged true only when all three values equal
                            // those of the selection. For example, with a selection starting at
                            // sector 2048 and ending at 4095, only items with that exact range and
                            // the same size are flagged; every item is still added, the rest with
                            // false.
                            long pStartsize = ((long)(pDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE)));
                            long pStartSector = ((long)(pDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR)));
                            long pEndSector = ((long)(pDriveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR)));
                            if (actualsize == pStartsize && startsector == pStartSector && endsector == pEndSector)
                            {
                                pDriveItem.SetProperty(prop, true);
                            }
                            else
                            {
                                pDriveItem.SetProperty(prop, false);
                            }
                            pBackArray.Add(pDriveItem);
                        }
                    }
                }
            }
            catch (COMException)
            {
                // A failure partway through discards the collection and returns null, even though
                // the items already visited have had their flag changed.
                pBackArray = null;
            }
            catch (Exception)
            {
                pBackArray = null;
            }
            return pBackArray;
        }


        public void LoadToolTips()
        {
            // Only records that tooltips were loaded; the Loaded handler checks this flag.
            this.toolTipsLoaded = true;
        }

        #region Inline with Ellemex
        /// <summary>
        /// Load Incremental or Differential Backup List
        /// Ellemex Equivalent function : OnInitialUpdate
        /// </summary>
        /// <param name="szBackUpId">szBackUpId.</param>
        /// <param name="BackupList">BackupList.</param>
        public void LoadIncrementalOrDifferentBackpList(string szBackUpId, IList<BackupInfo> BackupList)
        {
            try
            {
                if (null == this.partitionList)
                {
                    this.partitionList = new ObservableCollection<HardDiskData>();
                    if (null == this.partitionList)
                    {
                        return;
                    }
                }

                // Defaults to 0, and only a positive current index replaces it, so having no
                // selection and having the first entry selected both restore to the first entry.
                int lastSelectedIndex = 0;
                if (this.comboBoxDriveList.SelectedIndex > 0)
                {
                    lastSelectedIndex = this.comboBoxDriveList.SelectedIndex;
                }
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.partitionList.Clear();
                }
                foreach (BackupInfo backupInfo in BackupList)
                {
                    if (null != backupInfo)
                    {
                        // Keeps the backup whose own GUID matches and the backups whose parent
                        // GUID matches, so only direct children are included. For id A: A is kept,
                        // B with parent A is kept, and C with parent B is left out.
                        if ((backupInfo.BackupParentGUID == szBackUpId || backupInfo.BackupGUID == szBackUpId))
                        {
                            HardDiskData hddata = new HardDiskData();
                            if (null == hddata)
                            {
                                return;
                            }
                            hddata.BackupInfo = backupInfo;
                            // Shows the file name of the active backup file without its folder or
                            // extension, so a path ending in Job_1.ext is shown as Job_1.
                            hddata.DisplayString = Path.GetFileNameWithoutExtension(backupInfo.ActiveFilePath);
                            // These fields are copied so that the selection handler can pass them
                            // to the callbacks without reading BackupInfo again.
                            hddata.BackupSize = backupInfo.BackupSize;
                            hddata.BackupDate = backupInfo.BackupDate;
                            hddata.BackupTarget = backupInfo.TargetLocation;
                            hddata.BackupAccessible = backupInfo.IsBackupAccessible;
                            this.partitionList.Add(hddata);
                        }
                    }
                }
                /// Clear items of combo to load new list in combo 
                this.comboBoxDriveList.ItemsSource = null;
                // An empty result leaves the combo unbound, and no backup is selected.
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.comboBoxDriveList.ItemsSource = this.partitionList;
                    // The saved position is applied only when rebinding left the combo without a
                    // selection.
                    if (this.comboBoxDriveList.SelectedIndex < 0)
                    {
                        this.comboBoxDriveList.SelectedIndex = lastSelectedIndex;
                    }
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
        /// Follows the same steps as the loader above, but lists every backup whose JobGUID equals
        /// szJobId instead of following parent and backup GUIDs.
        /// </summary>
        public void LoadJobWithDifferentBackupDate(string szJobId, Collection<BackupInfo> BackupList)
        {
            try
            {
                if (null == this.partitionList)
                {
                    this.partitionList = new ObservableCollection<HardDiskData>();
                    if (null == this.partitionList)
                    {
                        return;
                    }
                }

                int lastSelectedIndex = 0;
                if (this.comboBoxDriveList.SelectedIndex > 0)
                {
                    lastSelectedIndex = this.comboBoxDriveList.SelectedIndex;
                }
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.partitionList.Clear();
                }
                foreach (BackupInfo backupInfo in BackupList)
                {
                    // Null entries and backups of other jobs get no entry; if nothing matches, the
                    // list stays empty and the combo is left unbound.
                    if (null != backupInfo && backupInfo.JobGUID == szJobId)
                    {
                        HardDiskData hddata = new HardDiskData();
                        if (null == hddata)
                        {
                            return;
                        }
                        hddata.BackupInfo = backupInfo;
                        // Display text is the active file's name without folder or extension, as
                        // in the other backup loaders.
                        hddata.DisplayString = Path.GetFileNameWithoutExtension(backupInfo.ActiveFilePath);
                        hddata.BackupSize = backupInfo.BackupSize;
                        hddata.BackupDate = backupInfo.BackupDate;
                        hddata.BackupTarget = backupInfo.TargetLocation;
                        hddata.BackupAccessible = backupInfo.IsBackupAccessible;
                        this.partitionList.Add(hddata);
                    }
                }
                /// Clear items of combo to load new list in combo 
                this.comboBoxDriveList.ItemsSource = null;
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.comboBoxDriveList.ItemsSource = this.partitionList;
                    // Same selection rule as the loader above: the saved position is used only
                    // when the combo has no selection after rebinding.
                    if (this.comboBoxDriveList.SelectedIndex < 0)
                    {
                        this.comboBoxDriveList.SelectedIndex = lastSelectedIndex;
                    }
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
        /// Lists every non-null backup in localBackupList in the given order, with no filtering by
        /// job or GUID.
        /// </summary>
        public void LoadLocalBackpList(IList<BackupInfo> localBackupList)
        {
            try
            {
                if (null == this.partitionList)
                {
                    this.partitionList = new ObservableCollection<HardDiskData>();
                    if (null == this.partitionList)
                    {
                        return;
                    }
                }
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.partitionList.Clear();
                }
                for (int i = 0; i < localBackupList.Count; i++)
                {
                    BackupInfo backupInfo = localBackupList[i];
                    if (null != backupInfo)
                    {
                        HardDiskData hddata = new HardDiskData();
                        if (null == hddata)
                        {
                            return;
                        }
                        // The same fields are copied as in the other backup loaders, so the
                        // local-backup callback receives them without reading BackupInfo again.
                        hddata.BackupInfo = backupInfo;
                        hddata.DisplayString = Path.GetFileNameWithoutExtension(backupInfo.ActiveFilePath);
                        hddata.BackupSize = backupInfo.BackupSize;
                        hddata.BackupDate = backupInfo.BackupDate;
                        hddata.BackupTarget = backupInfo.TargetLocation;
                        hddata.BackupAccessible = backupInfo.IsBackupAccessible;
                        this.partitionList.Add(hddata);
                    }
                }
                /// Clear items of combo to load new list in combo 
                this.comboBoxDriveList.ItemsSource = null;
                // Unlike the two loaders above, this reads the previous index after ItemsSource
                // has been set to null rather than before the list is cleared.
                int lastSelectedIndex = 0;
                if (this.comboBoxDriveList.SelectedIndex > 0)
                {
                    lastSelectedIndex = this.comboBoxDriveList.SelectedIndex;
                }
                if (null != this.partitionList && this.partitionList.Count > 0)
                {
                    this.comboBoxDriveList.ItemsSource = this.partitionList;
                    if (this.comboBoxDriveList.SelectedIndex < 0)
                    {
                        // The first entry is used when there is no positive previous index;
                        // otherwise the saved position is applied, but only if rebinding left the
                        // combo without a selection.
                        this.comboBoxDriveList.SelectedIndex = lastSelectedIndex;
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
