using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.ViewModels;
using TalriZa.Wizard;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for RestoreSourceSelection.xaml: the first page of the restore wizard. The
    /// user picks a backup (jobs found locally, on FTP or online), one backup of its time line and
    /// what to restore from it (files or a drive). RestoreSourceSelectionViewModel does the work;
    /// once a backup is chosen it switches the wizard to a file or a drive restore.
    /// </summary>
    public partial class RestoreSourceSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private readonly RestoreSourceSelectionViewModel viewModel;

        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();

        private WizardButtonInfo nextButton = new WizardButtonInfo
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT)
        };

        private bool bIsVisited;

        /// <summary>
        /// The page texts the view model reads with FindResource.
        /// </summary>
        private static readonly string[] resourceKeys =
        {
            "IDS_FILES_SEL_ERR_RESTORE",
            "IDS_FILE_SOURCE_ACCESS",
            "IDS_FILE_SOURCE_NOTACCESS",
            "IDS_BACKUP_OPENFILE_TITLE_DESCRIPTION"
        };

        public RestoreSourceSelection()
        {
            InitializeComponent();
            foreach (string key in resourceKeys)
            {
                Resources[key] = UtilityFunctions.LoadString(key);
            }
            WizardButtonInfo browseButton = new WizardButtonInfo { Text = UtilityFunctions.LoadString("IDS_BROWSE"), IsEnabled = true };
            browseButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_RESTORE_PATH"));
            buttons.Add(WizardButtonType.Browse, browseButton);
            buttons.Add(WizardButtonType.Next, nextButton);

            viewModel = new RestoreSourceSelectionViewModel();
            viewModel.InitializeViewModel(this, passwordBox);
            DataContext = viewModel;
            userControlFishEye.FishEyeListbox.Loaded += FishEyeListbox_Loaded;

            IsVisited = false;
            IsDataLoaded = false;
        }

        /// <summary>
        /// A backup file or a job GUID the wizard was started with (empty: the last job).
        /// </summary>
        public string BackupFilePath { get; set; }

        #region IWizardPage Members

        public string StepOverview
        {
            get { return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SELECT_SOURCE); }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString("IDS_RESTORE_STEP1_DESC_NEW"); }
        }

        public string CurrentPageNumber
        {
            get { return "1"; }
        }

        public bool IsVisited
        {
            get
            {
                return bIsVisited;
            }
            set
            {
                bIsVisited = value;
                OnPropertyChanged("IsVisited");
            }
        }

        public bool IsDataLoaded { get; set; }

        public bool SetFocus { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.Restore_SourceSelection; }
        }

        /// <summary>
        /// The file or drive target page, as the chosen backup set the wizard type.
        /// </summary>
        public WizardPage NextPageID
        {
            get { return viewModel.NextPageID; }
        }

        public IWizardHost WizardHost { get; set; }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// Lists the backups; coming back after a file selection was saved keeps the page as it is.
        /// </summary>
        public bool LoadData()
        {
            if (viewModel.IsNeedReload)
            {
                viewModel.LoadData(WizardHost, BackupFilePath);
            }
            IsDataLoaded = true;
            IsVisited = true;
            return IsDataLoaded;
        }

        public bool ValidateData()
        {
            return viewModel.ValidateData();
        }

        public bool SaveData(bool isExecute)
        {
            return viewModel.SaveData(isExecute);
        }

        public void Dispose()
        {
            viewModel.Dispose();
        }

        #endregion

        #region Explorer views

        /// <summary>
        /// Shows the backup's files (or the folders of a drive image) in the files explorer.
        /// </summary>
        public void userControlExplorerTree_LoadExplorerTree()
        {
            FilesExplorerSelection.WizardHost = WizardHost;
            FilesExplorerSelection.LoadData(null);
        }

        public void userControlExplorerTree_ClearExplorerTree()
        {
            FilesExplorerSelection.ClearFileExplorer();
            FilesExplorerSelection.rootDir = null;
        }

        /// <summary>
        /// Shows the disks and partitions of the drive backup.
        /// </summary>
        public void userControlDrivesExplorerTree_Load()
        {
            viewModel.ViewModelListDrive.WizardHost = WizardHost;
            viewModel.ViewModelListDrive.LoadDriveBackupItem();
        }

        public void userControlDrivesExplorerTree_Clear()
        {
            viewModel.ViewModelListDrive.ClearExplorer();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// While the page is shown the view model follows the jobs the scheduler runs for it (the
        /// online download).
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            App.NBInstanceManager.SetJobStatus += viewModel.OnUpdateJobStatus;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            App.NBInstanceManager.SetJobStatus -= viewModel.OnUpdateJobStatus;
        }

        private void FishEyeListbox_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.UserControlFishEyeLoadedCommand.Execute(new EventParameters(sender, e));
        }

        /// <summary>
        /// Another job chosen in the list: it is opened.
        /// </summary>
        private void userControlFishEye_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == userControlFishEye.FishEyeListbox)
            {
                viewModel.FishEyeRadioChecked.Execute(new EventParameters(sender, e));
            }
        }

        /// <summary>
        /// Another backup of the job chosen on the time line.
        /// </summary>
        private void userControlTimeLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel.UserControlTimeLineChangedCommand.Execute(new EventParameters(sender, e));
        }

        private void passwordBoxOnline_PasswordChanged(object sender, RoutedEventArgs e)
        {
            viewModel.OnlinePassword = passwordBoxOnline.Password;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
