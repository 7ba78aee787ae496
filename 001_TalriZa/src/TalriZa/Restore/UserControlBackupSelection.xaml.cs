/*
 * Lists the backups the engine's history list knows about in an expander list box. The user can
 * pick one, browse for a local or FTP file, or log in to online storage, and the chosen backup is
 * opened into the wizard host's shared job data for the rest of the restore wizard. Load builds
 * the main, local and incremental lists through FillBackupInfo, then folds each incremental chain
 * onto its full backup. Expanding an item or pressing Open goes through ExpandListItem,
 * LoadSelectedBackupData and OpenBackup, whose PostOpenBackup step either appends a browsed backup
 * or refreshes the selected item's info panel and drive combo. Password, GUID, FTP profile and
 * source medium are written into wizardHost.Data before an open and read back after it, so the
 * order of these calls matters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Automation;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.WindowsAPICodePack.Dialogs;
using MS.WindowsAPICodePack.Internal;
using TalriZa.Restore.Models;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for UserControlBackupSelection.xaml
    /// </summary>
    public partial class UserControlBackupSelection : System.Windows.Controls.UserControl
    {
        #region Public Members

        /// <summary>
        /// Set to an empty string each time Load runs and to the shown item's GUID by
        /// LoadBackupInfo; nothing in this class reads it back, so it only reports the last backup
        /// whose information was displayed.
        /// </summary>
        public string SelectedBackupGUID { get; set; }

        /// <summary>
        /// True only while OpenBackup is inside the engine Load call; the finally block resets it.
        /// LoadLocalBackup and LoadIncrementalBackup ignore drive-combo callbacks while it is set,
        /// so combo events raised during an open cannot overwrite the selected item's date, size or
        /// info panel.
        /// </summary>
        public bool IsOpenBackupThread { get; set; }
        #endregion

        #region Constructor
        public UserControlBackupSelection()
        {
            InitializeComponent();

            // Bindings inside the list box resolve against this control, which is how the item
            // source reaches the public BackupInfoList collection rather than a separate view
            // model.
            listBoxExpanders.DataContext = this;

            // Must follow InitializeComponent, because LoadToolTips assigns tooltips to the named
            // browse buttons that only exist once the XAML has been loaded.
            LoadToolTips();
        }
        #endregion

        #region Delegates Declaration
        /// <summary>
        /// Raised with true and a progress text before a backup is opened or files are created, and
        /// with false and an empty text once the open ends; isCreateFile is true only on the
        /// file-creation path of the Open button.
        /// </summary>
        public delegate void DisableMainWindowDelegate(bool isShow, string desc, bool isCreateFile);
        public delegate void LoadExplorerTreeDelegate();
        /// <summary>
        /// The handler receives the drive letter chosen in the combo and the backup's file path; a
        /// false result makes the Open button show the invalid-backup-location message instead of
        /// disabling the window.
        /// </summary>
        public delegate bool CreateFilesFromDriveBackuDelegate(string driveLabel, string nbiPath);
        public delegate void ClearExplorerTreeDelegate();
        /// <summary>
        /// Raised from UpdateViewInformation with the shown item's IsFileBackup flag, but only
        /// outside the partition-image restore wizard.
        /// </summary>
        public delegate void IsSelectedFileBackupDelegate(bool IsFileBackup);
        /// <summary>
        /// Raised with true after the online restore task has been created or updated and just
        /// before it is run.
        /// </summary>
        public delegate void SetOnlineSyncProcessDelegate(bool IsRunning);
        /// <summary>
        /// Delegate type of the public updateSearchBackupList field, invoked after a browsed backup
        /// has been appended to the list.
        /// </summary>
        public delegate void UpdateSearchBackupList();

        private delegate void PreOpenBackupDelegate();
        private delegate void PostOpenBackupDelegate(NBEngineLib.NB_ERROR_CODE eResult);

        /// <summary>
        /// Same argument shape as the drive combo's callbacks handled by LoadLocalBackup and
        /// LoadIncrementalBackup: the entry picked in the combo plus its date, size, target label
        /// and accessibility label.
        /// </summary>
        public delegate void LoadLocalBackupDelegate(
            BackupInfo backupInfo,
            DateTime backupDate,
            long backupSize,
            string backupTarget,
            string backupAccessible
            );

        public delegate void LoadIncrementalBackupDelegate(
            BackupInfo backupInfo,
            DateTime backupDate,
            long backupSize,
            string backupTarget,
            string backupAccessible
            );
        #endregion

        #region Events
        public event DisableMainWindowDelegate DisableMainWindow;
        public event LoadExplorerTreeDelegate LoadExplorerTree;
        public event CreateFilesFromDriveBackuDelegate CreateFilesFromDriveBackup;
        public event ClearExplorerTreeDelegate ClearExplorerTree;
        public event IsSelectedFileBackupDelegate IsFileBackupSelection;
        public event SetOnlineSyncProcessDelegate SetOnlineSyncProcess;
        #endregion

        #region Members

        /// <summary>
        /// Null until Load or the WizardHost setter assigns it. Most methods dereference it without
        /// a check, so Load has to run before any button or list event reaches them; only the
        /// expander handlers test it for null.
        /// </summary>
        private TalriZa.Wizard.IWizardHost wizardHost = null;

        private TalriZa.Common.WindowWait waitWindow = null;

        /// <summary>
        /// Item source of listBoxExpanders. Several helpers index this collection with
        /// listBoxExpanders.SelectedIndex, so they rely on the list box showing exactly these items
        /// in this order.
        /// </summary>
        private ObservableCollection<BackupInfo> backupInfoList = new ObservableCollection<BackupInfo>();

        /// <summary>
        /// Self backups found while loading the partition-image wizard. Only the first is added to
        /// the visible list; the whole list is handed to that item's drive combo so the user can
        /// pick among them.
        /// </summary>
        private List<BackupInfo> localBackupInfoList = new List<BackupInfo>();

        /// <summary>
        /// Keyed by an incremental's parent GUID, holding the first incremental seen for that
        /// parent. Load uses the keys to find full backups that have a chain, and LoadBackupInfo
        /// checks them for file backups.
        /// </summary>
        private Dictionary<string, BackupInfo> incrementalBackupInfoHash = new Dictionary<string, BackupInfo>();

        /// <summary>
        /// Every incremental backup from the history list, with each full backup that has a chain
        /// inserted at the front during the merge. It feeds the drive combos and lets both browse
        /// buttons map a chosen incremental file back to its full backup.
        /// </summary>
        private List<BackupInfo> incrementalBackupInfoList = new List<BackupInfo>();

        private object wizardTempObject = null;

        /// <summary>
        /// Every password box that raised Loaded is kept here so ClearPasswordBox can blank them
        /// all at once when a different backup is expanded.
        /// </summary>
        private List<PasswordBox> passwordBoxList = new List<PasswordBox>();

        /// <summary>
        /// Handed to each drive combo wrapped in the combo's own DiskSelectionDelegate type,
        /// because the two delegate types differ even with the same signature.
        /// </summary>
        private TalriZa.Backup.PageVerifyBackup.DiskSelectionDelegate diskSelection;

        /// <summary>
        /// Invoked by AddBrowsedBackupItem after a browsed backup has been added, so another view
        /// listing backups can refresh.
        /// </summary>
        public UpdateSearchBackupList updateSearchBackupList = null;

        /// <summary>
        /// Backs RestoreType; the dependency property system stores the value, and a control that
        /// never sets it reads "FileRestore".
        /// </summary>
        public static readonly DependencyProperty RestoreTypeProperty = DependencyProperty.Register("RestoreType",
            typeof(string), typeof(UserControlBackupSelection), new UIPropertyMetadata("FileRestore"));

        /// <summary>
        /// Set by the Open button for incremental items. UpdateViewInformation loads the explorer
        /// tree straight away once when the backup needs no password, then clears the flag so later
        /// expansions take the password path.
        /// </summary>
        private bool showFileExplore = false;

        /// <summary>
        /// Set just before a browsed file is opened and read by PostOpenBackup: when true the
        /// opened backup is appended as a new item, otherwise the selected item is refreshed. A
        /// failed open resets it.
        /// </summary>
        private bool isBackupBrowsed = false;

        /// <summary>
        /// Lets listBoxExpanders_LayoutUpdated assign accessibility names in one pass only, on the
        /// first layout that has both items and list data.
        /// </summary>
        private bool isLoaded = true;

        #endregion

        #region Public Properties

        /// <summary>
        /// Write-only; Load assigns it as well, so callers that go through Load need not set it
        /// first.
        /// </summary>
        public TalriZa.Wizard.IWizardHost WizardHost
        {
            set
            {
                wizardHost = value;
            }
        }

        /// <summary>
        /// Returns the live collection bound to the list box, so adding or removing items from
        /// outside changes the list on screen and shifts the indices the selection helpers use.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BackupInfo> BackupInfoList
        {
            get
            {
                return backupInfoList;
            }
        }

        /// <summary>
        /// The live list of self backups; entries added by callers also reach the drive combo the
        /// next time it is filled.
        /// </summary>
        public List<BackupInfo> LocalBackupInfoList
        {
            get
            {
                return localBackupInfoList;
            }
        }

        /// <summary>
        /// The live incremental list, including full backups moved here by the merge step in Load.
        /// </summary>
        public List<BackupInfo> IncrementalBackupInfoList
        {
            get
            {
                return incrementalBackupInfoList;
            }
        }

        /// <summary>
        /// Stored only; it takes effect when LoadBackupInfo or the drive combo's Loaded handler
        /// wraps it for a combo.
        /// </summary>
        public TalriZa.Backup.PageVerifyBackup.DiskSelectionDelegate DiskSelection
        {
            set
            {
                diskSelection = value;
            }
        }

        public string RestoreType
        {
            get
            {
                return (string)GetValue(RestoreTypeProperty);
            }
            set
            {
                SetValue(RestoreTypeProperty, value);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the selected item directly, so it expects a selection. For a protected backup the
        /// typed password is written into the job data, which changes the engine's current
        /// password, and the engine's validity flag decides the result; unprotected backups return
        /// true without touching job data.
        /// </summary>
        public bool ValidateData()
        {
            // Verify password of selected backup item
            if ((listBoxExpanders.SelectedItem as BackupInfo).IsPasswordVisible)
            {
                string backupPassword = (listBoxExpanders.SelectedItem as BackupInfo).BackupPassword;

                // Set backup password 
                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PASSWORD,
                    backupPassword);

                // Check if password is valid
                bool bIsPaswordCorrect = (bool)wizardHost.Data.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_ISPASSWORDVALID);

                if (!bIsPaswordCorrect)
                {
                    string title = App.AppTitle;
                    string message = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_PASSWORD_NOTCOMPATIBLE);

                    if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(message))
                    {
                        TalriZa.Common.CustomMessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles the Open button of an expanded item. Incremental and local items expand the
        /// entry picked in their drive combo instead; other items check the typed password. A drive
        /// image in the partition-image wizard then goes through license checks, drive selection
        /// and file creation, while everything else loads or clears the explorer tree.
        /// </summary>
        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Get Backup Path on which clicked
                string backupPath = (listBoxExpanders.SelectedItem as BackupInfo).ActiveFilePath;
                bool isFileBackup = (listBoxExpanders.SelectedItem as BackupInfo).IsFileBackup;
                bool passwordVisibility = (listBoxExpanders.SelectedItem as BackupInfo).IsPasswordVisible;
                bool isIncrementalBackup = (listBoxExpanders.SelectedItem as BackupInfo).IsIncrementalBackup;

                if (isIncrementalBackup)
                {
                    // ExpandListItem reaches UpdateViewInformation, which reads this flag to load
                    // the explorer tree immediately for a chain entry without a password.
                    showFileExplore = true;

                    // Expand the backup selected in the drive combo
                    BackupInfo biInfo = (listBoxExpanders.SelectedItem as BackupInfo).DrivesComboBox.GetSelectedBackupInfo();
                    if (biInfo != null)
                    {
                        ExpandListItem(biInfo, null);
                    }
                    return;
                }

                bool isLocalBackup = (listBoxExpanders.SelectedItem as BackupInfo).IsLocalBackup;
                if (isLocalBackup)
                {
                    // Expand the backup selected in the drive combo
                    BackupInfo biInfo = (listBoxExpanders.SelectedItem as BackupInfo).DrivesComboBox.GetSelectedBackupInfo();
                    if (biInfo != null)
                    {
                        ExpandListItem(biInfo, null);
                    }
                    return;
                }

                // Unprotected backups count as having a valid password, so only items showing a
                // password box can fail this check.
                bool bIsPwdValid = true;
                if (passwordVisibility)
                {
                    bIsPwdValid = false;
                    // Verify password of selected backup item
                    string backupPassword = (listBoxExpanders.SelectedItem as BackupInfo).BackupPassword;

                    // Set backup password 
                    wizardHost.Data.SetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PASSWORD,
                        backupPassword);

                    // Check if password is valid
                    bool bIsPaswordCorrect = (bool)wizardHost.Data.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_ISPASSWORDVALID);

                    // If all password are correct
                    if (bIsPaswordCorrect)
                    {
                        bIsPwdValid = true;
                    }
                }

                // Create temporary nbi file[nbi-paths of disks source, current backup/incremental backup], and start extraction
                if ((!isFileBackup) && (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                    && (bIsPwdValid != false))
                {
                    var engine = App.NBEngine;
                    // verify license
                    if (!engine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSING_ENABLE_OPTION_IMAGE_FILE_RESTORE, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FUT_DEMO))
                    {
                        return;
                    }
                    if (engine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSING_ENABLE_OPTION_IMAGE_FILE_RESTORE, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FUT_ENABLED))
                    {
                        return;
                    }

                    // Get Drive List of current selected backup Item from DriveComboBox
                    TalriZa.Common.UserControlRestoreDriveCombo backupDriveCombo = (listBoxExpanders.SelectedItem as BackupInfo).DrivesComboBox;
                    // Drive list of the backup currently open in job data; with none the method
                    // returns without a message.
                    NBEngineLib.INBCollection backupDriveListRef = wizardHost.Data.GetCollection(
                        NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_DRIVE_SELECTION) as NBEngineLib.INBCollection;

                    if ((backupDriveListRef == null) || (backupDriveListRef.GetCount() <= 0) || backupDriveCombo == null)
                    {
                        return;
                    }

                    // Get Compatible drive letter form the drive comobox
                    bool isDriveSelection = backupDriveCombo.IsDriveListLoaded();
                    string appTitle = App.AppTitle;
                    string message = "";
                    string compatibleDriveLetter = "";
                    bool isValidDriveLetter = true;
                    if (isDriveSelection)
                    {
                        string selectedDriveLetter = backupDriveCombo.GetSelectedDrive();
                        if (string.IsNullOrEmpty(selectedDriveLetter))
                        {
                            message = TalriZa.Common.UtilityFunctions.LoadString("IDS_DRIVE_SOURCE_SELECT_DRIVE_MSG");
                            isValidDriveLetter = false;
                        }
                        else
                        {
                            compatibleDriveLetter = selectedDriveLetter;
                        }
                    }
                    else
                    {
                        message = TalriZa.Common.UtilityFunctions.LoadString("IDS_DRIVE_SOURCE_NO_BACKUP_SELECTED");
                        isValidDriveLetter = false;
                    }

                    if (!isValidDriveLetter)
                    {
                        if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                        {
                            TalriZa.Common.CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }

                    // Create File
                    if (isValidDriveLetter && CreateFilesFromDriveBackup != null && !string.IsNullOrEmpty(compatibleDriveLetter) && !string.IsNullOrEmpty(backupPath))
                    {
                        // Delete temp nbi file
                        string fileTempPath = wizardHost.Preferences.GetProperty(
                            NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCESPROPTYPE_TEMPLOCALPATH) as string;
                        // Temporary job file in the engine's temp folder. Any copy left from an
                        // earlier run is deleted before the handler is asked to create files.
                        fileTempPath = Path.Combine(fileTempPath, "CreateBackupFiles.nji");

                        if (File.Exists(fileTempPath))
                        {
                            File.Delete(fileTempPath);
                        }

                        // Get associated drive item
                        NBEngineLib.INBCollection selectedDrivelist = null;
                        // Narrows the full drive list to the drives picked in the combo; that
                        // subset becomes the extract-disk queue the file creation works from. Both
                        // COM collections are released only when the subset is not empty.
                        Object objtemp = backupDriveCombo.GetSelectedDriveItems(backupDriveListRef);
                        selectedDrivelist = objtemp as NBEngineLib.INBCollection;

                        if (selectedDrivelist != null && selectedDrivelist.GetCount() > 0)
                        {
                            wizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_EXTRACT_DISK_QUEUE, selectedDrivelist);

                            // Release COM object
                            TalriZa.Common.UtilityFunctions.DisposeCOMObject(selectedDrivelist);
                            TalriZa.Common.UtilityFunctions.DisposeCOMObject(backupDriveListRef);
                            selectedDrivelist = null;
                            backupDriveListRef = null;
                        }
                        // The method returns after either outcome, so the password message further
                        // down is never reached from this branch.
                        if (CreateFilesFromDriveBackup(compatibleDriveLetter, backupPath))
                        {
                            if (DisableMainWindow != null)
                            {
                                string desc = TalriZa.Common.UtilityFunctions.LoadString("IDS_CREATE_FILE_PROCESS");
                                DisableMainWindow(true, desc, true);
                            }
                        }
                        else
                        {
                            message = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_INVALID_BACKUP_FILE_LOCATION_EX_STRING);
                            if (!string.IsNullOrEmpty(appTitle) && !string.IsNullOrEmpty(message))
                            {
                                TalriZa.Common.CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    // A missing path or a rejected password clears the tree instead of loading it,
                    // and the password message below then tells the user which case it was.
                    if (bIsPwdValid && LoadExplorerTree != null && !string.IsNullOrEmpty(backupPath))
                    {
                        LoadExplorerTree();
                    }
                    // Password or file path are incorrect
                    else
                    {
                        // Update Backup information Page
                        if (ClearExplorerTree != null)
                        {
                            ClearExplorerTree();
                        }
                    }
                }

                if (!bIsPwdValid)
                {
                    string title = App.AppTitle;
                    string message = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_PASSWORD_NOTCOMPATIBLE);

                    if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(message))
                    {
                        TalriZa.Common.CustomMessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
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
        /// Gate before leaving the page. In order it checks that an item is selected, that the
        /// typed password of a protected backup is accepted, and, for non-file backups, that the
        /// drive combo has a drive picked; each failure shows a message and returns false.
        /// </summary>
        public bool VerifyDriveSelection()
        {
            string appTitle = App.AppTitle;
            string message = "";
            if (!IsBackupSelected())
            {
                message = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_RESTOREWIZARD_SELECT_IMAGE);
                if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                {
                    TalriZa.Common.CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                return false;
            }

            //  Verify file backup incremental list
            bool bIsFileBackup = (listBoxExpanders.SelectedItem as BackupInfo).IsFileBackup;

            bool isBackupSelected = true;

            //  verify selected incremental backup password, if any
            if (IsBackupPassword())
            {
                //  Set current selected icremental backup password
                string backupPassword = GetSelectedBackupPassword();

                //  Verify the current seleted incremental backup password 
                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PASSWORD,
                    backupPassword);

                bool bIsPasswordCorrect = (bool)wizardHost.Data.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_ISPASSWORDVALID);

                if (!bIsPasswordCorrect)
                {
                    message = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_PASSWORD_NOTCOMPATIBLE);
                    if (!string.IsNullOrEmpty(appTitle) || !string.IsNullOrEmpty(message))
                    {
                        TalriZa.Common.CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return false;
                }
            }

            if (!bIsFileBackup)
            {
                //  Get User Control DrivesCombobox fromselected Backupinfo
                TalriZa.Common.UserControlRestoreDriveCombo drivesComboBox = (listBoxExpanders.SelectedItem as BackupInfo).DrivesComboBox;

                if (drivesComboBox == null)
                {
                    return false;
                }

                //  verify for  a valid drive is selected from backup image content
                bool isDriveSelection = drivesComboBox.IsDriveListLoaded();

                string appTitle2 = App.AppTitle;
                string message2 = "";
                message2 = TalriZa.Common.UtilityFunctions.LoadString("IDS_VERIFY_NOT_VALID_DRIVE");

                //  check drive list is valid
                if (isDriveSelection)
                {
                    string selectedDriveLetter = drivesComboBox.GetSelectedDrive();
                    if (string.IsNullOrEmpty(selectedDriveLetter))
                    {
                        isBackupSelected = false;
                    }
                }
                else
                {
                    isBackupSelected = false;
                }

                if (!isBackupSelected)
                {
                    if (!string.IsNullOrEmpty(appTitle2) || !string.IsNullOrEmpty(message2))
                    {
                        TalriZa.Common.CustomMessageBox.Show(message2, appTitle2, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return isBackupSelected;
                    }
                }
            }

            return isBackupSelected;
        }

        /// <summary>
        /// Empty when the selected item has no drive combo attached; the combo attaches only when
        /// its Loaded event has run for the selected item.
        /// </summary>
        public string GetSelectedDriveLetter()
        {
            string driveLetter = string.Empty;

            TalriZa.Common.UserControlRestoreDriveCombo drivesComboBox = (listBoxExpanders.SelectedItem as BackupInfo).DrivesComboBox;

            if (drivesComboBox == null)
            {
                return driveLetter;
            }

            driveLetter = drivesComboBox.GetSelectedDriveLetter();

            return driveLetter;
        }

        /// <summary>
        /// Returns null when the selected item has no file path, the open backup has no drives, the
        /// item has no combo, or nothing is picked in it. The returned collection is not released
        /// here, so the caller is left to release it.
        /// </summary>
        public NBEngineLib.INBCollection GetSelectedDriveList()
        {
            // Get Backup Path on which clicked
            string backupPath = (listBoxExpanders.SelectedItem as BackupInfo).ActiveFilePath;
            if (!string.IsNullOrEmpty(backupPath))
            {
                // Get Drive List of current selected backup Item from DriveComboBox
                NBEngineLib.INBCollection backupDriveListRef = wizardHost.Data.GetCollection(
                    NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_DRIVE_SELECTION) as NBEngineLib.INBCollection;
                if ((backupDriveListRef == null) || (backupDriveListRef.GetCount() <= 0))
                {
                    return null;
                }

                TalriZa.Common.UserControlRestoreDriveCombo backupDriveCombo = (listBoxExpanders.SelectedItem as BackupInfo).DrivesComboBox;
                if (backupDriveCombo != null)
                {
                    // The full drive list is released right after filtering; the subset returned
                    // below is a separate collection.
                    NBEngineLib.INBCollection selectedDrivelist = backupDriveCombo.GetSelectedDriveItems(backupDriveListRef);
                    TalriZa.Common.UtilityFunctions.DisposeCOMObject(backupDriveListRef);
                    backupDriveListRef = null;

                    if ((selectedDrivelist != null) && (selectedDrivelist.GetCount() > 0))
                    {
                        return selectedDrivelist;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies one history or job-data record into a BackupInfo and works out which panels and
        /// buttons it shows. It returns false only for null arguments; a record with no file path
        /// that is not online leaves the item untouched, and an exception midway keeps the fields
        /// already set, yet both still return true.
        /// </summary>
        private bool FillBackupInfo(ref NBEngineLib.IJobData jobData, ref BackupInfo backupInfo)
        {
            if (jobData == null || backupInfo == null)
            {
                return false;
            }
            try
            {
                string backupName = (string)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_LABEL);
                NBEngineLib.NBBackupType nBackupType = (NBEngineLib.NBBackupType)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_BACKUP_TYPE);
                DateTime backupDate = (DateTime)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_STARTTIME);
                string activeFilePath = (string)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_OPENFILE);
                NBEngineLib.Medium_Type nSourceMediumType = (NBEngineLib.Medium_Type)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SOURCEMEDIUMTYPE);

                //  Check if its an online backup
                bool bIsOnlineBackup = (nSourceMediumType == NBEngineLib.Medium_Type.NBMEDIUM_ONLINE_STORAGE);
                // Self backups become local items and incremental backups chain items; Load uses
                // the same backup type to pick which list each item joins.
                bool bIsLocalBackup = nBackupType == NBEngineLib.NBBackupType.NBBACKUP_TYPE_SELF_BACKUP;
                bool bIsIncrementalBackup = nBackupType == NBEngineLib.NBBackupType.NBBACKUP_TYPE_INCREMENTAL;
                string backupGUID = (string)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_GUID);
                //  Verify if has a password
                bool isPasswordValid = (bool)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_ISPASSWORDNEEDED);
                long backupSize = (long)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PRODUCTS_SIZE);

                //update for super incremental backup
                bool isSuperIncrementalBackup = (bool)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_IS_SUPERINCREMENTAL);
                // For super incremental drive backups the reported size is replaced by the sum
                // over selected drives, skipping negative sizes. For example, selected drives of
                // 100 and -1 bytes plus an unselected 50-byte drive give 100.
                if (isSuperIncrementalBackup)
                {
                    if (nBackupType == NBEngineLib.NBBackupType.NBBACKUP_TYPE_DRIVE)
                    {
                        NBEngineLib.INBCollection dgColl = jobData.GetCollection(
                            NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_DRIVE_SELECTION) as NBEngineLib.INBCollection;
                        if (dgColl != null)
                        {
                            backupSize = 0;
                            for (ulong i = 0; i < dgColl.GetCount(); i++)
                            {
                                NBEngineLib.DriveBackupItem dgDrv = dgColl.At(i) as NBEngineLib.DriveBackupItem;
                                if (dgDrv != null)
                                {
                                    bool bSelect = (bool)dgDrv.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEMPROPTYPE_SELECTED);
                                    if (bSelect)
                                    {
                                        long val = (long)dgDrv.GetProperty(NBEngineLib.NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEMPROPTYPE_PRODUCTS_SIZE);
                                        if (val >= 0)
                                        {
                                            backupSize += val;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //  Password hint
                string passwordHint = (string)jobData.GetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PASSWORDHINT);
                // Nothing is copied for a record without a file path unless it lives on online
                // storage, which is located through the online service rather than a file.
                if (!string.IsNullOrEmpty(activeFilePath) || (nSourceMediumType == NBEngineLib.Medium_Type.NBMEDIUM_ONLINE_STORAGE)) 
                {
                    // Drive backups and online backups count as image-style items; every other
                    // backup type with a path is treated as a file backup.
                    if (nBackupType == NBEngineLib.NBBackupType.NBBACKUP_TYPE_DRIVE || nSourceMediumType == NBEngineLib.Medium_Type.NBMEDIUM_ONLINE_STORAGE)
                    {
                        backupInfo.IsFileBackup = false;
                    }
                    else
                    {
                        backupInfo.IsFileBackup = true;
                    }

                    backupInfo.IsLocalBackup = bIsLocalBackup;
                    backupInfo.IsIncrementalBackup = bIsIncrementalBackup;
                    backupInfo.BackupName = backupName;
                    backupInfo.BackupDate = backupDate;
                    backupInfo.ActiveFilePath = activeFilePath;

                    //  Online Backup Visibility
                    backupInfo.IsOnlineBackupVisible = bIsOnlineBackup ? Visibility.Visible : Visibility.Collapsed;
                    backupInfo.IsLocalBackupVisible = !bIsOnlineBackup ? Visibility.Visible : Visibility.Collapsed;
                    // Provisional only; the combined rule below overwrites this visibility for
                    // every record that reaches it.
                    backupInfo.IsDriveComboBoxVisible = !bIsOnlineBackup ? Visibility.Visible : Visibility.Collapsed;
                    //  Verify Backup Password
                    backupInfo.IsPasswordVisible = isPasswordValid;
                    //  Verify Backup Size
                    backupInfo.BackupSize = backupSize;

                    backupInfo.PasswordHint = !string.IsNullOrEmpty(passwordHint) ? passwordHint : "";

                    backupInfo.BackupGUID = backupGUID;
                    // Only incrementals carry a parent GUID, which Load uses as the key that links
                    // a chain to its full backup; all others get an empty string.
                    if (bIsIncrementalBackup)
                    {
                        backupInfo.BackupParentGUID = (string)jobData.GetProperty(
                           NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PREVIOUS_BACKUP);
                    }
                    else
                    {
                        backupInfo.BackupParentGUID = string.Empty;
                    }

                    switch (nSourceMediumType)
                    {
                        case NBEngineLib.Medium_Type.NBMEDIUM_HARDDISK:
                            backupInfo.TargetLocation = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_TARGET_LOCATION_HARD_DRIVE);
                            break;

                        case NBEngineLib.Medium_Type.NBMEDIUM_CD:
                            backupInfo.TargetLocation = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_TARGET_LOCATION_CD_DVD);
                            break;

                        case NBEngineLib.Medium_Type.NBMEDIUM_FTP:
                            backupInfo.TargetLocation = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_LOCATION_FTPSITE);
                            NBEngineLib.INBProfile nbFtpSrcprofile = null;
                            // The FTP profile is kept on the item so LoadSelectedBackupData can
                            // point the job data at the same server before reopening the file.
                            nbFtpSrcprofile = jobData.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_FTP) as NBEngineLib.INBProfile;
                            backupInfo.NBFtpSourceProfile = nbFtpSrcprofile;
                            break;

                        case NBEngineLib.Medium_Type.NBMEDIUM_ONLINE_STORAGE:
                            backupInfo.TargetLocation = TalriZa.Common.UtilityFunctions.LoadString("IDS_ONLINE_STORAGE");

                            // When the online query succeeds, the subscription code, stored
                            // password and latest backup time replace what the job data held, so
                            // the date shown is that of the newest online backup.
                            bool bIsSuccess = wizardHost.OnlineService.ExecuteQuery(
                                NBEngineLib.NB_ONLINE_QUERY_TYPE.NB_ONLINEQUERYTYPE_GET_ONLINE_INFO);
                            if (bIsSuccess)
                            {
                                backupInfo.SubscriptionID = (string)wizardHost.OnlineService.GetProperty(
                                    NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINESERVICEPROPTYPE_SUBSCRIPTION_CODE);
                                backupInfo.OnlinePassword = (string)wizardHost.OnlineService.GetProperty(
                                    NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINESERVICEPROPTYPE_PASSWORD);
                                backupInfo.BackupDate = (DateTime)wizardHost.OnlineService.GetProperty(
                                    NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINESERVICEPROPTYPE_LATESTBACKUPTIME);
                            }                        
                            break;

                        default:
                            break;
                    }
                    // Because && binds before ||, the combo shows for drive images in the
                    // partition-image or remote-setup wizard that are not online, for self backups
                    // in the partition-image wizard, and for any incremental backup.
                    if ((!backupInfo.IsFileBackup && ((wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION
                        || wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_REMOTE_SETUP)
                        && nSourceMediumType != NBEngineLib.Medium_Type.NBMEDIUM_ONLINE_STORAGE))
                        || (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION
                        && bIsLocalBackup != false
                        || backupInfo.IsIncrementalBackup))
                    {
                        backupInfo.IsDriveComboBoxVisible = Visibility.Visible;
                    }
                    else
                    {
                        backupInfo.IsDriveComboBoxVisible = Visibility.Collapsed;
                    }

                    // The Open button shows for image items with a visible combo, local items or
                    // protected items, but never for online backups or in the remote-setup wizard.
                    if ((((!backupInfo.IsFileBackup) && (backupInfo.IsDriveComboBoxVisible == Visibility.Visible))
                        || (backupInfo.IsLocalBackup)
                        || backupInfo.IsPasswordVisible)
                        && (nSourceMediumType != NBEngineLib.Medium_Type.NBMEDIUM_ONLINE_STORAGE) && (wizardHost.WizardType != NBEngineLib.WizardType.WIZARD_REMOTE_SETUP))
                    {
                        backupInfo.IsOpenButtonVisible = Visibility.Visible;
                    }
                    else
                    {
                        backupInfo.IsOpenButtonVisible = Visibility.Collapsed;
                    }

                    string strNo = TalriZa.Common.UtilityFunctions.LoadString("IDS_NO");
                    string strYes = TalriZa.Common.UtilityFunctions.LoadString("IDS_YES");
                    bool isPartOfSplitted = (bool)jobData.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_IS_PARTOFSPLITTED);
                    // Stored as the localized Yes or No text, not a bool, because the info panel
                    // shows it as is.
                    backupInfo.IsBackupSplitted = (isPartOfSplitted) ? strYes : strNo;

                    //  Verfiy if backup is accessible
                    bool isBackupAccessible = (bool)jobData.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_ISACCESSIBLE);
                    // FindResource throws when a key is missing; the catch below then ends the
                    // fill with the earlier fields already set.
                    backupInfo.IsBackupAccessible = isBackupAccessible ?
                        (string)this.FindResource("IDS_FILE_SOURCE_ACCESS") :
                        (string)this.FindResource("IDS_FILE_SOURCE_NOTACCESS");

                    // Get BackupTarget path
                    NBEngineLib.INBCollection backupTargetPaths = jobData.GetCollection(
                        NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_TARGETPATHS) as NBEngineLib.INBCollection;
                    if (backupTargetPaths != null)
                    {
                        if (backupTargetPaths.GetCount() > 0)
                        {
                            // Only the first target path is kept; CheckExternalDeviceIsAvailabel
                            // rebuilds the expected backup location from it.
                            string path = backupTargetPaths.At(0) as string;
                            if (!string.IsNullOrEmpty(path))
                            {
                                backupInfo.RestoreTargetPath = path;
                            }
                        }
                        TalriZa.Common.UtilityFunctions.DisposeCOMObject(backupTargetPaths);
                        backupTargetPaths = null;
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the page for a wizard host: sets the browse buttons, opens a backup file passed
        /// in if it loads, and otherwise reads the first history page into the main, local and
        /// incremental lists before folding chains. The FTP browse button is enabled last,
        /// depending on whether FTP profiles exist.
        /// </summary>
        public void Load(TalriZa.Wizard.IWizardHost pageWizardHost, string backupFile)
        {
            // Set accessibility name of browse button
            string description = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_ACCESIBILITY_RESTORESOURCE_USERCONTROL_BROWSEBUTTON);
            // The accessibility name is two resource strings joined without a separator.
            description += App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_ACCESIBILITY_SECTION_BUTTON);
            if (!string.IsNullOrEmpty(description))
            {
                AutomationProperties.SetName(buttonBrowseBackups, description);
            }

            // clear the incremental hash and list
            incrementalBackupInfoHash.Clear();
            incrementalBackupInfoList.Clear();

            buttonBrowseBackups.Focus();

            SelectedBackupGUID = string.Empty;

            // With no host the method stops after the reset, leaving the browse buttons and lists
            // as they were.
            if (pageWizardHost == null)
            {
                return;
            }

            WizardHost = pageWizardHost;

            // the browse buttons are made visible if the job is restore pc/ drive restore/remote restore and are made invisible
            // in case of any other(file restore)
            if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_PCTRANSFER
                || wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION
                || wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_REMOTE_SETUP)
            {
                buttonBrowseBackups.Visibility = Visibility.Visible;
                buttonBrowseFTPBackups.Visibility = Visibility.Visible;
            }
            else
            {
                buttonBrowseBackups.Visibility = Visibility.Collapsed;
                buttonBrowseFTPBackups.Visibility = Visibility.Collapsed;
            }

            // if a backupfile is passed as argument, then it will be loaded
            if (!string.IsNullOrEmpty(backupFile) && LoadBackupFileData(backupFile, null, null))
            {
                return;
            }

            // history list is initialized with appropriate values depending on the restore type and is  used to get the
            // backup file names.
            NBEngineLib.IHistoryList historyList = null;
            try
            {
                historyList = new NBEngineLib.HistoryListClass();
                // The history source depends on the wizard. In the partition-image wizard, when
                // demo use of image file restore is allowed but full use is not, the
                // unprotected-PC flag is OR-ed onto the file-restore flag so both kinds of record
                // are read.
                NBEngineLib.NBHistoryListType eHistoryListType = 0;
                if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_PCTRANSFER)
                {
                    eHistoryListType = NBEngineLib.NBHistoryListType.NBHISTORYLISTTYPE_UNPROTECTEDPC;
                }
                else if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                {
                    eHistoryListType = NBEngineLib.NBHistoryListType.NBHISTORYLISTTYPE_FILERESTORE;

                    // if file restore feature limitation and mycloud limitation exists
                    if (App.NBEngine.IsFeatureAllowed(
                        NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSING_ENABLE_OPTION_IMAGE_FILE_RESTORE,
                        NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FUT_DEMO)
                        && !App.NBEngine.IsFeatureAllowed(
                        NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSING_ENABLE_OPTION_IMAGE_FILE_RESTORE,
                        NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FUT_ENABLED))
                    {
                        eHistoryListType = eHistoryListType | NBEngineLib.NBHistoryListType.NBHISTORYLISTTYPE_UNPROTECTEDPC;
                    }
                }
                else if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_REMOTE_SETUP)
                {
                    eHistoryListType = NBEngineLib.NBHistoryListType.NBHISTORYLISTTYPE_REMOTELOCATIONS;
                }

                historyList.InitSource(eHistoryListType);

                //  Reset selected backup GUID
                wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_GUID, "");

                //Geting proper Backup List
                NBEngineLib.INBCollection jobDataCollection = historyList.GetPage(0) as NBEngineLib.INBCollection;
                if (jobDataCollection == null)
                {
                    historyList.UnInitSource();
                    return;
                }
                for (ulong i = 0; i < jobDataCollection.GetCount(); i++)
                {
                    //  Process single jobdata
                    NBEngineLib.IJobData jobData = jobDataCollection.At(i) as NBEngineLib.IJobData;
                    // In the PC-transfer and remote-setup wizards the record at index 0 is
                    // skipped; in every other wizard all records are processed.
                    if (i != 0 || (wizardHost.WizardType != NBEngineLib.WizardType.WIZARD_PCTRANSFER
                        && wizardHost.WizardType != NBEngineLib.WizardType.WIZARD_REMOTE_SETUP))
                    {
                        BackupInfo backup = new BackupInfo();
                        NBEngineLib.NBBackupType bckType = (NBEngineLib.NBBackupType)jobData.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_BACKUP_TYPE);

                        if (FillBackupInfo(ref jobData, ref backup))
                        {
                            // backup list is populated based on the restore type
                            if (bckType == NBEngineLib.NBBackupType.NBBACKUP_TYPE_INCREMENTAL)
                            {
                                if (!incrementalBackupInfoHash.ContainsKey(backup.BackupParentGUID))
                                {
                                    incrementalBackupInfoHash.Add(backup.BackupParentGUID, backup);
                                }
                                incrementalBackupInfoList.Add(backup);
                            }
                            else if (bckType != NBEngineLib.NBBackupType.NBBACKUP_TYPE_SELF_BACKUP
                                || wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_REMOTE_SETUP)
                            {
                                BackupInfoList.Add(backup);
                            }
                            else if (bckType == NBEngineLib.NBBackupType.NBBACKUP_TYPE_SELF_BACKUP
                                && wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                            {
                                LocalBackupInfoList.Add(backup);
                            }
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(jobData);
                    }
                }

                // Release COM object
                System.Runtime.InteropServices.Marshal.ReleaseComObject(jobDataCollection);

                // merging incremental and its corresponding full backup
                if (incrementalBackupInfoHash.Count > 0)
                {
                    // Each pass finds the first full backup that is a chain parent and whose
                    // parent GUID differs from its own. It moves the original to the front of the
                    // incremental list and appends a copy whose parent is its own GUID. The break
                    // is needed because the collection changed during foreach, and the copy no
                    // longer matches. Example: full F with incrementals I1 and I2 ends as
                    // incremental list [F, I1, I2] and a visible copy of F.
                    while (true)
                    {
                        bool bMerged = false;
                        foreach (BackupInfo full in BackupInfoList)
                        {
                            if (incrementalBackupInfoHash.ContainsKey(full.BackupGUID) && full.BackupParentGUID != full.BackupGUID)
                            {
                                full.IsIncrementalBackup = true;
                                full.IsOpenButtonVisible = Visibility.Visible;
                                incrementalBackupInfoList.Insert(0, full);
                                BackupInfoList.Remove(full);

                                BackupInfo newFull = new BackupInfo();
                                newFull.Assign(full);
                                // The copy shows the combo so the user can choose F, I1 or I2 from
                                // it, and its parent GUID equal to its own GUID is what later
                                // combo loading passes as the chain key.
                                newFull.IsDriveComboBoxVisible = Visibility.Visible;
                                newFull.BackupParentGUID = newFull.BackupGUID;
                                newFull.IsIncrementalBackup = true;
                                BackupInfoList.Add(newFull);
                                bMerged = true;
                                break;
                            }
                        }

                        if (!bMerged)
                        {
                            break;
                        }
                    }
                }

                //  Add Local backup for restore drive
                if (LocalBackupInfoList != null)
                {
                    if (LocalBackupInfoList.Count > 0)
                    {
                        if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                        {
                            // Only the first self backup is shown as an item; the others are
                            // reached through its drive combo.
                            BackupInfo backupInfo = LocalBackupInfoList[0];
                            BackupInfoList.Add(backupInfo);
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

            // Set the file path for browse buttons depending on the environment set and enable or disable the
            // buttons depending on the there existing FTP sites or not
            NBEngineLib.NBCollection engineProfileCollection = App.NBPreferences.GetCollection(
                NBEngineLib.NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCESCOLNTYPE_FTP) as NBEngineLib.NBCollection;
            // The FTP browse button is only usable when preferences hold at least one FTP profile;
            // this runs even when history loading failed.
            if ((engineProfileCollection != null) && engineProfileCollection.GetCount() > 0)
            {
                EnableBrowseButtons(true);
            }
            else
            {
                EnableBrowseButtons(false);
            }

            // Release COM Objects
            if (engineProfileCollection != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(engineProfileCollection);
            }
            if (historyList != null)
            {
                // Also reached after an exception in the history code, so the source is released
                // on that path too; the empty-page path above releases it itself before returning.
                historyList.UnInitSource();
            }
        }
        #region New UI Code
        /// <summary>
        /// Only the FTP browse button is toggled; the local browse button keeps the visibility Load
        /// gave it.
        /// </summary>
        public void EnableBrowseButtons(bool isEnabled)
        {
            buttonBrowseFTPBackups.IsEnabled = isEnabled;
        }

        #endregion
        /// <summary>
        /// Selects the expanded item first so the selection helpers see it. Online items clear the
        /// tree, hide the restore source and reset the job GUID. Local items in the partition-image
        /// wizard only fill their combo and the info panel without opening anything. Every other
        /// item fills its chain combo if it has one and is opened through ExpandListItem.
        /// </summary>
        private void expanderBackupInfo_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (wizardHost != null)
                {
                    BackupInfo backupInfo = sender is Expander ?
                        (sender as Expander).DataContext as BackupInfo : null;
                    if (backupInfo != null)
                    {
                        listBoxExpanders.SelectedItem = backupInfo;

                        //  Online backup
                        if (backupInfo.IsOnlineBackupVisible == Visibility.Visible)
                        {
                            if (ClearExplorerTree != null)
                            {
                                ClearExplorerTree();
                            }

                            wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Collapsed;
                            wizardHost.Data.SetProperty(
                                NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_GUID,
                                string.Empty);
                        }
                        else if (backupInfo.IsLocalBackup && wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                        {
                            if (ClearExplorerTree != null)
                            {
                                ClearExplorerTree();
                            }
                            if (backupInfo.DrivesComboBox != null)
                            {
                                if (LocalBackupInfoList != null && LocalBackupInfoList.Count > 0)
                                {
                                    if (backupInfo.DrivesComboBox.LoadLocalBackup == null)
                                    {
                                        // The callback is attached once per combo; later
                                        // expansions reuse it and only reload the list.
                                        backupInfo.DrivesComboBox.LoadLocalBackup = new Common.UserControlRestoreDriveCombo.LoadLocalBackupDelegate(LoadLocalBackup);
                                    }
                                    backupInfo.DrivesComboBox.LoadLocalBackpList(LocalBackupInfoList);
                                }
                            }
                            wizardHost.UserControlInfoPanel.Info.UpdateBackupInformation(backupInfo);
                        }
                        else
                        {
                            //  Update DriveController for backupInfo of incremental backup
                            if (backupInfo.IsIncrementalBackup)
                            {
                                if (backupInfo.DrivesComboBox != null && incrementalBackupInfoList != null && incrementalBackupInfoList.Count > 0)
                                {
                                    if (backupInfo.DrivesComboBox.LoadIncrementalBackup == null)
                                    {
                                        backupInfo.DrivesComboBox.LoadIncrementalBackup = new Common.UserControlRestoreDriveCombo.LoadIncrementalBackupDelegate(LoadIncrementalBackup);
                                    }
                                    // Passes the item's own GUID; for the merged copy of a full
                                    // backup that equals its parent GUID, which the combo's Loaded
                                    // handler passes instead.
                                    backupInfo.DrivesComboBox.LoadIncrementalOrDifferentBackpList(backupInfo.BackupGUID, incrementalBackupInfoList);
                                }
                            }

                            ExpandListItem(backupInfo, sender);
                            wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Visible;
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
        }

        private void expanderBackupInfo_Collapsed(object sender, RoutedEventArgs e)
        {
            //  Clear the explorer tree
            if (wizardHost != null && ClearExplorerTree != null)
            {
                ClearExplorerTree();
            }
        }

        /// <summary>
        /// When the job data already holds this backup's GUID (compared case-insensitively), the
        /// view is refreshed without reopening the file. Otherwise non-incremental items drop the
        /// password typed earlier, and the file is opened, which reaches PostOpenBackup and
        /// LoadBackupInfo.
        /// </summary>
        private void ExpandListItem(BackupInfo backupInfo, object sender)
        {
            try
            {
                if (backupInfo != null)
                {
                    string currentSelectedBackup = (string)wizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_GUID);
                    if (string.Compare(backupInfo.BackupGUID, currentSelectedBackup, true) == 0)
                    {
                        UpdateViewInformation(backupInfo);
                        return;
                    }
                    if (!backupInfo.IsIncrementalBackup)
                    {
                        backupInfo.BackupPassword = "";
                        ClearPasswordBox();
                    }

                    //  Get BackupPath and open it
                    string activeFilePath = backupInfo.ActiveFilePath;
                    if (!string.IsNullOrEmpty(activeFilePath))
                    {
                        LoadSelectedBackupData(backupInfo);

                        //   update sender
                        wizardTempObject = sender;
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
        /// Opens the backup file into the wizard's job data (its tree too when bReadTree is set)
        /// while the main window is disabled. On success a browsed backup joins the list and the
        /// selected one is shown; on failure the tree is emptied and the caller tells the user.
        /// </summary>
        public NBEngineLib.NB_ERROR_CODE OpenBackup(string activeFilePath, bool bReadTree)
        {
            NBEngineLib.NB_ERROR_CODE eResult = NBEngineLib.NB_ERROR_CODE.EC_FAILED;
            IsOpenBackupThread = true;
            try
            {
                PreOpenBackup();
                // Opens for restore without changing the stored version; the backup tree is read
                // only when requested, which both callers in this class do.
                NBEngineLib.READ_DATA_TYPES eReadType = NBEngineLib.READ_DATA_TYPES.RD_DEFAULT;
                eReadType |= NBEngineLib.READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE;
                eReadType |= NBEngineLib.READ_DATA_TYPES.RD_NOT_CHANGE_VERSION;
                if (bReadTree)
                {
                    eReadType |= NBEngineLib.READ_DATA_TYPES.RD_READ_BACKUP_TREE;
                }
                // Only a COMException is mapped to EC_FAILED below; any other exception leaves
                // this method before PostOpenBackup runs.
                eResult = wizardHost.Data.Load(eReadType, activeFilePath, false, false);
            }
            catch (COMException)
            {
                eResult = NBEngineLib.NB_ERROR_CODE.EC_FAILED;
            }
            finally
            {
                IsOpenBackupThread = false;
            }
            // Runs after the finally block, so IsOpenBackupThread is already false when
            // PostOpenBackup refreshes the drive combos and their callbacks fire.
            PostOpenBackup(eResult);
            return eResult;
        }

        private void PreOpenBackup()
        {
            if (DisableMainWindow != null)
            {
                // The main window is disabled with a loading text for the length of the engine
                // call and re-enabled by PostOpenBackup.
                DisableMainWindow(true, TalriZa.Common.UtilityFunctions.LoadString("IDS_LOADING_BACKUP_INPROGRESS"), false);
            }
        }

        private void PostOpenBackup(NBEngineLib.NB_ERROR_CODE eResult)
        {
            if (DisableMainWindow != null)
            {
                DisableMainWindow(false, string.Empty, false);
            }
            // A failed open only re-enables the window and clears the tree; the caller shows the
            // error message.
            if (eResult != NBEngineLib.NB_ERROR_CODE.EC_SUCCESS)
            {
                if (ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }
                return;
            }
            // A browsed backup is appended as a new item; an opened list item has its info panel
            // and combo refreshed instead.
            if (isBackupBrowsed)
            {
                AddBrowsedBackupItem();
            }
            else
            {
                LoadBackupInfo(listBoxExpanders.SelectedItem as BackupInfo);
            }
        }

        /// <summary>
        /// Prepares job data for reopening a listed item: clears the super incremental restore
        /// flag, sets the FTP profile and medium (or hard disk when there is none), then opens the
        /// file with its tree. A failed open shows the invalid-location message and returns false;
        /// an item without a path returns true without opening anything.
        /// </summary>
        private bool LoadSelectedBackupData(BackupInfo backupInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(backupInfo.ActiveFilePath))
                {
                    wizardHost.Data.SetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_ISSUPERINCREMENTALRESTORE,
                        false);

                    if (backupInfo.NBFtpSourceProfile != null)
                    {
                        wizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_FTP, backupInfo.NBFtpSourceProfile);
                        wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SOURCEMEDIUMTYPE, NBEngineLib.Medium_Type.NBMEDIUM_FTP);
                    }
                    else
                    {
                        wizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_FTP, null);
                        wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SOURCEMEDIUMTYPE, NBEngineLib.Medium_Type.NBMEDIUM_HARDDISK);
                    }
                    NBEngineLib.NB_ERROR_CODE eResult = OpenBackup(backupInfo.ActiveFilePath, true);
                    if (eResult != NBEngineLib.NB_ERROR_CODE.NBCOMERR_SUCCESS)
                    {
                        string title = App.AppTitle;
                        string message = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_INVALID_BACKUP_FILE_LOCATION_EX_STRING);

                        if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(message))
                        {
                            TalriZa.Common.CustomMessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return false;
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
            return true;
        }

        /// <summary>
        /// Refreshes everything shown for an opened item: hooks disk selection into its combo,
        /// updates the info panel and view, records its GUID and fills the combo according to the
        /// backup kind.
        /// </summary>
        private void LoadBackupInfo(BackupInfo backupInfo)
        {
            try
            {
                if (backupInfo != null)
                {
                    if (diskSelection != null && backupInfo.DrivesComboBox != null)
                    {
                        backupInfo.DrivesComboBox.DiskSelection = new Common.UserControlRestoreDriveCombo.DiskSelectionDelegate(diskSelection);
                    }

                    wizardHost.UserControlInfoPanel.Info.UpdateBackupInformation(backupInfo);

                    // In the PC-transfer wizard, drives left in the info panel from a previous
                    // backup are removed once a named backup is shown.
                    if (!string.IsNullOrEmpty(backupInfo.BackupName) && wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_PCTRANSFER
                        && wizardHost.UserControlInfoPanel.Info.Drives.Count > 0)
                    {
                        wizardHost.UserControlInfoPanel.Info.Drives.Clear();
                    }

                    UpdateViewInformation(backupInfo);

                    SelectedBackupGUID = backupInfo.BackupGUID;

                    //  the open backup routines               
                    if (backupInfo.IsFileBackup)
                    {
                        //  Update DriveController for backupInfo of incremental backup
                        if (incrementalBackupInfoHash.ContainsKey(backupInfo.BackupGUID) && backupInfo.DrivesComboBox != null && incrementalBackupInfoList.Count > 0)
                        {
                            if (backupInfo.DrivesComboBox.LoadIncrementalBackup == null)
                            {
                                backupInfo.DrivesComboBox.LoadIncrementalBackup = new Common.UserControlRestoreDriveCombo.LoadIncrementalBackupDelegate(LoadIncrementalBackup);
                            }
                            backupInfo.DrivesComboBox.LoadIncrementalOrDifferentBackpList(backupInfo.BackupGUID, incrementalBackupInfoList);
                        }
                    }
                    else if (!backupInfo.IsFileBackup && backupInfo.DrivesComboBox != null && backupInfo.IsDriveComboBoxVisible == Visibility.Visible)
                    {
                        // Get the disk image list from job data
                        NBEngineLib.INBCollection driveList = wizardHost.Data.GetCollection(
                            NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_DRIVE_SELECTION) as NBEngineLib.INBCollection;

                        // Drives come from the job data of the backup that was just opened, so
                        // this must run after OpenBackup succeeds; the collection is released
                        // after the combo has copied it.
                        if ((driveList != null) && driveList.GetCount() > 0)
                        {
                            backupInfo.DrivesComboBox.LoadRestoreDriveList(driveList);

                            // Release Object
                            TalriZa.Common.UtilityFunctions.DisposeCOMObject(driveList);
                            driveList = null;
                        }
                    }
                    else if (backupInfo.IsLocalBackup && backupInfo.DrivesComboBox != null
                        && !backupInfo.DrivesComboBox.IsDriveListLoaded()
                        && LocalBackupInfoList != null && LocalBackupInfoList.Count > 0)
                    {
                        if (backupInfo.DrivesComboBox.LoadLocalBackup == null)
                        {
                            backupInfo.DrivesComboBox.LoadLocalBackup = new Common.UserControlRestoreDriveCombo.LoadLocalBackupDelegate(LoadLocalBackup);
                        }
                        backupInfo.DrivesComboBox.LoadLocalBackpList(LocalBackupInfoList);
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
        /// Checks whether the selected backup's data file is where its target path says. For file
        /// and incremental types the item comes from the search combo of the current page, which
        /// must then be a PageFileSourceSelection; otherwise, or when that combo has no selection,
        /// the list box selection is used. A missing file or folder makes the user pick a folder.
        /// </summary>
        public bool CheckExternalDeviceIsAvailabel(NBEngineLib.NBBackupType nbBackupType)
        {
            bool bRetVal = false;
            BackupInfo selectBackInfo = null;

            #region Get selected file item
            switch (nbBackupType)
            {
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_FULL:
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_INCREMENTAL:
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_FILE:
                    {
                        var curPage = wizardHost.CurrentPage as PageFileSourceSelection;
                        selectBackInfo = curPage.UserControlFilesSearchView.comboBoxSearchInBackup.SelectedItem as BackupInfo;
                        break;
                    }
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_DRIVE:
                    {
                        break;
                    }
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_REVERSE_INCREMENTAL:
                    {
                        break;
                    }
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_SELF_BACKUP:
                    {
                        break;
                    }
                default:
                    break;
            }
            #endregion

            //  不是搜索
            if (selectBackInfo == null)
            {
                selectBackInfo = listBoxExpanders.SelectedItem as BackupInfo;
            }

            //  获取文件所在目录
            string strFileName = System.IO.Path.GetFileName(selectBackInfo.ActiveFilePath);
            string strParentPath = selectBackInfo.RestoreTargetPath;
            // Appends a backslash when the path does not end in one: "E:\Backups" becomes
            // "E:\Backups\", while "E:\Backups\" stays as is. An empty path stays empty, because
            // LastIndexOf returns -1 and -1 + 1 equals the length 0.
            if (strParentPath.LastIndexOf('\\') + 1 != strParentPath.Length)
            {
                strParentPath = strParentPath + '\\';
            }

            string strLocalBackupPath = string.Empty;
            string localBackupName = string.Empty;
            bool bIsFile = false;
            switch (nbBackupType)
            {
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_FULL:
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_INCREMENTAL:
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_FILE:
                    {
                        // Example: an active file "Job.ext" under "E:\Backups\" gives "Job.nba"
                        // and the full path "E:\Backups\Job.nba".
                        strFileName = System.IO.Path.ChangeExtension(strFileName, ".nba");
                        strLocalBackupPath = strParentPath + strFileName;
                        bIsFile = true;
                        break;
                    }
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_DRIVE:
                    {
                        // Example: "Job.ext" becomes "Job_1_1.nda", the file checked for drive
                        // backups.
                        strFileName = System.IO.Path.GetFileNameWithoutExtension(strFileName) + "_1_1.nda";
                        strLocalBackupPath = strParentPath + strFileName;
                        bIsFile = true;
                        break;
                    }
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_REVERSE_INCREMENTAL:
                    {
                        // Reverse incremental leaves the path empty and takes the directory check,
                        // where an empty path is reported as missing and the user is asked for a
                        // folder.
                        break;
                    }
                case NBEngineLib.NBBackupType.NBBACKUP_TYPE_SELF_BACKUP:
                    {
                        // Self backups are a folder under a fixed subfolder of the target path,
                        // named after the active file without its extension, so a directory check
                        // is used.
                        strLocalBackupPath = strParentPath + @"Ellemex Local Autobackup\" + System.IO.Path.GetFileNameWithoutExtension(strFileName);
                        bIsFile = false;
                        break;
                    }
                default:
                    break;
            }
            if (bIsFile)
            {
                bRetVal = CheckFilePathAvailabel(selectBackInfo, strLocalBackupPath, strFileName);
            }
            else
            {
                bRetVal = CheckFileDirctoryAvailabel(selectBackInfo, strLocalBackupPath, System.IO.Path.GetFileNameWithoutExtension(strFileName));
            }

            return bRetVal;
        }

        /// <summary>
        /// An existing file marks the backup accessible at once; otherwise the user is asked for
        /// the folder that holds it.
        /// </summary>
        public bool CheckFilePathAvailabel(BackupInfo backupInfo, string filepath, string fileNameStr)
        {
            bool bRetVal = false;
            if (!System.IO.File.Exists(filepath))
            {
                bRetVal = CheckPathAvaiable(backupInfo, filepath, fileNameStr, true);
            }
            else
            {
                SetBackupAccess(backupInfo, true);
                bRetVal = true;
            }
            return bRetVal;
        }
        /// <summary>
        /// Same as the file check but for a backup stored as a folder.
        /// </summary>
        public bool CheckFileDirctoryAvailabel(BackupInfo backupInfo, string fileDir, string dirname)
        {
            bool bRetVal = false;
            if (!System.IO.Directory.Exists(fileDir))
            {
                bRetVal = CheckPathAvaiable(backupInfo, fileDir, dirname, false);
            }
            else
            {
                SetBackupAccess(backupInfo, true);
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Asks the user for a folder and checks whether the given file (flag true) or subfolder
        /// (flag false) exists inside it, updating the accessibility label either way. Older
        /// systems get the WinForms folder browser, newer ones the API Code Pack folder dialog. The
        /// chosen folder is only used for this check; the item's paths are not changed.
        /// </summary>
        private bool CheckPathAvaiable(BackupInfo backupInfo, string path, string name, bool flag)
        {
            bool bRetVal = false;
            if (!CoreHelpers.RunningOnWin7)
            {
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                fbd.Description = string.Format((string)this.FindResource("IDS_BACKUP_OPENFILE_TITLE_DESCRIPTION"), name);
                // Results other than OK or Cancel leave the return value false and the label
                // unchanged.
                System.Windows.Forms.DialogResult result = fbd.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    SetBackupAccess(backupInfo, false);
                    bRetVal = false;
                }
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string selectFilePath = fbd.SelectedPath;
                    string strFilePath = System.IO.Path.Combine(selectFilePath, name);
                    if (flag)
                    {
                        bRetVal = System.IO.File.Exists(strFilePath);
                    }
                    else
                    {
                        bRetVal = System.IO.Directory.Exists(strFilePath);
                    }
                    if (bRetVal)
                    {
                        SetBackupAccess(backupInfo, true);
                    }
                    else
                    {
                        SetBackupAccess(backupInfo, false);
                    }
                }
            }
            else
            {
                CommonOpenFileDialog fileDlg = new CommonOpenFileDialog();
                fileDlg.Title = string.Format((string)this.FindResource("IDS_BACKUP_OPENFILE_TITLE_DESCRIPTION"), name);
                fileDlg.FoldersOnly = true;

                // With FoldersOnly set, the selected item is a shell container whose parsing name
                // is the folder's file-system path.
                if (!fileDlg.ShowDialog().Canceled)
                {
                    Microsoft.WindowsAPICodePack.Shell.ShellContainer sc = null;
                    sc = fileDlg.Item as Microsoft.WindowsAPICodePack.Shell.ShellContainer;

                    string selectFilePath = sc.ParsingName;
                    string strFilePath = System.IO.Path.Combine(selectFilePath, name);
                    if (flag)
                    {
                        bRetVal = System.IO.File.Exists(strFilePath);
                    }
                    else
                    {
                        bRetVal = System.IO.Directory.Exists(strFilePath);
                    }
                    if (bRetVal)
                    {
                        SetBackupAccess(backupInfo, true);
                    }
                    else
                    {
                        SetBackupAccess(backupInfo, false);
                    }
                }
                else
                {
                    SetBackupAccess(backupInfo, false);
                    bRetVal = false;
                }
            }
            return bRetVal;
        }


        /// <summary>
        /// Stores the localized accessible or not-accessible text, the same resources
        /// FillBackupInfo uses.
        /// </summary>
        private void SetBackupAccess(BackupInfo backupInfo, bool bIsAccess)
        {
            if (bIsAccess)
            {
                backupInfo.IsBackupAccessible = (string)this.FindResource("IDS_FILE_SOURCE_ACCESS");
            }
            else
            {
                backupInfo.IsBackupAccessible = (string)this.FindResource("IDS_FILE_SOURCE_NOTACCESS");
            }
        }

        /// <summary>
        /// Clears the tree, then decides whether to load it: chain items via showFileExplore or the
        /// typed password, unprotected items whose combo is hidden or that are local, and any
        /// remote file-restore job. It also reports the file-backup flag outside the
        /// partition-image wizard.
        /// </summary>
        private void UpdateViewInformation(BackupInfo backupInfo)
        {
            try
            {
                if (ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }

                //  The view will be updated through drive combbox otherwise
                if (LoadExplorerTree != null && backupInfo.IsIncrementalBackup)
                {
                    //  If there is no password
                    if (!backupInfo.IsPasswordVisible && showFileExplore)
                    {
                        LoadExplorerTree();
                        showFileExplore = false;
                    }
                    else
                    {
                        //  set current password
                        backupInfo.BackupPassword = (listBoxExpanders.SelectedItem as BackupInfo).BackupPassword;
                        //  Verify the currently selected password
                        string BackupPassword = backupInfo.BackupPassword;

                        if (BackupPassword != null)
                        {
                            //  Set backup password 
                            wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_PASSWORD, BackupPassword);

                            // Check if password is valid
                            bool bIsPaswordCorrect = (bool)wizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_ISPASSWORDVALID);

                            if (bIsPaswordCorrect && LoadExplorerTree != null)
                            {
                                LoadExplorerTree();
                            }
                            showFileExplore = false;
                        }
                    }
                }

                // Unprotected items with a visible combo wait for the combo to choose an entry,
                // except local items; incrementals are excluded here because the block above
                // already handled them.
                if (LoadExplorerTree != null && !backupInfo.IsPasswordVisible)
                {
                    if (backupInfo.IsDriveComboBoxVisible == Visibility.Collapsed || backupInfo.IsLocalBackup)
                    {
                        //  load the explorer tree, for incremental backup 
                        //  if the password is collapsed, then load the explorer tree
                        if (!backupInfo.IsIncrementalBackup)
                        {
                            LoadExplorerTree();
                        }
                    }
                }
                if (IsFileBackupSelection != null && wizardHost.WizardType != NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                {
                    IsFileBackupSelection(backupInfo.IsFileBackup);
                }

                // Remote file-restore jobs load the tree whatever kind of item is shown, possibly
                // a second time after the loads above.
                NBEngineLib.JobType eJobType = (NBEngineLib.JobType)wizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_JOBTYPE);
                if (eJobType == NBEngineLib.JobType.NBJOBTYPE_REMOTE_FILERESTORE)
                {
                    LoadExplorerTree();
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
        /// Like the helpers below, this indexes BackupInfoList by the list box's SelectedIndex and
        /// returns an empty string when nothing valid is selected.
        /// </summary>
        public string GetSelectedBackup()
        {
            if (BackupInfoList != null)
            {
                if (listBoxExpanders.SelectedIndex >= 0 && listBoxExpanders.SelectedIndex < BackupInfoList.Count)
                {
                    return BackupInfoList[listBoxExpanders.SelectedIndex].ActiveFilePath;
                }
            }
            return "";
        }

        public string GetSelectedBackupPassword()
        {
            if (BackupInfoList != null)
            {
                if (listBoxExpanders.SelectedIndex >= 0 && listBoxExpanders.SelectedIndex < BackupInfoList.Count)
                {
                    return BackupInfoList[listBoxExpanders.SelectedIndex].BackupPassword;
                }
            }
            return "";
        }

        public string GetSelectedBackupName()
        {
            if (BackupInfoList != null)
            {
                if (listBoxExpanders.SelectedIndex >= 0 && listBoxExpanders.SelectedIndex < BackupInfoList.Count)
                {
                    return BackupInfoList[listBoxExpanders.SelectedIndex].BackupName;
                }
            }
            return "";
        }

        /// <summary>
        /// With no valid selection this reports true, so callers must check IsBackupSelected first,
        /// as VerifyDriveSelection does.
        /// </summary>
        public bool IsBackupPassword()
        {
            if (BackupInfoList != null)
            {
                if (listBoxExpanders.SelectedIndex >= 0 && listBoxExpanders.SelectedIndex < BackupInfoList.Count)
                {
                    if (!BackupInfoList[listBoxExpanders.SelectedIndex].IsPasswordVisible)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return true;
        }

        public bool IsBackupSelected()
        {
            if (BackupInfoList != null)
            {
                if (listBoxExpanders.SelectedIndex >= 0 && listBoxExpanders.SelectedIndex < BackupInfoList.Count)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Events Handling
        /// <summary>
        /// An empty password is not stored, so the item keeps the last non-empty value typed into
        /// its box.
        /// </summary>
        private void passwordBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox control = sender as PasswordBox;
            if (control != null)
            {
                string password = control.Password;
                if (!string.IsNullOrEmpty(password))
                {
                    if ((listBoxExpanders.SelectedIndex >= 0) && (listBoxExpanders.SelectedIndex < BackupInfoList.Count))
                    {
                        BackupInfoList[listBoxExpanders.SelectedIndex].BackupPassword = password;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a WinForms file dialog whose filter depends on the wizard. FilterIndex is 1-based,
        /// so the partition-image wizard starts on its second filter and other wizards on the
        /// third. .nrg files are rejected, and a chosen incremental file is swapped for its full
        /// backup before loading.
        /// </summary>
        private void buttonBrowseBackups_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //  Open file dialog
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.FilterIndex = 3;
                if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                {
                    openFileDialog.Filter = TalriZa.Common.UtilityFunctions.GetFileFilters(TalriZa.Common.UtilityFunctions.FILE_FIlTER_TYPE.Restore_File_Backup_Filter);
                    openFileDialog.FilterIndex = 2;
                }
                else
                {
                    openFileDialog.Filter = TalriZa.Common.UtilityFunctions.GetFileFilters(TalriZa.Common.UtilityFunctions.FILE_FIlTER_TYPE.Restore_Drive_Backup_Filter);
                }

                System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string filePath = openFileDialog.FileName;
                    //  Verify the file type
                    string fileExtension = Path.GetExtension(filePath);

                    if (fileExtension.Equals(".nrg"))
                    {
                        string inComptibe = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.RESID_RESTORESOURCE_RESTORESOURCE_INCOMPATIBLE);
                        TalriZa.Common.CustomMessageBox.Show(inComptibe, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    //  Use the full backup if an incremental backup was selected
                    foreach (BackupInfo incrementBackup in incrementalBackupInfoList)
                    {
                        string strBackupName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(incrementBackup.ActiveFilePath), "");
                        string strSelectName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(filePath), "");
                        if (strSelectName == strBackupName)
                        {
                            foreach (BackupInfo backup in backupInfoList)
                            {
                                string strGuid = string.IsNullOrEmpty(incrementBackup.BackupParentGUID) ? incrementBackup.BackupGUID : incrementBackup.BackupParentGUID;
                                if (backup.BackupGUID == strGuid)
                                {
                                    filePath = backup.ActiveFilePath;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // No FTP profile is passed, so the job data's source medium becomes hard disk.
                    LoadBackupFileData(filePath, sender, null);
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
        /// Consumes the browsed flag set by LoadBackupFileData. If the opened backup's GUID already
        /// matches a listed item, that item is selected; otherwise a new item is built from the job
        /// data, which now holds the browsed backup, appended, selected and shown.
        /// </summary>
        private void AddBrowsedBackupItem()
        {
            if (!isBackupBrowsed)
                return;

            isBackupBrowsed = false;

            // See whether item already exists
            string activeGUID = (string)wizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_GUID);
            // Only indices that also exist as list box items are compared, so an entry not yet
            // shown by the list box is not matched.
            for (int i = 0; i < backupInfoList.Count; ++i)
            {
                if (i < listBoxExpanders.Items.Count)
                {
                    if (String.Compare(backupInfoList[i].BackupGUID, activeGUID, true) == 0)
                    {
                        listBoxExpanders.SelectedItem = backupInfoList[i];
                        return;
                    }
                }
            }
            BackupInfo selectBackupInfo = new BackupInfo();

            NBEngineLib.IJobData jobData = wizardHost.Data;

            // FillBackupInfo does not reassign its ref arguments, so the job data reference stays
            // the host's own.
            if (FillBackupInfo(ref jobData, ref selectBackupInfo))
            {
                // A browsed incremental is listed as a standalone backup: it loses its chain flag
                // and combo, so it is not merged with or linked to other entries.
                if (selectBackupInfo.IsIncrementalBackup)
                {
                    selectBackupInfo.IsIncrementalBackup = false;
                    selectBackupInfo.IsDriveComboBoxVisible = Visibility.Collapsed;
                }

                backupInfoList.Add(selectBackupInfo);

                if (backupInfoList.Count > 0)
                {
                    listBoxExpanders.SelectedItem = backupInfoList[backupInfoList.Count - 1];
                }

                LoadBackupInfo(selectBackupInfo);

                if (updateSearchBackupList != null)
                {
                    updateSearchBackupList();
                }
            }
        }

        /// <summary>
        /// Opens a file by path as a browsed backup. Extensions are compared case-insensitively
        /// against the list of backup types; a path with another extension returns true without
        /// opening anything, which Load treats as loaded. A failed open resets the browsed flag,
        /// FTP profile, medium and GUID, then returns false.
        /// </summary>
        public bool LoadBackupFileData(string filePath, object sender, NBEngineLib.INBProfile nbFTPSourceProfile)
        {
            bool bReturn = true;
            try
            {
                string fileExtension = System.IO.Path.GetExtension(filePath);
                bool isBackupFile = false;
                if (String.Compare(fileExtension, ".nbi", true) == 0 ||
                    String.Compare(fileExtension, ".nba", true) == 0 ||
                    String.Compare(fileExtension, ".nda", true) == 0 ||
                    String.Compare(fileExtension, ".nef", true) == 0 ||
                    String.Compare(fileExtension, ".nco", true) == 0 ||
                    String.Compare(fileExtension, ".dat", true) == 0)
                {
                    isBackupFile = true;
                }

                if (wizardHost.Data == null)
                {
                    return false;
                }
                if (isBackupFile && !String.IsNullOrEmpty(filePath))
                {
                    if (nbFTPSourceProfile != null)
                    {
                        wizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_FTP, nbFTPSourceProfile);
                        wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SOURCEMEDIUMTYPE, NBEngineLib.Medium_Type.NBMEDIUM_FTP);
                    }
                    else
                    {
                        wizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_FTP, null);
                        wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SOURCEMEDIUMTYPE, NBEngineLib.Medium_Type.NBMEDIUM_HARDDISK);
                    }

                    // Set before OpenBackup because PostOpenBackup, called inside it, reads the
                    // flag to append the item.
                    isBackupBrowsed = true;
                    NBEngineLib.NB_ERROR_CODE eResult = OpenBackup(filePath, true);

                    if (eResult != NBEngineLib.NB_ERROR_CODE.NBCOMERR_SUCCESS)
                    {
                        isBackupBrowsed = false;
                        // Reset to default values
                        wizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_FTP, null);
                        wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SOURCEMEDIUMTYPE, NBEngineLib.Medium_Type.NBMEDIUM_HARDDISK);
                        wizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROTYPE_GUID, "");

                        return false;
                    }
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

        /// <summary>
        /// Shows the FTP browse window for files only and takes the chosen profile's URI as the
        /// path. A chosen incremental is swapped for its full backup by the same name match as the
        /// local browse button, and the profile is passed so the job data reads from FTP.
        /// </summary>
        private void buttonBrowseFTPBackups_Click(object sender, RoutedEventArgs e)
        {
            // The FTP servers are offered in a combo box, and files (not folders) are browsed.
            GlobalOptions.WindowBrowseItem windowBrowseItem = new GlobalOptions.WindowBrowseItem(Window.GetWindow(this), null, true, false);
            if (windowBrowseItem == null)
            {
                return;
            }

            windowBrowseItem.Owner = Window.GetWindow(this);
            if ((bool)windowBrowseItem.ShowDialog() && windowBrowseItem.IsSuccessfullPath)
            {
                string selPath = "";
                if (windowBrowseItem.NBProfile != null)
                {
                    selPath = windowBrowseItem.NBProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILEPROPTYPE_URI) as string;
                }
                if (String.IsNullOrEmpty(selPath) || windowBrowseItem.NBProfile == null)
                {
                    return;
                }
                //  Use the full backup if an incremental backup was selected
                foreach (BackupInfo incrementBackup in incrementalBackupInfoList)
                {
                    string strBackupName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(incrementBackup.ActiveFilePath), "");
                    string strSelectName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(selPath), "");
                    if (strSelectName == strBackupName)
                    {
                        foreach (BackupInfo backup in backupInfoList)
                        {
                            string strGuid = string.IsNullOrEmpty(incrementBackup.BackupParentGUID) ? incrementBackup.BackupGUID : incrementBackup.BackupParentGUID;
                            if (backup.BackupGUID == strGuid)
                            {
                                selPath = backup.ActiveFilePath;
                                break;
                            }
                        }
                        break;
                    }
                }
                LoadBackupFileData(selPath, sender, windowBrowseItem.NBProfile);

            }
        }

        /// <summary>
        /// Registers every password box for ClearPasswordBox and gives it the open-backup password
        /// tooltip.
        /// </summary>
        private void passwordBoxPassword_Loaded(object sender, RoutedEventArgs e)
        {
            PasswordBox control = sender as PasswordBox;

            if (control != null)
            {
                if (passwordBoxList != null)
                {
                    passwordBoxList.Add(control);
                }
            }

            control.ToolTip = TalriZa.Common.UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_PASSWORD_OPEN_BACKUP"));
        }

        /// <summary>
        /// Blanks every registered box; each box raises PasswordChanged, but empty values are not
        /// stored, so the item passwords are cleared separately by callers.
        /// </summary>
        private void ClearPasswordBox()
        {
            if (passwordBoxList != null)
            {
                if (passwordBoxList.Count > 0)
                {
                    for (int i = 0; i < passwordBoxList.Count; ++i)
                    {
                        passwordBoxList[i].Password = "";
                    }
                }
            }
        }

        /// <summary>
        /// Attaches a drive combo to the selected item when it loads in the partition-image or
        /// remote-setup wizard and the item is an image, local or incremental entry with its combo
        /// visible. The combo is then filled with the chain list keyed by parent GUID, the drives
        /// of the open backup, or the local backup list, in that order of priority. The tooltip
        /// depends on the wizard.
        /// </summary>
        private void userControlDriveComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //  If drive backup and remote restore, then assign diverComboBox data to the BackupInfo
                Common.UserControlRestoreDriveCombo control = sender as Common.UserControlRestoreDriveCombo;
                if (control != null)
                {
                    if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION
                        || wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_REMOTE_SETUP)
                    {
                        if (listBoxExpanders.SelectedIndex >= 0 && listBoxExpanders.SelectedIndex < BackupInfoList.Count)
                        {
                            if (!BackupInfoList[listBoxExpanders.SelectedIndex].IsFileBackup
                               || BackupInfoList[listBoxExpanders.SelectedIndex].IsLocalBackup
                               || BackupInfoList[listBoxExpanders.SelectedIndex].IsIncrementalBackup)
                            {
                                if (BackupInfoList[listBoxExpanders.SelectedIndex].IsDriveComboBoxVisible == Visibility.Visible)
                                {
                                    BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox = null;
                                    BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox = control;
                                    BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.WizardHost = wizardHost;

                                    if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_REMOTE_SETUP
                                        || wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                                    {
                                        // Get the disk image list from job data
                                        NBEngineLib.INBCollection driveList = wizardHost.Data.GetCollection(
                                            NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATACOLNTYPE_DRIVE_SELECTION) as NBEngineLib.INBCollection;

                                        // Passes BackupParentGUID; for the merged copy of a full
                                        // backup this equals its own GUID, so the chain of that
                                        // full backup is listed.
                                        if (BackupInfoList[listBoxExpanders.SelectedIndex].IsIncrementalBackup)
                                        {
                                            //  Update DriveController for backupInfo of incremental backup
                                            if (incrementalBackupInfoList != null && incrementalBackupInfoList.Count > 0 && BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox != null)
                                            {
                                                if (BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadIncrementalBackup == null)
                                                {
                                                    BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadIncrementalBackup = new Common.UserControlRestoreDriveCombo.LoadIncrementalBackupDelegate(LoadIncrementalBackup);
                                                }
                                                BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadIncrementalOrDifferentBackpList(
                                                    BackupInfoList[listBoxExpanders.SelectedIndex].BackupParentGUID, incrementalBackupInfoList);
                                            }
                                        }
                                        else if ((driveList != null) && (driveList.GetCount() > 0) && !BackupInfoList[listBoxExpanders.SelectedIndex].IsLocalBackup)
                                        {
                                            if (diskSelection != null)
                                            {
                                                BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.DiskSelection = new Common.UserControlRestoreDriveCombo.DiskSelectionDelegate(diskSelection);
                                            }
                                            BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadRestoreDriveList(driveList);

                                            // Release Object
                                            TalriZa.Common.UtilityFunctions.DisposeCOMObject(driveList);
                                            driveList = null;
                                        }
                                        else if (BackupInfoList[listBoxExpanders.SelectedIndex].IsLocalBackup
                                            && LocalBackupInfoList != null && LocalBackupInfoList.Count > 0
                                            && BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox != null)
                                        {
                                            if (BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadLocalBackup == null)
                                            {
                                                BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadLocalBackup = new Common.UserControlRestoreDriveCombo.LoadLocalBackupDelegate(LoadLocalBackup);
                                            }
                                            BackupInfoList[listBoxExpanders.SelectedIndex].DrivesComboBox.LoadLocalBackpList(LocalBackupInfoList);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (wizardHost.WizardType == NBEngineLib.WizardType.WIZARD_RESTORE_PARTITIONIMAGE_SELECTION)
                {
                    control.comboBoxDriveList.ToolTip =
                            TalriZa.Common.UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_PARTITION"));
                }
                else
                {
                    control.comboBoxDriveList.ToolTip =
                        TalriZa.Common.UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_PARTITION_VERIFICATION"));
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
        /// Stores the online password typed on the selected item; buttonLogin_Click reads it from
        /// there.
        /// </summary>
        private void passwordBoxOnlinePassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox control = sender as PasswordBox;
            if (control != null)
            {
                string password = control.Password;
                if (!string.IsNullOrEmpty(password))
                {
                    if ((listBoxExpanders.SelectedIndex >= 0) &&
                        (listBoxExpanders.SelectedIndex < BackupInfoList.Count))
                    {
                        BackupInfoList[listBoxExpanders.SelectedIndex].OnlinePassword = password;
                    }
                }
            }
        }

        /// <summary>
        /// Logs in to online storage with the selected item's subscription and password. A running
        /// auto-backup blocks it with a message. On success the online auto-backup job is loaded,
        /// turned into a run-once online restore starting now, saved under the user data folder and
        /// run through the task scheduler; on failure the tree and restore source are hidden.
        /// </summary>
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            string subscriptionID = BackupInfoList[listBoxExpanders.SelectedIndex].SubscriptionID;
            string onlinePassword = BackupInfoList[listBoxExpanders.SelectedIndex].OnlinePassword;

            if (string.IsNullOrEmpty(subscriptionID) || string.IsNullOrEmpty(onlinePassword))
            {
                return;
            }

            // Check for backup process
            string title = "";
            string message = "";
            Common.RunningProcess eRunningProcess = Common.RunningProcess.None;

            bool isRunning = AutoBackup.OnlineAutoBackupUtility.IsAutobackupProcessRunning(
                ref eRunningProcess, ref title, ref message);
            if (isRunning)
            {
                string appTitle = App.AppTitle;
                TalriZa.Common.CustomMessageBox.Show(message, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Make sure we do not get prompted for authentification here
            wizardHost.OnlineService.SetProperty(
                NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINESERVICEPROPTYPE_PASSWORD_OPTIONS,
                NBEngineLib.NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_NONE);

            NBEngineLib.IOnlineService onlineServiceForRef = wizardHost.OnlineService;
            isRunning = AutoBackup.OnlineAutoBackupUtility.VerifyUserAccount(
                ref onlineServiceForRef,
                subscriptionID,
                onlinePassword);

            if (isRunning)
            {
                string savePath = wizardHost.Preferences.GetProperty(
                    NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCESPROPTYPE_USERDATALOCALPATH) as string;

                // The job file name is built from the user name and the fixed job file name; the
                // task name below is that name without its extension.
                string jobName = TalriZa.Common.UtilityFunctions.GetUserNameWithJob(
                    "Online Autobackup.nji");

                savePath = Path.Combine(savePath, jobName);

                NBEngineLib.NB_ERROR_CODE eResult = wizardHost.Data.Load(
                    NBEngineLib.READ_DATA_TYPES.READ_TYPE_JOB, jobName, false);
                if (eResult != NBEngineLib.NB_ERROR_CODE.NBCOMERR_SUCCESS)
                {
                    return;
                }

                // Assign data to Job Data
                NBEngineLib.IJobData jobDataForRef = wizardHost.Data;
                AutoBackup.OnlineAutoBackupUtility.UpdateJobOnlineProfile(
                    ref jobDataForRef, subscriptionID, onlinePassword);

                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_JOBTYPE,
                    NBEngineLib.JobType.NBJOBTYPE_ONLINE_RESTORE);

                // The schedule is set to run once, starting now, and is not limited to weekdays.
                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SCHEDULED_FIRST_RUN,
                    DateTime.Now);

                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SCHEDULED_ACTIVATED,
                    true);

                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SCHEDULED_RUN_ONCE,
                    true);

                wizardHost.Data.SetProperty(
                    NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATAPROPTYPE_SCHEDULED_DURING_WEEK,
                    false);

                wizardHost.Data.Save(NBEngineLib.READ_DATA_TYPES.READ_TYPE_FILE, savePath);

                NBBridgeLib.INBTaskScheduler taskScheduler = (NBBridgeLib.INBTaskScheduler)
                    App.NBEngine.GetProperty(NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENGINEPROPTYPE_TASKAPI);
                if (taskScheduler == null)
                {
                    return;
                }

                // The scheduler gets the saved job path as its parameter; an existing task of the
                // same name is updated rather than created again.
                taskScheduler.SetAppParams(savePath);
                string taskName = Path.GetFileNameWithoutExtension(
                    jobName);

                // create task
                if (!taskScheduler.IsTaskExist(taskName))
                {
                    taskScheduler.CreateNewTask(savePath, string.Empty);
                }
                else
                {
                    taskScheduler.UpdateTask(savePath, string.Empty);
                }

                if (SetOnlineSyncProcess != null)
                {
                    // Raised before RunTask so the host knows a sync is running as soon as the
                    // task starts.
                    SetOnlineSyncProcess(true);
                }

                taskScheduler.RunTask(taskName);

                wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Visible;
            }
            else
            {
                if (ClearExplorerTree != null)
                {
                    ClearExplorerTree();
                }
                wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses the named buttons, so it runs after InitializeComponent in the constructor.
        /// </summary>
        private void LoadToolTips()
        {
            buttonBrowseBackups.ToolTip =
                TalriZa.Common.UtilityFunctions.CreateTooltip(
                new TalriZa.Common.ToolTipData("IDS_TOOLTIP_BROWSE_FOR_BACKUP"));

            buttonBrowseFTPBackups.ToolTip =
               TalriZa.Common.UtilityFunctions.CreateTooltip(
                new TalriZa.Common.ToolTipData("IDS_TOOLTIP_BROWSE_FOR_FTP"));


        }

        private void buttonOpen_Loaded(object sender, RoutedEventArgs e)
        {
            Button control = sender as Button;

            control.ToolTip =
                TalriZa.Common.UtilityFunctions.CreateTooltip(
                new TalriZa.Common.ToolTipData("IDS_TOOLTIP_OPEN"));
        }

        private void textBoxSubscriptionID_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            txtBox.ToolTip = TalriZa.Common.UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_SUBSCRIPTION_ID"));
        }

        /// <summary>
        /// Prefills from the first list item, not from the item this box belongs to, and only when
        /// that first item is an online backup.
        /// </summary>
        private void passwordBoxOnlinePassword_Loaded(object sender, RoutedEventArgs e)
        {
            PasswordBox control = sender as PasswordBox;

            control.ToolTip =
                TalriZa.Common.UtilityFunctions.CreateTooltip(
                new TalriZa.Common.ToolTipData("IDS_TOOLTIP_PASSWORD"));

            if (BackupInfoList.Count > 0)
            {
                BackupInfo backupInfo = BackupInfoList[0];
                if (backupInfo != null)
                {
                    if (backupInfo.IsOnlineBackupVisible == Visibility.Visible)
                    {
                        control.Password = backupInfo.OnlinePassword;
                    }
                }
            }

        }

        private void buttonLogin_Loaded(object sender, RoutedEventArgs e)
        {
            Button loginBtn = sender as Button;
            loginBtn.ToolTip = TalriZa.Common.UtilityFunctions.CreateTooltip(new TalriZa.Common.ToolTipData("IDS_TOOLTIP_LOGIN"));
        }

        #region LoadLocalBackupInformation
        /// <summary>
        /// Callback from a local item's drive combo when the user picks another self backup. It is
        /// ignored while OpenBackup runs. It copies the picked entry's date, size, target and
        /// access text onto the selected list item, shows the info panel for the picked entry and
        /// clears the tree so Open must be pressed again.
        /// </summary>
        private void LoadLocalBackup(
            BackupInfo backupInfo,
            DateTime backupDate,
            long backupSize,
            string backupTarget,
            string backupAccessible
            )
        {
            try
            {
                if (wizardHost != null && !IsOpenBackupThread && backupInfo != null)
                {
                    BackupInfo selBackupInfo = listBoxExpanders.SelectedItem as BackupInfo;
                    if (selBackupInfo != null)
                    {
                        selBackupInfo.BackupDate = backupDate;
                        selBackupInfo.BackupSize = backupSize;
                        selBackupInfo.TargetLocation = backupTarget;
                        selBackupInfo.IsBackupAccessible = backupAccessible;

                        wizardHost.UserControlInfoPanel.Info.IsHidden = Visibility.Collapsed;
                        wizardHost.UserControlInfoPanel.Info.IsVisible = Visibility.Visible;
                        wizardHost.UserControlInfoPanel.Info.UpdateBackupInformation(backupInfo);

                        if (ClearExplorerTree != null)
                        {
                            ClearExplorerTree();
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
        }

        /// <summary>
        /// Callback from a chain item's drive combo when the user picks another chain entry.
        /// Besides the fields LoadLocalBackup copies, it takes over the entry's password need, Open
        /// visibility and hint. An unprotected entry forces the Open button visible; a protected
        /// one drops the password typed earlier, both on the entry and in all password boxes.
        /// </summary>
        private void LoadIncrementalBackup(
            BackupInfo backupInfo,
            DateTime backupDate,
            long backupSize,
            string backupTarget,
            string backupAccessible
            )
        {
            try
            {
                if (wizardHost != null && !IsOpenBackupThread && backupInfo != null)
                {
                    BackupInfo selBackupInfo = listBoxExpanders.SelectedItem as BackupInfo;
                    if (selBackupInfo != null)
                    {
                        selBackupInfo.BackupDate = backupDate;
                        selBackupInfo.BackupSize = backupSize;
                        selBackupInfo.TargetLocation = backupTarget;
                        selBackupInfo.IsBackupAccessible = backupAccessible;

                        if (selBackupInfo.IsPasswordVisible != backupInfo.IsPasswordVisible)
                        {
                            selBackupInfo.IsPasswordVisible = backupInfo.IsPasswordVisible;
                        }
                        if (selBackupInfo.IsOpenButtonVisible != backupInfo.IsOpenButtonVisible)
                        {
                            selBackupInfo.IsOpenButtonVisible = backupInfo.IsOpenButtonVisible;
                        }
                        selBackupInfo.PasswordHint = backupInfo.PasswordHint;

                        wizardHost.UserControlInfoPanel.Info.IsHidden = Visibility.Collapsed;
                        wizardHost.UserControlInfoPanel.Info.IsVisible = Visibility.Visible;
                        wizardHost.UserControlInfoPanel.Info.UpdateBackupInformation(backupInfo);

                        // A protected entry clears the tree here; an unprotected one clears it
                        // below as well, so the tree is cleared in both cases and Open reloads it.
                        if (selBackupInfo.IsPasswordVisible && ClearExplorerTree != null)
                        {
                            ClearExplorerTree();
                        }

                        if (!selBackupInfo.IsPasswordVisible)
                        {
                            if (selBackupInfo.IsOpenButtonVisible != Visibility.Visible)
                            {
                                selBackupInfo.IsOpenButtonVisible = Visibility.Visible;
                            }
                            if (ClearExplorerTree != null)
                            {
                                ClearExplorerTree();
                            }
                        }
                        else
                        {
                            backupInfo.BackupPassword = "";
                            ClearPasswordBox();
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
        }
        #endregion
        #endregion

        /// <summary>
        ///  After control update layout, set accessibility name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxExpanders_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs once: on the first layout with items it names each existing container from its
            // item's backup name and date. Containers the list box has not generated yet are
            // skipped and are not named later, because isLoaded is cleared after this pass.
            if (isLoaded && listBoxExpanders != null && listBoxExpanders.Items.Count > 0
                && backupInfoList != null && backupInfoList.Count > 0)
            {
                for (int index = 0; index < listBoxExpanders.Items.Count; index++)
                {
                    DependencyObject obj = listBoxExpanders.ItemContainerGenerator.ContainerFromIndex(index);
                    if (obj != null)
                    {
                        // The date is appended through its default ToString, so the text follows
                        // the current culture; the result is then used as a resource key for
                        // LoadString.
                        string accessibilityName = backupInfoList[index].BackupName + backupInfoList[index].BackupDate;
                        if (!String.IsNullOrEmpty(accessibilityName))
                        {
                            accessibilityName = TalriZa.Common.UtilityFunctions.LoadString(accessibilityName);
                            AutomationProperties.SetName(obj, accessibilityName);
                        }
                    }
                }
                isLoaded = false;
            }
        }
    }
}
