/*
 * View model for the wizard page that picks the backup target drive. A constructor obtains the
 * backup size, either loaded from the wizard data or passed in. It then builds
 * TargetSelectionModel.DriveList through EvaluateDriveList from the engine's drive collection, and
 * sets the application's IsShowSetupWindow from whether any listed drive is recommended.
 * LoadPageCommand hooks device-change and scanner events that rebuild the list, and Unloaded,
 * called from the finalizer, unhooks them and releases the COM drive collection. Before leaving
 * the page, ValidateData checks the chosen path, its free space and its format. SaveData then
 * writes the target into the job data and StartSmartBackup creates or updates the scheduled task.
 */
namespace TalriZa.SetUpWizard
{
    using System;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
    
    using System.Resources;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using System.IO.Packaging;
    using System.Windows;
    using System.Windows.Input;
    using NBEngineLib;
    using TalriZa.AutoBackup;
    using TalriZa.Commands;
    using TalriZa.ViewModels;
    using TalriZa.Wizard;
    using TalriZa.Common;
    using System.Windows.Controls;
    using TalriZa.SetupWizard.Models;

    /// <summary>
    /// This class is a view model for selecting the backup target drive. 
    /// </summary>
    public class TargetSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Every method reaches the model through the TargetSelectionModel property, so assigning a
        /// new model through its setter redirects all later reads and writes.
        /// </summary>
        private TargetSelectionModel _targetSelectionModel;
        private delegate void DelegateCountDown();
        /// <summary>
        /// Used to re-invoke upnpScanner_UPnPDeviceFound on the owner window's dispatcher.
        /// </summary>
        public delegate void UPnPDeviceFoundProc(int nDeviceCount);
        #region constructor and destructor

        #region destructor
        /// <summary>
        /// Unloaded is called only from here, so the event handlers and the COM drive collection
        /// are released only when this object is finalized.
        /// </summary>
        ~TargetSelectionViewModel()
        {
            Unloaded();
        }
        #endregion
        #region constructor
        /// <summary>
        /// Leaves every field unset, including the model, so TargetSelectionModel must be assigned
        /// before any method that reads it runs.
        /// </summary>
        protected TargetSelectionViewModel()
        {
        }
        
        public TargetSelectionViewModel(PageWizardHost wizardHost, Window owner)
        {
            // The model must exist before LoadTargetDrives, which fills its DriveList.
            _targetSelectionModel = new TargetSelectionModel();
            
            this._wizardHost = wizardHost;
            this._owner = owner;

            // Source information, and with it _nFileSize, is loaded before the drive list, so
            // GetDriveList is asked about drives for the backup's size.
            LoadSourceInformation();
            LoadTargetDrives();

            TalriZa.App app = Ellemex.Framework.Wpf.EllemexApplication.Current as TalriZa.App;
            // Must follow LoadTargetDrives, because the decision scans the drive list built there;
            // an empty list yields false. The cast assumes the running application is TalriZa.App
            // and fails on null otherwise.
            app.IsShowSetupWindow = DecideIfShowSetupWindow();
        }

		/// <summary>
		/// sourceDataSize is taken in bytes. All fields are assigned before LoadTargetDrives
		/// because EvaluateDriveList reads them: ExcludedDrivePaths filters entries and
		/// strTargetDrive marks the preselected one.
		/// </summary>
		public TargetSelectionViewModel(PageWizardHost wizardHost, Window owner, long sourceDataSize, string strTargetDrive, List<string> excludedDrivePaths)
        {
            _targetSelectionModel = new TargetSelectionModel();

            this._wizardHost = wizardHost;
            this._owner = owner;
            this._nFileSize = sourceDataSize;
            this._strTargetDrive = strTargetDrive;
            this.ExcludedDrivePaths = excludedDrivePaths;
            LoadTargetDrives();

            TalriZa.App app = Ellemex.Framework.Wpf.EllemexApplication.Current as TalriZa.App;
            // As in the other constructor, this runs after the list is built and makes the same
            // assumption about the running application type.
            app.IsShowSetupWindow = DecideIfShowSetupWindow();
        }
        #endregion

        #endregion

        #region fields
        /// <summary>
        /// Added to _nFileSize in CheckForFreeSpace and compared with TotalFreeSpace, so it is
        /// counted in bytes.
        /// </summary>
        private const long nRestSize = 20;
        private PageWizardHost _wizardHost;
        private Window _owner;

        private ICommand _listBoxSelectionChangedCommand;
        private ICommand _refreshDriveListCommand;
        private ICommand _loadPageCommand;
        private INBCollection _driveCollection;
        /// <summary>
        /// Created with the instance, but its events are hooked only in ExecuteLoadPageCommand.
        /// </summary>
        UPnPScanner _upnpScanner = new UPnPScanner();
        /// <summary>
        /// Bytes the backup needs. It is passed to GetDriveList and CheckForFreeSpace and stays 0
        /// until a constructor sets it.
        /// </summary>
        private long _nFileSize = 0;
        /// <summary>
        /// This COM collection is handed back to GetDriveList on every rebuild and released in
        /// Unloaded.
        /// </summary>
        INBCollection driveCollection; 
        /// <summary>
        /// Stays null in the first constructor, so no entry starts checked there.
        /// </summary>
        private string _strTargetDrive = null;
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the model for this view model.
        /// </summary>
        public TargetSelectionModel TargetSelectionModel
        {
            get
            {
                return _targetSelectionModel;
            }
            set
            {
                _targetSelectionModel = value;
            }
        }

        /// <summary>
        /// The window on whose dispatcher the scanner's reports run; the first-run setup window
        /// sets itself here, as its view model is made before it.
        /// </summary>
        public Window Owner
        {
            set { _owner = value; }
        }

        public ICommand ListBoxSelectionChangedCommand
        {
            get
            {
                // Created once and cached, so every binding shares one command instance.
                if (_listBoxSelectionChangedCommand == null)
                {
                    _listBoxSelectionChangedCommand = new DelegateCommand<object>(ExecuteSelectionChangedCommand, CanExecute);
                }
                return _listBoxSelectionChangedCommand;
            }
        }

        public ICommand RefreshDriveListCommand
        {
            get
            {
                if (_refreshDriveListCommand == null)
                {
                    // CanExecuteRefreshCommand blocks refreshing while IsLoadingDrivesInfo is set.
                    _refreshDriveListCommand = new DelegateCommand(ExecuteRefreshDrivesListCommand, CanExecuteRefreshCommand);
                }
                return _refreshDriveListCommand;
            }
        }

        public ICommand LoadPageCommand
        {
            get
            {
                if (_loadPageCommand == null)
                {
                    _loadPageCommand = new DelegateCommand(ExecuteLoadPageCommand, CanExecuteLoadPageCpmmand);
                }
                return _loadPageCommand;
            }
        }

        public PageWizardHost WizardHost
        {
            get
            {
                return _wizardHost;
            }
        }

        /// <summary>
        /// Exclude some drives to be displayed.
        /// </summary>
        public List<string> ExcludedDrivePaths { get; set; }

        #endregion

        #region Private helpers

        /// <summary>
        /// Decides if show setup window
        /// </summary>
        /// <returns>if showing setup window</returns>
        private bool DecideIfShowSetupWindow()
        {
            // EvaluateDriveList gives recommended drives this same resource string as
            // StateForShow, so the scan finds any recommended entry. For example, with [C: not
            // recommended, E: recommended] the loop returns true at index 1.
            bool bRet = false;
            string strRecDrive = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_RECOMMEMDED);
            for (int i = 0; i < TargetSelectionModel.DriveList.Count; i++)
            {
                DriveInformation drvInfo = TargetSelectionModel.DriveList[i];
                // String.Compare with two arguments is culture-sensitive and case-sensitive.
                if (String.Compare(drvInfo.StateForShow, strRecDrive) == 0)
                {
                    bRet = true;
                    break;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Check if the drive is excluded from the list.
        /// </summary>
        /// <param name="strDrive">drive path</param>
        /// <returns>true if the drive is excluded</returns>
        private bool IsExcluded(string strDrive)
        {
            // A null list means nothing is excluded.
            if (ExcludedDrivePaths == null)
            {
                return false;
            }

            // Matches whole strings with the default case-sensitive comparer, so the path must
            // equal the engine's drive name exactly.
            return ExcludedDrivePaths.Contains(strDrive);
        }

        /// <summary>
        /// Evaluate the list of target drives
        /// </summary>
        private void EvaluateDriveList()
        {
            // Clears the existing list in place instead of replacing it, so anything holding the
            // list sees the rebuild.
            if (TargetSelectionModel.DriveList != null && TargetSelectionModel.DriveList.Count > 0)
            {
                TargetSelectionModel.DriveList.Clear();
            }
            // The previous collection is passed back in. The result is null if it is not an
            // INBCollection, and then the list stays empty.
            driveCollection = App.NBEngine.GetDriveList(driveCollection, _nFileSize) as INBCollection;

            if (driveCollection == null || driveCollection.GetCount() <= 0)
                return;

            // Retrieve them
            for (ulong i = 0; i < driveCollection.GetCount(); i++)
            {
                // Each drive has its own try. Any exception, including an InvalidCastException
                // from the unboxing casts below, skips that drive and its DisposeCOMObject call,
                // and the loop moves to the next index.
                try
                {
                    // Drive found?
                    INBKeyValueItem driveItem = driveCollection.At(i) as INBKeyValueItem;

                    string strName = driveItem.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_DRIVENAME) as string;
                    if (IsExcluded(strName))
                    {
                        continue;
                    }
                    long itotalSpace = 0;
                    long ifreeSpace = 0;
                    bool blRecommended = (bool)driveItem.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_RECOMMENDED);
                    DriveType eDriveType = (DriveType)driveItem.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_DRIVETYPE);
                    StringBuilder description = new StringBuilder();

                    bool isChecked = false;
                    string driveLabel = null, driveVolum, driveDesc;
                    bool isRemovable = true;
                    // Network paths take their sizes from the engine item, while other drives take
                    // them from System.IO.DriveInfo.
                    if (Common.UtilityFunctions.IsNetworkPath(strName))
                    {
                        itotalSpace = (long)driveItem.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_TOTALSIZE);
                        ifreeSpace = (long)driveItem.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_FREESIZE);

                        // When both sizes are zero, a resource text replaces the size figures.
                        if (itotalSpace == 0 && ifreeSpace == 0)
                        {
                            description = description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_NAS_LOG_IN_DATA_REQUIRED")).Append("           ");
                        }
                        else
                        {
                            description = description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_SPACE")).Append(" ");
                            description = description.Append(TalriZa.Common.Converters.FileSizeToStringConverter.Parse(itotalSpace)).Append(" ");
                            description = description.Append("/").Append(" ");
                            description = description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_FREE_SPACE")).Append(" ");
                            description = description.Append(TalriZa.Common.Converters.FileSizeToStringConverter.Parse(ifreeSpace)).Append(" ");
                        }

                        // The pass count 60 - Length + 1 is fixed when the loop starts, and each
                        // pass adds two spaces. A 50-character text gets 11 passes, 22 spaces,
                        // ending at 72 characters.
                        if (description.Length < 60)
                        {
                            for (int i1 = 60 - description.Length; i1 >= 0; i1--)
                            {
                                description.Append(" ").Append(" ");
                            }
                        }

                        description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_DEVICETYPE")).Append(" ");
                        description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_NETWORKSHARE")).Append(" ");
                        driveLabel = driveVolum = (string)driveItem.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_DRIVELABEL);
                        driveDesc = strName;
                    }
                    else
                    {
                        // TotalSize and AvailableFreeSpace are read before the IsReady check. On a
                        // drive that is not ready they throw IOException, so the catch skips that
                        // drive.
                        var drv = new DriveInfo(strName);
                        if (drv == null)
                            break;

                        itotalSpace = drv.TotalSize;
                        ifreeSpace = drv.AvailableFreeSpace;

                        if (drv.IsReady)
                        {
                            description = description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_SPACE")).Append(" ");
                            description = description.Append(TalriZa.Common.Converters.FileSizeToStringConverter.Parse(itotalSpace)).Append(" ");
                            description = description.Append("/").Append(" ");
                            description = description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_FREE_SPACE")).Append(" ");
                            description = description.Append(TalriZa.Common.Converters.FileSizeToStringConverter.Parse(ifreeSpace)).Append(" ");

                            if (description.Length < 60)
                            {
                                for (int i2 = 60 - description.Length; i2 >= 0; i2--)
                                {
                                    description.Append(" ").Append(" ");
                                }
                            }

                            description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_DEVICETYPE")).Append(" ");
                            // The description combines DriveInfo.DriveType with the engine's
                            // eDriveType. A fixed drive the engine reports as removable is
                            // described as external, and isRemovable becomes false only for fixed
                            // drives the engine does not call removable. Other types get no
                            // device-type text.
                            if (drv.DriveType == DriveType.Network)
                            {
                                description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_NETWORKSHARE")).Append(" ");
                            }
                            else if (drv.DriveType == DriveType.Fixed && eDriveType != DriveType.Removable)
                            {
                                isRemovable = false;
                                description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_INTERNALHDD")).Append(" ");
                            }
                            else if (drv.DriveType == DriveType.Removable || eDriveType == DriveType.Removable)
                            {
                                description.Append(TalriZa.Common.UtilityFunctions.LoadString("IDS_LIST_DRIVEDESCRIPTION_EXTERNALHDD")).Append(" ");
                            }

                        }

                        driveLabel = driveVolum = drv.VolumeLabel;
                        driveDesc = drv.RootDirectory.ToString();
                    }

                    string msgInVerticalList = description.ToString();

                    // blRecommended alone chooses the suggestion enum and both state strings.
                    DriveTypeUsed driveSuggest = DriveTypeUsed.DriveNotRecommended;
                    string state = "";
                    string stateInVerticalList = "";
                    if (blRecommended)
                    {
                        driveSuggest = DriveTypeUsed.DriveRecommended;
                        state = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_RECOMMEMDED);
                        stateInVerticalList = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_RECOMMEMDED);
                    }
                    else
                    {
                        state = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_NOT_RECOMMEMDED);
                        stateInVerticalList = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_NOT_RECOMMEMDED);
                    }

                    if (!string.IsNullOrEmpty(stateInVerticalList))
                    {
                        // The state text is appended even when the volume label is empty, giving a
                        // label that starts with a space.
                        driveLabel = driveLabel + " " + stateInVerticalList;
                    }

                    // For local drives, the display label becomes the root with backslashes turned
                    // into spaces, followed by the label. For example, root "E:\" and label "Data
                    // Recommended" give "E: Data Recommended". Network entries keep the label plus
                    // state only.
                    if (!Common.UtilityFunctions.IsNetworkPath(strName) && !string.IsNullOrEmpty(driveLabel) && !string.IsNullOrEmpty(driveDesc))
                    {
                        driveDesc = driveDesc.Replace("\\", " ");
                        driveDesc = driveDesc + driveLabel;
                        driveLabel = driveDesc;
                    }

                    // The preselected drive is matched exactly against the engine's name, and
                    // SelectedIndex receives the engine index i, not the list position.
                    if (!string.IsNullOrEmpty(_strTargetDrive) && _strTargetDrive.Equals(strName))
                    {
                        isChecked = true;
                        TargetSelectionModel.SelectedIndex = (int)i;
                    }

                    // DriveDesc carries the padded size and device-type text, while DriveLabel
                    // carries the display label built above.
                    TargetSelectionModel.DriveList.Add(new DriveInformation
                    {
                        DriveLabel = driveLabel,
                        RootPath = strName,
                        IsRadioChecked = isChecked,
                        ItemIndex = (int)i,
                        DriveType = driveSuggest,
                        DriveVolumn = driveVolum,
                        DriveDesc = msgInVerticalList,
                        State = state,
                        StateForShow = stateInVerticalList,
                        IsSeperatorVisible = false,
                        TotalSize = itotalSpace,
                        AvailableFreeSpace = ifreeSpace,
                        IsRemovable = isRemovable,
                        DeviceType = eDriveType
                    });

                    // Reached only when the entry was added; a skipped drive leaves its item
                    // unreleased here.
                    TalriZa.Common.UtilityFunctions.DisposeCOMObject(driveItem);
                }
                catch (COMException)
                {
                    //do Nothing
                }
                catch (System.Exception)
                {
                    //do Nothing
                }
            }            
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Load drive collection
        /// </summary>
        private void LoadTargetDrives()
        {
            // Evaluate target list
            EvaluateDriveList();

            // Scanning starts only when IsFeatureAllowed returns false for this NAS limitation
            // query. While IsLoadingDrivesInfo is true the refresh command is disabled, until
            // upnpScanner_UPnPScanFinish clears the flag.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                _upnpScanner.StartUPnPScanning();
                TargetSelectionModel.IsLoadingDrivesInfo = true;
            }
        }

        /// <summary>
        /// Stop upnp scanning
        /// </summary>
        public void StopUPnPScanning()
        {
            // Uses the same condition as LoadTargetDrives, so a stop is sent only where a scan may
            // have started.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                _upnpScanner.StopUPnPScanning();
            }
        }
        /// <summary>
        /// Upnp scaning finish
        /// </summary>
        private void upnpScanner_UPnPScanFinish()
        {
            // Clearing the flag lets CanExecuteRefreshCommand return true again.
            TargetSelectionModel.IsLoadingDrivesInfo = false;
        }

        /// <summary>
        /// Be noticed when the device is found
        /// </summary>
        /// <param name="nDeviceCount">number of devices found</param>
        private void upnpScanner_UPnPDeviceFound(int nDeviceCount)
        {
            // The scanner's callback may arrive off the UI thread. The method then re-invokes
            // itself synchronously on the owner's dispatcher, where CheckAccess passes and the
            // list is rebuilt. _owner must be set, by a constructor or Owner, before the scanner
            // reports.
            if (!_owner.CheckAccess())
            {
                this._owner.Dispatcher.Invoke(new UPnPDeviceFoundProc(upnpScanner_UPnPDeviceFound), nDeviceCount);
                return;
            }

            // Only the list is rebuilt here; the scan is not restarted.
            EvaluateDriveList();
        }

        /// <summary>
        /// LoadSourceInformation
        /// </summary>
        private void LoadSourceInformation()
        {
            // Gather source file size and file count
            NBEngineLib.READ_DATA_TYPES eReadDataType = NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG_SMART_BACKUP;
            string username = TalriZa.Common.UtilityFunctions.GetUserNameWithJob(VersionControl.LocalAutobackupTaskName);

            // Loads the smart-backup configuration into the wizard data, which the size helper
            // then reads.
            _wizardHost.Data.Load(eReadDataType, username, false, true);
            // In bytes, as the other constructor's callers pass it.
            _nFileSize = TalriZa.Common.UtilityFunctions.GetLocalAutoBackupSourceFileSize(null, _wizardHost.Data) * 1073741824;
        }

        /// <summary>
        /// Validate data
        /// </summary>
        public bool ValidateData()
        {
            DriveInfo drvInfo;
            // A non-null result is the final answer and is returned as is. Null means the
            // remaining checks run, using the drvInfo the helper found.
            bool? ret = TalriZa.Common.UtilityFunctions.ValidateLocalAutoBackupTargetSelection(TargetSelectionModel.BackupTargetPath, TargetSelectionModel.DriveList, out drvInfo);
            if (ret != null)
            {
                return ret.Value;
            }

            // Free space is checked first, then the drive's existence, then its format.
            bool breturn = CheckForFreeSpace(drvInfo);
            if (!breturn)
            {
                return breturn;
            }

            if (!TalriZa.Common.UtilityFunctions.IsTargetDriveExist(drvInfo))
            {
                return false;
            }

            // NTFS, compared case-insensitively, passes at once; any other format is left to
            // HandleconvertingDrive.
            return ((String.Compare(drvInfo.DriveFormat, "NTFS", true) == 0) || TalriZa.Common.UtilityFunctions.HandleconvertingDrive(this.WizardHost, drvInfo, TargetSelectionModel.BackupTargetPath));
        }

        /// <summary>
        /// Check free space of the drive.
        /// </summary>
        /// <param name="TargetDriveInfo">target drive</param>
        /// <returns>true if there is enough free space or the user goes on</returns>
        public bool CheckForFreeSpace(DriveInfo TargetDriveInfo)
        {
            // The whole condition holds exactly when free space is below _nFileSize + nRestSize.
            // With a size of 1000, free 990 shows the false variant, free 1010 shows the true
            // variant, and free 1020 shows no dialog.
            if (TargetDriveInfo.TotalFreeSpace < _nFileSize
                || TargetDriveInfo.TotalFreeSpace < (_nFileSize + nRestSize))
            {
                TaskDialogButton iRet;
                if (TargetDriveInfo.TotalFreeSpace < _nFileSize)
                {
                    iRet = TalriZa.Common.UtilityFunctions.GetDialogInformation(false, TargetDriveInfo,
                                         TargetSelectionModel.BackupTargetPath);
                }
                else
                {
                    iRet = TalriZa.Common.UtilityFunctions.GetDialogInformation(true, TargetDriveInfo,
                                         TargetSelectionModel.BackupTargetPath);
                }

                // Yes and the No button that leaves Next enabled both fail validation. Cancel also
                // sets IsCancelTaskDialog. Any other button falls through and passes.
                if (iRet == TaskDialogButton.TaskYesButton || iRet == TaskDialogButton.TaskNoButton_LeaveNextButtonEnabled)
                {
                    return false;
                }
                else if (iRet == TaskDialogButton.TaskCancelButton)
                {
                    TargetSelectionModel.IsCancelTaskDialog = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Start smart backup
        /// </summary>
        public bool StartSmartBackup()
        {
            // Without an engine or scheduler, nothing is scheduled and TaskRun is not set.
            if (App.NBEngine == null || TargetSelectionModel.TaskScheduler == null)
                return false;

            bool bResult = true;
            try
            {
                string jobFolder = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string jobFileName = TalriZa.VersionControl.LocalAutobackupJobFileName;
                // From here on, jobFolder holds the full path of the job file, not the folder.
                jobFolder = System.IO.Path.Combine(jobFolder, jobFileName);

                TargetSelectionModel.TaskScheduler.SetAppParams(jobFolder);
                // The start date is always set. Data is saved only when a new task is created; the
                // existing-task branch does not save it here.
                this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                if (false == TargetSelectionModel.TaskScheduler.IsTaskExist(jobFileName))
                {
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERDOMAIN, Environment.UserDomainName);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERNAME, Environment.UserName);
                    this.WizardHost.Data.Save(READ_DATA_TYPES.RD_READ_CONFIG, jobFolder);
                    // Only this branch can make bResult false. Enabling and updating an existing
                    // task leaves it true.
                    bResult = TargetSelectionModel.TaskScheduler.CreateNewTask(jobFolder, string.Empty);
                }
                else
                {
                    TargetSelectionModel.TaskScheduler.EnableTask(jobFolder, true);
                    TargetSelectionModel.TaskScheduler.UpdateTask(jobFolder, string.Empty);
                }

                // The scheduling result is left in application properties under "TaskRun" for code
                // elsewhere to read; the method also returns it, and returns false on error.
                Application.Current.Properties["TaskRun"] = bResult;
                return bResult;
            }
            catch (COMException)
            {
            }
            catch (System.Exception)
            {
            }

            // Reached only after an exception, with TaskRun left unchanged.
            return false;
        }

        /// <summary>
        /// save data to the job file
        /// </summary>
        public bool SaveData()
        {
            // Built outside the try, so an exception from DriveInfo for an invalid path reaches
            // the caller.
            DriveInfo drvInfo = new DriveInfo(TargetSelectionModel.BackupTargetPath);
            if (drvInfo != null && drvInfo.IsReady && drvInfo.AvailableFreeSpace > 0)
            {
                try
                {
                    // The job records a hard-disk medium, a single-entry target path collection
                    // and a cleared not-enough-space flag, and is then saved before scheduling.
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, Medium_Type.eHDD);

                    NBEngineLib.NBCollection coll = new NBCollection();
                    coll.Add(TargetSelectionModel.BackupTargetPath);
                    this.WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, coll);
                    this.WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NOT_ENOUGH_FREE_SPACE, false);
                    // The collection is released once SetCollection has been given it.
                    TalriZa.Common.UtilityFunctions.DisposeCOMObject(coll);

                    string jobFolder = this.WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                    jobFolder = System.IO.Path.Combine(jobFolder, VersionControl.LocalAutobackupJobFileName);
                    this.WizardHost.Data.Save(READ_DATA_TYPES.RD_READ_CONFIG, jobFolder);
                    
                    // Returns the scheduling result. The method returns false when the drive is
                    // not ready, has no free space, or any step throws.
                    return StartSmartBackup();
                }
                catch (COMException)
                {
                    //do Nothing
                }
                catch (Exception)
                {
                    //Something wrong
                }
            }
            return false;           
        }

        /// <summary>
        /// CreateChangeTargetTaskDialog
        /// </summary>
        /// <param name="targetDrive">target drive that does not exist</param>
        private bool? CreateChangeTargetTaskDialog(string targetDrive)
        {
            // The dialog has three outcomes. Null turns auto backup off and returns null. True
            // sets IsSelectAnotherTarget and returns true. Retry returns false if the drive is now
            // ready and the folder exists, and otherwise shows the dialog again by recursion.
            string tip = TalriZa.Common.UtilityFunctions.LoadString(@"IDS_TASK_PLEASE_SELECT_TARGET");

            StringBuilder sbMainTitle = new StringBuilder();
            sbMainTitle.AppendFormat(TalriZa.Common.UtilityFunctions.LoadString(@"IDS_TASK_TARGET_NOT_EXIST"), targetDrive);
            string mainTitle = sbMainTitle.ToString();
            
            string strSelectAnotherTarget = TalriZa.Common.UtilityFunctions.LoadString(@"IDS_TASK_SELECT_ANOTHER");
            string retry = TalriZa.Common.UtilityFunctions.LoadString(@"IDS_TASK_RETRY");
            string cancelAndturnoff = TalriZa.Common.UtilityFunctions.LoadString(@"IDS_TASK_CANCEL_TURN_OFF");

            bool? bChangeTarget = TalriZa.Common.UtilityFunctions.ShowTaskDialog(tip, mainTitle, strSelectAnotherTarget, retry, cancelAndturnoff);
            if (bChangeTarget == null)
            {
                //turn off auto backup
                TalriZa.Common.UtilityFunctions.TurnOffAutoBackup(TargetSelectionModel.TaskScheduler, TalriZa.Wizard.AutoBackupType.LocalBackup);
                return null;
            }
            else
            {
                if (bChangeTarget.Value) //targetdrive not exist, and use another target drive
                {
                    TargetSelectionModel.IsSelectAnotherTarget = true;
                }
                else //retry
                {
                    // Stays true for a null or empty target or when DriveInfo throws
                    // ArgumentException, so retrying such a target always reopens the dialog.
                    bool blUnknown = true;
                    DriveInfo driveNewInfo = null;
                    if (!string.IsNullOrEmpty(targetDrive))
                    {
                        try
                        {
                            driveNewInfo = new DriveInfo(targetDrive);
                            blUnknown = (driveNewInfo == null || (!driveNewInfo.IsReady || !Directory.Exists(targetDrive)));
                        }
                        catch (ArgumentException)
                        {
                        }
                    }

                    if (blUnknown)
                    {
                        //user select retry, and target drive still not exist
                        return CreateChangeTargetTaskDialog(targetDrive);
                    }

                    return false;
                }

                return true;
            }
            
        }

        /// <summary>
        /// Be noticed when device is changed
        /// </summary>
        private void setupWindow_DeviceChanged()
        {
            // A device change runs the full reload, which may also restart scanning.
            LoadTargetDrives();
        }

        private bool CanExecute(object parameter)
        {
            return true;
        }
        private bool CanExecuteLoadPageCpmmand()
        {
            return true;
        }

        /// <summary>
        /// Registers for device change and UPnP scanner notifications.
        /// </summary>
        private void ExecuteLoadPageCommand()
        {
            // DeviceChanged is static, and each execution adds another handler, while Unloaded
            // removes one.
            WindowMain.DeviceChanged += new System.Windows.Forms.MethodInvoker(setupWindow_DeviceChanged);
            
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Hooked under the same license condition as starting the scan.
                _upnpScanner.UPnPDeviceFound += new TalriZa.Common.UPnPScanner.UPnPDeviceFoundHandler(upnpScanner_UPnPDeviceFound);
                _upnpScanner.UPnPScanFinish += new TalriZa.Common.UPnPScanner.UPnPScanFinishHandler(upnpScanner_UPnPScanFinish);
            }
        }

        private void ExecuteSelectionChangedCommand(object parameter)
        {
            // Any parameter that is not a non-empty ListBox is ignored.
            ListBox radioList = parameter as ListBox;
            if (radioList != null && radioList.Items.Count > 0)
            {
                // The ListBox position indexes DriveList directly, so the ListBox must show
                // DriveList in the same order; with no selection (-1) the indexer throws.
                // ItemIndex converts the position back into the engine index.
                TargetSelectionModel.SelectedIndex = TargetSelectionModel.DriveList[radioList.SelectedIndex].ItemIndex;
                if (TargetSelectionModel.SelectedIndex < 0 && TargetSelectionModel.SelectedIndex >= radioList.Items.Count)
                {
                    return;
                }
                else
                {
                    // Works as a radio group: only the entry whose ItemIndex matches is checked,
                    // and every other entry is cleared.
                    for (int i = 0; i < TargetSelectionModel.DriveList.Count; i++)
                    {
                        if (TargetSelectionModel.SelectedIndex == TargetSelectionModel.DriveList[i].ItemIndex)
                        {
                            if (!TargetSelectionModel.DriveList[i].IsRadioChecked)
                            {
                                TargetSelectionModel.DriveList[i].IsRadioChecked = true;
                            }
                        }
                        else
                        {
                            TargetSelectionModel.DriveList[i].IsRadioChecked = false;
                        }
                    }
                }
            }
        }

        private bool CanExecuteRefreshCommand()
        {
            if (TargetSelectionModel.IsLoadingDrivesInfo)
            {
                //do not operate search again command while searching
                return false;
            }

            return true;
        }

        private void ExecuteRefreshDrivesListCommand()
        {
            LoadTargetDrives();
        }

        private void Unloaded()
        {
            // A delegate with the same target and method compares equal, so this removes a handler
            // added by ExecuteLoadPageCommand.
            WindowMain.DeviceChanged -= new System.Windows.Forms.MethodInvoker(setupWindow_DeviceChanged);

            // App.NBEngine may already be null when the finalizer runs, hence the check before the
            // license query.
            if (_upnpScanner != null && App.NBEngine != null
                && !App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                _upnpScanner.UPnPDeviceFound -= new TalriZa.Common.UPnPScanner.UPnPDeviceFoundHandler(upnpScanner_UPnPDeviceFound);
                _upnpScanner.UPnPScanFinish -= new TalriZa.Common.UPnPScanner.UPnPScanFinishHandler(upnpScanner_UPnPScanFinish);
            }

            TalriZa.Common.UtilityFunctions.DisposeCOMObject(driveCollection);
            // Nulling the field prevents a second release of the same COM object.
            driveCollection = null;
        }

        #endregion
    }
}
