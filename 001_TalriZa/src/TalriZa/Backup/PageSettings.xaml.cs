/*
 * Final step of a backup wizard, where the user sets the schedule, backup type, compression,
 * encryption, verification and shutdown options for a job. LoadData fills the controls from the
 * shared job data in WizardHost.Data and from license queries on App.NBEngine. ValidateData checks
 * the job name and the passwords. SaveData writes every choice back into the same job data and
 * then either saves one template file per target or saves the .nji job file and creates, updates
 * or runs its scheduler task. The selection-changed handlers keep the schedule, backup type,
 * compression level and archive format consistent, using one-shot flags to swallow the events they
 * cause themselves. The page depends on the target selection page and on userControlExpertOptions,
 * and it expects WizardHost to be set before LoadData runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;

using NBBridgeLib;
using NBEngineLib;
using Ellemex.Framework.Wpf;

using TalriZa.Common;
using TalriZa.NotifyingAndUpdating;
using TalriZa.Wizard;

namespace TalriZa.Backup
{
    #region BackupSettingsPage
    /// <summary>
    /// Interaction logic for PageSettings.xaml
    /// </summary>
    public partial class PageSettings : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        #region Variables
        /// <summary>
        /// Read as the "restricted" state of the expert options. The constructor sets it only when
        /// the expert options are advertised by the license. When they are hidden it keeps its
        /// default of false.
        /// </summary>
        public static readonly DependencyProperty IsAdancedOptionRestrictedProperty = DependencyProperty.Register("IsAdancedOptionRestricted",
                typeof(bool), typeof(PageSettings), new UIPropertyMetadata(false));
        public bool IsAdancedOptionRestricted
        {
            get { return (bool)GetValue(IsAdancedOptionRestrictedProperty); }
            set { SetValue(IsAdancedOptionRestrictedProperty, value); }
        }

        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// Both wizard buttons load their captions from the engine while the field initialisers
        /// run, so App.NBEngine must already exist when the page is constructed.
        /// </summary>
        WizardButtonInfo backButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK) };
        /// <summary>
        /// The button captioned "backup now" is registered under the Finish key in the constructor.
        /// That matches NextPageID returning no page, so this button completes the wizard.
        /// </summary>
        WizardButtonInfo nextButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_NOW) };

        /// <summary>
        /// Backing list for comboBoxBackupType. LoadBackupTypes clears and refills it and assigns
        /// it as the ItemsSource, so its contents are what the combo shows.
        /// </summary>
        ObservableCollection<NBComboBoxItem> backupTypeList = new ObservableCollection<NBComboBoxItem>();
        /// <summary>
        /// Backing list for comboBoxCompressionType. It is filled once by LoadCompressionLevels
        /// during the first LoadData.
        /// </summary>
        ObservableCollection<NBComboBoxItem> compresionTypeList = new ObservableCollection<NBComboBoxItem>();
        /// <summary>
        /// Set from the schedule dialog by buttonEdit_Click and cleared by every LoadBackupTypes
        /// call. SaveData only stamps a fresh start date while it is false.
        /// </summary>
        bool isConfigured = false;
        /// <summary>
        /// Set by LoadToolTips so that the Loaded handler builds the tooltips only once, even when
        /// the page is loaded again.
        /// </summary>
        bool tooltipsLoaded = false;
        /// <summary>
        /// Lazily fetched scheduler COM objects. They are cached by the TaskScheduler and
        /// TaskSchedulerElevated properties and released in Dispose.
        /// </summary>
        INBTaskScheduler taskScheduler;
        INBTaskScheduler taskSchedulerElevated;

        /// <summary>
        /// Raised just before this page changes the archive format selection in the expert options
        /// control.
        /// </summary>
        bool bCompressionTypeChange = false;
        /// <summary>
        /// When true, the next compression selection change is ignored and the flag is cleared, so
        /// it swallows exactly one event.
        /// </summary>
        bool bBackupFormatTypeChange = false;
        /// <summary>
        /// Shared by the time schedule and backup type handlers. Each handler sets it right before
        /// changing the other combo, so the other handler consumes one event and returns without
        /// undoing that change.
        /// </summary>
        bool bAutoUpdate = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Defaults to true. LoadData turns it off for file and drive jobs in update mode, and the
        /// compression handler turns it on or off with the selected level.
        /// </summary>
        public static readonly DependencyProperty IsEncrptionEnabledProperty = DependencyProperty.Register("IsEncrptionEnabled",
            typeof(bool), typeof(PageSettings), new UIPropertyMetadata(true));
        public bool IsEncrptionEnabled
        {
            get { return (bool)GetValue(IsEncrptionEnabledProperty); }
            set { SetValue(IsEncrptionEnabledProperty, value); }
        }

        /// <summary>
        /// Collapsed by default. LoadData makes it visible when the advanced encryption restriction
        /// query returns true.
        /// </summary>
        public static readonly DependencyProperty ImageVisibleProperty = DependencyProperty.Register("ImageVisible",
                typeof(Visibility), typeof(PageSettings), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Visible by default. LoadData collapses the whole encryption panel when advanced
        /// encryption is not advertised.
        /// </summary>
        public static readonly DependencyProperty EncryptPanelVisibleProperty = DependencyProperty.Register("EncryptPanelVisible",
                typeof(Visibility), typeof(PageSettings), new UIPropertyMetadata(Visibility.Visible));

        public Visibility ImageVisible
        {
            get { return (Visibility)GetValue(ImageVisibleProperty); }
            set { SetValue(ImageVisibleProperty, value); }
        }

        public Visibility EncryptPanelVisible
        {
            get { return (Visibility)GetValue(EncryptPanelVisibleProperty); }
            set { SetValue(EncryptPanelVisibleProperty, value); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Registers the Back and Finish buttons, marks the page as neither visited nor loaded, and
        /// applies the license answers that decide which option groups are shown. The advertisement
        /// query decides whether a feature appears at all, and the restriction query refines how it
        /// is offered.
        /// </summary>
        public PageSettings()
        {
            InitializeComponent();

            //Initialize the buttons collection.
            this.buttons.Add(WizardButtonType.Back, this.backButton);
            this.buttons.Add(WizardButtonType.Finish, this.nextButton);

            //By Default, mark the page as not-visited.
            IsVisited = false;
            IsDataLoaded = false;

            // When the expert options are not advertised, the expander is hidden and
            // IsAdancedOptionRestricted keeps its default of false.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                expanderExpertOptions.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    IsAdancedOptionRestricted = true;
                }
                else
                {
                    IsAdancedOptionRestricted = false;
                }
            }

            // A true answer to the compression restriction query hides the compression grid and
            // its caption. LoadData later treats a collapsed grid as a reason to force a fixed
            // compression level instead of the stored one.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                compressionGrid.Visibility = System.Windows.Visibility.Visible;
                textBlockSelectCompression.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                compressionGrid.Visibility = System.Windows.Visibility.Collapsed;
                textBlockSelectCompression.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Fetched from the engine on first use and cached, so later reads return the same COM
        /// object until Dispose releases it. SaveData picks this one or the elevated one depending
        /// on whether the job runs with the highest privileges.
        /// </summary>
        private INBTaskScheduler TaskScheduler
        {
            get
            {
                if (taskScheduler == null)
                {
                    taskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
                }
                return taskScheduler;
            }
        }

        /// <summary>
        /// Same lazy caching as TaskScheduler, but for the engine's elevated scheduler property.
        /// </summary>
        private INBTaskScheduler TaskSchedulerElevated
        {
            get
            {
                if (taskSchedulerElevated == null)
                {
                    taskSchedulerElevated = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                }
                return taskSchedulerElevated;
            }
        }

	    #region Current Page Number
        public string CurrentPageNumber
        {
            get
            {
                // Fixed step number shown by the wizard host for this page.
                return "3";
            }
        }
	    #endregion Current Page Number

        #region Focus
        private bool setFocus = false;
        /// <summary>
        /// The setter moves focus to the backup type combo on every assignment, whether the value
        /// is true or false, and only then stores the value.
        /// </summary>
        public bool SetFocus
        {
            get
            {
                return setFocus;
            }
            set
            {
                comboBoxBackupType.Focus();
                setFocus = value;
            }
        }
        #endregion Focus

        #region Current Page ID
        public NBEngineLib.WizardPage CurrentPageId
        {
            get
            {
                return NBEngineLib.WizardPage.Backup_Settings;
            }
        }
        #endregion Current Page ID

		#region Step Overview
        public string StepOverview
        {
            get
            {
                // The step overview text comes from an engine resource id, while StepDescription
                // below loads from a string key through UtilityFunctions.
                return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FINALIZE);
            }
        }
		#endregion Step Overview

		#region Step Description
        public string StepDescription
        {
            get
            {
                return TalriZa.Common.UtilityFunctions.LoadString("IDS_BACKUP_STEP3_DESC");
            }
        }
		#endregion Step Description

		#region Previous Page ID
        public NBEngineLib.WizardPage PreviousPageID
        {
            get
            {
                return NBEngineLib.WizardPage.Backup_TargetSelection;
            }
        }
		#endregion Previous Page ID

		#region Next Page ID
        public NBEngineLib.WizardPage NextPageID
        {
            get
            {
                // No following page, which makes this the last step. The Finish button registered
                // in the constructor ends the wizard.
                return NBEngineLib.WizardPage.WizardPageNone;
            }
        }
		#endregion Next Page ID

		#region Wizard Host
        /// <summary>
        /// Must be assigned before LoadData, the save path or most handlers run. Only the time
        /// schedule handler checks it for null.
        /// </summary>
        public IWizardHost WizardHost { get; set; }
		#endregion Wizard Host

        #region Is Visited
        private bool bIsVisited;
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change.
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
        #endregion Is Visited

        #region IsScheduleChanged
        /// <summary>
        /// Cleared by the Loaded handler and set by the time schedule handler. In update mode
        /// SaveData uses it with isConfigured to decide whether to move the start date to today.
        /// </summary>
        private bool _isScheduleChanged = false;

        public bool IsScheduleChanged
        {
            get
            {
                return _isScheduleChanged;
            }
        }
        #endregion
        #region
        /// <summary>
        /// Gates the one-time part of LoadData. It is false from the constructor until the first
        /// complete load.
        /// </summary>
        public bool IsDataLoaded { get; set; }
        #endregion

        #endregion Properties

        #region Methods

        /// <summary>
        /// Looks through the target controls on the target selection page. Returns true when any
        /// target path equals "Image Recorder" exactly; in that case verification is unchecked and
        /// disabled. Otherwise verification is unchecked and enabled, and the method returns false.
        /// When the target page is missing, it returns false and leaves the checkbox alone.
        /// </summary>
        bool VerificationCheckForImageReader()
        {
            bool bForImageReader = false;
            PageTargetSelection pageTargetSelection = (WizardHost.Pages[NBEngineLib.WizardPage.Backup_TargetSelection] as PageTargetSelection);
            if (pageTargetSelection == null)
            {
                return false;
            }

            // Children are read in their stack panel order, and the loop stops at the first
            // matching path.
            int childrenCount = pageTargetSelection.stackPanelNewTargetUC.Children.Count;
            UserControlTargetSelection userControl;
            for (int i = 0; i < childrenCount; i++)
            {
                userControl = pageTargetSelection.stackPanelNewTargetUC.Children[i] as UserControlTargetSelection;
                string path = userControl.TargetPath;
                if (path.Equals("Image Recorder"))
                {
                    bForImageReader = true;
                    break;
                }
            }

            if (bForImageReader)
            {
                checkBoxVerifyBackup.IsChecked = false;
                checkBoxVerifyBackup.IsEnabled = false;

                return true;
            }
            else
            {
                checkBoxVerifyBackup.IsChecked = false;
                checkBoxVerifyBackup.IsEnabled = true;

                return false;
            }
        }
        #region LoadData
        /// <summary>
        /// Part of the work runs on every call: launching the agent, setting the push-button
        /// checkbox, the optical speed list, the verification state, the schedule list and the
        /// backup type list. The remaining work runs only while IsDataLoaded is false and restores
        /// the stored job values into the controls. Any exception in that block returns false
        /// without setting IsVisited. Returns IsDataLoaded.
        /// </summary>
        public bool LoadData()
        {
            IHideWindowManager hideWindowManager = null;
            if (App.NBInstanceManager != null)
            {
                // The agent is launched only when the instance manager also implements
                // IHideWindowManager. The external device check below runs either way.
                hideWindowManager = App.NBInstanceManager as IHideWindowManager;
                if (hideWindowManager != null)
                {
                    hideWindowManager.LaunchNBAgentApp();
                }
                // The instance manager property arrives as an object and is unboxed to bool, so a
                // non-bool value would throw here, outside the try block.
                bool bDeviceFound = (bool)(App.NBInstanceManager.GetProperty(NB_INSTANCE_MANAGER_PROPERTY_TYPE.NB_INSTANCE_MANAGER_PROPERTY_EXTERNAL_DEVICE_FOUND));
                if (bDeviceFound)
                {
                    //One-Click Backup, Push button For Backup
                    if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_BackupButtonSupport,
                        NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                    {
                        checkBoxButtonPressed.Visibility = System.Windows.Visibility.Visible;
                        if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_BackupButtonSupport,
                            NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                        {
                            checkBoxButtonPressed.IsChecked = false;
                        }
                        else
                        {
                            checkBoxButtonPressed.IsChecked = WizardHost.Data.GetProperty(
                                NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PUSH_FOR_BACKUP);
                        }
                    }
                    else
                    {
                        // Clearing the found flag makes the hiding branch below run, so a device
                        // without advertised button support looks the same as no device.
                        bDeviceFound = false;
                    }
                }

                if (!bDeviceFound)
                {
                    checkBoxButtonPressed.Visibility = System.Windows.Visibility.Collapsed;
                    checkBoxButtonPressed.IsChecked = false;
                }
            }

            if (!IsDataLoaded)
            {
                // The expert control gets the host only on the first load. Its optical speed list
                // is refreshed on every call after that.
                userControlExpertOptions.WizardHost = WizardHost;
            }
            userControlExpertOptions.LoadSpeedForOpticalDevices();

            // Runs before the one-time block, because its result decides whether the stored
            // verification flag may be restored further down.
            bool bForImageReader = VerificationCheckForImageReader();

            // Both lists are rebuilt on every call, since both read the current target paths.
            // LoadBackupTypes also clears isConfigured each time.
            LoadJobSchedules();
            LoadBackupTypes();

            if (!IsDataLoaded)
            {
                // The compression list is built once, because it depends on the wizard type and
                // mode, not on the targets.
                LoadCompressionLevels();
                try
                {
                    JobType selectedJobType = (JobType)(WizardHost.Data.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE));
                    // A stored plug-in-device schedule is kept only when LoadJobSchedules added
                    // that entry, which requires a removable target. Otherwise the job falls back
                    // to "not scheduled".
                    if (selectedJobType == NBEngineLib.JobType.eJobOnPlugDeviceIn)
                    {
                        bool bTimeScheduleFound = false;
                        for (int i = 0; i < (comboBoxTimeSchedule.Items.Count); i++)
                        {
                            JobType timeScheduleType = (JobType)((comboBoxTimeSchedule.Items[i] as NBComboBoxItem).ItemData);
                            if (timeScheduleType == NBEngineLib.JobType.eJobOnPlugDeviceIn)
                            {
                                bTimeScheduleFound = true;
                                break;
                            }
                        }

                        if (!bTimeScheduleFound)
                        {
                            comboBoxTimeSchedule.SelectedValue = NBEngineLib.JobType.eJobNoType;
                        }
                        else
                        {
                            comboBoxTimeSchedule.SelectedValue = selectedJobType;
                        }
                    }
                    else
                    {
                        comboBoxTimeSchedule.SelectedValue = selectedJobType;
                    }

                    // A one-click job whose type has no entry in the list gets index 1, which is
                    // the Daily item in the order LoadJobSchedules builds.
                    if (comboBoxTimeSchedule.SelectedValue == null && selectedJobType == NBEngineLib.JobType.eJobOneClickBackup)
                    {
                        comboBoxTimeSchedule.SelectedIndex = 1;
                    }

                    // If nothing matched, SelectedValue is still null here and the unboxing
                    // throws, which the catch below turns into a false result.
                    selectedJobType = (JobType)comboBoxTimeSchedule.SelectedValue;
                    userControlExpertOptions.JobType = selectedJobType;

                    // Applies the edit button and shutdown checkbox rules for the restored
                    // schedule before the backup type is restored.
                    RefreshControlsWithTimeSchedule();

                    NBBackupType selectedType = (NBBackupType)(WizardHost.Data.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE));
                    if (selectedType != null)
                    {
                        // With no stored backup type, index 0 is selected, which LoadBackupTypes
                        // always fills with the full backup entry.
                        comboBoxBackupType.SelectedValue = selectedType;
                    }
                    else
                    {
                        comboBoxBackupType.SelectedIndex = 0;
                    }

                    // A copy job name handed over by the main window is used once and then cleared
                    // there, so later loads fall back to the stored backup name.
                    WindowMain mainwindow = (WindowMain)(Application.Current.MainWindow as WindowMain);

                    //For copy job name
                    if (!string.IsNullOrEmpty(mainwindow.WizardHost.CopyJobName))
                    {
                        //This is a copy job
                        textBoxBackupName.Text = mainwindow.WizardHost.CopyJobName;
                        mainwindow.WizardHost.CopyJobName = string.Empty;
                    }
                    else
                    {
                        textBoxBackupName.Text = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME) as string;

                        if (WizardHost.Options.Mode == TalriZa.Wizard.WizardMode.Copy)
                        {
                            // In copy mode without a handed-over name, the stored name gets " - "
                            // and the localized copy word appended, for example "Docs" becomes
                            // "Docs - " followed by that word.
                            textBoxBackupName.Text = textBoxBackupName.Text + " - " + UtilityFunctions.LoadString("IDS_COPY");
                        }
                    }

                    //Encryption
                    //Auto Partition Backup Encryption is not supported
                    if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_AdvancedEncryption,
                        NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                    {
                        // Advertised encryption shows the panel. The restriction answer then only
                        // decides whether the ImageVisible element appears.
                        EncryptPanelVisible = Visibility.Visible;

                        if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_AdvancedEncryption,
                            NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                        {
                            ImageVisible = Visibility.Visible;
                        }
                        else
                        {
                            ImageVisible = Visibility.Collapsed;
                        }

                        // File and drive jobs opened in update mode cannot change encryption.
                        // Every other combination of wizard type and mode leaves encryption
                        // enabled.
                        if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_File || WizardHost.WizardType == NBEngineLib.WizardType.Backup_Drive)
                        {
                            if (WizardHost.Options.Mode == TalriZa.Wizard.WizardMode.Update)
                            {
                                IsEncrptionEnabled = false;
                            }
                            else
                            {
                                IsEncrptionEnabled = true;
                            }
                        }
                        else
                        {
                            IsEncrptionEnabled = true;
                        }

                        // A stored encryption flag can only tick the box here. A false value
                        // leaves the box as it was.
                        if ((bool)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION)))
                        {
                            checkBoxEncryption.IsChecked = true;
                        }
                    }
                    else
                    {
                        EncryptPanelVisible = Visibility.Collapsed;
                    }

                    // Runs after the box may have been ticked, so at the end of the first load the
                    // password fields are hidden and empty whatever the stored flag said.
                    EnableEncryptionBlock(false);

                    if (!bForImageReader)
                    {
                        // The stored verification flag is restored only when no target is the
                        // image recorder. Otherwise the earlier check keeps the box unchecked and
                        // disabled.
                        checkBoxVerifyBackup.IsChecked = (bool)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_VERIFICATION));
                    }
                    // Shutdown after backup always starts unchecked and is never restored from the
                    // job data.
                    checkBoxShutdownPC.IsChecked = false;

                    // From here on IsDataLoaded holds the expert control's own load result, and
                    // the method's return value follows it.
                    IsDataLoaded = userControlExpertOptions.LoadData(null);

                    //Select archive format at last as some time the value may be changed by control check condition.
                    userControlExpertOptions.listBoxArchiveFormat.SelectedValue = (BACKUP_FORMAT)WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFORMAT);

                    // When the compression grid is hidden or compression is restricted, the stored
                    // level is ignored. File jobs get copy files and drive jobs get no
                    // compression. Other wizard types keep whatever entry is selected.
                    if (compressionGrid.Visibility == Visibility.Collapsed ||
                        App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                    {
                        if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_File)
                        {
                            //Latest click by User, NOT from Preferences
                            comboBoxCompressionType.SelectedValue = COMPRESSION_LEVEL.COMPRESSION_COPY_FILES;
                        }

                        else if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_Drive)
                        {
                            comboBoxCompressionType.SelectedValue = COMPRESSION_LEVEL.COMPRESSION_LEVEL_NONE;
                        }
                    }
                    else
                    {
                        // Otherwise the stored level is selected. The handler call that follows
                        // aligns the archive format and the encryption state with that level.
                        comboBoxCompressionType.SelectedValue = (COMPRESSION_LEVEL)WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSIONLEVEL);
                    }

                    //Call ComboboxCompressionType_SelectionChanged to initialize signature checkbox status
                    comboBoxCompressionType_SelectionChanged(null, null);

                }
                catch (Exception)
                {
                    // IsVisited stays unchanged on failure, and IsDataLoaded keeps whatever value
                    // it had already reached.
                    return false;
                }

                // Both flags are set only after the whole one-time block succeeds, so a failed
                // first load is retried on the next call.
                IsVisited = true;
                IsDataLoaded = true;
            }

            return IsDataLoaded;
        }
        #endregion LoadData

        #region ValidateData
        /// <summary>
        /// Checks, in this order: a duplicate task name (skipped in update mode), an empty name,
        /// invalid name characters, the encryption passwords, and finally the expert options. The
        /// first failure shows a message box and returns false. Any exception also returns false,
        /// without a message.
        /// </summary>
        public bool ValidateData()
        {
            bool validation = true;
            string strPageHeading = string.Empty;
            string strpageMessage = string.Empty;
            try
            {
                strPageHeading = App.AppTitle;
                if (WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update)
                {
                    string strJobName = string.Empty;
                    // Administrators query the normal scheduler and everyone else the elevated
                    // one. This scheduler object is fetched fresh instead of using the cached
                    // properties.
                    bool isAdmin = (bool)(App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_RUN_AS_ADMINISTRATORS));
                    INBTaskScheduler scheduler = null;
                    if (isAdmin)
                    {
                        scheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
                    }
                    else
                    {
                        scheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED);
                    }
                    if (scheduler != null)
                    {
                        // The duplicate check uses the name exactly as typed, because trimming
                        // only happens further down.
                        if (scheduler.IsTaskExist(textBoxBackupName.Text))
                        {
                            strpageMessage = string.Format(UtilityFunctions.LoadString("IDS_JOB_ALREADY_EXISTS"), textBoxBackupName.Text);
                            CustomMessageBox.Show(strpageMessage, strPageHeading, MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }
                        // The scheduler is released here only on the path where no duplicate was
                        // found.
                        UtilityFunctions.DisposeCOMObject(scheduler);
                        scheduler = null;
                    }
                }

                string strTrimmedBackupName = textBoxBackupName.Text.Trim();
                // The trimmed name is written back into the text box, so SaveData and the
                // scheduler see it without surrounding spaces.
                textBoxBackupName.Text = strTrimmedBackupName;

                if (string.IsNullOrEmpty(strTrimmedBackupName))
                {
                    strpageMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_NAME_ERR);
                    textBoxBackupName.Focus();

                    // The message box is skipped only when both the heading and the message are
                    // empty.
                    if (!(string.IsNullOrEmpty(strPageHeading) && string.IsNullOrEmpty(strpageMessage)))
                    {
                        CustomMessageBox.Show(strpageMessage, strPageHeading, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                    return false;
                }

                if (UtilityFunctions.ContainsInvalidCharacters(strTrimmedBackupName))
                {
                    strpageMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_NAME_INVALID_CHAR);
                    // " $ ." is appended to the localized invalid-character message before it is
                    // shown.
                    strpageMessage = strpageMessage + " $ .";
                    textBoxBackupName.Focus();

                    if (!(string.IsNullOrEmpty(strPageHeading) && string.IsNullOrEmpty(strpageMessage)))
                    {
                        CustomMessageBox.Show(strpageMessage, strPageHeading, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                    return false;
                }

                bool? bEncryption = checkBoxEncryption.IsChecked;
                // Passwords are checked only for a checked encryption box outside update mode,
                // matching SaveData, which writes a password only in that case.
                if (bEncryption == true && WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update)
                {
                    // Only the first failing rule sets the message. For example, "abc" typed in
                    // both boxes passes the equality test and then fails the eight-character
                    // minimum.
                    if (passwordBoxPassword.Password.CompareTo(passwordBoxVarifyPassword.Password) != 0)
                    {
                        strpageMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PASSWORD_MISMATCH);
                        passwordBoxPassword.Focus();
                        validation = false;
                    }
                    else if (string.IsNullOrEmpty(passwordBoxPassword.Password) ||
                        string.IsNullOrEmpty(passwordBoxVarifyPassword.Password) ||
                        (passwordBoxPassword.Password.Length < 8) ||
                        (passwordBoxVarifyPassword.Password.Length < 8))
                    {
                        strpageMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SHORT_PASSWORD);
                        passwordBoxPassword.Focus();
                        validation = false;
                    }
                    else if (UtilityFunctions.ContainsNonANSICharacters(passwordBoxPassword.Password) ||
                        UtilityFunctions.ContainsNonANSICharacters(passwordBoxVarifyPassword.Password))
                    {
                        strpageMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD_CHAR);
                        // The message ends with the full set of printable ASCII characters, from
                        // space through tilde, as the allowed password characters.
                        strpageMessage = strpageMessage + "\n! \"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
                        passwordBoxPassword.Focus();
                        validation = false;
                    }
                    if (!validation)
                    {
                        if (!(string.IsNullOrEmpty(strPageHeading) && string.IsNullOrEmpty(strpageMessage)))
                        {
                            CustomMessageBox.Show(strpageMessage, strPageHeading, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }

                if (!validation)
                {
                    return validation;
                }

                // The expert options are validated last and decide the result only when everything
                // on this page has passed.
                validation = userControlExpertOptions.ValidateData();
            }
            catch (Exception)
            {
                return false;
            }

            return validation;
        }
        #endregion ValidateData

        #region SaveData
        /// <summary>
        /// Copies the page state into WizardHost.Data. With isExecute false it prepares the targets
        /// and returns true without touching the scheduler. With isExecute true it saves job files
        /// and creates or updates scheduler tasks, running them when they are due. Returns false
        /// when the target page is missing, when there are no targets, or on any exception.
        /// IsWizardModified is set only at the end of the new-job execute path.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            try
            {
                // Starts from the shadow copy checkbox. Drive backups and system-start schedules
                // force it to true. A null checkbox state throws and ends in the catch below.
                bool bool_run_as_highest = userControlExpertOptions.checkBoxShadowCopy.IsChecked.Value;  //Highest Privilege
                bool bForAddForApply = false;

                // Only file, drive and sync wizards set bForAddForApply. Other wizard types later
                // write just the first target instead of one template file per target.
                switch (WizardHost.WizardType)
                {
                    case NBEngineLib.WizardType.Backup_File:
                        if (comboBoxBackupType.SelectedValue != null)
                        {
                            WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, (int)comboBoxBackupType.SelectedValue);
                        }

                        bForAddForApply = true;
                        break;

                    case NBEngineLib.WizardType.Backup_Drive:
                        // Drive jobs also get the volume-based flag. Unlike the file case, the
                        // backup type is written without a null check.
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, (int)comboBoxBackupType.SelectedValue);
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_VOLUME_BASED_BACKUP, true);

                        bForAddForApply = true;
                        bool_run_as_highest = true;
                        break;

                    case NBEngineLib.WizardType.Sync_CreateNew:
                        bForAddForApply = true;
                        break;
                }

                // In copy mode the job history is reset: the created flag, both backup file paths
                // and the incremental counter are cleared, and both dates are set to a DateTime of
                // zero ticks.
                if (WizardHost.Options.Mode == TalriZa.Wizard.WizardMode.Copy)
                {
                    // in the copy we needs clean all the references.
                    // before copy we clean all.
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPCREATED, false);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, string.Empty);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NORAML_BACKUPFILEPATH, string.Empty);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_INCREMENTAL_NUMBER, 0);

                    DateTime datesZero = new DateTime(0);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBEXECUTEDDATE, datesZero);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPDATE, datesZero);
                }

                // A missing schedule selection is stored as eJobNoType, and the schedule is stored
                // as an int.
                JobType selectedJobType = JobType.eJobNoType;
                if (comboBoxTimeSchedule.SelectedValue != null)
                {
                    selectedJobType = (JobType)(comboBoxTimeSchedule.SelectedValue);
                }

                if (selectedJobType == JobType.eJobAtSystemStart)
                {
                    bool_run_as_highest = true;
                }

                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, (int)selectedJobType);

                if (comboBoxCompressionType.SelectedValue != null)
                {
                    // The compression flag is true only for levels other than none and copy files.
                    // For example, NORMAL gives true and COPY_FILES gives false. The level itself
                    // is always stored as an int.
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION,
                        ((COMPRESSION_LEVEL)comboBoxCompressionType.SelectedValue != COMPRESSION_LEVEL.COMPRESSION_LEVEL_NONE) &&
                            (((COMPRESSION_LEVEL)(comboBoxCompressionType.SelectedValue) != COMPRESSION_LEVEL.COMPRESSION_COPY_FILES)));
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSIONLEVEL, (int)comboBoxCompressionType.SelectedValue);
                }
                else
                {
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSION, false);
                }

                // In update mode a checked box writes nothing, so the job keeps its stored
                // encryption settings. The hint is written only when it is not empty.
                if(checkBoxEncryption.IsChecked == true)
                {
                    if (WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update)
                    {
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION, true);
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPTALGOTYPE, CRYPT_ALGO_TYPE.CRYPT_ALGO_AES);
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPT_PASSWORD, passwordBoxPassword.Password);

                        if (!string.IsNullOrEmpty(textBoxPasswordHint.Text))
                        {
                            WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORDHINT, textBoxPasswordHint.Text);
                        }
                    }
                }
                else
                {
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ENCRYPTION, false);
                }

                // Both checkbox states are passed as nullable bools.
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_VERIFICATION, checkBoxVerifyBackup.IsChecked);
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SHUTDOWNPC, checkBoxShutdownPC.IsChecked);

                // The expert control saves its own settings using the current schedule. A null
                // schedule selection throws here.
                userControlExpertOptions.SaveData((NBEngineLib.JobType)comboBoxTimeSchedule.SelectedValue);

                // Written after the expert control has saved, carrying the value forced by the
                // drive and system-start rules above.
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_SET_HIGHET_RUN_LEVEL, (bool_run_as_highest));

                //One-Click Backup, Push button For Backup
                if ((checkBoxButtonPressed.Visibility == System.Windows.Visibility.Visible) &&
                    !App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_BackupButtonSupport,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PUSH_FOR_BACKUP, checkBoxButtonPressed.IsChecked);
                }

                WindowMain mainwindow = (WindowMain)(Application.Current.MainWindow);
                if ((!isConfigured) && (WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update))
                {
                    // The current time with the seconds cut off, for example 14:37:52 becomes
                    // 14:37:00. It is used only for new and copied jobs whose schedule was not set
                    // in the schedule dialog.
                    DateTime dtStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
                    if (mainwindow.CalendarSetTime == false) //用户没改变时间,保存精确到分,时间初始化是精确到秒的,设置到任务计划程序就可以是启动时间即是开始时间,否则对话框无响应
                    {
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, dtStart);
                    }
                }

                // The job folder comes from the host's preferences, while the template folder
                // further down comes from App.NBPreferences, using the same FILES property.
                string jobFolderPath = WizardHost.Preferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                if (App.NBEngine != null)
                {
                    string jobPath = "";

                    // Both checks return before any target, file or task is written.
                    PageTargetSelection pageTargetSelection = (WizardHost.Pages[NBEngineLib.WizardPage.Backup_TargetSelection] as PageTargetSelection);
                    if (pageTargetSelection == null)
                    {
                        return false;
                    }

                    int childrenCount = pageTargetSelection.stackPanelNewTargetUC.Children.Count;
                    if (childrenCount == 0)
                    {
                        return false;
                    }

                    string trgValue = string.Empty;
                    JobType jobType;
                    if (userControlExpertOptions.checkBoxRunWhenLoggedon.IsChecked == false)
                    {
                        trgValue = userControlExpertOptions.AccountDomainName + "\\" + userControlExpertOptions.AccountUserName;
                    }
                    else
                    {
                        trgValue = string.Empty;
                    }

                    if (!isExecute)
                    {
                        // Creating a multi-target backups
                        if (bForAddForApply)
                        {
                            // The drive template name is the default, so Backup_Drive and any
                            // other type with bForAddForApply set use it.
                            string typeFileName = "DriveBackupTemplateFile.nji";
                            if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_File)
                            {
                                typeFileName = "FileBackupTemplateFile.nji";
                            }
                            else if (WizardHost.WizardType == NBEngineLib.WizardType.Sync_CreateNew)
                            {
                                typeFileName = "SyncTemplateFile.nji";
                            }

                            string strFileTemp = App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                            string extension = Path.GetExtension(typeFileName);
                            string filnameWithoutExtension = Path.GetFileNameWithoutExtension(typeFileName);
                            // For each target, SetTargetInfo writes that target into the shared
                            // job data, which is then saved under the target's index. For example,
                            // two file targets give FileBackupTemplateFile0.nji and
                            // FileBackupTemplateFile1.nji.
                            for (int i = 0; i < childrenCount; i++)
                            {
                                UserControlTargetSelection userControl = (pageTargetSelection.stackPanelNewTargetUC.Children[i] as UserControlTargetSelection);
                                SetTargetInfo(userControl);

                                string path2 = i.ToString();  //Current index
                                string file = filnameWithoutExtension + path2 + extension;

                                string temppath = Path.Combine(strFileTemp, file);
                                WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, temppath);
                            }

                            int iFileIndex = childrenCount;        //Current Maximum file name suffix
                            string iIndex = iFileIndex.ToString();
                            string fileMax = filnameWithoutExtension + iIndex + extension;
                            string CurrrentFile = Path.Combine(strFileTemp, fileMax);
                            // Deletes leftover numbered files from an earlier run with more
                            // targets, starting at the first unused index and stopping at the
                            // first gap. For example, four files before and two targets now
                            // deletes indexes 2 and 3 and stops at index 4.
                            while (File.Exists(CurrrentFile))      //Wether current max file exist
                            {
                                File.Delete(CurrrentFile);         //Because current max file exist, delete it.
                                iFileIndex++;
                                iIndex = iFileIndex.ToString();
                                fileMax = filnameWithoutExtension + iFileIndex + extension;
                                CurrrentFile = Path.Combine(strFileTemp, fileMax);
                            }
                        }
                        else
                        {
                            // Without template files, only the first target is written into the
                            // job data.
                            UserControlTargetSelection userControl = (pageTargetSelection.stackPanelNewTargetUC.Children[0] as UserControlTargetSelection);
                            SetTargetInfo(userControl);
                        }

                        return true;
                    }
                    else
                    {
                        jobType = selectedJobType;
                        // A weekly job with no day chosen gets today's weekday, for example a save
                        // on a Wednesday sets JOB_ON_WEDNESDAY.
                        if (jobType == JobType.eJobWeekly)
                        {
                            bool monday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY);
                            bool tuesday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY);
                            bool wednesday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY);
                            bool thursday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY);
                            bool friday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY);
                            bool saturday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY);
                            bool sunday = WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY);

                            if ((!monday) && (!tuesday) && (!wednesday) && (!thursday) && (!friday) && (!saturday) && (!sunday))
                            {
                                DateTime today = DateTime.Today;
                                switch (today.DayOfWeek)
                                {
                                    case System.DayOfWeek.Monday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY, true);
                                        break;
                                    case System.DayOfWeek.Tuesday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY, true);
                                        break;
                                    case System.DayOfWeek.Wednesday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY, true);
                                        break;
                                    case System.DayOfWeek.Thursday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY, true);
                                        break;
                                    case System.DayOfWeek.Friday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY, true);
                                        break;
                                    case System.DayOfWeek.Saturday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY, true);
                                        break;
                                    case System.DayOfWeek.Sunday:
                                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY, true);
                                        break;
                                }
                            }
                        }

                        // This local variable hides the field of the same name. It takes the
                        // property result, so the cached fields stay set for Dispose.
                        INBTaskScheduler taskScheduler = bool_run_as_highest ? TaskSchedulerElevated : TaskScheduler;
                        if (WizardHost.Options.Mode == TalriZa.Wizard.WizardMode.Update)
                        {
                            // Update mode writes only the first target and saves a single job
                            // file.
                            UserControlTargetSelection userControl = (pageTargetSelection.stackPanelNewTargetUC.Children[0] as UserControlTargetSelection);
                            SetTargetInfo(userControl);
                            string copybackup;
                            // After a double-click, the edited text box name becomes the job name.
                            // The Loaded handler enables the name box in update mode only in that
                            // case. Otherwise the stored job name is used.
                            if (mainwindow.WizardHost.IsDoubleClicked)
                            {
                                copybackup = textBoxBackupName.Text;
                                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, copybackup);
                            }
                            else
                            {
                                //copybackup refers to the new job name
                                copybackup = (string)WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME);
                            }

                            jobPath = Path.Combine(jobFolderPath, copybackup + ".nji");

                            DateTime jobstartdate = (DateTime)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE));
                            //We are going to change the start date only if the user has changed the scheduling parameters
                            //without configuring them (i.e IsConfigured = false)
                            if (!isConfigured && IsScheduleChanged)
                            {
                                // Only the time of day is kept and the date moves to today, for
                                // example a stored start of 09:30:00 on an earlier day becomes
                                // today at 09:30:00.
                                DateTime start = (DateTime)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE));
                                jobstartdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, start.Hour, start.Minute, start.Second);
                                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, jobstartdate);
                            }
                            // The job file is written before the scheduler call, because the task
                            // is created or updated from this path.
                            WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, jobPath);

                            bool valid = false;
                            bool bExist = false;
                            // bExist remembers whether the task already existed, which later
                            // decides between the create and update notifications.
                            if (!taskScheduler.IsTaskExist(jobPath))
                            {
                                taskScheduler.SetAppParams(jobPath);
                                valid = taskScheduler.CreateNewTask(jobPath, userControlExpertOptions.AccountPassword);
                            }
                            else
                            {
                                bExist = true;
                                taskScheduler.SetAppParams(jobPath);
                                valid = taskScheduler.UpdateTask(jobPath, userControlExpertOptions.AccountPassword);
                            }
                            // A task is run right away only when it saved successfully, its start
                            // time has passed, and it is not triggered by logon, system start,
                            // idle or device plug-in. A disabled task is enabled first.
                            if ((valid) && (jobstartdate <= DateTime.Now) && (jobType != JobType.eJobAtLogon) &&
                                (jobType != JobType.eJobAtSystemStart) &&
                                (jobType != JobType.eJobOnIdle) && (jobType != JobType.eJobOnPlugDeviceIn))
                            {
                                bool bEnable = false;
                                taskScheduler.IsTaskEnable(jobPath, out bEnable);
                                if (!bEnable)
                                {
                                    taskScheduler.EnableTask(jobPath, true);
                                }
                                valid = taskScheduler.RunTask(jobPath);
                            }
                            // A failed save or run shows the localized message, and the method
                            // then returns false through valid.
                            if (!valid)
                            {
                                //workaround for the Failure in create a Task in Task Scheduler
                                string strError = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                                MessageBox.Show(strError, Ellemex.Framework.Wpf.EllemexApplication.Current.Name);
                            }

                            // The create notice is sent only for a double-clicked job whose task
                            // did not exist yet. Every other update sends the update notice.
                            if (mainwindow.WizardHost.IsDoubleClicked && !bExist)
                            {
                                new NotifyUpdating(jobPath, ActionStatus.eCreateAFileBackupJob);
                            }
                            else
                            {
                                new NotifyUpdating(jobPath, ActionStatus.eUpdateAFileBackupJob);
                            }

                            // A start time still in the future adds a scheduled entry to the job
                            // view using the stored name, status and last execution date.
                            if (jobstartdate > DateTime.Now)
                            {
                                WindowMain mainWindow = (Application.Current.MainWindow as WindowMain);
                                string jobname = (string)(WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME));
                                DateTime lastExecuted = (DateTime)(WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBEXECUTEDDATE));
                                JobStatus jobstatus = (JobStatus)(WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTATUS));
                                mainWindow.UserControlJobViewViewModel.AddScheduledJobAndUpdateJobView(jobname, jobstatus, jobType,
                                    (NBEngineLib.NBBackupType)comboBoxBackupType.SelectedValue,
                                    jobstartdate, lastExecuted);
                            }

                            return valid;
                        }
                        else
                        {
                            // Each target becomes its own job. Every iteration gets a fresh GUID,
                            // the current text box name as its backup, job and actual name, a
                            // creation time, its own target info and its own job file.
                            string originalTaskName = textBoxBackupName.Text;

                            for (int i = 0; i < childrenCount; i++)
                            {
                                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, System.Guid.NewGuid().ToString());

                                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME, textBoxBackupName.Text);
                                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, textBoxBackupName.Text);

                                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, textBoxBackupName.Text);

                                DateTime now = DateTime.Now;
                                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, now);

                                jobPath = Path.Combine(jobFolderPath, textBoxBackupName.Text + ".nji");

                                taskScheduler.SetAppParams(jobPath);

                                UserControlTargetSelection userControl = (pageTargetSelection.stackPanelNewTargetUC.Children[i] as UserControlTargetSelection);
                                SetTargetInfo(userControl);

                                //Check if its in a Waiting State
                                DateTime scheduleTime = (DateTime)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE));
                                // Jobs that are waiting, either because their start is in the
                                // future or because they are triggered by an event, get a fixed
                                // early DateTime as the executed date before saving.
                                if (scheduleTime > DateTime.Now ||
                                    jobType == JobType.eJobAtLogon || jobType == JobType.eJobAtSystemStart || jobType == JobType.eJobOnIdle || jobType == JobType.eJobOnPlugDeviceIn)
                                {
                                    DateTime dt = new DateTime(100, 1, 1);
                                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBEXECUTEDDATE, dt);
                                }

                                WizardHost.Data.Save(READ_DATA_TYPES.RD_DEFAULT, jobPath);

                                bool valid = false;
                                // A task is created only when none exists for this path. If one
                                // already exists, valid stays false, so the error message is shown
                                // and the task is not run.
                                if (!taskScheduler.IsTaskExist(jobPath))
                                {
                                    valid = taskScheduler.CreateNewTask(jobPath, userControlExpertOptions.AccountPassword);
                                }
                                if (valid)
                                {
                                    // Unscheduled and directory-change jobs run at once. Once,
                                    // daily, weekly, monthly and one-click jobs run only when
                                    // their start time has passed.
                                    if ((jobType == JobType.eJobNoType) || (jobType == JobType.eJobOnDirChange) || ((scheduleTime <= DateTime.Now) &&
                                         ((jobType == JobType.eJobOnce) || (jobType == JobType.eJobDaily) || (jobType == JobType.eJobWeekly) ||
                                          (jobType == JobType.eJobMonthly) || (jobType == JobType.eJobOneClickBackup))))
                                    {
                                        valid = taskScheduler.RunTask(jobPath);
                                    }
                                }
                                if (!valid)
                                {
                                    //workaround for the Failure in create a Task in Task Scheduler
                                    string strError = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                                    MessageBox.Show(strError, Ellemex.Framework.Wpf.EllemexApplication.Current.Name);
                                }

                                // A name made of the user name followed by a number is reduced to
                                // the bare user name. For example, the user name plus "3" becomes
                                // the user name alone.
                                if (originalTaskName.StartsWith(Environment.UserName))
                                {
                                    string suffix = originalTaskName.Substring(Environment.UserName.Length);
                                    if (UtilityFunctions.IsNumber(suffix))
                                    {
                                        originalTaskName = Environment.UserName;
                                    }
                                }

                                // The next target's names and file path come from the text that
                                // SetJobName returns here.
                                textBoxBackupName.Text = UtilityFunctions.SetJobName(originalTaskName);

                                new NotifyUpdating(jobPath, ActionStatus.eCreateAFileBackupJob);

                                if (scheduleTime > DateTime.Now)
                                {
                                    WindowMain mainWindow = (Application.Current.MainWindow as WindowMain);
                                    string jobname = (string)(WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME));
                                    DateTime lastExecuted = (DateTime)(WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBEXECUTEDDATE));
                                    // New future jobs enter the job view with eJobNoStatus, while
                                    // the update path uses the stored status.
                                    mainWindow.UserControlJobViewViewModel.AddScheduledJobAndUpdateJobView(jobname, JobStatus.eJobNoStatus, jobType,
                                        (NBEngineLib.NBBackupType)comboBoxBackupType.SelectedValue,
                                        scheduleTime, lastExecuted);
                                }
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
                // Both catches return false before IsWizardModified is set.
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            WizardHost.IsWizardModified = true;

            return true;
        }
        #endregion SaveData

        #region Dispose
        /// <summary>
        /// Releases both cached schedulers, which may still be null if they were never read, and
        /// then lets the expert control dispose its objects.
        /// </summary>
        public void Dispose()
        {
            UtilityFunctions.DisposeCOMObject(taskScheduler);
            taskScheduler = null;

            UtilityFunctions.DisposeCOMObject(taskSchedulerElevated);
            taskSchedulerElevated = null;

            userControlExpertOptions.DisposeObject();
        }
        #endregion
        #region Target Information

        /// <summary>
        /// Writes one target into the shared job data: its medium type (unless it is eNone), a
        /// one-item target path collection, the remote profile for FTP, and the disc type and
        /// device for CD. It then saves the expert split info. Returns false on null data or
        /// control, a null collection, an FTP target without a profile, or any exception.
        /// </summary>
        public bool SetTargetInfo(UserControlTargetSelection userCtrlTrgSel)
        {
            try
            {
                if (WizardHost.Data == null || userCtrlTrgSel == null)
                {
                    return false;
                }
                //set target media type
                NBEngineLib.Medium_Type type = userCtrlTrgSel.MediumType;
                string path = userCtrlTrgSel.TargetPath;

                if (type != NBEngineLib.Medium_Type.eNone)
                {
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, type);
                }

                // A new engine collection is created from the class id written inline on every
                // call and released once it has been handed to the job data.
                NBEngineLib.NBCollection col = (NBEngineLib.NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));
                if (col == null)
                {
                    return false;
                }

                if (type == NBEngineLib.Medium_Type.eFTP)
                {
                    NBEngineLib.INBProfile remoteProfile = userCtrlTrgSel.UserControlTrg.NBRemoteProfile;
                    if (remoteProfile == null)
                    {
                        return false;
                    }
                    // For FTP, the stored path is the profile's root folder instead of the
                    // control's target path, and the profile itself is stored as the target
                    // profile collection.
                    path = remoteProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;

                    WizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, remoteProfile);
                }

                col.Add(path);
                WizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, col);

                UtilityFunctions.DisposeCOMObject(col);
                col = null;

                if (type == NBEngineLib.Medium_Type.eCD)
                {
                    // CD targets fix the disc type to CD and store the control's device info in a
                    // separate device collection.
                    WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISCTYPE, NBEngineLib.NB_Disc_Type.eNBCD);

                    NBEngineLib.NBCollection scsiDevices = (NBEngineLib.NBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")));
                    if (scsiDevices == null)
                    {
                        return false;
                    }
                    scsiDevices.Add(userCtrlTrgSel.DeviceInfo);
                    WizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SCSIDEVICES, scsiDevices);
                    UtilityFunctions.DisposeCOMObject(scsiDevices);
                    scsiDevices = null;
                }

                // Reached only after every earlier step has succeeded.
                userControlExpertOptions.SaveSplitInfo();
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
        #endregion

        #region Buttons
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }
        #endregion

        #region RefreshControl
        private void RefreshControl()
        {
            // Does nothing until the page's XAML has been initialized.
            if (IsInitialized == true)
            {
                RefreshControlsWithEncryptionType();
                RefreshControlsWithTimeSchedule();
            }
        }

        private void RefreshControlsWithEncryptionType()
        {
        }

        /// <summary>
        /// Sets the edit button and shutdown checkbox for the chosen schedule. No schedule: edit
        /// off, shutdown allowed. Once: both on. System start, logon and directory change: edit
        /// off, shutdown cleared and locked. Online or disc automatic: edit on, shutdown cleared
        /// and locked. Device plug-in: only edit off, shutdown untouched. Any other type, such as
        /// daily or idle: edit on, shutdown cleared and locked.
        /// </summary>
        private void RefreshControlsWithTimeSchedule()
        {
            if ((comboBoxTimeSchedule.SelectedValue != null) && (!comboBoxTimeSchedule.Items.IsEmpty))
            {
                JobType selectedJobType = (JobType)(comboBoxTimeSchedule.SelectedValue);
                switch (selectedJobType)
                {
                    case JobType.eJobNoType:
                        {
                            buttonEdit.IsEnabled = false;
                            checkBoxShutdownPC.IsEnabled = true;
                            
                            break;
                        }

                    case JobType.eJobOnce:
                        {
                            buttonEdit.IsEnabled = true;
                            checkBoxShutdownPC.IsEnabled = true;
                            
                            break;
                        }

                    case JobType.eJobAtSystemStart:
                    case JobType.eJobAtLogon:
                    case JobType.eJobOnDirChange:
                        {
                            buttonEdit.IsEnabled = false;
                            checkBoxShutdownPC.IsChecked = false;
                            checkBoxShutdownPC.IsEnabled = false;

                            break;
                        }
                    case JobType.eJobOnlineAutomatic:
                    case JobType.eJobDiscAutomatic:
                        {
                            buttonEdit.IsEnabled = true;
                            checkBoxShutdownPC.IsChecked = false;
                            checkBoxShutdownPC.IsEnabled = false;

                            break;
                        }

                    case JobType.eJobOnPlugDeviceIn:
                        {
                            buttonEdit.IsEnabled = false;
                            break;
                        }

                    default:
                        {
                            buttonEdit.IsEnabled = true;
                            checkBoxShutdownPC.IsChecked = false;
                            checkBoxShutdownPC.IsEnabled = false;
                            break;
                        }
                }
            }
        }
        #endregion RefreshControl

        #region Load Tooltips
        /// <summary>
        /// Builds the tooltips for the buttons and controls. The schedule and backup type items are
        /// addressed by index, so this relies on the order in which LoadJobSchedules and
        /// LoadBackupTypes add them.
        /// </summary>
        public void LoadToolTips()
        {
            tooltipsLoaded = true; // to not load the tool tips twice

            backButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));
            nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_START_BACKUP"));

            comboBoxBackupType.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SELECT_BACKUP_TYPE"));
            buttonAddComments.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ADD_COMMENT"));
            buttonEdit.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_TIME_SCHEDULE"));
            comboBoxTimeSchedule.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE"));
            // The eight indexes follow the fixed entries from LoadJobSchedules, from once through
            // not scheduled.
            if (comboBoxTimeSchedule.Items.Count >= 8)
            {
                (comboBoxTimeSchedule.Items[0] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_ONCE"));
                (comboBoxTimeSchedule.Items[1] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_DAILY"));
                (comboBoxTimeSchedule.Items[2] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_WEEKLY"));
                (comboBoxTimeSchedule.Items[3] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_MONTHLY"));
                (comboBoxTimeSchedule.Items[4] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_WHEN_IDLE"));
                (comboBoxTimeSchedule.Items[5] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_AT_SYSTEM_STARTUP"));
                (comboBoxTimeSchedule.Items[6] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_AT_LOGON"));
                (comboBoxTimeSchedule.Items[7] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_NOT_SCHEDULED"));
                // Index 9 gets the device plugging tooltip only when the list holds exactly ten
                // items.
                if (comboBoxTimeSchedule.Items.Count == 10)
                {
                    (comboBoxTimeSchedule.Items[9] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TIME_SCHEDULE_ON_DEVICE_PLUGGING"));
                }
            }

            if (comboBoxCompressionType != null)
            {
                // Drive wizards get the drive compression tooltip. All other wizard types get the
                // file one.
                if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_Drive)
                {
                    comboBoxCompressionType.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_COMPRESSION_LEVEL_DRIVE_BACKUP"));
                }
                else
                {
                    comboBoxCompressionType.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_COMPRESSION_LEVEL_FILE_BACKUP"));
                }
            }

            checkBoxEncryption.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ENCRYPTION_AES"));
            passwordBoxPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PASSWORD_FOR_BACKUP"));
            passwordBoxVarifyPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PASSWORD_FOR_BACKUP_VERIFY"));
            textBoxPasswordHint.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PASSWORD_HINT"));
            
            checkBoxVerifyBackup.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VERIF_AFTER_BACKUP"));
            checkBoxShutdownPC.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SHUTDOWN"));

            (expanderExpertOptions.Header as Grid).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXPERT_OPTIONS"));

            // The first backup type item is the full backup, with a file or drive tooltip
            // depending on the wizard type.
            if (comboBoxBackupType != null && comboBoxBackupType.Items.Count >= 1)
            {
                (comboBoxBackupType.Items[0] as NBComboBoxItem).ToolTip = (WizardHost.WizardType != NBEngineLib.WizardType.Backup_Drive) ? UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FULL_FILE_BACKUP")) :
                  UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FULL_DRIVE_BACKUP"));
            }

            // Items 1 to 3 are tooltipped only in the file wizard with at least four entries,
            // which happens when the update backup entry was added because no FTP or CD target is
            // present.
            if (comboBoxBackupType != null && comboBoxBackupType.Items.Count >= 4 && WizardHost.WizardType == NBEngineLib.WizardType.Backup_File)
            {
                (comboBoxBackupType.Items[1] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_INCREMENTAL_BACKUP"));
                (comboBoxBackupType.Items[2] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_DIFFERENTIAL_BACKUP"));
                (comboBoxBackupType.Items[3] as NBComboBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_UPDATE_BACKUP"));
            }
        }
        #endregion

        #endregion Methods

        #region Event Handlers
        #region Check box Handler
        /// <summary>
        /// Writes the verification state into the job data as soon as the handler fires. It reads
        /// checkBoxVerifyBackup whatever the sender is and skips an indeterminate (null) state.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool? bChecked = checkBoxVerifyBackup.IsChecked;
            if (bChecked != null)
            {
                WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_VERIFICATION, 
                    ((bool)bChecked));
            }
        }
        #endregion Check box Handler

        #region page settings loaded event
        private void pageSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared on each Loaded event, so IsScheduleChanged reflects only schedule changes
            // made after that.
            _isScheduleChanged = false;

            //to avoid file extensions getting displayed in the filename text box
            TextCompositionEventHandler textInputEvent = new TextCompositionEventHandler(UtilityFunctions.FileNameInput_PreviewTextInput);
            // The handler filters typed characters in the name box through the shared file name
            // filter.
            textBoxBackupName.PreviewTextInput += textInputEvent;

            WindowMain mainwindow = (WindowMain)(Application.Current.MainWindow as WindowMain);
            // The name is editable for new and copied jobs, and in update mode only when the job
            // was opened by a double-click.
            textBoxBackupName.IsEnabled = ((WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update) || mainwindow.WizardHost.IsDoubleClicked);

            if (!tooltipsLoaded)
            {
                LoadToolTips();
            }

            comboBoxBackupType.Focus();
        }
        #endregion page settings loaded event

        #region Compression Level ComboBox Handler
        /// <summary>
        /// Keeps the archive format and the encryption state matched to the compression level.
        /// LoadData also calls it directly with null arguments. It does nothing until the page is
        /// initialized, a level is selected and the expert control has an archive format selected.
        /// </summary>
        private void comboBoxCompressionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (bBackupFormatTypeChange)
            {
                bBackupFormatTypeChange = false;
                return;
            }

            if (IsInitialized == true && comboBoxCompressionType.SelectedValue != null)
            {
                NBComboBoxItem selectedItem = (NBComboBoxItem)(userControlExpertOptions.listBoxArchiveFormat.SelectedItem);
                if (selectedItem == null)
                {
                    return;
                }

                COMPRESSION_LEVEL compressionLevel = (COMPRESSION_LEVEL)(comboBoxCompressionType.SelectedValue);
                BACKUP_FORMAT currentFormat = (BACKUP_FORMAT)(selectedItem.ItemData);
                // No compression affects only file wizards. It disables encryption, clears the
                // password block outside update mode, and switches the archive format to MTF when
                // needed.
                if (compressionLevel == NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_NONE)
                {
                    //No compression Backup
                    if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_File)
                    {
                        // no encryption for no compression backup
                        if (WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update)
                        {
                            EnableEncryptionBlock(false);
                        }
                        IsEncrptionEnabled = false;

                        if (currentFormat != BACKUP_FORMAT.eMTF)
                        {
                            // Raised before the archive format is changed programmatically.
                            bCompressionTypeChange = true;
                            userControlExpertOptions.listBoxArchiveFormat.SelectedValue = BACKUP_FORMAT.eMTF;
                        }
                    }
                }
                else if ((compressionLevel == COMPRESSION_LEVEL.COMPRESSION_LEVEL_FASTEST) ||
                         (compressionLevel == COMPRESSION_LEVEL.COMPRESSION_LEVEL_NORMAL) ||
                         (compressionLevel == COMPRESSION_LEVEL.COMPRESSION_LEVEL_HIGH))
                {
                    // The consume check runs on each selection of a compressed level. When it is
                    // refused, the selection goes back to the entry found from SelectionBoxItem,
                    // or to the first entry when that item is not in the list.
                    if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression,
                        NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                    {
                        int index = comboBoxCompressionType.Items.IndexOf(comboBoxCompressionType.SelectionBoxItem);
                        if (index >= 0)
                        {
                            comboBoxCompressionType.SelectedIndex = index;
                        }
                        else
                        {
                            comboBoxCompressionType.SelectedIndex = 0;
                        }
                        return;
                    }

                    //Compression Enabled
                    if (WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update)
                    {
                        IsEncrptionEnabled = true;
                    }

                    // Any real compression level enables encryption outside update mode and needs
                    // the compound zip format.
                    if (currentFormat != BACKUP_FORMAT.eZipCompound)
                    {
                        bCompressionTypeChange = true;
                        userControlExpertOptions.listBoxArchiveFormat.SelectedValue = BACKUP_FORMAT.eZipCompound; //Zip compress
                    }
                }
                else if (compressionLevel == COMPRESSION_LEVEL.COMPRESSION_COPY_FILES)
                {
                    //Copy Files Enabled
                    if (WizardHost.Options.Mode != TalriZa.Wizard.WizardMode.Update)
                    {
                        // Copy files unchecks encryption and clears the password block outside
                        // update mode, and it switches the archive format to single zip.
                        IsEncrptionEnabled = false;
                        checkBoxEncryption.IsChecked = false;
                        EnableEncryptionBlock(false);
                    }
                    if (currentFormat != BACKUP_FORMAT.eZipSingle)
                    {
                        bCompressionTypeChange = true;
                        userControlExpertOptions.listBoxArchiveFormat.SelectedValue = BACKUP_FORMAT.eZipSingle; //Zip Single
                    }
                }
            }
        }
        #endregion Compression Level ComboBox Handler

        #region TimeSchedule ComboBox Handler
        private void comboBoxTimeSchedule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire while the page is being built and before the host has been
            // assigned.
            if (WizardHost == null)
            {
                return;
            }

            if (bAutoUpdate)
            {
                bAutoUpdate = false;
                return;
            }

            if ((WizardHost.WizardType == NBEngineLib.WizardType.Backup_File) && (comboBoxTimeSchedule != null) &&
                 (comboBoxTimeSchedule.SelectedIndex != -1) && (comboBoxBackupType != null) && (comboBoxBackupType.SelectedIndex != -1))
            {
                JobType type = (JobType)(comboBoxTimeSchedule.SelectedValue);
                NBBackupType backType = (NBBackupType)(comboBoxBackupType.SelectedValue);
                // For file jobs, "not scheduled" disables the edit button and resets incremental,
                // differential and update types to a normal backup. bAutoUpdate makes the backup
                // type handler ignore that one change.
                if (type == JobType.eJobNoType)
                {
                    if (type == JobType.eJobNoType)
                    {
                        buttonEdit.IsEnabled = false;
                    }

                    // Incremental, Differential, and Update are not supported when Time Schedule is eJobNoType
                    // Set the backup type to the default -- Normal in this case
                    if (backType != NBBackupType.eFileNormalBackup)
                    {
                        bAutoUpdate = true;
                        comboBoxBackupType.SelectedValue = NBBackupType.eFileNormalBackup;
                    }
                }
                else
                {
                    buttonEdit.IsEnabled = true;
                }
            }

            if (comboBoxTimeSchedule != null && comboBoxTimeSchedule.SelectedIndex != -1)
            {
                // The expert control is told about every schedule selection that this handler does
                // not skip.
                userControlExpertOptions.JobType = ((JobType)(comboBoxTimeSchedule.SelectedValue));
            }

            RefreshControlsWithTimeSchedule();

            // Set even for changes made by code, unless bAutoUpdate swallowed the event.
            _isScheduleChanged = true;
        }
        #endregion TimeSchedule ComboBox Handler

        #region Encryption Type ComboBox Handler
        private void comboBoxEncryptionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion Encryption Type ComboBox Handler

        #region ButtonAddComments Click
        private void buttonAddComments_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by the main window and shows the stored description.
            WindowAddComments window = new WindowAddComments();
            window.Owner = Application.Current.MainWindow;
            try
            {
                window.textBoxComments.Text = WizardHost.Data.GetProperty(
                        NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION) as string;
                window.ShowDialog();
                if (window.DialogResult != null)
                {
                    // The trimmed text is saved only when the dialog returns true. Cancelling or
                    // closing it leaves the description unchanged.
                    if (((bool)window.DialogResult))
                    {
                        window.textBoxComments.Text = window.textBoxComments.Text.Trim();
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, window.textBoxComments.Text);
                    }
                }
            }
            catch (COMException)
            {
            }
        }
        #endregion ButtonAddComments

        #region ButtonEdit Click
        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens for the selected schedule and works on the same job data object as
            // this page.
            WindowScheduleJob windowCtrl = new WindowScheduleJob((JobType)comboBoxTimeSchedule.SelectedValue);
            windowCtrl.Owner = Application.Current.MainWindow;
            windowCtrl.Data = WizardHost.Data;
            windowCtrl.ShowDialog();
            // A configured schedule keeps SaveData from replacing the start date with the current
            // minute.
            isConfigured = windowCtrl.IsConfigured;
        }
        #endregion ButtonEdit

        private void ArchiveFormatSelectionChanged(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Shows or hides the password, verification and hint fields with their labels. It clears
        /// all three values in both cases, so any toggle discards what was typed.
        /// </summary>
        private void EnableEncryptionBlock(bool bEnable)
        {
            passwordBoxPassword.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
            passwordBoxVarifyPassword.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
            textBoxPasswordHint.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;

            textBlockPassword.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
            textBlockVerifyPassword.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
            textBlockPasswordHint.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;

            passwordBoxVarifyPassword.Password = "";
            passwordBoxPassword.Password = "";
            textBoxPasswordHint.Text = "";
        }

        /// <summary>
        /// Returns one entry per target path in the info panel, in the same order. An entry is
        /// Network for network paths, the engine-reported type of the drive root for local paths,
        /// and Unknown for empty, image recorder or FTP paths and when the query throws.
        /// </summary>
        private List<DriveType> GetTargetDriveType()
        {
            List<DriveType> res = new List<DriveType>();
            for (int i = 0; i < WizardHost.UserControlInfoPanel.Info.TargetPaths.Count; i++)
            {
                string path = WizardHost.UserControlInfoPanel.Info.TargetPaths[i];
                DriveType type = System.IO.DriveType.Unknown;
                if (!string.IsNullOrEmpty(path) && !path.Contains("Image Recorder") && !UtilityFunctions.IsFTPPath(path))
                {
                    if (UtilityFunctions.IsNetworkPath(path))
                    {
                        type = System.IO.DriveType.Network;
                    }
                    else
                    {
                        try
                        {
                            DriveInfo info = new DriveInfo(path);
                            // The engine answers with an object that is unboxed to uint and then
                            // cast to DriveType, using the root name that DriveInfo derives from
                            // the path.
                            type = (DriveType)(uint)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_DRIVE_TYPE, info.Name);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                res.Add(type);
            }
            return res;
        }

        /// <summary>
        /// Checks the controls on the target selection page, not the info panel paths, and returns
        /// at the first CD or FTP target.
        /// </summary>
        private bool TargetContainsFtpOrCDRom()
        {
            PageTargetSelection pageTargetSelection = (this.WizardHost.Pages[NBEngineLib.WizardPage.Backup_TargetSelection] as PageTargetSelection);
            foreach (UserControlTargetSelection userControl in pageTargetSelection.stackPanelNewTargetUC.Children)
            {
                if (userControl.MediumType == Medium_Type.eCD || userControl.MediumType == Medium_Type.eFTP)
                {
                    return true;
                }
            }
            return false;
        }
        #region LoadBackupTypes
        /// <summary>
        /// Rebuilds the backup type list for the current targets and license, keeping the previous
        /// selection when it is still offered and otherwise selecting the first entry. Full backup
        /// is always the first entry for file and drive wizards. Each advanced entry carries the
        /// restriction answer as its third argument.
        /// </summary>
        public void LoadBackupTypes()
        {
            object curSel = comboBoxBackupType.SelectedValue;
            this.backupTypeList.Clear();

            string itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FULLBACKUP);
            bool isBackupIncrementalOrDiffAvailable = App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedBackupMethods, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT);
            bool isBackupIncrementalOrDiffNotAvailable = App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedBackupMethods, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);

            if (this.WizardHost.WizardType == NBEngineLib.WizardType.Backup_Drive)
            {
                this.backupTypeList.Add(new NBComboBoxItem(itemName, NBBackupType.eDriveNormalBackup));
                // check if the target is not a unknown type
                // this is just for the drive backup, to check if all the targets is a usb/firewire/HDD,
                // the incremental backup can be used.
                List<DriveType> res = GetTargetDriveType();
                if (res != null)
                {
                    // Drive incremental backups are offered only when advertised and when no
                    // target is Unknown or CDRom, so FTP, image recorder and unreadable targets
                    // all remove the option.
                    if (isBackupIncrementalOrDiffAvailable && (!res.Contains(DriveType.Unknown)) && (!res.Contains(DriveType.CDRom)))
                    {
                        itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INCREMENTALBACKUP);
                        this.backupTypeList.Add(new NBComboBoxItem(itemName, NBBackupType.eDriveIncrementalBackup, isBackupIncrementalOrDiffNotAvailable));
                    }
                }
            }
            else if (this.WizardHost.WizardType == NBEngineLib.WizardType.Backup_File)
            {
                this.backupTypeList.Add(new NBComboBoxItem(itemName, NBBackupType.eFileNormalBackup));
                {
                    if (isBackupIncrementalOrDiffAvailable)
                    {
                        itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INCREMENTALBACKUP);
                        this.backupTypeList.Add(new NBComboBoxItem(itemName, NBBackupType.eFileIncrementalBackup, isBackupIncrementalOrDiffNotAvailable));

                        itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DIFF_BACKUP);
                        this.backupTypeList.Add(new NBComboBoxItem(itemName, NBBackupType.eFileDifferentialBackup, isBackupIncrementalOrDiffNotAvailable));

                        // Update backups are also left out when any target is CD or FTP.
                        if (!TargetContainsFtpOrCDRom())
                        {
                            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_UPDATE_BACKUP);
                            this.backupTypeList.Add(new NBComboBoxItem(itemName, NBBackupType.eFileUpdateBackup, isBackupIncrementalOrDiffNotAvailable));
                        }
                    }
                }
            }

            comboBoxBackupType.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            comboBoxBackupType.SelectedValuePath = NBComboBoxItem.ValueToSelect;
            comboBoxBackupType.ItemsSource = this.backupTypeList;

            if (curSel != null)
            {
                for (int i = 0; i < this.backupTypeList.Count; i++)
                {
                    if (((NBBackupType)curSel) == ((NBBackupType)this.backupTypeList[i].ItemData))
                    {
                        comboBoxBackupType.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Covers a previous selection that is no longer offered, and a first load with nothing
            // selected.
            if(comboBoxBackupType.SelectedIndex < 0)
            {
                comboBoxBackupType.SelectedIndex = 0;
            }

            // LoadData calls this on every run, so a schedule configured earlier counts as
            // unconfigured again after each LoadData.
            isConfigured = false;
        }
        #endregion

        #region LoadJobSchedules
        /// <summary>
        /// Rebuilds the schedule list with eight fixed entries, from once to not scheduled. A ninth
        /// entry, device plug-in, is appended when a local target reports a removable drive.
        /// Returns at once when the combo is not initialized yet.
        /// </summary>
        private void LoadJobSchedules()
        {
            if (!this.comboBoxTimeSchedule.IsInitialized)
            {
                return;
            }

            int index = this.comboBoxTimeSchedule.SelectedIndex;
            List<NBComboBoxItem> list = new List<NBComboBoxItem>();

            // The old source is detached before the new list is built and reattached at the end.
            this.comboBoxTimeSchedule.ItemsSource = null;
            string itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SINGLE_DATE);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobOnce));
            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DAILY);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobDaily));
            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_WEEKLY);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobWeekly));
            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_MONTHLY);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobMonthly));

            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_IDLE);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobOnIdle));

            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SYSTEM_STARTUP);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobAtSystemStart));
            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_LOGIN);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobAtLogon));
            itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NOTSCHEDULED_JOB);
            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobNoType));
            
            for (int i = 0; i < WizardHost.UserControlInfoPanel.Info.TargetPaths.Count; i++)
            {
                string path = WizardHost.UserControlInfoPanel.Info.TargetPaths[i];
                // Image recorder, FTP and network targets are skipped. The loop stops at the first
                // removable drive, so the plug-in entry is added at most once.
                if (!string.IsNullOrEmpty(path) && !path.Contains("Image Recorder") && !UtilityFunctions.IsFTPPath(path) && !UtilityFunctions.IsNetworkPath(path))
                {
                    DriveInfo info = new DriveInfo(path);
                    System.IO.DriveType type = (System.IO.DriveType)(uint)App.NBEngine.ExecuteQuery(NBEngineLib.QUERY_TYPE.QUERY_GET_DRIVE_TYPE, info.Name);
                    if (type == System.IO.DriveType.Removable)
                    {
                        itemName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DEVICE_PLUGIN_JOB);
                        try
                        {
                            list.Add(new NBComboBoxItem(itemName, NBEngineLib.JobType.eJobOnPlugDeviceIn));
                        }catch(Exception){
                        }
                        break;
                    }
                }
            }

            comboBoxTimeSchedule.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            comboBoxTimeSchedule.SelectedValuePath = NBComboBoxItem.ValueToSelect;
            
            // The previous index is kept when it still fits. Otherwise index 7, the not scheduled
            // entry, is chosen. For example, index 8 (plug-in) with a new eight-item list becomes
            // 7.
            if (index == -1 || index >= list.Count)
            {
                this.comboBoxTimeSchedule.SelectedIndex = 7;
            }
            else
            {
                this.comboBoxTimeSchedule.SelectedIndex = index;
            }

            comboBoxTimeSchedule.ItemsSource = list;
        }
        #endregion

        #region LoadCompressionLevels
        /// <summary>
        /// Copy files maps to single zip. No compression maps to MTF for file and category wizards
        /// and to compound zip for the rest. Every other level maps to compound zip.
        /// </summary>
        private BACKUP_FORMAT GetBackupFormat(COMPRESSION_LEVEL compressType)
        {
            BACKUP_FORMAT format = BACKUP_FORMAT.eZipCompound;   //Zip compress
            switch (compressType)
            {
                case NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_COPY_FILES:
                    format = NBEngineLib.BACKUP_FORMAT.eZipSingle;
                    break;

                case NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_NONE:
                    if (WizardHost.WizardType == NBEngineLib.WizardType.Backup_File || WizardHost.WizardType == NBEngineLib.WizardType.Backup_Categories)
                    {
                        format = NBEngineLib.BACKUP_FORMAT.eMTF;
                    }
                    break;
            }
            return format;
        }
        
        /// <summary>
        /// Builds the compression entries from the formats the job may use. A new job allows all
        /// three formats. An update allows only the format derived from the stored level, so a
        /// stored NORMAL gives only Normal and High, and a stored NONE in a file job gives MTF,
        /// which adds no entry here. The combo selects the first entry and is enabled only with
        /// more than one entry.
        /// </summary>
        private void LoadCompressionLevels()
        {
            if (!this.comboBoxCompressionType.IsInitialized)
            {
                return;
            }

            this.compresionTypeList.Clear();
            NBEngineLib.WizardType wizardtype = this.WizardHost.WizardType;
            List<BACKUP_FORMAT> backUpFormat = new List<BACKUP_FORMAT>();

            if (WizardHost.Options.Mode == TalriZa.Wizard.WizardMode.Update)
            {
                COMPRESSION_LEVEL compressLevel = (COMPRESSION_LEVEL)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_COMPRESSIONLEVEL));
                backUpFormat.Add(GetBackupFormat(compressLevel));
            }
            else
            {
                backUpFormat.Add(BACKUP_FORMAT.eZipSingle); //Zip single
                backUpFormat.Add(BACKUP_FORMAT.eZipCompound);   //Zip compress
                backUpFormat.Add(BACKUP_FORMAT.eMTF);
            }

            string str;
            if (backUpFormat.Contains(BACKUP_FORMAT.eZipSingle))
            {
                // Copy files is offered only to file and category wizards.
                switch (wizardtype)
                {
                    case NBEngineLib.WizardType.Backup_File:
                    case NBEngineLib.WizardType.Backup_Categories:
                        str = UtilityFunctions.LoadString("IDS_COPY_FILES");
                        this.compresionTypeList.Add(new NBComboBoxItem(str, NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_COPY_FILES));
                        break;
                }
            }

            if (backUpFormat.Contains(BACKUP_FORMAT.eZipCompound))
            {
                switch (wizardtype)
                {
                    // Drive wizards get a "none" entry ahead of the compressed levels.
                    case NBEngineLib.WizardType.Backup_Drive:
                        str = UtilityFunctions.LoadString("IDS_NONE");
                        this.compresionTypeList.Add(new NBComboBoxItem(str, NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_NONE));
                        break;
                }

                bool compressionisAdvertised = App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT);
                // Normal and High appear only when compression is advertised, and both carry the
                // restriction answer.
                if (compressionisAdvertised)
                {
                    bool isCompressionRestricted = App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
                    str = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_STATIC_NORMAL);
                    this.compresionTypeList.Add(new NBComboBoxItem(str, NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_NORMAL, isCompressionRestricted));
                    str = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_HIGH);
                    this.compresionTypeList.Add(new NBComboBoxItem(str, NBEngineLib.COMPRESSION_LEVEL.COMPRESSION_LEVEL_HIGH, isCompressionRestricted));
                }
            }

            comboBoxCompressionType.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            comboBoxCompressionType.SelectedValuePath = NBComboBoxItem.ValueToSelect;
            comboBoxCompressionType.ItemsSource = this.compresionTypeList;
            comboBoxCompressionType.SelectedIndex = 0;
            comboBoxCompressionType.IsEnabled = this.compresionTypeList.Count > 1;
        }
        #endregion

        #region ComboBoxBackupType_SelectionChanged events

        /// <summary>
        /// Guards advanced backup types behind the license and keeps file jobs with such a type on
        /// a real schedule. In update mode, when a backup already exists, the type is written to
        /// the job data at once. Finally the expert control is told which backup type is selected.
        /// </summary>
        private void comboBoxBackupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (bAutoUpdate)
            {
                bAutoUpdate = false;
                return;
            }

            if ((comboBoxBackupType != null) && (comboBoxBackupType.SelectedIndex != -1) &&
                (comboBoxTimeSchedule != null) && (comboBoxTimeSchedule.SelectedIndex != -1))
            {
                NBBackupType type = (NBBackupType)(comboBoxBackupType.SelectedValue);
                if (type == NBBackupType.eFileDifferentialBackup ||
                    type == NBBackupType.eFileUpdateBackup ||
                    type == NBBackupType.eFileIncrementalBackup ||
                    type == NBBackupType.eDriveIncrementalBackup)
                {
                    // A refused consume check puts the selection back on the entry found from
                    // SelectionBoxItem, or on the first entry.
                    if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedBackupMethods,
                        NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                    {
                        int index = comboBoxBackupType.Items.IndexOf(comboBoxBackupType.SelectionBoxItem);
                        comboBoxBackupType.SelectedIndex = (index >= 0) ? index : 0;
                        return;
                    }
                }
            }

            if ((this.WizardHost.WizardType == NBEngineLib.WizardType.Backup_File) && (comboBoxBackupType != null) &&
                (comboBoxBackupType.SelectedIndex != -1) && (comboBoxTimeSchedule != null) && (comboBoxTimeSchedule.SelectedIndex != -1))
            {
                NBBackupType type = (NBBackupType)(comboBoxBackupType.SelectedValue);
                JobType jobType = (JobType)(comboBoxTimeSchedule.SelectedValue);
                switch (type)
                {
                    case NBEngineLib.NBBackupType.eFileIncrementalBackup:
                    case NBEngineLib.NBBackupType.eFileDifferentialBackup:
                    case NBEngineLib.NBBackupType.eFileUpdateBackup:
                        // Incremental, differential and update file backups need a schedule, so
                        // "not scheduled" is switched to Daily. The time schedule handler skips
                        // that event because of bAutoUpdate, so the edit button and shutdown box
                        // are set here instead.
                        if (jobType == JobType.eJobNoType)
                        {
                            bAutoUpdate = true;
                            comboBoxTimeSchedule.SelectedValue = JobType.eJobDaily;
                            buttonEdit.IsEnabled = true;
                            checkBoxShutdownPC.IsEnabled = false;
                        }
                        break;
                }
            }

            bool bBackupCreated = (bool)(WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPCREATED));
            // Applies only to file jobs in update mode whose backup was already created. The type
            // is written right away and the main window is asked to collect its contents again.
            if (bBackupCreated &&
                WizardHost.WizardType == NBEngineLib.WizardType.Backup_File &&
                WizardHost.Options.Mode == TalriZa.Wizard.WizardMode.Update &&
                comboBoxBackupType.SelectedValue != null)
            {
                NBBackupType type = (NBBackupType)(comboBoxBackupType.SelectedValue);
                switch(type)
                {
                    case NBEngineLib.NBBackupType.eFileIncrementalBackup:
                    case NBEngineLib.NBBackupType.eFileDifferentialBackup:
                    case NBEngineLib.NBBackupType.eFileUpdateBackup:
                        WizardHost.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, type);
                        {
                            WindowMain mainWindow = (WindowMain)(Application.Current.MainWindow);
                            if (mainWindow != null)
                            {
                                bool defChecked = false;
                                mainWindow.CollectContents(ref defChecked);
                            }
                        }
                        break;
                }

            }

            if (comboBoxBackupType.SelectedValue != null)
            {
                userControlExpertOptions.CurrentSelectedBackupType = (NBBackupType)(comboBoxBackupType.SelectedValue);
            }

        }
        #endregion

        #region expanderExpertOptions Expanded
        private void expanderExpertOptions_Expanded(object sender, RoutedEventArgs e)
        {

        }
        #endregion expanderExpertOptions Expanded

        /// <summary>
        /// A refused consume check marks the mouse press as handled, so the expander cannot be
        /// opened with the mouse.
        /// </summary>
        private void expanderExpertOptions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                e.Handled = true;
            }
        }

        private void expanderExpertOptions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Space are blocked the same way, so the keyboard cannot open the expander
            // either.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                {
                    e.Handled = true;
                }
            }
        }

        private void checkBoxButtonPressed_Checked(object sender, RoutedEventArgs e)
        {
            // The box is unchecked again whenever the consume check for button support is refused.
            if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_BackupButtonSupport,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                checkBoxButtonPressed.IsChecked = false;
            }
        }

        private void CheckBoxEncryption_Checked(object sender, RoutedEventArgs e)
        {
            // When unchecked, the expression passed is false, so the password block is hidden and
            // cleared.
            if (checkBoxEncryption.IsChecked == false)
            {
                EnableEncryptionBlock((checkBoxEncryption.IsChecked == true) && (checkBoxEncryption.IsEnabled));
                return;
            }
            else if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_AdvancedEncryption,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                bool bIsAllowed = App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_AdvancedEncryption,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);

                checkBoxEncryption.IsChecked = false;
                e.Handled = true;
                return;
            }
            // Otherwise the password block is shown only while the box is both checked and
            // enabled.
            EnableEncryptionBlock((checkBoxEncryption.IsChecked == true) && (checkBoxEncryption.IsEnabled));
        }
        #endregion Event Handlers
    }
    #endregion
}
