/*
 * Runs the final step of a file-restore wizard. The user chooses between the original locations
 * and a custom folder, sets how conflicting files are handled, and picks recycle-bin, verify and
 * media-library options. LoadData fills the controls from a restore template job file and reads
 * the shared job data in WizardHost.Data to decide which choices are available. It switches to the
 * custom path when a source drive is missing. ValidateData checks the target folder, free space
 * and a restriction dialog, and writes the choices through SaveData(false) along the way.
 * SaveData(true) also writes a job file into the cache folder and has a task scheduler create and
 * run it. Radio button, focus and key handlers keep the path controls, the conflict list and the
 * info bar's target text in step, and licence checks gate the expert options expander.
 */
using TalriZa.Common;
using TalriZa.Wizard;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Taskbar;
using NBBridgeLib;
using NBEngineLib;
using Ellemex.Framework.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalriZa.Restore
{
    // ------------------------------------------------------------------------

    /// <summary>
    /// Represents the file target selection page.
    /// </summary>
    ///
    public partial class PageFileTargetSelection : Page, IWizardPage
    {
        #region DISABLE_WARNING
#pragma warning disable 0067
#pragma warning disable 0169

        #endregion

        // ------------------------------------------------------------------------

        #region Public variable

        /// <summary>
        /// Specifies the DependencyProperty as backing store for MarginValue
        /// </summary>
        public static readonly DependencyProperty MarginValueProperty =
            DependencyProperty.Register("MarginValue", typeof(Thickness), typeof(PageFileTargetSelection), new UIPropertyMetadata(new Thickness(24, 10, 19, 60)));

        /// <summary>
        /// Specifies the DependencyProperty as backing store for IsAdancedOptionRestricted
        /// </summary>
        public static readonly DependencyProperty IsAdancedOptionRestrictedProperty =
            DependencyProperty.Register("IsAdancedOptionRestricted", typeof(bool), typeof(PageFileTargetSelection), new UIPropertyMetadata(false));

        /// <summary>
        /// Specifies the DependencyProperty as backing store for IsRestoreOptionsSelectable
        /// </summary>
        public static readonly DependencyProperty IsRestoreOptionsSelectableProperty =
            DependencyProperty.Register("IsRestoreOptionsSelectable", typeof(bool), typeof(PageFileTargetSelection), new UIPropertyMetadata(true));
        #endregion

        // ------------------------------------------------------------------------

        #region Public Properties

        /// <summary>
        /// Gets or sets the margin value.
        /// </summary>  

        public Thickness MarginValue
        {
            get { return (Thickness)GetValue(MarginValueProperty); }
            set { SetValue(MarginValueProperty, value); }
        }
        /// <summary>
        /// Starts false and is set true by the constructor only when the advanced options licence
        /// check passes under the restriction usage type.
        /// </summary>
        public bool IsAdancedOptionRestricted
        {
            get { return (bool)GetValue(IsAdancedOptionRestrictedProperty); }
            set { SetValue(IsAdancedOptionRestrictedProperty, value); }
        }

        /// <summary>
        /// HandleOpenFiles clears this when the backup held open files, and the conflict list is
        /// then pinned to one entry. The custom path focus handler and the original path Unchecked
        /// handler set it back to true.
        /// </summary>
        public bool IsRestoreOptionsSelectable
        {
            get { return (bool)GetValue(IsRestoreOptionsSelectableProperty); }
            set { SetValue(IsRestoreOptionsSelectableProperty, value); }
        }
        #endregion

        // ------------------------------------------------------------------------

        #region IWizardPage

        /// <summary>
        /// dictionary for buttons
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();

        /// <summary>
        /// Back button
        /// </summary>
        private WizardButtonInfo backButton = new WizardButtonInfo { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK) };

        /// <summary>
        /// Finish button
        /// </summary>
        private WizardButtonInfo nextButton = new WizardButtonInfo { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_RESTORE_NOW) };       

        /// <summary>
        /// Store page visited states        
        /// </summary>
        private bool bIsVisited = false;

        /// <summary>
        /// Store the focus state
        /// </summary>
        private bool setFocus;

        /// <summary>
        /// Constructor
        /// </summary>
        public PageFileTargetSelection()
        {
            // This must run first, because LoadToolTips and the rest of the constructor use the
            // named controls it creates.
            this.InitializeComponent();

            // The tooltips go onto the back and next button info objects as well as onto controls.
            // The field initialisers that build those objects have already run before the
            // constructor body.
            LoadToolTips();
            // Fill the dictionary for buttons
            this.buttons.Add(WizardButtonType.Back, this.backButton);
            // The next button is registered under the Finish key, not under a Next key. NextPageID
            // returns no page, so this is the wizard's last step and the button carries the
            // restore-now text.
            this.buttons.Add(WizardButtonType.Finish, this.nextButton);
            // Both flags start false. Only a LoadData pass that finishes without an exception sets
            // them true.
            this.IsVisited = false;
            this.IsDataLoaded = false;

            // Assign the localized browse button name
            string strButtonName = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NBR_BROWSE);
            // A missing or empty resource string leaves the browse button's XAML content in place.
            if (!string.IsNullOrEmpty(strButtonName))
            {
                this.buttonBrowse.Content = strButtonName;
            }

            //Verify license 
            if (false == App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                // When advertisement usage is not allowed, the expert options expander is hidden
                // entirely. Otherwise a second query on the same licence limitation, with the
                // restriction usage type, decides IsAdancedOptionRestricted.
                expanderExpertOptions.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                IsAdancedOptionRestricted = true;
            }
        }

        /// <summary>
        /// Gets or sets setting focus on the default control.
        /// </summary>
        public bool SetFocus
        {
            get
            {
                // Returns the last value assigned; the getter does not move focus.
                return this.setFocus;
            }

            set
            {
                // The setter focuses whichever path radio button is checked, whatever value is
                // assigned, and stores the value afterwards. A null IsChecked on the custom path
                // falls to the original path. Focusing a radio button also fires its
                // GotKeyboardFocus handler below, which checks it and refreshes the conflict
                // options.
                if (radioButtonCustomPath.IsChecked == true)
                {
                    this.radioButtonCustomPath.Focus();
                }
                else
                {
                    this.radioButtonOriginalPath.Focus();
                }

                this.setFocus = value;
            }
        }


        /// <summary>
        /// Gets PageNumber.
        /// </summary>
        public string CurrentPageNumber
        {
            get
            {
                // Returns a fixed step number as text.
                return "2";
            }
        }

        /// <summary>
        /// Gets CurrentPageID.
        /// </summary>
        public WizardPage CurrentPageId
        {
            get { return WizardPage.Restore_FileTargetSelection; }
        }

        /// <summary>
        /// Gets StepOverview.
        /// </summary>
        public string StepOverview
        {
            get
            {
                // The step title comes from the engine's resource table, and the description below
                // comes from the utility loader keyed by name.
                return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGET_RESTORE);
            }
        }


        /// <summary>
        /// Gets StepDescrption.
        /// </summary>
        public string StepDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_RESTORE_STEP2B_DESC");
            }
        }

        /// <summary>
        /// Gets NextPageID.
        /// </summary>
        public WizardPage NextPageID
        {
            get
            {
                // No page follows. Together with the Finish button, this makes the page the end of
                // the flow.
                return WizardPage.WizardPageNone;
            }
        }

        /// <summary>
        /// Gets or Sets WizardHost.
        /// </summary>
        public IWizardHost WizardHost
        {
            // This must be set before LoadData, ValidateData, SaveData or the event handlers run,
            // because they all use it without a null check.
            get;
            set;
        }

        /// <summary>
        /// Gets IsVisited.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return this.bIsVisited;
            }
            set
            {
                // The event is raised on every set, even when the value does not change, and only
                // if a handler is attached.
                this.bIsVisited = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether IsDataLoaded.
        /// </summary>
        public bool IsDataLoaded { get; set; }

        /// <summary>
        /// A change has occur
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        // ------------------------------------------------------------------------
        #region Private and Protected Method


        private void UpdateControls(IJobData jobData)
        {
            // Copies the template job's settings into the controls. Each GetProperty result is
            // unboxed directly, so a value of another type throws. The catch then returns quietly:
            // controls set before the throw keep their new values and the rest keep their old
            // ones.
            try
            {
                if (null == jobData)
                {
                    return;
                }

                // The original path radio follows the template's restore-on-original flag. The
                // custom path radio is set to its exact inverse below, so exactly one of the pair
                // is checked.
                bool radioButtonOriginalPathStatus = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_ON_ORIGINAL);
                radioButtonOriginalPath.IsChecked = radioButtonOriginalPathStatus;

                bool checkBoxMigrateFolderStatus = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_MIGRATE_USER_FOLDERS);
                checkBoxMigrateFolders.IsChecked = checkBoxMigrateFolderStatus;

                radioButtonCustomPath.IsChecked = !radioButtonOriginalPathStatus;
                if (radioButtonCustomPath.IsChecked == true)
                {
                    // The preserve-structure checkbox is read from the template only when the
                    // custom path ends up checked.
                    bool checkBoxPreserveDirStructureStatus = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PRESERVE_DIRECTORY_STRUCTURE);
                    checkBoxPreserveDirStructure.IsChecked = checkBoxPreserveDirStructureStatus;
                }

                // The initial value is overwritten at once. The stored option's number is used
                // directly as the list index: for example, a stored 2 selects the third entry.
                ConflictResolveOptions replaceOption = ConflictResolveOptions.RO_ALWAYS_REPLACE;
                replaceOption = (ConflictResolveOptions)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CONFLICT_RESOLVE_OPTION);
                listBoxReplaceFileOption.SelectedIndex = (int)replaceOption;

                // set the check box state
                bool bIsPurgeToRecyle = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MOVE_PURGED_BACKUP_TO_RECYCLEBIN);
                // The recycle-bin and verify checkboxes mirror the template's flags one to one.
                checkBoxMoveToRecycle.IsChecked = bIsPurgeToRecyle;

                // set the check box state
                bool bIsVerifyData = (bool)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USE_VERIFY_AFTER_RESTORE);
                checkBoxVerifyAfterRestore.IsChecked = bIsVerifyData;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Load the data when the page is shown.
        /// </summary>
        /// <returns>Returns true if the data is loaded else returns false.</returns>
        public bool LoadData()
        {
            try
            {
                // A fresh JobData is loaded from the restore template file, not from
                // WizardHost.Data, so the controls start from the template's values. The shared
                // job data is read afterwards for the media type, drive checks and migrate flag.
                IJobData jobData = new JobData();
                if (null != jobData)
                {
                    // If the template does not load successfully, the controls and expert options
                    // keep their current state, but the rest of LoadData still runs.
                    if (jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_FILE, "FileRestoreTemplateFile.nji", false, true) == NB_ERROR_CODE.EC_SUCCESS)
                    {
                        this.UpdateControls(jobData);
                        // The expert options control gets the host before its own LoadData is
                        // called with the template job.
                        this.userControlExpertOptions.WizardHost = this.WizardHost;
                        this.userControlExpertOptions.LoadData(jobData);
                    }

                    // The media library panel is visible only when IsFileBackup reports a
                    // non-drive backup on non-online media.
                    if (!IsFileBackup(WizardHost.Data))
                    {
                        this.stackPanelMediaLibrary.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.stackPanelMediaLibrary.Visibility = Visibility.Visible;
                    }

                    // The template job object is released here, after both the controls and the
                    // expert options have read from it.
                    UtilityFunctions.DisposeCOMObject(jobData);
                }

                // Passing false for the restriction flag makes IsSourceDriveExist skip every
                // restriction query, so only drive existence is checked here. The zero size is
                // never used.
                bool isPopRestrictionDialog = false;
                long maxFileSize = 0;
                if (!this.IsSourceDriveExist(ref isPopRestrictionDialog, maxFileSize))
                {
                    // When any checked source drive is missing, restoring to the original path and
                    // migrating folders are disabled, and the custom path is checked and focused.
                    this.radioButtonOriginalPath.IsEnabled = false;
                    this.checkBoxMigrateFolders.IsEnabled = false;
                    this.radioButtonCustomPath.IsChecked = true;
                    this.radioButtonCustomPath.Focus();
                }
                else
                {
                    this.radioButtonOriginalPath.Focus();
                    this.radioButtonOriginalPath.IsEnabled = true;
                    // With all drives present, the shared job data's disable-migrate flag decides
                    // the migrate checkbox. When migrating is allowed the box is also checked,
                    // which overrides the template value set by UpdateControls.
                    bool bMigrateDisable = (bool)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISABLE_MIGRATE_FOLDERS);
                    if (bMigrateDisable)
                    {
                        this.checkBoxMigrateFolders.IsEnabled = false;
                        this.checkBoxMigrateFolders.IsChecked = false;
                    }
                    else
                    {
                        this.checkBoxMigrateFolders.IsEnabled = true;
                        this.checkBoxMigrateFolders.IsChecked = true;
                    }
                }

                // IsChecked is nullable; only a definite true applies the open-file rule, which
                // may lock the conflict options.
                if (this.radioButtonOriginalPath.IsChecked.HasValue && this.radioButtonOriginalPath.IsChecked.Value)
                {
                    this.HandleOpenFiles();
                }

                // The info bar is reset to the original-path text, even when the custom path was
                // forced above.
                this.WizardHost.UserControlInfoBar.Info.IsRestoreTargetVisible = Visibility.Visible;
                this.WizardHost.UserControlInfoBar.Info.RestoreTargetPath = UtilityFunctions.LoadString("IDS_FILE_RESTORE_ON_ORIGNAL_PATH");
                // Reached only without an exception. Both catch blocks swallow errors, so a
                // failure returns the previous IsDataLoaded value, which is false on a first load.
                this.IsVisited = true;
                this.IsDataLoaded = true;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }

            return this.IsDataLoaded;
        }

        /// <summary>
        /// Check whether current backup job is cloud backup or local backup
        /// </summary>
        /// <param name="jobData"> Current job data object</param>
        /// <returns>true for local backup and false for cloud backup</returns>
        private static bool IsFileBackup(IJobData jobData)
        {
            // Examples: a drive incremental backup to a local disk gives false, and a file backup
            // whose target media is online storage also gives false. Only a non-drive backup type
            // on non-online media gives true.
            Medium_Type actualMedia = (Medium_Type)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
            bool cloudBackup = actualMedia == Medium_Type.eOnlineStorage;

            NBBackupType srcBackupType = (NBBackupType)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
            bool bIsFileBackupJob = ((((srcBackupType != NBBackupType.eDriveNormalBackup) && (srcBackupType != NBBackupType.eDriveIncrementalBackup)) && (!cloudBackup)) ? true : false);
            
            return bIsFileBackupJob;
        }

        /// <summary>
        /// To handle the open files during restore operation.
        /// </summary>
        private void HandleOpenFiles()
        {
            // The shared job's open-file flag decides. When it is set, the replace options become
            // unselectable and the list is pinned to index 2, the entry whose tooltip is the
            // rename-restored-files text. Otherwise index 0 is selected. Either way, any earlier
            // selection is overwritten.
            bool isOpenFiles = (bool)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_BACKUP_OPENFILE);
            this.IsRestoreOptionsSelectable = !isOpenFiles;
            if (!this.IsRestoreOptionsSelectable)
            {
                listBoxReplaceFileOption.SelectedIndex = 2;
            }
            else
            {
                listBoxReplaceFileOption.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Called before moving forward to next page
        /// </summary>
        /// <returns>Returns true if Validation is passed else returns false.</returns>
        public bool ValidateData()
        {
            // Returns false at the first failed check, normally after a message. On the custom
            // path it calls SaveData(false), so validating also writes the current choices into
            // the shared job data.
            bool isValid = true;

            try
            {
                // Check jobData.maxfilesize is exceed restriction
                long maxFileSize = (long)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MAXFILESIZE);

                // Starts true so IsSourceDriveExist queries the restriction drive by drive. It
                // stays true only while every queried drive asks for the popup, because the first
                // false stops further queries.
                bool isPopRestrictionDialog = true;
                string strCaption = App.AppTitle;
                string strMessage = null;
                // IsChecked is cast straight to bool, so it must not be null. With the original
                // path chosen, a missing source drive shows the target-path error and fails
                // validation.
                if (((bool)radioButtonOriginalPath.IsChecked) && !this.IsSourceDriveExist(ref isPopRestrictionDialog, maxFileSize))
                {
                    strMessage  = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACKUP_TARGET_PATH_ERR);
                    // The message box is shown when either the caption or the message is
                    // non-empty.
                    if ((!string.IsNullOrEmpty(strCaption)) || (!string.IsNullOrEmpty(strMessage)))
                    {
                        CustomMessageBox.Show(strMessage, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                    return false;
                }

                // "Restore to this path" option selected
                if ((bool)radioButtonCustomPath.IsChecked)
                {
                    // restore path is empty or restore path is file and not path
                    string strPath = textBoxRestorePath.Text;
                    // The path fails when it is empty, names an existing file, or is not an
                    // existing directory. A typed folder that has not been created yet therefore
                    // fails.
                    if ((string.IsNullOrEmpty(strPath)) ||
                        (System.IO.File.Exists(strPath)) ||
                       (!System.IO.Directory.Exists(strPath)))
                    {
                        isValid = false;
                        this.textBoxRestorePath.Focus();

                        strMessage = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACKUP_TARGET_PATH_ERR);
                        // The return sits inside this condition. If both the caption and the
                        // message are empty, validation continues with isValid false.
                        if ((!string.IsNullOrEmpty(strCaption)) || (!string.IsNullOrEmpty(strMessage)))
                        {
                            CustomMessageBox.Show(strMessage, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            this.textBoxRestorePath.Focus();
                            this.textBoxRestorePath.SelectAll();
                            return false;
                        }
                    }

                    // See if restore space is enough?
                    // 13715 stop restoring if there is not enough space for restoring the files.
                    if (isValid && this.SaveData(false) && !UtilityFunctions.IsNetworkPath(strPath))
                    {
                        // Runs only when the path passed, SaveData(false) returned true and the
                        // path is not a network path. A SaveData call without execution only
                        // writes properties and returns true unless it throws.
                        DriveInfo driveInfo = new DriveInfo(strPath);
                        if (null == driveInfo)
                        {
                            return false;
                        }

                        Int64 driveFreeSpace = driveInfo.TotalFreeSpace;
                        Int64 requiredSpace = (Int64)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SELECTED_SOURCE_SIZE);
                        // Example: 5 GB free against an 8 GB selected source size fails. The
                        // required size, formatted in its largest unit, is inserted into the
                        // resource text with AppendFormat. If that size text is empty, the
                        // unformatted resource text is shown.
                        if (driveFreeSpace < requiredSpace)
                        {
                            strMessage = UtilityFunctions.LoadString("IDS_RESTORE_TARGET_SPACE_ERR");
                            StringBuilder formatString = new StringBuilder();
                            if (null != formatString)
                            {
                                string requiredSizeForRestore = UtilityFunctions.GetStringForSizeInHighestUnit(requiredSpace);
                                if (!string.IsNullOrEmpty(requiredSizeForRestore))
                                {                                    
                                    formatString.AppendFormat(strMessage, requiredSizeForRestore);
                                    strMessage = formatString.ToString();
                                }
                            }
                            
                            isValid = false;
                            this.textBoxRestorePath.Focus();
                            CustomMessageBox.Show(strMessage, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return false;
                        }
                    }

                    // Check if resorting restrition popup.
                    string strHeadDirectory = strPath.TrimEnd('\\');
                    // For the custom path, the flag is recomputed from the target folder without
                    // trailing backslashes, so "D:\Restore\" is queried as "D:\Restore". This
                    // replaces whatever the earlier drive check left.
                    isPopRestrictionDialog = WizardHost.Data.IsPopupRestrictionDialog(maxFileSize, strHeadDirectory);
                }

                // From here, the expert options control's own validation decides the result,
                // unless the restriction dialog below forces false.
                isValid = this.userControlExpertOptions.ValidateData();


                // Pop a restriction Dialog
                if (isPopRestrictionDialog)
                {
                    // Showing the restriction task dialog always ends validation with false,
                    // whatever the user chooses in it.
                    string headText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_RESTORE);
                    string descriptionText = UtilityFunctions.LoadString("IDS_RESTRICTIONCHECK");
                    // The "%s" in the description is replaced with the file system name, such as
                    // NTFS, of the drive holding the text box path, or with nothing when no path is entered.
                    string fileSystemText = string.Empty;
                    // EnableControls(false) empties the path box, so after a switch back to the
                    // original path the placeholder is usually replaced with an empty string.
                    if (!string.IsNullOrEmpty(this.textBoxRestorePath.Text))
                    {
                        DriveInfo driveContainRestorePath = new DriveInfo(this.textBoxRestorePath.Text);
                        fileSystemText = driveContainRestorePath.DriveFormat;
                    }
                    descriptionText = descriptionText.Replace("%s", fileSystemText);
                    
                    string strExtraInfo = UtilityFunctions.LoadString("IDS_CHOOSEANOTHERTARGET");
                    string strCommandCancel = UtilityFunctions.LoadString("IDS_CANCELTHERESTORE");
                    // The dialog gets the header, the filled description, a choose-another-target
                    // line and a cancel command, with an empty final argument.
                    UtilityFunctions.ShowTaskDialog(headText, descriptionText, strExtraInfo, strCommandCancel, string.Empty);
                 
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception fails validation without a message, for example a DriveInfo that
                // cannot be built from the path or a property of an unexpected type.
                return false;
            }
            return isValid;
        }

        /// <summary>
        /// Save the data before moving forward to next page.
        /// </summary>
        /// <param name="isExecute"></param>
        /// <returns>Returns true, if save is successful else returns false.</returns>
        public bool SaveData(bool isExecute)
        {
            //In case of file backup restore on original path should be always false
            if ((bool)radioButtonOriginalPath.IsChecked)
            {
                // Each radio button's branch writes its own settings only when it is checked. Both
                // casts require IsChecked to be non-null.
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_ON_ORIGINAL, true);

                // The migrate choice is stored only on the original path branch, so a custom path
                // save leaves the earlier stored value as it was.
                bool bMigrateFolder = (bool)checkBoxMigrateFolders.IsChecked;
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_MIGRATE_USER_FOLDERS, bMigrateFolder);
            }

            if ((bool)radioButtonCustomPath.IsChecked)
            {
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORE_ON_ORIGINAL, false);
                string restorePath = this.textBoxRestorePath.Text;
                if (!string.IsNullOrEmpty(restorePath))
                {
                    // Trailing backslashes are normalised to exactly one: "D:\Out\\" and "D:\Out"
                    // both become "D:\Out\". An empty box leaves the stored tree restore path
                    // unchanged.
                    restorePath = restorePath.TrimEnd('\\');
                    restorePath += "\\";
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TREERESTOREPATH, restorePath);
                }

                // The nullable IsChecked value is passed as is, so an indeterminate box passes
                // null.
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PRESERVE_DIRECTORY_STRUCTURE, checkBoxPreserveDirStructure.IsChecked);
            }


            // Maps the list position to the stored conflict option value: positions 0 to 4 become
            // 2, 1, 5, 0 and 4. For example, the third entry (index 2) stores 5. Any other index,
            // including -1 for no selection, stores 0.
            int iIndex = 0;
            switch (listBoxReplaceFileOption.SelectedIndex)
            {
                case 0:
                    iIndex = 2;
                    break;

                case 1:
                    iIndex = 1;
                    break;

                case 2:
                    iIndex = 5;
                    break;

                case 3:
                    iIndex = 0;
                    break;

                case 4:
                    iIndex = 4;
                    break;

            }
            // The media library choice is written on every save, even when its panel was collapsed
            // by LoadData.
            WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_RESTORETOMEDIALIBRARY, checkBoxAddToMediaLibrary.IsChecked);
            WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CONFLICT_RESOLVE_OPTION, iIndex);
            WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MOVE_PURGED_BACKUP_TO_RECYCLEBIN, checkBoxMoveToRecycle.IsChecked);
            // The job type is forced to file restore before the expert options control saves its
            // part.
            WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobFileRestore);
            WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_USE_VERIFY_AFTER_RESTORE, checkBoxVerifyAfterRestore.IsChecked);
            this.userControlExpertOptions.SaveData(JobType.eJobFileRestore);
            // The run-on-logon flag is set true on every save, not only in the online branch
            // below.
            WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);

            // Only an executing save writes a job file and starts a task. A SaveData(false) call
            // from ValidateData stops here.
            if (isExecute)
            {
                string cachePath = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
                string strNJIFileName = "";

                // Online storage jobs use a fixed job file name and are marked not silent. Other
                // jobs get a name from CreateUniqueFileName, built from a "Restore" prefix, the
                // current time and ".nji".
                Medium_Type sourceMediaType = (Medium_Type)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                if (sourceMediaType == Medium_Type.eOnlineStorage)
                {
                    // Set the job to auto run every login in cloud backup mode 
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_ON_LOGON, true);
                    WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, false);
                    strNJIFileName = VersionControl.OnlineAutoRestoreJobFileName;
                }
                else
                {
                    strNJIFileName = UtilityFunctions.CreateUniqueFileName("Restore", DateTime.Now, ".nji");
                }

                // The job name and the backup name both take the file name without its extension.
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, System.IO.Path.GetFileNameWithoutExtension(strNJIFileName));
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, System.IO.Path.GetFileNameWithoutExtension(strNJIFileName));
                DateTime jobStartDate = DateTime.Now;
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, jobStartDate);
                string strNJIFullPath;
                strNJIFullPath = System.IO.Path.Combine(cachePath, strNJIFileName);
                // True when the target paths are not writable or the backup is a drive normal or
                // drive incremental backup. The same value then chooses the scheduler.
                bool bSingleton = !(bool)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TARGETPATHS_WRITABLE) ||
                                (NBBackupType)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE) == NBBackupType.eDriveNormalBackup ||
                                (NBBackupType)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE) == NBBackupType.eDriveIncrementalBackup;
                WizardHost.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_SET_HIGHET_RUN_LEVEL, bSingleton);             
                // The job data is written into the cache folder before the scheduler is given that
                // file's path.
                WizardHost.Data.Save(READ_DATA_TYPES.RD_NOT_CHANGE_VERSION, strNJIFullPath);

                INBTaskScheduler nbTaskScheduler = null;
                // The engine property id is cast from the flag as 1 or 0, so the flag selects
                // which scheduler object is fetched. A null result returns false without a
                // message.
                nbTaskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty((NB_ENGINE_PROPERTY_TYPE)((bSingleton ? 1 : 0)));
                if (null == nbTaskScheduler)
                {
                    return false;
                }

                nbTaskScheduler.SetAppParams(strNJIFullPath);

                bool bCreateTask = false;
                // RunTask is tried only after CreateNewTask succeeds. If either one fails, the
                // cannot-start message is shown, yet SaveData still returns true.
                bCreateTask = nbTaskScheduler.CreateNewTask(strNJIFullPath, "");
                if (bCreateTask && (nbTaskScheduler != null))
                {
                    bCreateTask = nbTaskScheduler.RunTask(strNJIFullPath);
                }

                if (!bCreateTask)
                {
                    string restoreFailMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER); 
                    MessageBox.Show(restoreFailMessage, EllemexApplication.Current.Name);
                }

                if (null != nbTaskScheduler)
                {
                    // The scheduler COM object is released after the task has been created and
                    // started, or after the failure message.
                    UtilityFunctions.DisposeCOMObject(nbTaskScheduler);
                }
            }
            return true;
        }

        /// <summary>
        /// Button collection associated with this page.
        /// </summary>
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                return this.buttons;
            }
        }

        /// <summary>
        /// Clean up the objects
        /// </summary>
        public void Dispose()
        {
            // Releases only the expert options control's objects; LoadData already released the
            // template JobData.
            this.userControlExpertOptions.DisposeObject();
        }
        #endregion

        // ------------------------------------------------------------------------

        #region Private and Protected Method
        /// <summary>
        /// Checks the source data exixt
        /// </summary>
        /// <returns>true if Exsit, else returns false</returns>
        private bool IsSourceDriveExist(ref bool isPopRestrictionDialog, long maxFileSize)
        {
            // Returns true unless a source drive is missing, and also true for an empty
            // collection. isPopRestrictionDialog is both input and output: when it is true, each
            // existing drive asks the job data again with maxFileSize, and once a drive answers
            // false no later drive is asked.
            bool isExist = true;
            JobType jobType = (JobType)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE);
            // Jobs of the create-files type keep their sources as drive backup items. Every other
            // job type is checked through its source path list.
            if (JobType.eJobCreateFiles == jobType)
            {
                NBEngineLib.INBCollection pDriveBackupItemCollection = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM) as INBCollection;
                if (null != pDriveBackupItemCollection)
                {
                    for (uint i = 0; i < pDriveBackupItemCollection.GetCount(); i++)
                    {
                        NBEngineLib.IDriveBackupItem driveBackupItem = pDriveBackupItemCollection.At(i) as NBEngineLib.IDriveBackupItem;
                        if (null != driveBackupItem)
                        {
                            // First check whether this drive is checked for restore or not
                            bool isCheckedForRestore = (bool)driveBackupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_CHECKED_FOR_RESTORE);
                            // Only drives ticked for restore count. A drive with an empty letter,
                            // or a letter that is not an existing directory, ends the scan with
                            // false.
                            if (isCheckedForRestore)
                            {

                                //Compressed files and folders are restored also when users select a directory as the source of restoration.
                                string strDriveLetter = driveBackupItem.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER) as string;
                                if ((String.IsNullOrEmpty(strDriveLetter)) || (!System.IO.Directory.Exists(strDriveLetter)))
                                {
                                    isExist = false;
                                    break;
                                }
                                else if (isPopRestrictionDialog)
                                {
                                    // The answer for this drive letter replaces the flag, so the
                                    // last drive queried decides the value returned through the
                                    // reference.
                                    isPopRestrictionDialog = WizardHost.Data.IsPopupRestrictionDialog(maxFileSize, strDriveLetter);
                                }
                            }
                        }
                    }

                    // The collection is released after the loop, including after an early break.
                    UtilityFunctions.DisposeCOMObject(pDriveBackupItemCollection);
                    pDriveBackupItemCollection = null;
                }
            }
            else
            {
                NBEngineLib.NBCollection containerPathCollection = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as NBEngineLib.NBCollection;
                for (ulong i = 0; i < containerPathCollection.GetCount(); i++)
                {
                    // get the drive letter
                    //Compressed files and folders are restored also when users select a directory as the source of restoration.
                    string driveLetter = System.IO.Path.GetPathRoot(containerPathCollection.At(i) as string);
                    if (!System.IO.Directory.Exists(driveLetter))
                    {
                        isExist = false;
                        break;
                    }
                    else if (isPopRestrictionDialog)
                    {
                        // As in the other branch, each existing root re-asks the job data while
                        // the flag is still true.
                        isPopRestrictionDialog = WizardHost.Data.IsPopupRestrictionDialog(maxFileSize, driveLetter);
                    }
                }

                UtilityFunctions.DisposeCOMObject(containerPathCollection);
                containerPathCollection = null;
            }

            return isExist;
        }

        /// <summary>
        /// Invoke Browse dialog.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event args.</param>
        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            // When the taskbar API reports no platform support, the Windows Forms folder browser
            // is used. Otherwise the Common File Dialog folder picker is used. Both start from the
            // current path box and take the custom path radio's content as their title.
            if (!TaskbarManager.IsPlatformSupported)
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowser.Description = (string)this.radioButtonCustomPath.Content;
                folderBrowser.ShowNewFolderButton = true;
                folderBrowser.SelectedPath = this.textBoxRestorePath.Text;

                // Show the FolderBrowserDialog.
                System.Windows.Forms.DialogResult foldResult = folderBrowser.ShowDialog();
                if (foldResult == System.Windows.Forms.DialogResult.OK)
                {
                    // Cancelling leaves the path box and the info bar untouched. On OK, both get
                    // the chosen folder.
                    textBoxRestorePath.Text = folderBrowser.SelectedPath;
                    this.WizardHost.UserControlInfoBar.Info.RestoreTargetPath = folderBrowser.SelectedPath;
                }
            }
            else
            {
                // Create the dialog.
                CommonOpenFileDialog folderBrowser = new CommonOpenFileDialog();

                // Configure the dialog.
                folderBrowser.Title = (string)this.radioButtonCustomPath.Content;

                // Enable the 'select folders' feature by setting IsFolderPicker to true.
                folderBrowser.IsFolderPicker = true;

                // Set the initial directory.
                folderBrowser.InitialDirectory = this.textBoxRestorePath.Text;

                // Show the dialog.
                CommonFileDialogResult dlgResult = folderBrowser.ShowDialog();
                if (dlgResult == CommonFileDialogResult.Ok)
                {
                    ShellContainer tmpShellContainer = null;
                    tmpShellContainer = folderBrowser.FileAsShellObject as ShellContainer;
                    // The picked item's ParsingName goes into the path box and the info bar.
                    textBoxRestorePath.Text = tmpShellContainer.ParsingName;
                    this.WizardHost.UserControlInfoBar.Info.RestoreTargetPath = tmpShellContainer.ParsingName;
                }
            }
            // Focus returns to the browse button after either dialog closes.
            this.buttonBrowse.Focus();
        }

        /// <summary>
        /// Enable and Disable controls.
        /// </summary>
        /// <param name="bEnable">Enable or disable.</param>
        private void EnableControls(bool bEnable)
        {
            // The path box is cleared on every call, whether enabling or disabling, so switching
            // between the radio buttons discards a typed path.
            this.textBoxRestorePath.IsEnabled = bEnable;
            this.textBoxRestorePath.Text = "";
            this.buttonBrowse.IsEnabled = bEnable;
            this.checkBoxPreserveDirStructure.IsEnabled = bEnable;
            // The migrate checkbox takes the opposite state of the custom path controls. It is
            // left alone when the job data disables migrating folders.
            bool bRestoreDisable = (bool)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DISABLE_MIGRATE_FOLDERS);
            if (!bRestoreDisable)
                this.checkBoxMigrateFolders.IsEnabled = !bEnable;
        }

        /// <summary>
        /// Call back function for original path radio button's unchecked.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event args.</param>
        private void radioButtonOriginalPath_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving the original path unlocks the conflict options and resets them to the first
            // entry, undoing anything HandleOpenFiles forced.
            this.IsRestoreOptionsSelectable = true;
            this.listBoxReplaceFileOption.SelectedIndex = 0;
            this.EnableControls(true);
            // EnableControls has just cleared the path box, so the info bar shows an empty target
            // until a folder is chosen.
            this.WizardHost.UserControlInfoBar.Info.RestoreTargetPath = this.textBoxRestorePath.Text;
        }

        /// <summary>
        /// Call back function for custom path radio button's unchecked.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event args.</param>
        private void radioButtonCustomPath_Unchecked(object sender, RoutedEventArgs e)
        {
            // Returning to the original path reapplies the open-file rule, then disables the
            // custom path controls and clears their text.
            this.HandleOpenFiles();
            this.EnableControls(false);
            this.WizardHost.UserControlInfoBar.Info.RestoreTargetPath = UtilityFunctions.LoadString("IDS_FILE_RESTORE_ON_ORIGNAL_PATH");
        }

        /// <summary>
        /// Load Tool Tips
        /// </summary>
        private void LoadToolTips()
        {
            // Each tooltip is built from a resource key. The list items are reached by position,
            // so the list must hold at least five ListBoxItem entries.
            this.backButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));
            this.nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_START_FILE_RESTORE"));
           

            this.radioButtonOriginalPath.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESTORE_TO_ORIGINAL_PATH"));
            this.checkBoxMigrateFolders.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_MIGRATE_TO_USER_SPECIFIC_FOLDERS"));
            this.radioButtonCustomPath.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESTORE_TO_CUSTOM_PATH"));
            this.checkBoxPreserveDirStructure.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PRESERVE_ORIGINAL_DIRECTORY_STRUCTURE"));
            this.textBoxRestorePath.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESTORE_PATH"));
            this.buttonBrowse.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_RESTORE_PATH"));
            (this.listBoxReplaceFileOption.Items[0] as System.Windows.Controls.ListBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REPLACE_LOCAL_FILE"));
            (this.listBoxReplaceFileOption.Items[1] as System.Windows.Controls.ListBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REPLACE_OLDER_FILES"));
            (this.listBoxReplaceFileOption.Items[2] as System.Windows.Controls.ListBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RENAME_RESTORED_FILES"));
            (this.listBoxReplaceFileOption.Items[3] as System.Windows.Controls.ListBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESTORE_EXISTING_FILES"));
            (this.listBoxReplaceFileOption.Items[4] as System.Windows.Controls.ListBoxItem).ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ASK_ME"));
            this.checkBoxMoveToRecycle.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_MOVE_TO_RECYCLE_BIN"));
            this.checkBoxVerifyAfterRestore.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VERIFY_AFTER_RESTORE"));
            this.expanderExpertOptions.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXPERT_OPTIONS_RESTORE"));
        }

        /// <summary>
        /// Loaded Event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event Args</param>
        private void pageFileTargetSelection_Loaded(object sender, RoutedEventArgs e)
        {
            // On load, the view button is hidden and the info bar shows the original-path text,
            // matching the reset in LoadData.
            this.WizardHost.SetViewButtonVisibility(Visibility.Collapsed);
            this.WizardHost.UserControlInfoBar.Info.IsRestoreTargetVisible = Visibility.Visible;
            this.WizardHost.UserControlInfoBar.Info.RestoreTargetPath = UtilityFunctions.LoadString("IDS_FILE_RESTORE_ON_ORIGNAL_PATH");
        }

        /// <summary>
        /// GotKeyboardFocus on original path radio button.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event args.</param>
        private void radioButtonOriginalPath_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus alone selects this radio button. The open-file rule is applied each
            // time it gains focus, so tabbing into it can change the conflict list selection.
            if (radioButtonOriginalPath.IsChecked == false)
            {
                radioButtonOriginalPath.IsChecked = true;
            }
            this.HandleOpenFiles();
        }

        /// <summary>
        /// GotKeyboardFocus on custom path radio button.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event args.</param>
        private void radioButtonCustomPath_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (radioButtonCustomPath.IsChecked == false)
            {
                radioButtonCustomPath.IsChecked = true;
            }
            // Focusing the custom path always unlocks the conflict list and resets it to the first
            // entry, discarding any earlier choice.
            this.IsRestoreOptionsSelectable = true;
            this.listBoxReplaceFileOption.SelectedIndex = 0;
        }

        /// <summary>
        /// Preview Key down event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void StackPanel_KeyDown(object sender, KeyEventArgs e)
        {
            // Down on the original path moves the selection to the custom path, and Up on the
            // custom path moves it back. The casts require IsChecked to be non-null.
            if ((bool)this.radioButtonOriginalPath.IsChecked)
            {
                if (e.Key == Key.Down)
                {
                    radioButtonCustomPath.IsChecked = true;
                    radioButtonCustomPath.Focus();
                    e.Handled = true;
                }
            }
            else if (((bool)radioButtonCustomPath.IsChecked) && (e.Key == Key.Up))
            {
                radioButtonOriginalPath.IsChecked = true;
                radioButtonOriginalPath.Focus();
                e.Handled = true;
            }

            // Every Up or Down press is then marked handled, whether or not the selection moved,
            // so no later handler on the route processes it.
            if (e.Key == Key.Down || (e.Key == Key.Up && (e.Handled == false)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Expander preview key down handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void expanderExpertOptions_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter or Space on the expander is swallowed when the licence check under consume
            // usage fails, so it cannot be toggled from the keyboard.
            if (((e.Key == Key.Enter) || (e.Key == Key.Space)) && (false == App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Expander preview mouse handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void expanderExpertOptions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button press is swallowed in the same case. Because this is a preview
            // event, the press also does not reach the expander's content.
            if (false == App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_AdvancedOptions, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Expander expanded handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void expanderExpertOptions_Expanded(object sender, RoutedEventArgs e)
        {
            //Set: Scroll bar is not always visible when expended.
            this.MarginValue = new Thickness(24, 10, 19, 0);
        }

        /// <summary>
        /// Expanded collapse handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void expanderExpertOptions_Collapsed(object sender, RoutedEventArgs e)
        {
            //Set: MarginValue value to the previous value as it is set to '0' when expanded.
            this.MarginValue = new Thickness(24, 10, 19, 60);
        }
        #endregion 
    }
    #region DISABLE_WARNING
#pragma warning restore 0067
#pragma warning restore 0169
    #endregion
}
