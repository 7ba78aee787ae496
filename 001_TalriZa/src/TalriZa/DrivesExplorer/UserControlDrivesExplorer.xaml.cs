/*
 * Shows the machine's disks and their partitions as a two-level tree under one root node. For
 * backup, the user ticks checkboxes; for restore, the user picks a radio button. The choice is
 * then handed back to the engine as collections or strings. The tree comes either from the
 * engine's live drive list (LoadDrivesInfo or ReloadDrivesInfo, then LoadUIFromData and
 * PreSelectDiskPartitions) or from a saved job's list (LoadRestoreData), and both keep the root in
 * myComputerSystemInfo, which every query method walks. Check changes go through CheckTreeItems,
 * which updates the parent's three-state box, keeps an OS partition's boot companions in step and
 * mirrors the choice into Drives and the wizard host's info bar. DrivesCollection holds the
 * current engine collection and releases the previous COM object whenever it is replaced, and
 * static keyboard handlers add space-to-check, asterisk-to-expand, backspace-to-parent and
 * type-ahead search.
 */
namespace TalriZa.DrivesExplorer
{
    using TalriZa.Common;
    using TalriZa.Common.Extensions;
    using TalriZa.Wizard;
    using NBEngineLib;
    using Ellemex.Framework.Wpf;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using WindowWait = Common.WindowWait;

    /// <summary>
    /// Interaction logic for UserControlDrivesExplorer.xaml
    /// </summary>
    public partial class UserControlDrivesExplorer : UserControl, IDisposable
    {
        #region constants

        /// <summary>
        /// max reserved size => 1GB
        /// </summary>
        private const long iMaxReservedSize = 0x40000000;

        #endregion

        #region variables

        /// <summary>
        /// Set only through the write-only WizardHost property. When it is null the control still
        /// builds and checks the tree, but skips mirroring the selection into the host's info panel
        /// and info bar.
        /// </summary>
        private IWizardHost wizardHost;
        /// <summary>
        /// Backing field of ShowInfoPanel; only the property setter also resizes the grid columns,
        /// so writing this field directly changes no layout.
        /// </summary>
        private bool showInfoPanel = true;

        /// <summary>
        /// Root node
        /// </summary>
        private ComputerSystemData myComputerSystemInfo;


        /// <summary>
        /// Re-entry guard for the CheckBox event handler: while one click is being propagated
        /// through the tree, checkbox events caused by the resulting IsChecked changes do nothing.
        /// </summary>
        private bool isCheckStateChanging;

        /// <summary>
        /// Engine collection the tree was last built from. It is replaced only through
        /// DrivesCollection, so the previously held COM object is released first.
        /// </summary>
        private INBCollection drivesCollection;
        /// <summary>
        /// Non-null only between the engine's pre-load callback and the end of a reload; its
        /// presence is also what tells EndReloadDrivesInfo to re-enable the main window.
        /// </summary>
        private WindowWait waitWindow;

        /// <summary>
        /// To avoid rerendering of data again and again
        /// one bool variable to true indicates that data is loaded.
        /// </summary>
        private bool _isDataLoaded;

        // Collection for the listview
        private ObservableCollection<PartitionData> drives = new ObservableCollection<PartitionData>();

        /// <summary>
        /// Becomes true when checking an OS partition pulls in a companion partition. While it
        /// stays true, unchecking the OS partition also unchecks a large active first partition.
        /// Toggling a disk or directly unchecking a companion sets it back to false.
        /// </summary>
        bool _isSynchronized;

        /// <summary>
        /// Re-entry guard shared by LoadDrivesInfo and ReloadDrivesInfo. The engine callbacks also
        /// read it, so a callback arriving after EndReloadDrivesInfo neither opens a wait window
        /// nor rebuilds the tree.
        /// </summary>
        private bool _isLoadingDriversInfo;
        /// <summary>
        /// Dependency property defaulting to false. It is read in the Loaded handler, where true
        /// rearranges the grid through ReLayout.
        /// </summary>
        public static readonly DependencyProperty IsEllemexLiveBackupProperty =
            DependencyProperty.Register("IsEllemexLiveBackup", typeof(bool), typeof(UserControlDrivesExplorer), new UIPropertyMetadata(false));
        #endregion

        /// <summary>
        /// Lets EnableMainWindow re-invoke itself on the dispatcher thread.
        /// </summary>
        private delegate void EnableMainWindowDelegate(bool isEnable);

        #region NBEngine.LoadDrivesInfo() callback

        /// <summary>
        /// Signature used to re-post the engine's post-load callback, with its result, onto the UI
        /// thread.
        /// </summary>
        private delegate void PostLoadDrivesInfoDelegate(LoadDrivesInfoResult eResult);

        /// <summary>
        /// Signature used to re-post the engine's pre-load callback onto the UI thread.
        /// </summary>
        private delegate void PreLoadDrivesInfoDelegate();

        #endregion

        public UserControlDrivesExplorer()
        {
            InitializeComponent();
        }

        #region IDispose

        /// <summary>
        /// Releases the engine drive collection by assigning null, which makes the DrivesCollection
        /// setter dispose the currently held COM object. Tree nodes and the engine items they
        /// reference are not touched.
        /// </summary>
        public void Dispose()
        {
            DrivesCollection = null;
        }

        /// <summary>
        /// Runs Dispose from the finalizer, so the collection release also happens when no caller
        /// disposed the control.
        /// </summary>
        ~UserControlDrivesExplorer()
        {
            Dispose();
        }

        #endregion

        /// <summary>
        /// Callable from any thread. Off the UI thread it re-invokes itself synchronously through
        /// the dispatcher and returns, so the main window's IsEnabled is only set on the UI thread.
        /// The reload path uses it to block input while the wait window is up.
        /// </summary>
        public void EnableMainWindow(bool isEnable)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new EnableMainWindowDelegate(EnableMainWindow), isEnable);
                return;
            }

            EllemexApplication.Current.MainWindow.IsEnabled = isEnable;
        }


        /// <summary>
        /// Flags the MBR disk type partition is selected or not.
        /// </summary>
        public bool IsMBRSelected { get; set; }

        /// <summary>
        /// True once a loader has added the root node; ClearExplorer makes it false again.
        /// </summary>
        public bool IsTreeViewItemExist
        {
            get { return driveBackupTreeView.Items.Count > 0; }
        }


        public bool IsEllemexLiveBackup
        {
            get { return (bool)GetValue(IsEllemexLiveBackupProperty); }
            set { SetValue(IsEllemexLiveBackupProperty, value); }
        }

        /// <summary>
        /// Drive letters to tick automatically when no wizard host is set. Each entry is compared
        /// with a partition's Letter by exact string equality. In that mode a null value ends
        /// PreSelectDiskPartitions with an exception, which LoadUIFromData swallows.
        /// </summary>
        public INBCollection PreSelectedPaths { private get; set; }

        /// <summary>
        /// Paths the user may not back up. IsExcluded matches them exactly and case-sensitively
        /// through List.Contains, and a null list excludes nothing.
        /// </summary>
        public List<string> ExcludedPaths { private get; set; }

        #region radio button change handling

        /// <summary>
        /// The function checks/unchecks the radio buttons as and when the users selects/deselects for disk/partitions.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Every failure in this handler, including a failed cast of the main window, is
            // swallowed by the empty catch, so the update stops at that point without any message.
            try
            {
                // Only events whose source is a RadioButton are handled; anything else returns
                // before the info areas are touched.
                RadioButton radioButtonInTreeview = e.Source as RadioButton;
                if (null == radioButtonInTreeview)
                    return;

                if (wizardHost != null)
                {
                   // Any radio choice makes the restore-source section of both the info panel and
                   // the info bar visible, before the chosen node is examined.
                   wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Visible;
                   wizardHost.UserControlInfoBar.Info.IsRestoreSourceVisible = Visibility.Visible;
                }

                object dataContext = radioButtonInTreeview.DataContext;
                if (null == dataContext)
                    return;

                // A partition or MBR node has a Parent disk and is handled here; a DiskData lands
                // in the else branch, because the cast to IPartitionOrMBR gives null.
                IPartitionOrMBR selectedPartitionOrMBR = dataContext as IPartitionOrMBR;

                if (null != selectedPartitionOrMBR && null != selectedPartitionOrMBR.Parent)
                {
                    // Walks the siblings of the chosen partition. The parent disk's radio is
                    // cleared, every other selected sibling is cleared, and the chosen one is
                    // added to both info lists. Example: C: was selected and the user picks D:, so
                    // C: is cleared and D: is listed.
                    for (int i = 0; i < selectedPartitionOrMBR.Parent.Children.Count; ++i)
                    {
                        // only one partition or disk can be selected
                        if (selectedPartitionOrMBR.Parent.IsRadioChecked)
                            selectedPartitionOrMBR.Parent.IsRadioChecked = false;

                        if (selectedPartitionOrMBR.Parent.Children[i].IsRadioChecked)
                        {
                            // Identity is decided by case-insensitive DisplayString, not by
                            // reference, so siblings with identical display text are all treated
                            // as the chosen node.
                            if (0 != StringComparer.CurrentCultureIgnoreCase.Compare(selectedPartitionOrMBR.DisplayString, selectedPartitionOrMBR.Parent.Children[i].DisplayString))
                                selectedPartitionOrMBR.Parent.Children[i].IsRadioChecked = false;
                            else
                            {
                                if (wizardHost != null)
                                {
                                    // In a restore only one source may be listed, so the previous
                                    // entries are dropped before the new one is added; in other
                                    // wizard types entries accumulate.
                                    if (wizardHost.WizardType == WizardType.Restore_Drive &&
                                        wizardHost.UserControlInfoPanel.Info.Drives.Count > 0)
                                    {
                                        wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                                        wizardHost.UserControlInfoBar.Info.Drives.Clear();
                                    }
                                    wizardHost.UserControlInfoPanel.Info.Drives.Add(dataContext as PartitionData);
                                    wizardHost.UserControlInfoBar.Info.Drives.Add(dataContext as PartitionData);
                                }
                            }
                        }
                    }

                    // Refreshes the info panel's automation name after the lists changed; the cast
                    // assumes the main window is a WindowMain.
                    WindowMain mainWindow = EllemexApplication.Current.MainWindow as WindowMain;
                    mainWindow.SetAutomationNameOfInfoPanel(wizardHost.WizardType);
                }
                else
                {
                    // Choosing a whole disk clears the radio of each of its partitions and lists
                    // every one of them, so a disk restore shows all its partitions as the source.
                    DiskData selectedDisk = dataContext as DiskData;
                    if (null != selectedDisk)
                    {
                        if (wizardHost != null && wizardHost.WizardType == WizardType.Restore_Drive &&
                                        wizardHost.UserControlInfoPanel.Info.Drives.Count > 0)
                        {
                            wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                            wizardHost.UserControlInfoBar.Info.Drives.Clear();
                        }

                        for (int i = 0; i < selectedDisk.Partitions.Count; ++i)
                        {
                            selectedDisk.Partitions[i].IsRadioChecked = false;
                            if (wizardHost != null)
                            {
                                wizardHost.UserControlInfoPanel.Info.Drives.Add(selectedDisk.Partitions[i] as PartitionData);
                                wizardHost.UserControlInfoBar.Info.Drives.Add(selectedDisk.Partitions[i] as PartitionData);
                            }

                        }
                        WindowMain mainWindow = EllemexApplication.Current.MainWindow as WindowMain;
                        mainWindow.SetAutomationNameOfInfoPanel(wizardHost.WizardType);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region other functions

        /// <summary>
        /// Returns the DisplayString of the first radio-selected node, testing each disk before its
        /// children in list order. An empty string means nothing is selected or no tree is loaded.
        /// Example: disk 0 unselected but its second child selected returns that child's text.
        /// </summary>
        public string GetSelectedSourceDrive()
        {
            if (null == myComputerSystemInfo)
            {
                return @"";
            }
            for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
            {
                if (myComputerSystemInfo.AllHardDiskDrives[i].IsRadioChecked)
                {
                    return myComputerSystemInfo.AllHardDiskDrives[i].DisplayString;
                }

                for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Children.Count; ++j)
                {
                    if (myComputerSystemInfo.AllHardDiskDrives[i].Children[j].IsRadioChecked)
                    {
                        return (myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData).DisplayString;
                    }
                }
            }

            return @"";
        }

        /// <summary>
        /// Builds a new engine collection of the Letter of every partition whose IsChecked is
        /// exactly true, across all disks. Returns null, not an empty collection, when there is no
        /// tree or no disk. A partition without a letter contributes its empty Letter string.
        /// </summary>
        public INBCollection GetSelectedSourcePathsColl()
        {
            if (null == myComputerSystemInfo || myComputerSystemInfo.AllHardDiskDrives.Count <= 0)
            {
                return null;
            }

            // Creates the engine's collection object through COM from its class id; the same id is
            // used for every collection this control builds.
            var sourceDrivesPath = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));

            for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
            {
                for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Partitions.Count; ++j)
                {
                    // MBR nodes have no letter and are skipped by exact type comparison.
                    if (!myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j].GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        PartitionData currentPartition = myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData;
                        if (null != currentPartition)
                        {
                            // two checkboxes for each partition, important one is isChecked
                            if (currentPartition.IsChecked == true)
                            {
                                sourceDrivesPath.Add(currentPartition.Letter);
                            }
                        }
                    }
                }
            }

            return sourceDrivesPath;
        }

        /// <summary>
        /// Restore-side export: every disk and every non-MBR partition is added, each with
        /// CHECKED_FOR_RESTORE set to whether its radio is selected. The engine thus receives the
        /// whole saved layout with the source marked, rather than only the selection. Returns null
        /// when no tree exists.
        /// </summary>
        public INBCollection GetSelectedSourceDriveColl()
        {
            if (null == myComputerSystemInfo)
            {
                return null;
            }

            NBCollection sourceDrivesCollection = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));

            NB_DRIVEBACKUPITEM_PROPERTY_TYPE checkedProperty = NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE;

            for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
            {
                // The flag is written both ways on the engine item held by the node, so a true
                // left from an earlier call is reset when the radio is no longer selected.
                if (myComputerSystemInfo.AllHardDiskDrives[i].IsRadioChecked)
                {
                    myComputerSystemInfo.AllHardDiskDrives[i].DiskItem.SetProperty(checkedProperty, true);
                }
                else
                {
                    myComputerSystemInfo.AllHardDiskDrives[i].DiskItem.SetProperty(checkedProperty, false);
                }

                sourceDrivesCollection.Add(myComputerSystemInfo.AllHardDiskDrives[i].DiskItem);

                // Partitions are added whether selected or not; only the flag written on them
                // differs.
                for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Partitions.Count; ++j)
                {
                    if (!myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j].GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        if (myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j].IsRadioChecked)
                        {
                            (myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem.SetProperty(checkedProperty, true);
                            sourceDrivesCollection.Add((myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem);
                        }
                        else
                        {
                            ((myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem).SetProperty(checkedProperty, false);
                            sourceDrivesCollection.Add((myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem);
                        }
                    }
                }
            }

            return sourceDrivesCollection;
        }

        /// <summary>
        /// Retrieves drive configuration for a particular job
        /// </summary>
        /// <returns>INBCollection of IDriveBackupItems, with check flag set appropriately for
        /// already configured items, an empty collection if overview element of this UserControl
        /// hasn't been initialized</returns>
        public INBCollection GetSelectedDriveItems()
        {
            // Created before the null check so callers receive an empty collection, never null,
            // when no tree is loaded.
            NBCollection all_drives = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));

            if (myComputerSystemInfo == null)
            {
                return all_drives;
            }

            // Backup wizards and the no-host case write CHECKED; every other wizard type writes
            // CHECKED_FOR_RESTORE.
            NB_DRIVEBACKUPITEM_PROPERTY_TYPE checkedProperty =
                wizardHost != null && wizardHost.WizardType != WizardType.Backup_Drive
                    ? NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE
                    : NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED;

            for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
            {
                // A disk whose box is plainly false is left out together with its partitions. A
                // fully checked disk is flagged true. A partly checked disk (null) is still
                // exported with its partitions.
                if (myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && !myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.Value)
                {
                    continue;
                }

                if (myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.Value)
                {
                    myComputerSystemInfo.AllHardDiskDrives[i].DiskItem.SetProperty(checkedProperty, true);
                }
                else if (!myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && checkedProperty == NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE)
                {
                    // A partly checked disk is flagged false only in restore mode; in backup mode
                    // its CHECKED value stays whatever the engine item already held.
                    myComputerSystemInfo.AllHardDiskDrives[i].DiskItem.SetProperty(checkedProperty, false);
                }

                all_drives.Add(myComputerSystemInfo.AllHardDiskDrives[i].DiskItem);

                // Inside an exported disk every non-MBR partition is added and flagged true only
                // when its IsChecked is exactly true. Example: in backup mode, a partly checked
                // disk with C: ticked and D: not yields the untouched disk item, C: true and D:
                // false.
                for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Partitions.Count; ++j)
                {
                    if (!myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j].GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        if (myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j].IsChecked.HasValue && myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j].IsChecked.Value)
                        {
                            (myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem.SetProperty(checkedProperty, true);
                            all_drives.Add((myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem);
                        }
                        else
                        {
                            (myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem.SetProperty(checkedProperty, false);
                            all_drives.Add((myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j] as PartitionData).DriveItem);
                        }
                    }
                }
            }

            return all_drives;
        }

        /// <summary>
        /// Returns the letters of ticked partitions on disks that are not plainly unchecked, using
        /// DisplayString when a partition has no letter. A ticked MBR node adds nothing but sets
        /// IsMBRSelected; this method only sets that flag, and unchecking in the tree clears it.
        /// </summary>
        public Collection<string> GetSelectedDrives()
        {
            Collection<string> configuredDriveLetters = new Collection<string>();

            if (null == myComputerSystemInfo)
            {
                return configuredDriveLetters;
            }

            for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
            {
                if (myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && !myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.Value)
                {
                    continue;
                }

                for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Children.Count; ++j)
                {
                    if (myComputerSystemInfo.AllHardDiskDrives[i].Children[j].IsChecked.HasValue && myComputerSystemInfo.AllHardDiskDrives[i].Children[j].IsChecked.Value)
                    {
                        if (!myComputerSystemInfo.AllHardDiskDrives[i].Children[j].GetType().Equals(typeof(MasterBootRecordData)))
                        {
                            if (!string.IsNullOrEmpty((myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData).Letter))
                            {
                                configuredDriveLetters.Add((myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData).Letter);
                            }
                            else
                            {
                                configuredDriveLetters.Add((myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData).DisplayString);
                            }
                        }
                        else
                        {
                            IsMBRSelected = true;
                        }
                    }
                }
            }

            return configuredDriveLetters;
        }

        /// <summary>
        /// Returns UsedSpace of the first non-MBR node, on a disk that is not plainly unchecked,
        /// whose DisplayString contains the given text. Because this is a substring test, the first
        /// partition in tree order whose text includes the input wins. Returns 0 for empty input,
        /// no tree or no match.
        /// </summary>
        public long GetSelectedDriveUsedSize(string drive)
        {
            if (string.IsNullOrEmpty(drive))
            {
                return 0;
            }

            if (null == myComputerSystemInfo)
            {
                return 0;
            }

            for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
            {

                if (myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && !myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.Value)
                {
                    continue;
                }

                for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Children.Count; ++j)
                {
                    if (!myComputerSystemInfo.AllHardDiskDrives[i].Children[j].GetType().Equals(typeof(MasterBootRecordData)) && myComputerSystemInfo.AllHardDiskDrives[i].Children[j].DisplayString.Contains(drive))
                    {
                        return ((myComputerSystemInfo.AllHardDiskDrives[i].Children[j]) as PartitionData).UsedSpace;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Load Drive Info
        /// </summary>
        public void LoadDrivesInfo()
        {
            // Ignored while a load or reload is already running.
            if (_isLoadingDriversInfo)
            {
                return;
            }

            // When the application's last drive read failed, an asynchronous engine reload is
            // started instead, and the tree is then built from its completion callback.
            if (!App.IsDriveInfoLoadOk)
            {
                ReloadDrivesInfo();
                return;
            }

            // Both the public flag and the private guard are raised for this synchronous path and
            // lowered at its end; the reload branch above lowers them in EndReloadDrivesInfo
            // instead.
            IsLoadingDrivesInfo = true;
            _isLoadingDriversInfo = true;
            if (App.NBEngine != null)
            {
                // The tree is rebuilt only when the application returns an INBCollection;
                // LoadUIFromData fetches the drive list again itself rather than reusing this
                // result.
                if (App.GetDrivesInfo() is INBCollection)
                {
                    LoadUIFromData();
                    driveBackupTreeView.Focus();
                }

            }
            _isLoadingDriversInfo = false;
            IsLoadingDrivesInfo = false;
        }

        /// <summary>
        /// Has the engine read the drives again (its last load failed, or a device came or went).
        /// The engine reports the start and the end of the load; the wait window shows in between
        /// and the tree is rebuilt when the load succeeded.
        /// </summary>
        public void ReloadDrivesInfo()
        {
            // Skipped without an engine, which also keeps EndReloadDrivesInfo from running against
            // a null engine.
            if (_isLoadingDriversInfo || App.NBEngine == null)
            {
                return;
            }

            IsLoadingDrivesInfo = true;
            _isLoadingDriversInfo = true;
            // Handlers are attached before the load starts so a pre-load event raised inside
            // LoadDrivesInfo is caught. EndReloadDrivesInfo detaches both, so repeated reloads do
            // not stack handlers.
            App.NBEngine.PreLoadDrivesInfo += NBEngine_PreLoadDrivesInfo;
            App.NBEngine.PostLoadDrivesInfo += NBEngine_PostLoadDrivesInfo;
            try
            {
                // On a false return the control unwinds at once instead of waiting for a post-load
                // callback; on success the post-load callback does the unwinding.
                if (!App.NBEngine.LoadDrivesInfo())
                {
                    EndReloadDrivesInfo();
                }
            }
            catch (COMException e)
            {
                // A COM failure is reported through the application's ignored-exception event and
                // then unwound the same way as a refused load.
                App.RaiseExceptionIgnoredEvent(e);
                EndReloadDrivesInfo();
            }
        }

        /// <summary>
        /// Engine callback that may arrive on another thread; it re-posts itself asynchronously to
        /// the dispatcher. The wait window is created once and only while a reload is still marked
        /// active, then the main window is disabled behind it.
        /// </summary>
        private void NBEngine_PreLoadDrivesInfo()
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new PreLoadDrivesInfoDelegate(NBEngine_PreLoadDrivesInfo));
                return;
            }

            if (waitWindow == null && _isLoadingDriversInfo)
            {
                waitWindow = new WindowWait(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PLEASE_WAIT), null);
                waitWindow.Title = App.AppTitle;
                Window mainWindow = EllemexApplication.Current.MainWindow;
                // The main window becomes the owner only when it is visible, since WPF rejects an
                // owner window that has not been shown.
                if (mainWindow != null && mainWindow.IsVisible)
                {
                    waitWindow.Owner = mainWindow;
                }
                // Disabled before Show so the tree cannot be used while the engine reads drives.
                // EndReloadDrivesInfo re-enables it only when this wait window exists, which pairs
                // each disable with one enable.
                EnableMainWindow(false);
                waitWindow.Show();
            }
        }

        /// <summary>
        /// The loading flag is captured before EndReloadDrivesInfo clears it. The tree is therefore
        /// rebuilt only for a reload this control started, and only when the engine reports
        /// success; a failed load just closes the wait window and keeps the old tree.
        /// </summary>
        private void NBEngine_PostLoadDrivesInfo(LoadDrivesInfoResult eResult)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new PostLoadDrivesInfoDelegate(NBEngine_PostLoadDrivesInfo), eResult);
                return;
            }

            bool isLoading = _isLoadingDriversInfo;
            EndReloadDrivesInfo();
            if (isLoading && eResult == LoadDrivesInfoResult.eLoadDrivesInfoSucceed)
            {
                LoadUIFromData();
                driveBackupTreeView.Focus();
            }
        }

        /// <summary>
        /// Stops listening to the engine's load and closes the wait window.
        /// </summary>
        private void EndReloadDrivesInfo()
        {
            App.NBEngine.PreLoadDrivesInfo -= NBEngine_PreLoadDrivesInfo;
            App.NBEngine.PostLoadDrivesInfo -= NBEngine_PostLoadDrivesInfo;
            // Closing and re-enabling happen together, so a reload that never showed a wait window
            // leaves the main window's state untouched.
            if (waitWindow != null)
            {
                waitWindow.Close();
                waitWindow = null;
                EnableMainWindow(true);
            }
            // Cleared last, after the handlers are gone, so no callback can see the guard still
            // raised.
            _isLoadingDriversInfo = false;
            IsLoadingDrivesInfo = false;
        }

        /// <returns>Always true.</returns>
        public bool LoadData()
        {
            bool status = true;

            return status;
        }

        /// <summary>
        /// Ticks nodes after a build. With a wizard host it clears both info lists and replays the
        /// job's saved items: a checked disk item ticks its whole disk, and a checked partition
        /// item is matched on its disk by display text and ticked if currently unchecked. Without a
        /// host it ticks each partition whose letter is in PreSelectedPaths and not excluded.
        /// </summary>
        private void PreSelectDiskPartitions()
        {
            if (null == myComputerSystemInfo)
            {
                return;
            }

            INBCollection driveItems = null;

            uint iCount;

            IDriveBackupItem driveItem;

            bool isChecked;

            int discNumber;

            PartitionData driveData;

            // We are in the restore wizard and have some bckjob selected
            if (wizardHost != null)
            {
                String letter;
                String label;
                wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                wizardHost.UserControlInfoBar.Info.Drives.Clear();
                // The job's collection is a separate COM object from DrivesCollection and is
                // released at the end of this branch.
                driveItems = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM) as INBCollection;
                if (null == driveItems)
                {
                    return;
                }
                for (iCount = 0; iCount < driveItems.GetCount(); iCount++)
                {
                    driveItem = driveItems.At(iCount) as IDriveBackupItem;

                    // Only the saved CHECKED flag decides what is replayed, whatever the wizard
                    // type.
                    isChecked = (bool)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED);

                    if (isChecked)
                    {
                        // find the disk and partition objects in the treeview
                        // based on the currently selected bckjob
                        if ((bool)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK))
                        {
                            // The disk number doubles as an index into AllHardDiskDrives. The
                            // guard below accepts it only when that index exists and holds a disk
                            // with the same Number, since disks skipped by IsDiskAllowed shift
                            // later indexes.
                            discNumber = (int)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);

                            // AllHardDriveDrives is never bigger than availableDriveItems,
                            // unless a device shows the NBEngine drives but doesn't return a partition 0 type.
                            if (myComputerSystemInfo.AllHardDiskDrives.Count > discNumber && myComputerSystemInfo.AllHardDiskDrives[discNumber].Number == discNumber)
                            {
                                CheckTreeItems(myComputerSystemInfo.AllHardDiskDrives[discNumber], isChecked);
                            }
                        }
                        else
                        {
                            // A temporary PartitionData is filled from the saved item only so that
                            // it yields a DisplayString from the saved letter, label, number, file
                            // system and sizes, which is then matched against the live partitions.
                            driveData = new PartitionData();

                            discNumber = (int)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);

                            letter = driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER) as string;
                            if (!string.IsNullOrEmpty(letter))
                            {
                                driveData.Letter = letter;
                            }

                            label = (string)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
                            label = label == null ? null : label.Trim();
                            if (!string.IsNullOrEmpty(label))
                            {
                                driveData.Label = label;
                            }

                            // The loaders number tree partitions from 1, so the saved number is
                            // raised by one before the display text is formed.
                            driveData.PartitionNumber = (int)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONNUMBER) + 1;
                            driveData.FileSystem = (string)driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                            driveData.UsedSpace = driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_COMPRESSSIZE);
                            driveData.TotalSize = driveItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);

                            // AllHardDriveDrives is never bigger than availableDriveItems,
                            // unless a device shows the NBEngine drives but doesn't return a partition 0 type.
                            if (myComputerSystemInfo.AllHardDiskDrives.Count > discNumber && myComputerSystemInfo.AllHardDiskDrives[discNumber].Number == discNumber)
                            {
                                for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives[discNumber].Partitions.Count; ++i)
                                {
                                    // Matching uses Contains, so a live DisplayString that merely
                                    // includes the saved one also counts; every such partition
                                    // that is plainly unchecked gets ticked.
                                    if (myComputerSystemInfo.AllHardDiskDrives[discNumber].Partitions[i].DisplayString.Contains(driveData.DisplayString))
                                    {
                                        if (myComputerSystemInfo.AllHardDiskDrives[discNumber].Partitions[i].IsChecked.HasValue && !myComputerSystemInfo.AllHardDiskDrives[discNumber].Partitions[i].IsChecked.Value)
                                        {
                                            CheckTreeItems(myComputerSystemInfo.AllHardDiskDrives[discNumber].Partitions[i], isChecked);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                UtilityFunctions.DisposeCOMObject(driveItems);
                driveItems = null;
            }
            else
            {
                // Without a host only partitions are preselected. The inner loop stops at the
                // first PreSelectedPaths entry that equals the partition's letter and is not
                // excluded.
                if (PreSelectedPaths.GetCount() > 0)
                {
                    for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
                    {
                        for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Children.Count; ++j)
                        {
                            PartitionData partitionData = myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData;
                            if (null != partitionData)
                            {
                                for (ulong iIndex = 0; iIndex < PreSelectedPaths.GetCount(); iIndex++)
                                {
                                    string drivePath = PreSelectedPaths.At(iIndex);
                                    if (partitionData.Letter == drivePath && !IsExcluded(drivePath))
                                    {
                                        CheckTreeItems(myComputerSystemInfo.AllHardDiskDrives[i].Partitions[j], true);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the drive data from the backup job or bckjob file.
        /// </summary>
        public void LoadRestoreData()
        {
            // Needs a wizard host because the drive list comes from the host's job data.
            if (wizardHost == null)
            {
                return;
            }

            try
            {
                // IsDataLoaded prevents rebuilding the same restore tree; ClearExplorer resets it
                // so another job can be loaded.
                if (IsDataLoaded)
                {
                    // do not repeatedly laod the data. 
                    return;
                }

                // create a new instance of ComputerSystemData to hold the restore data
                myComputerSystemInfo = new ComputerSystemData();

                // The root shows the icon of the .nbi file type instead of the computer icon used
                // by LoadUIFromData.
                myComputerSystemInfo.Icon = UtilityFunctions.LoadFileIcon(".nbi");
                // The tree is filled through Items below, and WPF does not allow editing Items
                // while ItemsSource is set, so the binding is dropped first.
                driveBackupTreeView.ItemsSource = null;

                // Assigning through the property releases the previously held engine collection.
                DrivesCollection = wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM) as INBCollection;

                // A missing or empty job list leaves the new root out of the tree and IsDataLoaded
                // false, so a later call tries again.
                if (null == DrivesCollection)
                {
                    return;
                }

                if (0 == DrivesCollection.GetCount())
                {
                    return;
                }

                string backupName = (string)wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME);
                myComputerSystemInfo.DisplayString = string.IsNullOrEmpty(backupName) ? string.Empty : backupName;

                // iDiskIndex tracks the last disk added and starts at -1, so the first disk item
                // makes it 0. Partitions attach to the disk at that index, so the list must give
                // each disk before its partitions.
                int iDiskIndex = -1;
                int iPartIndex = 0;

                // local variables for storing values of various members for current drive
                string model;
                string vendor;
                string letter;

                bool isRemovable;
                bool isDynamic;
                int discNumber;

                long totalSize;
                // Items are read in engine order. An entry that is not a DriveBackupItem ends the
                // whole load, and the partly built root is not added to the tree.
                for (ulong i = 0; i < DrivesCollection.GetCount(); ++i)
                {
                    NBEngineLib.DriveBackupItem driveInDialog = DrivesCollection.At(i) as NBEngineLib.DriveBackupItem;

                    if (null == driveInDialog)
                    {
                        return;
                    }

                    bool isDisk = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);

                    bool isChecked = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED);

                    // Restore disks never show a checkbox; a radio appears only for disks the
                    // saved job had checked, so only those can be restored whole.
                    if (isDisk)
                    {
                        DiskData disk = new DiskData();
                        if (null == disk)
                        {
                            return;
                        }
                        disk.DiskItem = driveInDialog;

                        // set the model, vendor and drive letter.
                        model = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL);
                        disk.Model = string.IsNullOrEmpty(model) ? string.Empty : model;

                        vendor = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR);
                        disk.Vendor = string.IsNullOrEmpty(vendor) ? string.Empty : vendor;

                        letter = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                        disk.Letter = string.IsNullOrEmpty(letter) ? string.Empty : letter;

                        disk.IsCheckBoxVisible = Visibility.Collapsed;
                        disk.IsRadioBtnVisible = isChecked ? Visibility.Visible : Visibility.Collapsed;

                        // start counting partitions from 0, for each disk.
                        iDiskIndex++;
                        // Partition numbering restarts at 1 for every disk.
                        iPartIndex = 0;

                        isRemovable = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK);
                        disk.IsRemovable = isRemovable;

                        isDynamic = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_DISK);
                        disk.IsDynamic = isDynamic;

                        discNumber = (int)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);
                        disk.Number = discNumber;

                        totalSize = (long)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        disk.TotalSize = totalSize;

                        // Free space is not taken from the job and is always zero for restore
                        // disks.
                        disk.FreeSpace = 0;

                        // add disks in the list
                        myComputerSystemInfo.AllHardDiskDrives.Add(disk);
                    }
                    else
                    {
                        // Extended container partitions are skipped and do not use up a partition
                        // number.
                        bool isExtended = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED);

                        // this is not the extended partition, consider only the
                        // standard partitions.
                        if (!isExtended)
                        {
                            PartitionData partition = new PartitionData();
                            if (null == partition)
                            {
                                return;
                            }

                            partition.DriveItem = driveInDialog;
                            iPartIndex++;
                            partition.PartitionNumber = iPartIndex;

                            byte partitionType = (byte)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE);
                            bool isDynamicVolume = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_VOLUME);
                            // A saved partition can be picked only when its type is nonzero and
                            // not 0x82, it is not a dynamic volume, and it was checked in the job.
                            // Otherwise it is shown but disabled.
                            partition.IsEnable = !(0 == partitionType || isDynamicVolume || partitionType == Convert.ToByte(0x82) || !isChecked);

                            // set drive letter, label, file system.
                            letter = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                            partition.Letter = string.IsNullOrEmpty(letter) ? string.Empty : letter;

                            string label = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
                            partition.Label = string.IsNullOrEmpty(label) ? string.Empty : label;

                            // Inherits removability from the disk most recently added.
                            partition.IsRemovable = myComputerSystemInfo.AllHardDiskDrives[iDiskIndex].IsRemovable;
                            partition.IsSystem = false;

                            totalSize = (long)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                            partition.TotalSize = totalSize;

                            long iUsedSize = (long)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_COMPRESSSIZE);
                            partition.UsedSpace = iUsedSize;

                            string fileSystem = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                            partition.FileSystem = string.IsNullOrEmpty(fileSystem) ? string.Empty : fileSystem;

                            // Restore partitions use radio buttons only: checkboxes are hidden and
                            // forced false, and adding each partition also resets the parent
                            // disk's box to false.
                            partition.IsChecked = false;
                            partition.IsCheckBoxVisible = Visibility.Collapsed;
                            partition.IsRadioBtnVisible = Visibility.Visible;

                            partition.Parent = myComputerSystemInfo.AllHardDiskDrives[iDiskIndex];
                            partition.Parent.IsChecked = false;
                            myComputerSystemInfo.AllHardDiskDrives[iDiskIndex].Children.Add(partition);
                        }
                    }
                }

                // The root is added only after the whole list was read, and IsDataLoaded is set
                // only on that success path; a COM failure ends the load silently with the flag
                // still false.
                driveBackupTreeView.Items.Add(myComputerSystemInfo);
                IsDataLoaded = true;
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// Clears the explorer.
        /// </summary>
        public void ClearExplorer()
        {
            if (driveBackupTreeView != null)
            {
                // The load guard is reset first, so the next LoadRestoreData rebuilds even when
                // the tree was already empty.
                IsDataLoaded = false;

                if (driveBackupTreeView.Items.Count > 0)
                {
                    driveBackupTreeView.Items.Clear();
                }

                if (driveBackupTreeView.ItemsSource != null)
                {
                    driveBackupTreeView.ItemsSource = null;
                }
            }
        }

        /// <summary>
        /// Value indicating this partition is system partition or not 
        /// </summary>
        /// <param name="parData"></param>
        /// <returns></returns>
        private bool IsSystemPartition(PartitionData parData)
        {
            if (null == parData)
                return false;

            return parData.IsSystem;
        }

        /// <summary>
        /// Value indicating this partition is active partition or not 
        /// </summary>
        /// <param name="parData"></param>
        /// <returns></returns>
        private bool IsActivePartition(PartitionData parData)
        {
            if (null == parData)
                return false;

            return parData.IsActive;
        }

        /// <summary>
        /// Null-safe read of the EFI system flag, which LoadUIFromData fills from the engine;
        /// LoadRestoreData never sets it.
        /// </summary>
        private bool IsEFISystemPartition(PartitionData parData)
        {
            if (null == parData)
            {
                return false;
            }

            return parData.IsEFISystem;
        }

        /// <summary>
        /// Null-safe read of the recovery-partition flag filled by LoadUIFromData.
        /// </summary>
        private bool IsGPTMSRecoveryPartition(PartitionData parData)
        {
            if (null == parData)
            {
                return false;
            }

            return parData.IsGPTMSRecoveryPartition;
        }

        /// <summary>
        /// Treats a partition as system reserved when it is active, not the OS partition and
        /// smaller than iMaxReservedSize (0x40000000 bytes, 1 GiB). Example: a 500 MB active non-OS
        /// partition qualifies, a 2 GB one does not, and null gives false.
        /// </summary>
        private bool IsSystemReserved(PartitionData parData)
        {
            if (null == parData) return false;

            return (!parData.IsSystem && parData.IsActive && parData.TotalSize < iMaxReservedSize);
        }

        /// <summary>
        /// Rebuilds the backup tree from the engine's live drive list. A new root replaces the old
        /// one, both info lists are cleared, and each engine item becomes a disk node or a
        /// partition under the last accepted disk, with enablement rules applied per partition. The
        /// root is then shown in the details area and PreSelectDiskPartitions reapplies the saved
        /// or given selection. COM and null-reference failures abort silently and keep whatever was
        /// built.
        /// </summary>
        private void LoadUIFromData()
        {
            // create a new instance of ComputerSystemData to hold the restore data
            myComputerSystemInfo = new ComputerSystemData();
            try
            {
                if (wizardHost != null)
                {
                    wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                    wizardHost.UserControlInfoBar.Info.Drives.Clear();
                }

                driveBackupTreeView.Items.Clear();
                myComputerSystemInfo.AllHardDiskDrives.Clear();

                // Fetched here rather than passed in, and stored through the setter so the
                // previous engine collection is released.
                DrivesCollection = App.GetDrivesInfo() as INBCollection;
                if (null == DrivesCollection)
                {
                    return;
                }

                int iDiskIndex = -1;
                int iPartIndex = 0;

                myComputerSystemInfo.Icon = UtilityFunctions.LoadIconFromCLSID(WindowsAPI.ShellAPI.CSIDL.CSIDL_DRIVES);

                // True only between a disk item and the first partition accepted after it, so the
                // system-reserved rule below applies only to a disk's first accepted partition.
                bool firstPartitionFound = false;
                for (ulong i = 0; i < DrivesCollection.GetCount(); ++i)
                {
                    NBEngineLib.DriveBackupItem driveInDialog = DrivesCollection.At(i) as NBEngineLib.DriveBackupItem;

                    if (null == driveInDialog)
                    {
                        return;
                    }

                    bool isDisk = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                    int discNumber = (int)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);
                    if (isDisk)
                    {
                        firstPartitionFound = true;
                        // A disk is left out when every engine item with its number has partition
                        // type 0. Its partitions then also fail the nonzero-type test below, so
                        // none of them attach to another disk.
                        if (IsDiskAllowed(DrivesCollection, discNumber))
                        {
                            iPartIndex = 0;
                            iDiskIndex++;

                            DiskData disk = new DiskData();
                            if (null == disk)
                            {
                                return;
                            }
                            disk.DiskItem = driveInDialog;

                            // set the model, vendor and drive letter.
                            string model = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL);
                            disk.Model = string.IsNullOrEmpty(model) ? string.Empty : model;

                            string vendor = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR);
                            disk.Vendor = string.IsNullOrEmpty(vendor) ? string.Empty : vendor;

                            string letter = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                            disk.Letter = string.IsNullOrEmpty(letter) ? string.Empty : letter;

                            disk.IsDynamic = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_DISK);
                            // Dynamic disks are shown but disabled, with a tooltip giving the
                            // reason.
                            disk.IsEnable = !disk.IsDynamic;
                            if (disk.IsDynamic)
                            {
                                disk.ToolTip = UtilityFunctions.LoadString("IDS_DISABLE_DYNAMIC_DISK_FOR_DRIVE_BACKUP");
                            }

                            long totalSize = (long)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                            disk.TotalSize = totalSize;

                            disk.FreeSpace = 0;
                            // Backup uses checkboxes only; radio buttons stay hidden.
                            disk.IsCheckBoxVisible = Visibility.Visible;
                            disk.IsRadioBtnVisible = Visibility.Collapsed;
                            disk.IsRemovable = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK);
                            disk.Number = discNumber;

                            // add disks in the list
                            myComputerSystemInfo.AllHardDiskDrives.Add(disk);
                        }
                    }
                    else
                    {
                        bool extended = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED);
                        byte partitionType = (byte)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE);
                        bool isGPTMSReservedPartition = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_GPT_MS_RESERVED_PARTITION);
                        // True for partition types 0x00, 0xC9 and 0xC8.
                        bool isReservedPartitionType = partitionType == Convert.ToByte(0x00) ||
                                                       partitionType == Convert.ToByte(0xC9) ||
                                                       partitionType == Convert.ToByte(0xC8);

                        // Partition Type == Unknown, Extended
                        if (!extended && 0 != partitionType)
                        {
                            // A partition is dropped only when the engine flags it as GPT reserved
                            // and it also has one of the listed types. Type 0 never reaches this
                            // point, so a drop needs 0xC9 or 0xC8 together with the flag.
                            if (!isGPTMSReservedPartition || !isReservedPartitionType)
                            {
                                // Numbers are consecutive per disk over accepted partitions only,
                                // starting at 1.
                                iPartIndex++;

                                // this is not the extended partition, consider only the
                                // standard partitions.
                                PartitionData partition = new PartitionData();
                                if (null == partition)
                                {
                                    return;
                                }

                                partition.DriveItem = driveInDialog;
                                partition.PartitionNumber = iPartIndex;

                                // set drive letter, symbolic link, label, file system.
                                string letter = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                                partition.Letter = string.IsNullOrEmpty(letter) ? string.Empty : letter;

                                string symbolink = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_SYMBOLINK);
                                partition.Symbolink = string.IsNullOrEmpty(symbolink) ? string.Empty : symbolink;

                                string label = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
                                partition.Label = string.IsNullOrEmpty(label) ? string.Empty : label;

                                // Indexes the last accepted disk, which relies on the engine
                                // listing each disk before its partitions.
                                partition.IsRemovable = myComputerSystemInfo.AllHardDiskDrives[iDiskIndex].IsRemovable;
                                partition.IsCheckBoxVisible = Visibility.Visible;
                                partition.IsRadioBtnVisible = Visibility.Collapsed;
                                partition.IsSystem = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_OS_PARTITION);
                                partition.IsActive = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_ACTIVE);
                                partition.IsEFISystem = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_EFI_SYSTEM);
                                partition.IsGPTMSRecoveryPartition = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_GPT_MS_RECOVERY_PARTITION);

                                long totalSize = (long)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                                partition.TotalSize = totalSize;

                                long iUsedSize = (long)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_COMPRESSSIZE);
                                partition.UsedSpace = iUsedSize;

                                string fileSystem = (string)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                                partition.FileSystem = string.IsNullOrEmpty(fileSystem) ? string.Empty : fileSystem;

                                bool isDynamic = (bool)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DYNAMIC_VOLUME);
                                partition.IsDynamic = isDynamic;
                                if (partition.IsDynamic)
                                {
                                    partition.ToolTip = UtilityFunctions.LoadString("IDS_DISABLE_DYNAMIC_DISK_FOR_DRIVE_BACKUP");
                                }

                                // ExcludedPaths is checked against the partition's letter, so a
                                // partition without a letter is never excluded this way.
                                bool isExcluded = IsExcluded(partition.Letter);
                                // Disabled when the type is 0x82, it is a dynamic volume, it is
                                // excluded, it is an EFI system partition, or it is system
                                // reserved and the first accepted on its disk. Example: a 100 MB
                                // active non-OS first partition is disabled, while the same
                                // partition in second place stays enabled.
                                partition.IsEnable = !(partitionType == Convert.ToByte(0x82) || isDynamic || isExcluded
                                    || ((IsSystemReserved(partition) && firstPartitionFound == true)|| IsEFISystemPartition(partition)));
                                // Cleared after every accepted partition, so only the first one
                                // per disk can match the system-reserved rule.
                                firstPartitionFound = false;

                                partition.Parent = myComputerSystemInfo.AllHardDiskDrives[iDiskIndex];
                                myComputerSystemInfo.AllHardDiskDrives[iDiskIndex].Children.Add(partition);
                            }
                        }
                    }
                }

                driveBackupTreeView.Items.Add(myComputerSystemInfo);
                if (null != myComputerSystemInfo)
                {
                    // The root is also placed in the details area, so the computer summary shows
                    // before anything is selected.
                    driveBackupContentControl.Content = myComputerSystemInfo;
                }

                // Preselection runs on the finished tree because it finds disks by index and
                // partitions by display text.
                PreSelectDiskPartitions();
            }
            catch (COMException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// True when any engine item with this disc number, including the disk item, reports a
        /// nonzero partition type. The scan stops at the first such item. Any exception, such as
        /// one from a null entry, yields false and hides the disk.
        /// </summary>
        private bool IsDiskAllowed(INBCollection driveColl, int diskNumber)
        {
            bool isDiskAllowed = false;
            try
            {
                if (driveColl == null)
                {
                    return false;
                }

                byte partitionType;
                for (ulong i = 0; i < DrivesCollection.GetCount(); i++)
                {
                    NBEngineLib.DriveBackupItem driveInDialog = DrivesCollection.At(i) as NBEngineLib.DriveBackupItem;

                    int discNumber = (int)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISCNUMBER);

                    if (discNumber == diskNumber)
                    {
                        partitionType = (byte)driveInDialog.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE);

                        if (0 != partitionType)
                        {
                            // found a partition with non-zero partitiontype, we can backup this disk,
                            // break and return true.
                            isDiskAllowed = true;
                            break;
                        }
                    }
                }
            }
            catch (COMException)
            {
                isDiskAllowed = false;
            }
            catch (Exception)
            {
                isDiskAllowed = false;
            }
            return isDiskAllowed;
        }

        /// <summary>
        /// Plain flag with no side effects; LoadRestoreData sets it on success and ClearExplorer
        /// clears it, and callers may set it to force or skip a restore reload.
        /// </summary>
        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }

            set
            {
                _isDataLoaded = value;
            }
        }

        /// <summary>
        /// Shows the details of the selected item and sets the automation name of the information area.
        /// </summary>
        /// <param name="sender">driveBackupTreeView</param>
        /// <param name="e">RoutedPropertyChangedEventArgs</param>
        private void driveBackupTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Puts the selected node in the details area and builds a space-separated summary from
            // localized labels and the node's size texts. The summary becomes the automation name
            // of the information scroll viewer.
            object item = driveBackupTreeView.SelectedItem;
            if (null != item)
            {
                StringBuilder sb = new StringBuilder();
                if (item.GetType() == typeof(ComputerSystemData))
                {
                    driveBackupContentControl.Content = item as ComputerSystemData;
                    ComputerSystemData compSys = item as ComputerSystemData;

                    // The root lists one type and used/total pair for each entry of its
                    // Partitions.
                    for (int i = 0; i < compSys.Partitions.Count; ++i)
                    {
                        PartitionData partData = compSys.Partitions[i] as PartitionData;
                        sb.Append(partData.TypeDisplayString).Append(" ");
                        sb.Append(partData.UsedAndTotalSize).Append(" ");
                    }
                }
                else if (item.GetType() == typeof(DiskData))
                {
                    driveBackupContentControl.Content = item as DiskData;
                    DiskData diskData = item as DiskData;
                    sb.Append(diskData.DisplayString).Append(" ");

                    for (int i = 0; i < diskData.Partitions.Count; ++i)
                    {
                        PartitionData partData = diskData.Partitions[i] as PartitionData;
                        sb.Append(partData.TypeDisplayString).Append(" ");
                        sb.Append(partData.UsedAndTotalSize).Append(" ");
                    }
                    sb.Append(UtilityFunctions.LoadString(@"IDS_CAPACITY")).Append(" ");
                    sb.Append(diskData.TotalSizeInHighestUnit).Append(" ");
                }
                else if (item.GetType() == typeof(PartitionData))
                {
                    driveBackupContentControl.Content = item as PartitionData;
                    PartitionData partData = item as PartitionData;

                    // A partition node describes every entry of its AllPartitions list with used,
                    // free, capacity, type and file system, and its type label is always the
                    // local-disk string.
                    for (int i = 0; i < partData.AllPartitions.Count; ++i)
                    {
                        PartitionData tempPartData = partData.AllPartitions[i] as PartitionData;
                        sb.Append(UtilityFunctions.LoadString(@"IDS_USED_SPACE")).Append(" ");
                        sb.Append(tempPartData.UsedSpaceInHighestUnit).Append(" ");
                        sb.Append(UtilityFunctions.LoadString(@"IDS_FREE_SPACE")).Append(" ");
                        sb.Append(tempPartData.FreeSpaceInHighestUnit).Append(" ");
                        sb.Append(UtilityFunctions.LoadString(@"IDS_CAPACITY")).Append(" ");
                        sb.Append(tempPartData.TotalSizeInHighestUnit).Append(" ");
                        sb.Append(UtilityFunctions.LoadString(@"IDS_TYPE")).Append(" ");
                        sb.Append(UtilityFunctions.LoadString(@"IDS_LOCAL_DISK")).Append(" ");
                        sb.Append(UtilityFunctions.LoadString(@"IDS_FILE_SYSTEM")).Append(" ");
                        sb.Append(tempPartData.FileSystem).Append(" ");
                    }
                }
                else
                {
                    driveBackupContentControl.Content = null;
                }

                // An empty summary is never written, so an unknown node type keeps the previous
                // automation name while the details area is emptied.
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    AutomationProperties.SetName(scrollViewerSourceDriveInformation, sb.ToString());
                }
            }
        }

        /// <summary>
        /// Check state changes
        /// </summary>
        /// <param name="sender">CheckBox</param>
        /// <param name="e">EventArgs</param>
        private void CheckTreeItems(object sender, RoutedEventArgs e)
        {
            // Clicks that arrive while a propagation is running are dropped, which stops IsChecked
            // changes made by CheckTreeItems from starting another round.
            if (!isCheckStateChanging)
            {
                CheckBox tree_checkBox = e.Source as CheckBox;
                // Hidden checkboxes, such as those on restore nodes, are ignored.
                if (tree_checkBox.Visibility == Visibility.Collapsed)
                {
                    return;
                }

                object checkedItem = tree_checkBox.DataContext;

                // The guard is raised before forwarding the node with the checkbox's new value and
                // lowered afterwards.
                isCheckStateChanging = true;

                CheckTreeItems(checkedItem, tree_checkBox.IsChecked.Value);

                isCheckStateChanging = false;
            }
        }

        /// <summary>
        /// Check/Uncheck tree items
        /// 
        /// This involves multiple scenarios, user checks/unchecks 
        ///
        /// a) A particular disk item
        /// b) A particular partition item
        /// c) The partition in first disk which has OS.
        /// d) Some other partition in first disk which has OS.
        ///
        /// e) A partition in second disk.
        /// f) A partition in a disk.
        /// </summary>
        /// <param name="checkedItem">Current disk or partition</param>
        /// <param name="isChecked">True/false</param>
        private void _CheckTreeItems(object checkedItem, bool isChecked)
        {
            // Needs a loaded tree.
            if (null == myComputerSystemInfo)
            {
                return;
            }
            if (checkedItem.GetType() == typeof(DiskData))
            {
                DiskData selectedDisk = checkedItem as DiskData;

                // Before checking or unchecking a disk, every other disk that is checked or partly
                // checked is cleared with all its children, and those children are removed from
                // both info lists. At most one disk therefore keeps a selection.
                for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
                {
                    if (!myComputerSystemInfo.AllHardDiskDrives[i].DisplayString.Equals(selectedDisk.DisplayString) &&
                        (myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && false != myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.Value || !myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue))
                    {
                        myComputerSystemInfo.AllHardDiskDrives[i].IsChecked = false;

                        for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Children.Count; ++j)
                        {
                            myComputerSystemInfo.AllHardDiskDrives[i].Children[j].IsChecked = false;

                            if (myComputerSystemInfo.AllHardDiskDrives[i].Children[j].GetType().Equals(typeof(MasterBootRecordData)))
                            {
                                IsMBRSelected = false;
                            }

                            if (wizardHost != null)
                            {
                                wizardHost.UserControlInfoPanel.Info.Drives.Remove(
                                    myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData);
                                wizardHost.UserControlInfoBar.Info.Drives.Remove(
                                    myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData);
                            }
                        }
                    }
                }

                // On check both lists are emptied and refilled with this disk's non-MBR children;
                // on uncheck the children are removed and IsMBRSelected is cleared.
                if (isChecked && wizardHost != null)
                {
                    wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                    wizardHost.UserControlInfoBar.Info.Drives.Clear();
                }

                for (int i = 0; i < selectedDisk.Children.Count; ++i)
                {

                    if (wizardHost != null && isChecked != false && !selectedDisk.Children[i].GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        wizardHost.UserControlInfoPanel.Info.Drives.Add(selectedDisk.Children[i] as PartitionData);
                        wizardHost.UserControlInfoBar.Info.Drives.Add(selectedDisk.Children[i] as PartitionData);
                    }
                    else if (wizardHost != null && !isChecked)
                    {
                        wizardHost.UserControlInfoPanel.Info.Drives.Remove(selectedDisk.Children[i] as PartitionData);
                        wizardHost.UserControlInfoBar.Info.Drives.Remove(selectedDisk.Children[i] as PartitionData);
                        IsMBRSelected = false;
                    }

                    selectedDisk.Children[i].IsChecked = isChecked;
                }
                selectedDisk.IsChecked = isChecked;
            }
            else if (checkedItem is IPartitionOrMBR)
            {
                // selected Item could be a partition or MBR
                IPartitionOrMBR selectedPartitionOrMBR = checkedItem as IPartitionOrMBR;

                // To ensure MBR & Disk are partition&Disk check state is right
                // don't panic, the tree only has two levels
                bool isParentUnchecked = false;
                // isParentUnchecked becomes true when any sibling is checked or partly checked;
                // isParentChecked stays true only when every sibling is checked. Both read the
                // siblings' IsChecked as it stands when this runs.
                bool isParentChecked = true;
                for (int i = 0; i < selectedPartitionOrMBR.Parent.Children.Count; i++)
                {
                    // To ensure MBR & Disk are partition&Disk check state is right
                    if (((selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue && false != selectedPartitionOrMBR.Parent.Children[i].IsChecked.Value) || !selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue))
                    {
                        isParentUnchecked = true;
                    }
                    if ((selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue && false == selectedPartitionOrMBR.Parent.Children[i].IsChecked.Value) || !selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue)
                    {
                        isParentChecked = false;
                    }
                }

                // include in job
                if (isChecked)
                {
                    // we are trying to select a partition from some other disk, this is not allowed,
                    // flip the checkbox uncheck all the partition in the other disks. Cant use a joint
                    // condition where the tree has more than two disks with checkboxes.
                    for (int i = 0; i < myComputerSystemInfo.AllHardDiskDrives.Count; ++i)
                    {
                        // Checking a partition clears every other disk that has any selection, so
                        // a backup never spans two disks here.
                        if (myComputerSystemInfo.AllHardDiskDrives[i].DisplayString != selectedPartitionOrMBR.Parent.DisplayString &&
                            (myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue && false != myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.Value || !myComputerSystemInfo.AllHardDiskDrives[i].IsChecked.HasValue))
                        {
                            myComputerSystemInfo.AllHardDiskDrives[i].IsChecked = false;
                            for (int j = 0; j < myComputerSystemInfo.AllHardDiskDrives[i].Children.Count; ++j)
                            {
                                myComputerSystemInfo.AllHardDiskDrives[i].Children[j].IsChecked = false;
                                if (myComputerSystemInfo.AllHardDiskDrives[i].Children[j].GetType().Equals(typeof(MasterBootRecordData)))
                                {
                                    IsMBRSelected = false;
                                }
                                if (wizardHost != null)
                                {
                                    wizardHost.UserControlInfoPanel.Info.Drives.Remove(myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData);
                                    wizardHost.UserControlInfoBar.Info.Drives.Remove(myComputerSystemInfo.AllHardDiskDrives[i].Children[j] as PartitionData);
                                }
                            }
                        }
                    }

                    if (wizardHost != null && !checkedItem.GetType().Equals(typeof(MasterBootRecordData)))
                    {

                        // A restore keeps a single listed source, so older entries are cleared
                        // first.
                        if (wizardHost.WizardType == WizardType.Restore_Drive && wizardHost.UserControlInfoPanel.Info.Drives.Count > 0)
                        {
                            wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                            wizardHost.UserControlInfoBar.Info.Drives.Clear();
                        }

                        wizardHost.UserControlInfoPanel.Info.Drives.Add(checkedItem as PartitionData);
                        wizardHost.UserControlInfoBar.Info.Drives.Add(checkedItem as PartitionData);
                    }

                    // The parent becomes partly checked and is raised to checked only when every
                    // sibling already was.
                    selectedPartitionOrMBR.Parent.IsChecked = null;
                    if (isParentChecked)
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = true;
                    }
                    selectedPartitionOrMBR.IsChecked = isChecked;
                }
                else // for exclude operation
                {
                    if (wizardHost != null)
                    {
                        wizardHost.UserControlInfoPanel.Info.Drives.Remove(checkedItem as PartitionData);
                        wizardHost.UserControlInfoBar.Info.Drives.Remove(checkedItem as PartitionData);
                    }

                    if (checkedItem.GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        IsMBRSelected = false;
                    }

                    // On uncheck the parent becomes false when no sibling is selected, true when
                    // all are, and partly checked otherwise.
                    if (!isParentUnchecked)
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = false;
                    }
                    else if (isParentChecked)
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = true;
                    }
                    else
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = null;
                    }
                }
            }
            // The backup-source section shows in both info areas only while the info panel's list
            // is non-empty.
            if (wizardHost != null)
            {
                wizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible = wizardHost.UserControlInfoPanel.Info.Drives.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                wizardHost.UserControlInfoBar.Info.IsBackupSourceVisible = wizardHost.UserControlInfoPanel.Info.Drives.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        // Collection for the listview
        public ObservableCollection<PartitionData> Drives
        {
            // Same instance for the control's lifetime; CheckTreeItems adds and removes partitions
            // here, and rebuilding the tree does not empty it.
            get { return drives; }
        }

        /// <summary>
        /// Applies one check change and mirrors it into Drives and the host's info bar; the info
        /// panel is left alone. A disk toggles its selectable partitions. A partition updates its
        /// own entry, drags along its disk's boot companions when it is the OS partition, and
        /// recomputes the disk's three-state box. Companions are handled by recursive calls, so the
        /// flags computed here belong to one call.
        /// </summary>
        private void CheckTreeItems(object checkedItem, bool isChecked)
        {
            if (checkedItem.GetType() == typeof(DiskData))
            {
                DiskData selectedDisk = checkedItem as DiskData;
                // Toggling a whole disk ends any OS/companion pairing.
                _isSynchronized = false;
                for (int i = 0; i < selectedDisk.Children.Count; ++i)
                {
                    // Partitions are toggled with the disk when enabled, or, though disabled, when
                    // they are the active first child or an EFI system partition. Boot partitions
                    // thus follow a whole-disk choice. Example: a disk holding a disabled EFI
                    // partition, C: and a type 0x82 partition gets EFI and C: ticked.
                    PartitionData partition = selectedDisk.Children[i] as PartitionData;
                    if (null == partition)
                    {
                        continue;
                    }

                    // allow partitions which are not system,whose partition type is non-zero
                    // and which are enabled (partition type != 0x82) to be selected for backup.
                    if (partition.IsEnable || (i == 0 && IsActivePartition(partition) || IsEFISystemPartition(partition)))
                    {
                        if (isChecked && !selectedDisk.Children[i].GetType().Equals(typeof(MasterBootRecordData)))
                        {
                            // Both adds are skipped when Drives already holds the partition, so
                            // ticking a disk again does not list a partition twice.
                            if (null != wizardHost && !Drives.Contains(partition))
                            {
                                wizardHost.UserControlInfoBar.Info.Drives.Add(partition);
                            }

                            if (!Drives.Contains(partition))
                                Drives.Add(partition);
                        }
                        else if (!isChecked)
                        {
                            if (null != wizardHost)
                            {
                                wizardHost.UserControlInfoBar.Info.Drives.Remove(partition);
                            }

                            Drives.Remove(partition);
                            // Any disk uncheck clears IsMBRSelected.
                            IsMBRSelected = false;
                        }

                        partition.IsChecked = isChecked;
                    }
                }
                // The disk box follows the request even when some children were skipped as not
                // selectable.
                selectedDisk.IsChecked = isChecked;
            }
            else if (checkedItem is IPartitionOrMBR)
            {
                IPartitionOrMBR selectedPartitionOrMBR = checkedItem as IPartitionOrMBR;
                // currPartData is null for an MBR node, and the helper checks below then treat it
                // as neither system, active, EFI nor recovery.
                PartitionData currPartData = checkedItem as PartitionData;

                // To ensure only MBR & Disk are partition&Disk check state is right or system and reserved partition in the same disk are consistent.
                if (!isChecked && !IsSystemPartition(currPartData) && IsActivePartition(currPartData) && currPartData.Symbolink.Equals((selectedPartitionOrMBR.Parent.Children[0] as PartitionData).Symbolink))
                {
                    // Unchecking an active non-OS partition whose Symbolink equals the first
                    // child's ends the pairing, as does unchecking an EFI or recovery partition. A
                    // later uncheck of the OS partition then leaves an active first partition of 1
                    // GiB or more ticked.
                    _isSynchronized = false;
                }

                if (!isChecked && IsEFISystemPartition(currPartData))
                {
                    _isSynchronized = false;
                }

                if (!isChecked && IsGPTMSRecoveryPartition(currPartData))
                {
                    _isSynchronized = false;
                }

                bool isParentUnchecked = false;
                bool isParentChecked = true;

                for (int i = 0; i < selectedPartitionOrMBR.Parent.Children.Count; ++i)
                {
                    PartitionData partData = null;

                    // Companions are sought only when the clicked partition is the OS partition;
                    // for any other partition partData stays null and only the parent state is
                    // tallied.
                    if (currPartData != null && currPartData.IsSystem)
                    {
                        partData = selectedPartitionOrMBR.Parent.Children[i] as PartitionData;
                    }

                    // A sibling is a companion when it is the active non-OS first child, an EFI
                    // partition or a recovery partition. It is acted on only when its state
                    // differs from the request; because the comparison is against bool?, a partly
                    // checked value always differs.
                    if (partData != null && ((0 == i && !IsSystemPartition(partData) && IsActivePartition(partData)) || IsEFISystemPartition(partData) || IsGPTMSRecoveryPartition(partData)) && isChecked != partData.IsChecked)
                    {
                        if (isChecked)
                        {
                            _isSynchronized = true;
                        }

                        // Checking always pulls companions in. Unchecking always removes EFI,
                        // recovery and system-reserved (under 1 GiB) companions, and removes a
                        // larger active first partition only while the pairing holds. Example:
                        // unchecking OS partition C: also unchecks a 500 MB active first partition
                        // on that disk.
                        if (isChecked || !isChecked && _isSynchronized || IsSystemReserved(partData) || IsEFISystemPartition(partData) || IsGPTMSRecoveryPartition(partData))
                        {
                            partData.IsChecked = isChecked;

                            // In the recursive call the partition is not the OS partition, so no
                            // companion search runs; the recursion updates lists and parent state
                            // and stops after one level.
                            CheckTreeItems(partData, isChecked);
                        }
                    }

                    // To ensure MBR & Disk are partition&Disk check state is right
                    // don't panic, the tree only has two levels
                    if ((selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue && false != selectedPartitionOrMBR.Parent.Children[i].IsChecked.Value || !selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue))
                    {
                        isParentUnchecked = true;
                    }
                    if ((selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue && false == selectedPartitionOrMBR.Parent.Children[i].IsChecked.Value) || !selectedPartitionOrMBR.Parent.Children[i].IsChecked.HasValue)
                    {
                        isParentChecked = false;
                    }

                }

                // include in job
                if (isChecked)
                {
                    // MBR nodes never enter Drives or the info bar; partitions are appended to
                    // Drives here.
                    if (!checkedItem.GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        Drives.Add(checkedItem as PartitionData);
                    }

                    if (null != wizardHost && !checkedItem.GetType().Equals(typeof(MasterBootRecordData)))
                    {

                        // In a restore the info bar keeps one entry; the count tested is the info
                        // panel's while the list cleared is the bar's.
                        if (wizardHost.WizardType == WizardType.Restore_Drive && wizardHost.UserControlInfoPanel.Info.Drives.Count > 0)
                        {
                            wizardHost.UserControlInfoBar.Info.Drives.Clear();
                        }

                        wizardHost.UserControlInfoBar.Info.Drives.Add(checkedItem as PartitionData);
                    }

                    // Same parent rule as in the other variant: partly checked unless every
                    // sibling was already checked.
                    selectedPartitionOrMBR.Parent.IsChecked = null;
                    if (isParentChecked)
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = true;
                    }
                    selectedPartitionOrMBR.IsChecked = isChecked;

                }
                else // for exclude operation
                {
                    if (null != wizardHost)
                    {
                        wizardHost.UserControlInfoBar.Info.Drives.Remove(checkedItem as PartitionData);
                    }

                    Drives.Remove(checkedItem as PartitionData);

                    if (checkedItem.GetType().Equals(typeof(MasterBootRecordData)))
                    {
                        IsMBRSelected = false;
                    }

                    // On exclude the parent becomes false when no sibling is selected, true when
                    // all are, and partly checked otherwise.
                    if (!isParentUnchecked)
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = false;
                    }
                    else if (isParentChecked)
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = true;
                    }
                    else
                    {
                        selectedPartitionOrMBR.Parent.IsChecked = null;
                    }
                }
            }

            // Only the info bar's visibility is updated, from the bar's own count.
            if (null != wizardHost)
            {
                wizardHost.UserControlInfoBar.Info.IsBackupSourceVisible = wizardHost.UserControlInfoBar.Info.Drives.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            }

        }

        /// <summary>
        /// Drives Collection
        /// </summary>
        private INBCollection DrivesCollection
        {
            get
            {
                return drivesCollection;
            }

            // Every assignment, null included, releases the collection held before. A caller must
            // not keep using a collection after replacing it, and reassigning the same instance
            // would release the object being stored.
            set
            {
                UtilityFunctions.DisposeCOMObject(drivesCollection);
                drivesCollection = value;
            }
        }

        /// <summary>
        /// Attached property whose change callback hooks or unhooks the static OnKeyDown on the
        /// element's KeyDown. OnKeyDown treats the sender as a TreeViewItem, so it belongs on tree
        /// items.
        /// </summary>
        public static readonly DependencyProperty IsKeyBoardOperableProperty =
            DependencyProperty.RegisterAttached("IsKeyBoardOperable", typeof(bool), typeof(UserControlDrivesExplorer),
                new FrameworkPropertyMetadata(false, OnIsKeyBoardOperableChanged));

        public static bool GetIsKeyBoardOperable(DependencyObject d)
        {
            return (bool)d.GetValue(IsKeyBoardOperableProperty);
        }

        public static void SetIsKeyBoardOperable(DependencyObject d, bool value)
        {
            d.SetValue(IsKeyBoardOperableProperty, value);
        }

        private static void OnIsKeyBoardOperableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not IInputElement are ignored. The callback runs only when the
            // value actually changes, so subscribe and unsubscribe stay paired.
            var inputElement = d as IInputElement;
            if (inputElement != null)
            {
                if ((bool)e.NewValue)
                {
                    inputElement.KeyDown += OnKeyDown;
                }
                else
                {
                    inputElement.KeyDown -= OnKeyDown;
                }
            }
        }

        /// <summary>
        /// 
        /// Enable standard WPF TreeViewItem expanding and selecting functions by Null/Asterisk(*) Key.
        /// Check/Uncheck TreeViewItem by Space key.
        /// When user presses Space key, check/uncheck the TreeViewItem.
        ///
        /// When user presses Asterisk key, expand the TreeViewItem.
        /// When user presses Backspace key, select and focus the parent TreeViewItem.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only keys pressed on the item itself are handled, not ones bubbling up from nested
            // items, so ancestors do not act on the same press again.
            if (e.OriginalSource != sender)
            {
                return;
            }

            if (e.Key == Key.Space)
            {
                // Alt+Space is left unhandled so the window's system menu still opens.
                if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) ==
                    System.Windows.Input.ModifierKeys.Alt)
                {
                    return;
                }
                if (sender.GetType() == typeof(ComputerSystemData))
                {
                    return;
                }

                DiskData disk = null;
                if ((sender as TreeViewItem).DataContext.GetType() == typeof(DiskData))
                {
                    disk = (DiskData)(sender as TreeViewItem).DataContext;
                }

                PartitionData partition = null;
                if ((sender as TreeViewItem).DataContext.GetType() == typeof(PartitionData))
                {
                    partition = (PartitionData)(sender as TreeViewItem).DataContext;
                }

                // Root items stop here, since their data is neither DiskData nor PartitionData.
                if (disk == null && partition == null)
                {
                    return;
                }
                // Decides which control Space operates: true for the checkbox, false for the radio
                // button, and null when neither is visible, in which case nothing is toggled. For
                // a partition, a visible radio wins over a visible checkbox.
                bool? blIsCheckBoxVisible = null;
                if (null != disk && disk.IsCheckBoxVisible == Visibility.Visible)
                {
                    blIsCheckBoxVisible = true;
                }
                else if (null != disk && disk.IsRadioBtnVisible == Visibility.Visible)
                {
                    blIsCheckBoxVisible = false;
                }

                if (null != partition && partition.IsCheckBoxVisible == Visibility.Visible)
                {
                    blIsCheckBoxVisible = true;
                }
                if (null != partition && partition.IsRadioBtnVisible == Visibility.Visible)
                {
                    blIsCheckBoxVisible = false;
                }

                CheckTreeViewItemWithSpaceKey(e.Source as TreeViewItem, blIsCheckBoxVisible);
                // Marking the key handled stops the TreeView's own Space handling.
                e.Handled = true;
            }
            else if (e.Key == Key.Multiply)
            {
                // Asterisk only expands, it never collapses, and the key is consumed either way.
                if (sender is TreeViewItem)
                {
                    if (false == (sender as TreeViewItem).IsExpanded)
                    {
                        (sender as TreeViewItem).IsExpanded = true;
                    }

                }
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                // Backspace selects and focuses the parent item; at the top level nothing moves
                // but the key is still consumed.
                TreeViewItem item = e.Source as TreeViewItem;
                if (null != item && item.HasHeader)
                {
                    TreeViewItem parentItem = UtilityFunctions.GetParentNode(item);
                    if (null != parentItem)
                    {
                        parentItem.IsSelected = true;
                        parentItem.Focus();
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Check the TreeViewItem
        /// </summary>
        /// <param name="treeViewItem"></param>
        /// <param name="isCheckBoxVisible"></param>
        public static void CheckTreeViewItemWithSpaceKey(TreeViewItem treeViewItem, bool? isCheckBoxVisible)
        {
            if (null == treeViewItem)
            {
                return;
            }

            //get HeaderElement (Grid) and TemplateChild (ContentPresenter) of the current selected TreeViewItem.
            Type type = typeof(TreeViewItem);
            // Reaches the item's header element and its template child through the non-public
            // HeaderElement and TemplateChild properties by reflection. The header's template root
            // must be a StackPanel for anything to happen.
            PropertyInfo HeaderElementPI = type.GetProperty("HeaderElement", BindingFlags.NonPublic | BindingFlags.Instance);
            PropertyInfo templateChildPI = typeof(FrameworkElement).GetProperty("TemplateChild", BindingFlags.NonPublic | BindingFlags.Instance);
            if (HeaderElementPI == null && templateChildPI == null)
            {
                return;
            }

            // find ForeGround ContentPresenter
            FrameworkElement headerElement = HeaderElementPI.GetValue(treeViewItem, null) as FrameworkElement;

            if (null != headerElement)
            {
                
                UIElement templateChild = templateChildPI.GetValue(headerElement, null) as UIElement;

                if (null != templateChild && templateChild is StackPanel)
                {
                    StackPanel content = templateChild as StackPanel;

                    if (content == null && content.Children.Count == 0)
                    {
                        return;
                    }

                    // The checkbox path lets the control's own SetCheckValue pick the next state
                    // and leaves disabled boxes alone.
                    int iCount = 0;

                    // check or uncheck TreeViewItem(check the TreeView or disk level).
                    if (isCheckBoxVisible.GetValueOrDefault())
                    {
                        while (!(content.Children[iCount] is CheckBoxIntermediateState))
                        {
                            iCount++;
                        }

                        if (content.Children[iCount] is CheckBoxIntermediateState)
                        {
                            CheckBoxIntermediateState myCheckBox = (content.Children[iCount] as CheckBoxIntermediateState);
                            if ((null != myCheckBox) && myCheckBox.IsEnabled)
                            {
                                myCheckBox.SetCheckValue();
                            }
                        }
                    }

                    // check TreeView radioButtons
                    iCount = 0;
                    // A radio button is only ever turned on, never off, and gets keyboard focus
                    // before it is checked.
                    if (isCheckBoxVisible == false)
                    {
                        while (!(content.Children[iCount] is RadioButton))
                        {
                            iCount++;
                        }

                        if (content.Children[iCount] is RadioButton)
                        {
                            RadioButton myRadioButton = (content.Children[iCount] as RadioButton);

                            if ((null != myRadioButton) && myRadioButton.IsEnabled)
                            {
                                if (myRadioButton.IsChecked == false)
                                {
                                    myRadioButton.Focus();
                                    myRadioButton.IsChecked = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void userControlDrivesExplorer_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.DependencyObject treeView = this.driveBackupTreeView;
            UtilityFunctions.TweakGridViewScrollViewerStyle(treeView);
            // The clip is reapplied on every size change, since round corners depend on the
            // current size.
            this.driveBackupTreeView.SizeChanged += new SizeChangedEventHandler(this.driveBackupTreeView_SizeChanged);
            this.driveBackupTreeView.MakeClipRoundCorner();
            this.driveBackupTreeView.Focus();
            ViewManager.EvaluateVariablesForTestEngine(3, true);

            // In live-backup mode the XAML grid is replaced by a stacked layout.
            if (this.IsEllemexLiveBackup)
            {
                this.ReLayout();
            }
        }

        private void ReLayout()
        {
            // Replaces the grid's definitions with three rows in a 50:10:40 star ratio and two
            // equal columns. The tree goes to the full-width top row, the information scroll
            // viewer to the lower left, and block info, image and description to the right.
            // ShowInfoPanel indexes column 2, so it must not be set after this runs.
            this.gridMainDriveBackup.RowDefinitions.Clear();
            this.gridMainDriveBackup.ColumnDefinitions.Clear();

            GridLengthConverter gridLengthConverter = new GridLengthConverter();

            RowDefinition FirstRow = new RowDefinition();
            FirstRow.Height = (GridLength)gridLengthConverter.ConvertFromString("50*");
            RowDefinition SecondRow = new RowDefinition();
            SecondRow.Height = (GridLength)gridLengthConverter.ConvertFromString("10*");
            RowDefinition ThirdRow = new RowDefinition();
            ThirdRow.Height = (GridLength)gridLengthConverter.ConvertFromString("40*");
            this.gridMainDriveBackup.RowDefinitions.Add(FirstRow);
            this.gridMainDriveBackup.RowDefinitions.Add(SecondRow);
            this.gridMainDriveBackup.RowDefinitions.Add(ThirdRow);


            ColumnDefinition FirstColumn = new ColumnDefinition();
            FirstColumn.Width = (GridLength)gridLengthConverter.ConvertFromString("50*");
            ColumnDefinition SecondColumn = new ColumnDefinition();
            SecondColumn.Width = (GridLength)gridLengthConverter.ConvertFromString("50*");
            this.gridMainDriveBackup.ColumnDefinitions.Add(FirstColumn);
            this.gridMainDriveBackup.ColumnDefinitions.Add(SecondColumn);
            this.gridMainDriveBackup.Margin = new Thickness(10, 0, 0, 10);

            this.gridTreeView.SetValue(Grid.RowProperty, 0);
            this.gridTreeView.SetValue(Grid.ColumnSpanProperty, 2);
            this.gridTreeView.SetValue(Grid.RowSpanProperty, 1);
            this.gridTreeView.Margin = new Thickness(10, 5, 10, 5);
            this.gridTreeView.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            this.scrollViewerSourceDriveInformation.SetValue(Grid.RowProperty, 1);
            this.scrollViewerSourceDriveInformation.SetValue(Grid.RowSpanProperty, 2);
            this.scrollViewerSourceDriveInformation.SetValue(Grid.ColumnProperty, 0);
            
            this.spBlockInfo.SetValue(Grid.RowProperty, 1);
            this.spBlockInfo.SetValue(Grid.ColumnProperty, 1);
            this.spBlockInfo.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            
            this.imageInfo.SetValue(Grid.RowProperty, 2);
            this.imageInfo.SetValue(Grid.ColumnProperty, 1);
            
            this.textBlockInformationDesc.SetValue(Grid.RowProperty, 2);
            this.textBlockInformationDesc.SetValue(Grid.ColumnProperty, 1);
        }


        private void driveBackupTreeView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.driveBackupTreeView.MakeClipRoundCorner();
        }

        public bool ShowInfoPanel
        {
            get
            {
                return this.showInfoPanel;
            }

            set
            {
                this.showInfoPanel = value;

                if (value)
                {
                    // Showing gives column 1 a fixed width of 5 and column 2 all remaining star
                    // space, while hiding sets both to zero; the grid must have at least three
                    // columns.
                    this.gridMainDriveBackup.ColumnDefinitions[1].Width = new GridLength(5);
                    this.gridMainDriveBackup.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                }
                else
                {
                    this.gridMainDriveBackup.ColumnDefinitions[1].Width = new GridLength(0);
                    this.gridMainDriveBackup.ColumnDefinitions[2].Width = new GridLength(0);
                }
            }
        }

        public IWizardHost WizardHost
        {
            set
            {
                // Write-only; the host is read by the load, selection and info-list code.
                this.wizardHost = value;
            }
        }

        /// <summary>
        /// Raised while LoadDrivesInfo or a reload runs and lowered when it ends; only this class
        /// sets it.
        /// </summary>
        public bool IsLoadingDrivesInfo { get; private set; }

        /// <summary>
        /// Type-ahead state is static, so all instances of the control share it; a timestamp of 0
        /// means no sequence is running.
        /// </summary>
        private static int lastTimestamp = 0;
        private static string lastPressedKey = string.Empty;

        private void driveBackupTreeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The first press of a sequence stores its timestamp as the start time.
            if (lastTimestamp == 0)
            {
                lastTimestamp = e.Timestamp;
                lastPressedKey = string.Empty;
            }

            // KeyEventArgs.Timestamp is in milliseconds, so this gives whole seconds since the
            // first press of the sequence; two or more resets the sequence. Example: presses at
            // 1000 and 2500 give 1, and at 1000 and 3200 give 2.
            int timeDiff = (e.Timestamp - lastTimestamp) / 1000;
            if (timeDiff >= 2)
            {
                lastTimestamp = 0;
                lastPressedKey = string.Empty;
            }

            string keyPressed = e.Key.ToString();

            // The search text ends up being the latest key's name alone, for example 'D' after
            // pressing C then D; digit keys give names such as 'D1'.
            lastPressedKey = timeDiff < 2 ? lastPressedKey + keyPressed : keyPressed;
            lastPressedKey = keyPressed;

            TreeView treeView = sender as TreeView;
            if (null != treeView)
            {
                TreeViewItem treeViewItem = e.OriginalSource as TreeViewItem;
                if (null != treeViewItem)
                {
                    SearchTreeViewItem(lastPressedKey, treeViewItem, treeView, treeViewItem);
                }
            }
        }

        private static void SearchTreeViewItem(string strToFind, TreeViewItem tvItem, TreeView treeView, TreeViewItem selectedItem)
        {
            if (null != tvItem)
            {
                // Searches in three stages: the current item's expanded descendants, then its next
                // sibling and that sibling's descendants, then the root and its descendants
                // without the current item's branch. A hit in an early stage does not stop the
                // later ones, so a later match can take over the selection.
                TraverseTreeViewItem(strToFind, tvItem, null);

                TreeViewItem tvParent = Extension.GetParentNode(tvItem);
                if (null != tvParent)
                {
                    string strNodeData;
                    // IndexFromContainer gives -1 when the item is not one of the parent's
                    // containers, which makes the next index 0, the first sibling.
                    int iIndex = tvParent.ItemContainerGenerator.IndexFromContainer(tvItem);
                    tvItem = tvParent.ItemContainerGenerator.ContainerFromIndex(iIndex + 1) as TreeViewItem;

                    if (null != tvItem)
                    {
                        strNodeData = tvItem.DataContext.ToString();
                        // Case-insensitive prefix test using the current culture, applied to the
                        // node data's ToString.
                        if (!string.IsNullOrEmpty(strNodeData) && strNodeData.StartsWith(strToFind, true, null))
                        {
                            tvItem.IsSelected = true;
                            tvItem.Focus();
                            return;
                        }

                        if (tvItem.Items.Count > 0)
                        {
                            TraverseTreeViewItem(strToFind, tvItem, null);
                        }
                    }
                }

                // The root node is always the tree's first container.
                TreeViewItem tvItemParent = treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                if (null != tvItemParent)
                {
                    string strNodeData = tvItemParent.DataContext.ToString();
                    if (!string.IsNullOrEmpty(strNodeData) && strNodeData.StartsWith(strToFind, true, null))
                    {
                        tvItemParent.IsSelected = true;
                        tvItemParent.Focus();
                        return;
                    }

                    if (tvItemParent.Items.Count > 0)
                    {
                        // Passing the current item makes the traversal skip the branch it starts.
                        TraverseTreeViewItem(strToFind, tvItemParent, selectedItem);
                    }
                }
            }
        }

        private bool IsExcluded(string path)
        {
            bool bExcluded = false;

            // Empty paths and a missing list both give false.
            if (!string.IsNullOrEmpty(path) && null != ExcludedPaths)
            {
                bExcluded = ExcludedPaths.Contains(path);
            }

            return bExcluded;
        }

        private static void TraverseTreeViewItem(string strToFind, TreeViewItem tvItem, TreeViewItem selectedItem)
        {
            string strNodeData = string.Empty;
            TreeViewItem tviChild = null;

            // Reaching the item to skip ends this branch of the search.
            if (ReferenceEquals(tvItem, selectedItem))
            {
                return;
            }

            // Only expanded items are searched, and children without a generated container are
            // passed over. A match stops the loop at its own level, but a match found deeper does
            // not stop later siblings at higher levels.
            if (tvItem.IsExpanded)
            {
                DependencyObject dObjChild;
                foreach (object item in tvItem.Items)
                {
                    dObjChild = tvItem.ItemContainerGenerator.ContainerFromItem(item);
                    if (dObjChild is TreeViewItem)
                    {
                        tviChild = dObjChild as TreeViewItem;
                        strNodeData = item.ToString();
                        if (!string.IsNullOrEmpty(strNodeData) && strNodeData.StartsWith(strToFind, true, null))
                        {
                            tviChild.IsSelected = true;
                            tviChild.Focus();
                            break;
                        }
                        if (tviChild.Items.Count > 0)
                        {
                            TraverseTreeViewItem(strToFind, tviChild, selectedItem);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
