/*
 * Lets a wizard page pick a backup or restore destination from five groups: fixed disks, optical
 * drives, removable devices, network locations and FTP or online-storage profiles. Each group
 * button fills its own ObservableCollection of DeviceInfo items and opens one shared popup list
 * bound to that collection, and a short one-shot timer then focuses the list's first entry. A
 * mouse click, the Space key or the restore combo box sends the chosen entry to
 * SetTheSelectedData, which records path, medium type, size and sector range and raises one of two
 * bubbling routed events. In drive-restore mode, LoadDrivesPartitionManager fills the disk lists
 * from an engine partition collection, and LoadRestoreTarget merges them into a combo box with an
 * entry preselected. Licence checks on the engine hide, restrict or gate the online-storage,
 * NAS-scan and image-recorder options, and Dispose releases the COM objects held in fields.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using NBEngineLib;
using System.Windows.Threading;

using TalriZa.Wizard;

using System.Windows.Media;

namespace TalriZa.Common
{
    public partial class UserControlTargets : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region Data Members

        /// <summary>
        /// Destination to preselect in the restore combo box. LoadDrivesPartitionManager writes the
        /// matched source id here, and LoadRestoreTarget compares it with each entry's Text and
        /// RootDirectory. The default is a single space, not null, so the search in
        /// LoadRestoreTarget runs unless the property is set to null.
        /// </summary>
        public static readonly DependencyProperty OriginalTargetProperty = DependencyProperty.Register(
            "OriginalTarget",
            typeof(string),
            typeof(UserControlTargets),
            new UIPropertyMetadata(" "));

        /// <summary>
        /// Registered with no metadata, so it starts as false. The CLR setter below also raises
        /// INotifyPropertyChanged, so both binding styles see the change.
        /// </summary>
        public static readonly DependencyProperty IsOpticalDriveSelectedProperty = DependencyProperty.Register(
            "IsOpticalDriveSelected",
            typeof(bool),
            typeof(UserControlTargets));

        public string OriginalTarget
        {
            get { return (string)GetValue(OriginalTargetProperty); }
            set { SetValue(OriginalTargetProperty, value); }
        }
        /// <summary>
        /// Only the ShowAllTargets setter reads and writes this. The setter also resizes grid
        /// columns.
        /// </summary>
        private bool showAllTargets = true;
        private String selectedTargetPath = String.Empty;
        private String hostName = String.Empty;
        /// <summary>
        /// Set by SetTheSelectedData from the chosen entry's DriveType. It tells callers whether
        /// the target is a hard disk, removable, network, FTP or CD.
        /// </summary>
        private Medium_Type mediumType;
        /// <summary>
        /// Profile for the chosen FTP target. It is assigned when an existing FTP entry matches a
        /// stored profile or when the new-connection dialog succeeds. Otherwise it keeps whatever
        /// was there before.
        /// </summary>
        private INBProfile nbRemoteProfile;
        /// <summary>
        /// COM device object of the chosen optical drive, copied from the popup's SCSIDeviceInfo
        /// entry. It is cleared when the image-recorder licence check fails, and it is released in
        /// Dispose.
        /// </summary>
        private ISCSIDeviceInfo selectedDevInfo = null;
        /// <summary>
        /// FTP profile collection read from preferences on every LoadFtpProfileList call.
        /// SetTheSelectedData searches it for the chosen entry's profile, and
        /// CreateNewFTPConnection appends new profiles to it before saving.
        /// </summary>
        private NBCollection nbOnlineStorageProfileColl = null;
        /// <summary>
        /// Read without a null check by the fixed and removable button handlers, so it must be
        /// assigned before those buttons can be clicked.
        /// </summary>
        private IWizardHost wizardHost = null;
        /// <summary>
        /// SCSI device collection from the engine, replaced by each LoadOpticalDiscsInfo call. The
        /// items in collectionOpticalDrives hold references taken from it.
        /// </summary>
        private INBCollection scsiCollection;

        /// <summary>
        /// Backing field for IsUPnPScanRunning. It is true from StartUPnPScanning until the scanner
        /// reports it has finished.
        /// </summary>
        private bool _isUPnPScanRunning = false;

        /// <summary>
        /// Combined source for the restore combo box: fixed entries first, then removable ones.
        /// LoadRestoreTarget rebuilds it on each call.
        /// </summary>
        private ObservableCollection<DeviceInfo> _collectionFixedAndRemoveableDrives = new ObservableCollection<DeviceInfo>();
        private ObservableCollection<DeviceInfo> _collectionFixedDrives = new ObservableCollection<DeviceInfo>();
        private ObservableCollection<DeviceInfo> _collectionNetworkDrives = new ObservableCollection<DeviceInfo>();
        private ObservableCollection<DeviceInfo> _collectionUPnPDevices = new ObservableCollection<DeviceInfo>();
        private ObservableCollection<DeviceInfo> _collectionOnlineStorage = new ObservableCollection<DeviceInfo>();
        private ObservableCollection<DeviceInfo> _collectionRemoveableDrives = new ObservableCollection<DeviceInfo>();
        /// <summary>
        /// Optical entries use the SCSIDeviceInfo subclass so each one carries its COM device
        /// object along with the usual display fields.
        /// </summary>
        private ObservableCollection<SCSIDeviceInfo> collectionOpticalDrives = new ObservableCollection<SCSIDeviceInfo>();

        /// <summary>
        /// Delays focusing the popup's first item. Right after ItemsSource changes, the item
        /// containers may not exist yet.
        /// </summary>
        private DispatcherTimer FocusTimer = new DispatcherTimer();

        /// <summary>
        /// Shares its field with NetworkDriveList. If a new collection is assigned here, both
        /// properties return it from then on.
        /// </summary>
        public ObservableCollection<DeviceInfo> CollectionNetworkDrives
        {
            get { return _collectionNetworkDrives; }
            set { _collectionNetworkDrives = value; }
        }

        /// <summary>
        /// Discovers network shares in the background. Its found and finish events are attached
        /// only for the length of a scan.
        /// </summary>
        public UPnPScanner upnpScanner = new UPnPScanner();
        /// <summary>
        /// The next four read-only properties expose the live collections for XAML binding. Their
        /// contents are cleared and refilled in place, never replaced.
        /// </summary>
        public ObservableCollection<DeviceInfo> FixedDriveList
        {
            get { return _collectionFixedDrives; }
        }

        public ObservableCollection<DeviceInfo> NetworkDriveList
        {
            get { return _collectionNetworkDrives; }
        }

        public ObservableCollection<DeviceInfo> OnlineStorageList
        {
            get { return _collectionOnlineStorage; }
        }

        public ObservableCollection<DeviceInfo> RemoveableDriveList
        {
            get { return _collectionRemoveableDrives; }
        }

        /// <summary>
        /// Remembers which button opened the popup: 1 fixed, 2 optical, 3 removable, 4 network, 5
        /// online storage. listBoxPopup_Unloaded uses it to move focus back to that button. The
        /// value 0, before any click, means no button.
        /// </summary>
        private int ButtonId { get; set; }

        /// <summary>
        /// Keeps the selected drives (for Drive Backup)
        /// so to avoid drive selection in target
        /// </summary>
        public Collection<String> SelectedDrives { private get; set; }

        /// <summary>
        /// Set wizard host context
        /// </summary>
        public IWizardHost WizardHost
        {
            // Write-only. The control reads WizardType from the host to decide whether drive lists
            // are rescanned or come from the restore partition data.
            set { wizardHost = value; }
        }
        /// <summary>
        /// Bindable flag for showing scan progress. The setter raises PropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        public bool IsUPnPScanRunning
        {
            get { return _isUPnPScanRunning; }
            set
            {
                _isUPnPScanRunning = value;
                OnPropertyChanged("IsUPnPScanRunning");
            }
        }
        /// <summary>
        /// Shares its backing list with remoteHostList. LoadFtpProfileList appends through this
        /// property, and CreateNewFTPConnection passes the same list to its settings dialog.
        /// </summary>
        public ObservableCollection<GlobalOptions.RemoteHostList> RemoteProfilesColl
        {
            get { return remoteHostList; }
            set { remoteHostList = value; }
        }
        /// <summary>
        /// Matches the scanner's found-event signature, so the handler can re-invoke itself on the
        /// UI thread through Dispatcher.Invoke.
        /// </summary>
        public delegate void UPnPDeviceFoundProc(int nDeviceCount);
        private ObservableCollection<GlobalOptions.RemoteHostList> remoteHostList = new ObservableCollection<GlobalOptions.RemoteHostList>();
        #endregion

        #region "Constructors"

        public UserControlTargets()
        {
            // The named controls used below (buttons, grid, timer target list) exist only after
            // InitializeComponent has run.
            InitializeComponent();
            // Start with a zero size and sector range, so callers read 0 rather than stale data
            // before anything is selected.
            SelectedTargetSize = 0;
            SelectedTargetStartSector = 0;
            SelectedTargetEndSector = 0;
            LoadToolTips();
            // Three outcomes for the online-storage button. If the advertisement check fails, the
            // button is collapsed and grid column 4 gets zero width. If the restriction check
            // passes, the button is marked restricted. Otherwise its enabled state follows the
            // local preferences.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                buttonOnlineStorage.Visibility = Visibility.Collapsed;
                gridTargets.ColumnDefinitions[4].Width = new GridLength(0);
            }
            else
            {
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    buttonOnlineStorage.IsRestricted = true;
                }
                else
                {
                    // Binds the button's IsEnabled to App.LocalPreferences.IsOnlineStorageEnabled,
                    // so toggling that preference enables or disables the button live.
                    Binding binding = new Binding();
                    binding.Source = App.LocalPreferences;
                    binding.Path = new PropertyPath("IsOnlineStorageEnabled");
                    buttonOnlineStorage.SetBinding(IsEnabledProperty, binding);
                }
            }
            // Setting IsEnabled to true starts the timer at construction, so it fires once about
            // 100 ms later. The tick handler stops it every time, so each Start yields exactly one
            // focus attempt.
            FocusTimer.Interval = TimeSpan.FromMilliseconds(100);
            FocusTimer.Tick += FocusTimer_Tick;
            FocusTimer.IsEnabled = true;
        }

        /// <summary>
        /// Load Restore target
        /// </summary>
        private void LoadRestoreTarget()
        {
            // Keeps the combo box's current index before the list is rebuilt, so the user's choice
            // survives a rebuild as long as it is still in range.
            int index = customCombox.SelectedIndex;
            _collectionFixedAndRemoveableDrives.Clear();
            // In drive-restore mode the fixed and removable lists come from
            // LoadDrivesPartitionManager. Rescanning with LoadHardDisksInfo would replace them
            // with plain volume data.
            if (wizardHost.WizardType != WizardType.Restore_Drive)
            {
                //Load Fixed and Removable part
                LoadHardDisksInfo();
            }
            // Fixed entries are added first and removable entries after them, so every removable
            // index comes after every fixed index in the combo box.
            foreach (DeviceInfo driveInfo in _collectionFixedDrives)
            {
                _collectionFixedAndRemoveableDrives.Add(driveInfo);
            }
            foreach (DeviceInfo driveInfo in _collectionRemoveableDrives)
            {
                _collectionFixedAndRemoveableDrives.Add(driveInfo);
            }
            // Reassigning ItemsSource to the same collection leaves the combo bound to live
            // contents, which were rebuilt just above.
            customCombox.ItemsSource = _collectionFixedAndRemoveableDrives;
            if (OriginalTarget != null)
            {
                // The search runs only when the saved index is unusable, for example -1 on the
                // first load or past the end after the list shrank.
                if (index < 0 || index >= _collectionFixedAndRemoveableDrives.Count)
                {
                    // Priority for picking an entry. First, the entry whose Text or RootDirectory
                    // equals OriginalTarget. Next, the first removable entry. Next, the largest
                    // TotalSize among the others. Last, index 0. Example: [Fixed 500 GB, Removable
                    // 32 GB, Fixed 1 TB] with no match gives iThirdPart=1 and iSecondPart=2, so
                    // index 1 is chosen. Without the removable entry, the 1 TB disk is chosen.
                    int iFourthPart = -1;
                    int iThirdPart = -1;
                    int iSecondPart = -1;
                    for (int i = 0; i < _collectionFixedAndRemoveableDrives.Count; i++)
                    {
                        if (OriginalTarget == _collectionFixedAndRemoveableDrives[i].Text || OriginalTarget == _collectionFixedAndRemoveableDrives[i].RootDirectory)
                        {
                            iFourthPart = i;
                            break;
                        }
                        else
                        {
                            // A removable entry only becomes a size candidate once the first
                            // removable entry has been taken. Later removable drives compete on
                            // size with fixed ones.
                            if (_collectionFixedAndRemoveableDrives[i].Type == DriveType.Removable && iThirdPart == -1)
                            {
                                iThirdPart = i;
                            }
                            else if (iSecondPart == -1 || _collectionFixedAndRemoveableDrives[i].TotalSize > _collectionFixedAndRemoveableDrives[iSecondPart].TotalSize)
                            {
                                iSecondPart = i;
                            }
                        }
                    }
                    index = iFourthPart != -1 ? iFourthPart : (iThirdPart != -1 ? iThirdPart : (iSecondPart != -1 ? iSecondPart : 0));
                }
            }
            // Setting SelectedIndex raises customCombox_SelectionChanged. That sends the selected
            // entry through SetTheSelectedData, so the preselection counts as a real target choice
            // and raises a routed event.
            customCombox.SelectedIndex = index;
        }
        #endregion

        protected void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local first, so an unsubscribe on another thread between the
            // null check and the call cannot leave a null delegate.
            PropertyChangedEventHandler pHandler = PropertyChanged;
            if (null != pHandler)
            {
                pHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// UPnP scan end
        /// </summary>
        private void upnpScanner_UPnPScanFinish()
        {
            // Clears the running flag and detaches both scanner handlers. This pairs with the
            // attach in StartUPnPScanning. A new delegate instance removes the old one because
            // delegate equality compares target and method.
            IsUPnPScanRunning = false;
            upnpScanner.UPnPDeviceFound -= new UPnPScanner.UPnPDeviceFoundHandler(upnpScanner_UPnPDeviceFound);
            upnpScanner.UPnPScanFinish -= new UPnPScanner.UPnPScanFinishHandler(upnpScanner_UPnPScanFinish);
        }

        /// <summary>
        /// UPnP device found
        /// </summary>
        /// <param name="nDeviceCount"></param>
        private void upnpScanner_UPnPDeviceFound(int nDeviceCount)
        {
            // The scanner can raise this on a worker thread. Invoke runs the same method
            // synchronously on the UI thread with the same count and then returns, because the
            // bound collection must only change on the dispatcher thread.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new UPnPDeviceFoundProc(upnpScanner_UPnPDeviceFound), new object[] { nDeviceCount });
                return;
            }
            Collection<UPnPDeviceInfo> upnpDevObjColl = upnpScanner.CollectionUPnPDevices;
            // nDeviceCount is the number of newly found devices at the end of the scanner's
            // collection. Example: with 5 devices and a count of 2, indexes 3 and 4 are added.
            for (int i = upnpDevObjColl.Count - nDeviceCount; i < upnpDevObjColl.Count; i++)
            {
                String shareName = upnpDevObjColl[i].ShareName;
                String sharePath = upnpDevObjColl[i].Path;
                String machineName = upnpDevObjColl[i].MachineName;
                String machineIp = upnpDevObjColl[i].Ip;

                // Display text is the share name, a hyphen, the machine name, and the IP in
                // parentheses, so the same share name on two machines stays distinguishable.
                shareName = shareName + "-" + machineName + "(" + machineIp + ")";
                // Added to the collection the open popup is showing, so found shares appear while
                // the scan is still running. RootDirectory holds the scanner's path for the share.
                CollectionNetworkDrives.Add(new DeviceInfo { Text = shareName, RootDirectory = sharePath, Type = DriveType.Network, IsEnabled = true, ImagePath = "\\Resources\\Images\\NetWorks.png" });
            }
        }

        private void FocusTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each Start a single attempt.
            FocusTimer.Stop();
            // ContainerFromIndex returns null if the list is empty or its containers have not been
            // generated yet. In that case nothing is focused or selected.
            ListBoxItem item = listBoxPopup.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
            if (null != item)
            {
                item.Focus();
                // Selecting the first item here only highlights it. Confirming a choice still
                // needs Space or a click, which go through ListBoxPopupSelectionChange.
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Dispose the unmanaged objects
        /// </summary>
        public void Dispose()
        {
            // Each of the three COM-backed fields is released through the helper and then set to
            // null. After that, SelectedDeviceInfo and NBOnlineStorageProfileColl return null.
            UtilityFunctions.DisposeCOMObject(selectedDevInfo);
            selectedDevInfo = null;

            UtilityFunctions.DisposeCOMObject(nbOnlineStorageProfileColl);
            nbOnlineStorageProfileColl = null;

            UtilityFunctions.DisposeCOMObject(scsiCollection);
            scsiCollection = null;
        }

        /// <summary>
        /// Selected backup target path
        /// </summary>
        public string SelectedTargetPath
        {
            // Read-only for callers. It changes only through SetTheSelectedData or
            // CreateNewFTPConnection.
            get { return selectedTargetPath; }
        }

        /// <summary>
        /// Selected Disk size
        /// </summary>
        public long SelectedTargetSize { get; set; }

        /// <summary>
        /// Selected Disk start
        /// </summary>
        public long SelectedTargetStartSector { get; set; }

        /// <summary>
        /// Selected Disk end
        /// </summary>
        public long SelectedTargetEndSector { get; set; }

        /// <summary>
        /// Selected Disk number
        /// </summary>
        public string SelectedTargetDiskNumber { get; set; }

        /// <summary>
        /// FTP Backup Host
        /// </summary>
        public string HostName
        {
            // Set by SetTheSelectedData to the chosen FTP entry's Text. It is not otherwise
            // updated when a non-FTP target is chosen.
            get { return hostName; }
            set { hostName = value; }
        }

        /// <summary>
        /// Optical drive selected
        /// </summary>
        public Boolean IsOpticalDriveSelected
        {
            get { return (Boolean)GetValue(IsOpticalDriveSelectedProperty); }
            set
            {
                // The guard keeps the INotifyPropertyChanged event from firing when the value does
                // not change. SetValue already skips the dependency-property notification in that
                // case.
                if (IsOpticalDriveSelected != value)
                {
                    SetValue(IsOpticalDriveSelectedProperty, value);
                    OnPropertyChanged("IsOpticalDriveSelected");
                }
            }
        }

        /// <summary>
        /// Medium Type
        /// </summary>
        public Medium_Type MediumType
        {
            // Plain field access with no notification. Consumers read it after one of the routed
            // events.
            get { return mediumType; }
            set { mediumType = value; }
        }

        /// <summary>
        /// Remote FTP Profile
        /// </summary>
        public INBProfile NBRemoteProfile
        {
            // Callers may read this after a TargetPathItem event for an FTP entry. It may still
            // hold an earlier profile if no stored profile matched.
            get { return nbRemoteProfile; }
            set { nbRemoteProfile = value; }
        }

        /// <summary>
        /// Online Storage NBProfile collection
        /// </summary>
        public NBCollection NBOnlineStorageProfileColl
        {
            // Null before the first LoadFtpProfileList and after Dispose.
            get { return nbOnlineStorageProfileColl; }
        }

        /// <summary>
        /// Optical device info
        /// </summary>
        public ISCSIDeviceInfo SelectedDeviceInfo
        {
            // Null unless an optical entry was chosen and passed the image-recorder licence check,
            // and null again after Dispose.
            get { return selectedDevInfo; }
        }

        private DeviceInfo _selectedDeviceInfoForRestoreTargetPage = null;
        /// <summary>
        /// The last enabled entry chosen through SetTheSelectedData, whichever list it came from.
        /// Restore pages read the whole DeviceInfo from here.
        /// </summary>
        public DeviceInfo SelectedDeviceInfoForRestoreDriveTargetPage
        {
            get { return _selectedDeviceInfoForRestoreTargetPage; }
            set { _selectedDeviceInfoForRestoreTargetPage = value; }
        }

        /// <summary>
        /// Show All targets
        /// </summary>
        public Boolean ShowAllTargets
        {
            get { return showAllTargets; }
            set
            {
                // The value is stored first, so it is kept even if the layout change below is
                // skipped.
                showAllTargets = value;
                // With fewer than six columns the column indexes used below may not exist, so only
                // the flag is stored.
                if (gridTargets.ColumnDefinitions.Count < 6)
                {
                    return;
                }
                if (value)
                {
                    // Shows columns 1, 3 and 4 with star widths 1, 1.2 and 1. False collapses the
                    // same three columns to zero width.
                    gridTargets.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    gridTargets.ColumnDefinitions[3].Width = new GridLength(1.2, GridUnitType.Star);
                    gridTargets.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Star);
                }
                else
                {
                    gridTargets.ColumnDefinitions[1].Width = new GridLength(0);
                    gridTargets.ColumnDefinitions[3].Width = new GridLength(0);
                    gridTargets.ColumnDefinitions[4].Width = new GridLength(0);
                }
            }
        }

        #region control events

        /// <summary>
        /// Fixed Drives button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFixedDrives_Click(object sender, RoutedEventArgs e)
        {
            // Every category button stops a running UPnP scan first, so found devices are not
            // added while a different list is on screen.
            StopUPnPScanning();
            ButtonId = 1;
            // Outside drive restore, the volumes are rescanned on every click so newly attached
            // disks appear.
            if (wizardHost.WizardType != WizardType.Restore_Drive)
            {
                LoadHardDisksInfo();
            }
            // The popup opens only when there is at least one fixed entry. The removable button
            // instead adds a placeholder entry.
            if (_collectionFixedDrives.Count > 0)
            {
                // Opening first resets the selection to -1 and retargets the popup. ItemsSource is
                // then swapped, and the timer focuses the new first item.
                ShowPopupDropDown(sender);
                listBoxPopup.ItemsSource = _collectionFixedDrives;
                // Gives screen readers a name for the popup list that matches the category.
                AutomationProperties.SetName(listBoxPopup, UtilityFunctions.LoadString("IDS_HARD_DISKS"));
                FocusTimer.Start();
            }
        }

        /// <summary>
        /// Optical Drives button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOpticalDrives_Click(object sender, RoutedEventArgs e)
        {
            StopUPnPScanning();
            ButtonId = 2;
            // The optical list is built once in the Loaded handler and is not rescanned on click.
            if (collectionOpticalDrives != null && collectionOpticalDrives.Count > 0)
            {
                ShowPopupDropDown(sender);
                listBoxPopup.ItemsSource = collectionOpticalDrives;
                AutomationProperties.SetName(listBoxPopup, UtilityFunctions.LoadString("IDS_OPTICAL_DISC"));
                FocusTimer.Start();
            }
        }

        /// <summary>
        /// Removable Drives button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRemovableDrives_Click(object sender, RoutedEventArgs e)
        {
            StopUPnPScanning();
            ButtonId = 3;
            // Same rescan rule as the fixed button. In drive restore the removable list from
            // LoadDrivesPartitionManager is kept.
            if (wizardHost.WizardType != WizardType.Restore_Drive)
            {
                LoadHardDisksInfo();
            }
            // With no removable devices, one disabled placeholder entry is added so the popup
            // still opens and shows the localized "no connected device" text. SetTheSelectedData
            // ignores it because IsEnabled is false. It stays in the list until the next scan
            // clears it.
            if (_collectionRemoveableDrives.Count == 0)
            {
                DeviceInfo driveInfo = null;
                string str = UtilityFunctions.LoadString("IDS_NO_CONNECTED_DEVICE");
                string freeSpace = "";
                string driveFormat = "";
                long freeSpcaceInBytes = 0;
                long totalSize = 0;
                driveInfo = new DeviceInfo { Text = str, RootDirectory = "", Type = DriveType.Removable, IsEnabled = false, DriveFormat = driveFormat, TotalFreeSpace = freeSpcaceInBytes, TotalSize = totalSize, VolumeLabel = "", ImagePath = "\\Resources\\Images\\usb.png", FreeSpace = freeSpace };
                _collectionRemoveableDrives.Add(driveInfo);
            }
            ShowPopupDropDown(sender);
            listBoxPopup.ItemsSource = _collectionRemoveableDrives;
            AutomationProperties.SetName(listBoxPopup, UtilityFunctions.LoadString("IDS_REMOVABLE_DEVICES"));
            FocusTimer.Start();
        }

        private void StopUPnPScanning()
        {
            upnpScanner.StopUPnPScanning();
        }

        private void StartUPnPScanning()
        {
            // Handlers are attached before the scan starts so devices found at once are not
            // missed. The finish handler detaches them again.
            upnpScanner.UPnPDeviceFound += new UPnPScanner.UPnPDeviceFoundHandler(upnpScanner_UPnPDeviceFound);
            upnpScanner.UPnPScanFinish += new UPnPScanner.UPnPScanFinishHandler(upnpScanner_UPnPScanFinish);
            upnpScanner.StartUPnPScanning();
            IsUPnPScanRunning = true;
        }

        /// <summary>
        /// Network Drives button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonNetworkDrives_Click(object sender, RoutedEventArgs e)
        {
            // ButtonId is set before stopping the scan. When the old popup list unloads with case
            // 4, it stops the scan again, which is harmless.
            ButtonId = 4;
            StopUPnPScanning();
            // Mapped network drives are listed again from scratch. This also removes share entries
            // from earlier UPnP scans.
            LoadNetworkDrivesInfo();
            // The UPnP scan runs only when the NAS feature is not under restriction. Mapped drives
            // are listed either way.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                StartUPnPScanning();
            }
            // The network popup opens even when empty, because scan results may fill it while it
            // is open.
            ShowPopupDropDown(sender);
            listBoxPopup.ItemsSource = CollectionNetworkDrives;
            AutomationProperties.SetName(listBoxPopup, UtilityFunctions.LoadString("IDS_NETWORK"));
            FocusTimer.Start();
        }

        /// <summary>
        /// Online Storage button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOnlineStorage_Click(object sender, RoutedEventArgs e)
        {
            StopUPnPScanning();
            // Uses the consume check. When it fails the method returns before ButtonId changes, so
            // ButtonId keeps the last button's value.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                return;
            }
            ButtonId = 5;
            // Rebuilds the FTP entry list from preferences. When the profile collection loads, the
            // list ends with the new-connection entry, so the count check below normally passes.
            LoadFtpProfileList();
            if (_collectionOnlineStorage.Count > 0)
            {
                ShowPopupDropDown(sender);
                listBoxPopup.ItemsSource = _collectionOnlineStorage;
                AutomationProperties.SetName(listBoxPopup, UtilityFunctions.LoadString("IDS_ONLINE_STORAGE"));
                FocusTimer.Start();
            }
        }

        private void listBoxPopup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }



        private void ListBoxPopupSelectionChange()
        {
            // A null selection leaves the popup open. Otherwise the entry is applied and the popup
            // is closed, which runs popupDropDown_Closed and unchecks the button.
            if (listBoxPopup.SelectedItem != null)
            {
                DeviceInfo deviceInfo = listBoxPopup.SelectedItem as DeviceInfo;
                SetTheSelectedData(deviceInfo);
                popupDropDown.IsOpen = false;
            }
        }
        private void SetTheSelectedData(DeviceInfo deviceInfo)
        {
            // Disabled entries are ignored completely, with no field change and no event. These
            // include the removable placeholder, optical drives in use, drives already picked as
            // backup source, and partitions not ready.
            if (deviceInfo.IsEnabled)
            {
                _selectedDeviceInfoForRestoreTargetPage = deviceInfo;
                // Default target path is the entry's root. The optical and FTP branches below
                // overwrite it.
                selectedTargetPath = deviceInfo.RootDirectory;
                RoutedEventArgs args = null;
                if (deviceInfo.Type == DriveType.CDRom)
                {
                    // The optical COM object is read from the popup's selected item, the
                    // SCSIDeviceInfo created by LoadOpticalDiscsInfo, rather than from the
                    // deviceInfo argument.
                    SCSIDeviceInfo info = listBoxPopup.SelectedItem as SCSIDeviceInfo;
                    selectedDevInfo = info.DeviceInfo;
                    // A null device counts as "not an image recorder", so it takes the
                    // physical-drive branch.
                    bool bIsImageRecorder = selectedDevInfo != null ? (bool)selectedDevInfo.GetProperty(NBEngineLib.NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_IS_IMAGE_RECORDER) : false;
                    if (bIsImageRecorder)
                    {
                        // Using an image recorder needs the consume licence. When it is denied,
                        // the device is cleared, the popup closes and no event is raised. The path
                        // and restore-page entry set above stay as they are.
                        if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_ImageRecorder, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                        {
                            selectedDevInfo = null;
                            popupDropDown.IsOpen = false;
                            return;
                        }
                    }
                    else
                    {
                        // For a physical drive the path becomes its first two characters with any
                        // trailing slash removed, plus a backslash. Example: "E:xyz" gives "E:"
                        // and then "E:\". "E\xyz" gives "E\", trimmed to "E", then "E\". A root
                        // shorter than two characters is used unchanged.
                        string strRoot = string.Empty;
                        if (deviceInfo.RootDirectory.Length >= 2)
                        {
                            strRoot = deviceInfo.RootDirectory.Substring(0, 2);
                            strRoot = strRoot.TrimEnd('/', '\\');
                            strRoot += '\\';
                        }
                        selectedTargetPath = string.IsNullOrEmpty(strRoot) ? deviceInfo.RootDirectory : strRoot;
                    }
                    // Optical selections always report a CD medium and raise the optical routed
                    // event, never TargetPathItem.
                    IsOpticalDriveSelected = true;
                    MediumType = Medium_Type.eCD;
                    args = new RoutedEventArgs(TargetOpticalDeviceEvent);
                    RaiseEvent(args);
                }
                else
                {
                    IsOpticalDriveSelected = false;
                    // The remaining branches map the entry's DriveType to the medium type. Other
                    // DriveType values leave MediumType unchanged.
                    if (deviceInfo.Type == DriveType.Fixed)
                        MediumType = Medium_Type.eHDD;
                    else if (deviceInfo.Type == DriveType.Removable)
                        MediumType = Medium_Type.eRemoveable;
                    else if (deviceInfo.Type == DriveType.Network)
                        MediumType = Medium_Type.eNetwork;
                    else if (deviceInfo.Type == DriveType.NoRootDirectory) //FTP & OnlineStorage
                    {
                        MediumType = Medium_Type.eFTP;
                        CustomType eExpand = deviceInfo.CusType;
                        if (eExpand == CustomType.eCustomNewFTP) // create new ftp connection
                        {
                            // The new-connection entry opens the settings dialog. On cancel or
                            // failure the method returns before raising an event or copying size
                            // and sectors, so the earlier target data stays.
                            if (!CreateNewFTPConnection())
                            {
                                return;
                            }
                        }
                        else //Common ftp and online storage account
                        {
                            selectedTargetPath = "ftp://" + deviceInfo.Text + deviceInfo.RootDirectory;
                            SelectedTargetSize = deviceInfo.TotalSize;
                            // The entry's profile, from the list LoadFtpProfileList built it from.
                            for (uint i = 0; i < nbOnlineStorageProfileColl.GetCount(); i++)
                            {
                                NBProfile nbProfile = nbOnlineStorageProfileColl.At(i) as NBProfile;
                                if (nbProfile != null && nbProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string == deviceInfo.Text &&
                                    nbProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string == deviceInfo.RootDirectory)
                                {
                                    nbRemoteProfile = nbProfile;
                                    break;
                                }
                            }
                        }
                        // Runs for both FTP cases after the path and profile are set.
                        HostName = deviceInfo.Text;
                    }

                    // All non-optical targets, including FTP and network, raise TargetPathItem.
                    args = new RoutedEventArgs(TargetPathEvent);
                    RaiseEvent(args);
                }
                // These four values are assigned after the routed event was raised, so a handler
                // reading them during the event sees the earlier selection's values. FTP entries
                // carry no sector data, so their start and end become 0.
                SelectedTargetSize = deviceInfo.TotalSize;
                SelectedTargetStartSector = deviceInfo.StartSector;
                SelectedTargetEndSector = deviceInfo.EndSector;
                SelectedTargetDiskNumber = deviceInfo.DiskNumber;
            }
        }

        /// <summary>
        /// Happens when an optical device item is targeted as backup destination.
        /// </summary>
        public event RoutedEventHandler TargetOpticalDeviceItem
        {
            // CLR wrapper so XAML and code can subscribe with ordinary event syntax. The handlers
            // live in the element's routed-event store.
            add { AddHandler(TargetOpticalDeviceEvent, value); }
            remove { RemoveHandler(TargetOpticalDeviceEvent, value); }
        }

        /// <summary>
        /// Happens when a non-optical device item is targeted as backup destination.
        /// </summary>
        public event RoutedEventHandler TargetPathItem
        {
            // Same wrapper pattern as TargetOpticalDeviceItem, for every non-optical destination.
            add { AddHandler(TargetPathEvent, value); }
            remove { RemoveHandler(TargetPathEvent, value); }
        }

        #endregion control events

        #region routed events



        /// <summary>
        /// Bubbling lets any ancestor, such as the hosting wizard page, handle the choice without a
        /// direct reference to this control.
        /// </summary>
        public static readonly RoutedEvent TargetOpticalDeviceEvent =
            EventManager.RegisterRoutedEvent("TargetOpticalDeviceItem", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlTargets));

        public static readonly RoutedEvent TargetPathEvent =
            EventManager.RegisterRoutedEvent("TargetPathItem", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlTargets));

        #endregion routed events

        #region Load controls informations

        /// <summary>
        /// Load the Hard Disks (Fixed and Removable) informations
        /// </summary>
        public void LoadHardDisksInfo()
        {
            // Any COM, IO or security exception from the outer loop ends the scan silently, and
            // entries already added stay in the lists.
            try
            {
                // Number of Drives Available
                DriveInfo[] drivesInfo = DriveInfo.GetDrives();
                // Returning before the Clear calls keeps the previous lists when no drive array
                // comes back.
                if (drivesInfo == null)
                {
                    return;
                }
                // Both lists are rebuilt from scratch, so entries from LoadDrivesPartitionManager
                // or a removable placeholder are removed.
                _collectionFixedDrives.Clear();
                _collectionRemoveableDrives.Clear();

                // Iterating into all possible drives in the System
                for (int i = 0; i < drivesInfo.Length; i++)
                {
                    // An IOException from one drive, such as one removed mid-scan, skips only that
                    // drive.
                    try
                    {
                        string deviceRootDirectory = drivesInfo[i].RootDirectory.ToString();
                        if (deviceRootDirectory.Length == 0)
                            continue;
                        
                        // The drive type comes from an engine query on the root path, not from
                        // DriveInfo.DriveType. The result is cast to System.IO.DriveType.
                        DriveType driveTypeOfTheDevice = (DriveType)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, deviceRootDirectory);
                        // Optical drives are listed separately by LoadOpticalDiscsInfo, with their
                        // SCSI device objects.
                        if (driveTypeOfTheDevice == DriveType.CDRom)
                        {
                            continue;
                        }

                        // Skip devices that are not ready, except network drives
                        if (!(drivesInfo[i].IsReady || driveTypeOfTheDevice == DriveType.Network))
                        {
                            continue;
                        }

                        string volumeLabel = drivesInfo[i].VolumeLabel;
                        string deviceName = " (" + drivesInfo[i].Name + ")";
                        // The display string uses AvailableFreeSpace, which accounts for per-user
                        // quotas. The numeric TotalFreeSpace field keeps the volume-wide figure.
                        string deviceFreeSpace = UtilityFunctions.GetStringForSizeInHighestUnit(drivesInfo[i].AvailableFreeSpace);
                        string driveFormat = drivesInfo[i].DriveFormat;
                        long freeSpcaceInBytes = drivesInfo[i].TotalFreeSpace;
                        long totalSizeInBytes = drivesInfo[i].TotalSize;

                        DeviceInfo driveInfo = null;

                        if (driveTypeOfTheDevice == DriveType.Fixed && drivesInfo[i].IsReady)
                        {
                            // Finds the Windows volume by checking whether the " (X:\)" text
                            // contains the root of the system directory. Example: " (C:\)"
                            // contains "C:\", so that disk gets the warning overlay image.
                            if (deviceName.Contains(System.IO.Path.GetPathRoot(Environment.SystemDirectory)))
                            {
                                driveInfo = new DeviceInfo { Text = deviceName, RootDirectory = deviceRootDirectory, Type = driveTypeOfTheDevice, IsEnabled = drivesInfo[i].IsReady, DriveFormat = driveFormat, TotalFreeSpace = freeSpcaceInBytes, TotalSize = totalSizeInBytes, VolumeLabel = volumeLabel, ImagePath = "\\Resources\\Images\\HardDisk.png", FreeSpace = deviceFreeSpace, OSImage = @"\Resources\Images\Warning.png" };
                                // Source drives already chosen for the backup are disabled before
                                // the entry is added, so they show greyed in the list.
                                DisableSelectedSourceDrive(driveInfo);
                                _collectionFixedDrives.Add(driveInfo);
                            }
                            else
                            {
                                driveInfo = new DeviceInfo { Text = deviceName, RootDirectory = deviceRootDirectory, Type = driveTypeOfTheDevice, IsEnabled = drivesInfo[i].IsReady, DriveFormat = driveFormat, TotalFreeSpace = freeSpcaceInBytes, TotalSize = totalSizeInBytes, VolumeLabel = volumeLabel, ImagePath = "\\Resources\\Images\\HardDisk.png", FreeSpace = deviceFreeSpace };
                                DisableSelectedSourceDrive(driveInfo);
                                _collectionFixedDrives.Add(driveInfo);
                            }
                        }
                        else if (driveTypeOfTheDevice == DriveType.Removable && drivesInfo[i].IsReady)
                        {
                            driveInfo = new DeviceInfo { Text = deviceName, RootDirectory = deviceRootDirectory, Type = DriveType.Removable, IsEnabled = drivesInfo[i].IsReady, DriveFormat = driveFormat, TotalFreeSpace = freeSpcaceInBytes, TotalSize = totalSizeInBytes, VolumeLabel = volumeLabel, ImagePath = "\\Resources\\Images\\usb.png", FreeSpace = deviceFreeSpace };
                            DriveInfo newDriveInfo = new DriveInfo(deviceRootDirectory);
                            DisableSelectedSourceDrive(driveInfo);
                            _collectionRemoveableDrives.Add(driveInfo);
                        }
                    }
                    catch (IOException)
                    {//device not ready
                        //ignore
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (IOException)
            {
            }
            catch (SecurityException)
            {
            }
        }

        /// <summary>
        /// Loads the Optical discs informations
        /// </summary>
        public void LoadOpticalDiscsInfo()
        {
            // Exceptions of any type are swallowed. The list then keeps whatever devices were
            // added before the failure.
            try
            {
                if (collectionOpticalDrives != null && collectionOpticalDrives.Count > 0)
                {
                    collectionOpticalDrives.Clear();
                }
                // The field takes the new collection, so Dispose releases the one loaded most
                // recently.
                scsiCollection = App.NBEngine.GetSCSIDevicesInfo() as INBCollection;
                if (scsiCollection == null)
                {
                    return;
                }
                for (uint i = 0; i < scsiCollection.GetCount(); i++)
                {
                    ISCSIDeviceInfo deviceInfo = scsiCollection.At(i) as ISCSIDeviceInfo;

                    //Only write devices are used in the current version so reject anyother kind of device
                    bool bIsWriteable = deviceInfo.GetProperty(NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_WRITEABLE);
                    // Only writable devices can be targets. Read-only drives are never listed.
                    if (bIsWriteable)
                    {
                        bool bIsImageRecorder = deviceInfo != null ? deviceInfo.GetProperty(NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_IS_IMAGE_RECORDER) : false;
                        // Image recorders are listed only when the advertisement licence allows
                        // them. SetTheSelectedData checks the stricter consume licence when one is
                        // actually picked.
                        if (!bIsImageRecorder || App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_ImageRecorder, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                        {
                            string desc = (string)deviceInfo.GetProperty(NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_NAME);
                            // Devices without a name are skipped.
                            if (!string.IsNullOrEmpty(desc))
                            {
                                string driveLetter = (string)deviceInfo.GetProperty(NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_DRIVELETTER);
                                bool bUsed = deviceInfo.GetProperty(NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_USED);
                                // RootDirectory holds the device name, which SetTheSelectedData
                                // later shortens to a drive root. A drive reported as used is
                                // listed but disabled, so it cannot be chosen.
                                collectionOpticalDrives.Add(new SCSIDeviceInfo { Text = desc, RootDirectory = desc, Type = DriveType.CDRom, IsEnabled = (bool)!bUsed, IsWriteable = bIsWriteable, DeviceInfo = deviceInfo, ImagePath = "\\Resources\\Images\\OpticalDisc_hot.png" });
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (IOException)
            {
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Load the Network Drives informations
        /// </summary>
        public void LoadNetworkDrivesInfo()
        {
            try
            {
                // Clearing also removes shares added by earlier UPnP scans. The network button
                // calls this before starting a new scan.
                _collectionNetworkDrives.Clear();
                DriveInfo[] drivesInfo = DriveInfo.GetDrives();
                for (int i = 0; i < drivesInfo.Length; i++)
                {
                    string deviceRootDirectory = drivesInfo[i].RootDirectory.ToString();
                    if (deviceRootDirectory.Length == 0)
                        continue;
                    // An exception from any drive, including an IOException from a drive not
                    // ready, ends the whole loop, and only the entries added before it remain.
                    DriveType driveTypeOfTheDevice = (DriveType)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, deviceRootDirectory);

                    if (driveTypeOfTheDevice == DriveType.Network && drivesInfo[i].IsReady)
                    {
                        string volumeLabel = drivesInfo[i].VolumeLabel;
                        // Text is the volume label followed by the drive name in parentheses. No
                        // size data is filled in for network entries.
                        string deviceName = volumeLabel + " (" + drivesInfo[i].Name + ")";
                        CollectionNetworkDrives.Add(new DeviceInfo { Text = deviceName, RootDirectory = deviceRootDirectory, Type = driveTypeOfTheDevice, IsEnabled = true, ImagePath = "\\Resources\\Images\\NetWorks.png" });
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (IOException)
            {
            }
            catch (SecurityException)
            {
            }
        }

        /// <summary>
        /// Load Ftp Profile list
        /// </summary>
        public Boolean LoadFtpProfileList()
        {
            Boolean result = false;

            // Without preferences the method returns false and leaves the online list as it was.
            if (App.NBPreferences == null)
            {
                return result;
            }
            try
            {
                // Replaces the field with a fresh collection from preferences on every call. Later
                // lookups and the new-profile append use this latest one.
                nbOnlineStorageProfileColl = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE) as NBCollection;
                // A null collection skips the rebuild, yet the method still reports true with the
                // list unchanged.
                if (nbOnlineStorageProfileColl != null)
                {
                    _collectionOnlineStorage.Clear();
                    for (uint i = 0; i < nbOnlineStorageProfileColl.GetCount(); i++)
                    {
                        NBProfile nbProfile = nbOnlineStorageProfileColl.At(i) as NBProfile;
                        if (nbProfile == null)
                        {
                            // A non-profile item stops the build and returns false, leaving the
                            // entries built so far and no new-connection entry.
                            return result;
                        }
                        SERVER_TYPE serverType = nbProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE);

                        // Online-type profiles are skipped. Every other server type becomes an FTP
                        // entry.
                        if (serverType != SERVER_TYPE.eTypeOnline)
                        {
                            GlobalOptions.RemoteHostList remoteProfile = new GlobalOptions.RemoteHostList();
                            if (remoteProfile == null)
                            {
                                return false;
                            }
                            // Each profile's host name and root folder are read into locals, so
                            // HostName and SelectedTargetPath keep the committed values.
                            string profileHostName = nbProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                            remoteProfile.HostName = profileHostName;
                            remoteProfile.HostType = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FTP);
                            string profileRootFolder = nbProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                            // Each listed profile is also recorded in RemoteProfilesColl, which
                            // the settings dialog receives.
                            RemoteProfilesColl.Add(remoteProfile);
                            _collectionOnlineStorage.Add(new DeviceInfo { Text = profileHostName, RootDirectory = @profileRootFolder, IsEnabled = true, Type = DriveType.NoRootDirectory, ImagePath = "\\Resources\\Images\\Internet32x32.png", CusType = CustomType.eCustomFTP, FreeSpace = "ftp://" + remoteProfile.HostName + @profileRootFolder });
                        }
                    }
                    // Always appended last. Its CusType makes SetTheSelectedData open the
                    // connection dialog instead of using a stored profile. FindResource throws if
                    // the key is missing, which the catch turns into a false result.
                    _collectionOnlineStorage.Add(new DeviceInfo { Text = FindResource("IDS_NEW_FTP_CONN") as String, IsEnabled = true, Type = DriveType.NoRootDirectory, ImagePath = "\\Resources\\Images\\Internet32x32.png", CusType = CustomType.eCustomNewFTP });
                }
                result = true;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return result;
        }

        private void DisableSelectedSourceDrive(DeviceInfo driveInfo)
        {
            // With no source list or no entry, nothing is disabled.
            if (SelectedDrives == null || driveInfo == null)
                return;

            for (int i = 0; i < SelectedDrives.Count; i++)
            {
                // Uses substring matching on Text. Example: a source of "C:" matches an entry text
                // " (C:\)". Already disabled entries are skipped.
                if (!String.IsNullOrEmpty(SelectedDrives[i]) && driveInfo.Text.Contains(SelectedDrives[i]) && driveInfo.IsEnabled)
                {
                    driveInfo.IsEnabled = false;
                    // The system fixed drive gets the locked-system image and other fixed drives
                    // the locked-partition image. Removable entries keep their image.
                    if (driveInfo.Text.Contains(System.IO.Path.GetPathRoot(Environment.SystemDirectory)) && driveInfo.Type == DriveType.Fixed)
                        driveInfo.OSImage = @"\Resources\Images\SystemPartitionLocked32.png";
                    else if (driveInfo.Type == DriveType.Fixed)
                        driveInfo.OSImage = @"\Resources\Images\HardDrivePartitionLocked32.png";
                    // One match is enough, so the loop stops there.
                    return;
                }
            }
        }

        /// <summary>
        /// Load the Hard Disks partitions informations
        /// </summary>
        public Boolean LoadDrivesPartitionManager(INBCollection driveCollection, DriveBackupItem SourceDrive, ref String sourceDisk)
        {
            // A null or empty collection returns false before sourceDisk or the lists are touched.
            if (driveCollection == null || driveCollection.GetCount() == 0)
            {
                return false;
            }
            // Reset so the caller gets an empty string when no item matches the source.
            sourceDisk = "";
            // Serves as both the return value and the "source found" flag. Once true, the matching
            // block below is skipped for the rest of the items.
            Boolean bIsRecheck = false;
            try
            {
                // Lists are rebuilt only from the engine collection, replacing any volume-scan
                // entries.
                _collectionFixedDrives.Clear();
                _collectionRemoveableDrives.Clear();
                Boolean bRet = false;
                long sourceDenominator = 0;
                if (SourceDrive != null)
                {
                    // bRet says whether the source is a whole disk. That decides the mode: whole
                    // disks are listed when true, partitions when false.
                    bRet = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                    // Backup data size of the source. Any target smaller than this gets a warning
                    // overlay.
                    sourceDenominator = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_BACKUP_DATA_SIZE);
                }
                // These three values carry over from the last disk item to the partition items
                // after it. This relies on each disk item coming before its partitions in the
                // collection.
                String diskNumber = string.Empty;
                String deviceName = string.Empty;
                Boolean bIsRemovale = false;
                //Iterating into all possible drives in the System
                for (uint i = 0; i < driveCollection.GetCount(); i++)
                {//Getting Collection item 
                    DriveBackupItem driveBackItem = driveCollection.At(i) as DriveBackupItem;
                    if (driveBackItem != null)
                    {
                        Boolean bIsEnable = true;
                        string partitionRoot = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
                        Boolean bIsDisk = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                        Boolean bUnallocatedPartition = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_UNALLOCATED);
                        long totalBytes = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        long usedBytes = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_COMPRESSSIZE);
                        long startSector = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);
                        long startEnd = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR);
                        string desc = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL);
                        string vendor = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR);
                        string partitionLabel = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
                        long partitionBytesPerSector = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_BYTES_PER_SECTOR);
                        Boolean bQuery = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_SUPPORT_FIT_TO_TARGET);
                        byte byPartitionType = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITIONTYPE);
                        // Items of this partition type are shown disabled, but only in the
                        // file-system-type branch further down, the one place bIsEnable is read.
                        if (byPartitionType == 0x82)
                        {
                            bIsEnable = false;
                        }

                        if (bIsDisk)
                        {
                            diskNumber = partitionRoot;
                            bIsRemovale = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK);
                            // Device name forms are "(model vendor)", "(model)" or "(vendor)". If
                            // neither value is present, the previous disk's name stays in effect.
                            if (!string.IsNullOrEmpty(desc) && !string.IsNullOrEmpty(vendor))
                            {
                                deviceName = "(" + desc + " " + vendor + ")";
                            }
                            else if (!string.IsNullOrEmpty(desc))
                            {
                                deviceName = "(" + desc + ")";
                            }
                            else if (!string.IsNullOrEmpty(vendor))
                            {
                                deviceName = "(" + vendor + ")";
                            }
                        }

                        // Disk mode lists only disk items with a non-empty id. In this mode
                        // partition items serve only for the source match below.
                        if (bIsDisk && bRet)
                        {
                            if (!string.IsNullOrEmpty(partitionRoot))
                            {
                                string freeSpace = "";
                                // Despite its name, this is total minus used, the free bytes.
                                // Example: 500 GB total with 120 GB used gives 380 GB, displayed
                                // over the 500 GB total. Zero or negative free space leaves the
                                // string empty.
                                long _usedBytes = totalBytes - usedBytes;
                                if (_usedBytes > 0)
                                {
                                    freeSpace = UtilityFunctions.GetStringForSizeInHighestUnit(_usedBytes) + "/" + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                }

                                string nameofDevice = deviceName + " " + partitionRoot;
                                string strUsed = UtilityFunctions.GetStringForSizeInHighestUnit(usedBytes) + " used of " + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);

                                if (bIsRemovale)
                                {
                                    // Removable disks go into the removable list but keep Type
                                    // Fixed, so SetTheSelectedData reports them as a hard-disk
                                    // medium.
                                    _collectionRemoveableDrives.Add(new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = nameofDevice, DiskNumber = partitionRoot, VolumeLabel = deviceName, RootDirectory = partitionRoot, Type = DriveType.Fixed, IsEnabled = true, DriveFormat = deviceName, ImagePath = "\\Resources\\Images\\RemovableMedia.png", TotalFreeSpace = _usedBytes, FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd });
                                }
                                else
                                {
                                    _collectionFixedDrives.Add(new DeviceInfo { Text = nameofDevice, DiskNumber = partitionRoot, VolumeLabel = deviceName, RootDirectory = partitionRoot, Type = DriveType.Fixed, IsEnabled = true, DriveFormat = deviceName, ImagePath = "\\Resources\\Images\\SmallimageDisk.png", TotalFreeSpace = _usedBytes, FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd });
                                }
                            }
                        }
                        else if (!bIsDisk && !bRet)
                        {
                            // Extended, GPT reserved, EFI system and system-reserved partitions
                            // are never offered as targets.
                            Boolean bIsProtected = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_EXTENDED) || driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_GPT_MS_RESERVED_PARTITION) || driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PARTITION_IS_EFI_SYSTEM) || IsSystemReserved(driveBackItem);
                            if (!bIsProtected)
                            {
                                partitionRoot = partitionRoot.Trim();
                                if (!string.IsNullOrEmpty(partitionRoot))
                                {
                                    // Lettered partitions use DriveInfo for readiness and free
                                    // space. A partition that is not ready is disabled and gets no
                                    // free-space text.
                                    DriveInfo driveInfo = new DriveInfo(partitionRoot);
                                    if (driveInfo != null)
                                    {
                                        string freeSpace = "";
                                        string deviceNameForIndex = partitionLabel + " (" + partitionRoot + ")";
                                        if (driveInfo.IsReady)
                                        {
                                            freeSpace = UtilityFunctions.GetStringForSizeInHighestUnit(driveInfo.AvailableFreeSpace) + "/" + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                        }
                                        string strUsed = UtilityFunctions.GetStringForSizeInHighestUnit(usedBytes) + " used of " + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                        if (bIsRemovale)
                                        {
                                            DeviceInfo di = new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = deviceNameForIndex, DiskNumber = diskNumber, RootDirectory = partitionRoot, Type = DriveType.Removable, ImagePath = "\\Resources\\Images\\usb.png", FreeSpace = freeSpace, IsEnabled = driveInfo.IsReady, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd, IsSupportFitToTarget = bQuery, BytesPerSector = partitionBytesPerSector };
                                            // Warning when the source's data is bigger than this
                                            // partition. Example: a 60 GB source on a 50 GB
                                            // partition gets the warning image.
                                            if (sourceDenominator > totalBytes)
                                                di.OSImage = @"\Resources\Images\Warning.png";
                                            _collectionRemoveableDrives.Add(di);
                                        }
                                        else if (!partitionRoot.Contains(System.IO.Path.GetPathRoot(Environment.SystemDirectory)))
                                        {
                                            DeviceInfo di = new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = deviceNameForIndex, DiskNumber = diskNumber, RootDirectory = partitionRoot, Type = DriveType.Fixed, ImagePath = "\\Resources\\Images\\SmallimageDisk.png", IsEnabled = driveInfo.IsReady, FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd, IsSupportFitToTarget = bQuery, BytesPerSector = partitionBytesPerSector };
                                            if (sourceDenominator > totalBytes)
                                                di.OSImage = @"\Resources\Images\Warning.png";
                                            _collectionFixedDrives.Add(di);
                                        }
                                    }
                                }
                                else if (bUnallocatedPartition)
                                {
                                    string strePartitionType = UtilityFunctions.LoadString("IDS_EXTENDED_FREE");
                                    if (driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_PRIMARY))
                                    {
                                        strePartitionType = UtilityFunctions.LoadString("IDS_PRIMARY_FREE") + " ";
                                    }
                                    strePartitionType = strePartitionType + "(" + UtilityFunctions.LoadString("IDS_UNALLOCATED") + ")";
                                    string nameofDevice = deviceName + " " + strePartitionType;
                                    string freeSpace = "";
                                    // Unallocated space counts as fully free, so the text shows
                                    // total over total.
                                    if (totalBytes > 0)
                                    {
                                        freeSpace = UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes) + "/" + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                    }

                                    string strUsed = UtilityFunctions.GetStringForSizeInHighestUnit(usedBytes) + " used of " + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                    if (bIsRemovale)
                                    {
                                        DeviceInfo di = new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = nameofDevice, DiskNumber = diskNumber, Type = DriveType.Removable, RootDirectory = strePartitionType, ImagePath = "\\Resources\\Images\\usb.png", FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd, IsSupportFitToTarget = bQuery, BytesPerSector = partitionBytesPerSector };
                                        if (sourceDenominator > totalBytes)
                                            di.OSImage = @"\Resources\Images\Warning.png";
                                        _collectionRemoveableDrives.Add(di);
                                    }
                                    else
                                    {
                                        DeviceInfo di = new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = nameofDevice, DiskNumber = diskNumber, Type = DriveType.Fixed, RootDirectory = strePartitionType, ImagePath = "\\Resources\\Images\\SmallimageDisk.png", FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd, IsSupportFitToTarget = bQuery, BytesPerSector = partitionBytesPerSector };
                                        if (sourceDenominator > totalBytes)
                                            di.OSImage = @"\Resources\Images\Warning.png";
                                        _collectionFixedDrives.Add(di);
                                    }
                                }
                                else
                                {
                                    // Items with no letter that are not unallocated are identified
                                    // by their file system type. That string becomes
                                    // RootDirectory, and an empty one means the item is skipped.
                                    string filesystemtype = driveBackItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                                    filesystemtype = filesystemtype.Trim();
                                    if (!String.IsNullOrEmpty(filesystemtype))
                                    {
                                        string freeSpace = "";
                                        long usedBytes2 = totalBytes - usedBytes;
                                        if (usedBytes2 > 0)
                                        {
                                            freeSpace = UtilityFunctions.GetStringForSizeInHighestUnit(usedBytes2) + "/" + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                        }
                                        string nameofDevice = deviceName + " " + filesystemtype;
                                        string strUsed = UtilityFunctions.GetStringForSizeInHighestUnit(usedBytes) + " used of " + UtilityFunctions.GetStringForSizeInHighestUnit(totalBytes);
                                        if (bIsRemovale)
                                        {
                                            DeviceInfo di = new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = nameofDevice, DiskNumber = diskNumber, IsEnabled = bIsEnable, TotalFreeSpace = usedBytes2, Type = DriveType.Removable, RootDirectory = filesystemtype, ImagePath = "\\Resources\\Images\\usb.png", FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd };
                                            if (sourceDenominator > totalBytes)
                                                di.OSImage = @"\Resources\Images\Warning.png";
                                            _collectionRemoveableDrives.Add(di);
                                        }
                                        else
                                        {
                                            DeviceInfo di = new DeviceInfo { UsedSpace = usedBytes, UsedSpaceString = strUsed, Text = nameofDevice, DiskNumber = diskNumber, IsEnabled = bIsEnable, TotalFreeSpace = usedBytes2, Type = DriveType.Fixed, RootDirectory = filesystemtype, ImagePath = "\\Resources\\Images\\SmallimageDisk.png", FreeSpace = freeSpace, TotalSize = totalBytes, StartSector = startSector, EndSector = startEnd };
                                            if (sourceDenominator > totalBytes)
                                                di.OSImage = @"\Resources\Images\Warning.png";
                                            _collectionFixedDrives.Add(di);
                                        }
                                    }
                                }
                            }

                        }
                        // The source is looked for in every item, listed or not, until the first
                        // match.
                        if (SourceDrive != null && !bIsRecheck)
                        {
                            bool bDisk = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK);
                            long sourceBytes = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
                            String sourcePartitionId = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);

                            // Whole-disk match needs equal size, equal total sectors, and
                            // case-insensitive equality of model, vendor and id. targetDescription
                            // and targetVendor hold the source's model and vendor.
                            if (bDisk && bIsDisk)
                            {
                                long sourceSectors = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_TOTAL_SECTORS);
                                long targetSectors = driveBackItem.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_TOTAL_SECTORS);
                                String targetDescription = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_MODEL);
                                String targetVendor = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_DISK_VENDOR);
                                if ((sourceBytes == totalBytes && sourceSectors == targetSectors) && (String.Compare(desc, targetDescription, true) == 0) && (String.Compare(vendor, targetVendor, true) == 0) && (String.Compare(partitionRoot, sourcePartitionId, true) == 0))
                                {
                                    // A match ends the search, so if several items match, the
                                    // first one wins.
                                    sourceDisk = partitionRoot;
                                    bIsRecheck = true;
                                }
                                else
                                {
                                    bIsRecheck = false;
                                }
                            }
                            else if (!bDisk)
                            {
                                long sourceStart = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_STARTSECTOR);
                                long sourceEnd = SourceDrive.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ENDSECTOR);
                                if ((sourceBytes == totalBytes && sourceStart == startSector && sourceEnd == startEnd) && (String.Compare(partitionRoot, sourcePartitionId, true) == 0))
                                {
                                    // A source with no letter is reported by its file system type.
                                    // That is the RootDirectory given to such entries above, so
                                    // LoadRestoreTarget can find it.
                                    if (String.IsNullOrEmpty(partitionRoot))
                                    {
                                        partitionRoot = driveBackItem.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_FILESYSTEMTYPE);
                                    }
                                    sourceDisk = partitionRoot;
                                    bIsRecheck = true;
                                }
                                else
                                {
                                    bIsRecheck = false;
                                }
                            }
                        }
                    }
                }
                // In drive restore the match becomes OriginalTarget, or an empty string if none
                // was found, and the combo box is rebuilt. LoadRestoreTarget skips the volume
                // rescan in this mode, so it works on the lists filled here.
                if (wizardHost != null && wizardHost.WizardType == WizardType.Restore_Drive)
                {
                    OriginalTarget = sourceDisk;
                    LoadRestoreTarget();
                }
            }
            catch (COMException)
            {
                // On failure the method reports no match. The lists may be partly filled and
                // OriginalTarget is left as it was.
                bIsRecheck = false;
            }
            catch (Exception)
            {
                bIsRecheck = false;
            }
            return bIsRecheck;
        }

        private Boolean IsSystemReserved(DriveBackupItem driveInfo)
        {
            if (driveInfo == null)
                return false;

            // An active, non-OS partition under 300*1024*1024 = 314,572,800 bytes counts as
            // system-reserved. Example: an active 100 MB non-OS partition is excluded. The product
            // fits in an int.
            Boolean bActive = driveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_ACTIVE);
            Boolean bOS = driveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_OS_PARTITION);
            long usedBytes = driveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_ACTUALSIZE);
            return (!bOS && bActive && usedBytes < 300 * 1024 * 1024);
        }
        /// <summary>
        /// Create a new FTP connection
        /// </summary>
        /// <returns></returns>
        public Boolean CreateNewFTPConnection()
        {
            Boolean bReturn = false;
            try
            {
                // The local shadows the field of the same name. The field is assigned only after
                // the dialog succeeds.
                NBProfile nbRemoteProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FTP_PROFILE) as NBProfile;
                if (nbRemoteProfile == null)
                {
                    return bReturn;
                }
                // The profile is flagged modified both before the dialog and again after OK.
                nbRemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
                // The dialog is owned by the window that contains this control and receives the
                // shared remote-host list.
                GlobalOptions.WindowRemoteHostSettings dlg = new GlobalOptions.WindowRemoteHostSettings(Window.GetWindow(this), nbRemoteProfile, remoteHostList);
                if (dlg == null)
                {
                    return false;
                }
                Boolean? dialogResult = dlg.ShowDialog();

                // On cancel, the method returns false with no field changes, and
                // SetTheSelectedData then skips the event.
                if ((bool)dialogResult)
                {
                    nbRemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
                    this.nbRemoteProfile = nbRemoteProfile;
                    GlobalOptions.RemoteHostList remoteProfile = new GlobalOptions.RemoteHostList();
                    if (remoteProfile == null)
                    {
                        return false;
                    }
                    remoteProfile.HostName = nbRemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                    SERVER_TYPE? serverType = nbRemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE);
                    selectedTargetPath = "ftp://" + remoteProfile.HostName + @nbRemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                    remoteProfile.HostType = UtilityFunctions.GetFTPType((SERVER_TYPE)serverType);
                    // Profiles that are not online-type are added to the host list and the profile
                    // collection, then saved to preferences, so the next LoadFtpProfileList shows
                    // them. Online-type profiles still count as success but are not saved.
                    if (serverType == null || serverType != SERVER_TYPE.eTypeOnline)
                    {
                        remoteHostList.Add(remoteProfile);
                        NBOnlineStorageProfileColl.Add(nbRemoteProfile);
                        App.NBPreferences.SetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE, NBOnlineStorageProfileColl);
                        App.NBPreferences.Save();
                    }
                    bReturn = true;
                }
            }
            catch (COMException)
            {
                bReturn = false;
            }
            catch (Exception)
            {
                bReturn = false;
            }
            return bReturn;
        }

        #endregion Load controls informations

        /// <summary>
        /// Load tooltips
        /// </summary>
        private void LoadToolTips()
        {
            // Each button's tooltip is built from a string resource key.
            buttonFixedDrives.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_HARD_DISKS"));
            buttonOpticalDrives.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OPTICAL_DISC"));
            buttonNetworkDrives.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NETWORK"));
            buttonOnlineStorage.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ONLINE"));
            buttonRemovableDrives.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMOVABLE_DEVICES"));
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region Device Info classes

        /// <summary>
        /// eCustomFTP marks stored FTP profiles and eCustomNewFTP the trailing new-connection
        /// entry. SetTheSelectedData branches on these two values.
        /// </summary>
        public enum CustomType
        {
            eCustomFTP,
            eCustomNewFTP,
            eCustomOnline
        }

        /// <summary>
        /// One selectable entry in any list. The meaning of RootDirectory depends on the source: a
        /// drive root, an optical device name, an FTP root folder, a partition id, an unallocated
        /// label or a file-system type. Only IsEnabled raises change notification.
        /// </summary>
        public class DeviceInfo : INotifyPropertyChanged
        {
            public Boolean IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    // Notifies only on a real change, so bound items grey out or re-enable without
                    // redundant events.
                    if (value != isEnabled)
                    {
                        isEnabled = value;
                        if (null != PropertyChanged)
                        {
                            this.PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
                        }
                    }
                }
            }
            public string UsedSpaceString { get; set; }
            public string Text { get; set; }
            public string FreeSpace { get; set; }
            public string ImagePath { get; set; }
            public string DriveFormat { get; set; }
            public string VolumeLabel { get; set; }
            public string RootDirectory { get; set; }
            public string DiskNumber { get; set; }
            public Int64 TotalSize { get; set; }
            public Int64 UsedSpace { get; set; }
            public Int64 TotalFreeSpace { get; set; }
            public Int64 StartSector { get; set; }
            public Int64 EndSector { get; set; }
            public DriveType Type { get; set; }
            public CustomType CusType { get; set; }
            public string OSImage { get; set; }

            /// <summary>
            /// Entries enabled by default, so lists that never set IsEnabled, such as unallocated
            /// space, stay selectable.
            /// </summary>
            private Boolean isEnabled = true;
            public Int64 BytesPerSector
            {
                get { return _bytesPerSector; }
                set { _bytesPerSector = value; }
            }

            /// <summary>
            /// Default sector size of 0x200 (512) bytes, used unless the partition data supplies a
            /// value.
            /// </summary>
            private long _bytesPerSector = 0x200;
            /// <summary>
            /// Filled only for partition-mode entries with a letter or unallocated space, from the
            /// engine's fit-to-target query.
            /// </summary>
            public Boolean IsSupportFitToTarget { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Optical entry that carries the engine's SCSI device object and the writable flag. Being
        /// a DeviceInfo, it can share the popup list and the selection path.
        /// </summary>
        private class SCSIDeviceInfo : DeviceInfo
        {
            public Boolean IsWriteable { get; set; }
            public ISCSIDeviceInfo DeviceInfo { get; set; }
        }

        #endregion

        #region UIElement events

        private void listBoxPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space confirms the highlighted item, and Escape closes the popup without choosing
            // anything.
            if (e.Key == Key.Space)
            {
                ListBoxPopupSelectionChange();
            }
            else if (e.Key == Key.Escape)
            {
                popupDropDown.IsOpen = false;
            }
        }

        private void listBoxPopup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks are handled here, so a double click's second press gets no
            // special treatment.
            if (e.ClickCount == 1)
            {
                // Walks up the visual tree from the clicked element until it reaches a
                // ListBoxItem, the ListBox itself or the tree root.
                DependencyObject obj1 = VisualTreeHelper.GetParent(e.OriginalSource as DependencyObject);
                do
                {
                    if (obj1 is ListBoxItem)
                    {
                        break;
                    }
                    obj1 = VisualTreeHelper.GetParent(obj1);
                }
                while ((!(obj1 is ListBox)) && (obj1 != null));
                if (obj1 is ListBoxItem)
                {
                    ListBoxItem item = obj1 as ListBoxItem;
                    // Selects the clicked item's data object, so the next call applies the item
                    // that was actually clicked.
                    listBoxPopup.SelectedItem = item.DataContext;
                }
                // Clicking outside any item leaves the selection at -1 after ShowPopupDropDown, so
                // nothing is applied and the popup stays open.
                ListBoxPopupSelectionChange();
                // Marking the event handled stops the ListBox's own click handling, so selection
                // happens only through the code above.
                e.Handled = true;
            }
        }

        private void userControlTargets_Loaded(object sender, RoutedEventArgs e)
        {
            // Optical drives are enumerated on each Loaded event. The optical button then reuses
            // this list.
            LoadOpticalDiscsInfo();
            if (wizardHost != null && wizardHost.WizardType == WizardType.Restore_Drive)
            {
                // In drive restore the combo box is filled as soon as the control loads, before
                // any partition data arrives.
                LoadRestoreTarget();
            }
        }

        private void popupDropDown_Closed(object sender, EventArgs e)
        {
            // Passing null unchecks the button that opened the popup and detaches the popup from
            // it.
            ChangePopupReplacementTarget(null);
        }

        private void popupDropDown_Opened(object sender, EventArgs e)
        {
            // Marks the opening button as checked while its popup is shown.
            if (popupDropDown.PlacementTarget is PopupPanelButton)
            {
                PopupPanelButton btn = popupDropDown.PlacementTarget as PopupPanelButton;
                btn.IsChecked = true;
            }
        }

        private void ShowPopupDropDown(object button)
        {
            // Clearing the selection first ensures the click and key handlers apply only what the
            // user picks this time.
            listBoxPopup.SelectedIndex = -1;
            ChangePopupReplacementTarget(button as PopupPanelButton);
            popupDropDown.IsOpen = true;
        }

        private void ChangePopupReplacementTarget(PopupPanelButton target)
        {
            // The button the popup was attached to is unchecked before the popup moves to a new
            // target.
            if (popupDropDown.PlacementTarget is PopupPanelButton)
            {
                PopupPanelButton btn = popupDropDown.PlacementTarget as PopupPanelButton;
                btn.IsChecked = false;
            }
            popupDropDown.PlacementTarget = target;
        }

        private void listBoxPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            // The popup's list unloads when the popup closes. Focus goes back to the button that
            // opened it, and a network popup also ends its UPnP scan.
            switch (ButtonId)
            {
                case 1:
                    buttonFixedDrives.Focus();
                    break;
                case 2:
                    buttonOpticalDrives.Focus();
                    break;
                case 3:
                    buttonRemovableDrives.Focus();
                    break;
                case 4:
                    buttonNetworkDrives.Focus();
                    StopUPnPScanning();
                    break;
                case 5:
                    buttonOnlineStorage.Focus();
                    break;
            }
        }
        private void customCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Combo box choices use the same path as popup choices. A null selection, for example
            // after the list is rebuilt, is ignored.
            if (customCombox.SelectedItem != null)
            {
                DeviceInfo deviceInfo = customCombox.SelectedItem as DeviceInfo;
                SetTheSelectedData(deviceInfo);
            }
        }
        #endregion
    }
}
