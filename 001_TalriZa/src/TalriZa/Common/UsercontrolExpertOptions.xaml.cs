/*
 * A WPF user control that shows the advanced settings of a backup or restore wizard job as tabs
 * and moves them between its controls and the host's job data. The host sets WizardHost first.
 * LoadData then hides the tabs that do not fit the wizard type and fills each tab still visible
 * from the job data. ValidateData clamps or checks the input and asks for logon credentials, and
 * SaveData plus SaveSplitInfo write the visible tabs back to wizardHost.Data. Email notification
 * keeps a row list whose first row stands for all events; check handlers guarded by
 * isAlreadyUpdated open an edit dialog, keep a checked count and copy recipients between rows and
 * that first row, while file filters live in two parallel collections inside one shared
 * FilterData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalriZa.Filters;
using TalriZa.GlobalOptions.ViewModels;
using TalriZa.MediaLib;
using TalriZa.Common.Extensions;
using TalriZa.Wizard;
using NBEngineLib;
using Forms = System.Windows.Forms;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for UserControlExpertOptions.xaml
    /// </summary>
    public partial class UserControlExpertOptions : UserControl, IDisposable
    {
        #region Definition(Macros)
        /// <summary>
        /// Bounds for the split size the user types, applied in ValidateData: at least 50 MB, at
        /// most 2048 GB or 2 TB. The MB upper bound is written inline there as 2097152, which is 2
        /// × 1024 × 1024 MB, the same 2 TB as MaxArchiveSizeInTB.
        /// </summary>
        const Int64 MinArchiveSizeInMB = 50;
        const Int64 MaxArchiveSizeInGB = 2048;
        const Int64 MaxArchiveSizeInTB = 2;
        #endregion

        #region Declarations
        /// <summary>
        /// Byte counts of one KB, MB, GB and TB, each 1024 times the one before. The job data keeps
        /// the maximum archive size in KB, so LoadData multiplies it by KBSize to get bytes before
        /// comparing with GBSize and TBSize, and SaveSplitInfo multiplies the typed number by
        /// KBSize, MBSize or GBSize to turn MB, GB or TB into KB.
        /// </summary>
        private const long KBSize = 1024;
        private const long MBSize = 1048576;
        private const long GBSize = 1073741824;
        private const long TBSize = 1099511627776;
        /// <summary>
        /// Email accounts from the preferences. Entry i matches item i of comboBoxEmailProfile, and
        /// SaveData reads the profile at the combo's selected index, so any account added to the
        /// combo must also be appended here in the same order, as LoadEmailEventsFromJobData and
        /// buttonCreateNewAccount_Click do. Released in Dispose and DisposeObject.
        /// </summary>
        private NBCollection nbEmailProfileColl = null;
        /// <summary>
        /// Event list returned by the engine query in LoadData. The rows in emailEvents hold
        /// profiles taken from it, so it is kept until Dispose or DisposeObject releases it.
        /// </summary>
        private NBCollection nbEmailEventColl = null;        
        /// <summary>
        /// Rows of the email event list. Row 0 is the all-information row built by hand in
        /// LoadData; rows 1 and up are the engine's events, and the loops that count, match or save
        /// checked events start at 1 to skip row 0.
        /// </summary>
        private readonly List<EmailEvents> emailEvents = new List<EmailEvents>();
        /// <summary>
        /// Scratch list that MakeCheckedEmailEventList rebuilds just before SaveData turns it into
        /// the array stored on the email profile.
        /// </summary>
        private readonly ArrayList selEmailEventsList = new ArrayList();
        /// <summary>
        /// How many real events (rows 1 and up) are checked. When it reaches emailEvents.Count - 1,
        /// row 0 is checked as well; in the Unchecked handler, dropping below that clears row 0.
        /// </summary>
        private int selNoOfEmailEvents = 0;
        private IWizardHost wizardHost = null;
        private NBBackupType _currentSelectedBackupType;
        /// <summary>
        /// Re-entrancy guard. While it is true, checkBoxEmailEvent_Checked and
        /// checkBoxEmailEvent_Unchecked return at once, so setting IsChecked from code neither
        /// opens the event dialog nor changes the counter a second time.
        /// </summary>
        private bool isAlreadyUpdated = false;
        /// <summary>
        /// Timestamp in milliseconds of the first key of the current type-ahead sequence in the
        /// email list; 0 means no sequence is running.
        /// </summary>
        private int lastTimestamp = 0;
        /// <summary>
        /// Set when Ctrl is pressed in the filter list, so that a later numeric-keypad Add resizes
        /// the columns.
        /// </summary>
        private bool bUpdateWidth = false;

        #region Writting Speed
        /// <summary>
        /// One entry of the writing-speed combo: the display text, the engine speed object that
        /// SaveData stores (null for the Auto entry) and a bracketed disc-type label.
        /// </summary>
        private class WritingSpeed
        {
            public string WrittingSpeed { get; set; }
            public ISCSIDeviceSpeed DeviceSpeed { get; set; }
            public string Type { get; set; }
        };
        /// <summary>
        /// Bound to comboBoxWritingSpeed once in the constructor. LoadSpeedForOpticalDevices clears
        /// and refills it in place, and the combo follows without being rebound.
        /// </summary>
        private readonly ObservableCollection<WritingSpeed> WrittingSpeedList = new ObservableCollection<WritingSpeed>();
        #endregion
        /// <summary>
        /// Holds the job's filters twice, in step: FiltersCollection of display items for the list
        /// view and ComFiltersColl of engine profiles. The create, media-library and remove paths
        /// change both, and the add-existing dialog is handed this same instance.
        /// </summary>
        private readonly FilterData filterData = new FilterData();
        /// <summary>
        /// Backing field of JobType; it stays eJobNoType until the host assigns a job type.
        /// </summary>
        private JobType eJobType = JobType.eJobNoType;
        //For multi-selection
        private string lastPressedKey = string.Empty;
        #endregion

        #region Public Members
        /// <summary>
        /// set Wizard Host
        /// </summary>        
        public IWizardHost WizardHost
        {
            // Set this before LoadData, SaveData, SaveSplitInfo, LoadToolTips and
            // LoadSpeedForOpticalDevices are used. The first three return false while it is null;
            // the last two read it with no check.
            set { wizardHost = value; }
        }

        /// <summary>
        /// Caption strings for the detailed and summary log choices, filled from engine resources
        /// by LoadLoggingDebug.
        /// </summary>
        public string LogDeatiled { get; set; }

        public string LogSummary { get; set; }

        /// <summary>
        /// Unit of the split-size text box. The order matches comboBoxSplitArchiveSize, so a unit
        /// is written and read as the combo's SelectedIndex: 0 is MB, 1 is GB, 2 is TB.
        /// </summary>
        private enum ARCHVE_SIZE
        {
            eMB,
            eGB,
            eTB
        }
        /// <summary>
        /// Positions of the tabs in tabControlAdvSettings. Every (int) cast of these values indexes
        /// its Items, so the order must match the XAML tab order. Some code uses the raw numbers 6,
        /// 7 and 8, which are eMiscelleneous, ePurge and eBurning.
        /// </summary>
        private enum ExpertOptions
        {
            eBackupArchive,
            eFileFilters,
            eCPUControl,
            eScripting,
            eBackupStatusNotification,
            eLoggingAndDebugging,
            eMiscelleneous,
            ePurge,
            eBurning
        }
        #endregion

        //events
        public static readonly RoutedEvent ListBoxArchiveFormatSelectionChangedEvent =
           EventManager.RegisterRoutedEvent("ListBoxArchiveFormatSelectionChanged", RoutingStrategy.Bubble,
                                                     typeof(RoutedEventHandler), typeof(UserControlExpertOptions));
        /// <summary>
        /// CLR wrapper for the bubbling routed event, so containers can subscribe from XAML or
        /// code. listBoxArchiveFormat_SelectionChanged raises it.
        /// </summary>
        public event RoutedEventHandler ListBoxArchiveFormatSelectionChanged
        {
            add { AddHandler(ListBoxArchiveFormatSelectionChangedEvent, value); }
            remove { RemoveHandler(ListBoxArchiveFormatSelectionChangedEvent, value); }
        }

        #region Constructor

        public UserControlExpertOptions()
        {
            // The logging captions load right after InitializeComponent, before any job data
            // exists. LoadData loads them again when the logging tab is visible.
            InitializeComponent();
            LoadLoggingDebug();
            comboBoxWritingSpeed.ItemsSource = WrittingSpeedList;
        }

        #endregion

        #region COM Interface
        /// <summary>
        /// Setting the job type fixes the two startup check boxes. With no type, Run when logged on
        /// is forced on and locked while silent is cleared and editable. At system start, silent is
        /// forced on and locked and logged-on is cleared and locked. Any other type gives logged-on
        /// checked, silent cleared, and both editable. LoadData later writes stored values into
        /// both boxes whether they are enabled or not.
        /// </summary>
        public JobType JobType
        {
            get { return eJobType; }
            set
            {
                eJobType = value;
                if (eJobType == JobType.eJobNoType)
                {
                    // The box is locked on here, and SaveData likewise writes JOB_RUN_ON_LOGON as
                    // true for eJobNoType whatever the box shows.
                    checkBoxRunWhenLoggedon.IsChecked = true;
                    checkBoxRunWhenLoggedon.IsEnabled = false;
                    checkBoxRunSilently.IsChecked = false;
                    checkBoxRunSilently.IsEnabled = true;
                }
                else if (eJobType == JobType.eJobAtSystemStart)
                {
                    // For this type, ValidateData asks for credentials in every non-restore wizard
                    // while the miscellaneous tab is visible, whatever the boxes show.
                    checkBoxRunSilently.IsChecked = true;
                    checkBoxRunSilently.IsEnabled = false;
                    checkBoxRunWhenLoggedon.IsChecked = false;
                    checkBoxRunWhenLoggedon.IsEnabled = false;
                }
                else
                {
                    checkBoxRunSilently.IsChecked = false;
                    checkBoxRunSilently.IsEnabled = true;
                    checkBoxRunWhenLoggedon.IsChecked = true;
                    checkBoxRunWhenLoggedon.IsEnabled = true;
                }
            }
        }
        public string AccountDomainName { get; set; }
        public string AccountPassword { get; set; }
        public string AccountUserName { get; set; }
        /// <summary>
        /// Write-only. It shows the purge tab (position 7) only for a file or category wizard with
        /// the normal files-and-folders backup type, or for a drive wizard with the normal drive
        /// backup type; any other wizard or type hides it. Until WizardHost is set it only stores
        /// the value.
        /// </summary>
        public NBBackupType CurrentSelectedBackupType
        {
            set
            {
                _currentSelectedBackupType = value;
                if (wizardHost == null) return;
                bool bShown = false;
                if (wizardHost.WizardType == WizardType.Backup_File || wizardHost.WizardType == WizardType.Backup_Categories)
                {
                    if (_currentSelectedBackupType == NBBackupType.eFilesAndFoldersNormalBackup)
                        bShown = true;
                }
                else if (wizardHost.WizardType == WizardType.Backup_Drive)
                {
                    if (_currentSelectedBackupType == NBBackupType.eDriveNormalBackup)
                        bShown = true;
                }

                // If the purge tab is selected, the selection moves to the miscellaneous tab (6)
                // first, so a collapsed tab is not left selected. This happens even when the tab
                // stays visible.
                if (tabControlAdvSettings.SelectedIndex == 7)
                    tabControlAdvSettings.SelectedIndex = 6;
                (tabControlAdvSettings.Items[7] as TabItem).Visibility = bShown ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 
        /// Load Data from JobData class for all common settings
        /// </summary>
        public bool LoadData(IJobData jobData)
        {
            // Fills the controls from jobData, or from wizardHost.Data when null is passed. The
            // wizard-type branch below first collapses tabs and controls. Each later section runs
            // only if its tab is still visible, so hiding a tab there also skips its loading.
            // Returns false when there is no host or when anything throws; sections filled before
            // the failure keep their values.
            if (wizardHost == null) return false;

            if (jobData == null)
                jobData = wizardHost.Data;
            // Drive backups have no archive or filter tabs and show the bootable-disc option. The
            // selection starts on the CPU tab, the first tab still visible.
            if (wizardHost.WizardType == WizardType.Backup_Drive)
            {
                checkBoxShadowCopy.Visibility = Visibility.Collapsed;
                checkBoxAccessRights.Visibility = Visibility.Collapsed;
                stackPanelFileCompareOptions.Visibility = Visibility.Collapsed;
                checkBoxTimeDiff.Visibility = Visibility.Collapsed;
                stackPaneltextBoxTimeDiff.Visibility = Visibility.Collapsed;
                checkBoxOpticalMedia.Visibility = Visibility.Visible;
                (tabControlAdvSettings.Items[(int)ExpertOptions.eBackupArchive] as TabItem).Visibility = Visibility.Collapsed;
                (tabControlAdvSettings.Items[(int)ExpertOptions.eFileFilters] as TabItem).Visibility = Visibility.Collapsed;
                tabControlAdvSettings.SelectedIndex = (int)ExpertOptions.eCPUControl;
            }
            else if (wizardHost.WizardType == WizardType.Restore_File || wizardHost.WizardType == WizardType.Restore_Drive)
            {
                // Restore wizards reuse the access-rights box with a restore caption and hide it
                // again for drive restore. They drop the archive, filter and burning tabs, plus
                // the shadow-copy, log-copy, logon and compare options.
                checkBoxAccessRights.Content = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_RESTORE_ACCESS_RIGHTS);
                checkBoxAccessRights.Visibility = (wizardHost.WizardType == WizardType.Restore_Drive) ? Visibility.Collapsed : Visibility.Visible;
                checkBoxShadowCopy.Visibility = Visibility.Collapsed;
                checkBoxSaveLogInBackup.Visibility = Visibility.Collapsed;
                checkBoxRunWhenLoggedon.Visibility = Visibility.Collapsed;
                stackPanelFileCompareOptions.Visibility = Visibility.Collapsed;
                checkBoxTimeDiff.Visibility = Visibility.Collapsed;
                stackPaneltextBoxTimeDiff.Visibility = Visibility.Collapsed;
                (tabControlAdvSettings.Items[(int)ExpertOptions.eBackupArchive] as TabItem).Visibility = Visibility.Collapsed;
                (tabControlAdvSettings.Items[(int)ExpertOptions.eFileFilters] as TabItem).Visibility = Visibility.Collapsed;
                (tabControlAdvSettings.Items[(int)ExpertOptions.eBurning] as TabItem).Visibility = Visibility.Collapsed;
                tabControlAdvSettings.SelectedIndex = (int)ExpertOptions.eCPUControl;
            }
            // Assigning through the property runs its setter, which shows or hides the purge tab
            // for the stored backup type.
            CurrentSelectedBackupType = (NBBackupType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);

            try
            {
                 //For BackupArchive
                if (wizardHost.WizardType == WizardType.Backup_File)
                {
                    // Only file backups fill the archive format list here, so the list stays empty
                    // for other wizards; LoadToolTips checks the item count before using it.
                    LoadBackupFormats();
                    bool useDefault = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USE_DEFAULT_ARCHIVE_SIZE);
                    if (useDefault)
                        radioButtonAutomaticSplit.IsChecked = useDefault;
                    else
                    {
                        radioButtonOnSizeSplit.IsChecked = !useDefault;
                        // The stored size is in KB and is shown in the largest unit it strictly
                        // exceeds. For example, 2097152 KB is 2147483648 bytes, which is above
                        // GBSize, so the box shows 2 with GB. Exactly 1048576 KB equals GBSize, is
                        // not above it, and shows as 1024 MB, the KB value divided by KBSize.
                        Int64 maxArchiveSizeKB = (Int64)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MAXARCHIVESIZE);
                        ARCHVE_SIZE eArchSizeIndex = ARCHVE_SIZE.eMB;
                        // Check for below MB is not required as min Size is 50MB in expert options.
                        if (maxArchiveSizeKB * KBSize > TBSize)
                        {
                            // Example: 2147483648 KB is 2199023255552 bytes, which is above
                            // TBSize, so the box shows 2 with TB.
                            maxArchiveSizeKB = (Int64)Math.Round((double)((maxArchiveSizeKB * KBSize) / TBSize), 2);
                            eArchSizeIndex = ARCHVE_SIZE.eTB;
                        }
                        else if (maxArchiveSizeKB * KBSize > GBSize)
                        {
                            maxArchiveSizeKB = (Int64)Math.Round((double)((maxArchiveSizeKB * KBSize) / GBSize), 2);
                            eArchSizeIndex = ARCHVE_SIZE.eGB;
                        }
                            
                        // The unit index goes to the combo first, then the number goes into the
                        // box. For eMB the text is still converted from KB to MB here; eGB and eTB
                        // already hold the converted number.
                        comboBoxSplitArchiveSize.SelectedIndex = (int)eArchSizeIndex;
                        textBoxSplitArchiveSize.Text = (eArchSizeIndex == ARCHVE_SIZE.eMB ? maxArchiveSizeKB / KBSize : maxArchiveSizeKB).ToString();
                    }
                    // Hidden, unlike the Collapsed used elsewhere, keeps the space the
                    // bootable-disc box takes in file backups.
                    checkBoxOpticalMedia.Visibility = Visibility.Hidden;
                }

                //For filters
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eFileFilters] as TabItem).Visibility == Visibility.Visible)
                {
                    // The list view is bound to FiltersCollection before LoadFilters fills it, and
                    // IsExpertOptions is set so the flag is in place when the load runs.
                    listViewFilters.ItemsSource = filterData.FiltersCollection;
                    filterData.IsExpertOptions = true;
                    filterData.LoadFilters(null,jobData);
                    // Remove is enabled only when the list has items and one of them is selected.
                    EnableFilterRemoveButton((listViewFilters.Items.Count > 0 && listViewFilters.SelectedIndex != -1) ? true : false);
                    checkBoxExcludeSystemFiles.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EXCLUDE_SYSTEM_FILES);
                    checkBoxExcludeHiddenFiles.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EXCLUDE_HIDDEN_FILES);
                    checkBoxExcludeEmptyFolders.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DELETEEMPTYFOLDERS);
                    checkBoxClearArchiveBit.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CHANGE_ARCHIVE_BIT);
                }

                //For CPU Control
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eCPUControl] as TabItem).Visibility == Visibility.Visible)
                {
                    // The priority list is rebuilt on each load. Restore wizards keep its default
                    // Normal entry because the stored priority is not read for them.
                    LoadCPUPriorities();
                    if (wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                        comboBoxCPUPriority.SelectedValue = (THREAD_PRIORITY)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_THREADPRIORITY);
                }

                //For scripting
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eScripting] as TabItem).Visibility == Visibility.Visible)
                {
                    // Only file-path scripts are shown: before-run goes to the upper box and
                    // after-run to the lower one. If several scripts share a timing, the last one
                    // read wins. Each script object is released after it is read, and the
                    // collection is released after the loop.
                    INBCollection psColl = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SCRIPT) as INBCollection;

                    for (ulong index = 0; psColl != null && index < psColl.GetCount(); index++)
                    {
                        IScriptInfo psObj = psColl.At(index) as IScriptInfo;
                        if (psObj != null)
                        {
                            Script_Type eTyp = (Script_Type)psObj.GetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPTTYPE);
                            if (eTyp == Script_Type.eReadFromFilePath)
                            {
                                Script_ExecTime exeTime = (Script_ExecTime)psObj.GetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPTEXECUTIONTIME);
                                if (exeTime == Script_ExecTime.eRunBeforeProcess)
                                {
                                    textBoxScriptBefore.Text = (string)psObj.GetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPT);
                                }
                                else if (exeTime == Script_ExecTime.eRunAfterProcess)
                                {
                                    textBoxScriptAfter.Text = (string)psObj.GetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPT);
                                }
                            }
                            UtilityFunctions.DisposeCOMObject(psObj);
                            psObj = null;
                        }
                    }
                    UtilityFunctions.DisposeCOMObject(psColl);
                    psColl = null;
                }

                //For email notification
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eBackupStatusNotification] as TabItem).Visibility == Visibility.Visible)
                {
                    if (jobData == null || emailEvents == null) return false;
                    checkBoxEmailNotification.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENABLE_EMAIL_NOTIFICATION);

                    //Email profile collection
                    nbEmailProfileColl = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_EMAIL_PROFILE) as NBCollection;
                    if (nbEmailProfileColl != null)
                    {
                        for (ulong index = 0; index < nbEmailProfileColl.GetCount(); index++)
                        {
                            NBProfile nbEmailProfile = nbEmailProfileColl.At(index) as NBProfile;
                            if (nbEmailProfile != null)
                            {
                                String strEmailProfileName = nbEmailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
                                comboBoxEmailProfile.Items.Add(strEmailProfileName);
                            }
                        }
                    }

                    //Email event collection
                    JobType eJob = JobType.eJobNoType;

                    // The engine's event list depends on the job kind: file restore, drive
                    // restore, or manual for every other wizard.
                    if (wizardHost.WizardType == WizardType.Restore_File)
                    {
                        eJob = JobType.eJobFileRestore;
                    }
                    else if (wizardHost.WizardType == WizardType.Restore_Drive)
                    {
                        eJob = JobType.eJobDriveRestore;
                    }
                    else if (wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                    {
                        eJob = JobType.eJobManual;
                    }
                    nbEmailEventColl = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_EMAIL_EVENT_LIST, (int)eJob) as NBCollection;

                    // The edit link stays disabled until listViewEmailRules_SelectionChanged sees
                    // a row selected.
                    hyperLinkEmailEvent.IsEnabled = false;
                    // Rows are rebuilt only when the engine returns an event list. The list view
                    // is unbound during the rebuild and is bound again only after
                    // LoadEmailEventsFromJobData has set the check marks.
                    if (nbEmailEventColl != null && emailEvents != null)
                    {
                        emailEvents.Clear();
                        listViewEmailRules.ItemsSource = null;

                        // Row 0 is made by hand: a fresh engine email-event profile with ID 0 and
                        // the all-information text as its subject. Later handlers read and write
                        // recipients on this row's profile as the shared default for all events.
                        EmailEvents emailEventList = new EmailEvents();
                        if (emailEventList == null) return false;
                        emailEventList.EventName = UtilityFunctions.LoadString("IDS_ALL_INFORMATION");
                        emailEventList.EventID = 0;
                        NBProfile tempEmailEventProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_EMAIL_EVENT_PROFILE) as NBProfile;
                        if (tempEmailEventProfile == null) return true;
                        tempEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_ID, 0);
                        tempEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_SUBJECT, UtilityFunctions.LoadString("IDS_ALL_INFORMATION"));
                        emailEventList.NBEmailEventProfile = tempEmailEventProfile;
                        // Raised while rows are created and lowered once the list is complete, so
                        // check handlers ignore changes made in between.
                        isAlreadyUpdated = true;
                        emailEventList.IsChecked = false;
                        emailEventList.CheckedItemIndex = 0;
                        emailEvents.Add(emailEventList);
                        // Each engine event becomes row ind + 1. Its subject is replaced by the
                        // description the engine returns for its ID, and the same text becomes the
                        // row name. Example: the third engine event (ind 2) becomes row 3 with
                        // CheckedItemIndex 3.
                        for (int ind = 0; ind < (int)nbEmailEventColl.GetCount(); ind++)
                        {
                            NBProfile nbEmailEventProfile = nbEmailEventColl.At((ulong)ind) as NBProfile;
                            if (nbEmailEventProfile == null) continue;
                            int iEmailEventID = (int)nbEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_ID);
                            string strEmailEventDesc = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_EMAIL_EVENT_DESC, iEmailEventID) as string;
                            nbEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_SUBJECT, strEmailEventDesc);

                            emailEventList = new EmailEvents();
                            if (emailEventList == null) return false;
                            emailEventList.EventName = strEmailEventDesc;
                            emailEventList.EventID = iEmailEventID;
                            emailEventList.NBEmailEventProfile = nbEmailEventProfile;
                            emailEventList.IsChecked = false;
                            emailEventList.CheckedItemIndex = ind + 1; //0 is for All
                            emailEvents.Add(emailEventList);
                        }
                        isAlreadyUpdated = false;
                    }

                    // Ticks the events already stored in the job, then binds the list. The email
                    // controls are enabled only when notification is on and at least one account
                    // is listed.
                    LoadEmailEventsFromJobData(ref jobData);
                    listViewEmailRules.ItemsSource = emailEvents;
                    EnableBackupEmailNotification((checkBoxEmailNotification.IsChecked.Value && comboBoxEmailProfile.Items.Count > 0) ? true : false);
                }

                //Logging and Debugging
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eLoggingAndDebugging] as TabItem).Visibility == Visibility.Visible)
                {
                    // Restore wizards skip the stored log settings and keep whatever the radio
                    // buttons and path box already show.
                    LoadLoggingDebug();
                    if (wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                    {
                        //Log file options
                        bool bSummarylog = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SUMMARY_LOG_FILE);
                        radioButtonLogDetail.IsChecked = !bSummarylog;
                        radioButtonLogSummery.IsChecked = bSummarylog;
                        checkBoxSaveLogInBackup.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COPY_LOG_FILE_WITH_BACKUP);
                        textBoxLogFilePath.Text = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LOG_FILE_PATH);
                    }
                }

                //For Miscelleneous
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eMiscelleneous] as TabItem).Visibility == Visibility.Visible)
                {
                    // The compare list must be filled before its SelectedValue is set below.
                    LoadFileCompareOptions();
                    if (wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                    {
                        checkBoxRunWhenLoggedon.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON);

                        // Shadow copy is read only while the box is enabled; a disabled box is
                        // forced unchecked.
                        checkBoxShadowCopy.IsChecked = checkBoxShadowCopy.IsEnabled ? (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USESHADOWCOPY) : false;
                              
                    }
                    checkBoxRunSilently.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT);
                    // For file backups the box means the opposite of the SECURITY_ATTRIBUTES
                    // property, so it is shown negated; other wizards show the value as stored.
                    // SaveData writes it back with the same inversion.
                    if (checkBoxAccessRights.IsEnabled)
                    {
                       if (wizardHost.WizardType == WizardType.Backup_File)  
                            checkBoxAccessRights.IsChecked = !(bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SECURITY_ATTRIBUTES);
                       else
                            checkBoxAccessRights.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SECURITY_ATTRIBUTES);
                    }
                            

                    if (wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                    {
                        // Setting the compare option fires listBoxCompareFiles_SelectionChanged,
                        // which checks or clears checkBoxTimeDiff and enables or disables it. The
                        // stored ignore-time-difference value is therefore applied only after this
                        // line, and only while modified-date comparison is selected.
                        listBoxCompareFiles.SelectedValue = (File_Compare_Option)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FILECOMPAREOPTION);
                        if (checkBoxTimeDiff.IsEnabled)
                        {
                            checkBoxTimeDiff.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IGNORE_TIME_DIFF);
                            // Convert.ToInt64 accepts whatever numeric type the property returns
                            // before the value is turned into text.
                            textBoxTimeDiff.Text = Convert.ToInt64(jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TIME_TO_IGNORE_ON_FILE_COMPARISON)).ToString();
                        }
                    }
                }

                //For Purge
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.ePurge] as TabItem).Visibility == Visibility.Visible)
                {                    
                    //Number of last backups to keep
                    int backupToKeep = (int)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NUMBEROFBACKUPSTOKEEP);
                    // A positive stored count checks the box and enables the count box. Zero or
                    // less means the option is off, so the box is cleared and the disabled count
                    // shows 10 as a starting value. Example: a stored 0 gives an unchecked box
                    // with text "10"; a stored 5 gives a checked box with text "5".
                    checkBoxKeepLastBackups.IsChecked = textBoxNoOfLastbackupsToKeep.IsEnabled = (backupToKeep > 0) ? true : false;
                    if (backupToKeep <= 0)
                        backupToKeep = 10;
                    textBoxNoOfLastbackupsToKeep.Text = backupToKeep.ToString();

                    //Move to recycle bin
                    checkBoxMoveToRecycleBin.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MOVE_PURGED_BACKUP_TO_RECYCLEBIN);
                }
                if (wizardHost.WizardType == WizardType.Backup_Drive)
                {
                    // Only drive backups read the bootable-first-disc flag; other wizards leave
                    // the box as it is.
                    checkBoxOpticalMedia.IsChecked = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FIRST_DISC_BOOTABLE);
                }
                // Tool tips are set after the lists are filled, because LoadToolTips attaches some
                // of them to list items.
                LoadToolTips();

                //Load AutomationProperties for innovative control
                string defaultName = UtilityFunctions.LoadString("IDS_BROWSE");
                // The accessible names of the two browse buttons are the browse text followed by
                // the before or after text. Each is set only when both strings load.
                string partName = UtilityFunctions.LoadString("IDS_BEFORE_JOB_EXECUTION");
                if (!string.IsNullOrEmpty(defaultName) && !string.IsNullOrEmpty(partName))
                {
                    System.Windows.Automation.AutomationProperties.SetName(buttonBrowseScriptBefore, (defaultName + partName));
                }
                partName = UtilityFunctions.LoadString("IDS_AFTER_JOB_EXECUTION");
                if (!string.IsNullOrEmpty(defaultName) && !string.IsNullOrEmpty(partName))
                {
                    System.Windows.Automation.AutomationProperties.SetName(buttonBrowseScriptAfter, (defaultName + partName));
                }
                // The count box's accessible name includes its current text, so it reflects the
                // value just loaded above, for example "10" when the option was off.
                string automationLabel = UtilityFunctions.LoadString("IDS_KEEP_LAST_BACKUP");
                automationLabel += textBoxNoOfLastbackupsToKeep.Text;
                automationLabel += UtilityFunctions.LoadString("IDS_THIS_JOB_BACKUPS");
                if (!string.IsNullOrEmpty(automationLabel))
                {
                    System.Windows.Automation.AutomationProperties.SetName(textBoxNoOfLastbackupsToKeep, automationLabel);
                }

                // The create-filter button shows when the feature may be advertised. Its Tag
                // records whether the feature is also allowed for use (true) or restricted
                // (false). The click handler checks the license again before it does anything.
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    buttonCreateFileFilter.Visibility = Visibility.Visible;
                    if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                    {
                        buttonCreateFileFilter.Tag = false;
                    }
                    else
                    {
                        buttonCreateFileFilter.Tag = true;
                    }
                }
                else
                {
                    buttonCreateFileFilter.Visibility = Visibility.Collapsed;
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

        public void LoadEmailEventsFromJobData(ref IJobData jobData)
        {
            try
            {
                // Marks the events stored in the job as checked and selects the job's email
                // account, using only the first profile of the job's email collection. It needs
                // the rows LoadData built; with no rows, no stored profile or no account name it
                // changes nothing. Exceptions are swallowed, so a partial load is possible.
                if (jobData == null || emailEvents == null || emailEvents.Count == 0) return;
                NBCollection nbEmailProfileCollFromJobData = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_EMAIL_PROFILE) as NBCollection;
                if (nbEmailProfileCollFromJobData == null || nbEmailProfileCollFromJobData.GetCount() == 0) return;
                NBProfile nbEmailProfileFromJobData = nbEmailProfileCollFromJobData.At(0) as NBProfile;
                if (nbEmailProfileFromJobData == null) return;
                string strEmailProfileName = nbEmailProfileFromJobData.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
                if (String.IsNullOrEmpty(strEmailProfileName)) return;
                int index = comboBoxEmailProfile.Items.IndexOf(strEmailProfileName);
                if (index >= comboBoxEmailProfile.Items.Count) return;
                // An account not found among the preference accounts is appended to both the combo
                // and nbEmailProfileColl, so their indices stay equal, and its new index is
                // selected.
                if (index == -1)
                {
                    index = comboBoxEmailProfile.Items.Add(strEmailProfileName);
                    //Add to the email profile collection
                    nbEmailProfileColl.Add(nbEmailProfileFromJobData);
                }
                comboBoxEmailProfile.SelectedIndex = index;
                if (nbEmailProfileFromJobData != null)
                {
                    // The stored event list holds whole event profiles, not just IDs. The job's
                    // profile and collection are released as soon as the list is read.
                    Array emailEventIDs = (Array)nbEmailProfileFromJobData.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_LIST);
                    UtilityFunctions.DisposeCOMObject(nbEmailProfileFromJobData);
                    nbEmailProfileFromJobData = null;
                    UtilityFunctions.DisposeCOMObject(nbEmailProfileCollFromJobData);
                    nbEmailProfileCollFromJobData = null;
                    if (emailEventIDs == null || emailEventIDs.Length == 0) return;
                    NBProfile nbEmailEventprofile = null;
                    // Raised so that setting IsChecked on rows below does not run
                    // checkBoxEmailEvent_Checked and open a dialog for each event.
                    isAlreadyUpdated = true;
                    Array emailEventRecipientsToList = null;
                    Array emailEventRecipientsCCList = null;
                    bool emailEventFlagLogfile = false;
                    // Each stored event is matched by ID against rows 1 and up. On a match the row
                    // is checked, counted and given the stored recipients, and the To, CC and
                    // log-file flag of the last matched event are kept to seed row 0. Example:
                    // stored events with IDs 4 and then 9 check those two rows, add 2 to
                    // selNoOfEmailEvents and leave row 0 with event 9's recipients.
                    for (int ind = 0; ind < emailEventIDs.Length; ind++)
                    {
                        nbEmailEventprofile = emailEventIDs.GetValue(ind) as NBProfile;
                        if (nbEmailEventprofile != null)
                        {
                            int emailEventID = (int)nbEmailEventprofile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_ID);
                            for (int inner = 1; inner < emailEvents.Count; inner++)
                            {
                                if (emailEventID == (int)emailEvents[inner].NBEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_ID))
                                {
                                    selNoOfEmailEvents++;
                                    emailEvents[inner].IsChecked = true; //This also checks the recipients to and cc list along with flag logfile
                                    Array ToList = (Array)nbEmailEventprofile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST);
                                    if (ToList != null)
                                    {
                                        emailEvents[inner].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, ToList);
                                        emailEventRecipientsToList = ToList;
                                    }
                                    Array CCList = (Array)nbEmailEventprofile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST);
                                    if (CCList != null)
                                    {
                                        emailEvents[inner].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, CCList);
                                        emailEventRecipientsCCList = CCList;
                                    }
                                    emailEventFlagLogfile = (bool)nbEmailEventprofile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE);
                                    UtilityFunctions.DisposeCOMObject(nbEmailProfileCollFromJobData);
                                    nbEmailProfileCollFromJobData = null;
                                    break;
                                }
                                UtilityFunctions.DisposeCOMObject(nbEmailProfileCollFromJobData);
                                nbEmailProfileCollFromJobData = null;
                            }
                        }
                    }
                    // Set recipients and flag logfile for the ALL event option
                    if (emailEventRecipientsToList != null)
                    {
                        emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, emailEventRecipientsToList);
                    }
                    if (emailEventRecipientsCCList != null)
                    {
                        emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, emailEventRecipientsCCList);
                    }
                    // The log-file flag is written to row 0 even when no event matched; in that
                    // case it is false.
                    emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, emailEventFlagLogfile);

                    // Once every real event is checked, row 0 is checked as well.
                    if (selNoOfEmailEvents == (emailEvents.Count - 1))
                    {
                        emailEvents[0].IsChecked = true;
                    }
                    isAlreadyUpdated = false;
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
        /// 
        /// Validates the User Input Data
        /// </summary>
        public bool ValidateData()
        {
            // Checks and corrects input on the visible tabs in this order: split size, script
            // paths, keep-last count, time difference, then logon credentials. Out-of-range
            // numbers are clamped without a message. A missing script or a bad count shows a
            // message, focuses the box and returns false. Any exception also gives false.
            bool bRet = true;
            string strErrMsg = "";
            string strAppTitle;

            try
            {
                strAppTitle = App.AppTitle;
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eBackupArchive] as TabItem).Visibility == Visibility.Visible)
                {
                    // Non-numeric text is left as it is here, and SaveSplitInfo then writes no
                    // size for it.
                    if (radioButtonOnSizeSplit.IsChecked == true && UtilityFunctions.IsNumber(textBoxSplitArchiveSize.Text))
                    {
                        Int64 SplitSizeInSingeUnit;
                        ARCHVE_SIZE eArchSizeIndex;
                        SplitSizeInSingeUnit = Convert.ToInt64(textBoxSplitArchiveSize.Text);
                        // The unit index picks the range: MB 50 to 2097152, GB 1 to 2048, TB 1 to
                        // 2. Example: 30 MB becomes 50, 5000 GB becomes 2048 and 0 TB becomes 1.
                        // The clamped number is written back into the box.
                        eArchSizeIndex = (ARCHVE_SIZE)comboBoxSplitArchiveSize.SelectedIndex;
                        switch (eArchSizeIndex)
                        {
                            case ARCHVE_SIZE.eMB:
                                SplitSizeInSingeUnit = ((SplitSizeInSingeUnit > 2097152) ? 2097152 :
                                    ((SplitSizeInSingeUnit < MinArchiveSizeInMB) ? MinArchiveSizeInMB : SplitSizeInSingeUnit));
                                break;
                            case ARCHVE_SIZE.eGB:
                                SplitSizeInSingeUnit = ((SplitSizeInSingeUnit > MaxArchiveSizeInGB) ? MaxArchiveSizeInGB :
                                    ((SplitSizeInSingeUnit < 1) ? 1 : SplitSizeInSingeUnit));
                                break;
                            case ARCHVE_SIZE.eTB:
                                SplitSizeInSingeUnit = ((SplitSizeInSingeUnit > MaxArchiveSizeInTB) ? MaxArchiveSizeInTB :
                                    ((SplitSizeInSingeUnit < 1) ? 1 : SplitSizeInSingeUnit));
                                break;
                        }
                        textBoxSplitArchiveSize.Text = SplitSizeInSingeUnit.ToString();
                    }
                }

                //for scripting
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eScripting] as TabItem).Visibility == Visibility.Visible)
                {
                    //Check for the valid script file path for before job execution
                    if (!String.IsNullOrEmpty(textBoxScriptBefore.Text) && !System.IO.File.Exists(textBoxScriptBefore.Text))
                    {
                        // Only an existing file passes; an empty box is allowed and means no
                        // script. Focus moves to the scripting tab and then to the failing box
                        // before the message appears.
                        strErrMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALIDSCRIPTFILEPATH);
                        (tabControlAdvSettings.Items[(int)ExpertOptions.eScripting] as TabItem).Focus();
                        textBoxScriptBefore.Focus();
                        CustomMessageBox.Show(strErrMsg, strAppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                        return false;
                    }

                    //Check for the valid script file path for after job execution
                    if (!String.IsNullOrEmpty(textBoxScriptAfter.Text) && !System.IO.File.Exists(textBoxScriptAfter.Text))
                    {
                        strErrMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALIDSCRIPTFILEPATH);
                        (tabControlAdvSettings.Items[(int)ExpertOptions.eScripting] as TabItem).Focus();
                        textBoxScriptAfter.Focus();
                        CustomMessageBox.Show(strErrMsg, strAppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                        return false;
                    }
                }

                //Number of last backups to keep
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.ePurge] as TabItem).Visibility == Visibility.Visible)
                {                    
                    // The count is checked whenever "Keep last" is on, as SaveData then converts
                    // it: it must be a positive number.
                    if (textBoxNoOfLastbackupsToKeep.IsEnabled)
                    {
                        //Check if configured no. of backup is less than zero
                        if (String.IsNullOrEmpty(textBoxNoOfLastbackupsToKeep.Text) || !UtilityFunctions.IsNumber(textBoxNoOfLastbackupsToKeep.Text) ||
                            (UtilityFunctions.IsNumber(textBoxNoOfLastbackupsToKeep.Text) && Convert.ToInt32(textBoxNoOfLastbackupsToKeep.Text) <= 0))
                        {
                            // Example: empty text or "0" fails here, while "3" passes.
                            strErrMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VALID_PURGED_BACKUPS);
                            (tabControlAdvSettings.Items[(int)ExpertOptions.ePurge] as TabItem).Focus();
                            textBoxNoOfLastbackupsToKeep.Focus();
                            CustomMessageBox.Show(strErrMsg, strAppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                            return false;
                        }
                    }
                }

                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eMiscelleneous] as TabItem).Visibility == Visibility.Visible)
                {
                    // The seconds value is clamped to 0..86400, one day, whenever SaveData
                    // converts it. Empty, non-numeric or negative text becomes 0, and 90000
                    // becomes 86400.
                    if (checkBoxTimeDiff.IsEnabled)
                    {
                        if (String.IsNullOrEmpty(textBoxTimeDiff.Text) || !UtilityFunctions.IsNumber(textBoxTimeDiff.Text) || (UtilityFunctions.IsNumber(textBoxTimeDiff.Text) && Convert.ToInt32(textBoxTimeDiff.Text) < 0))
                        {
                            textBoxTimeDiff.Text = "0";
                        }
                        if (!UtilityFunctions.IsNumber(textBoxTimeDiff.Text) || (UtilityFunctions.IsNumber(textBoxTimeDiff.Text) && Convert.ToInt32(textBoxTimeDiff.Text) > 86400))
                        {
                            textBoxTimeDiff.Text = "86400";
                        }                        
                    }
                    //Ask for the user credentials for scheduled jobs that run when logged on or silently; restore jobs need none.
                    if (JobType != JobType.eJobNoType && wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                        if (checkBoxRunWhenLoggedon.IsChecked != false || checkBoxRunSilently.IsChecked == true || JobType == JobType.eJobAtSystemStart)
                        {
                            // An empty logged-on state counts as on here. The dialog's silent flag
                            // comes from the silent box. On OK the account fields are copied into
                            // the public properties and validation ends with true; on cancel it
                            // ends with false.
                            WindowUserLogOn dlg = new WindowUserLogOn();
                            dlg.Owner = Window.GetWindow(this);
                            dlg.IsSilentJob = checkBoxRunSilently.IsChecked.Value;
                            if (dlg.ShowDialog().Value)
                            {
                                AccountDomainName = dlg.AccountDomainName;
                                AccountUserName = dlg.AccountUserName;
                                AccountPassword = dlg.AccountPassword;
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// For destroying COM Objects
        /// </summary>
        public void DisposeObject()
        {
            // Releases the filter data and both email collections and clears the fields; Dispose
            // does the same in a different order.
            filterData.Dispose();
        
            UtilityFunctions.DisposeCOMObject(nbEmailEventColl);
            nbEmailEventColl = null;
            UtilityFunctions.DisposeCOMObject(nbEmailProfileColl);
            nbEmailProfileColl = null;
        }

        /// <summary>
        /// 
        /// save the data to JobData
        /// </summary>        
        public bool SaveData(JobType jobType)
        {
            // Writes the visible tabs to wizardHost.Data in the order LoadData reads them. Hidden
            // tabs are not written, so their stored values stay as they were. Returns false when
            // there is no host or when any write throws.
            if (wizardHost == null) return false;
            try
            {
                //for backup archive
                if (wizardHost.WizardType == WizardType.Backup_File)
                {
                    // The selected format item carries its BACKUP_FORMAT value in ItemData. With
                    // nothing selected, the stored format is left as it is.
                    NBComboBoxItem cbItem = (NBComboBoxItem)listBoxArchiveFormat.SelectedItem;
                    if (cbItem != null)
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFORMAT, (BACKUP_FORMAT)cbItem.ItemData);
                }
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eFileFilters] as TabItem).Visibility == Visibility.Visible)
                {
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EXCLUDE_SYSTEM_FILES, checkBoxExcludeSystemFiles.IsChecked);
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EXCLUDE_HIDDEN_FILES, checkBoxExcludeHiddenFiles.IsChecked);
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DELETEEMPTYFOLDERS, checkBoxExcludeEmptyFolders.IsChecked);
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CHANGE_ARCHIVE_BIT, checkBoxClearArchiveBit.IsChecked);
                    // The check-box values are written as nullable bools, then the filter list is
                    // copied into the job.
                    SaveFiltersInfo();
                }

                //For CPU control
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eCPUControl] as TabItem).Visibility == Visibility.Visible && comboBoxCPUPriority.SelectedValue != null)
                {
                    // SelectedValue is the THREAD_PRIORITY that SelectedValuePath picks from the
                    // item LoadCPUPriorities built.
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_THREADPRIORITY, comboBoxCPUPriority.SelectedValue);
                }

                //For scripting
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eScripting] as TabItem).Visibility == Visibility.Visible)
                {
                    SaveScriptInfo();
                }

                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eBackupStatusNotification] as TabItem).Visibility == Visibility.Visible)
                {
                    if (wizardHost.Data == null) return false;
                    bool bChecked = (bool)checkBoxEmailNotification.IsChecked;
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENABLE_EMAIL_NOTIFICATION, bChecked);
                    // With no account picked no profile is written, and the tabs below are still
                    // saved.
                    if (bChecked == true && comboBoxEmailProfile.SelectedIndex != -1)
                    {
                        if (comboBoxEmailProfile == null || nbEmailProfileColl == null) return true;
                        // The combo index is used as the position in nbEmailProfileColl, which
                        // relies on both being filled in the same order.
                        int profileIndex = comboBoxEmailProfile.SelectedIndex;
                        if (profileIndex == -1 || (ulong)profileIndex > nbEmailProfileColl.GetCount()) return true;

                        INBProfile nbEmailProfile = nbEmailProfileColl.At((ulong)profileIndex) as INBProfile;

                        if (nbEmailProfile == null) return true;
                        // The checked events, without row 0, become the profile's event list. The
                        // profile is then stored as the job's email collection and the local
                        // reference is released.
                        MakeCheckedEmailEventList();
                        Array emailEventsArray = selEmailEventsList.ToArray();	// Convert to Array
                        if (emailEventsArray == null) return true;
                        nbEmailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_LIST, emailEventsArray);
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_EMAIL_PROFILE, nbEmailProfile);

                        if (nbEmailProfile != null)
                        {
                            UtilityFunctions.DisposeCOMObject(nbEmailProfile);
                            nbEmailProfile = null;
                        }
                    }
                }

                //Logging and Debugging
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eLoggingAndDebugging] as TabItem).Visibility == Visibility.Visible)
                {
                    // The summary flag is true only when the summary button is checked; between
                    // them the two ifs write it once.
                    if ((bool)radioButtonLogSummery.IsChecked)
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SUMMARY_LOG_FILE, true);
                    if ((bool)!radioButtonLogSummery.IsChecked)
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SUMMARY_LOG_FILE, false);
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COPY_LOG_FILE_WITH_BACKUP, checkBoxSaveLogInBackup.IsChecked);
                    // The log path keeps its stored value when the box is disabled or empty.
                    if (textBoxLogFilePath.IsEnabled && !String.IsNullOrEmpty(textBoxLogFilePath.Text))
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LOG_FILE_PATH, textBoxLogFilePath.Text);
                }

                //For Miscelleneous
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eMiscelleneous] as TabItem).Visibility == Visibility.Visible)
                {
                    //For startup control
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, checkBoxRunSilently.IsChecked);
                    // Shadow copy is saved only for file backups.
                    if (wizardHost.WizardType == WizardType.Backup_File)
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USESHADOWCOPY, checkBoxShadowCopy.IsChecked);

                    bool bWhenLogged = false;
                    // The logon flag is forced true for eJobNoType, matching the locked check box
                    // the JobType setter produces.
                    if (checkBoxRunWhenLoggedon.IsChecked.Value || JobType == JobType.eJobNoType)
                        bWhenLogged = true;
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, bWhenLogged);
                    if (wizardHost.WizardType != WizardType.Restore_File && wizardHost.WizardType != WizardType.Restore_Drive)
                    {
                        //File compare options
                        if (listBoxCompareFiles.SelectedValue != null)
                            wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FILECOMPAREOPTION, (int)listBoxCompareFiles.SelectedValue);
                        // Both the flag and the seconds are skipped for other comparison modes,
                        // which leaves their stored values untouched.
                        if (checkBoxTimeDiff.IsEnabled)
                        {
                            wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IGNORE_TIME_DIFF, (checkBoxTimeDiff.IsChecked == true));
                            // ValidateData has normalised this text, checked or not.
                            wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TIME_TO_IGNORE_ON_FILE_COMPARISON, Convert.ToInt32(textBoxTimeDiff.Text));
                        }
                    }
                    // Same inversion as in LoadData: for file backups the stored property is the
                    // negation of the box.
                    if (checkBoxAccessRights.IsEnabled)
                    {
                        if (wizardHost.WizardType == WizardType.Backup_File)
                            wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SECURITY_ATTRIBUTES, !checkBoxAccessRights.IsChecked);
                        else
                            wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SECURITY_ATTRIBUTES, checkBoxAccessRights.IsChecked);
                    }
                    
                }

                //For purge
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.ePurge] as TabItem).Visibility == Visibility.Visible)
                {
                    // 0 is stored when the count box is disabled, and LoadData reads that back as
                    // the option off. An enabled box has already passed ValidateData's check for a
                    // positive number.
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NUMBEROFBACKUPSTOKEEP,
                        (textBoxNoOfLastbackupsToKeep.IsEnabled) ? Convert.ToInt32(textBoxNoOfLastbackupsToKeep.Text) : 0);
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MOVE_PURGED_BACKUP_TO_RECYCLEBIN, checkBoxMoveToRecycleBin.IsChecked);
                }

                //For burning
                if ((tabControlAdvSettings.Items[(int)ExpertOptions.eBurning] as TabItem).Visibility == Visibility.Visible)
                {
                    // The Auto entry carries no speed object, so choosing it writes no speed
                    // collection.
                    if (comboBoxWritingSpeed.IsEnabled && comboBoxWritingSpeed.Items.Count > 0 && (comboBoxWritingSpeed.SelectedItem as WritingSpeed).DeviceSpeed != null)
                        wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEVICESPEED, (comboBoxWritingSpeed.SelectedItem as WritingSpeed).DeviceSpeed);
                    // The do-not-eject property gets the negation of the box: a checked box stores
                    // false, and an unchecked or undetermined box stores true.
                    if (checkBoxDontEjectDisc.IsEnabled)
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DONOT_EJECT_DISC, checkBoxDontEjectDisc.IsChecked != true);
                    if (checkBoxEraseRWDiscs.IsEnabled)
                        wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ERASE_IF_RW_DISC, checkBoxEraseRWDiscs.IsChecked == true);
                    // An undetermined bootable box counts as not bootable.
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_FIRST_DISC_BOOTABLE, (checkBoxOpticalMedia.IsChecked.HasValue && (bool)checkBoxOpticalMedia.IsChecked));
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
        /// 
        /// Prepare checked email list
        /// </summary>        
        private void MakeCheckedEmailEventList()
        {
            // Rebuilds the list from scratch on each call, so events that were unchecked drop out.
            // Row 0 is skipped because it only stands for all events.
            if (emailEvents == null || selEmailEventsList == null) return;
            selEmailEventsList.Clear();
            try
            {
                // Check for each email event which is checked
                for (int i = 1; i < emailEvents.Count; i++)    //First one is always ALL INFORMATION
                {
                    if (emailEvents[i].IsChecked)
                    {
                        // Add the NBEmailEventProfile to a collection
                        selEmailEventsList.Add(emailEvents[i].NBEmailEventProfile);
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
        /// 
        /// SaveFiltersInfo
        /// </summary>        
        private void SaveFiltersInfo()
        {
            // For a category backup, a filter made from the chosen categories is appended before
            // the copy, so it goes into what is stored. The whole ComFiltersColl is wrapped in a
            // new filter container object created from its class ID and set on the job, and the
            // local wrapper is then released. Only COM errors are caught.
            try
            {
                if (wizardHost.ExtraData.IsCategoryBackup)
                    AddMediaLibraryFilter(wizardHost.ExtraData.SelectedCategories);
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_CATEGORY_BACKUP, wizardHost.ExtraData.IsCategoryBackup);
                filterData.ComFiltersColl.GetCount();
                BackupFilters nbFilters = (BackupFilters)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("D64D8F3F-84BE-4C0D-98EB-7CE3DD5F8980")));
                nbFilters.SetCollection(NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE, filterData.ComFiltersColl);
                wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS, nbFilters);
                UtilityFunctions.DisposeCOMObject(nbFilters);
                nbFilters = null;
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// 
        /// Add Media library filter 
        /// </summary>
        private void AddMediaLibraryFilter(IEnumerable<CategoryType> categories)
        {
            // Builds an include filter named MediaLibraryFilter whose extensions are those of
            // every selected category, in category order, with no standard filter type. For
            // example, two categories with two and three extensions give one list of five. The
            // description is read back from the engine after the properties are set, and the
            // filter is appended to both FiltersCollection and ComFiltersColl.
            INBProfile nbFileFilter = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_FILE) as INBProfile;
            nbFileFilter.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, true);

            // Set Media Library Filter name
            const string name = "MediaLibraryFilter";

            // Get a Collection of extensions from selected categories
            List<string> extensions = new List<string>();
            foreach (CategoryType category in categories)
                extensions.AddRange(MediaLibrary.Instance.GetExtensionsOfCategory(category));

            string[] extensionString = extensions.ToArray();

            nbFileFilter.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME, name);
            nbFileFilter.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST, extensionString);
            nbFileFilter.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
            nbFileFilter.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE, STANDARD_FILTER_TYPE.eStandardFilterTypeNone);

            string desc = (string)nbFileFilter.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERDESC);

            BackupFilter item = new BackupFilter();
            item.IsDefault = false;
            item.Name = name;
            item.Description = desc;
            item.bSaveInReg = false;

            filterData.FiltersCollection.Add(item);
            filterData.ComFiltersColl.Add(nbFileFilter);
        }

        /// <summary>
        /// Writes the split options. Splitting is switched on in every case, then either the
        /// automatic-size flag or a fixed size in KB is written. A fixed size is written only for
        /// numeric text, and with neither radio button checked only the split flag is written.
        /// Returns false when there is no host or when a write throws.
        /// </summary>
        public bool SaveSplitInfo()
        {
            if (wizardHost == null) return false;
            try
            {
                //Check the Split Options
                wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SPLITFILES, true);
                if (radioButtonAutomaticSplit.IsChecked == true)
                {
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USE_DEFAULT_ARCHIVE_SIZE, true);
                }
                else if (radioButtonOnSizeSplit.IsChecked == true && UtilityFunctions.IsNumber(textBoxSplitArchiveSize.Text))
                {
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USE_DEFAULT_ARCHIVE_SIZE, false);
                    Int64 SplitSizeInSingeUnit;

                    SplitSizeInSingeUnit = Convert.ToInt64(textBoxSplitArchiveSize.Text);
                    // Index 2 (TB) multiplies by GBSize, index 1 (GB) by MBSize and MB by KBSize,
                    // because the stored unit is KB. Example: 100 MB gives 102400, 2 GB gives
                    // 2097152 and 1 TB gives 1073741824.
                    SplitSizeInSingeUnit = (comboBoxSplitArchiveSize.SelectedIndex == 2) ? SplitSizeInSingeUnit * GBSize : ((comboBoxSplitArchiveSize.SelectedIndex == 1) ? SplitSizeInSingeUnit * MBSize : SplitSizeInSingeUnit * KBSize);
                    wizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MAXARCHIVESIZE, SplitSizeInSingeUnit);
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
        /// 
        /// Save Script info
        /// </summary>        
        public void SaveScriptInfo()
        {
            try
            {
                // Builds a new script collection from the two boxes and adds a file-path script
                // for each box whose file exists, with run-before or run-after timing. The
                // collection is set on the job only if it holds at least one script. Each script
                // object is released once added, and the collection is released at the end.
                INBCollection nbScriptCollection = (NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));
                if (!String.IsNullOrEmpty(textBoxScriptBefore.Text) && System.IO.File.Exists(textBoxScriptBefore.Text))
                {
                    IScriptInfo psObj = (ScriptInfo)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("A0C14B2D-6195-4F88-A45B-92FB6FC0D221")));
                    psObj.SetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPTTYPE, Script_Type.eReadFromFilePath);
                    psObj.SetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPTEXECUTIONTIME, Script_ExecTime.eRunBeforeProcess);
                    psObj.SetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPT, textBoxScriptBefore.Text);
                    nbScriptCollection.Add(psObj);
                    Marshal.ReleaseComObject(psObj);   
                }
                if (!String.IsNullOrEmpty(textBoxScriptAfter.Text) && System.IO.File.Exists(textBoxScriptAfter.Text))
                {
                    IScriptInfo psObj = (ScriptInfo)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("A0C14B2D-6195-4F88-A45B-92FB6FC0D221")));
                    psObj.SetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPTTYPE, Script_Type.eReadFromFilePath);
                    psObj.SetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPTEXECUTIONTIME, Script_ExecTime.eRunAfterProcess);
                    psObj.SetProperty(NB_SCRIPT_PROPERTY_TYPE.NB_SCRIPT_PROPERTY_SCRIPT, textBoxScriptAfter.Text);
                    nbScriptCollection.Add(psObj);
                    Marshal.ReleaseComObject(psObj);   
                }
                if (nbScriptCollection == null) return;
                if (nbScriptCollection.GetCount() > 0)
                    wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SCRIPT, nbScriptCollection);
                Marshal.ReleaseComObject(nbScriptCollection);   
            }
            catch (ArgumentException)
            {
            }
            catch (COMException)
            {
            }
        }
        #endregion

        #region Click Events
        /// <summary>
        /// 
        /// Fires when the list box item is selected in archive section
        /// </summary>        
        private void listBoxArchiveFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raises ListBoxArchiveFormatSelectionChanged only while the archive tab is shown and
            // an item is selected. A null selected value, as after LoadBackupFormats clears the
            // ItemsSource, raises nothing.
            if (tabItemBackupArchive.Visibility != Visibility.Visible) return;
            if (listBoxArchiveFormat.SelectedValue == null)
                return;
            RoutedEventArgs newEventArgs = new RoutedEventArgs(UserControlExpertOptions.ListBoxArchiveFormatSelectionChangedEvent);
            RaiseEvent(newEventArgs);
        }

        private void buttonBrowseScriptBefore_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user pick any file. On OK the path replaces the box's text, and focus
            // returns to the button either way.
            Forms.OpenFileDialog openFileDialogDirectory = new Forms.OpenFileDialog();
            if (openFileDialogDirectory != null)
            {
                openFileDialogDirectory.Filter = UtilityFunctions.GetFileFilters(UtilityFunctions.FILE_FIlTER_TYPE.All_FILES_FILTER);
                if (openFileDialogDirectory.ShowDialog() == Forms.DialogResult.OK)
                {
                    textBoxScriptBefore.Text = openFileDialogDirectory.FileName;
                }
            }
            buttonBrowseScriptBefore.Focus();
        }

        private void buttonBrowseScriptAfter_Click(object sender, RoutedEventArgs e)
        {
            // Same as the before-script browse, but for the after-script box.
            Forms.OpenFileDialog openFileDialogDirectory = new Forms.OpenFileDialog();
            if (openFileDialogDirectory != null)
            {
                openFileDialogDirectory.Filter = UtilityFunctions.GetFileFilters(UtilityFunctions.FILE_FIlTER_TYPE.All_FILES_FILTER);
                if (openFileDialogDirectory.ShowDialog() == Forms.DialogResult.OK)
                {
                    textBoxScriptAfter.Text = openFileDialogDirectory.FileName;
                }
            }
            buttonBrowseScriptAfter.Focus();
        }

        /// <summary>
        /// 
        /// Enables the time difference option only for comparison by modified date
        /// </summary>        
        private void listBoxCompareFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is modified-date comparison, the first item LoadFileCompareOptions adds.
            // Choosing it checks and enables the time-difference box; any other choice clears and
            // disables it, which also stops ValidateData and SaveData from handling the seconds.
            if (listBoxCompareFiles.SelectedIndex == 0)
            {
                checkBoxTimeDiff.IsChecked = true;
                checkBoxTimeDiff.IsEnabled = true;
            }
            else
            {
                checkBoxTimeDiff.IsChecked = false;
                checkBoxTimeDiff.IsEnabled = false;
            }
        }
        /// <summary>
        /// 
        /// Create new file filter link Click
        /// </summary>        
        private void buttonCreateFileFilter_Click(object sender, RoutedEventArgs e)
        {
            // Check if feature is allowed
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                return;

            // The license check with consume usage runs before the dialog opens; if it is refused,
            // nothing happens.
            try
            {
                WindowNewFileFilters dlg = new WindowNewFileFilters(false);
                if (dlg == null) return;
                dlg.Owner = Window.GetWindow(this);
                // The dialog is handed this control's live FiltersCollection.
                dlg.NewFileFiltersViewModel.OpenedBy = FilterOwner.ExpertOptions;
                dlg.NewFileFiltersViewModel.SelectedCriteria = FilterCriteriaListBoxItem.None;
                dlg.NewFileFiltersViewModel.FiltersColl = filterData.FiltersCollection;
                if (dlg.DoModal().Value == true)
                {
                    INBProfile nbTempFileFilterProfile = null;
                    string desc = string.Empty;

                    // SetFilterData creates the engine profile from the dialog and returns its
                    // description. The display item and the engine profile are then appended to
                    // the two collections together, keeping them in step.
                    filterData.SetFilterData(ref nbTempFileFilterProfile, dlg, ref desc);

                    BackupFilter item = new BackupFilter();
                    item.IsDefault = false;
                    item.Name = dlg.NewFileFiltersViewModel.FilterName;
                    item.Description = desc;
                    item.bSaveInReg = dlg.NewFileFiltersViewModel.IsSaveInReg.Value;

                    filterData.FiltersCollection.Add(item);
                    filterData.ComFiltersColl.Add(nbTempFileFilterProfile);

                    // If the user asked to keep the filter, it is also appended to the preferences
                    // filter collection, which is written back and released.
                    if (dlg.NewFileFiltersViewModel.IsSaveInReg.Value)
                    {
                        INBCollection nbCollection = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FILTER_PROFILE) as INBCollection;
                        if (nbCollection != null)
                        {
                            nbCollection.Add(nbTempFileFilterProfile);
                            App.NBPreferences.SetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FILTER_PROFILE, nbCollection);
                            UtilityFunctions.DisposeCOMObject(nbCollection);
                            nbCollection = null;
                        }
                    }
                    //Enable/Disable Remove button
                    EnableFilterRemoveButton(((listViewFilters.Items.Count > 0 && listViewFilters.SelectedIndex != -1) ? true : false));
                }
            }
            catch (COMException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Launches mngefilters globaloption from here to standalone
        /// </summary>
        private void buttonManageFileFilter_Click(object sender, RoutedEventArgs e)
        {
            // Opens the global options window on its file-filter tab, passes the selected filter's
            // name so that window can preselect it, and shows it modally.
            GlobalOptions.WindowGlobalOptions dlg = new GlobalOptions.WindowGlobalOptions();
            if (dlg == null) return;
            dlg.Owner = Window.GetWindow(this);
            dlg.tabControlAdvSettings.SelectedValue = dlg.tabItemFileFilter;
            //If any filter is selected
            BackupFilter item = listViewFilters.SelectedItem as BackupFilter;
            if (item != null)
            {
                WindowGlobalOptionsViewModel gbdc = dlg.DataContext as WindowGlobalOptionsViewModel;

                gbdc.SelectedFilterName = item.Name;
            }

            dlg.ShowDialog();
        }

        /// <summary>
        /// 
        /// Remove file filters Link Click
        /// </summary>        
        private void buttonRemoveFileFilter_Click(object sender, RoutedEventArgs e)
        {
            // Looks up the selected filter's name in the display list (false) and in the engine
            // list (true) and removes the entry from each at its own index. If the display lookup
            // fails, nothing is removed.
            if (this.listViewFilters == null || listViewFilters.SelectedIndex == -1) return;

            BackupFilter item = listViewFilters.SelectedItem as BackupFilter; 
            if(item == null) return;

            int nTempCurSelIndex = filterData.FindFileFilterProfile(false, item.Name);
            if (nTempCurSelIndex == -1 || nTempCurSelIndex > filterData.FiltersCollection.Count) return;
            filterData.FiltersCollection.RemoveAt(nTempCurSelIndex);
            nTempCurSelIndex = filterData.FindFileFilterProfile(true, item.Name);
            if (nTempCurSelIndex == -1 || (ulong)nTempCurSelIndex > filterData.ComFiltersColl.GetCount()) return;
            filterData.ComFiltersColl.Remove((ulong)nTempCurSelIndex);
            // With the last filter gone, Remove is disabled.
            if (listViewFilters.Items.Count == 0)
            {
                buttonRemoveFileFilter.IsEnabled = false;
            }
            listViewFilters.Focus();
        }

        /// <summary>
        /// 
        /// Add file filters Link Click
        /// </summary>        
        private void buttonAddFileFilter_Click(object sender, RoutedEventArgs e)
        {
            if (wizardHost == null) return;
            // The dialog is given the host and this control's filterData, the same instance the
            // list view shows.
            WindowAddExistingFileFilter dlg = new WindowAddExistingFileFilter();
            if (dlg == null) return;
            dlg.WizardHost = this.wizardHost;
            dlg.Owner = Window.GetWindow(this);
            dlg.ParentFilterData = this.filterData;
            if (dlg.ShowDialog() == true)
                return;
            //Enable Disable Remove Button
            EnableFilterRemoveButton(((listViewFilters.Items.Count > 0 && listViewFilters.SelectedIndex != -1) ? true : false));
        }

        public void EnableFilterRemoveButton(bool isEnabled)
        {
            buttonRemoveFileFilter.IsEnabled = isEnabled;
        }

        /// <summary>
        /// 
        /// Keep last backups checkbox checked event
        /// </summary>        
        private void checkBoxKeepLastBackups_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the count box's enabled state in step with the keep-last check box.
            RefreshControl();
        }

        /// <summary>
        /// 
        /// Enables/Disables Controls based on the selections information
        /// </summary>        
        public void RefreshControl()
        {
            // Returns while the XAML tree is not yet initialized. An undetermined check state
            // leaves the box as it is.
            if (!this.IsInitialized) { return; }
            bool? isChecked = checkBoxKeepLastBackups.IsChecked;
            if (isChecked.HasValue)
                textBoxNoOfLastbackupsToKeep.IsEnabled = isChecked.Value;
        }

        /// <summary>
        /// Loads the writing speeds of the target optical device into the speed combobox
        /// </summary>
        public void LoadSpeedForOpticalDevices()
        {
            // Rebuilds the writing-speed list for the host's target devices and shows or hides the
            // burning tab (position 8). The old entries' speed objects are released before the
            // list is cleared, so the combo does not keep released objects.
            if (WrittingSpeedList.Count > 0)
            {
                for (int i = 0; i < WrittingSpeedList.Count; i++)
                {
                    if (WrittingSpeedList[i].DeviceSpeed != null)
                        Marshal.ReleaseComObject(WrittingSpeedList[i].DeviceSpeed);
                }
                WrittingSpeedList.Clear();
            }

            bool isImageRecorder = false;
            int nWriterDevice = 0;
            // Load the writing speed
            INBCollection nbCollDeviceSpeed = null;
            // Walks the target devices in order, skipping null entries and stopping at the first
            // image recorder; every other device counts as a writer, and the speed collection of
            // the first writer is kept. Example: one writer gives nWriterDevice 1 and its speeds
            // are listed; two writers give 2 and only Auto is offered; a recorder first gives
            // isImageRecorder true and disables the burn controls.
            for (int i = 0; i < wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos.Count; i++)
            {
                if(wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos[i] != null)
                {
                isImageRecorder = (bool)wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos[i].GetProperty(NB_SCSIDEVICEINFO_PROPERTY_TYPE.NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_IMAGE_RECORDER);

                if (isImageRecorder)
                    break;
                nWriterDevice++;

                //assigned first IScsi device in order to load all speed in dialog 
                if (nbCollDeviceSpeed == null)            
                    nbCollDeviceSpeed = wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos[i].GetCollection(NB_SCSIDEVICEINFO_COLLECTION_TYPE.NB_SCSIDEVICEINFO_COLLECTION_SPEED) as INBCollection;
                }
            }

            // As of now, we are supporting only 1 device! But if there are more devices, choose the first one       
            if (wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos.Count > 0 && wizardHost.UserControlInfoPanel.Info.TargetDeviceInfos[0] != null)
            {
                // The Auto entry, with no speed object, is added first and is the one selected
                // below.
                WrittingSpeedList.Add(new WritingSpeed
                                          {
                                              WrittingSpeed = UtilityFunctions.LoadString("IDS_WRITING_SPEED_AUTO"),
                                              DeviceSpeed = null,
                                              Type = ""
                                          });
                // Device speeds are listed only when there is exactly one writer.
                if (isImageRecorder)
                {
                    EnableBurnigTabItems(false);
                }
                else
                {
                    if (nWriterDevice == 1)
                    {
                        SetBurningSpeed(nbCollDeviceSpeed);
                    }
                    EnableBurnigTabItems(true);
                }
                comboBoxWritingSpeed.SelectedIndex = 0;
                (tabControlAdvSettings.Items[8] as TabItem).Visibility = Visibility.Visible;
            }
            else
            {
                //For No Device
                (tabControlAdvSettings.Items[8] as TabItem).Visibility = Visibility.Collapsed;
                // With no device, the burning tab is hidden and the selection moves to the archive
                // tab, or to the filter tab when only that one is visible.
                if((tabControlAdvSettings.Items[0] as TabItem).Visibility == Visibility.Visible)
                {
                    tabControlAdvSettings.SelectedIndex = 0;
                }
                else if ((tabControlAdvSettings.Items[0] as TabItem).Visibility != Visibility.Visible
                        && (tabControlAdvSettings.Items[1] as TabItem).Visibility == Visibility.Visible)
                {
                    tabControlAdvSettings.SelectedIndex = 1;
                }
            }
            // The speed collection itself is released. The speed items added to the list stay
            // alive until the next rebuild releases them.
            UtilityFunctions.DisposeCOMObject(nbCollDeviceSpeed);
            nbCollDeviceSpeed = null;
        }

        /// <summary>
        /// Adds one combo entry per speed object in the collection and keeps the object for
        /// SaveData.
        /// </summary>
        private void SetBurningSpeed(INBCollection nbCollDeviceSpeed)
        {
            if (nbCollDeviceSpeed == null) return;
            for (ulong i = 0; i < nbCollDeviceSpeed.GetCount(); i++)
            {
                ISCSIDeviceSpeed nbDeviceSpeed = nbCollDeviceSpeed.At(i) as ISCSIDeviceSpeed;
                if (nbDeviceSpeed != null)
                {
                    object objKB = nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_KBSPEED);
                    long nKBSpeed = Convert.ToInt64(objKB.ToString());
                    float fxSpeed = (float)nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_XSPEED);
                    String szSpeed;
                    // fx is the speed divided by its whole part, so it is above 1 only when there
                    // is a fraction. For example, 2.4 / 2 = 1.2 shows as 2.4x with one decimal,
                    // while 16 / 16 = 1 shows as 16x. A speed below 1 divides by zero, gives
                    // infinity and also takes the one-decimal form.
                    float fx = (float)(fxSpeed / (int)fxSpeed);
                    if (fx > 1)
                        szSpeed = string.Format("{0:#.0}x ({1:0} KB/s)", fxSpeed, UtilityFunctions.GetStringForNumber(nKBSpeed));
                    else
                        szSpeed = string.Format("{0:#}x ({1:0} KB/s)", fxSpeed, UtilityFunctions.GetStringForNumber(nKBSpeed));

                    // The disc-type flags are tested in the order DVD, DDCD, CD, Blu-ray, HD DVD,
                    // and each match overwrites the label, so the last true flag wins. A speed
                    // flagged for both DVD and CD gets the CD label.
                    string szWribleDiskType = "";
                    if ((bool)nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_DVD_SPEED) == true)
                        szWribleDiskType = "[" + UtilityFunctions.LoadString("IDS_DVD") + "]";
                    if ((bool)nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_DDCD_SPEED) == true)
                        szWribleDiskType = "[" + UtilityFunctions.LoadString("IDS_DDCD") + "]";
                    if ((bool)nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_CD_SPEED) == true)
                        szWribleDiskType = "[" + UtilityFunctions.LoadString("IDS_CD") + "]";
                    if ((bool)nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_BLURAY_SPEED) == true)
                        szWribleDiskType = "[" + UtilityFunctions.LoadString("IDS_BLU_RAY") + "]";
                    if ((bool)nbDeviceSpeed.GetProperty(NB_SCSIDEVICESPEED_PROPERTY_TYPE.NB_SCSIDEVICESPEED_PROPERTY_HDDVD_SPEED) == true)
                        szWribleDiskType = "[" + UtilityFunctions.LoadString("IDS_HD_DVD") + "]";

                    WrittingSpeedList.Add(new WritingSpeed
                    {
                        WrittingSpeed = szSpeed,
                        DeviceSpeed = nbDeviceSpeed,
                        Type = szWribleDiskType
                    });
                }
            }
        }
        /// <summary>
        /// 
        /// Enables/Disables "Burning Tab item"
        /// param isEnabled - enables the burning controls
        /// </summary>        
        public void EnableBurnigTabItems(bool isEnabled)
        {
            // The speed combo and both disc check boxes are always enabled or disabled together.
            comboBoxWritingSpeed.IsEnabled = checkBoxEraseRWDiscs.IsEnabled = checkBoxDontEjectDisc.IsEnabled = isEnabled;
        }

        /// <summary>
        /// 
        /// 
        /// Load Bacup Formats in the List
        /// </summary>        
        private void LoadBackupFormats()
        {
            // Fills the archive format list with three entries in fixed order (indices 0, 1, 2),
            // which LoadToolTips and SaveData rely on, and presets index 1 as the default. Returns
            // without change before the list is initialized.
            if (!listBoxArchiveFormat.IsInitialized) return;
            List<NBComboBoxItem> nbArchFormatCombobList = new List<NBComboBoxItem>();
            listBoxArchiveFormat.ItemsSource = null;
            string strOption = "";

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACKUP_FORMAT_MTF);
            nbArchFormatCombobList.Add(new NBComboBoxItem(strOption, BACKUP_FORMAT.eMTF));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACKUP_FORMAT_COMPOUND);
            nbArchFormatCombobList.Add(new NBComboBoxItem(strOption, BACKUP_FORMAT.eZipCompound));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACKUP_FORMAT_SINGLE);
            nbArchFormatCombobList.Add(new NBComboBoxItem(strOption, BACKUP_FORMAT.eZipSingle));

            listBoxArchiveFormat.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            listBoxArchiveFormat.SelectedValuePath = NBComboBoxItem.ValueToSelect;
            listBoxArchiveFormat.SelectedIndex = 1;
            listBoxArchiveFormat.ItemsSource = nbArchFormatCombobList;
        }

        /// <summary>
        /// 
        /// 
        /// Load CPU Priorities in the combo box
        /// </summary>        
        private void LoadCPUPriorities()
        {
            // Five priorities from idle to high. Index 2, normal, is the default until LoadData
            // applies the stored value.
            if (!comboBoxCPUPriority.IsInitialized) return;
            List<NBComboBoxItem> nbCPUPriorityCombobList = new List<NBComboBoxItem>();
            comboBoxCPUPriority.ItemsSource = null;
            string strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_CPU_PRIORITY_IDLE);
            nbCPUPriorityCombobList.Add(new NBComboBoxItem(strOption, THREAD_PRIORITY.NB_THREAD_PRIORITY_IDLE));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_LOW);
            nbCPUPriorityCombobList.Add(new NBComboBoxItem(strOption, THREAD_PRIORITY.NB_THREAD_PRIORITY_LOW));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_STATIC_NORMAL);
            nbCPUPriorityCombobList.Add(new NBComboBoxItem(strOption, THREAD_PRIORITY.NB_THREAD_PRIORITY_NORMAL));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_ABOVE_NORMAL);
            nbCPUPriorityCombobList.Add(new NBComboBoxItem(strOption, THREAD_PRIORITY.NB_THREAD_PRIORITY_ABOVE_NORMAL));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_HIGH);
            nbCPUPriorityCombobList.Add(new NBComboBoxItem(strOption, THREAD_PRIORITY.NB_THREAD_PRIORITY_HIGH));

            comboBoxCPUPriority.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            comboBoxCPUPriority.SelectedValuePath = NBComboBoxItem.ValueToSelect;
            comboBoxCPUPriority.SelectedIndex = 2;
            comboBoxCPUPriority.ItemsSource = nbCPUPriorityCombobList;
        }


        /// <summary>
        /// 
        /// 
        /// Load File Compare Options in the combo box
        /// </summary>        
        private void LoadFileCompareOptions()
        {
            // Three compare modes in fixed order. Modified date must stay at index 0, because
            // listBoxCompareFiles_SelectionChanged enables the time-difference option by index. No
            // item is preselected here.
            if (!listBoxCompareFiles.IsInitialized) return;
            List<NBComboBoxItem> nbCompareFilesCombobList = new List<NBComboBoxItem>();
            listBoxCompareFiles.ItemsSource = null;
            string strOption;

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_COMPARE_BY_MODIFIED_DATE);
            nbCompareFilesCombobList.Add(new NBComboBoxItem(strOption, File_Compare_Option.eModifiedDateTime));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_COMPARE_BY_NCJ);
            nbCompareFilesCombobList.Add(new NBComboBoxItem(strOption, File_Compare_Option.eNTFSChangeJournal));

            strOption = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_COMPARE_BY_CRC);
            nbCompareFilesCombobList.Add(new NBComboBoxItem(strOption, File_Compare_Option.eCRC));

            listBoxCompareFiles.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            listBoxCompareFiles.SelectedValuePath = NBComboBoxItem.ValueToSelect;

            listBoxCompareFiles.ItemsSource = nbCompareFilesCombobList;
        }

        /// <summary>
        /// 
        /// Load the captions of the logging options
        /// </summary>        
        private void LoadLoggingDebug()
        {
            // Loads both logging captions from the engine's resources into the public properties.
            LogDeatiled = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_LOGGING_DETAILED);
            LogSummary = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_LOGGING_SUMMARY);
        }

        private void listViewEmailRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Shows the selected event's name in the edit link and makes it the link's
                // accessible name. The link is enabled at the first selection and is not disabled
                // again here.
                if (this.listViewEmailRules == null || emailEvents == null || emailEvents.Count == 0) return;
                int curSel = this.listViewEmailRules.SelectedIndex;
                if (curSel == -1) return;
                hyperLinkEmailEvent.IsEnabled = true;
                textBlockEmailProfileLink.Text = emailEvents[curSel].EventName;
                System.Windows.Automation.AutomationProperties.SetName(hyperLinkEmailEvent, emailEvents[curSel].EventName);
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }

        private void hyperLinkEmailEvent_Click(object sender, RoutedEventArgs e)
        {
            OpenEmailEventLink();
        }

        private void OpenEmailEventLink()
        {
            // Opens the event dialog on the selected row's profile, but only for a checked row. On
            // OK with at least one recipient list, the edited profile is stored on the row and its
            // recipients and log flag are spread: from row 0 to every row, checked or not, or from
            // any other row back to row 0, so row 0 holds the recipients last confirmed.
            if (this.listViewEmailRules == null || emailEvents == null || emailEvents.Count == 0) return;
            int curSel = this.listViewEmailRules.SelectedIndex;
            if (curSel == -1 || curSel > emailEvents.Count) return;
            bool bSel = emailEvents[curSel].IsChecked;
            if(bSel == false) return;
            try
            {
                GlobalOptions.WindowEMailEvent dlg = new GlobalOptions.WindowEMailEvent();
                if (dlg == null) return;
                // The owner window is looked up from the control's parent element.
                dlg.Owner = Window.GetWindow(Parent);
                dlg.NBEMailEventProfile = emailEvents[curSel].NBEmailEventProfile;
                if (dlg.NBEMailEventProfile == null)
                {
                    return;
                }

                if (dlg.ShowDialog().Value == true)
                {
                    Array emailRecipientsToList = (Array)dlg.NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST);
                    Array emailRecipientsCCList = (Array)dlg.NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST);
                    bool bEmailFlagLogfile = (bool)dlg.NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE);
                    // To account for event options which don't have recipients
                    if (emailRecipientsToList == null && emailRecipientsCCList == null) { return; }
                    emailEvents[curSel].NBEmailEventProfile = dlg.NBEMailEventProfile;
                    //For all events the recipients to and cc lists and flag logfile should be set.
                    if (curSel == 0)
                    {
                        for (int ind = 0; ind < emailEvents.Count; ind++)
                        {
                            if (emailRecipientsToList != null)
                                emailEvents[ind].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, emailRecipientsToList);
                            if (emailRecipientsCCList != null)
                                emailEvents[ind].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, emailRecipientsCCList);
                            emailEvents[ind].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, bEmailFlagLogfile);
                        }
                    }
                    // For other events these should be set only for the 0th index event option
                    else
                    {
                        if (emailRecipientsToList != null)
                            emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, emailRecipientsToList);
                        if (emailRecipientsCCList != null)
                            emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, emailRecipientsCCList);
                        emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, bEmailFlagLogfile);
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
        /// Turns the account combo, event list and edit link on or off together. The create-account
        /// button is handled separately by the notification check handlers.
        /// </summary>
        public void EnableBackupEmailNotification(bool isEnabled)
        {
            comboBoxEmailProfile.IsEnabled = isEnabled;
            listViewEmailRules.IsEnabled = isEnabled;
            textBlockEmailProfileLink.IsEnabled = isEnabled;
        }

        private void checkBoxEmailNotification_Checked(object sender, RoutedEventArgs e)
        {
            // Checking notification enables the create-account button in every case, and the other
            // email controls only when at least one account is listed.
            bool bFlag = true;
            if (this.comboBoxEmailProfile != null && comboBoxEmailProfile.Items.Count == 0)
                bFlag = false;
            buttonCreateNewAccount.IsEnabled = true;
            EnableBackupEmailNotification(bFlag);
        }

        private void checkBoxEmailNotification_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking notification disables the create-account button and every email control.
            buttonCreateNewAccount.IsEnabled = false;
            EnableBackupEmailNotification(false);
        }

        private void checkBoxEmailEvent_Checked(object sender, RoutedEventArgs e)
        {
            // Runs when the user ticks an event row and returns at once while isAlreadyUpdated is
            // set, so ticks made by code do nothing here. The row's profile is first prefilled
            // with row 0's recipients and log flag, then edited in the dialog.
            if (isAlreadyUpdated == true) return;
            if (this.listViewEmailRules == null || emailEvents == null || emailEvents.Count == 0) return;
            // The check box's Tag is used as the row index into emailEvents, with 0 meaning the
            // all-information row.
            int? index = (int)(sender as CheckBox).Tag;
            if (index == null) return;
            if (index.Value >= emailEvents.Count) return;
            try
            {
                GlobalOptions.WindowEMailEvent dlg = new GlobalOptions.WindowEMailEvent();
                if (dlg == null) return;
                dlg.Owner = Window.GetWindow(Parent);
                // If this is a new event, that is not previously selected; then retrieve the recipient and CC list from the FIRST email profile in an existing event
                Array emailRecipientsToList = (Array)emailEvents[0].NBEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST);
                if (emailRecipientsToList != null)
                    emailEvents[index.Value].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, emailRecipientsToList);
                Array emailRecipientsCCList = (Array)emailEvents[0].NBEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST);
                if (emailRecipientsCCList != null)
                    emailEvents[index.Value].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, emailRecipientsCCList);
                bool bEmailFlagLogfile = (bool)emailEvents[0].NBEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE);
                emailEvents[index.Value].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, bEmailFlagLogfile);
                dlg.NBEMailEventProfile = emailEvents[index.Value].NBEmailEventProfile;
                if (dlg.NBEMailEventProfile == null)
                {
                    return;
                }
                // Cancel clears the box again with the guard raised, so the Unchecked handler
                // neither runs nor changes the counter.
                if (dlg.ShowDialog().Value == false)
                {
                    isAlreadyUpdated = true;
                    (sender as CheckBox).IsChecked = false;
                    isAlreadyUpdated = false;
                    return;
                }
                else
                {
                    // Confirming row 0 checks every unchecked event and gives it the confirmed
                    // recipients. Confirming any other row counts it and copies its recipients
                    // back to row 0.
                    if (index.Value == 0)  // If it is all events
                        UpdateAllEmailEventList(dlg.NBEMailEventProfile, true);
                    else if (dlg.NBEMailEventProfile != null)
                    {
                        selNoOfEmailEvents++;
                        emailRecipientsToList = (Array)dlg.NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST);
                        if (emailRecipientsToList != null)
                            emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, emailRecipientsToList);
                        emailRecipientsCCList = (Array)dlg.NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST);
                        if (emailRecipientsCCList != null)
                            emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, emailRecipientsCCList);
                        emailEvents[0].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, bEmailFlagLogfile);
                    }

                    // Once every real event is checked, row 0 is ticked with the guard raised, so
                    // no dialog opens for it. Example: with 5 real events, the fifth confirmed
                    // tick makes selNoOfEmailEvents 5 and ticks row 0.
                    if (selNoOfEmailEvents == (emailEvents.Count - 1))
                    {
                        if (emailEvents[0].IsChecked == false)
                        {
                            isAlreadyUpdated = true;
                            emailEvents[0].IsChecked = true;
                            isAlreadyUpdated = false;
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

        public void UpdateAllEmailEventList(NBProfile nbEmailEventProfile, bool isAllInfoChecked)
        {
            // Checks or clears rows 1 and up in one pass with the guard raised. Checking copies
            // the given profile's recipients and log flag only onto rows that were unchecked and
            // counts each of them; rows already checked keep their own recipients. Clearing
            // unchecks every row and lowers the counter once per row.
            isAlreadyUpdated = true;
            if (isAllInfoChecked)
            {
                if (nbEmailEventProfile == null) return;
                Array AllTOList = (Array)nbEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST);
                Array AllCCList = (Array)nbEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST);
                bool bAllFlagLogfile = (bool)nbEmailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE);
                for (int index = 1; index < emailEvents.Count; index++)
                {
                    if (emailEvents[index].IsChecked == false)
                    {
                        emailEvents[index].IsChecked = true;
                        selNoOfEmailEvents++;
                        if (AllTOList != null)
                            emailEvents[index].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, AllTOList);
                        if (AllCCList != null)
                            emailEvents[index].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, AllCCList);
                        emailEvents[index].NBEmailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, bAllFlagLogfile);
                    }
                }
            }
            else
            {
                for (int index = 1; index < emailEvents.Count; index++)
                {
                    emailEvents[index].IsChecked = false;
                    selNoOfEmailEvents--;
                }
            }
            isAlreadyUpdated = false;
        }

        private void checkBoxEmailEvent_Unchecked(object sender, RoutedEventArgs e)
        {
            // Handles the user clearing a row. For row 0 every event is cleared; for any other row
            // the counter drops by one. Row 0 is then cleared whenever fewer than all events
            // remain checked. Example: with 5 real events all checked, clearing one leaves 4,
            // below 5, so row 0 is unchecked.
            if (isAlreadyUpdated == true) return;
            int? index = (int)(sender as CheckBox).Tag;
            if (index == null || emailEvents == null || selEmailEventsList == null) return;
            try
            {
                isAlreadyUpdated = true;
                
                if (index.Value == 0)   //If it is "All Events"
                    UpdateAllEmailEventList(null, false);
                else
                {
                    emailEvents[index.Value].IsChecked = false;
                    selNoOfEmailEvents--;
                }
                
                if (selNoOfEmailEvents < (emailEvents.Count - 1))
                {
                    if (emailEvents[0].IsChecked == true)
                        emailEvents[0].IsChecked = false;
                }
                isAlreadyUpdated = false;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }

        private void checkBoxRunWhenLoggedon_Checked(object sender, RoutedEventArgs e)
        {
            // Run silently takes the opposite of Run when logged on and can be changed only while
            // logged-on is checked.
            checkBoxRunSilently.IsChecked = ((checkBoxRunWhenLoggedon.IsChecked == null) ? (bool?)null : !(checkBoxRunWhenLoggedon.IsChecked).Value);
            checkBoxRunSilently.IsEnabled = (checkBoxRunWhenLoggedon.IsChecked).Value;
        }
        #endregion

        #region COM Objects

        // dispose all the Api Objects properly
        public void Dispose()
        {
            // Releases the filter data and both email collections and nulls the fields;
            // DisposeObject does the same.
            filterData.Dispose();
       
            UtilityFunctions.DisposeCOMObject(nbEmailProfileColl);
            nbEmailProfileColl = null;
            UtilityFunctions.DisposeCOMObject(nbEmailEventColl);
            nbEmailEventColl = null;
        }

        #endregion Implementation

        #region User Control Events
        private void userControlExpertOptions_Loaded(object sender, RoutedEventArgs e)
        {
            //Following textboxes accept only number.
            TextCompositionEventHandler NumericInputHandler = new TextCompositionEventHandler(UtilityFunctions.NumericInput_PreviewTextInput);
            // The split-size and keep-last count boxes get the shared numeric-only input filter.
            // textBoxTimeDiff gets none here; ValidateData normalises its text instead.
            textBoxSplitArchiveSize.PreviewTextInput += NumericInputHandler;
            textBoxNoOfLastbackupsToKeep.PreviewTextInput += NumericInputHandler;

            // The rounded clip of both lists is applied again each time they are resized.
            listViewEmailRules.SizeChanged += new SizeChangedEventHandler(listViewEmailRules_SizeChanged);
            listViewEmailRules.MakeClipRoundCorner();

            listViewFilters.SizeChanged += new SizeChangedEventHandler(listViewFilters_SizeChanged);
        }

        void listViewFilters_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            listViewFilters.MakeClipRoundCorner();
        }

        void listViewEmailRules_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            listViewEmailRules.MakeClipRoundCorner();
        }

        private void buttonCreateNewAccount_Click(object sender, RoutedEventArgs e)
        {
            // Adds a new email account. Any dialog result other than an explicit false counts as
            // success, so a null result is treated as OK. The new profile is appended to
            // nbEmailProfileColl, the combo is rebuilt from that collection to keep indices equal,
            // and the last entry, the new account, is selected. Example: with 3 accounts the loop
            // ends at index 4, and SelectedIndex becomes 3.
            GlobalOptions.WindowAddNewEmailAccount dlg = new GlobalOptions.WindowAddNewEmailAccount();
            if (dlg == null) return;
            dlg.Owner = Window.GetWindow(this);
            dlg.IsNewEmailProfile = true;
            bool? result = dlg.ShowDialog();
            if (result != null && result == false) return;
            nbEmailProfileColl.Add(dlg.NBEMailProfile);
            comboBoxEmailProfile.Items.Clear();
            ulong index = 0;
            if (nbEmailProfileColl != null)
            {
                for (index = 0; index < nbEmailProfileColl.GetCount(); index++)
                {
                    NBProfile nbEmailProfile = nbEmailProfileColl.At(index) as NBProfile;
                    if (nbEmailProfile != null)
                    {
                        String strEmailProfileName = nbEmailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
                        comboBoxEmailProfile.Items.Add(strEmailProfileName);
                    }
                }
                comboBoxEmailProfile.SelectedIndex = Convert.ToInt32(index - 1);
            }
            bool bFlag = false;
            if (this.comboBoxEmailProfile != null && comboBoxEmailProfile.Items.Count > 0)
                bFlag = true;
            EnableBackupEmailNotification(bFlag);
        }

        private void buttonLogFileBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Save dialog for the log file, prefilled with a default name from resources. On OK
            // the chosen path goes into the log path box, and focus returns to the button either
            // way.
            Forms.SaveFileDialog saveFileDialogDirectory = new Forms.SaveFileDialog();
            if (saveFileDialogDirectory == null) return;
            saveFileDialogDirectory.Title = UtilityFunctions.LoadString("IDS_SAVE_IN_FILE");
            saveFileDialogDirectory.Filter = UtilityFunctions.GetFileFilters(UtilityFunctions.FILE_FIlTER_TYPE.LOG_FILE_FILTER);
            string strTempFilePath = UtilityFunctions.LoadString("IDS_ELLEMEX_TALRIZA");
            if(!string.IsNullOrEmpty(strTempFilePath))
                saveFileDialogDirectory.FileName = strTempFilePath;
            if (saveFileDialogDirectory.ShowDialog() == Forms.DialogResult.OK)
            {
                textBoxLogFilePath.Text = saveFileDialogDirectory.FileName;
            }
            buttonLogFileBrowse.Focus();
        }

        private void LoadToolTips()
        {
            (tabItemBackupArchive.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACKUP_ARCHIVE"));
            (tabItemFilesFilters.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FILE_FILTERS"));
            (tabItemCPUControl.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CPU_CONTROL"));
            (tabItemScripting.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SCRIPTING"));
            (tabItemEmailNotify.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_NOTIFICATIONS"));
            (tabItemLoggingAndDebug.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_LOGGING_AND_DEBUG"));
            (tabItemMiscellaneous.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_MISCELLANEOUS"));
            (tabItemPurge.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PURGE"));
            (tabItemBurning.Header as HeaderedContentControl).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_GLOBALOPTION_BURN"));
            //TOOLTIP_BACKUP_ARCHIVE
            if (listBoxArchiveFormat.Items.Count > 0)
            {
                (listBoxArchiveFormat.Items[0] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ONE_ARCHIVE_FOR_ALL_FILES"));
                (listBoxArchiveFormat.Items[1] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CLASSIC_ZIP_FORMAT"));
                (listBoxArchiveFormat.Items[2] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_LEGACY_ELLEMEX_BIU_FORMAT"));
            }

            //IDS_TOOLTIP_SPLIT_ARCHIVE
            radioButtonAutomaticSplit.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_AUTOMATIC"));
            // The split choices get their tool tips here. The tab headers above must be
            // HeaderedContentControls, and a filled format list must hold exactly three items.
            radioButtonOnSizeSplit.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OWN_SIZE"));

            //IDS_TOOLTIP_FILE_FILTERS
            checkBoxExcludeSystemFiles.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXCLUDE_SYSTEM_FILES"));
            checkBoxExcludeHiddenFiles.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXCLUDE_HIDDEN_FILES"));
            checkBoxExcludeEmptyFolders.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXCLUDE_EMPTY_FOLDERS"));
            checkBoxClearArchiveBit.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CLEAR_ARCHIVE_BIT"));
            buttonManageFileFilter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_MANAGE"));
            buttonCreateFileFilter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CREATE_NEW_FILE_FILTER"));
            buttonAddFileFilter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ADD_EXISTING_FILE_FILTER"));
            buttonRemoveFileFilter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMOVE_FILE_FILTERS"));

            //IDS_TOOLTIP_CPU_CONTROL
            comboBoxCPUPriority.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SELECT_CPU_PRIORITY"));

            //IDS_TOOLTIP_SCRIPTING
            textBoxScriptBefore.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SCRIPT_BEFORE_JOB_EXECUTION"));
            buttonBrowseScriptBefore.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_SCRIPT"));
            textBoxScriptAfter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SCRIPT_AFTER_JOB_EXECUTION"));
            buttonBrowseScriptAfter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_SCRIPT"));

            //IDS_TOOLTIP_LOGGING_AND_DEBUG
            radioButtonLogDetail.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_DETAILED_LOG"));
            radioButtonLogSummery.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SUMMARY_OF_LOG"));

            //IDS_TOOLTIP_EMAIL_NOTIFICATION
            comboBoxEmailProfile.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_AVAILABLE_ACCOUNTS"));

            //IDS_TOOLTIP_DEBUG_OPTIONS
            textBoxLogFilePath.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_LOG_FILE_PATH"));
            buttonLogFileBrowse.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_LOG_FILE"));

            //IDS_TOOLTIP_MISCELLANEOUS
            string strData = (wizardHost.WizardType == WizardType.Restore_Drive || wizardHost.WizardType == WizardType.Restore_File) ? "IDS_TOOLTIP_RESTORE_ACCESS_RIGHTS" : "IDS_TOOLTIP_DONT_BACKUP_USER_ACCESS_RIGHTS";
            // The access-rights tool tip follows what the box means: restore access rights for
            // restore wizards, and do not back up access rights for backups.
            checkBoxAccessRights.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(strData));
            checkBoxRunWhenLoggedon.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RUN_ON_LOGGED_IN"));
            checkBoxRunSilently.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RUN_AS_SILENT_JOB"));
            checkBoxShadowCopy.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_USE_SHADOW_COPY"));
            checkBoxTimeDiff.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_IGNORE_TIME_DIFFERENC"));
            // Assumes the three compare modes are in the order LoadFileCompareOptions adds them.
            if (listBoxCompareFiles.Items.Count > 0)
            {
                (listBoxCompareFiles.Items[0] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_COMPARE_FILES_BY_MODIFIED_DATE"));
                (listBoxCompareFiles.Items[1] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_COMPARE_FILES_BY_NTFS_CHANGEJOURNAL"));
                (listBoxCompareFiles.Items[2] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_COMPARE_FILES_BY_CRC"));
            }

            //IDS_TOOLTIP_EMAIL_NOTIFICATIONS
            buttonCreateNewAccount.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CREATE_NEW_EMAIL_ACCOUNT"));

            //IDS_TOOLTIP_BURNING
            comboBoxWritingSpeed.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SELECT_DISC_WRITING_SPEED"));
            checkBoxEraseRWDiscs.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ERASE_REWRITABLE_DISC"));
            checkBoxDontEjectDisc.ToolTip   = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EJECT_DISC"));
            checkBoxOpticalMedia.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_INCLUDE_BIU5_IN_OPTICAL_MEDIA"));
            
            textBoxTimeDiff.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SPECIFY_TIME_DIFFERENCE"));
            checkBoxKeepLastBackups.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_LAST_BACKUPS_TO_KEEP"));
            textBoxNoOfLastbackupsToKeep.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NO_OF_LAST_BACKUPS_TO_KEEP"));
            checkBoxEmailNotification.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ENABLE_EMAIL_NOTIFICATION"));
            textBlockEmailProfileLink.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_EVENT"));
            listViewEmailRules.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_NOTIFICATION_LIST"));            

            // The notification check box caption says backup for file or drive backups and restore
            // for every other wizard.
            if (wizardHost.WizardType == WizardType.Backup_File || wizardHost.WizardType == WizardType.Backup_Drive)
            {
                checkBoxEmailNotification.Content = UtilityFunctions.LoadString("IDS_ENABLE_BACKUP_STATUS_NOTIFICATION");
            }
            else
            {
                checkBoxEmailNotification.Content = UtilityFunctions.LoadString("IDS_ENABLE_RESTORE_STATUS_NOTIFICATION");
            }
        }

        private void listViewFilters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Enable/Disable Remove button
            EnableFilterRemoveButton(((listViewFilters.Items.Count > 0 && listViewFilters.SelectedIndex != -1) ? true : false));
        }
        #endregion

        private void hyperLinkEmailEvent_KeyDown(object sender, KeyEventArgs e)
        {
            // Space on the edit link opens the event dialog the same way a click does; any other
            // key moves focus to the control itself.
            if (e.Key == Key.Space)
            {
                try
                {  
                    OpenEmailEventLink();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Check the checkbox on the space bar key press.
        /// Mimic space bar key press functionality as on Mouse click.
        /// </summary>
        private void listViewEmailRules_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space toggles the check mark of the selected row.
            if (e.Key == Key.Space)
            {
                try
                {
                    if (this.listViewEmailRules == null || emailEvents == null || emailEvents.Count == 0) return;
                    int curSel = this.listViewEmailRules.SelectedIndex;
                    if (curSel == -1) return;
                    if (emailEvents[curSel].IsChecked == false)
                    {
                        emailEvents[curSel].IsChecked = true;
                    }
                    else
                    {
                        emailEvents[curSel].IsChecked = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Other keys drive type-ahead. Keys pressed within 2 whole seconds of a sequence's
                // first key are joined into one prefix, and the first item after the current
                // selection whose text starts with that prefix is selected.
                if (lastTimestamp == 0)
                {
                    lastTimestamp = e.Timestamp;
                    lastPressedKey = string.Empty;
                }

                // Key timestamps are in milliseconds. The window is measured from the first key of
                // the sequence, not the previous one, because lastTimestamp is set only when a
                // sequence starts. Example: keys 0.8 s and 1.9 s after the first build a three-key
                // prefix, while a key 2.1 s after the first gives time 2 and is searched alone.
                int time = (e.Timestamp - lastTimestamp) / 1000; // convert it into seconds.
                if (time >= 2)
                {
                    lastTimestamp = 0;
                    lastPressedKey = string.Empty;
                }

                // Key names come from the WPF Key enum, so letter keys give "A" to "Z" and digit
                // keys give names such as "D1".
                string newKey = e.Key.ToString();
                if (time < 2)
                {
                    lastPressedKey = lastPressedKey + newKey;
                }
                else
                {
                    lastPressedKey = newKey;
                }

                //Search for match item starting with key pressed content.
                string item = string.Empty;
                SortableListView ctrl = sender as SortableListView; //For better performance used this cast rather Else equivlent.
                if (ctrl != null)
                {
                    //Execute next to selected item if any one match if press key more quickly or previous key has been removed
                    //or execute from start.
                    int Start = ctrl.SelectedIndex == (ctrl.Items.Count - 1) ? 0 : ctrl.SelectedIndex + 1;

                    for (int i = Start; i < ctrl.Items.Count; i++)
                    {
                        object lstItem = ctrl.Items[i];
                        item = lstItem.ToString();
                        if (item.StartsWith(lastPressedKey, true, null))
                        {
                            ctrl.SelectedIndex = i;
                            return;
                        }
                    }
                }
            }
        }

        private void listViewFilters_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl only arms the flag; the key goes no further.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                bUpdateWidth = true;
                return;
            }

            // Numeric-keypad Add after Ctrl sets every column to auto width (NaN) and disarms the
            // flag. Until then the flag stays armed through other keys.
            if (e.Key == Key.Add && bUpdateWidth)
            {
                //This is for Ctrl+ Add key press, for showing all column content without cutting it due to limited width.
                foreach (GridViewColumn column in gridViewFileFilter.Columns)
                {
                    column.Width = Double.NaN;
                }
                //Thus we have set required width to each column de-active it so that user can set width as desired.
                bUpdateWidth = false;
                return;
            }

            // All other keys go to the shared key-press selection helper.
            UtilityFunctions.SelectItemOnKeyPress(sender, e);
        }

        private void textBoxNoOfLastbackupsToKeep_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
