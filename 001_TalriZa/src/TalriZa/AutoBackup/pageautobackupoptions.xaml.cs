/*
 * Runs the wizard page where the user chooses between local and online auto backup. For a local
 * backup it also picks a target drive by free space, confirms that drive through task dialogs,
 * saves the job configuration and creates or enables a scheduled task. The button click handlers
 * set eAutoBackupType and pass control to the wizard host. ValidateData, SaveData and NextPageID
 * all branch on that type and share the GoToHomePage and GoToTargetPage flags. Validation sets the
 * flags from the drive dialogs, saving can change them again, and NextPageID only reads them, so
 * its answer depends on the other two having run first. The task scheduler COM object is fetched
 * lazily, cached in a field and released in Dispose.
 */
using System;
using TalriZa.Common;
using System.Linq;
using TalriZa.Wizard;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.WindowsAPICodePack.Taskbar;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Automation;
using Ellemex.Framework.Wpf;
using NBEngineLib;
using NBBridgeLib;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using Microsoft.CSharp.RuntimeBinder;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// This class is the business/presentation logic of the PageAutoBackupOptions.xaml
    /// This page is use to ask users to select the type of autobackup, local or online 
    /// </summary>
    public partial class PageAutoBackupOptions : Page, TalriZa.Wizard.IWizardPage, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Compared with free space after it has been divided by 1073741824, so the reserve is
        /// counted in whole gibibytes. For example, a data size of 50 means the drive needs at
        /// least 70 to pass the second space check in CheckForFreeSpace.
        /// </summary>
        private const long nRestSize = 20; // Rest Size: Free Space (20 GB) that is also needed.
        /// <summary>
        /// Backing field for SetFocus; only the value is stored here, while the setter also moves
        /// focus.
        /// </summary>
        private bool setFocus = false;
        /// <summary>
        /// Cached COM scheduler that the TaskScheduler property fills on first use and Dispose
        /// releases; it stays null while fetching it fails.
        /// </summary>
        private NBBridgeLib.INBTaskScheduler taskScheduler = null;
        /// <summary>
        /// Set by the two button click handlers and again before a drive conversion. Until then it
        /// holds the enum's default value, and the validation, save and navigation methods only
        /// take their local paths when it equals LocalBackup.
        /// </summary>
        private TalriZa.Wizard.AutoBackupType eAutoBackupType { get; set; }
        /// <summary>
        /// Cleared by the constructor, LoadData and Page_Loaded, then set by CheckForFreeSpace and
        /// SaveData; NextPageID reads it first and sends the wizard to WizardPageNone when it is
        /// true.
        /// </summary>
        public bool GoToHomePage { get; set; }

        /// <summary>
        /// Setting this property moves keyboard focus to the local backup button whatever value is
        /// assigned, including false.
        /// </summary>
        public bool SetFocus
        {
            get
            {
                return setFocus;
            }
            set
            {
                // Focus is moved before the value is stored, so a true or a false assignment both
                // focus the local button.
                this.buttonStartSmartBackup.Focus();
                setFocus = value;
            }
        }

        /// <summary>
        /// Read by NextPageID only when GoToHomePage is false; true sends the wizard to the target
        /// information page, false to the status page.
        /// </summary>
        public bool GoToTargetPage { get; set; }
        /// <summary>
        /// Filled by CheckForFreeSpace with the accepted drive name; SaveData refuses to create a
        /// new local job while it is null or empty.
        /// </summary>
        public string SmartBackupTarget { get; set; }
        /// <summary>
        /// To determine which buttons need to be displayed in the parent wizard frame.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();

        /// <summary>
        /// To collect all the drive details in the system.
        /// </summary>
        public Collection<string> TargetPathList = new Collection<string>();

        /// <summary>
        /// Backing field for IsVisited, whose setter also raises PropertyChanged.
        /// </summary>
        bool bIsVisited = false;
        /// <summary>
        /// Starts true and turns false for good after the first COMException in TaskScheduler, so
        /// the property stops retrying and returns null from then on.
        /// </summary>
        bool confirmElevation = true;
        
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PageAutoBackupOptions()
        {

            // Must run first so the named buttons and the content control used by the handlers
            // below exist.
            InitializeComponent();
            GoToHomePage = false;
            GoToTargetPage = false;
            // Goes through the property setter, so PropertyChanged is raised if anything has
            // already subscribed.
            IsVisited = false;
            IsDataLoaded = false;
        }

        /// <summary>
        /// Get, set current page number
        /// </summary>
        public string CurrentPageNumber { get; set; }

        /// <summary>
        /// Get current page ID
        /// </summary>
        public NBEngineLib.WizardPage CurrentPageId
        {
            // Fixed identifier of this page, independent of any state.
            get { return NBEngineLib.WizardPage.AutoBackup_Options; }
        }

        /// <summary>
        /// Get Task Scheduler
        /// </summary>
        private INBTaskScheduler TaskScheduler
        {
            get
            {
                // The engine is only asked while no scheduler is cached and no COMException has
                // occurred yet, so a successful fetch is reused for the page's lifetime.
                if (taskScheduler == null && confirmElevation)
                {
                    try
                    {
                        // The "as" cast yields null when the property is not a scheduler; in that
                        // case confirmElevation stays true and the next access asks the engine
                        // again.
                        taskScheduler =
                            App.NBEngine.GetProperty(
                                NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER) as
                            INBTaskScheduler;
                    }
                    catch (COMException e)
                    {
                        // Known situation. The TaskSchedular prerequisites are not considered when doing UAC elevation.
                        confirmElevation = false;
                    }
                }
                // Can be null, so every caller in this class checks it before use.
                return taskScheduler;
            }
        }
        /// <summary>
        /// To get the current page Title (Short description)
        /// </summary>
        public string StepOverview
        {
            get
            {
                // Loads the same engine resource string that StepDescription returns.
                return App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_MENU_OPTIONS);
            }
        }
        /// <summary>
        /// To get a current page description.
        /// </summary>
        public string StepDescription
        {
            get
            {
                // Same resource identifier as StepOverview, so title and description are
                // identical.
                return App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_MENU_OPTIONS);
            }
        }

        /// <summary>
        /// Indicate whether the page is visited or not.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return bIsVisited;
            }
            set
            {
                // The value is stored before the event is raised, so handlers that read IsVisited
                // see the new value.
                bIsVisited = value;
                // Copying the event to a local would avoid a race; here the field is checked
                // directly and raised only when someone subscribed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        /// <summary>
        /// Indicate whether the data has been loaded or not
        /// </summary>
        public bool IsDataLoaded { get; set; }
        /// <summary>
        /// Document properties changing event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

       /// <summary>
       /// To determine the next Step ID
       /// </summary>
        public NBEngineLib.WizardPage NextPageID
        {
            // Local backup decides from the two navigation flags alone; every other type falls
            // through to the online checks below.
            get
            {
                // A local auto backup goes home, to the target selection or to its status, as
                // validating and saving this page decided.
                if (eAutoBackupType == TalriZa.Wizard.AutoBackupType.LocalBackup)
                {
                    // Home takes precedence: when both flags are true, GoToTargetPage is ignored.
                    if (GoToHomePage)
                    {
                        return NBEngineLib.WizardPage.WizardPageNone;
                    }
                    return GoToTargetPage ? NBEngineLib.WizardPage.SmartBackup_Target_Information : NBEngineLib.WizardPage.SmartBackup_Status;
                }

                // An online job counts as existing only when its config file is present and its
                // scheduled task is enabled, as IsAutoBackupJobExist checks.
                if (IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType.OnlineBackup))
                {
                    // The stored account is only read and verified when this query succeeds;
                    // otherwise verifyUserAccount stays false and the select-data page follows.
                    bool uiQuery = WizardHost.OnlineService.ExecuteQuery(NBEngineLib.NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_READ_ONLINE_ACCOUNT_INFO);
                    bool verifyUserAccount = false;

                    if (uiQuery)
                    {
                        NBEngineLib.IOnlineService tempOnlineService = WizardHost.OnlineService;

                        string emailID = WizardHost.OnlineService.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string;
                        string password = WizardHost.OnlineService.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD) as string;

                        // Both values are trimmed before the emptiness check, so an ID or password
                        // made only of spaces counts as missing.
                        emailID = emailID.Trim();
                        password = password.Trim();

                        // A missing ID or password skips the verification call and leaves the
                        // account unverified.
                        if (string.IsNullOrEmpty(emailID) || string.IsNullOrEmpty(password))
                        {
                            verifyUserAccount = false;
                        }
                        else
                        {
                            // A local copy of the service reference is passed by ref so the helper
                            // can work with it without touching WizardHost.OnlineService directly.
                            verifyUserAccount = TalriZa.AutoBackup.OnlineAutoBackupUtility.VerifyUserAccount(ref tempOnlineService, emailID, password);
                        }
                    }

                    // Only an existing online job with a verified account goes straight to the
                    // status page; every other case starts at data selection.
                    if (verifyUserAccount)
                    {
                        return NBEngineLib.WizardPage.OnlineBackup_Status;
                    }
                    else
                    {
                        return NBEngineLib.WizardPage.OnlineBackup_SelectData;
                    }
                }

                // No enabled online job yet, so the user begins by selecting the data to back up.
                return NBEngineLib.WizardPage.OnlineBackup_SelectData;
            }
        }
             
        /// <summary>
        /// Gets or sets the current wizard host.
        /// </summary>
        public TalriZa.Wizard.IWizardHost WizardHost { get; set; }

        /// <summary>
        /// Releases only the cached scheduler. Clearing the field means a later TaskScheduler
        /// access would fetch a new one, provided confirmElevation is still true.
        /// </summary>
        public void Dispose()
        {
            TalriZa.Common.UtilityFunctions.DisposeCOMObject(taskScheduler);
            taskScheduler = null;
        }
        
        /// <summary>
        /// Verify whether the autobackup job has been created previously. If yes, return true ; Otherwise, return false.
        /// </summary>
        /// <param name="autobackupType"> Type of autobackup job</param>
        /// <returns></returns>
        private bool IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType autobackupType)
        {
            // Folder from the preferences where job config files live; the job file name is
            // combined with it below.
            string strPath = WizardHost.Preferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            // Local and online jobs use different file names, and the same name serves as the
            // scheduled task's name for the IsTaskEnable call.
            string strJobName = ((autobackupType == TalriZa.Wizard.AutoBackupType.LocalBackup) ? VersionControl.LocalAutobackupJobFileName : VersionControl.OnlineAutobackupJobFileName);
            string strJobPath = System.IO.Path.Combine(strPath, strJobName);
            bool bEnable = false;
            // Without a scheduler bEnable stays false, so the method then returns false even if
            // the config file exists.
            if (TaskScheduler != null)
            {
                TaskScheduler.IsTaskEnable(strJobName, out bEnable);
            }
            // Both conditions are needed. A config file with a disabled task gives false, and an
            // enabled task without its file also gives false.
            if (File.Exists(strJobPath))
            {
                return bEnable;
            }

            return false;
        }

        /// <summary>
        /// Check license & load description based on the license.
        /// </summary>
        private void CheckLicenseAndLoadDescription()
        {
            // One COMException anywhere below ends the method, leaving any button descriptions not
            // yet set at their XAML values.
            try
            {
                // Check the license to enable the online Autobackup button.
                if (!App.NBEngine.IsFeatureAllowed(
                    NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                    NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    // Hidden when the online license does not even allow advertising it; the
                    // description is still set below for the collapsed button.
                    this.buttonStartOnlineBackup.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Check if the Online Autobackup Job exist; if yes; then use different description.
                if (IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType.OnlineBackup))
                {
                    // The description text for an existing online job, so the button reads as
                    // configuring the job rather than turning it on.
                    buttonStartOnlineBackup.Description = TalriZa.Common.UtilityFunctions.LoadString("IDS_SMART_COMMAND_BUTTON_CONFIG_DESC");
                    // The automation name copies the visible description so accessibility tools
                    // announce the same text.
                    System.Windows.Automation.AutomationProperties.SetName(this.buttonStartOnlineBackup, buttonStartOnlineBackup.Description);
                }
                else
                {
                    buttonStartOnlineBackup.Description = TalriZa.Common.UtilityFunctions.LoadString("IDS_TURN_ON_ONLINE_AUTOBACKUP"); 
                    System.Windows.Automation.AutomationProperties.SetName(this.buttonStartOnlineBackup, buttonStartOnlineBackup.Description);
                }

                //Check if the Locla Autobackup Job exist; if yes; then use different description.
                if (IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType.LocalBackup))
                {
                    // An existing local job makes the local button show the same configure text as
                    // the online one.
                    buttonStartSmartBackup.Description = TalriZa.Common.UtilityFunctions.LoadString("IDS_SMART_COMMAND_BUTTON_CONFIG_DESC");
                    System.Windows.Automation.AutomationProperties.SetName(this.buttonStartSmartBackup, this.buttonStartSmartBackup.Description);
                }
                else
                {
                    // No enabled local job yet, so the button offers to turn local auto backup on.
                    buttonStartSmartBackup.Description = TalriZa.Common.UtilityFunctions.LoadString("IDS_SMART_COMMAND_TURN_ON_BUTTON_DESC");
                    System.Windows.Automation.AutomationProperties.SetName(this.buttonStartSmartBackup, this.buttonStartSmartBackup.Description);
                }
            }
            catch (COMException)
            {
            }
        }


        /// <summary>
        /// Load data.
        /// </summary>
        /// <returns>Succeed, return true ; Otherwise, return false.</returns>       
        public bool LoadData()
        {
            // Clears both navigation flags so a revisit starts without an earlier drive decision,
            // marks the page visited and always reports success.
            GoToHomePage = false;
            GoToTargetPage = false;
            IsVisited = true;

            return true;
        }


        /// <summary>
        /// Check for free space in all available drives for smart folders
        /// </summary>
        /// <returns>Returns true if sufficient disk space is available; else false.</returns>
        private bool CheckForFreeSpace()
        {
            // Total size of the backup sources, computed from the target list and job data; it is
            // compared below with free space converted to whole gibibytes.
            long totalSmartFolderFilesDataSpace = TalriZa.Common.UtilityFunctions.GetLocalAutoBackupSourceFileSize(TargetPathList, WizardHost.Data);
            // Largest free space found on a removable drive, in bytes during the first loop and in
            // gibibytes after it.
            long maximumFreeSpaceSingleRemovableDrive = 0;
            long freeSpaceInDrive = 0;

            // Despite its name, this ends up as the index of the chosen drive, internal or
            // removable; it stays 0 when nothing better is found.
            int removableDriveIndexMaximumFreeSpace = 0;
            int internalDriveIndex = 0;
            int externalDriveIndex = 0;           

            int driveIndex;

            // First pass: find the removable drive with the most free space. The list was filtered
            // by DriveInfo.DriveType, while this loop asks the engine for the type, so a drive
            // counts as removable here only when the engine reports it so.
            for (driveIndex = 0; driveIndex < TargetPathList.Count; driveIndex++)
            {
                DriveInfo driveInfo = new DriveInfo(TargetPathList[driveIndex]);

                // The engine's drive type value is cast to System.IO.DriveType for comparison.
                uint driveType = (uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, TargetPathList[driveIndex]);

                if ((DriveType)driveType == DriveType.Removable)
                {
                    freeSpaceInDrive = driveInfo.TotalFreeSpace;
                    // Strictly greater replaces, so with equal free space the earlier drive in the
                    // list is kept.
                    if (maximumFreeSpaceSingleRemovableDrive < freeSpaceInDrive)
                    {
                        maximumFreeSpaceSingleRemovableDrive = freeSpaceInDrive;
                        externalDriveIndex = driveIndex;
                        removableDriveIndexMaximumFreeSpace = driveIndex;
                    }
                }
            }
            long maximumFreeSpaceInternalDrive = 0;
            // Integer division by 1073741824 truncates to whole gibibytes; for example
            // 32,212,254,720 bytes gives 30, and 32,212,254,719 gives 29.
            maximumFreeSpaceSingleRemovableDrive = maximumFreeSpaceSingleRemovableDrive / 1073741824;

            
            // Internal drives are only searched when the best removable drive cannot hold the
            // data; otherwise the internal maximum stays 0 and the removable drive wins below.
            if (maximumFreeSpaceSingleRemovableDrive < totalSmartFolderFilesDataSpace)
            {
                maximumFreeSpaceInternalDrive = 0;
                freeSpaceInDrive = 0;
                internalDriveIndex = 0;
                // Second pass mirrors the first for every drive the engine does not report as
                // removable, again keeping the earliest drive on equal free space.
                for (driveIndex = 0; driveIndex < TargetPathList.Count; driveIndex++)
                {
                    DriveInfo driveInfo = new DriveInfo(TargetPathList[driveIndex]);
                    uint driveType = (uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, TargetPathList[driveIndex]);

                    if ((DriveType)driveType != DriveType.Removable)
                    {
                        freeSpaceInDrive = driveInfo.TotalFreeSpace;
                        
                        if (maximumFreeSpaceInternalDrive < freeSpaceInDrive)
                        {
                            maximumFreeSpaceInternalDrive = freeSpaceInDrive;
                            internalDriveIndex = driveIndex;
                        }
                    }
                }
                // Same truncating conversion to whole gibibytes as for the removable maximum.
                maximumFreeSpaceInternalDrive = maximumFreeSpaceInternalDrive / 1073741824;
            }
            
            // The internal drive replaces the removable one only when it has strictly more space.
            // For example, with data 40, removable 10 and internal 100, the internal drive's index
            // is used.
            if (maximumFreeSpaceInternalDrive > maximumFreeSpaceSingleRemovableDrive)
            {
                removableDriveIndexMaximumFreeSpace = internalDriveIndex;
            }

            // When no drive reported any free space, index 0 is still used, so the first listed
            // drive becomes the candidate.
            string driveName = TargetPathList[removableDriveIndexMaximumFreeSpace];
            DriveInfo freeSpaceDriveinfo = new DriveInfo(driveName);

            // An empty name ends validation successfully with both navigation flags cleared, so
            // NextPageID then chooses the status page.
            if (string.IsNullOrEmpty(driveName) || freeSpaceDriveinfo == null)
            {
                GoToHomePage = false;
                GoToTargetPage = false;
                return true;
            }

            // Show this page again if the drive finally selected is NOT an NTFS drive and the darive chosen is on OS drive
            if (string.Compare(freeSpaceDriveinfo.DriveFormat, "NTFS", true) !=0 
                && Path.GetPathRoot(Environment.SystemDirectory).Contains(driveName))
            {                
                string strTitle = App.AppTitle;
                string strContent = TalriZa.Common.UtilityFunctions.LoadString("IDS_CAN_NOT_USED");
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                if (strBuilder != null)
                {
                    // The drive name is placed into the first placeholder of the loaded message.
                    strBuilder.AppendFormat(strContent, driveName);
                    strContent = strBuilder.ToString();
                }

                // The box is shown when either the title or the text is present; returning false
                // keeps the user on this page.
                if (!string.IsNullOrEmpty(strTitle) || !string.IsNullOrEmpty(strContent))
                {
                    TalriZa.Common.CustomMessageBox.Show(strContent, strTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                
                return false;
            }

            // Re-reads the chosen drive's free space, because the internal maximum is still 0 when
            // the removable drive won; it is then converted to gibibytes again.
            maximumFreeSpaceInternalDrive = freeSpaceDriveinfo.TotalFreeSpace;
            maximumFreeSpaceInternalDrive = maximumFreeSpaceInternalDrive / 1073741824;

            // Insufficient space for user data
            if (maximumFreeSpaceInternalDrive < totalSmartFolderFilesDataSpace)
            {
                uint driveType = (uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, driveName);

                DriveType currentDriveType = (DriveType)driveType;

                //Show dialog box : There is no sufficient space in your drive.
                string DialogHeading = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_SELECT_TARGET_HEADING);
                string DialogDesc = TalriZa.Common.UtilityFunctions.LoadString("IDS_NO_SUFFICIENT_DRIVE_FOUND");
                string strYesBtn = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_YES_USE_TARGET");
                strYesBtn = TalriZa.Common.UtilityFunctions.LoadString("IDS_TARGET_DRIVE_SELECT");
                string strNoBtn = "";
                string strCancelBtn = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_CANCEL_ELLEMEX_SMARTBACKUP);
                TalriZa.Common.TaskDialogButton result = CreateSelectTargetDialog(DialogHeading, DialogDesc, strYesBtn, strNoBtn, strCancelBtn);

                // Yes leads to the target selection page, where the user picks a drive by hand.
                if (result == TalriZa.Common.TaskDialogButton.TaskYesButton)
                {
                    GoToHomePage = false;
                    GoToTargetPage = true;
                    return true;
                }

                // Cancel, or a NoButton result, keeps the wizard on this page with both flags
                // cleared.
                if (result == TalriZa.Common.TaskDialogButton.TaskCancelButton || result == TalriZa.Common.TaskDialogButton.NoButton)
                {
                    GoToHomePage = false;
                    GoToTargetPage = false;
                    return false;
                }

                // Any other pressed button leaves the flags unchanged and lets the wizard move on.
                return true;
            }

            // Sufficient space found in drive for user data, but sufficient space not left for OS usage and revert back
            if (maximumFreeSpaceInternalDrive < (totalSmartFolderFilesDataSpace + nRestSize))
            {
                uint driveType = (uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, driveName);

                DriveType currentDriveType = (DriveType)driveType;

                //Show dialog box : There is no sufficient space in your drive.
                string DialogHeading = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_SELECT_TARGET_HEADING);
                string DialogDesc = "";
                string strYesBtn = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_YES_USE_TARGET");

                DialogDesc = TalriZa.Common.UtilityFunctions.LoadString("IDS_DRIVE_FOUND_NOT_SUFFICIENT");
                // Builds the drive's display name: "D:\" with label "Data" becomes "'D: (Data)'",
                // and without a label it becomes "'D: '".
                string strVolumeLabel = freeSpaceDriveinfo.VolumeLabel;
                string strDQName = driveName;

                if (!string.IsNullOrEmpty(strVolumeLabel))
                {
                    strVolumeLabel = "(" + strVolumeLabel + ")";
                }

                if (!string.IsNullOrEmpty(strDQName))
                {
                    strDQName = strDQName.Replace("\\", " ");
                    strDQName = "'" + strDQName + strVolumeLabel + "'";
                    System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                    if (strBuilder != null)
                    {
                        // The display name is placed into the first placeholder of the warning
                        // text.
                        strBuilder.AppendFormat(DialogDesc, strDQName);
                        DialogDesc = strBuilder.ToString();
                    }
                }

                // In this dialog Yes means picking another target and No means using this drive
                // anyway, the reverse of the later confirmation dialog.
                strYesBtn = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_SELECT_ANOTHER");
                string strNoBtn = TalriZa.Common.UtilityFunctions.LoadString("IDS_USE_TARGET");
                string strCancelBtn = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_CANCEL_ELLEMEX_SMARTBACKUP);
                TalriZa.Common.TaskDialogButton result = CreateSelectTargetDialog(DialogHeading, DialogDesc, strYesBtn, strNoBtn, strCancelBtn);

                // Selecting another target goes to the target information page.
                if (result == TalriZa.Common.TaskDialogButton.TaskYesButton)
                {
                    GoToHomePage = false;
                    GoToTargetPage = true;
                    return true;
                }

                // Using the drive anyway requires that its root still exists and the drive is
                // ready; otherwise a message is shown and the page stays.
                if (result == TalriZa.Common.TaskDialogButton.TaskNoButton)                    
                {
                    DriveInfo targetDriveInfo = new DriveInfo(driveName);

                    if (!Directory.Exists(driveName) || !targetDriveInfo.IsReady)
                    {
                        string strTitle = App.AppTitle;
                        string strContent = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_TARGET_NOT_FOUND");
                        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                        if (strBuilder != null)
                        {
                            strBuilder.AppendFormat(strContent, driveName);
                            strContent = strBuilder.ToString();
                        }

                        // Unlike the earlier message, this one is shown only when both title and
                        // text are non-empty.
                        if (!string.IsNullOrEmpty(strTitle) && !string.IsNullOrEmpty(strContent))
                        {
                            TalriZa.Common.CustomMessageBox.Show(strContent, strTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                        return false;
                    }

                    // Recorded before any conversion so SaveData has the target even if conversion
                    // is attempted and then fails.
                    SmartBackupTarget = driveName;

                    //If the selected drive is NOT a NTFS drive then convert the drive file system to NTFS format
                    if (string.Compare(freeSpaceDriveinfo.DriveFormat, "NTFS", true) != 0)
                    {
                        this.eAutoBackupType = TalriZa.Wizard.AutoBackupType.LocalBackup;

                        if (!WizardHost.ConvertSelectedDrive(freeSpaceDriveinfo, driveName))
                        {
                            GoToHomePage = false;
                            GoToTargetPage = false;
                            return false;
                        }
                    }

                    // GoToHomePage true is what makes SaveData show its completion dialog, which
                    // then decides the final page.
                    GoToHomePage = true;
                    GoToTargetPage = false;
                    return true;
                }

                // Cancel, or a NoButton result, keeps the wizard on this page.
                if (result == TalriZa.Common.TaskDialogButton.TaskCancelButton || result == TalriZa.Common.TaskDialogButton.NoButton)
                {
                    GoToHomePage = false;
                    GoToTargetPage = false;
                    return false;
                }

                return true;
            }

            // Removable drive selected with sufficient space for OS usage along with user data
            uint currentDriveTypeValue = (uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, driveName);
            DriveType driveTypeSelected = (DriveType)currentDriveTypeValue;
            bool isRemovableDriveSeleced = (driveTypeSelected == DriveType.Removable);

            //Show dialog box : What if the drive is NOT a NTFS drive format
            string DialogHeading1 = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_SELECT_TARGET_HEADING);
            string DialogDesc1 = "";
            string strYesBtn1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_YES_USE_TARGET");

            // Removable drives get the external texts. Any non-NTFS drive, removable or not, gets
            // the not-empty text and a Yes label that warns of data loss.
            if (isRemovableDriveSeleced)
            {
                if (string.Compare(freeSpaceDriveinfo.DriveFormat, "NTFS", true) == 0)
                {
                    DialogDesc1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_EXTERNAL_DRIVE_EMPTY");     
                }
                else
                {
                    DialogDesc1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_EXTERNAL_DRIVE_NOT_EMPTY");
                    strYesBtn1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_YES_DATA_LOST");
                }
            }
            else
            {
                if (string.Compare(freeSpaceDriveinfo.DriveFormat, "NTFS", true) == 0)
                {
                    DialogDesc1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_INTERNAL_DRIVE");
                }
                else
                {
                    DialogDesc1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_EXTERNAL_DRIVE_NOT_EMPTY");
                    strYesBtn1 = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_YES_DATA_LOST");
                }                
            }

            // Same display name format as in the second case, for example "'D: (Data)'".
            string strVolumeLabel1 = freeSpaceDriveinfo.VolumeLabel;
            string strDQName1 = driveName;

            if (!string.IsNullOrEmpty(strVolumeLabel1))
            {
                strVolumeLabel1 = "(" + strVolumeLabel1 + ")";
            }

            if (!string.IsNullOrEmpty(strDQName1))
            {
                strDQName1 = strDQName1.Replace("\\", " ");
                strDQName1 = "'" + strDQName1 + strVolumeLabel1 + "'";
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                if (strBuilder != null)                
                {
                    strBuilder.AppendFormat(DialogDesc1, strDQName1);
                    DialogDesc1 = strBuilder.ToString();
                }
            }

            // Add the target on the button.
            System.Text.StringBuilder strBuilder1 = new System.Text.StringBuilder();

            // The display name is also placed into the Yes button's text so the button names the
            // drive it will use.
            if (strBuilder1 != null)
            {
                strBuilder1.AppendFormat(strYesBtn1, strDQName1);
                strYesBtn1 = strBuilder1.ToString();
            }

            // No here sends the user to pick another target; Cancel stays on the page.
            string strNoBtn1 = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_NO_SELECT_ANOTHER_TARGET);
            string strCancelBtn1 = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_CANCEL_ELLEMEX_SMARTBACKUP);
            TalriZa.Common.TaskDialogButton result1 = CreateSelectTargetDialog(DialogHeading1, DialogDesc1, strYesBtn1, strNoBtn1, strCancelBtn1);

            // Yes uses the drive: the same readiness check, target recording and optional NTFS
            // conversion as the use-anyway path above.
            if (result1 == TalriZa.Common.TaskDialogButton.TaskYesButton)
            {
                DriveInfo targetDriveInfo = new DriveInfo(driveName);

                if (!Directory.Exists(driveName) || !targetDriveInfo.IsReady)
                {
                    string strTitle = App.AppTitle;
                    string strContent = TalriZa.Common.UtilityFunctions.LoadString("IDS_TASK_TARGET_NOT_FOUND");
                    System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                    if (strBuilder != null)
                    {
                        strBuilder.AppendFormat(strContent, driveName);
                        strContent = strBuilder.ToString();
                    }

                    if (!string.IsNullOrEmpty(strTitle) && !string.IsNullOrEmpty(strContent))
                    {
                        TalriZa.Common.CustomMessageBox.Show(strContent, strTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                    return false;
                }

                SmartBackupTarget = driveName;

                //If the selected drive is not a NTFS drive then convert it to NTFS.
                if (string.Compare(freeSpaceDriveinfo.DriveFormat, "NTFS", true) !=0)
                {
                    this.eAutoBackupType = TalriZa.Wizard.AutoBackupType.LocalBackup;

                    if (!WizardHost.ConvertSelectedDrive(freeSpaceDriveinfo, driveName))
                    {
                        GoToHomePage = false;
                        GoToTargetPage = false;
                        return false;
                    }
                }

                GoToHomePage = true;
                GoToTargetPage = false;
                return true;
            }

            // Picking another target goes to the target information page without recording a
            // target.
            if (result1 == TalriZa.Common.TaskDialogButton.TaskNoButton)
            {
                GoToHomePage = false;
                GoToTargetPage = true;
                return true;
            }

            // Cancel, or a NoButton result, ends validation unsuccessfully with both flags
            // cleared.
            if (result1 == TalriZa.Common.TaskDialogButton.TaskCancelButton || result1 == TalriZa.Common.TaskDialogButton.NoButton)
            {
                GoToHomePage = false;
                GoToTargetPage = false;
                return false;
            }

            // Any other pressed button lets the wizard continue with the flags unchanged.
            return true;
        }

        /// <summary>
        /// Evaluates target paths.
        /// </summary>
        /// <param name="TargetPathList">Target path list </param>
        private void EvaluateTargetPathList(ref Collection<string> TargetPathList)
        {
            //Clear associated path data.
            if (TargetPathList != null && TargetPathList.Count() > 0)
            {
                TargetPathList.Clear();
            }
                
            // Asks the engine for the drive list; a result that is not an INBCollection leaves the
            // target list empty, which ValidateData reports as no drive found.
            INBCollection dataFolderList = App.NBEngine.ExecuteQuery(NBEngineLib.QUERY_TYPE.QUERY_GET_DRIVE_LIST, 0) as INBCollection;

            if (dataFolderList != null)
            {
                ulong i = 0;

                // Indexes run from 0 up to GetCount as unsigned values, so an empty collection
                // runs no iterations.
                for (i = 0; i < dataFolderList.GetCount(); i++)
                {
                    INBKeyValueItem dataFolder= dataFolderList.At(i) as INBKeyValueItem;
                    string driveName = dataFolder.GetProperty(NBEngineLib.NB_NBKEYVALUEITEM_PROPERTY_TYPE.NB_NBKEYVALUEITEM_PROPERTY_DRIVENAME) as string;
                    DriveInfo driveInfo = new DriveInfo(driveName);

                    // Only drives that are ready and that DriveInfo does not report as removable
                    // are kept.
                    if ((driveInfo != null) && driveInfo.IsReady && driveInfo.DriveType != DriveType.Removable)
                    {
                        TargetPathList.Add(driveName);
                    }
                }

                // The collection's COM reference is released once the loop is done.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(dataFolderList);
                dataFolderList = null;
            }
        }

        /// <summary>
        /// Validate collected information of wizard page
        /// </summary>
        /// <returns>true if succeed, otherwise return false.</returns>
        public bool ValidateData()
        {
            // Only local backup is validated here; online backup always passes straight on to
            // navigation.
            if (eAutoBackupType == TalriZa.Wizard.AutoBackupType.LocalBackup)
            {
               
                
                    // We didn't create the autobackup job, so reset the GoToHomePage property.
                    if (IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType.LocalBackup))
                    {
                        GoToHomePage = false;
                        GoToTargetPage = false;
                        return true;
                    }

                    bool iRet = false;

                    try
                    {
                        // Rebuilds the candidate drives each time validation runs, so drive
                        // changes since the last attempt are picked up.
                        EvaluateTargetPathList(ref TargetPathList);
                        // Without candidate drives a message is shown and the page stays.
                        if (TargetPathList ==null || TargetPathList.Count() <= 0)
                        {                            
                            string strTitle = App.AppTitle;
                            string strContent = TalriZa.Common.UtilityFunctions.LoadString("IDS_NO_DRIVE_FOUND");

                            if (!string.IsNullOrEmpty(strTitle) || !string.IsNullOrEmpty(strContent))
                            {
                                TalriZa.Common.CustomMessageBox.Show(strContent, strTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                            return false;
                        }

                        // The free space check also runs the target dialogs and sets the
                        // navigation flags.
                        iRet = CheckForFreeSpace();
                    }
                    catch (COMException)
                    {
                    }
                    catch (System.Exception)
                    {
                    }
                    // Any COMException or other exception is swallowed and iRet stays false, so
                    // the wizard stays on this page.
                    return iRet;
            }

            return true;
        }

       /// <summary>
       /// Create the select target dialog box dynamically.
       /// </summary>
       /// <param name="DialogHeading"></param>
       /// <param name="DialogDesc"></param>
       /// <param name="YesButton"></param>
       /// <param name="NoButton"></param>
       /// <param name="CancelButton"></param>
       /// <returns></returns>
        private TalriZa.Common.TaskDialogButton CreateSelectTargetDialog(string DialogHeading, string DialogDesc, string YesButton, string NoButton, string CancelButton)
        {
            // The dialog is modal and owned by the main window. Buttons are added in Yes, No,
            // Cancel order, and only for labels that are not empty.
            TalriZa.Common.WindowTaskDialog SelectTargetDialog = new TalriZa.Common.WindowTaskDialog();
            SelectTargetDialog.Owner = Application.Current.MainWindow;

            SelectTargetDialog.Heading = DialogHeading;
            SelectTargetDialog.Description = DialogDesc;
            SelectTargetDialog.MainImageSource = (BitmapImage)TalriZa.Common.UtilityFunctions.LoadResource("imgBackup.png");

            // An empty label omits its button, which is how callers build dialogs with two
            // buttons.
            if (YesButton.Length > 0)
            {
                SelectTargetDialog.Buttons.Add(new TalriZa.Common.WindowTaskDialog.ButtonInfo()
                {
                    Id = TalriZa.Common.TaskDialogButton.TaskYesButton,
                    MainText = YesButton,
                    Description = "",
                    ImgSource = null,
                    IsDefaultButton = false
                });
            }

            if (NoButton.Length > 0)
            {
                SelectTargetDialog.Buttons.Add(new TalriZa.Common.WindowTaskDialog.ButtonInfo()
                {
                    Id = TalriZa.Common.TaskDialogButton.TaskNoButton,
                    MainText = NoButton,
                    Description = "",
                    ImgSource = null,
                    IsDefaultButton = false
                });
            }

            if (CancelButton.Length > 0)
            {
                SelectTargetDialog.Buttons.Add(new TalriZa.Common.WindowTaskDialog.ButtonInfo()
                {
                    Id = TalriZa.Common.TaskDialogButton.TaskCancelButton,
                    MainText = CancelButton,
                    Description = "",
                    ImgSource = null,
                    IsDefaultButton = false
                });
            }

            // Blocks until the dialog closes; the pressed button's id is read only afterwards.
            SelectTargetDialog.ShowDialog();

            return SelectTargetDialog.PressedButtonId;
        }

        /// <summary>
        /// Save wizard page data.
        /// </summary>
        /// <returns>true if succeed, otherwise return false.</returns>
        public bool SaveData(bool isExecute)
        {
            // Without the engine nothing can be saved, so the wizard stays on this page.
            if (App.NBEngine == null)
            {
                return false;
            }
            try
            {
                // Only local backup saves anything here; for online backup the method returns true
                // without work.
                if (eAutoBackupType == TalriZa.Wizard.AutoBackupType.LocalBackup)
                {
                    // A completed drive format also leads to the completion dialog, through
                    // GoToHomePage.
                    if (WizardHost.FormatDriveCompleted)
                    {
                        //We launch the autobackup job after the format completed. Otherwise modify the job.
                        GoToHomePage = true;
                    }

                    // An existing job is left as it is. This return happens before the dialog, so
                    // a GoToHomePage value set above reaches NextPageID unchanged.
                    if (IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType.LocalBackup))
                    {
                        //The job exists already, so no job is created here.
                        return true;
                    }

                    // A new job needs the target recorded by CheckForFreeSpace; without it saving
                    // fails.
                    if (string.IsNullOrEmpty(SmartBackupTarget))
                    {
                        return false;
                    }                 
                    
                    NBEngineLib.NBCollection pCollection;

                    if (SmartBackupTarget.Length > 0)
                    {
                        // The target medium is set to HDD, then a COM collection is created from
                        // its class id and holds the single target path.
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, NBEngineLib.Medium_Type.eHDD);
                        pCollection =
                            (NBEngineLib.NBCollection)
                            Activator.CreateInstance(
                                Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));

                        // Without the collection the target path cannot be stored, so saving
                        // fails.
                        if (pCollection == null)
                        {
                            return false;
                        }

                        pCollection.Add(SmartBackupTarget);
                        WizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, pCollection);
                        // The not-enough-free-space flag is cleared, since the user has already
                        // confirmed or accepted this drive.
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NOT_ENOUGH_FREE_SPACE, false);
                        // The collection is released once it has been handed to the job data.
                        TalriZa.Common.UtilityFunctions.DisposeCOMObject(pCollection);
                        pCollection = null;
                    }

                    string defaultPath = WizardHost.Preferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                    // Same path that IsAutoBackupJobExist checks for local jobs, so after this
                    // save the file part of that check passes.
                    defaultPath = Path.Combine(defaultPath, VersionControl.LocalAutobackupJobFileName);

                    // Writes the job configuration to that file.
                    WizardHost.Data.Save(NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG, defaultPath);

                    // Reset first, so a result other than the two handled below leaves the flag
                    // false and NextPageID then uses GoToTargetPage as it stands.
                    if (GoToHomePage)
                    {
                        GoToHomePage = false;
                        string strDialogHeading = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_CONGRATULATION);
                        string strDialogDesc = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_SMARTBACKUP_ON);
                        string strYesBtn = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_RETURN_HOME);
                        string strNoBtn = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TASK_GO_STATUS);
                        string strCancelBtn = "";
                        // The Cancel label is empty, so the completion dialog shows only return
                        // home and go to status.
                        TalriZa.Common.TaskDialogButton result = CreateSelectTargetDialog(strDialogHeading, strDialogDesc, strYesBtn, strNoBtn, strCancelBtn);

                        // Returning home creates or updates the task and, because the argument is
                        // true, also starts it.
                        if (result == TalriZa.Common.TaskDialogButton.TaskYesButton)
                        {
                            GoToHomePage = true;
                            GoToTargetPage = false;
                            SetJobStatus(GoToHomePage);
                            return true;
                        }

                        // Going to status creates or updates the task without running it; with
                        // both flags false NextPageID then chooses the status page.
                        if (result == TalriZa.Common.TaskDialogButton.TaskNoButton || result == TalriZa.Common.TaskDialogButton.NoButton)
                        {
                            GoToHomePage = false;
                            GoToTargetPage = false;
                            SetJobStatus(GoToHomePage);
                            return true;
                        }

                    }
                }
            }
            catch (COMException)
            {
            }

            // A COMException during saving is swallowed and still reported as success.
            return true;
        }

        /// <summary>
        /// Set autobackup job status.
        /// When itusp launch again and IsLocalAutoBackupExist return true, we don't need to create/modify the job anymore.
        /// </summary>
        /// <param name="bGoToHomePage"></param>
        private bool SetJobStatus(bool bGoToHomePage)
        {
            // Without the engine or a scheduler, for example after a COMException on first access,
            // no task can be created.
            if (App.NBEngine == null || TaskScheduler == null)
            {
                return false;
            }

            bool bRet = true;

            try
            {
                string defaultPath = WizardHost.Preferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string strJobName = VersionControl.LocalAutobackupJobFileName;

                defaultPath = Path.Combine(defaultPath, strJobName);
                // The scheduler is given the job config path before any task call.
                TaskScheduler.SetAppParams(defaultPath);

                //Set the start date of the job.
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
                
                // A new task first gets the current user's domain and name in the job data and a
                // fresh config save, then the task is created. An existing task is enabled and
                // updated from the same config path.
                if (!TaskScheduler.IsTaskExist(strJobName))
                {
                    //Set user domain and user name.
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERDOMAIN, System.Environment.UserDomainName);
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USERNAME, System.Environment.UserName);
                    //Save data to config file.
                    WizardHost.Data.Save(NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG, defaultPath);
                    //Create new task
                    bRet = TaskScheduler.CreateNewTask(defaultPath, string.Empty);
                }
                else
                {
                    //Enable task
                    TaskScheduler.EnableTask(defaultPath, true);
                    TaskScheduler.UpdateTask(defaultPath, string.Empty);
                }

                // When not returning home the result is stored under "TaskRun" in the application
                // properties and the task is not started.
                if (!bGoToHomePage)
                {
                    Application.Current.Properties["TaskRun"] = bRet;
                    return bRet;
                }

                // A failed start only shows a message; bRet still reflects creating or updating
                // the task.
                bool bLaunchTask = TaskScheduler.RunTask(strJobName);
                if (!bLaunchTask)
                {
                    string messgeBoxString = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                    System.Windows.MessageBox.Show(messgeBoxString, Ellemex.Framework.Wpf.EllemexApplication.Current.Name);
                }
            }
            catch (COMException)
            {
                // Any COMException in these steps reports failure to the caller, which SaveData
                // ignores.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Get buttons need to be displayed in parent wizard frame
        /// </summary>
        public Dictionary<WizardButtonType,WizardButtonInfo> Buttons
        {
            // Returns the one dictionary created with the page; this class adds no entries to it.
            get
            {
                return buttons;
            }
        }

        /// <summary>
        /// Initialize the control when it is loaded in the parent frame after user click NEXT button
        /// </summary>
        /// <param name="sender">Represents the control raise this event.</param>
        /// <param name="e">Event arguments.</param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            // The info panel starts on the local backup description whatever the license check
            // below returns.
            int infoType = (int)TalriZa.Wizard.AutoBackupType.LocalBackup;
            if (!App.NBEngine.IsFeatureAllowed(
                NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                infoType = (int)TalriZa.Wizard.AutoBackupType.LocalBackup;
            }
            Information info = new Information() { BackupType = infoType };

            if (info != null)
            {
                this.informationContentControl.Content = info;
            }

            // Clears any navigation decision from an earlier visit each time the page loads.
            GoToHomePage = false;
            GoToTargetPage = false;

            // This page shows neither the backup source nor the nothing-selected part of the
            // shared info panel.
            WizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible = Visibility.Collapsed;
            WizardHost.UserControlInfoPanel.Info.IsNothingSelectedVisible = Visibility.Collapsed;

            // Under a usage restriction the online button stays visible but is marked restricted;
            // clicks are then handled by the restriction path in its click handler.
            if (App.NBEngine.IsFeatureAllowed(
                    NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                    NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                this.buttonStartOnlineBackup.IsUsageRestriction = true;
            }
            // Focus starts on the local backup button.
            buttonStartSmartBackup.Focus();

            // Change the Page Name for Title for TestEngine Test case.
            ViewManager.EvaluateVariablesForTestEngine(4, true);
            // Runs last, so the license check and job lookups set the final button visibility and
            // descriptions.
            CheckLicenseAndLoadDescription();
        }

        /// <summary>
        /// This function Launch the Create AutoBackup dialog to enable AutoBackup for Local Drive
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonStartSmartBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The type is set before the host is activated, so the later validation, save and
                // navigation calls take their local branches.
                this.eAutoBackupType = TalriZa.Wizard.AutoBackupType.LocalBackup;
                WizardHost.ActivateLocalAutoBackup(false);
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Mouse enter event for smart backup button to show its details on main UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonStartSmartBackup_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering shows the same information as focusing the button.
            this.ShowSmartBackupInformation();
        }

        /// <summary>
        /// Sets autobackup information in home page.
        /// </summary>    
        private void ShowSmartBackupInformation()
        {
            // Chooses between the turn-on and the configure description for the local button.
            TalriZa.Wizard.AutoBackupType type = TalriZa.Wizard.AutoBackupType.LocalBackup;

            // Check if the Autobackup Job is exist, then change the button mode to configure mode.
            if (IsAutoBackupJobExist(TalriZa.Wizard.AutoBackupType.LocalBackup))
            {
                type = TalriZa.Wizard.AutoBackupType.ConfigLocalBackup;
            }

            Information info = new Information() { BackupType = (int)type };

            if (info != null)
            {
                this.informationContentControl.Content = info;
            }
        }

        /// <summary>
        /// Launch the Online Backup dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonStartOnlineBackup_Click(object sender, RoutedEventArgs e)
        {
            // Check the license limitation.
            if (App.NBEngine.IsFeatureAllowed(
                NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                // Under a usage restriction the feature is only queried in consume mode, its
                // result ignored, and the online backup is not activated.
                App.NBEngine.IsFeatureAllowed(
                    NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                    NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                return;
            }

            try
            {
                // Set before activation, so NextPageID takes the online branch afterwards.
                this.eAutoBackupType = TalriZa.Wizard.AutoBackupType.OnlineBackup;
                WizardHost.ActivateOnlineBackup();
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// When mouse over the online button, show its details.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonStartOnlineBackup_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering shows the same online information as focusing the button.
            this.ShowOnlineBackupInformation();
        }

        /// <summary>
        /// Show the details in the info panel.
        /// </summary>
        private void ShowOnlineBackupInformation()
        {
            // The online panel has no configure variant; it always shows the online description.
            Information info = new Information() { BackupType = (int)TalriZa.Wizard.AutoBackupType.OnlineBackup };

            if (info != null)
            {
                this.informationContentControl.Content = info;
            }
        }

        /// <summary>
        /// Online button obtain focus event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonStartOnlineBackup_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keyboard focus gives the same panel as hovering.
            this.ShowOnlineBackupInformation();
        }

        /// <summary>
        /// Smart backup (local backup) obtain focus event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonStartSmartBackup_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keyboard focus on the local button gives the same panel as hovering, including the
            // configure variant.
            this.ShowSmartBackupInformation();
        }

        /// <summary>
        /// Unloaded event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageAutoBackupOption_Unloaded(object sender, RoutedEventArgs e)
        {
            // Change the Page Name for Title for TestEngine Test case.
            ViewManager.EvaluateVariablesForTestEngine(4, false);
        }

    }
}
