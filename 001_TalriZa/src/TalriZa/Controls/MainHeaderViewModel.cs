/*
 * Builds and maintains the application's header bar: the title text and icon of the current view,
 * the visibility of the market, upgrade, browse and know-how buttons, and a menu of cloud account,
 * store product, tools and help entries. State changes arrive as event aggregator events and cloud
 * notifications, and the header reacts on the UI thread by rebuilding the cloud submenu, toggling
 * visibility flags or clearing views. Menu entries and buttons hold DelegateCommand objects whose
 * handlers open dialogs, launch web addresses or navigate through ViewController. Browsing a local
 * backup file is the longest path: the file name is checked, then an order is queued on a lazily
 * created processing factory. A worker then parses the file, and the completion handlers close the
 * wait window and either show an error or open the restore sources view.
 */
namespace TalriZa.Controls
{
    using Burn;

    using GlobalOptions;

    using Infrastructure;
    using Infrastructure.CommonUtility;
    using Infrastructure.Events;
    using Infrastructure.Interface;
    using Infrastructure.Models;
    using Infrastructure.EllemexAPIWrapper;
    using Infrastructure.Threads;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.ServiceLocation;

    using Modules.Backup.Helpers;
    using Modules.Restore.Models;

    using Ellemex.License;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using BIUCore;
    using BIUCore.Cloud;
    using BIUCore.Core;
    using BIUCore.Error;
    using BIUCore.Models;

    using LocalFileRestore;

    using NLogger;
    using Theme;
    using Theme.CustomControl;

    using Utilities;
    using Utilities.Common;
    using Utilities.Extensions;
    using Utilities.Generation;

    using Alphaleonis.Win32.Filesystem;

    using AnalyticsHelper = Common.AnalyticsHelper;
    using CloudHelper = Common.CloudHelper;
    using CloudNotifyEventArgs = ViewModels.CloudNotifyEventArgs;
    using UpgradeSettingInfo = Models.UpgradeSettingInfo;
    using WindowWait = Common.WindowWait;

    /// <summary>
    /// MainHeaderViewModel
    /// </summary>
    public class MainHeaderViewModel : ViewModelBase
    {
        /// <summary>
        /// Decides whether the next change of IsLiveGuideChecked came from the user (true) or from
        /// the guide callback (false); the setter resets it to true after every assignment, so a
        /// false value affects only one set.
        /// </summary>
        private bool isLiveGuideChangeByUser = true;
        /// <summary>
        /// Top-level cloud account entry, created in InitMenuItems only when the build is not
        /// freemium; UpdateCloudMenu rewrites its header and submenu in place and throws if it is
        /// still null.
        /// </summary>
        private MenuItem _cloudMenu;
        /// <summary>
        /// Backing field of the lazily created Instance; nothing here prevents other instances from
        /// being made through the public constructor.
        /// </summary>
        private static MainHeaderViewModel _instanse;
        /// <summary>
        /// Starts as the localized home title and is replaced by each view's description in
        /// CurrentViewUpdated.
        /// </summary>
        private string description = ResourceProvider.LoadString("IDS_HOME");
        private System.Windows.Media.ImageSource headerIcon;
        private bool isHomeBtnEnabled = true;
        private bool isMarketBtnEnabled = true;
        private Visibility marketVisibility;
        /// <summary>
        /// Stays collapsed until a CheckNewVersionEvent reports that a newer version exists.
        /// </summary>
        private Visibility upgradeVisibility = Visibility.Collapsed;
        private bool isLiveGuideChecked;
        /// <summary>
        /// Set once from the know-how plus validity check in InitKnowHowPlusMenu.
        /// </summary>
        private Visibility ellemexKnowHowPlusVisibility = Visibility.Collapsed;

        /// <summary>
        /// Event Aggregator instance
        /// </summary>
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Top-level header menu; entries are appended in InitMenuItems in display order: store
        /// products, cloud account, tools, help.
        /// </summary>
        private ObservableCollection<MenuItem> menuItems = new ObservableCollection<MenuItem>();

        /// <summary>
        /// Created on the first BookAnOrder call and reused for every later browse-local order.
        /// </summary>
        private IOrderProcessingFactory _restoreOderFactory;

        /// <summary>
        /// Shown only while the current view is RestoreSourcesViewEX; CurrentViewUpdated collapses
        /// it for every other view.
        /// </summary>
        private Visibility browseVisibility = Visibility.Collapsed;

        /// <summary>
        /// Sign in command
        /// </summary>
        public ICommand SignInCommand { get; private set; }

        /// <summary>
        /// the command to goto home page
        /// </summary>
        public ICommand HomeCommand { get; private set; }

        /// <summary>
        /// About Command
        /// </summary>
        public ICommand AboutCommand { get; private set; }

        /// <summary>
        /// Open Ellemex Know How Command
        /// </summary>
        public ICommand EllemexKnowHowCommand { get; private set; }

        /// <summary>
        /// Open Feedback Page Command
        /// </summary>
        public ICommand FeedbackCommand { get; private set; }

        /// <summary>
        /// Open Online Tutorial Command
        /// </summary>
        public ICommand OpenOnlineTutorialCommand { get; private set; }

        /// <summary>
        /// Sign out Command
        /// </summary>
        public ICommand SignOutCommand { get; private set; }

        /// <summary>
        /// Manage Account Command
        /// </summary>
        public ICommand ManageAccountCommand { get; private set; }

        /// <summary>
        /// Upgrade Command
        /// </summary>
        public ICommand UpgradeCommand { get; private set; }

        /// <summary>
        /// Options Command
        /// </summary>
        public ICommand OptionsCommand { get; private set; }

        /// <summary>
        /// The command used to open sync module
        /// </summary>
        public ICommand SyncCommand { get; private set; }

        /// <summary>
        /// The command used to open mobile bakcup
        /// </summary>
        public ICommand MobileBackupCommand { get; private set; }

        /// <summary>
        /// The command used to open restore module
        /// </summary>
        public ICommand RestoreCommand { get; private set; }

        /// <summary>
        /// Command of erase current disc
        /// </summary>
        public ICommand EraseDiscCommand { get; private set; }

        /// <summary>
        /// Command of showing current disc info
        /// </summary>
        public ICommand DiscInfoCommand { get; private set; }

        /// <summary>
        /// Opens the browse type selection by setting IsOpenBrowseSelect to true.
        /// </summary>
        public ICommand SelectBrowseTypeCommand { get; private set; }

        /// <summary>
        /// Lets the user pick a backup file from disk and start loading it through OnBrowseLocal.
        /// </summary>
        public ICommand BrowseLocalCommand { get; private set; }

        /// <summary>
        /// Command for opening Ellemex product list
        /// </summary>
        public ICommand OpenEllemexProductCommand { get; private set;}

        /// <summary>
        /// Open Privacy Command
        /// </summary>
        public ICommand OpenPrivacyCommand { get; private set; }

        /// <summary>
        /// Open TermsOfService Command
        /// </summary>
        public ICommand OpenTermsOfService { get; private set; }

        /// <summary>
        /// Command of check update
        /// </summary>
        public ICommand CheckUpdateCommand { get; private set; }

        /// <summary>
        /// Command of openning Ellemex store url
        /// </summary>
        public ICommand OpenEllemexStoreCommand { get; private set; }

        /// <summary>
        /// Instance of MainHeaderViewModel
        /// </summary>
        public static MainHeaderViewModel Instance
        {
            get
            {
                // Creates the shared instance on first access; later reads return the same object,
                // whose constructor has already subscribed to events and built the menu.
                if (_instanse == null)
                {
                    _instanse = new MainHeaderViewModel();
                }

                return _instanse;
            }
        }

        /// <summary>
        /// Current description
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                // The setters below raise PropertyChanged on every assignment, even when the new
                // value equals the old one; only IsLiveGuideChecked compares first.
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Current view icon
        /// </summary>
        public ImageSource HeaderIcon
        {
            get
            {
                return headerIcon;
            }

            set
            {
                headerIcon = value;
                RaisePropertyChanged("HeaderIcon");
            }
        }

        /// <summary>
        /// Is home button enabled
        /// </summary>
        public bool IsHomeBtnEnabled
        {
            get
            {
                return isHomeBtnEnabled;
            }

            set
            {
                isHomeBtnEnabled = value;
                RaisePropertyChanged("IsHomeBtnEnabled");
            }
        }

        /// <summary>
        /// Bound enabled state of the market button; nothing in this class changes it after the
        /// initial true.
        /// </summary>
        public bool IsMarketBtnEnabled
        {
            get
            {
                return isMarketBtnEnabled;
            }

            set
            {
                isMarketBtnEnabled = value;
                RaisePropertyChanged("IsMarketBtnEnabled");
            }
        }

        /// <summary>
        /// Collapsed under the Windows Store strategy or with a volume license, visible otherwise;
        /// set once in InitMenuItems.
        /// </summary>
        public Visibility MarketVisibility
        {
            get
            {
                return marketVisibility;
            }

            set
            {
                marketVisibility = value;
                RaisePropertyChanged("MarketVisibility");
            }
        }

        /// <summary>
        /// Driven by NewVersionChecked, which makes it visible only when a newer version is
        /// reported.
        /// </summary>
        public Visibility UpgradeVisibility
        {
            get
            {
                return upgradeVisibility;
            }
            set
            {
                upgradeVisibility = value;
                RaisePropertyChanged("UpgradeVisibility");
            }
        }

        /// <summary>
        /// Toggling the live guide checkbox also starts or stops the guide, depending on who made
        /// the change.
        /// </summary>
        public bool IsLiveGuideChecked
        {
            get
            {
                return isLiveGuideChecked;
            }
            set
            {
                // Ignoring unchanged values keeps repeated bindings from reopening or closing the
                // guide.
                if (isLiveGuideChecked != value)
                {
                    isLiveGuideChecked = value;
                    // A user toggle opens know-how plus when the guide is not live and deactivates
                    // it when it is; the result depends on the guide's reported status, not on the
                    // new checkbox value.
                    if (isLiveGuideChangeByUser)
                    {
                        if (!EllemexGuideHelper.Instance.GetLiveGuideStatus() )
                        {
                            Helper.OpenEllemexKnowHowPlus(true);
                        }
                        else
                        {
                            EllemexGuideHelper.Instance.InactiveEllemexGuide();
                        }
                    }
                    else
                    {
                        // A change made by the guide callback (flag false) can only mean the guide
                        // ended, so it is deactivated without reopening anything.
                        EllemexGuideHelper.Instance.InactiveEllemexGuide();
                    }
                    RaisePropertyChanged("IsLiveGuideChecked");
                }

                // Reset outside the change check so that a callback assignment that finds the
                // value unchanged still does not leave the flag false for the next user click.
                isLiveGuideChangeByUser = true;
            }
        }

        /// <summary>
        /// Controls whether the know-how plus button is shown at all; set from a validity check and
        /// not updated afterwards in this class.
        /// </summary>
        public Visibility EllemexKnowHowPlusVisibility
        {
            get
            {
                return ellemexKnowHowPlusVisibility;
            }
            set
            {
                ellemexKnowHowPlusVisibility = value;
                RaisePropertyChanged("EllemexKnowHowPlusVisibility");
            }
        }

        /// <summary>
        /// Menu Items
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems
        {
            get
            {
                return menuItems;
            }

            set
            {
                menuItems = value;
                RaisePropertyChanged("MenuItems");
            }
        }

        /// <summary>
        /// Browse Visibility.
        /// </summary>
        public Visibility BrowseVisibility
        {
            get
            {
                return browseVisibility;
            }

            set
            {
                browseVisibility = value;
                RaisePropertyChanged("BrowseVisibility");
            }
        }

        /// <summary>
        /// Flag bound to the browse type selection popup; SelectBrowseTypeCommand sets it and
        /// nothing here sets it back.
        /// </summary>
        private bool isOpenBrowseSelect = false;

        public bool IsOpenBrowseSelect
        {
            get
            {
                return isOpenBrowseSelect;
            }

            set
            {
                isOpenBrowseSelect = value;
                RaisePropertyChanged("IsOpenBrowseSelect");
            }
        }

        /// <summary>
        /// the constructor of Main Header View Model
        /// </summary>
        public MainHeaderViewModel()
        {
            // The aggregator must be resolved before anything else because every subscription
            // below and RefreshJobSources and UpdateRestoreSourceView publish through it.
            EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            if (EventAggregator == null)
            {
                throw new ArgumentNullException("IEventAggregator");
            }

            // All four subscriptions use ThreadOption.UIThread, so their handlers may touch bound
            // properties and windows directly.
            EventAggregator
                  .GetEvent<ImportNBFilesEvent>()
                  .Subscribe(ImportNBFiles, ThreadOption.UIThread);

            EventAggregator
                .GetEvent<CurrentViewUpdatedEvent>()
                .Subscribe(CurrentViewUpdated, ThreadOption.UIThread);

            EventAggregator
                .GetEvent<EllemexGuideStatusEvent>()
                .Subscribe(EllemexGuideStatusChanged, ThreadOption.UIThread);

            // Upgrade button visibility follows the result of each version check through
            // NewVersionChecked.
            EventAggregator.GetEvent<CheckNewVersionEvent>().Subscribe(NewVersionChecked, ThreadOption.UIThread);

            // Commands must exist before InitMenuItems runs, because menu entries copy the command
            // references at creation time and would otherwise hold null.
            InitCommands();

            // Cloud notifications may come from any thread; OnCloudNotify marshals them to the
            // dispatcher before touching the menu.
            DataManager.MyCloudInstance.Notify += OnCloudNotify;

            // Gives the guide helper a way to clear the live guide checkbox when the guide closes
            // on its own.
            EllemexGuideHelper.Instance.SetUICallback(InternalLiveGuideUiCallback);

            // Runs last so that the cloud menu exists before UpdateCloudMenu can be reached from a
            // notification handled later on the dispatcher.
            InitMenuItems();
        }

        /// <summary>
        /// Removes the four aggregator subscriptions made in the constructor; the cloud Notify
        /// handler and the guide callback are not detached here.
        /// </summary>
        ~MainHeaderViewModel()
        {
            EventAggregator.GetEvent<ImportNBFilesEvent>().Unsubscribe(ImportNBFiles);
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Unsubscribe(CurrentViewUpdated);
            EventAggregator.GetEvent<EllemexGuideStatusEvent>().Unsubscribe(EllemexGuideStatusChanged);
            EventAggregator.GetEvent<CheckNewVersionEvent>().Unsubscribe(NewVersionChecked);
        }

        /// <summary>
        /// Every command shares CanExcute as its can-execute predicate, and FeedbackCommand,
        /// SelectBrowseTypeCommand, OpenPrivacyCommand, OpenTermsOfService and CheckUpdateCommand
        /// are parameterless DelegateCommand instances while the rest take an object parameter.
        /// </summary>
        private void InitCommands()
        {
            SignInCommand = new DelegateCommand<object>(OnSignIn, CanExcute);
            HomeCommand = new DelegateCommand<object>(OnHome, CanExcute);
            AboutCommand = new DelegateCommand<object>(OnAbout, CanExcute);
            EllemexKnowHowCommand = new DelegateCommand<object>(OnOpenEllemexKnowHow, CanExcute);
            FeedbackCommand = new DelegateCommand(OnFeedback, CanExcute);
            SignOutCommand = new DelegateCommand<object>(OnSignOut, CanExcute);
            OpenOnlineTutorialCommand = new DelegateCommand<object>(OnOpenOnlineTutorial, CanExcute);
            ManageAccountCommand = new DelegateCommand<object>(OnManageAccount, CanExcute);
            UpgradeCommand = new DelegateCommand<object>(OnNavigateToIAM, CanExcute);
            OptionsCommand = new DelegateCommand<object>(OnOpenOptions, CanExcute);
            SyncCommand = new DelegateCommand<object>(OnSync, CanExcute);
            MobileBackupCommand = new DelegateCommand<object>(OnMobileBackup, CanExcute);
            RestoreCommand = new DelegateCommand<object>(OnRestore, CanExcute);
            EraseDiscCommand = new DelegateCommand<object>(OnEraseDisc, CanExcute);
            DiscInfoCommand = new DelegateCommand<object>(OnDiscInfo, CanExcute);

            // Only opens the selection popup; the actual local browse runs through
            // BrowseLocalCommand.
            SelectBrowseTypeCommand = new DelegateCommand(
                () =>
                {
                    IsOpenBrowseSelect = true;
                },
                CanExcute);

            BrowseLocalCommand = new DelegateCommand<object>(OnBrowseLocal, CanExcute);

            // Every store product submenu entry shares this command and tells products apart by
            // its CommandParameter, an EllemexProduct value.
            OpenEllemexProductCommand = new DelegateCommand<object>(OnOpenEllemexProduct, CanExcute);

            OpenPrivacyCommand = new DelegateCommand(OnOpenPrivacy, CanExcute);
            OpenTermsOfService = new DelegateCommand(OnOpenTermsOfService, CanExcute);
            CheckUpdateCommand = new DelegateCommand(OnCheckUpdate, CanExcute);

            OpenEllemexStoreCommand = new DelegateCommand<object>(OnOpenEllemexStore, CanExcute);
        }

        /// <summary>
        /// Called by the guide helper when the guide stops; clears the checkbox without triggering
        /// the user path of the setter.
        /// </summary>
        public void InternalLiveGuideUiCallback()
        {
            try
            {
                // Posted at SystemIdle priority so the reset runs after pending UI work, and any
                // dispatcher failure is swallowed because the guide's own state is already final.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
                {
                    // Must be cleared before the property assignment so the setter takes the
                    // deactivate branch instead of reopening know-how plus.
                    isLiveGuideChangeByUser = false;
                    IsLiveGuideChecked = false;
                }));
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// Rebuilds the cloud menu on every cloud notification, re-entering itself on the UI thread
        /// when raised elsewhere.
        /// </summary>
        private void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            // No application object means the process is shutting down or not hosted in WPF, so
            // there is no UI to update.
            if (Application.Current == null)
            {
                return;
            }

            // BeginInvoke queues the same handler with the same arguments, so the second call
            // passes this check and reaches UpdateCloudMenu.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, CloudNotifyEventArgs>(OnCloudNotify), sender, e);
                return;
            }

            // update cloud menu
            UpdateCloudMenu();
        }

        /// <summary>
        /// Appends the header menu groups in a fixed order and sets the market button visibility as
        /// a side effect.
        /// </summary>
        private void InitMenuItems()
        {
            // The product-list submenu exists only for Windows Store builds and is always the
            // first menu entry when present.
            if (GenerationManager.Instance.IsWindowsStoreStrategy)
            {
                CreateWindowsStoreMenuItems();
            }

            InitKnowHowPlusMenu();

            // Store builds hide the market button; other builds hide it only for volume licenses.
            if (GenerationManager.Instance.IsWindowsStoreStrategy)
            {
                MarketVisibility = Visibility.Collapsed;
            }
            else
            {
                MarketVisibility = (EllemexLicenseManager.Instance.IsVolumeLicense()) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Freemium builds get no cloud account entry at all, which is why UpdateCloudMenu
            // returns early for them.
            if(!AppSettings.Instance.IsFreemiumVersion)
            {
                // The header starts empty and the entry always carries SignInCommand;
                // UpdateCloudMenu fills in the header and submenu before the entry is added.
                _cloudMenu = new MenuItem
                {
                    Header = string.Empty,
                    Command = SignInCommand
                };

                UpdateCloudMenu();
                MenuItems.Add(_cloudMenu);
            }

            CreateToolsMenuItems();
            CreateHelpMenuItems();
        }

        /// <summary>
        /// Bases know-how plus button visibility on a validity check that runs once here.
        /// </summary>
        private void InitKnowHowPlusMenu()
        {
            EllemexKnowHowPlusVisibility = EllemexHelper.IsEllemexKnowHowPlusValid() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Rewrites the cloud entry for three cases: signed in (email header with unlink, manage
        /// and, when unpaid, upgrade); signed out and unpaid (sign-in header with sign-in and
        /// upgrade); signed out and paid (sign-in header with no submenu).
        /// </summary>
        private void UpdateCloudMenu()
        {
            // Mirrors InitMenuItems, which creates no cloud menu for freemium builds.
            if(AppSettings.Instance.IsFreemiumVersion)
            {
                return;
            }

            // Reaching here before InitMenuItems created the entry is treated as a programming
            // error rather than silently skipped.
            if (_cloudMenu == null)
            {
                throw new ArgumentNullException();
            }

            // Both a user object and a signed-in flag are required; a user with IsSignedIn false
            // falls through to the signed-out layout.
            if (DataManager.MyCloudInstance.User != null && DataManager.MyCloudInstance.IsSignedIn)
            {
                _cloudMenu.Header = DataManager.MyCloudInstance.User.Email;
                var items = new List<MenuItem>();
                items.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_UNLINK_ACCOUNT"), Command = SignOutCommand });
                items.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_CLOUD_MANAGE_ACCOUNT"), Command = ManageAccountCommand });
                // Example: a signed-in user on a free plan sees three entries (unlink, manage
                // account, upgrade); a paid user sees two.
                if (!DataManager.MyCloudInstance.IsPaidVersion)
                {
                    var menu = new MenuItem { Header = ResourceProvider.LoadString("IDS_UPGRADE"), Command = UpgradeCommand };
                    items.Add(menu);
                }
                _cloudMenu.SetSubMenu(items);
            }
            else
            {
                if (!DataManager.MyCloudInstance.IsPaidVersion)
                {
                    _cloudMenu.Header = ResourceProvider.LoadString("IDS_CLOUD_SIGNIN");
                    var items = new List<MenuItem>();
                    var signin = new MenuItem { Header = ResourceProvider.LoadString("IDS_CLOUD_SIGNIN"), Command = SignInCommand };
                    items.Add(signin);
                    var menu = new MenuItem { Header = ResourceProvider.LoadString("IDS_UPGRADE"), Command = UpgradeCommand };
                    items.Add(menu);
                    _cloudMenu.SetSubMenu(items);
                }
                else
                {
                    // Clearing the submenu leaves the entry with only its own SignInCommand.
                    _cloudMenu.Header = ResourceProvider.LoadString("IDS_CLOUD_SIGNIN");
                    _cloudMenu.SetSubMenu(null);
                }
            }
        }

        /// <summary>
        /// Builds one top-level entry whose submenu groups store products into five categories,
        /// each holding one or two product links.
        /// </summary>
        private void CreateWindowsStoreMenuItems()
        {
            // This local list shadows the MenuItems property; it collects the category entries
            // that become the submenu of the single item added at the end.
            IList<MenuItem> menuItems = new List<MenuItem>();

            MenuItem burn = new MenuItem();
            burn.Header = ResourceProvider.LoadString("IDS_MENU_BURN");
            IList<MenuItem> burnSubMenus = new List<MenuItem>();
            burnSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.Burn),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_BURN"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.Burn
            });
            burnSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.BurnForEllemexForever),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_BURN_365"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.BurnForEllemexForever
            });

            burn.SetSubMenu(burnSubMenus);
            menuItems.Add(burn);

            MenuItem duplicate = new MenuItem();
            duplicate.Header = ResourceProvider.LoadString("IDS_MENU_CLEAN_DUPLICATE");
            IList<MenuItem> duplicateSubMenus = new List<MenuItem>();
            duplicateSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.Clean),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_DUPLICATE"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.Clean
            });
            duplicate.SetSubMenu(duplicateSubMenus);            
            menuItems.Add(duplicate);

            MenuItem record = new MenuItem();
            record.Header = ResourceProvider.LoadString("IDS_MENU_RIP");
            IList<MenuItem> recordSubMenus = new List<MenuItem>();
            recordSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.Recode),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_RECORD"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.Recode
            });
            recordSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.RecodeForEllemexForever),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_RECORD_365"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.RecodeForEllemexForever
            });
            record.SetSubMenu(recordSubMenus);
            menuItems.Add(record);

            MenuItem playDvd = new MenuItem();
            playDvd.Header = ResourceProvider.LoadString("IDS_MENU_PLAY_DVD");
            IList<MenuItem> playDvdSubMenus = new List<MenuItem>();
            playDvdSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.PlayDVD),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_DVDPLAYER"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.PlayDVD
            });
            playDvd.SetSubMenu(playDvdSubMenus);
            menuItems.Add(playDvd);

            MenuItem video = new MenuItem();
            video.Header = ResourceProvider.LoadString("IDS_MENU_VIDEO");
            IList<MenuItem> videoSubMenus = new List<MenuItem>();
            videoSubMenus.Add(new MenuItem()
            {
                Header = WindowsStoreEllemexProductHelper.GetEllemexProductDescription(EllemexProduct.Vision),
                Icon = ResourceProvider.LoadImageSource("IMG_MENU_VIDEO"),
                Command = OpenEllemexProductCommand,
                CommandParameter = EllemexProduct.Vision
            });
            video.SetSubMenu(videoSubMenus);
            menuItems.Add(video);

            // Only this wrapper item is added to the bound MenuItems collection; the five
            // categories live beneath it.
            MenuItem menuItem = new MenuItem();
            menuItem.Header = ResourceProvider.LoadString("IDS_EXPLORE_MORE_ELLEMEX_PRODUCT");
            menuItem.SetSubMenu(menuItems);
            this.MenuItems.Add(menuItem);
        }

        /// <summary>
        /// Adds the optical disc tools group only when the license permits those features, then
        /// always adds the options entry.
        /// </summary>
        private void CreateToolsMenuItems()
        {
            // When the license hides disc features, both erase and disc info entries are left out
            // together.
            if (EllemexLicenseManager.Instance.IsVisiableForODDFeature())
            {
                IList<MenuItem> submenus = new List<MenuItem>();
                var more = new MenuItem { Header = ResourceProvider.LoadString("IDS_MENU_MORE") };
                submenus.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_ERASE_DISC"), Command = EraseDiscCommand });
                submenus.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_DISC_INFO"), Command = DiscInfoCommand });
                more.SetSubMenu(submenus);
                
                this.MenuItems.Add(more);
            }

            var options = new MenuItem { Header = ResourceProvider.LoadString("IDS_WND_GLOBAL_OPTIONS_TITLE"), Command = OptionsCommand };
            this.MenuItems.Add(options);
        }

        /// <summary>
        /// Builds the help group: an optional know-how plus entry, an optional store links submenu,
        /// and the about entry, which is always last.
        /// </summary>
        private void CreateHelpMenuItems()
        {
            IList<MenuItem> submenus = new List<MenuItem>();
            // Store builds label the group as help; others use the know-how label.
            var knowHowKeyString = GenerationManager.Instance.IsWindowsStoreStrategy ? "IDS_HELP" : "IDS_KNOWHOW";
            var help = new MenuItem { Header = ResourceProvider.LoadString(knowHowKeyString) };
            
            // The know-how plus entry needs all three conditions: a non-store build, a valid
            // license for it, and the application actually installed.
            if (!GenerationManager.Instance.IsWindowsStoreStrategy && EllemexLicenseManager.Instance.IsValidForNKH() && EllemexHelper.IsApplicationInstalled(EllemexApplicationId.NKH))
            {
                submenus.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_NEROKNOWHOWPLUS"), Command = EllemexKnowHowCommand });
            }

            // Volume licenses get no store links; otherwise each link entry passes its web address
            // as CommandParameter to OpenEllemexStoreCommand.
            if (!EllemexLicenseManager.Instance.IsVolumeLicense())
            {
                var more = new MenuItem { Header = ResourceProvider.LoadString("IDS_MORE") };
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_ON_APPSTORE"), Command = OpenEllemexStoreCommand, CommandParameter = "https://apps.apple.com/us/developer/example-vendor/id000000000" });
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_ON_MACAPPSTORE"), Command = OpenEllemexStoreCommand, CommandParameter = "https://apps.apple.com/us/developer/example-vendor/id000000000" });
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_ON_GOOGLEPLAY"), Command = OpenEllemexStoreCommand, CommandParameter = "https://play.google.com/store/apps/dev?id=0000000000000000000" });
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_ON_MICROSOFTSTORE"), Command = OpenEllemexStoreCommand, CommandParameter = "https://apps.microsoft.com/search/publisher?name=Example%20Vendor" });
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_ON_AMAZON"), Command = OpenEllemexStoreCommand, CommandParameter = "http://www.vendor.example/redir.php?id=16579" });
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_ON_STEAM"), Command = OpenEllemexStoreCommand, CommandParameter ="https://store.steampowered.com/search/?publisher=Example%20Vendor" });
                more.SubItems.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_U_NEROSTORE_HARDWARE"), Command = OpenEllemexStoreCommand, CommandParameter = "https://www.vendor.example/eng/products/hardware/index.php" });
                submenus.Add(more);
            }

            submenus.Add(new MenuItem { Header = ResourceProvider.LoadString("IDS_ABOUT_ELLEMEX_TALRIZA"), Command = AboutCommand });

            help.SetSubMenu(submenus);
            this.MenuItems.Add(help);
        }

        /// <summary>
        /// Opens the privacy page through the shell; a launch failure is logged and the click does
        /// nothing further.
        /// </summary>
        private void OnOpenPrivacy()
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://www.vendor.example/redir.php?id=137"));
            }
            catch (Exception e)
            {
                NLogger.LogHelper.UILogger.Error("OnOpenPrivacy exception:", e);
            }
        }

        /// <summary>
        /// Same pattern as OnOpenPrivacy, for the terms page.
        /// </summary>
        private void OnOpenTermsOfService()
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://www.vendor.example/enu/corp-legal/terms-conditions.php"));
            }
            catch (Exception e)
            {
                NLogger.LogHelper.UILogger.Error("OnOpenTermsOfService exception:", e);
            }
        }

        /// <summary>
        /// Handle sign in command
        /// </summary>
        /// <param name="parameter">OnlineTarget</param>
        private void OnSignIn(object parameter)
        {
            // Forwards the command parameter unchanged and always uses OnlineTarget.None as the
            // target.
            ViewController.Instance.GotoSignInView(parameter, OnlineTarget.None);
        }

        /// <summary>
        /// Goto Home Page
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void OnHome(object parameter)
        {
            ViewController.Instance.GotoHomeView(parameter);
        }

        /// <summary>
        /// Goto SyncView
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void OnSync(object parameter)
        {
            ViewController.Instance.GotoSyncView(parameter);
        }

        /// <summary>
        /// Goto SmartPhone Backup View
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void OnMobileBackup(object parameter)
        {
            ViewController.Instance.GotoMobileBackupView(parameter);
        }

        /// <summary>
        /// Goto Restore Sources View
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void OnRestore(object parameter)
        {
            // The command parameter is ignored; the restore view opens for whichever backup job is
            // currently selected.
            var job = JobUtility.GetSelectedBackupJobByID();
            ViewController.Instance.GotoRestoreSourcesView(job, null);
        }

        /// <summary>
        /// Handle sign out command
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void OnSignOut(object parameter)
        {
            NLogger.LogHelper.UILogger.Info("========User Click Logout button.========");
            var title = ResourceProvider.LoadString("IDS_UNLINK_ACCOUNT");
            var content = ResourceProvider.LoadString("IDS_UNLINK_ACCOUNT_DESCRIPTION");
            var button1 = ResourceProvider.LoadString("IDS_UNLINK");
            var button2 = ResourceProvider.LoadString("IDS_CANCEL");
            // Only a true result from the dialog continues; any other result leaves the account
            // and jobs untouched.
            var result = TaskDialogHelper.ShowTaskDialog(title, content, button1, button2);
            if (result == true)
            {
                LogHelper.UILogger.Info("========User Select unlink account.==========");

                LogHelper.UILogger.Info("========unlink account, Step 1, Logout");
                // Sign-out happens first, so job deletion runs after the cloud session has already
                // ended.
                DataManager.MyCloudInstance.SignOut();

                LogHelper.UILogger.Info("========unlink account, Step 2, Clean All BackupJobs");

                if (DataManager.UIJobManagerInstance.BackupJobList != null)
                {
                    // ToList takes a snapshot so the loop keeps iterating while DeleteBackupJob
                    // changes the underlying list.
                    foreach (var job in DataManager.UIJobManagerInstance.BackupJobList.ToList())
                    {
                        var error = DataManager.UIJobManagerInstance.DeleteBackupJob(job);
                        // Restore points are removed only for jobs whose deletion succeeded, so a
                        // failed job keeps its restore points.
                        if (error == BIUCore.Error.ErrorCode.NoError)
                        {
                            DataManager.RestorePointManager.DeleteAllRestorePoint(job);
                        }
                        // A failure is logged and the loop moves on, so one bad job does not stop
                        // the remaining deletions.
                        LogHelper.UILogger.InfoFormat("========DeleteBackupJob:{0}, ErrorCode={1}", job, error);
                    }
                }

                LogHelper.UILogger.Info("========unlink account, Step 3, Clean All Sync Jobs");
                if (DataManager.UIJobManagerInstance.SyncJobList != null)
                {
                    foreach (var job in DataManager.UIJobManagerInstance.SyncJobList.ToList())
                    {
                        var error = DataManager.UIJobManagerInstance.DeleteSyncJob(job);
                        LogHelper.UILogger.InfoFormat("========DeleteSyncJob:{0}, ErrorCode={1}", job, error);
                    }
                }

                LogHelper.UILogger.Info("========unlink account, Step 4, Goto Home page");
                // Runs after both job lists are emptied so the home view and job sources reflect
                // the removed jobs.
                RefreshJobSources();
            }
        }

        /// <summary>
        /// Returns to the home view and tells listeners to reload job sources, moving to the UI
        /// thread first when needed.
        /// </summary>
        private void RefreshJobSources()
        {
            if (Application.Current == null)
            {
                return;
            }

            // Re-queues itself on the dispatcher; the queued call passes this check and does the
            // work.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(RefreshJobSources));
                return;
            }

            ViewController.Instance.GotoHomeView(null);
            // Published with a null payload; subscribers only learn that job sources changed.
            EventAggregator.GetEvent<UpdateJobSourcesEvent>().Publish(null);
        }

        /// <summary>
        /// Handle manage account command
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void OnManageAccount(object parameter)
        {
            // Records the analytics event before opening the account page.
            AnalyticsHelper.TrackEvent("Account", "Manage%20account");

            // The account page address comes from CloudHelper's shortener using the account
            // keyword.
            Utility.OnStartProcess(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.account, true, false));
        }

        private void OnNavigateToIAM(object parameter)
        {
            // Marks the upgrade as started from the account menu and aimed at online storage.
            var upgradeSetting = new UpgradeSettingInfo
            {
                Creator = UpgradeSettingInfo.JobCreator.Account,
                Target = JobTarget.Online
            };

            ViewController.Instance.GotoAccountUpgradeView(upgradeSetting, true);
        }

        private void OnOpenEllemexKnowHow(object obj)
        {
            Helper.OpenEllemexKnowHowPlus(false);
        }

        private void OnAbout(object obj)
        {
            // The command handler delegates to the public overload so other code can open the
            // about window without a parameter.
            OnAbout();
        }

        public void OnAbout()
        {
            Helper.OpenAbout();
        }

        private void OnFeedback()
        {
            // The feedback window is modal and owned by the main window, like Options.
            try
            {
                var window = new global::TalriZa.Feedback.FeedbackView();
                window.Owner = Application.Current.MainWindow;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Error("OnFeedback Exception:", ex);
            }
        }

        private void OnOpenOnlineTutorial(object obj)
        {
            Utility.OnStartProcess(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.support_tutorials, true, false));
        }

        /// <summary>
        /// Shows the global options window modally over the main window and reports guide tracking
        /// once it closes.
        /// </summary>
        private void OnOpenOptions(object obj)
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.Options);

            var window = new WindowGlobalOptions();
            try
            {
                window.Owner = Application.Current.MainWindow;
                // Tells the guide helper which screen is being opened before the modal dialog
                // blocks this thread.
                EllemexGuideHelper.Instance.Select(1, 1, 0, 0, 1, 0, "", "");
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Error("OnOpenOptions Exception:", ex);
            }
            finally
            {
                // Runs on success or failure so the guide is told about the view the user returns
                // to.
                EllemexGuideHelper.SendEllemexGuideTracking(ViewController.Instance.CurrentView as IEllemexGuideTracking);
            }
        }

        public void OnEraseDisc(object obj)
        {
            try
            {
                // The license limitation must be activated first; a false result ends the command
                // before any analytics or dialog.
                var result = EllemexLicenseManager.Instance.SimpleActivateLicenseLimitation(LicenseLimitationId.ERASE_LIMITATION, GetLimitation_Flag.ELLEMEX_ASSUME_WINDOW_ACTIVE_AND_REMEMBER);
                LogHelper.UILogger.DebugFormat("Activation result: {0}", result.ToString());
                // Returning here still runs the finally block, so guide tracking is sent even when
                // activation is declined.
                if (!result)
                {
                    return;
                }

                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.EraseDisc);
                EllemexGuideHelper.Instance.Select(1, 2, 0, 0, 2, 0, "", "");
                // The wrapper is created per use and disposed right after its modal erase dialog
                // returns.
                var wrapper = new BurnAPIWrapper();
                wrapper.ShowEraseDiscDialog();
                wrapper.Dispose();
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Error("OnEraseDisc:", ex);
            }
            finally
            {
                EllemexGuideHelper.SendEllemexGuideTracking(ViewController.Instance.CurrentView as IEllemexGuideTracking);
            }
        }

        private void OnCheckUpdate()
        {
            // Passes true to the upgrade check; the flag's meaning lies in
            // Helper.CheckAndShowUpgradeDialog.
            Helper.CheckAndShowUpgradeDialog(true);
        }

        private void OnOpenEllemexStore(object obj)
        {
            // A null or empty parameter does nothing; otherwise the parameter's text is opened
            // through the shell.
            var uriPath = obj == null ? null : obj.ToString();
            if (string.IsNullOrEmpty(uriPath))
            {
                return;
            }

            Process.Start(new ProcessStartInfo(uriPath));
        }

        /// <summary>
        /// Import Ellemex Backup files
        /// </summary>
        /// <param name="obj"></param>
        private void ImportNBFiles(IList<string> obj)
        {
            try
            {
                // Only the first path in the event's list is loaded; any further paths are
                // ignored.
                if (obj.Count == 0)
                {
                    return;
                }

                // Uses the same validation and loading path as the browse dialog, so warnings for
                // unsupported files also appear on import.
                if (CanBrowseLocal(obj.First()))
                {
                    StartBrowseLocal(obj.First());
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("ImportNBFiles", ex);
            }
        }

        public void CurrentViewUpdated(object view)
        {
            // Anything that is not an IViewInfo is ignored without touching the header.
            IViewInfo currentview = view as IViewInfo;

            if (currentview == null)
            {
                return;
            }

            // The controller's current view is updated here, so later code such as the
            // browse-local completion handler reads it from the controller.
            ViewController.Instance.CurrentView = currentview;

            EllemexGuideHelper.SendEllemexGuideTracking(view as IEllemexGuideTracking);

            NLogger.LogHelper.UILogger.InfoFormat("Current view changed, new view name is {0}", currentview.ViewName);

            // Header text and icon always follow the new view before the view-specific cases
            // below.
            Description = currentview.ViewDescripton;
            HeaderIcon = currentview.Icon;
            // Home button enabled and browse button collapsed are defaults that the switch below
            // overrides for specific views.
            IsHomeBtnEnabled = true;
            BrowseVisibility = Visibility.Collapsed;

            switch (currentview.ViewName)
            {
                // On the home views the home button is disabled, cached backup, restore and sync
                // views are dropped, region contexts are cleared and a collection is forced.
                case "NoneJobHomeView":
                case "HomeView":
                    IsHomeBtnEnabled = false;
                    ClearUnuseageViews();
                    ClearUnuseageData();
                    GC.Collect();
                    break;
                // The job list drops cached views but keeps region contexts.
                case "JobListView":
                    ClearUnuseageViews();
                    GC.Collect();

                    break;
                // The restore sources view is the only one that shows the browse button.
                case "RestoreSourcesViewEX":
                    BrowseVisibility = Visibility.Visible;
                    break;
                case "BackupTypeSelectionView":
                    break;
                case "BackupTypeSelectionViewEX":
                    break;
            }
        }

        /// <summary>
        /// Mirrors guide status reports into the checkbox only when know-how plus is valid;
        /// statuses other than active and inactive are ignored.
        /// </summary>
        private void EllemexGuideStatusChanged(EllemexGuideStatusEventArgs args)
        {
            if (!EllemexHelper.IsEllemexKnowHowPlusValid())
            {
                return;
            }

            switch (args.Status)
            {
                case EllemexGuideStatus.Active:
                    // The checkbox only mirrors the reported status here, so the setter's guide
                    // calls are bypassed.
                    isLiveGuideChecked = true;
                    RaisePropertyChanged("IsLiveGuideChecked");
                    break;
                case EllemexGuideStatus.Inactive:
                    isLiveGuideChecked = false;
                    RaisePropertyChanged("IsLiveGuideChecked");
                    break;
            }
        }

        private void NewVersionChecked(NewVersionEventArgs args)
        {
            // A null payload leaves the current upgrade visibility unchanged.
            if (args.IsNull())
            {
                return;
            }

            UpgradeVisibility = args.IsNewVersionExist ? Visibility.Visible : Visibility.Collapsed;
        }

        public void OnDiscInfo(object obj)
        {
            try
            {
                // Uses the same limitation check as OnEraseDisc; declining returns early, and the
                // finally block still sends guide tracking.
                var result = EllemexLicenseManager.Instance.SimpleActivateLicenseLimitation(LicenseLimitationId.ERASE_LIMITATION, GetLimitation_Flag.ELLEMEX_ASSUME_WINDOW_ACTIVE_AND_REMEMBER);
                LogHelper.UILogger.DebugFormat("Activation result: {0}", result.ToString());
                if (!result)
                {
                    return;
                }

                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DiscInfo);
                EllemexGuideHelper.Instance.Select(1, 3, 0, 0, 3, 0, "", "");
                var wrapper = new BurnAPIWrapper();
                wrapper.ShowDiscInfoDialog();
                wrapper.Dispose();
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Error("OnDiscInfo:", ex);
            }
            finally
            {
                EllemexGuideHelper.SendEllemexGuideTracking(ViewController.Instance.CurrentView as IEllemexGuideTracking);
            }
        }
        
        public void OnBrowseLocal(object obj)
        {
            try
            {
                // Records the click before the file dialog opens, so cancelled dialogs are still
                // counted.
                AnalyticsHelper.TrackEvent("RestoreJob", "Browse%20button%20clicked");

               var dialog = new System.Windows.Forms.OpenFileDialog();
                
                dialog.FilterIndex = 0;

                // Tracking inherits the context screen of the current view when that view supports
                // guide tracking; otherwise it is sent without one.
                var ellemexGuideTracking = ViewController.Instance.CurrentView as IEllemexGuideTracking;
                var tracking = new EllemexGuideTracking(3, 1, 0, 0, 0, 0, string.Empty, string.Empty);
                if(ellemexGuideTracking != null)
                {
                    tracking.ContextScreen = ellemexGuideTracking.ContextScreen;
                }
                // Tracking is sent before the dialog appears, not after a file is chosen.
                EllemexGuideHelper.SendEllemexGuideTracking(tracking);

                dialog.Filter = Utility.GetFileFilters(Utility.FilterType.RestoreOld);
                // Cancel or close returns without validating or loading anything.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                LogHelper.UILogger.InfoFormat("OnBrowseLocal, File:{0}", dialog.FileName);
                // Validation may show its own warning dialog and return false, in which case
                // nothing is loaded.
                if (CanBrowseLocal(dialog.FileName))
                {
                    StartBrowseLocal(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnBrowseLocal", ex);
            }
        }

        private async void OnOpenEllemexProduct(object enumValue)
        {
        }

        /// <summary>
        /// Removes the cached backup, restore, sync, smartphone, app installation and sign-in views
        /// from MainRegion so they are rebuilt when next opened.
        /// </summary>
        private void ClearUnuseageViews()
        {            
            ViewController.Instance.RemoveView("MainRegion", "BackupOptionView");
            ViewController.Instance.RemoveView("MainRegion", "BackupTargetEXView");
            ViewController.Instance.RemoveView("MainRegion", "BackupSourcesView");
            ViewController.Instance.RemoveView("MainRegion", "OnlineStorageSelectionView");
            ViewController.Instance.RemoveView("MainRegion", "BackupTypeSelectionView");
            ViewController.Instance.RemoveView("MainRegion", "BackupTypeSelectionViewEX");
            ViewController.Instance.RemoveView("MainRegion", "RestoreOptionsView");
            ViewController.Instance.RemoveView("MainRegion", "RestoreSourcesViewEX");
            ViewController.Instance.RemoveView("MainRegion", "SyncOptionView");
            ViewController.Instance.RemoveView("MainRegion", "SyncFoldersSelectView");
            ViewController.Instance.RemoveView("MainRegion", "PageSmartPhoneBackup");
            ViewController.Instance.RemoveView("MainRegion", "PageAppInstallation");
            ViewController.Instance.RemoveView("MainRegion", "OnlineSignInView");          
        }

        private void ClearUnuseageData()
        {           
            // The returned instance is not kept; only the region contexts below are cleared.
            ServiceLocator.Current.GetInstance(typeof(Modules.Restore.ContentExplorerViewModel));
            var manager = ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Regions.IRegionManager>();
            if (manager != null)
            {
                // Clearing each region's Context drops the data objects the regions hold between
                // navigations.
                foreach (var region in manager.Regions)
                {
                    region.Context = null;
                }
            }
        }

        /// <summary>
        /// Accepts only backup files with a .nbi, .nba or .nda extension, compared without regard
        /// to case, and refuses some files with a warning dialog.
        /// </summary>
        private bool CanBrowseLocal(string filePathName)
        {
            // Empty input is refused silently.
            if (string.IsNullOrEmpty(filePathName))
            {
                return false;
            }

            string ext = Path.GetExtension(filePathName);
            // A .nrg file is refused with a warning dialog; for example, Disc.NRG matches because
            // the comparison ignores case.
            if (string.Compare(ext, ".nrg", true) == 0)
            {
                string warningMessage = ResourceProvider.LoadString("IDS_IMAGE_RECORDER_RESTORE_WARNING");
                string buttonOk = ResourceProvider.LoadString("IDS_OK");
                TaskDialogHelper.ShowTaskDialog("Ellemex TalriZa", warningMessage, buttonOk, null);
           
                return false;
            }
            else if (string.Compare(ext, ".nbi", true) != 0 &&
                string.Compare(ext, ".nba", true) != 0 &&
                string.Compare(ext, ".nda", true) != 0)
            {
                // Any other extension is refused silently, so a .txt file gives no feedback.
                return false;
            }

            else if (string.Compare(Path.GetFileName(filePathName), "SyncKnowledge.nbi", true) == 0)
            {
                // Example: SyncKnowledge.NBI passes the extension test but matches this name, so
                // the sync warning appears and the file is refused.
                var warning = ResourceProvider.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                var buttonOk = ResourceProvider.LoadString("IDS_OK");
                TaskDialogHelper.ShowTaskDialog("Ellemex TalriZa", warning, buttonOk, null);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Queues an order on the shared factory, creating and starting the factory on first use
        /// and optionally cancelling pending orders first.
        /// </summary>
        private void BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            // The factory is started only once, when it is created; later calls reuse the running
            // instance.
            if (_restoreOderFactory == null)
            {
                _restoreOderFactory = new OrderProcessingFactory(2, 1);
                _restoreOderFactory.StartOrderProcessing();
            }

            // Browse-local passes true, so a newly chosen file replaces any load still waiting or
            // running.
            if (cancelAllOrders)
            {
                _restoreOderFactory.CancelAllOrders(null);
            }

            _restoreOderFactory.BookAnOrder(order);
        }

        /// <summary>
        /// Loads a backup file's restore information on a worker and, unless silent, blocks on a
        /// modal wait window until the order completes.
        /// </summary>
        public void StartBrowseLocal(string filePathName, bool isSilent = false)
        {
            // Empty names and names longer than 248 characters are dropped without a message.
            if (string.IsNullOrEmpty(filePathName) || filePathName.Length > 248)
            {
                return;
            }

            var path = string.Empty;
            try
            {
                // Path here is the AlphaFS Path type; a failure leaves path empty, which the next
                // check turns into a silent return.
                path = Path.GetFullPath(filePathName);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("StartBrowseLocal Exception", ex);
            }

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The worker will call LoadBackupInformationEX with the full path and false as the
            // readTree argument.
            IOrderItem item = new OrderItem(new Func<string, bool, TalriZaResult>(LoadBackupInformationEX), path, false)
            {
                DataContext = new BrowseLocalData()
            };
            item.Abort += OnOrderItemAbort_LoadBackupInformation;
            item.Completed += OnOderItemCompleted_LoadBackupInformation2;

            // The wait window's abort action is the same handler used for the item's Abort event.
            WindowWait window = null;
            if (!isSilent)
            {
                window = new WindowWait(ResourceProvider.LoadString("IDS_LOADING_BACKUP_INPROGRESS"), new Action<object, EventArgs>(OnOrderItemAbort_LoadBackupInformation), item, null);
                window.Title = "Ellemex TalriZa";
                if(Application.Current != null)
                {
                    window.Owner = Application.Current.MainWindow;
                }
            }

            // The order is named with the path as passed in, not the full path; its DataContext
            // carries the wait window (null when silent) so OnOderCompleted_BrowseLocal can close
            // it.
            IPipelineOrder order = new PipelineOrder("BrowseLocal", filePathName)
            {
                OrderItems = new Collection<IOrderItem>(),
                DataContext = window
            };

            order.Completed += OnOderCompleted_BrowseLocal;
            order.OrderItems.Add(item);
            // Booking must happen before ShowDialog, because ShowDialog blocks until the
            // completion handler closes the window.
            BookAnOrder(order, true);
            if (!isSilent)
            {
                // Blocks this call until OnOderCompleted_BrowseLocal closes the window.
                window.ShowDialog();
            }
        }

        private void OnOderCompleted_BrowseLocal(object sender, OderCompletedEventArgs e)
        {
            LogHelper.UILogger.Debug("OnOderCompleted_BrowseLocal");
            
            // A sender that is not an IPipelineOrder is treated as a broken worker and throws.
            var order = sender as IPipelineOrder;
            if (order == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            // Invoke waits for the UI thread to close the window; in silent mode DataContext is
            // null and nothing is closed.
            Application.Current.Dispatcher.Invoke(
                    new Action(
                        () =>
                        {
                            var window = order.DataContext as WindowWait;
                            if (window == null)
                            {
                                return;
                            }

                            window.Close();
                        }));
        }

        private void OnOderItemCompleted_LoadBackupInformation2(object sender, OderCompletedEventArgs e)
        {
            LogHelper.UILogger.Debug("OnOderItemCompleted_LoadBackupInformation2");

            IOrderItem item = sender as IOrderItem;
            if (item == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            // A null result skips both branches, so neither an error nor navigation happens.
            if (e.Result != null)
            {
                if (!e.Result.IsCompleted || e.Result.Code != BIUCore.Error.ErrorCode.NoError)
                {
                    LogHelper.UILogger.DebugFormat("OderCompletedEventArgs, Code={0}, Message={1}", e.Result.Code, e.Result.Message);
                    var strClose = ResourceProvider.LoadString("IDS_CLOSE");
                    var strMessage = string.Empty;
                    // The result's own message wins; an empty message, as the default case of
                    // LoadBackupInformationEX produces, falls back to the localized text for the
                    // error code.
                    if (!string.IsNullOrEmpty(e.Result.Message))
                    {
                        strMessage = e.Result.Message;
                    }
                    else
                    {
                        strMessage = BIUCore.Error.JobErrorToLocalizedString.GetLocalizedError(e.Result.Code);
                    }

                    string strErrorMessage = ApplicationUtility.ComposeErrorStringWithCode(e.Result.Code, strMessage);
                    AnalyticsHelper.TrackErrorEvent("Application", "Error%20Displayed", (int)e.Result.Code);
                    // Invoke shows the error dialog on the UI thread and blocks the worker until
                    // the user closes it.
                    Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                            TaskDialogHelper.ShowTaskDialog("Ellemex TalriZa", strErrorMessage, strClose, null)));

                    return;
                }
            }

            // Success needs a completed result with NoError; the data then decides whether the
            // current view is updated or a new view opens.
            if (e.Result != null && e.Result.IsCompleted && e.Result.Code == BIUCore.Error.ErrorCode.NoError)
            {
                BrowseLocalData data = e.Result.DataContext as BrowseLocalData;
                if (data != null)
                {
                    // When the restore sources view is already shown, it is updated through an
                    // event instead of navigating again.
                    if (ViewController.Instance.CurrentView.ViewName.CompareTo("RestoreSourcesViewEX") == 0)
                    {
                        UpdateRestoreSourceView(data.SelectRestoreData, data.RPList);
                    }
                    else
                    {
                        ViewController.Instance.GotoRestoreSourcesView(null, data.SelectRestoreData);
                    }
                }
                else
                {
                    // A successful result without BrowseLocalData falls back to the currently
                    // selected backup job.
                    var job = JobUtility.GetSelectedBackupJobByID();
                    ViewController.Instance.GotoRestoreSourcesView(job, null);
                }
            }
        }

        private void UpdateRestoreSourceView(UIRestoreData uiRestoreData, IList<RestorePoint> restorepoints)
        {
            var eventArg = new RestoreSourceChangedArg
            {
                SelectedRestoreData = uiRestoreData,
                RestorePointList = restorepoints
            };
            // Subscribers of UpdateRestoreSourceEvent receive both the restore data and the
            // restore point list.
            EventAggregator.GetEvent<UpdateRestoreSourceEvent>().Publish(eventArg);
        }

        private TalriZaResult LoadBackupInformationEX(string filePath, bool readTree)
        {
            LogHelper.UILogger.DebugFormat("LoadBackupInformation, path:{0}", filePath);
            ErrorCode errorCode = ErrorCode.NoError;
            IList<RestorePoint> restorepoints = null;
            UIRestoreData uiRestoreData = null;

            // A null parser means the file could not be parsed as a known format; the file header
            // check below then supplies the error code.
            BaseNbiFileParser parser = DataFileParser.CreateParser(filePath);
            if (parser != null)
            {
                try
                {
                    uiRestoreData = new UIRestoreData(parser);
                    // Versions not listed here still yield restore data but add no restore points.
                    switch (parser.DataVer)
                    {
                        case DataVersion.NBI1500:
                        case DataVersion.NBI1300:
                        case DataVersion.NBI1200:
                        case DataVersion.NBI1500_SP1:
                            BackupJob bkJob = uiRestoreData.Data as BackupJob;
                            if (DataManager.RestorePointManager.LoadRestorePointWithJob(bkJob, ref restorepoints) == ErrorCode.NoError)
                            {
                                // The first restore point group whose job matches by ID or by job
                                // file path, ignoring case, supplies the entries; with no match
                                // the restore data has no restore points.
                                var rp = restorepoints.FirstOrDefault(item => string.Compare(item.BackupJob.JobID, bkJob.JobID, true) == 0 ||
                                                                                string.Compare(item.BackupJob.JobFilePath, bkJob.JobFilePath, true) == 0);
                                if (rp != null)
                                {
                                    foreach (var job in rp.RestorePointList)
                                    {
                                        var rpInstance = new UIRestorepointData(job, parser);
                                        uiRestoreData.RestorePoints.Add(rpInstance);
                                    }
                                }
                            }
                            break;
                        // This old format holds a single restore point built straight from the
                        // parser, and restorepoints stays null, so RPList in the result is null.
                        case DataVersion.NBI1000:
                            {
                                var rpInstance = new UIRestorepointData(uiRestoreData.Parser);
                                uiRestoreData.RestorePoints.Add(rpInstance);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during parsing becomes ParserError, which the mapping below
                    // turns into the invalid archive message.
                    errorCode = ErrorCode.ParserError;
                    LogHelper.UILogger.Debug("LoadBackupInformationEX Exception:", ex);
                }
            }
            else
            {
                // The header check decides which specific error to report when no parser exists.
                errorCode = DataFileParser.CheckHeadForBackupFile(filePath);
            }

            // IsCompleted is always true here; failure is signalled only through Code, which the
            // completion handler checks.
            TalriZaResult result = new TalriZaResult(ErrorCode.NoError) { IsCompleted = true };
            if (errorCode != ErrorCode.NoError)
            {
                switch (errorCode)
                {
                    case ErrorCode.ParserErrorWithBackupData:
                        result.Code = ErrorCode.ParserErrorWithBackupData;
                        result.Message = ResourceProvider.LoadString("IDS_CANNOT_RESTORE_WITH_OLDER_VERSION") + "\r\n" + 
                        ResourceProvider.LoadString("IDS_SUGGEST_INSTALL_LATEST_VERSION");
                        break;
                    case ErrorCode.InvalidBackupData:
                        result.Code = ErrorCode.InvalidBackupData;
                        result.Message = ResourceProvider.LoadString("IDS_INVALID_ARCHIVE_FILE");
                        break;
                    case ErrorCode.TapeFormatNotSupported:
                        result.Code = ErrorCode.TapeFormatNotSupported;
                        result.Message = ResourceProvider.LoadString("IDS_RESTORE_TAPEFORMATNOTSUPPORTED").Replace("[APPLICATION_NAME]", "Ellemex TalriZa");
                        AnalyticsHelper.TrackEvent("RestoreJob", "Restore%20Old%20TAPE%20Backup");
                        break;
                    case ErrorCode.ParserError:
                        result.Code = ErrorCode.ParserError;
                        result.Message = ResourceProvider.LoadString("IDS_INVALID_ARCHIVE_FILE");
                        break;
                    // Unrecognised errors map to FailedToRestore with an empty message, so the
                    // completion handler shows the localized text for that code instead.
                    default:
                        result.Code = ErrorCode.FailedToRestore;
                        result.Message = string.Empty;
                        break;
                }

                return result;
            }

            // On success the restore data and the loaded restore point list travel back to the
            // completion handler inside BrowseLocalData.
            result.Code = ErrorCode.NoError;
            result.DataContext = new BrowseLocalData
            {
                SelectRestoreData = uiRestoreData,
                RPList = restorepoints
            };

            return result;
        }

        private void OnOrderItemAbort_LoadBackupInformation(object sender, EventArgs e)
        {
            LogHelper.UILogger.Debug("OnOrderItemAbort_LoadBackupInformation");

            // Abort only logs and checks the sender type; a sender that is not an IOrderItem
            // throws.
            IOrderItem item = sender as IOrderItem;
            if (item == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }
        }
    }
}
