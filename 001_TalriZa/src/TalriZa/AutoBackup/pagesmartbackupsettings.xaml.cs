/*
 * Runs a wizard page where the user picks default or custom smart-backup settings: the days to
 * keep daily and hourly backups, the hours between runs, and the source paths. LoadData copies the
 * job data from WizardHost.Data into the radio buttons, the text boxes and the source-selection
 * control. ValidateData blocks leaving the page while the task runs, checks the custom input and
 * captures the chosen paths in sourcePaths. SaveData then writes them back through SaveJobFile,
 * saves the job file and updates the scheduled task. bInfoCleared carries ValidateData's clearing
 * of the info panel over to CollectContentInfo and UpdateInformation. The Loaded and Unloaded
 * handlers manage focus hooks and the "EditFinished" application property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Runtime.InteropServices;

using NBEngineLib;
using NBBridgeLib;
using TalriZa.FilesExplorer;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using TalriZa.Common;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using TalriZa.Wizard;
using Ellemex.Framework.Wpf;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// Interaction logic for PageSmartBackupSettings.xaml
    /// </summary>
    public partial class PageSmartBackupSettings : Page, IWizardPage, INotifyPropertyChanged, IDisposable 
    {
        #region Constant

        /// <summary>
        /// Value the reset-schedule button writes into textBoxDailyDays; SaveJobFile stores that
        /// box as the permanent-backup days property.
        /// </summary>
        private const int DaysToKeepDailySmartBackup = 1;

        /// <summary>
        /// Value the reset-schedule button writes into textBoxHourlyDays; SaveJobFile stores that
        /// box as the periodic-backup days property.
        /// </summary>
        private const int DaysToKeepHourlySmartBackup = 7;

        /*
        * Default intervals in hours between backup of job
        */
        private const int JobIntervalTime = 2;

        #endregion


        // Only load ToolTips when this page is loaded for 1st time.
        // This will improve page load performance
        private bool toolTipsLoaded = false;
        /// <summary>
        /// Filled by ValidateData and read by SaveJobFile in custom mode; it stays null until
        /// ValidateData gets past the running-task check.
        /// </summary>
        private Collection<string> sourcePaths;
        /// <summary>
        /// Set when ValidateData finds no selected path and zeroes the info panel, and reset by the
        /// Loaded handler. While it is true, CollectContentInfo refreshes even for an unchanged
        /// source, and UpdateInformation starts content collection instead of resetting it.
        /// </summary>
        private bool bInfoCleared;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handed to the wizard host through Buttons; the constructor adds only the Next entry.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// Its tooltip is attached later by LoadToolTips, not here.
        /// </summary>
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = UtilityFunctions.LoadString("IDS_WIZARD_BUTTON_TYPE_NEXT")
        };

        public PageSmartBackupSettings()
        {
            InitializeComponent();
            this.Tag = false;
            buttons.Add(WizardButtonType.Next, nextButton);
            // No handler can be attached yet, so this set raises no PropertyChanged.
            IsVisited = false;
            // Makes the first LoadData call read from the job data.
            IsDataLoaded = false;
        }

        #region IWizardPage members



        private bool setFocus = false;
        /// <summary>
        /// The setter ignores the assigned value when moving focus: it always focuses whichever
        /// radio button is unchecked. Once the Loaded handler has attached the GotKeyboardFocus
        /// handlers, that focus also checks the button.
        /// </summary>
        public bool SetFocus
        {
            get
            {
                return setFocus;
            }
            set
            {
                if (radioButtonDefaultSetting.IsChecked == true)
                {
                    radioButtonCustomSettings.Focus();
                }
                else
                {
                    radioButtonDefaultSetting.Focus();
                }
                setFocus = value;
            }
        }


        public string CurrentPageNumber
        {
            get;
            set;
        }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.SmartBackup_Settings; }
        }

        public string StepOverview
        {
            get { return UtilityFunctions.LoadString("IDS_SETTINGS"); }
        }

        public string StepDescription
        {
            // Comes from the engine's resource table, while StepOverview uses
            // UtilityFunctions.LoadString.
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SMART_BACKUP_SETTINGS); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.SmartBackup_Status; }
        }


        public IWizardHost WizardHost
        {
            get;
            set;
        }

        private bool bIsVisited;
        /// <summary>
        /// PropertyChanged is raised on every set, even when the value does not change.
        /// </summary>
        public bool IsVisited
        {
            get { return bIsVisited; }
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
        /// Guards LoadData. SaveData clears it so the next visit rereads the job data.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the source-path collection and the custom flag, sets the radio buttons and the
        /// schedule boxes, then fills the source control. A COMException skips the remaining reads,
        /// so the control may get a null collection and default-mode handling. Once the data is
        /// loaded, later calls only mark the page visited.
        /// </summary>
        public bool LoadData()
        {
            if (!IsDataLoaded)
            {
                INBCollection nbSourcePaths = null;
                bool useCustom = false;
                try
                {
                    nbSourcePaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as INBCollection;

                    useCustom = (bool)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_USE_CUSTOM_SETTINGS);
                    radioButtonDefaultSetting.IsChecked = !useCustom;
                    radioButtonCustomSettings.IsChecked = useCustom;

                    // Fills the three boxes from the job data, converting the stored minutes to
                    // hours.
                    LoadTimeSchedule();
                }
                catch (COMException)
                {
                }
                // Order matters: load the paths, adjust them for the mode, clear all checks in
                // custom mode, then reapply the selection.
                userControlSourceSelection.LoadData(nbSourcePaths);
                userControlSourceSelection.AjustAutobackupSourcePaths(/*setting*/useCustom);
                if (useCustom)
                {
                    userControlSourceSelection.UnCheckAll();
                }
                userControlSourceSelection.CheckSelectedPaths();
                // The COM collection is released only after the control has read from it.
                UtilityFunctions.DisposeCOMObject(nbSourcePaths);
                nbSourcePaths = null;

                IsDataLoaded = true;
            }
            // Runs on every call, so each visit raises PropertyChanged.
            IsVisited = true;
            return IsDataLoaded;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns false with a message while the task runs. Default mode then passes without
        /// further checks. Custom mode needs three valid schedule numbers and at least one selected
        /// path.
        /// </summary>
        public bool ValidateData()
        {
            bool status = false;
            string strCaption = App.AppTitle;
            string strtText = string.Empty;
            // On this path sourcePaths is not refreshed, so SaveJobFile would use the earlier
            // selection.
            if (GetJobStatus())
            {
                strCaption = App.AppTitle;
                strtText = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
                CustomMessageBox.Show(strtText, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return status;
            }

            // Captured in both modes, but SaveJobFile reads it only in custom mode.
            sourcePaths = userControlSourceSelection.GetSelectedPaths();
            if (radioButtonCustomSettings.IsChecked == true)
            {
                if (IsConfigurationValid())
                {
                    // Example: no boxes checked gives Count 0, so status is false and the
                    // file-selection error is shown.
                    status /*sel status*/ = (sourcePaths != null && sourcePaths.Count > 0);
                    if (!status)
                    {
                        strtText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILES_SEL_ERR);
                        // Stops content collection and zeroes the panel counters so no stale
                        // totals remain. It then sets bInfoCleared so a later save restarts
                        // collection.
                        WindowMain win = (WindowMain)((Application)EllemexApplication.Current).MainWindow;
                        if (win != null)
                        {
                            win.StopCollectSmartBackupContents();
                            WizardHost.UserControlInfoPanel.Info.Size = 0;
                            WizardHost.UserControlInfoPanel.Info.Files = 0;
                            WizardHost.UserControlInfoPanel.Info.Folders = 0;
                            bInfoCleared = true;
                        }
                    }
                }
                else
                {
                    // When the numbers are invalid, the paths are not checked and only the
                    // schedule error is reported.
                    strtText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TIME_SCHEDULE_ERROR);
                }

                if (!status)
                {
                    CustomMessageBox.Show(strtText, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else
            {
                status = true;
            }
            return status;
        }

        private bool isDataSaved = false;
        /// <summary>
        /// isExecute is not read. IsDataLoaded and isDataSaved change even when SaveJobFile fails,
        /// and the Unloaded handler reads isDataSaved.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            bool status = false;
            status = SaveJobFile();
            IsDataLoaded = false; // force data load on next visit
            isDataSaved = true; // data saved
            return status;
        }

        //Save the job settings.
        private bool SaveJobFile()
        {
            try
            {
                //find any exisiting contents for job.
                INBCollection nbOldSrcPaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as NBCollection;

                // The old paths are read before any change so CollectContentInfo can compare them
                // with the result.
                INBCollection nbNewSrcPaths = null;
                if ((bool)radioButtonCustomSettings.IsChecked)
                {
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_USE_CUSTOM_SETTINGS, true);

                    // The values are parsed with Convert.ToInt32, so text that failed validation
                    // raises FormatException and the method returns false.
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DAYSTOKEEPPERMANENTBACKUP,
                                                Convert.ToInt32(textBoxDailyDays.Text));
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DAYSTOKEEPPERIODICBACKUP,
                                                Convert.ToInt32(textBoxHourlyDays.Text));
                    // Hours are stored as minutes, for example "2" becomes 120. LoadTimeSchedule
                    // divides by 60 to turn it back.
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBINTERVALTIME,
                                                Convert.ToInt32(textBoxBackupHours.Text) * 60 /*min*/);

                    // With no captured selection, the job's existing source collection stays and
                    // the medium is not set.
                    if (sourcePaths != null)
                    {
                        NBCollection coll = new NBCollection();
                        WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SRCMEDIA, Medium_Type.eHDD);
                        for (int i = 0; i < sourcePaths.Count; i++)
                        {
                            coll.Add(sourcePaths[i]);
                        }
                        // Every path is copied into a fresh COM collection, which replaces the
                        // job's source list and is then released.
                        WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, coll);
                        UtilityFunctions.DisposeCOMObject(coll);
                        coll = null;
                    }

                    //Get the source path collection from job.(this may have changed above.)
                    nbNewSrcPaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as NBCollection;
                }
                else  // Default setting.
                {
                    // Kept because loading the default configuration below replaces the job data,
                    // target paths included.
                    INBCollection oldCollTarget = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_USE_CUSTOM_SETTINGS, false);
                    WizardHost.Data.Load(READ_DATA_TYPES.RD_READ_CONFIG_SMART_BACKUP, VersionControl.LocalAutobackupJobFileName, false, true);

                    // The saved target is restored only if it has entries; otherwise the target
                    // from the loaded defaults stays.
                    if (oldCollTarget != null && oldCollTarget.GetCount() > 0)
                    {
                        WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH, oldCollTarget);
                        UtilityFunctions.DisposeCOMObject(oldCollTarget);
                        oldCollTarget = null;
                    }
                    // Read after the Load so the comparison uses the default configuration's
                    // paths.
                    nbNewSrcPaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as NBCollection;

                    List<string> sourcePaths = new List<string>();
                    ulong nbNewSrcCount = nbNewSrcPaths.GetCount();
                    for (ulong i = 0; i < nbNewSrcCount; i++)
                    {
                        sourcePaths.Add(nbNewSrcPaths.At(i) as string);
                    }
                }

                // Runs before both collections are released, because it reads them.
                CollectContentInfo(nbOldSrcPaths, nbNewSrcPaths);

                if (nbOldSrcPaths != null)
                {
                    UtilityFunctions.DisposeCOMObject(nbOldSrcPaths);
                    nbOldSrcPaths = null;
                }
                if (nbNewSrcPaths != null)
                {
                    UtilityFunctions.DisposeCOMObject(nbNewSrcPaths);
                    nbNewSrcPaths = null;
                }
                // Set in both modes, after the default Load, so it cannot be overwritten by that
                // Load.
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, (int)NBBackupType.eFileSmartBackup);
                //Save the job file
                object objJobFilePath = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                String jobFilePath = objJobFilePath as string;
                // The folder comes from the FILES preference. If that value is not a string, the
                // cast gives null, Path.Combine throws ArgumentNullException and the method
                // returns false.
                jobFilePath = System.IO.Path.Combine(jobFilePath, VersionControl.LocalAutobackupJobFileName);
                WizardHost.Data.Save(READ_DATA_TYPES.RD_READ_CONFIG, jobFilePath);

                // If no scheduler is available the method returns false, even though the job file
                // has already been saved.
                NBBridgeLib.INBTaskScheduler scheduler = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER) as NBBridgeLib.INBTaskScheduler;
                if (scheduler == null) {
                    throw new Exception("Unable to get Task Scheduler.");
                }

                System.IO.Path.GetFileNameWithoutExtension(jobFilePath);
                // The scheduler gets the job file path as its application parameter before the
                // task is updated with that path.
                scheduler.SetAppParams(jobFilePath);
                scheduler.UpdateTask(jobFilePath, string.Empty);
                UtilityFunctions.DisposeCOMObject( scheduler );
                scheduler = null;
            
            }
            catch (COMException )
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
        /// The sources count as the same only when the counts match and each index matches ignoring
        /// case. Order matters: ["C:\A","D:\B"] against ["d:\b","c:\a"] counts as changed. If
        /// either collection is null, nothing happens, even when bInfoCleared is set.
        /// </summary>
        private void CollectContentInfo(INBCollection nbOldColl, INBCollection nbNewColl)
        {
            bool isSameSource = false;
            bool isTaskRun = false;

            if ((nbNewColl != null) && (nbOldColl != null))
            {
                ulong nNewCount = nbNewColl.GetCount();
                ulong nOldCount = nbOldColl.GetCount();

                if (nOldCount == nNewCount)
                {
                    isSameSource = true;
                    for (ulong i = 0; i < nOldCount; i++)
                    {
                        string strPath1 = nbOldColl.At(i) as String;
                        string strPath2 = nbNewColl.At(i) as String;
                        if (!strPath2.Equals(strPath1, StringComparison.OrdinalIgnoreCase))
                        {
                            isSameSource = false;
                            break;
                        }
                    }
                }

                // "TaskRun" must hold a bool when present, because of the unboxing cast.
                if (Application.Current.Properties.Contains("TaskRun") &&
                    (bool)Application.Current.Properties["TaskRun"])
                {
                    isTaskRun = true;
                }

                // Refreshes when the paths changed and no task run is flagged, or when
                // ValidateData cleared the panel. For example, the same paths with bInfoCleared
                // false cause no refresh.
                if ( (!isSameSource && !isTaskRun ) || bInfoCleared)
                {
                    WindowMain win = (WindowMain)((Application)EllemexApplication.Current).MainWindow;
                    if (win != null)
                    {
                        UpdateInformation();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the backup-source part of the info panel. It resets collection when the panel was
        /// not cleared, and starts collection again after ValidateData stopped it.
        /// </summary>
        private void UpdateInformation()
        {
            WizardHost.UserControlInfoPanel.Info.IsBackupSourceVisible = Visibility.Visible;
            WindowMain win = (WindowMain)((Application)EllemexApplication.Current).MainWindow;
            if (win != null && !bInfoCleared)
            {
                win.ResetCollectSmartBackupContents();
            }
            else if (bInfoCleared)
            {
                win.StartCollectSmartBackupContents();
            }
        }

        /// <summary>
        /// Each of the three boxes must hold an integer above zero. Text that IsNumber rejects
        /// leaves 0, so "abc" and "0" both fail. A number too large for int raises
        /// OverflowException, which also returns false.
        /// </summary>
        private bool IsConfigurationValid()
        {
            try
            {
                int backupHours = 0;

                if (UtilityFunctions.IsNumber(textBoxBackupHours.Text))
                {
                    backupHours = Convert.ToInt32(textBoxBackupHours.Text);
                }
                if (backupHours <= 0)
                {
                    return false;
                }

                int daysToStoreDaily = 0;

                if (UtilityFunctions.IsNumber(textBoxDailyDays.Text))
                {
                    daysToStoreDaily = Convert.ToInt32(textBoxDailyDays.Text);
                }
                if (daysToStoreDaily <= 0)
                {
                    return false;
                }

                int daysToStoreHourly = 0;

                if (UtilityFunctions.IsNumber(textBoxHourlyDays.Text))
                {
                    daysToStoreHourly = Convert.ToInt32(textBoxHourlyDays.Text);
                }
                if (daysToStoreHourly <= 0)
                {
                    return false;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            return true;
        }

        #endregion

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// Default mode locks the schedule panel, both reset buttons and the source selection.
        /// </summary>
        private void radioButtonDefaultSettings_Checked(object sender, RoutedEventArgs e)
        {
            stackPanelTimeSchedule.IsEnabled = false;
            buttonResetTimeSchedule.IsEnabled = false;
            buttonResetBackupData.IsEnabled = false;
            this.userControlSourceSelection.IsEnabled = false;

        }
        /// <summary>
        /// Reloading the schedule here replaces any unsaved edits in the boxes with the job's
        /// stored values.
        /// </summary>
        private void radioButtonCustomSettings_Checked(object sender, RoutedEventArgs e)
        {
            stackPanelTimeSchedule.IsEnabled = true;
            buttonResetTimeSchedule.IsEnabled = true;
            buttonResetBackupData.IsEnabled = true;
            this.userControlSourceSelection.IsEnabled = true;
            LoadTimeSchedule();
        }

        /// <summary>
        /// Puts 1, 7 and 2 into the boxes. Nothing reaches the job data until SaveData runs.
        /// </summary>
        private void buttonResetTimeSchedule_Click(object sender, RoutedEventArgs e)
        {
            textBoxDailyDays.Text = DaysToKeepDailySmartBackup.ToString();
            textBoxHourlyDays.Text = DaysToKeepHourlySmartBackup.ToString();
            textBoxBackupHours.Text = JobIntervalTime.ToString();
        }

        /// <summary>
        /// Loads the default source paths and the current target paths into the selection control.
        /// It returns early when there is no job data or no default source list. The finally block
        /// releases both COM collections on every path, including the early returns.
        /// </summary>
        private void buttonResetBackupData_Click(object sender, RoutedEventArgs e)
        {
            INBCollection DefaultCollSource = null;
            INBCollection DefaultCollTarget = null;
            try
            {
                if (WizardHost.Data == null)
                {
                    return;
                }
                DefaultCollSource = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEFAULT_SOURCEPATH) as INBCollection;
                DefaultCollTarget = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
                if (DefaultCollSource == null)
                {
                    //if we fail to read the default paths from configuration, nothing else to do
                    return;
                }
                userControlSourceSelection.SetSourcePathList(DefaultCollSource, DefaultCollTarget, false);
            }
            catch (COMException)
            {
            }
            finally
            {
                if (DefaultCollSource != null)
                {
                    UtilityFunctions.DisposeCOMObject(DefaultCollSource);
                    DefaultCollSource = null;
                }
                if (DefaultCollTarget != null)
                {
                    UtilityFunctions.DisposeCOMObject(DefaultCollTarget);
                    DefaultCollTarget = null;
                }
            }
        }

        private void pageSmartBackupSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // disable any input apart from decimal for the text fields on load
            TextCompositionEventHandler eventHandler = new TextCompositionEventHandler(UtilityFunctions.NumericInput_PreviewTextInput);
            // Accepts only numeric text in the three schedule boxes. These handlers are added on
            // every Loaded event.
            textBoxBackupHours.PreviewTextInput += eventHandler;
            textBoxHourlyDays.PreviewTextInput += eventHandler;
            textBoxDailyDays.PreviewTextInput += eventHandler;

            // Each visit starts with the info panel counted as not cleared.
            bInfoCleared = false;

            if(!toolTipsLoaded)
            {
                LoadToolTips();
            }

            // The GotKeyboardFocus handlers are attached only after this, so this focus change
            // does not switch the selection.
            if (radioButtonDefaultSetting.IsChecked == true)
            {
                radioButtonCustomSettings.Focus();
            }
            else
            {
                radioButtonDefaultSetting.Focus();
            }

            // Unloaded replaces this entry value with an exit status.
            App.Current.Properties["EditFinished"] = StatusEditAction.enumEnter;
            radioButtonCustomSettings.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(radioButtonCustomSettings_GotKeyboardFocus);
            radioButtonDefaultSetting.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(radioButtonDefaultSetting_GotKeyboardFocus);


        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal by target and method.
        /// EditFinished becomes enumOutBack if SaveData ran during this visit and enumOutOther
        /// otherwise, and the flag is then cleared for the next visit.
        /// </summary>
        private void pageSmartBackupSettings_Unloaded(object sender, RoutedEventArgs e)
        {
            radioButtonCustomSettings.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(radioButtonCustomSettings_GotKeyboardFocus);
            radioButtonDefaultSetting.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(radioButtonDefaultSetting_GotKeyboardFocus);

            //Use this code instead of EditFinished status = null
            //Null can have side effects when going back after CombinedBackup is complete and we have EditFinished = null then this
            //can result in going to Page one incorrecltly.
            if (isDataSaved)
            {
                App.Current.Properties["EditFinished"] = StatusEditAction.enumOutBack;
            }
            else
            {
                App.Current.Properties["EditFinished"] = StatusEditAction.enumOutOther;
            }
            isDataSaved = false;
        }


        //Hack, on Gettin Focus if the radiobutton is not checked, then check it, 
        //Cannot do it in XAML cause this is a strict MVVM issue
        private void radioButtonDefaultSetting_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Moving focus onto a radio button selects it.
            if (radioButtonDefaultSetting.IsChecked == false)
            {
                radioButtonDefaultSetting.IsChecked = true;
            }
        }

        //Hack, on Gettin Focus if the radiobutton is not checked, then check it, 
        //Cannot do it in XAML cause this is a strict MVVM issue
        private void radioButtonCustomSettings_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (radioButtonCustomSettings.IsChecked == false)
            {
                radioButtonCustomSettings.IsChecked = true;
            }
        }

        /// <summary>
        /// The days are unboxed as int and the interval as uint minutes. The hours use integer
        /// division, so 150 minutes shows as "2". A COMException leaves the boxes as they were.
        /// </summary>
        private void LoadTimeSchedule()
        {
            try
            {
                textBoxDailyDays.Text = ((int)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DAYSTOKEEPPERMANENTBACKUP)).ToString();
                textBoxHourlyDays.Text = ((int)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DAYSTOKEEPPERIODICBACKUP)).ToString();
                uint backupHours = (uint)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBINTERVALTIME);
                textBoxBackupHours.Text = ((int)(backupHours / 60)).ToString();
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// True only when the task both exists and is running. A COMException is treated as not
        /// running.
        /// </summary>
        private bool GetJobStatus()
        {
            bool isRunning = false;
            try
            {
                string jobFileName = VersionControl.LocalAutobackupJobFileName;
                isRunning = WizardHost.TaskScheduler.IsTaskExist(jobFileName) && WizardHost.TaskScheduler.IsTaskRunning(jobFileName);
            }
            catch (COMException)
            {
            }
            return isRunning;
        }

        /// <summary>
        /// The flag is set first, so later Loaded events skip building the tooltips again.
        /// </summary>
        private void LoadToolTips()
        {
            toolTipsLoaded = true;

            nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NEXT_BUTTON"));
            // This RadioButton is not having any access key, 
            // so should not have any other accessible text ToolTip as well. 
            // Accessible Text will instead use the ToolTip. 
            radioButtonDefaultSetting.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_USE_DEFAULT_SETTINGS_OPTION"));
            // This RadioButton is not having any access key, 
            // so should not have any other accessible text ToolTip as well. 
            // Accessible Text will instead use the ToolTip. 
            radioButtonCustomSettings.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_USE_CUSTOM_SETTINGS_OPTION"));

            buttonResetBackupData.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESET_DATA_SELECTION_BUTTON"));
            buttonResetTimeSchedule.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESET_TIME_SCHEDULE_BUTTON"));
            textBoxBackupHours.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SPECIFY_HOURS"));
            textBoxHourlyDays.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SPECIFY_DAYS"));
            textBoxDailyDays.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SPECIFY_DAYS_TO_RESTORE_BACKUP"));
        }
    }
}
