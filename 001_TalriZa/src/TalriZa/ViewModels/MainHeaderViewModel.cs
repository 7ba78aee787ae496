/*
 * Builds the main window's top menu as an observable list of MenuItemViewModel entries, each bound
 * to one of this class's ICommand properties. The constructor runs InitMenu once, and engine
 * properties and license checks decide which entries appear: Get Started, Tools, Options and Help,
 * in that order. Help holds a nested Web submenu whose four items share one command and each carry
 * a WebLinkId. The command handlers do their work elsewhere: through App.NBEngine, the burn engine
 * on App, the main WindowMain (wizards, image tool download) or modal dialogs owned by the main
 * window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TalriZa.AutoBackup;
using TalriZa.Commands;
using TalriZa.Wizard;
using NBEngineLib;
using TalriZa.Common;
using Ellemex.Framework.Wpf;
using System.Windows;
using System.Windows.Interop;
using TalriZa.GlobalOptions;
using TalriZa.Common.Helpers;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// MainHeaderViewModel is a commplex viewmodel that represents the instruments 
    /// of the BakcupAndRestoreWindows. It contains the main menu.
    /// </summary>
    public class MainHeaderViewModel : ViewModelBase
    {
        /// <summary>
        /// Building the menu here means MainMenuItems is filled before any view binds to it.
        /// </summary>
        public MainHeaderViewModel()
        {
            InitMenu();
        }

        /// <summary>
        /// The collection is observable, so a bound menu control shows entries that AddMenuItem
        /// appends later. Only this class can assign it, and InitMenu does so once.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> MainMenuItems
        {
            get;
            private set;
        }

        /// <summary>
        /// The new entry goes at the end of the top level, after Help, because InitMenu has already
        /// run by the time outside code can call this.
        /// </summary>
        public void AddMenuItem(string header, ICommand command)
        {
            MainMenuItems.Add(new MenuItemViewModel(header, command));
        }

        /// <summary>
        /// Init backup and restore menu
        /// </summary>
        private void InitMenu()
        {
            // The order of the Add calls below is the display order of the top-level menu.
            MainMenuItems = new ObservableCollection<MenuItemViewModel>();

            // add get started and tools menu
            if (App.NBEngine != null)
            {
                // The engine returns the property as an object, so it is unboxed to bool here; a
                // value of any other type would throw InvalidCastException.
                bool bShowGetStarted = ( bool )App.NBEngine.GetProperty( NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_IS_SHOW_GETTINGSTARTED );
                if ( bShowGetStarted )
                {
                    MainMenuItems.Add( new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_GET_STARTED" ), GetStartedCmd ) );
                }
            }

            //get BIU license limitation
            if ( !App.NBEngine.IsFeatureAllowed( NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_ShowToolsMenu, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION) )
            {
                // Tools is added only when IsFeatureAllowed returns false for the tools-menu
                // limitation with the restriction usage type.
                MainMenuItems.Add( CreateToolsMenu() );
            }

            // Options and Help are added without any engine or license condition.
            MainMenuItems.Add( new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_OPTION" ), OptionsCommand ) );
            MainMenuItems.Add( CreateHelpMenu() );
        }
        
        /// <summary>
        /// Help gets five children in display order: topics, manuals, online tutorial, the Web
        /// submenu and About. The parent itself is created with a null command.
        /// </summary>
        private MenuItemViewModel CreateHelpMenu()
        {
            IList<MenuItemViewModel> subHelpMenu = new List<MenuItemViewModel>();
            subHelpMenu.Add( new MenuItemViewModel( UtilityFunctions.LoadString("IDS_HELP_TOPICS"), HelpCommand ) );
            subHelpMenu.Add( new MenuItemViewModel( UtilityFunctions.LoadString("IDS_PRODUCT_MANUALS"), ManualsCommand ) );
            subHelpMenu.Add( new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_ONLINE_TUTORIAL" ), OnlineTutorialCommand ) );
            subHelpMenu.Add(CreateWebMenu() );
            subHelpMenu.Add( new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_ABOUT_ELLEMEX_TALRIZA" ), AboutCommand ) );

            MenuItemViewModel helpMenu = new MenuItemViewModel( UtilityFunctions.LoadString("IDS_HELP"),null );
            helpMenu.SetSubMenu(subHelpMenu);

            return helpMenu;
        }

        /// <summary>
        /// Create Web sub menu
        /// </summary>
        /// <returns></returns>
        private MenuItemViewModel CreateWebMenu()
        {
            // Web entries take their text from the engine's resource table rather than
            // UtilityFunctions. All four share OpenWebCommand, and the WebLinkId given as the
            // third argument is the value OpenWebPage expects as its parameter.
            MenuItemViewModel onWebMenu = new MenuItemViewModel( UtilityFunctions.LoadString("IDS_ELLEMEX_ON_WEB"),null);
            IList<MenuItemViewModel> subtMenu = new List<MenuItemViewModel>();
            subtMenu.Add( new MenuItemViewModel( App.NBEngine.LoadString( NBRES_RESID.NBRES_IDS_ELLEMEX_ONWEB_DOWNLOAD_PAGE ), OpenWebCommand, WebLinkId.WebLink_Download) );
            subtMenu.Add( new MenuItemViewModel( App.NBEngine.LoadString( NBRES_RESID.NBRES_IDS_DOWNLOAD_IMAGE_TOOL ), OpenWebCommand, WebLinkId.WebLink_Shop_BIU_N12ImageTool) );
            subtMenu.Add( new MenuItemViewModel( App.NBEngine.LoadString( NBRES_RESID.NBRES_IDS_ELLEMEX_ONWEB_SHOP ), OpenWebCommand, WebLinkId.WebLink_OnlineShop) );
            subtMenu.Add( new MenuItemViewModel( App.NBEngine.LoadString( NBRES_RESID.NBRES_IDS_DOWNLOAD_GPL_CODE ), OpenWebCommand, WebLinkId.WebLink_GPL) );
            onWebMenu.SetSubMenu(subtMenu);

            return onWebMenu;
        }

        /// <summary>
        /// Create Tools sub menu
        /// </summary>
        /// <returns></returns>
        private MenuItemViewModel CreateToolsMenu()
        {
            // Stays null when the advertisement check returns false, and in that case the image
            // tool entry is left out of the Tools submenu.
            MenuItemViewModel imagecreationMenuItem = null;
            // Two checks are made on the same limitation. The advertisement usage decides whether
            // the entry exists at all, and the restriction usage decides which of the two variants
            // is built.
            if( App.NBEngine.IsFeatureAllowed(
                NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT) )
            {
                if ( App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION) )
                {
                    // The restricted variant passes an extra icon file, imgUpgrade.ico, next to
                    // the 32x32 image. CreateImageToolDisc repeats the same restriction check when
                    // the entry is clicked.
                    imagecreationMenuItem = new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_CREATE_IMAGE_TOOL_DISC" ), CreateImageToolDiscCommand, UtilityFunctions.LoadString( "IDS_CREATE_IMAGE_TOOL_DISC_DESC" ), "imgCreateImageToolDisc32x32.png", "imgUpgrade.ico", null);
                }
                else
                {
                    //does not display the special image
                    imagecreationMenuItem = new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_CREATE_IMAGE_TOOL_DISC" ), CreateImageToolDiscCommand, UtilityFunctions.LoadString( "IDS_CREATE_IMAGE_TOOL_DISC_DESC" ), "imgCreateImageToolDisc32x32.png", null);
                }
            }

            // These three entries are added unconditionally, so the Tools submenu always has three
            // or four children.
            var syncCreationMenuItem = new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_CREATE_DATA_SYNC_CLIENT" ), CreateSyncToolCommand, UtilityFunctions.LoadString( "IDS_CREATE_DATA_SYNC_CLIENT_DESC" ), "imgCreateSyncToolMedia32x32.png", null);
            var eraseDiscMenuItem = new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_ERASE_DISC" ), EraseDiscCommand, UtilityFunctions.LoadString( "IDS_ERASE_DISC_DESC" ), "imgEraseDisc32x32.png", null);
            var discInfoMenuItem = new MenuItemViewModel( UtilityFunctions.LoadString( "IDS_DISC_INFO" ), DiscInfoCommand, UtilityFunctions.LoadString( "IDS_DISC_INFO_DESC" ), "imgDiscInfo32x32.png", null);

            IList<MenuItemViewModel> subtMenu = new List<MenuItemViewModel>();
            if( imagecreationMenuItem != null )
            {
                subtMenu.Add( imagecreationMenuItem );
            }
            subtMenu.Add( syncCreationMenuItem );
            subtMenu.Add( eraseDiscMenuItem );
            subtMenu.Add( discInfoMenuItem );

            // The Tools parent has a null command and only carries the submenu.
            MenuItemViewModel toolsMenuItem = new MenuItemViewModel( UtilityFunctions.LoadString("IDS_TOOLS"), null);
            toolsMenuItem.SetSubMenu(subtMenu);
            return toolsMenuItem;
        }

        /// <summary>
        /// Add test Menu
        /// </summary>
        [Conditional("DEBUG")]
        private void AddTestMenu()
        {
            // Because of the Conditional attribute, calls to this method are compiled only when
            // DEBUG is defined. It appends a "test" submenu wired to the restore, verify and
            // upgrade handlers, placed after whatever InitMenu added.
            var restoreFileMenuItem = new MenuItemViewModel(UtilityFunctions.LoadString("IDS_RESTORE_FILE"), RestoreFileCommand);
            var restoreDriveMenuItem = new MenuItemViewModel(UtilityFunctions.LoadString("IDS_RESTORE_DRIVE"), RestoreDriveCommand);
            var verifyMenuItem = new MenuItemViewModel(UtilityFunctions.LoadString("IDS_VERIFY"), VerifyBackupCommand);
            var upgradeMenuItem = new MenuItemViewModel(UtilityFunctions.LoadString("IDS_UPGRADE"), UpgradeCommand);

            IList<MenuItemViewModel> subtMenu = new List<MenuItemViewModel>();
            subtMenu.Add(restoreFileMenuItem);
            subtMenu.Add(restoreDriveMenuItem);
            subtMenu.Add(verifyMenuItem);
            subtMenu.Add(upgradeMenuItem);

            MenuItemViewModel testMenu = new MenuItemViewModel("test", null);
            testMenu.SetSubMenu(subtMenu);

            MainMenuItems.Add(testMenu);
        }

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand, so every menu entry gets
        /// its own instance and no command state is shared between reads. The paired can-execute
        /// methods in this class all return true.
        /// </summary>
        public ICommand GetStartedCmd
        {
            get { return new DelegateCommand(ShowGetStarted, CanExecute); }
        }

        public ICommand OptionsCommand
        {
            get { return new DelegateCommand(OpenOptions, CanExecute); }
        }

        public ICommand HelpCommand
        {
            get { return new DelegateCommand(OpenHelpFile, CanExecute); }
        }

        public ICommand ManualsCommand
        {
            get { return new DelegateCommand(OpenProductManual, CanExecute); }
        }

        public ICommand OnlineTutorialCommand
        {
            get { return new DelegateCommand(OpenOnlineTutorial, CanExecute); }
        }

        public ICommand AboutCommand
        {
            get { return new DelegateCommand(DisplayAboutBox, CanExecute); }
        }

        /// <summary>
        /// Uses the generic DelegateCommand so that the object parameter a menu item supplies
        /// reaches OpenWebPage and CanExcuteWeb.
        /// </summary>
        public ICommand OpenWebCommand
        {
            get { return new DelegateCommand<object>(OpenWebPage, CanExcuteWeb); }
        }

        public ICommand EraseDiscCommand
        {
            get { return new DelegateCommand(EraseDisc, CanEraseDisc); }
        }

        /// <summary>
        /// Nothing happens when App has no burn engine. A NotSupportedException raised while
        /// showing the erase dialog is caught and ignored, so the click then ends with no message.
        /// </summary>
        public void EraseDisc()
        {
            try
            {
                var app = EllemexApplication.Current as App;
                if (app.BurnEng != null)
                {
                    app.BurnEng.ShowEraseDiscDialog();
                }
            }
            catch (NotSupportedException)
            {
            }
        }

        public ICommand DiscInfoCommand
        {
            get { return new DelegateCommand(DiscInfo, CanDiscInfo); }
        }

        /// <summary>
        /// Same pattern as EraseDisc, but for the disc information dialog.
        /// </summary>
        public void DiscInfo()
        {
            try
            {
                var app = EllemexApplication.Current as App;
                if (app.BurnEng != null)
                {
                    app.BurnEng.ShowDiscInfoDialog();
                }
            }
            catch (NotSupportedException)
            {
            }
        }

        /// <summary>
        /// The parameter is unboxed directly to WebLinkId, so it must be that enum type; null or
        /// any other type throws at this cast.
        /// </summary>
        public void OpenWebPage(object parameter)
        {
            var linkId = (WebLinkId)parameter;
            Utils.LaunchLink(linkId);
        }

        public ICommand CreateImageToolDiscCommand
        {
            get { return new DelegateCommand(CreateImageToolDisc, CanCreateImageToolDisc); }
        }

        /// <summary>
        /// When the restriction check returns true, the engine is cast to IUpgrade and its upgrade
        /// dialog is shown. Otherwise the main window, cast to WindowMain, starts the image tool
        /// download. These two outcomes line up with the two menu variants built in
        /// CreateToolsMenu.
        /// </summary>
        public void CreateImageToolDisc()
        {
            //get restriction feature
            if( App.NBEngine.IsFeatureAllowed(
                NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia,
                NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION) )
            {
                //Popup upgrade dialog panel
                IUpgrade upgrade = (IUpgrade)App.NBEngine;
                upgrade.ShowUpgrade();
            }
            else
            {
                WindowMain mainWin = EllemexApplication.Current.MainWindow as WindowMain;
                mainWin.LaunchImageToolDownload();
            }
        }

        public ICommand CreateSyncToolCommand
        {
            get { return new DelegateCommand(CreateSyncTool, CanCreateSyncTool); }
        }

        public void CreateSyncTool()
        {
            // Starts the standalone sync client wizard with no task status and an empty file name.
            StartWizard( WizardType.CreateStandaloneSyncClient, TaskStatus.None, string.Empty);
        }

        #region commands
        //RestoreFileCommand is a runtime category command
        public ICommand RestoreFileCommand
        {
            get { return new DelegateCommand(RestoreFile, CanRestoreFile); }
        }

        private void RestoreFile()
        {
            // Passes null as the file name, where the other wizard starters in this class pass
            // string.Empty.
            this.StartWizard( WizardType.Restore_File, TaskStatus.None, null );
        }

        /// <summary>
        /// determine whether the command is valid
        /// if return false, it not execute
        /// </summary>
        /// <returns></returns>
        private bool CanRestoreFile()
        {
            return true;
        }
        
        //RestoreDriveCommand is a runtime category command
        public ICommand RestoreDriveCommand
        {
            get { return new DelegateCommand(RestoreDrive, CanRestoreDrive); }
        }

        public void RestoreDrive()
        {
            this.StartWizard(WizardType.Restore_Drive, TaskStatus.None, string.Empty);
        }

        private bool CanRestoreDrive()
        {
            return true;
        }
        /// <summary>
        /// determine whether the command is valid
        /// if return false, it not execute
        /// </summary>
        /// <returns></returns>
        private bool CanBackupJobOverview()
        {
            return true;
        }


        //VerifyBackupCommand is a runtime category command
        public ICommand VerifyBackupCommand
        {
            get { return new DelegateCommand(VerifyBackup, CanVerifyBackup); }
        }

        private void VerifyBackup()
        {
            this.StartWizard(WizardType.VerifyBackup, TaskStatus.None, string.Empty);
        }

        private bool CanVerifyBackup()
        {
            return true;
        }

        //Upgrade CommandIt's a runtime category command
        public ICommand UpgradeCommand
        {
            get { return new DelegateCommand(ShowUpgrade, CanExecute); }
        }

        private void ShowUpgrade()
        {
            // This is a direct cast, so an engine object that does not implement IUpgrade throws
            // InvalidCastException. DisplayAboutBox instead uses as with a null check.
            IUpgrade upgrade = (IUpgrade)App.NBEngine;
            upgrade.ShowUpgrade();
        }

        /// <summary>
        ///determine whether the command is valid.
        ///if return false, it not execute
        /// </summary>
        /// <returns></returns>
        private bool CanEraseDisc()
        {
            return true;
        }

        /// <summary>
        ///determine whether the command is valid.
        ///if return false, it not execute
        /// </summary>
        /// <returns></returns>
        private bool CanDiscInfo()
        {
            return true;
        }

        private bool CanExecute()
        {
            return true;
        }

        private bool CanExcuteWeb(object parameter)
        {
            return true;
        }

        private bool CanCreateImageToolDisc()
        {
            return true;
        }

        /// <summary>
        ///determine whether the command is valid.
        ///if return false, it not execute
        /// </summary>
        /// <returns></returns>
        private bool CanCreateSyncTool()
        {
            return true;
        }
        #endregion
        private void ShowGetStarted()
        {
            // WindowInteropHelper returns a zero handle when the main window has no Win32 window
            // yet. The handle is passed to the engine as an int, together with the value 1.
            IntPtr handle = new WindowInteropHelper(EllemexApplication.Current.MainWindow).Handle;
            App.NBEngine.ShowGettingStartted(1, (int)handle);
        }

        private void OpenOptions()
        {
            // The dialog is modal and owned by the main window, so ShowDialog blocks until the
            // options window closes and the dialog stays above the main window.
            var dialog = new WindowGlobalOptions();
            dialog.Owner = EllemexApplication.Current.MainWindow;
            dialog.ShowDialog();
        }

        /// <summary>
        /// display about box.
        /// </summary>
        public void DisplayAboutBox()
        {
            //If plugin is loaded, then hide splash screen first
            //Because if we don't hide the splash screen first,
            //Aboutbox will be hidden by splash screen.
            IUpgrade upgrade = App.NBEngine as IUpgrade;

            //AboutBox has some dependencies with Core engine, 
            //so we want to hide the splash screen before constructing the AboutBox
            if (upgrade != null)
            {
                upgrade.HideSplashScreen();
            }

            // Like the options dialog, the about box is modal and owned by the main window, so
            // this method returns only after the box is closed.
            Window mainWin = EllemexApplication.Current.MainWindow;
            WindowAboutBox aboutBox = new WindowAboutBox();
            aboutBox.Owner = mainWin;
            aboutBox.ShowDialog();
        }

        private void OpenProductManual()
        {
            try
            {
                // The language property comes back as an object, and "as string" gives null for
                // any other type. string.Format then writes null as empty text, giving
                // EllemexTalriZa_.pdf, which fails the exists check and falls back to the download
                // link.
                string cultureName = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_APPLICATION_LANGUAGE) as string;
                string AppPath = System.Windows.Forms.Application.StartupPath;

                //EllemexTalriZa_en-us.pdf
                string launchFile = Path.Combine(AppPath, string.Format("{0}_{1}.pdf", "EllemexTalriZa", cultureName));

                // A missing file sends the user to the download page rather than raising an error.
                // A COMException from the engine, or an ArgumentException from building the path
                // (for example invalid path characters), is swallowed, and then nothing is shown.
                if (File.Exists(launchFile))
                {
                    Utils.StartProcess(launchFile);
                }
                else
                {   //if we don't have product manual,we open product download link on web
                    Utils.LaunchLink(WebLinkId.WebLink_Download);
                }
            }
            catch (COMException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        private void OpenHelpFile()
        {
            try
            {
                // File.Exists returns false for a null path, so a help path property that is not a
                // string leads to the not-found message instead of an exception.
                string helpFile = App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_HELPFILE_PATH) as string;

                if (File.Exists(helpFile))
                {
                    Utils.StartProcess(helpFile);
                }
                else
                {   
                    //prompt that help isn't found
                    string message = UtilityFunctions.LoadString("IDS_HELP_NOT_FOUND");
                    // Unlike the product manual, a missing help file has no web fallback. The user
                    // gets a message box titled with the application title.
                    CustomMessageBox.Show(message, App.AppTitle);
                }
            }
            catch (COMException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        private void OpenOnlineTutorial()
        {
            Utils.LaunchLink(WebLinkId.WebLink_BIU_Tutorials);
        }

        /// <summary>
        /// start specified wizard
        /// </summary>
        /// <param name="type">specify wizard type</param>
        /// <param name="status">specify wizard status</param>
        /// <param name="fileName">specify file name</param>
        private void StartWizard(WizardType type, TaskStatus status, string fileName)
        {
            // Every wizard launch in this class goes through here to the main WindowMain, which
            // receives the type, status and file name unchanged. The cast uses "as", so the main
            // window must be a WindowMain.
            WindowMain mainWin = Ellemex.Framework.Wpf.EllemexApplication.Current.MainWindow as WindowMain;
            mainWin.StartWizard(type, status, fileName);
        }
    }
}
