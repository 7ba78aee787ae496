/*
 * Hosts the wizards for file and drive backup, file and drive restore, data sync, bootable disc
 * and standalone sync client creation, backup verification, and local and online automatic backup,
 * all inside one frame. Start calls PreStart, which clears the page set, replaces the shared job
 * data, and picks a data type and a template or job file from WizardType and Options.Mode.
 * LoadWizardPages then registers the page objects for that type and sets the first current page.
 * The pages share the host's job data, extra data and online service, and the public Activate
 * methods and NavigatePage move the frame between registered pages. ButtonClicked routes Next,
 * Back, Finish and Turn off, with Finish showing confirmation dialogs before saving;
 * framePages_Navigated keeps currentPage and the step heading in step with whatever the frame
 * shows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using TalriZa.Common;
using TalriZa.Commands;
using TalriZa.Backup;
using TalriZa.Sync;
using TalriZa.Restore;
using TalriZa.Tools;
using TalriZa.AutoBackup;
using NBBridgeLib;
using NBEngineLib;
using Ellemex.Framework.Wpf;
using Application = System.Windows.Application;
using PageFileSourceSelection = TalriZa.Backup.PageFileSourceSelection;

namespace TalriZa.Wizard
{
    /// <summary>
    /// Interaction logic for PageWizardHost.xaml
    /// </summary>
    /// 
    public partial class PageWizardHost : Page, IWizardHost, IDisposable
    {
        #region " Private Members "

        /// <summary>
        /// Set true when an automatic backup flow is meant to end: when NavigatePage saves toward
        /// WizardPageNone, or on Finish for a local auto backup. Turn off sets it to the dialog
        /// outcome, and LoadSelectedPage resets it to false on every navigation that is not a
        /// side-button jump.
        /// </summary>
        public bool GoToMainPage { get; set; }

        public bool SetFocusOnMain { get; set; }

        public WindowMain MainWnd { get; set; }
        
        /// <summary>
        /// ActivateLocalAutoBackup stores its VisitAgain argument here, so the flag is true exactly
        /// when that call skipped reloading and validating the options page.
        /// </summary>
        public bool FormatDriveCompleted { get; set; }

        public bool IsWizardModified { get; set; }

        /// <summary>
        /// Write-only. The stored delegate is run by ActivateHomepage, by ActivateLocalAutoBackup
        /// when the options page has no next page, and by Back when the frame journal is empty.
        /// </summary>
        public MethodInvoker NavigateToHomePage 
        {
            set
            {
                navigateToHomePage = value;
            }
        }

        public void ActivateHomepage()
        {
            // Nothing happens when no delegate was assigned, so Back on the first page with no
            // handler set leaves the wizard where it is.
            if (navigateToHomePage != null)
            {
                navigateToHomePage();
            }
        }

        /// <summary>
        /// A set of pages we would be using in wizard navigation
        /// </summary>
        private ObservableDictionary<WizardPage, IWizardPage> pages = new ObservableDictionary<WizardPage, IWizardPage>();

        /// <summary>
        /// public val to hold a job information panel
        /// </summary>
        private UserControlInfoBar userControlInfoPanel = new UserControlInfoBar();

        /// <summary>
        /// A second info bar instance, separate from userControlInfoPanel; PreStart calls
        /// SetTemplate on this one and not on the panel.
        /// </summary>
        private UserControlInfoBar userControlInfoBar = new UserControlInfoBar();

        /// <summary>
        /// The job data every page reads and writes through Data. PreStart releases it as a COM
        /// object and replaces it, and Dispose releases it and sets the field to null.
        /// </summary>
        IJobData wizardData;
        IOnlineService onlineService;
        IWizardPage currentPage;
        DriveInfo currentDriveInfo;
        string strCurrentDriveLetter;
        string _copyJobName = string.Empty;
        /// <summary>
        /// Both schedulers are fetched lazily from the engine by the properties below and released
        /// in Dispose; the turn-off dialogs and the task lookup use TaskScheduler.
        /// </summary>
        INBTaskScheduler taskScheduler;
        INBTaskScheduler taskSchedulerElevated;
        /// <summary>
        /// Holds the Backspace key binding made in the constructor for the lifetime of the host.
        /// </summary>
        KeyCommand _backCommand = null;

        private MethodInvoker navigateToHomePage;
        /// <summary>
        /// Becomes true in PreStart when a file name arrives with TaskStatus.TaskJob and is read
        /// through IsDoubleClicked; only the constructor sets it to false.
        /// </summary>
        private bool _isDoubleClicked;
        /// <summary>
        /// Invoked after every frame navigation by framePages_Navigated, once the new current page
        /// and heading are in place.
        /// </summary>
        private MethodInvoker _pageChanged;

        #endregion //Private Members

        #region "Ctor"

        /// <summary>
        /// PageWizardHost constructor.
        /// Initialize the wizard host and register the back key command.
        /// </summary>
        public PageWizardHost()
        {
            // InitializeComponent must run first, because the Back key command below is attached
            // to framePages, which the XAML creates.
            this.InitializeComponent();

            _isDoubleClicked = false;

            // Both types start at their empty values. PreStart branches on WizardType, so it must
            // be set before Start is called with Options.IsStartNew.
            WizardType = WizardType.WizardTypeNone;

            this.AutoBackupType = AutoBackupType.None;
            
            if (_backCommand == null)
            {
                // Backspace on the frame runs OnWizardBackButton, but only while the current page
                // lists a Back button; CanExecuteBackCommand decides that.
                _backCommand = new KeyCommand(new KeyGesture(Key.Back),
                    framePages,
                    ExecutedBackCommand,
                    CanExecuteBackCommand);
            }
        }

        ~PageWizardHost()
        {
            // The finalizer path releases the COM objects but does not dispose the pages, because
            // Dispose(false) disposes pages only when disposing is true.
            Dispose(false);
        }
        #endregion //Ctor

        public INBTaskScheduler TaskScheduler
        {
            get
            {
                // Fetched once from the engine and cached. If the engine returns something that is
                // not an INBTaskScheduler, the 'as' cast yields null and the next read asks the
                // engine again.
                if (taskScheduler == null)
                {
                    taskScheduler = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER) as INBTaskScheduler;
                }

                return taskScheduler;
            }
        }

        public INBTaskScheduler TaskSchedulerElevated
        {
            get
            {
                // Uses the same lazy pattern as TaskScheduler, reading the elevated scheduler
                // property of the engine instead.
                if (taskSchedulerElevated == null)
                {
                    taskSchedulerElevated = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER_ELEVATED) as INBTaskScheduler;
                }

                return taskSchedulerElevated;
            }
        }

        #region "Wizard Page Navigation Events"
        public WizardOptions Options { get; set; }

        /// <summary>
        /// Handle page change. Update the step description and notify listeners.
        /// </summary>
        private void framePages_Navigated(object sender, NavigationEventArgs e)
        {
            // currentPage follows the frame's content, so a Back through the frame journal also
            // updates it. If the content is not an IWizardPage, the field becomes null.
            currentPage = framePages.Content as IWizardPage;
            // With a page number, the heading is built from the step resource string, the number,
            // a dash and the description, for example '<step text> 2 - <description>'. Without a
            // number, only the dash and the description are shown.
            if (CurrentPage.CurrentPageNumber != null)
            {
                string steptext = UtilityFunctions.LoadString("IDS_WIZARD_SHADOW_STEP");
                textBlockDescription.Text = steptext + " " + CurrentPage.CurrentPageNumber.ToString() + " - " + CurrentPage.StepDescription;
            }
            else
            {
                textBlockDescription.Text = " - " + CurrentPage.StepDescription;
            }
            // Listeners are told only after currentPage and the heading have been updated, so they
            // can read the new CurrentPage.
            if (PageChanged != null)
            {
                PageChanged();
            }
        }

        public void ActivateAutoBackupOptions()
        {
            // Like the other Activate methods, this fetches a registered page, calls LoadData and
            // then navigates. LoadData runs before Navigate, so the page is filled from the job
            // data before it becomes the frame content.
            IWizardPage newPage = pages[WizardPage.AutoBackup_Options];
            if (newPage != null)
            {
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }
        public void ActivateGotoNextPage()
        {
            IWizardPage newPage = pages[WizardPage.Go_To_Next];
            if (newPage != null)
            {
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }

        public bool IsDoubleClicked 
        {
            get
            {
                return _isDoubleClicked;
            }
        }

        public string CopyJobName 
        {
            get { return _copyJobName; }
            set { _copyJobName = value; }
        }
        public void ActivateTargetPage(bool isStartSmartBackup)
        {
            // The target page receives the start-smart-backup flag before LoadData runs, so the
            // flag is already set while the page loads.
            IWizardPage newPage = pages[WizardPage.SmartBackup_Target_Information];
            if (newPage != null)
            {
                ((newPage as PageSmartBackupTargetSelection)).IsStartSmartBackup = isStartSmartBackup;
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }

        public void ActivateSettingPage()
        {
            IWizardPage newPage = pages[WizardPage.SmartBackup_Settings];
            if (newPage != null)
            {
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }

        public void ActivateSatusPage()
        {
            // The status page is shown only if the current page saves successfully; otherwise the
            // wizard stays on the current page.
            if (currentPage.SaveData(true))
            {
                IWizardPage newPage = pages[WizardPage.SmartBackup_Status];
                if (newPage != null)
                {
                    newPage.LoadData();
                    framePages.Navigate(newPage as Page);
                }
            }
        }
        public void ActivateOnlineSubscriptionSettings()
        {
            IWizardPage newPage = pages[WizardPage.OnlineBackup_SubscriptionSetting];
            if (newPage != null)
            {
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }
        public void ActivateOnlineDeleteBackup()
        {
            IWizardPage newPage = pages[WizardPage.OnlineBackup_DeleteContent];
            if (newPage != null)
            {
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }

        public void ActivateOnlineBackupStatus()
        {
            IWizardPage newPage = pages[WizardPage.OnlineBackup_Status];
            if (newPage != null)
            {
                // IsDataLoaded is reset before LoadData, so the status page is marked as not
                // loaded each time it is activated.
                newPage.IsDataLoaded = false;
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }

        public void EnableOnlineButtons(bool isStatusEnable, bool isSubscriptionEnable, bool isDeleteEnable)
        {
            try
            {
                
                // The three booleans are written into the pages' IsVisited flags, the same flags
                // NavigatePage clears for Backup_Settings. If the indexer throws
                // KeyNotFoundException for a page that is not registered, the flags not yet
                // written keep their old values and the exception is swallowed.
                IWizardPage newPage = pages[WizardPage.OnlineBackup_Status];
                if (newPage != null)
                {
                    newPage.IsVisited = isStatusEnable;
                }
                newPage = pages[WizardPage.OnlineBackup_SubscriptionSetting];
                if (newPage != null)
                {
                    newPage.IsVisited = isSubscriptionEnable;
                }

                newPage = pages[WizardPage.OnlineBackup_DeleteContent];
                if (newPage != null)
                {
                    newPage.IsVisited = isDeleteEnable;
                }
                
            }
            catch (KeyNotFoundException)
            {
               
            }
            
        }
        public void EnableLocalButtons(bool isStatusEnable, bool isTargetEnable, bool isSettingEnable)
        {
            // Works like EnableOnlineButtons, but for the three smart backup pages and with no
            // exception handler, so any exception from these lookups reaches the caller.
            IWizardPage newPage = pages[WizardPage.SmartBackup_Status];
            if (newPage != null)
            {
                newPage.IsVisited = isStatusEnable;
            }
            newPage = pages[WizardPage.SmartBackup_Target_Information];
            if (newPage != null)
            {
                newPage.IsVisited = isTargetEnable;
            }
            newPage = pages[WizardPage.SmartBackup_Settings];
            if (newPage != null)
            {
                newPage.IsVisited = isSettingEnable;
            }
            
        }
        /// <summary>
        /// Moves the local automatic backup onward from its options page. With VisitAgain false, it
        /// first loads the smart backup configuration named after the user-qualified task name,
        /// reloads the current page and stops if validation fails. With VisitAgain true that step
        /// is skipped. It then registers the three smart backup pages, saves the current page and
        /// follows its NextPageID. Any exception is swallowed, which leaves the frame unchanged.
        /// </summary>
        public void ActivateLocalAutoBackup(bool VisitAgain)
        {
            try
            {
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AUTOBACKUP_TOLOCAL_STRING);
                FormatDriveCompleted = VisitAgain;
                bool isValidated = false;
                if (!VisitAgain)
                {
                    READ_DATA_TYPES nType = READ_DATA_TYPES.RD_READ_CONFIG_SMART_BACKUP;
                    string strFile = UtilityFunctions.GetUserNameWithJob(VersionControl.LocalAutobackupTaskName);
                    // AutoBackupType is switched to LocalBackup before the load, so later Finish
                    // and Turn off calls take their local branches.
                    this.AutoBackupType = AutoBackupType.LocalBackup;
                    wizardData.Load(nType, strFile, false, true);
                    CurrentPage.LoadData();
                    isValidated = CurrentPage.ValidateData();
                    if (!isValidated)
                    {
                        return;
                    }
                }
                if (VisitAgain || isValidated)
                {
                    // The pages are added only after validation has passed, and before NextPageID
                    // is looked up below, so that lookup can find them.
                    pages.Add(WizardPage.SmartBackup_Status, new PageSmartBackupStatus { WizardHost = this });
                    pages.Add(WizardPage.SmartBackup_Target_Information, new PageSmartBackupTargetSelection { WizardHost = this });
                    pages.Add(WizardPage.SmartBackup_Settings, new PageSmartBackupSettings { WizardHost = this });
                    CurrentPage.SaveData(true);
                    // No next page means the options page has finished the flow. Control goes to
                    // the home page delegate when one is set, and no page is shown.
                    if (CurrentPage.NextPageID == WizardPage.WizardPageNone)
                    {
                        if (navigateToHomePage != null)
                        {
                            navigateToHomePage();
                        }
                        return;
                    }
                    IWizardPage newPage = pages[CurrentPage.NextPageID];
                    if (newPage != null)
                    {
                        // Only when leaving the options page with GoToTargetPage set is the next
                        // page, treated as the target page, told to start a smart backup before it
                        // loads.
                        if (CurrentPage.CurrentPageId == WizardPage.AutoBackup_Options)
                        {
                            if ((CurrentPage as PageAutoBackupOptions).GoToTargetPage)
                            {
                                (newPage as PageSmartBackupTargetSelection).IsStartSmartBackup = true;
                            }
                        }
                        newPage.LoadData();
                        framePages.Navigate(newPage as Page);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Switches the auto backup wizard to online backup. It asks the engine whether the online
        /// backup feature is allowed, passing the consume usage type, and returns silently if not.
        /// It registers the six online pages, seeds the shared full backup filters once, loads the
        /// online job file and validates the current page. On success it saves, then either shows
        /// PageDoNext when there is no next page or only sets currentPage to the next page.
        /// Exceptions are swallowed.
        /// </summary>
        public void ActivateOnlineBackup()
        {
            try
            {
                if (! App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
                {
                    return;
                }
                pages.Add(WizardPage.OnlineBackup_SelectData, new PageOnlineBackupSourceInfo { WizardHost = this });
                pages.Add(WizardPage.OnlineBackup_LoginOnlineAccount, new PageOnlineBackupLoginAccount { WizardHost = this });
                pages.Add(WizardPage.OnlineBackup_CreateOnlineAccount, new PageOnlineBackupCreateAccount { WizardHost = this });
                pages.Add(WizardPage.OnlineBackup_Status, new PageOnlineBackupStatus { WizardHost = this });
                pages.Add(WizardPage.OnlineBackup_SubscriptionSetting, new PageOnlineBackupSubscriptionSetting { WizardHost = this });
                pages.Add(WizardPage.OnlineBackup_DeleteContent, new PageOnlineBackupDeleteContent { WizardHost = this });
                #region Extrasetting
                // FullBackupFilters is static, so it is filled from the default online data only
                // the first time any host reaches this point, and later hosts reuse it.
                // page.WizardHost is this host, so the defaults go into the same job data that the
                // Load below then reads the online job file into.
                if (PageOnlineBackupStatus.FullBackupFilters == null)
                {
                    PageOnlineBackupStatus page = pages[WizardPage.OnlineBackup_Status] as PageOnlineBackupStatus;
                    page.WizardHost.Data.LoadOnlineDefaultData();
                    PageOnlineBackupStatus.FullBackupFilters = page.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS) as IBackupFilters;
                }
                #endregion
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_AUTOBACKUP);

                READ_DATA_TYPES nType = READ_DATA_TYPES.RD_READ_CONFIG_ONLINE_BACKUP;
                this.AutoBackupType = AutoBackupType.OnlineBackup;
                string strFile = VersionControl.OnlineAutobackupJobFileName;
                wizardData.Load(nType, strFile, false, true);
                CurrentPage.LoadData();
                if (CurrentPage.ValidateData())
                {
                    CurrentPage.SaveData(true);
                    if (CurrentPage.NextPageID == WizardPage.WizardPageNone)
                    {
                        // No next page leads to the PageDoNext page, which is created new and is
                        // not registered in the page set.
                        framePages.Navigate(new PageDoNext());
                    }
                    else
                    {
                        // No navigation happens here. When called from LoadWizardPages, Start
                        // later loads and shows whatever currentPage now holds.
                        currentPage = pages[CurrentPage.NextPageID];
                    }
                }
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Rereads the online job file into the shared job data and returns to the online source
        /// selection page. An exception before the navigation leaves the frame where it was.
        /// </summary>
        public void ReloadOnlineBackupPage()
        {
            try
            {
                READ_DATA_TYPES nType = READ_DATA_TYPES.RD_READ_CONFIG_ONLINE_BACKUP;
                this.AutoBackupType = AutoBackupType.OnlineBackup;
                string strFile = VersionControl.OnlineAutobackupJobFileName;
                wizardData.Load(nType, strFile, false, true);
                
                IWizardPage page = pages[WizardPage.OnlineBackup_SelectData];
                if (page != null)
                {
                    page.LoadData();
                    framePages.Navigate(page as Page);
                }
            }
            catch(Exception)
            { 
            }

        }

        public void ActivateOnlineLoginPage()
        {
            IWizardPage newPage = pages[WizardPage.OnlineBackup_LoginOnlineAccount];
            if (newPage != null)
            {
                // The flag is reset so the login page counts as not loaded when LoadData runs on
                // each activation.
                newPage.IsDataLoaded = false;
                newPage.LoadData();
                framePages.Navigate(newPage as Page);
            }
        }
        
        public MethodInvoker PageChanged
        {
            get
            {
                return _pageChanged;
            }

            set
            {
                _pageChanged = value;
            }
        }

        #endregion //Wizard Page Navigation Events

        #region IWizardHost Members

        /// <summary>
        /// Get or create the wizard job data
        /// </summary>
        /// <returns></returns>
        public IJobData Data
        {
            // Created on first read. After Dispose has released and cleared the old object, this
            // getter creates a fresh JobData, so callers never get null from Data.
            get
            {
                if (wizardData == null)
                {
                    wizardData = new JobData();
                }

                return wizardData;
            }
        }

        /// <summary>
        /// A variable to be used to explcitly hold some extra data to share among
        /// wizard pages
        /// </summary>
        ExtraWizardData extraData;
        /// <summary>
        /// Created on demand and kept for the lifetime of the host. PreStart only sets
        /// IsCategoryBackup on it and never replaces it, so the same instance is reused across
        /// restarts.
        /// </summary>
        public ExtraWizardData ExtraData
        {
            get
            {
                if (extraData == null)
                {
                    extraData = new ExtraWizardData();
                }
                return extraData;
            }
        }

        /// <summary>
        /// Get pre-saved preferences
        /// </summary>
        public IPreferences Preferences
        {
            get
            {
                // Not cached here: every read returns the application's shared preferences object.
                return App.NBPreferences;
            }
        }

        /// <summary>
        /// Get or create the online service
        /// </summary>
        public IOnlineService OnlineService
        {
            // Created lazily. Dispose releases it and clears the field, so a later read creates a
            // new OnlineService.
            get
            {
                if (onlineService == null)
                {
                    onlineService = new OnlineService();
                }
                return onlineService;
            }
        }

        /// <summary>
        /// Get all our wizard pages
        /// </summary>
        public ObservableDictionary<WizardPage, IWizardPage> Pages
        {
            get
            {
                // Returns the live dictionary, so adding or removing entries through it changes
                // the pages the host navigates.
                return pages;
            }
        }

        public WizardType WizardType { get; set; }
        public AutoBackupType AutoBackupType { get; set; }

        /// <summary>
        /// The job as the navigation-step view models of the pages share it (a UIJobData).
        /// </summary>
        public object UserData { get; set; }

        /// <summary>
        /// get the user control of information panel.
        /// </summary>
        public UserControlInfoBar UserControlInfoPanel
        {
            get
            {
                return userControlInfoPanel;
            }
        }

        public UserControlInfoBar UserControlInfoBar
        {
            get
            {
                return userControlInfoBar;
            }
        }

        /// <summary>
        /// Return current wizard page.
        /// </summary>
        public IWizardPage CurrentPage
        {
            get
            {
                // Read-only. currentPage is changed by LoadWizardPages, the path-based Start,
                // ActivateOnlineBackup and framePages_Navigated, and it is null before any page
                // has been loaded.
                return currentPage;
            }
        }

        #endregion //IWizardHost Members

        #region "Wizard Button Event Handlers"

        /// <summary>
        /// Wizard button click handler.
        /// Use for Next, Back, Finish and Turn off buttons.
        /// </summary>
        /// <param name="buttonType">Buttom type defined as WizardButtonType.</param>
        /// <returns>True if button processed without error, False otherwise.</returns>
        public bool ButtonClicked(WizardButtonType buttonType)
        {
            bool isSuccess = true;

            // Each handler's result is passed back unchanged; a button type with no case counts as
            // success.
            switch (buttonType)
            {
                case WizardButtonType.Next:
                    isSuccess = OnWizardNextButton();
                    break;
                case WizardButtonType.Back:
                    isSuccess = OnWizardBackButton();
                    break;
                case WizardButtonType.Finish:
                    isSuccess = OnWizardFinishButton();
                    break;
                case WizardButtonType.Turnoff:
                    isSuccess = OnWizardTurnOffButton();
                    break;
                default:
                    break;
            }

            return isSuccess;
        }

        /// <summary>
        /// Wizard page navigation. Switch to selected wizard page.
        /// </summary>
        /// <param name="navigatedPage">the wizard page that is navigated to.</param>
        /// <param name="isSideButton">if navigate by using the side buttons</param>
        /// <returns>whether the navigation is successful</returns>
        public bool NavigatePage(WizardPage navigatedPage, bool isSideButton)
        {
            // Returns false when there is no current page (before Start), when the target is the
            // page already shown, and outside auto backup when the target is WizardPageNone (a page
            // that keeps the wizard where it is). None of these saves or reloads anything.
            if (CurrentPage == null)
            {
                return false;
            }
            if (CurrentPage.CurrentPageId == navigatedPage || (navigatedPage == WizardPage.WizardPageNone && WizardType != WizardType.AutoBackup))
            {
                return false;
            }
            bool isSuccess = true;

            // Auto backup validates on every move, backward or forward, unlike the numbered path
            // further down.
            if (WizardType == WizardType.AutoBackup)
            {
                // autoTargetPage is null unless the current page is the smart backup target page.
                // Leaving that page for the status or settings page sets its IsNextButtonClicked
                // flag before ValidateData runs, so the page sees that flag while it validates.
                var autoTargetPage = CurrentPage as PageSmartBackupTargetSelection;
                if (CurrentPage.CurrentPageId == WizardPage.SmartBackup_Target_Information)
                {
                    if (navigatedPage == WizardPage.SmartBackup_Status || navigatedPage == WizardPage.SmartBackup_Settings)
                    {
                        if (autoTargetPage != null)
                        {
                            autoTargetPage.IsNextButtonClicked = true;
                        }
                    }
                }
                // Validate current page content
                if (CurrentPage.ValidateData())
                {
                    // The two status pages and the delete-content page are not saved with
                    // SaveData(true); they take the else branch below. In that branch,
                    // SmartBackup_Status is not saved at all before the next page loads.
                    if (CurrentPage.CurrentPageId != WizardPage.OnlineBackup_Status 
                        && CurrentPage.CurrentPageId != WizardPage.SmartBackup_Status
                        &&  CurrentPage.CurrentPageId != WizardPage.OnlineBackup_DeleteContent)
                    {
                        CurrentPage.SaveData(true);

                        // WizardPageNone ends the auto backup flow: the page has already been
                        // saved, GoToMainPage is raised and no page is loaded.
                        if (navigatedPage == WizardPage.WizardPageNone)
                        {
                            GoToMainPage = true;
                            return isSuccess;
                        }

                        // Before the status page is loaded, it is told which page it came from.
                        // When it came from the target page, that page's Next flag, set above, is
                        // cleared again.
                        var statusPage = Pages[navigatedPage] as PageSmartBackupStatus;

                        if (navigatedPage == WizardPage.SmartBackup_Status && statusPage != null)
                        {
                            if (CurrentPage.CurrentPageId == WizardPage.SmartBackup_Target_Information)
                            {
                                if (autoTargetPage != null)
                                {
                                    statusPage.IsNavigatedFromTargetPage = true;
                                    autoTargetPage.IsNextButtonClicked = false;
                                }
                            }
                            else if (CurrentPage.CurrentPageId == WizardPage.SmartBackup_Settings)
                            {
                                statusPage.IsNavigatedFromSettingsPage = true;
                            }
                        }

                        LoadSelectedPage(navigatedPage, false);
                    }
                    else
                    {
                        if (CurrentPage.CurrentPageId == WizardPage.OnlineBackup_DeleteContent)
                        {
                            if (navigatedPage == WizardPage.OnlineBackup_Status)
                            {
                                // Going from delete content to status first reloads the online
                                // auto backup job file from the preferences' files folder into
                                // Data. In both cases the delete page then saves with false.
                                string strDestinationFilePath = Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                                string onlineAutobackupJobFileName = VersionControl.OnlineAutobackupJobFileName;
                                strDestinationFilePath = System.IO.Path.Combine(strDestinationFilePath, onlineAutobackupJobFileName);

                                Data.Load(READ_DATA_TYPES.RD_DEFAULT, strDestinationFilePath, false, true);
                            }
                            CurrentPage.SaveData(false);
                            
                        }
                        else if (CurrentPage.CurrentPageId == WizardPage.OnlineBackup_Status)
                        {
                            (CurrentPage as PageOnlineBackupStatus).SaveSourceInfo();
                            // The online status page stores its source information before its own
                            // SaveData(false).
                            CurrentPage.SaveData(false);
                        }

                        LoadSelectedPage(navigatedPage, false);
                    }
                }
                else
                {
                    // Failed validation keeps the current page and reports false to the button
                    // handler.
                    isSuccess = false;
                }
            }
            else
            {
                // Outside auto backup, page numbers decide whether validation is needed. Moving to
                // a page with an equal or lower number skips ValidateData, so going back is never
                // blocked. For example, from page 3 to page 1 the check 1 <= 3 passes at once,
                // while from page 1 to page 2 the current page must validate first.
                Int32 newPageNumber = Convert.ToInt32(Pages[navigatedPage].CurrentPageNumber);
                Int32 currentPageNumber = Convert.ToInt32(CurrentPage.CurrentPageNumber);

                if (newPageNumber <= currentPageNumber || CurrentPage.ValidateData())
                {
                    
                    // Side-button jumps neither save the current page nor reload the target, which
                    // matches how LoadSelectedPage treats isSideButton.
                    if (!isSideButton)
                    {
                        CurrentPage.SaveData(true);
                    }
                    LoadSelectedPage(navigatedPage, isSideButton);

                    // Reset settings page visited status
                    if (navigatedPage == WizardPage.Backup_FileSourceSelection || navigatedPage == WizardPage.Backup_DriveSourceSelection)
                    {
                        // Both backup page sets register Backup_Settings, so this lookup works
                        // whether the wizard backs up files or drives.
                        IWizardPage page = Pages[WizardPage.Backup_Settings];
                        page.IsVisited = false;
                    }
                    if (WizardType == WizardType.Restore_File)
                    {
                        // The Files view button is hidden after any successful file restore move;
                        // Back shows it again.
                        buttonFilesView.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Wizard 'Next' button click handler.
        /// Navigate to the next page of the wizard.
        /// </summary>
        /// <returns>True if wizard navigated to next page successully, False otherwise.</returns>
        private bool OnWizardNextButton()
        {
            // Next calls NavigatePage toward the page the current page names as next, as a normal
            // move that saves and validates.
            return NavigatePage(CurrentPage.NextPageID, false);
        }

        /// <summary>
        /// Wizard 'Turn off' button click handler. Save task.
        /// </summary>
        /// <returns>True if turn off processed successully, False otherwise.</returns>
        private bool OnWizardTurnOffButton()
        {
            // Validate wizard type
            if (WizardType == WizardType.WizardTypeNone)
            {
                return false;
            }
            // Local turn off is offered only on the last local page, where there is no next page,
            // and online turn off only on the online status page. Every other auto backup case,
            // and every other wizard type except None, returns true and does nothing.
            if (WizardType == WizardType.AutoBackup)
            {
                if (this.AutoBackupType == AutoBackupType.LocalBackup && CurrentPage.NextPageID == WizardPage.WizardPageNone)
                {
                    GoToMainPage = CreateSmartBackupTurnOffTaskDialog();
                    if (GoToMainPage)
                    {
                        // Pages are disposed only after the scheduled backup was turned off, and
                        // they stay in the dictionary afterwards.
                        foreach (IWizardPage page in pages.Values)
                        {
                            page.Dispose();
                        }
                    }
                    return GoToMainPage;
                }

                if (this.AutoBackupType == AutoBackupType.OnlineBackup && CurrentPage.CurrentPageId == WizardPage.OnlineBackup_Status)
                {
                    // The assignment also supplies the return value, so the caller receives the
                    // dialog's outcome.
                    return GoToMainPage = CreateOnlineBackupTurnOffTaskDialog();
                }
            }
            return true;
        }

        /// <summary>
        /// Wizard 'Back' button click handler.
        /// Backward navigate to previous page. If there is no previous page,
        /// navigate back to the home page.
        /// </summary>
        /// <returns>True if wizard navigated to previous page successully, False otherwise.</returns>
        private bool OnWizardBackButton()
        {
            if (WizardType == WizardType.WizardTypeNone)
            {
                return false;
            }

            if (WizardType == WizardType.AutoBackup)
            {
                // Backing out of the online source selection page drops every registered page. The
                // code below then uses the frame journal or the home page, because the current
                // page is neither the target nor the settings page.
                if(this.AutoBackupType == AutoBackupType.OnlineBackup && CurrentPage.CurrentPageId == WizardPage.OnlineBackup_SelectData)
                {
                    pages.Clear();
                }
            }
            else if (WizardType == WizardType.Restore_File)
            {
                buttonFilesView.Visibility = Visibility.Visible;
            }
            #region Selected Contents

            IWizardPage newPage = null;
            // The target and settings pages go back to the PreviousPageID each of them records,
            // rather than to the previous entry in the frame journal.
            if (CurrentPage.CurrentPageId == WizardPage.Backup_TargetSelection)
            {
                newPage = pages[(CurrentPage as PageTargetSelection).PreviousPageID];
                framePages.Navigate(newPage as Page);
            }
            else if (CurrentPage.CurrentPageId == WizardPage.Backup_Settings)
            {
                newPage = pages[(CurrentPage as PageSettings).PreviousPageID];
                framePages.Navigate(newPage as Page);
            }
            else if (framePages.CanGoBack)
            {
                // When the journal has no entry left, control passes to the home page delegate.
                framePages.GoBack();
            }
            else
            {
                ActivateHomepage();
            }

            #endregion//  Selected Contents

            // Back reports success for every wizard type other than None, even when nothing
            // visible changed.
            return true;
        }

        /// <summary>
        /// Wizard 'Finish' button click handler. 
        /// Validate the current page, ask the user for confirmation where needed
        /// and save the wizard data.
        /// </summary>
        /// <returns>True if finish processed successully, False otherwise.</returns>
        private bool OnWizardFinishButton()
        {
            // standalone is the return value. In most branches it is true only when validation
            // passed, any confirmation was accepted and SaveData returned true; a failure leaves
            // it false and nothing is saved. The AutoBackup branch follows its own rules.
            bool standalone = true;
            switch (WizardType)
            {
                case WizardType.Sync_CreateNew:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        standalone = CurrentPage.SaveData(true);
                        // SaveSettings then deletes the sync template file and its numbered
                        // copies, whether or not SaveData succeeded.
                        SaveSettings("SyncTemplateFile.nji");
                    }
                    break;
                case WizardType.Create_BootableDisc:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        bool isContinue = true;

                        // The confirmation shows only while this preference is true. Ticking
                        // 'never show again' is stored only when the user chose to continue, so
                        // declining with the box ticked keeps the dialog on.
                        bool? showTaskDialog = (bool?)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_BOOTABLE_DISC_TASK_DIALOG);
                        if (showTaskDialog != null && showTaskDialog == true)
                        {
                            string strHeading = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_BOOTABLE_HEADING");
                            string strDescription = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_BOOTABLE_DESCRIPTION");
                            string strYesBtn = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_BOOTABLE_YES_BTN");
                            string strNoBtn = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_BOOTABLE_NO_BTN");
                            bool isNeverShowMeAgain = false;

                            // The dialog is shown with the details section hidden and the
                            // never-show check box visible.
                            isContinue = CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, true,
                                          out isNeverShowMeAgain);
                            if (isNeverShowMeAgain)
                            {
                                if (isContinue)
                                {
                                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_BOOTABLE_DISC_TASK_DIALOG, false);
                                }
                            }
                        }
                        if (isContinue)
                        {
                            standalone = CurrentPage.SaveData(true);    
                        }
                    }
                    break;

                case WizardType.CreateStandaloneSyncClient:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        bool isContinue = true;

                        bool? showTaskDialog = (bool?)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_SYNC_STANDALONE_TASK_DIALOG);
                        if (showTaskDialog != null && showTaskDialog == true)
                        {
                            string strHeading = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_DATA_SYNC_CLIENT_HEADING");
                            string strDescription = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_DATA_SYNC_CLIENT_DESC");
                            string strYesBtn = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_DATA_SYNC_CLIENT_YES_BTN");
                            string strNoBtn = UtilityFunctions.LoadString("IDS_TASK_WND_CREATE_DATA_SYNC_CLIENT_NO_BTN");
                            bool isNeverShowMeAgain = false;

                            isContinue = CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, true,
                                          out isNeverShowMeAgain);
                            if (isNeverShowMeAgain)
                            {
                                if (isContinue)
                                {
                                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_SYNC_STANDALONE_TASK_DIALOG, false);
                                }
                            }
                        }
                        if (isContinue)
                        {
                            standalone = CurrentPage.SaveData(true);    
                        }
                    }
                    break;

                case WizardType.Backup_Drive:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        bool isContinue = true;

                        // The in-use warning appears only when this preference is true,
                        // verification is off and the job data reports the disk as in use. Ticking
                        // the check box and pressing OK sets the preference to false.
                        bool bNotToShowMessage = (bool)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_DRIVEBACKUP_WARNING_INUSE);

                        if (bNotToShowMessage)
                        {
                            bool bIsVerify = (bool)Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_VERIFICATION);
                            bool bDiskInUse = (bool)Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_IS_DISK_INUSE);
                            if (!bIsVerify && bDiskInUse)
                            {
                                string strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_DRIVE_BACKUP);
                                string strDescription = UtilityFunctions.LoadString("IDS_DRIVEBACKUP_WARNING_INUSE");
                                string strYesBtn = UtilityFunctions.LoadString("IDS_OK");
                                string strNoBtn = UtilityFunctions.LoadString("IDS_CANCEL");
                                bool isNeverShowMeAgain = false;
                                    
                                isContinue = CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, true,
                                              out isNeverShowMeAgain);
                                if (isNeverShowMeAgain)
                                {
                                    if (isContinue)
                                    {
                                        App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_DRIVEBACKUP_WARNING_INUSE, false);
                                    }
                                }
                            }
                        }

                        if (isContinue)
                        {
                            standalone = CurrentPage.SaveData(true);
                            // The drive backup template and its numbered copies are deleted after
                            // the save, as for sync.
                            SaveSettings("DriveBackupTemplateFile.nji");
                        }
                    }
                    break;
                case WizardType.Backup_File:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        //Stop any content collecting process happening in target page.
                        WindowMain mainWindow = (WindowMain)((Application)EllemexApplication.Current).MainWindow;
                        // Content collection in the main window is stopped before the save, and
                        // only when a main window exists.
                        if (mainWindow != null)
                        {
                            mainWindow.StopCollectContents();
                        }

                        standalone = CurrentPage.SaveData(true);
                        SaveSettings("FileBackupTemplateFile.nji");
                    }
                    
                    break;

                case WizardType.Restore_File:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        bool isContinue = true;

                        bool? showTaskDialog = (bool?)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_FILERESTORE_TASK_DIALOG);
                        if (showTaskDialog != null && showTaskDialog == true)
                        {
                            string strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_RESTORE);
                            string strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_RESTORE_READY_TO_RUN);
                            string strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CONTINUE_WITH_RESTORE);
                            string strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_RESTORE);
                            bool isNeverShowMeAgain = false;

                            isContinue = CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, true,
                                          out isNeverShowMeAgain);
                            if (isNeverShowMeAgain)
                            {
                                if (isContinue)
                                {
                                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_FILERESTORE_TASK_DIALOG, false);
                                }
                            }
                        }

                        if (isContinue)
                        {
                            standalone = CurrentPage.SaveData(true);
                            // The file restore template files are deleted after the save, as in
                            // the other template-based branches.
                            SaveSettings("FileRestoreTemplateFile.nji");
                        }
                    }
                    
                    break;
                case WizardType.AutoBackup:
                    // Finishing a local auto backup only marks the flow as done and sets the
                    // TaskRun application property to false when that key exists. Nothing is
                    // validated or saved here, and the result stays true.
                    if (this.AutoBackupType == AutoBackupType.LocalBackup)
                    {
                        GoToMainPage = true;
                        if (App.Current.Properties.Contains("TaskRun"))
                        {
                            App.Current.Properties["TaskRun"] = false;
                        }
                    }
                    else
                    {
                        // The three online types choose their dialog texts. Any other auto backup
                        // type fails at once without a dialog.
                        string strHeading, strDescription, strYesBtn, strNoBtn;
                        if (this.AutoBackupType == AutoBackupType.OnlineBackup)
                        {
                            strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_ONLINE_BACKUP);
                            strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_BACKUP_READY_TO_RUN);
                            strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CONTINUE_WITH_BACKUP);
                            strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_BACKUP);
                        }
                        else if (this.AutoBackupType == AutoBackupType.OnlineRestore)
                        {
                            strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_ONLINE_RESTORE);
                            strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_RESTORE_READY_TO_RUN);
                            strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CONTINUE_WITH_RESTORE);
                            strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_RESTORE);
                        }
                        else if (this.AutoBackupType == AutoBackupType.OnlineDelete)
                        {
                            strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_DELETE_CONTENT);
                            strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DELETE_ONLINE_BACKUP_READY_TO_RUN);
                            strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YES_DELETE_CONTENT);
                            strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NO_CANCEL);
                        }
                        else
                        {
                            standalone = false;
                            break;
                        }
                        var isNeverShowMeAgain = false;
                        // This dialog has no never-show box. After Yes, a page that fails
                        // validation returns true without saving. OnlineBackup and OnlineDelete
                        // then save and return the save result, while OnlineRestore returns true
                        // after validation without saving. No returns false.
                        if (CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, false,
                                  out isNeverShowMeAgain))
                        {
                            standalone = CurrentPage.ValidateData();
                            if (!standalone)
                            {
                                return true;
                            }
                            if (standalone && (this.AutoBackupType == AutoBackupType.OnlineBackup || this.AutoBackupType == AutoBackupType.OnlineDelete ))
                            {
                                standalone = CurrentPage.SaveData(true);  
                            }
                        }
                        else
                        {                           
                            standalone = false;
                        }
                    }
                    break;
                case WizardType.VerifyBackup:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        bool isContinue = true;

                        // The verify confirmation is switched by the abort task dialog preference,
                        // and the same never-show rule applies.
                        bool? showTaskDialog = (bool?)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG);
                        if (showTaskDialog != null && showTaskDialog == true)
                        {
                            string strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_VERIFY_BACKUP);
                            string strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VERIFY_BACKUP_READY_TO_RUN);
                            string strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CONTINUE_WITH_VERIFY);
                            string strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_VERIFY_BACKUP);
                            bool isNeverShowMeAgain = false;

                            isContinue = CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, true,
                                          out isNeverShowMeAgain);
                            if (isNeverShowMeAgain)
                            {
                                if (isContinue)
                                {
                                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG, false);
                                }
                            }
                        }

                        if (isContinue)
                        {
                            standalone = CurrentPage.SaveData(true);
                        }
                    }
                    
                    break;
                case WizardType.Restore_Drive:
                    standalone = false;
                    if (CurrentPage.ValidateData())
                    {
                        bool isContinue = true;

                        // Drive restore uses the same confirmation pattern; CreateTaskDialog adds
                        // a warning image for this wizard type.
                        bool? showTaskDialog = (bool?)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_DRIVERESTORE_TASK_DIALOG);
                        if (showTaskDialog != null && showTaskDialog == true)
                        {
                            string strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_DRIVE_RESTORE);
                            string strDescription = UtilityFunctions.LoadString("IDS_RESTORE_DRIVE_WARNING");
                            string strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CONTINUE_WITH_RESTORE);
                            string strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_RESTORE);
                            bool isNeverShowMeAgain = false;

                            isContinue = CreateTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn, false, true,
                                          out isNeverShowMeAgain);
                            if (isNeverShowMeAgain)
                            {
                                if (isContinue)
                                {
                                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_DRIVERESTORE_TASK_DIALOG, false);
                                }
                            }
                        }

                        if (isContinue)
                        {
                            standalone = CurrentPage.SaveData(true);
                            // The drive restore template files are deleted after the save.
                            SaveSettings("DriveRestoreTemplateFile.nji");
                        }
                    }
                    break;
                case WizardType.WizardTypeNone:
                default:
                    standalone = false;
                    break;
            }

            return standalone;
        }
        /// <summary>
        /// Create task dialog to inform the user about agreement of backup operation and also ask 
        /// about user agreements to never show the message again. 
        /// </summary>
        /// <returns>True if user clicked Yes button otherwise false.</returns>
        public bool CreateTaskDialog(string heading, string description, string yes, string no, bool isShowDetails, bool isNeverShowMeAgainVisible, out bool isNeverShowMeAgain)
        { 
            // Returns false without showing anything, and with isNeverShowMeAgain false, when any
            // of the four texts is null or empty, so a missing resource string behaves like No.
            WindowTaskDialog taskDialog = new WindowTaskDialog();
            
            if (taskDialog == null ||
                string.IsNullOrEmpty(heading) ||
                string.IsNullOrEmpty(description) ||
                string.IsNullOrEmpty(yes) ||
                string.IsNullOrEmpty(no))
            {
                isNeverShowMeAgain = false;
                return false;
            }
            
            // The dialog is owned by the main window and is shown modally below with ShowDialog.
            taskDialog.Owner = Application.Current.MainWindow;

            taskDialog.Heading = heading;
            
            taskDialog.Description = description;

            taskDialog.MainImageSource = (BitmapImage)FindResource("imgBackup.png");

            // Only drive restore adds the warning image next to the description.
            if (WizardType == WizardType.Restore_Drive)
            {
                taskDialog.imageDescription.Visibility = Visibility.Visible;

                taskDialog.DescriptionImageSource = (BitmapImage)FindResource("imgWarning.png");
            }

            // The check box always starts unticked, so each showing asks afresh.
            if (isNeverShowMeAgainVisible)
            {
                taskDialog.CheckBox.CheckBoxText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEVER_SHOW_AGAIN);
                taskDialog.CheckBox.CheckBoxVisibility = Visibility.Visible;
                taskDialog.CheckBox.IsChecked = false;
            }
            if (isShowDetails)
            {
                taskDialog.Expander.ExpanderVisibility = Visibility.Visible;
                taskDialog.Expander.ExpanderHeadingText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SEE_DETAILS);
                taskDialog.Expander.ExpanderBodyText = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TASK_BACKUP_DETAIL);
            }
            // Yes is added before No, and neither is the default button.
            taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo()
            {
                Id = TaskDialogButton.TaskYesButton,
                MainText = yes,
                Description = "",
                ImgSource = null,
                IsDefaultButton = false
            });
            taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo()
            {
                Id = TaskDialogButton.TaskNoButton,
                MainText = no,
                Description = "",
                ImgSource = null,
                IsDefaultButton = false
            });
            
            taskDialog.ShowDialog();

            // The check box state is read after ShowDialog returns. Any outcome other than a Yes
            // press returns false.
            isNeverShowMeAgain = taskDialog.CheckBox.IsChecked;

            return (taskDialog.PressedButtonId == TaskDialogButton.TaskYesButton);
        }

        /// <summary>
        /// Create task dialog to ask the user for agreement to turn off the local automatic backup. 
        /// </summary>
        /// <returns>True if the user agreed and the backup was turned off, otherwise false.</returns>
        public bool CreateSmartBackupTurnOffTaskDialog()
        {
            string strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF_SMART_BACKUP);
            string strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF_DESCRIPTION);
            string strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YES_TURN_IT_OFF);
            string strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NO_TURN_IT_OFF);
            bool isNeverShowMeAgain = false;

            // ShowTaskDialog returns a nullable result, and both null and false count as No. Only
            // Yes goes on to turn off the local automatic backup through the task scheduler, and
            // that result is returned.
            bool? isContinue = UtilityFunctions.ShowTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn,
                                  string.Empty, 1, false,
                                  out isNeverShowMeAgain);
            if (isContinue == null || (bool)isContinue == false)
            {
                return false;
            }
            else
            {
                return UtilityFunctions.TurnOffAutoBackup(TaskScheduler, AutoBackupType.LocalBackup);
            }
        }
        /// <summary>
        /// Create task dialog to ask the user for agreement to turn off the online backup. 
        /// </summary>
        /// <returns>True if the user agreed and the backup was turned off, otherwise false.</returns>
        public bool CreateOnlineBackupTurnOffTaskDialog()
        {
            string strHeading = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF_ONLINE_BACKUP);
            string strDescription = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_TURN_OFF_ONLINE_BACKUP_CAUTION);
            string strYesBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YES_TURN_OFF_ONLINE_BACKUP);
            string strNoBtn = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_TURN_OFF_ONLINE_BACKUP);
            bool isNeverShowMeAgain = false;

            // Same flow as the local turn-off dialog, but it turns off the online automatic
            // backup.
            bool? isContinue = UtilityFunctions.ShowTaskDialog(strHeading, strDescription, strYesBtn, strNoBtn,
                                  string.Empty, 1, false,
                                  out isNeverShowMeAgain);
            if (isContinue == null || (bool)isContinue == false)
            {
                return false;
            }
            else
            {
                return UtilityFunctions.TurnOffAutoBackup(TaskScheduler, AutoBackupType.OnlineBackup);
            }
        }

        #endregion //Wizard Button Event Handlers

        #region "Utility Functions"

        /// <summary>
        /// Initializes the wizard pages depending upon the wizard type.
        /// </summary>
        private bool PreStart(TaskStatus status, string baseFileName)
        {
            // Returns false only on a COMException or when the new job data is null; other
            // exceptions reach Start's caller.
            bool isValidated = true;
            try
            {
                // Initialize variables
                READ_DATA_TYPES eDataType = READ_DATA_TYPES.RD_DEFAULT;
                string strConfigFileName = string.Empty;
                
                // Smart backup content collection in the main window is stopped while the status
                // page is still registered, before the page set is cleared.
                if (pages.ContainsKey(WizardPage.SmartBackup_Status))
                {
                    WindowMain mainWindow = (WindowMain)((Application)EllemexApplication.Current).MainWindow;
                    if (mainWindow != null)
                    {
                        mainWindow.StopCollectSmartBackupContents();
                    }
                }
                // Clear pages and settings
                pages.Clear();
                // The old job data is released as a COM object and replaced after the pages are
                // cleared, so the new pages and the new job data start together.
                UtilityFunctions.DisposeCOMObject(wizardData);
                wizardData = null;
                buttonFilesView.Visibility = Visibility.Collapsed;
                wizardData = new JobData();
                if (wizardData == null)
                {
                    return isValidated = false;
                }

                // The flag behind IsDoubleClicked is set for any TaskJob start that has a file
                // name. The mode switches to Update only for a .nji extension, compared without
                // regard to case: 'Job.NJI' qualifies and 'Job.txt' does not.
                if (!String.IsNullOrEmpty(baseFileName) && status == TaskStatus.TaskJob)
                {
                    string ext = System.IO.Path.GetExtension(baseFileName);

                    //a job file opens the wizard in update mode
                    if (string.Compare(ext, ".nji", true) == 0)
                    {
                        // Options must be set before Start, because this line and the checks below
                        // dereference it.
                        Options.Mode = WizardMode.Update;
                    }

                    _isDoubleClicked = true;
                }

                #region Category backup
                if (WizardType == WizardType.Backup_Categories)
                {
                    // Category backup runs the file backup wizard with IsCategoryBackup set, so
                    // from here on WizardType reads Backup_File.
                    WizardType = WizardType.Backup_File;
                    ExtraData.IsCategoryBackup = true;
                }
                else
                {
                    ExtraData.IsCategoryBackup = false;
                }
                #endregion

                // Load wizard pages depending upon wizard type
                if (WizardType == WizardType.Backup_File)
                {
                    // Copy and Update read the given job file, and New reads the file backup
                    // template. The data type becomes the file backup config type only when no
                    // file name was given, so Copy with 'Job.nji' loads with RD_DEFAULT, and New
                    // with no name loads FileBackupTemplateFile.nji as a config file.
                    if (Options.Mode == WizardMode.Copy ||
                        Options.Mode == WizardMode.Update)
                    {
                        strConfigFileName = baseFileName;
                    }
                    else
                    {
                        strConfigFileName = GetConfigFileName();
                    }

                    if (String.IsNullOrEmpty(baseFileName))
                    {
                        eDataType = READ_DATA_TYPES.RD_READ_CONFIG_FILE_BACKUP;
                    }
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.Restore_FileAndDrive)
                {
                    isValidated = LoadWizardPages(status);
                    if (isValidated && (pages[WizardPage.Restore_SourceSelection] as RestoreSourceSelection) != null)
                    {
                        // The chosen backup file is handed to the source selection page only when
                        // the pages loaded and a file name was given; this type loads no job data
                        // below.
                        if (!String.IsNullOrEmpty(baseFileName))
                        {
                            (pages[WizardPage.Restore_SourceSelection] as RestoreSourceSelection).BackupFilePath = baseFileName;
                        }
                    }
                }
                else if (WizardType == WizardType.Restore_File || WizardType == WizardType.Restore_Drive)
                {
                    // The file or drive restore started on its own reads its restore template.
                    eDataType = (WizardType == WizardType.Restore_File) ? READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_FILE : READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_DRIVE;
                    // File and drive restore always read their template and ignore baseFileName.
                    strConfigFileName = GetConfigFileName();
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.Backup_Drive)
                {
                    // Drive backup uses the same rules as file backup: Copy or Update read the
                    // given file, and only an empty name selects the drive backup config type.
                    if (String.IsNullOrEmpty(baseFileName))
                    {
                        eDataType = READ_DATA_TYPES.RD_READ_CONFIG_DRIVE_BACKUP;
                    }
                    if (Options.Mode == WizardMode.Copy ||
                        Options.Mode == WizardMode.Update)
                    {
                        strConfigFileName = baseFileName;
                    }
                    else
                    {
                        strConfigFileName = GetConfigFileName();
                    }
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.Create_BootableDisc)
                {
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.CreateStandaloneSyncClient)
                {
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.VerifyBackup)
                {
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.Sync_CreateNew)
                {
                    // Sync follows the same file and data-type rules as the backup types.
                    if (String.IsNullOrEmpty(baseFileName))
                    {
                        eDataType = READ_DATA_TYPES.RD_READ_CONFIG_SYNC_FILE;
                    }
                    if (Options.Mode == WizardMode.Copy ||
                        Options.Mode == WizardMode.Update)
                    {
                        strConfigFileName = baseFileName;
                    }
                    else
                    {
                        strConfigFileName = GetConfigFileName();
                    }
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.AutoBackup)
                {
                    eDataType = READ_DATA_TYPES.RD_READ_CONFIG_SMART_BACKUP;
                    // Update with a file uses that file, and everything else uses the local auto
                    // backup job file. A None type becomes LocalBackup, while OnlineBackup
                    // switches to the online data type and file and ignores baseFileName.
                    if (Options.Mode == WizardMode.Update&& ! String.IsNullOrEmpty(baseFileName))
                    {
                        strConfigFileName = baseFileName;
                    }
                    else
                    {
                        strConfigFileName = VersionControl.LocalAutobackupJobFileName;
                    }
                    if (this.AutoBackupType == AutoBackupType.None)
                    {
                        this.AutoBackupType = AutoBackupType.LocalBackup;
                    }
                    else if (this.AutoBackupType == AutoBackupType.OnlineBackup)
                    {
                        eDataType = READ_DATA_TYPES.RD_READ_CONFIG_ONLINE_BACKUP;
                        strConfigFileName = VersionControl.OnlineAutobackupJobFileName;
                    }
                    isValidated = LoadWizardPages(status);
                }
                else if (WizardType == WizardType.Manage_Backup)
                {
                    WindowMain mainWindow = (((Application)EllemexApplication.Current).MainWindow as WindowMain);
                    // Manage backup hands over to the main window's job view and loads no pages,
                    // leaving isValidated true.
                    mainWindow.NavigateToJob();
                }

                if (isValidated)
                {
                    // Load wizard data for wizard configration files
                    if (status == TaskStatus.TaskJob ||
                        WizardType != WizardType.AutoBackup)
                    {

                        // Job data is loaded here for every type except the four that start from
                        // their own page, and for auto backup only on a TaskJob start. Other auto
                        // backup starts load inside LoadWizardPages or ActivateOnlineBackup.
                        if (WizardType != WizardType.Create_BootableDisc && WizardType != WizardType.CreateStandaloneSyncClient
                            && WizardType != WizardType.VerifyBackup && WizardType != WizardType.Restore_FileAndDrive)
                        {
                            wizardData.Load(eDataType, strConfigFileName, false, true);
                        }
                    }

                    if (Options.Mode == WizardMode.New ||
                        Options.Mode == WizardMode.Copy)
                    {
                        // New and Copy clear the job status and actual data size, so the job
                        // starts with no status and a zero size even when copied from an existing
                        // job.
                        wizardData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTATUS, JobStatus.eJobNoStatus);
                        wizardData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUALDATASIZE, 0);
                    }

                    // The info bar template is set only after a successful start.
                    UserControlInfoBar.SetTemplate();
                }
            }
            catch (COMException)
            {
                // A COM failure anywhere above marks the start as failed, and Start then returns
                // without showing a page.
                isValidated = false;
            }
            return isValidated;
        }
        
        /// <summary>
        /// Start the wizard
        /// </summary>
        public void Start(TaskStatus  status, string fileName)
        {            
            // Initialize variables for the new backup, etc.
            if (Options.IsStartNew)
            {
                // Without IsStartNew, the pages and current page from the previous run are reused;
                // they are only reloaded and shown again.
                if (!PreStart(status, fileName))
                {
                    return;
                }
            }
            if (CurrentPage != null)
            {
                // LoadData runs before Navigate, so the page shows the job data PreStart loaded.
                CurrentPage.LoadData();
                framePages.Navigate(CurrentPage as Page);
            }
        }

        /// <summary>
        /// Add the given paths to the source paths of the file backup and show the source selection page
        /// </summary>
        /// <param name="newPaths"></param>
        public void Start(TaskStatus status, Array newPaths)
        {
            // A null or empty array returns before anything changes.
            if (newPaths == null || newPaths.Length == 0)
            {
                return;
            }

            // When continuing an existing session, the paths already selected on the file source
            // page come first, followed by the new ones. This method removes no duplicates:
            // selected A plus new A and B adds A, A, B to the collection.
            List<string> newPathsNoExpand = new List<string>();
            //If is selected none files, only copy backup job config file or want to start a new backup.
            if (Options.IsStartNew)
            {
                // A new session rebuilds the pages through PreStart with no file name, so only the
                // new paths are added.
                if (!PreStart(status, string.Empty))
                {
                    return;
                }
            }
            else
            {
                //Shell files selection page.
                var pageFileSourceSelection = pages[WizardPage.Backup_FileSourceSelection] as PageFileSourceSelection;
                if (pageFileSourceSelection != null)
                {
                    var arySelectedPaths = pageFileSourceSelection.GetSelectedFilesPath();
                    if (arySelectedPaths != null)
                    {
                        newPathsNoExpand.AddRange(arySelectedPaths);
                    }
                }
            }

            // Every element must be a string, because Cast throws InvalidCastException for any
            // other type.
            var updatePaths = newPaths
                .Cast<string>()
                .Select(path => path);
            if (updatePaths != null)
            {
                newPathsNoExpand.AddRange(updatePaths);
            }

            INBCollection bcCollection = new NBCollection();

            foreach (string path in newPathsNoExpand)
            {
                bcCollection.Add(path);
            }

            // The collection becomes the job's source path collection, and the local collection is
            // then released with DisposeCOMObject.
            wizardData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, bcCollection);

            UtilityFunctions.DisposeCOMObject(bcCollection);

            // The file source page is made current and its IsDataLoaded flag reset before
            // LoadData, so it is loaded again from the new paths. This requires the file backup
            // pages to be registered.
            currentPage = pages[WizardPage.Backup_FileSourceSelection];
            currentPage.IsDataLoaded = false;
            currentPage.LoadData();
            framePages.Navigate(currentPage as Page);
        }

        /// <summary>
        /// Load wizard pages
        /// </summary>
        /// <param name="status">Status of the job (e.g., Started, Idle, etc)</param>
        private bool LoadWizardPages(TaskStatus status)
        {
            // Always returns true. It registers the pages for WizardType, sets currentPage to the
            // first one and sets the title; a type with no branch registers nothing and leaves
            // currentPage as it was.
            bool isSuccess = true;

            // Load wizard pages depending upon wizard type
            if (WizardType == WizardType.Backup_File)
            {
                // The file backup source page receives the host through its constructor, while the
                // other pages receive it through WizardHost.
                pages.Add(WizardPage.Backup_FileSourceSelection, new PageFileSourceSelection(this));
                pages.Add(WizardPage.Backup_TargetSelection, new PageTargetSelection { WizardHost = this });
                pages.Add(WizardPage.Backup_Settings, new PageSettings { WizardHost = this });
                WizardPage page = WizardPage.Backup_FileSourceSelection;
                currentPage = pages[page];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_STRING);
            }
            else if (WizardType == WizardType.Backup_Drive)
            {
                pages.Add(WizardPage.Backup_DriveSourceSelection, new PageDriveSourceSelection { WizardHost = this });
                pages.Add(WizardPage.Backup_TargetSelection, new PageTargetSelection { WizardHost = this });
                pages.Add(WizardPage.Backup_Settings, new PageSettings { WizardHost = this });
                currentPage = pages[WizardPage.Backup_DriveSourceSelection];
                WizardPage page = WizardPage.Backup_DriveSourceSelection;
                currentPage = pages[page];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DRIVE_BACKUP_STRING);
            }
            else if (WizardType == WizardType.Restore_FileAndDrive)
            {
                // Restore_FileAndDrive registers RestoreDriveTargetSelection under
                // Restore_TargetSelection, whereas Restore_Drive below uses
                // PageDriveTargetSelection under the same key.
                pages.Add(WizardPage.Restore_SourceSelection, new RestoreSourceSelection { WizardHost = this });
                pages.Add(WizardPage.Restore_FileTargetSelection, new PageFileTargetSelection { WizardHost = this });
                pages.Add(WizardPage.Restore_TargetSelection, new RestoreDriveTargetSelection { WizardHost = this });
                currentPage = pages[WizardPage.Restore_SourceSelection];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_RESTORE_DRIVE);
            }
            else if (WizardType == WizardType.Restore_File)
            {
                // File restore uses its own pair of page keys and is the only type that shows the
                // Files view button from the start.
                pages.Add(WizardPage.WIZARDPAGE_FILE_SOURCE_SELECTION, new TalriZa.Restore.PageFileSourceSelection { WizardHost = this });
                pages.Add(WizardPage.WIZARDPAGE_DESTINATION_SELECTION, new PageFileTargetSelection { WizardHost = this });
                currentPage = pages[WizardPage.WIZARDPAGE_FILE_SOURCE_SELECTION];
                buttonFilesView.Visibility = Visibility.Visible;
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_RESTORE);
            }
            else if (WizardType == WizardType.Restore_Drive)
            {
                pages.Add(WizardPage.Restore_SourceSelection, new RestoreSourceSelection { WizardHost = this });
                pages.Add(WizardPage.Restore_FileTargetSelection, new PageFileTargetSelection { WizardHost = this });
                pages.Add(WizardPage.Restore_TargetSelection, new PageDriveTargetSelection { WizardHost = this });
                currentPage = pages[WizardPage.Restore_SourceSelection];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DRIVE_RESTORE);
            }
            else if (WizardType == WizardType.Create_BootableDisc)
            {
                pages.Add(WizardPage.CreateBootableDisc_TargetSelection, new PageCreateBootableDisc { WizardHost = this });
                currentPage = pages[WizardPage.CreateBootableDisc_TargetSelection];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_BOOTABLE_DISC);
            }
            else if (WizardType == WizardType.CreateStandaloneSyncClient)
            {
                pages.Add(WizardPage.CreateStandaloneSyncClient_TargetSelection, new PageCreateStandaloneSyncClient { WizardHost = this });
                currentPage = pages[WizardPage.CreateStandaloneSyncClient_TargetSelection];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CREATE_STANDALONE_SYNC_CLIENT);
            }
            else if (WizardType == WizardType.VerifyBackup)
            {
                pages.Add(WizardPage.Verify_Backup_SourceSelection, new PageVerifyBackup { WizardHost = this });
                currentPage = pages[WizardPage.Verify_Backup_SourceSelection];
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VERIFY_BACKUP);
            }
            else if (WizardType == WizardType.Sync_CreateNew)
            {
                pages.Add(WizardPage.CreateSync_FolderSelection, new PageFoldersSelection { WizardHost = this });
                pages.Add(WizardPage.CreateSync_Configurations, new SyncSettings { WizardHost = this });
                currentPage = pages[WizardPage.CreateSync_FolderSelection];
                textBlockTitle.Text = UtilityFunctions.LoadString("IDS_NEW_DATA_SYNCHRONIZATION");
            }
            else if (WizardType == WizardType.AutoBackup)
            {
                // Every auto backup start registers the options page first, and it is the default
                // first page.
                pages.Add(WizardPage.AutoBackup_Options, new PageAutoBackupOptions { WizardHost = this });
                
                WizardPage source = WizardPage.AutoBackup_Options;
                textBlockTitle.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AUTOBACKUP_STRING);
                // Started with no task (the top bar) it opens the online pages; a job keeps its type.
                if (status == TaskStatus.None)
                {
                    // A None status therefore always takes the online branch below, where it falls
                    // through to ActivateOnlineBackup.
                    this.AutoBackupType = AutoBackupType.OnlineBackup;
                }
                if (this.AutoBackupType == AutoBackupType.LocalBackup)
                {
                    // Stopped, configured or job-started local backups open on the status page
                    // with all three smart backup pages. A TaskJob start skips the load here,
                    // because PreStart loads the job file afterwards.
                    if (status == TaskStatus.TaskStop ||
                        status == TaskStatus.TaskConfigure ||
                        status == TaskStatus.TaskJob)
                    {
                        source = WizardPage.SmartBackup_Status;
                        READ_DATA_TYPES type = READ_DATA_TYPES.RD_READ_CONFIG_SMART_BACKUP;
                        string fileName = UtilityFunctions.GetUserNameWithJob(VersionControl.LocalAutobackupTaskName);

                        pages.Add(WizardPage.SmartBackup_Status, new PageSmartBackupStatus { WizardHost = this, TaskStatus = status });
                        pages.Add(WizardPage.SmartBackup_Target_Information, new PageSmartBackupTargetSelection { WizardHost = this });
                        pages.Add(WizardPage.SmartBackup_Settings, new PageSmartBackupSettings { WizardHost = this });
                        if (status != TaskStatus.TaskJob)
                        {
                            wizardData.Load(type, fileName, false, true);
                        }
                        currentPage = pages[source];
                    }
                }
                else if (this.AutoBackupType == AutoBackupType.OnlineBackup)
                {
                    if (status == TaskStatus.TaskStop ||
                        status == TaskStatus.TaskConfigure ||
                        status == TaskStatus.TaskJob)
                    {
                        source = WizardPage.OnlineBackup_Status;
                        if (status == TaskStatus.TaskConfigure)
                        {
                            // A configure start sets the stored online service password to an
                            // empty string.
                            this.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD, "");
                        }
                        READ_DATA_TYPES type = READ_DATA_TYPES.RD_READ_CONFIG_ONLINE_BACKUP;
                        string fileName = VersionControl.OnlineAutobackupJobFileName;

                        pages.Add(WizardPage.OnlineBackup_SelectData, new PageOnlineBackupSourceInfo { WizardHost = this });
                        pages.Add(WizardPage.OnlineBackup_LoginOnlineAccount, new PageOnlineBackupLoginAccount { WizardHost = this });
                        pages.Add(WizardPage.OnlineBackup_CreateOnlineAccount, new PageOnlineBackupCreateAccount { WizardHost = this });
                        pages.Add(WizardPage.OnlineBackup_Status, new PageOnlineBackupStatus { WizardHost = this });
                        pages.Add(WizardPage.OnlineBackup_SubscriptionSetting, new PageOnlineBackupSubscriptionSetting { WizardHost = this });
                        pages.Add(WizardPage.OnlineBackup_DeleteContent, new PageOnlineBackupDeleteContent { WizardHost = this });
                        #region Extrasetting
                        // The static filters are seeded once, as in ActivateOnlineBackup, before
                        // the online job file is loaded.
                        if (PageOnlineBackupStatus.FullBackupFilters == null)
                        {
                            PageOnlineBackupStatus page = pages[WizardPage.OnlineBackup_Status] as PageOnlineBackupStatus;
                            page.WizardHost.Data.LoadOnlineDefaultData();
                            PageOnlineBackupStatus.FullBackupFilters = page.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS) as IBackupFilters;                            
                        }
                        
                        #endregion
                        wizardData.Load(type, fileName, false, true);
                        currentPage = pages[source];
                    }
                    else
                    {
                        // Other statuses start on the options page, and ActivateOnlineBackup then
                        // moves on from it and may change currentPage.
                        currentPage = pages[source];
                        ActivateOnlineBackup();
                    }
                }
             }

            return isSuccess;
        }
        
        /// <summary>
        /// Get the template configuration file name for the current wizard type.
        /// </summary>
        /// <returns></returns>
        private String GetConfigFileName()
        {
            // Types without a template return an empty string.
            string strFileName = string.Empty;

            switch (WizardType)
            {
                case WizardType.Backup_File:
                    strFileName = "FileBackupTemplateFile.nji";
                    break;
                case WizardType.Backup_Drive:
                    strFileName = "DriveBackupTemplateFile.nji";
                    break;
                case WizardType.Sync_CreateNew:
                    strFileName = "SyncTemplateFile.nji";
                    break;
                case WizardType.Restore_File:
                    strFileName = "FileRestoreTemplateFile.nji";
                    break;
                case WizardType.Restore_Drive:
                    strFileName = "DriveRestoreTemplateFile.nji";
                    break;
                default:
                    break;
            }

            return strFileName;
        }

        /// <summary>
        /// Delete the template settings file and its numbered copies.
        /// </summary>
        /// <param name="strFileName"></param>
        private void SaveSettings(string strFileName)
        {
            // Delete any previous existing settings
            string strFilesFolder = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            // Deletes the named file in the files folder, then the copies numbered 0, 1 and so on,
            // stopping at the first name that does not exist. For 'SyncTemplateFile.nji', with
            // SyncTemplateFile.nji and SyncTemplateFile0.nji present, both are deleted and the
            // loop stops at the missing SyncTemplateFile1.nji. If the base file is absent, nothing
            // is deleted even when numbered copies exist.
            string strDestinationFilePath = System.IO.Path.Combine(strFilesFolder, strFileName);

            ulong count = 0;
            string fileExtension = System.IO.Path.GetExtension(strFileName);
            string name = System.IO.Path.GetFileNameWithoutExtension(strFileName);
            while (File.Exists(strDestinationFilePath))
            {
                File.Delete(strDestinationFilePath);
                string strCount = count.ToString();
                string strDestinationFilePath1 = name + strCount + fileExtension;

                strDestinationFilePath = System.IO.Path.Combine(strFilesFolder, strDestinationFilePath1);
                count++;
            }
        }

        /// <summary>
        /// Load navigated wizard page
        /// </summary>
        /// <param name="ePageId">the UID of the new page</param>
        /// <param name="isSideButton"></param>
        public void LoadSelectedPage(WizardPage ePageId, bool isSideButton)
        {
            // WizardPageNone is ignored. Side-button loads skip LoadData and leave GoToMainPage
            // unchanged, so the page is shown with the data it already holds.
            if (ePageId == WizardPage.WizardPageNone)
            {
                return;
            }

            IWizardPage newPage = pages[ePageId];
            if (newPage != null)
            {
                if (!isSideButton)
                {
                    newPage.LoadData();
                    GoToMainPage = false;
                }
                framePages.Navigate(newPage as Page);
            }
        }
        public Delegates.NavigationStatusChanged UpdateNavigationStatus { get; set; }
        #region Local Methods
        /// <summary>
        /// Deletes a job file by name from the preferences' files folder. An empty name does
        /// nothing, and every exception, COM or otherwise, is swallowed.
        /// </summary>
        private void DeleteJobFile(string jobFileName)
        {
            try
            {
                if (!String.IsNullOrEmpty(jobFileName))
                {
                    string strJobFileFrom = Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;

                    strJobFileFrom = System.IO.Path.Combine(strJobFileFrom, jobFileName);
                    System.IO.File.Delete(strJobFileFrom);
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {  
            }
            catch (System.Exception)
            {
            }
        }
      
        #endregion
        /// <summary>
        /// Returns false for an empty name or when the scheduler raises a COMException; otherwise
        /// it returns what the scheduler reports.
        /// </summary>
        private bool IsTaskExistInSchedular(string taskName)
        {
            try
            {
                if( string.IsNullOrEmpty(taskName) )
                {
                    return false;
                }
                if (TaskScheduler.IsTaskExist(taskName))
                {
                    return true;
                }
                return false;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }

        #endregion //Utility Functions

        #region IDisposable Members

        
        /// <summary>
        /// Implement IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            // call the Dispose
            Dispose(true);
            // Take yourself off of the finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code.Managed and unmanaged resources
        /// can be disposed.
        /// 
        /// If disposing equals false, the method has been called by the 
        /// runtime from inside the finalizer and we should not 
        /// reference other objects.Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Pages are disposed only on an explicit Dispose. The COM objects are released on both
            // paths and the fields cleared, so the lazy getters create fresh objects if the host
            // is used afterwards.
            if (disposing)
            {
                // Dispose all pages
                foreach (IWizardPage page in pages.Values)
                {
                    page.Dispose();
                }
            }

            UtilityFunctions.DisposeCOMObject(onlineService);
            UtilityFunctions.DisposeCOMObject(wizardData);
            UtilityFunctions.DisposeCOMObject(taskScheduler);
            UtilityFunctions.DisposeCOMObject(taskSchedulerElevated);
            onlineService = null;
            wizardData = null;
            taskScheduler = null;
            taskSchedulerElevated = null;

        }

        #endregion

        /// <summary>
        /// Event handler for the button click to shown content added to the session
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFilesView_Click(object sender, RoutedEventArgs e)
        {
            // The file restore source page switches between its explorer and search views
            // through the menu; its handlers are attached while the menu is open.
            TalriZa.Restore.PageFileSourceSelection restoreSourcePage = CurrentPage as TalriZa.Restore.PageFileSourceSelection;
            // The restore source page attaches its view handlers to this button before the menu
            // opens; contextMenuFilesView_Closed detaches them.
            if (restoreSourcePage != null)
            {
                restoreSourcePage.AddButtonDelegate(buttonFilesView);
            }
            buttonFilesView.ContextMenu.PlacementTarget = buttonFilesView;
            buttonFilesView.ContextMenu.IsOpen = true;
            // The offset shifts the menu left so its right edge lines up with the button, less 2
            // pixels. For a 200-wide menu on an 80-wide button, the offset is -(200 - 80 - 2) =
            // -118.
            buttonFilesView.ContextMenu.HorizontalOffset = -(buttonFilesView.ContextMenu.ActualWidth - buttonFilesView.ActualWidth - 2);
        }
        #region " Async Call Backs "

        private delegate bool HandleDriveFormatDelegate(
            DriveInfo targetDriveInfo, string strDriveLetter);

        private delegate void PreDriveFormatDelegate();

        private delegate void PostDriveFormatDelegate(LoadDrivesInfoResult result);

        private delegate void PreDriveConvertDelegate();

        private delegate void PostDriveConvertDelegate(LoadDrivesInfoResult result);

        /// <summary>
        /// Lets EnableMainWindow call itself again on the dispatcher thread.
        /// </summary>
        private delegate void EnableMainWindowDelegate(bool isEnable);

        /// <summary>
        /// Ignores both arguments and passes the host's own currentDriveInfo and
        /// strCurrentDriveLetter fields to the formatting helper.
        /// </summary>
        private bool HandleDriveFormatAfterConvert(DriveInfo targetDriveInfo, string strDriveLetter)
        {

            return UtilityFunctions.HandleformattingDriveEx(this, this.currentDriveInfo, this.strCurrentDriveLetter);
        }

        public void EnableMainWindow(bool isEnable)
        {
            // Called off the UI thread, it calls itself again synchronously through the
            // Dispatcher. On the UI thread, it sets IsEnabled on the application's main window
            // directly.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new EnableMainWindowDelegate(EnableMainWindow), isEnable);
            }
            else
            {
                ((Application)EllemexApplication.Current).MainWindow.IsEnabled = isEnable;
            }
        }

        private WindowWait waitWindow;

        //
        // CanExecuteBackCommand
        //
        private bool CanExecuteBackCommand()
        {
            // Backspace is enabled only while the current page lists a Back button.
            return CurrentPage.Buttons.ContainsKey(WizardButtonType.Back);
        }

        //
        // ExecutedBackCommand
        //
        private void ExecutedBackCommand()
        {
            // The Back handler's result is discarded.
            OnWizardBackButton();
        }

        private void pageWizardHost_Loaded(object sender, RoutedEventArgs e)
        {
            // Tooltips are set when the page finishes loading, once the button exists.
            LoadToolTips();
        }

        /// <summary>
        /// Loads the tool tip.
        /// </summary>
        private void LoadToolTips()
        {
            this.buttonFilesView.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_VIEW"));
        }

        public void SetViewButtonVisibility(Visibility viewButtonVisible)
        {
            // Lets pages show or hide the Files view button, alongside the host's own changes in
            // NavigatePage, Back and PreStart.
            this.buttonFilesView.Visibility = viewButtonVisible;
        }

        #endregion //Async Call Backs

        #region private
        //
        // contextMenuFilesView_Closed
        //
        private void contextMenuFilesView_Closed(object sender, RoutedEventArgs e)
        {
            // Mirrors buttonFilesView_Click: if the current page is still the restore source page,
            // it detaches that page's handlers from the button.
            TalriZa.Restore.PageFileSourceSelection restoreSourcePage = CurrentPage as TalriZa.Restore.PageFileSourceSelection;
            if (restoreSourcePage != null)
            {
                restoreSourcePage.RemoveButtonDelegate();
            }
        }
        #endregion
    }
}
