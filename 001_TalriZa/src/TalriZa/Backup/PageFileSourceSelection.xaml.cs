using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellemex.TalriZa.Navigation;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Home;
using TalriZa.Wizard;

namespace TalriZa.Backup
{
    /// <summary>
    /// Step 1 of the file backup wizard (also of the category backup): the categories, or the
    /// specific files and folders found by the search or ticked in the explorer of 012. The page is
    /// the view of PageFileSourceSelectionViewModel; the wizard host's load, leave and save go to
    /// the view model's navigation-step methods.
    /// </summary>
    public partial class PageFileSourceSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private readonly Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private readonly WizardButtonInfo nextButton = new WizardButtonInfo() { IsEnabled = false, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT) };
        private readonly NavigationStep stepMyself = new NavigationStep(typeof(PageFileSourceSelection).ToString());
        private readonly PageFileSourceSelectionViewModel viewModel;
        private bool isVisited;

        public PageFileSourceSelection(IWizardHost host)
        {
            InitializeComponent();
            WizardHost = host;
            buttons.Add(WizardButtonType.Next, nextButton);
            // The view model enables Next whenever the selection becomes valid.
            viewModel = new PageFileSourceSelectionViewModel(userControlFilesExplorer, nextButton);
            DataContext = viewModel;
            IsVisited = false;
            IsDataLoaded = false;
        }

        /// <summary>
        /// The folders chosen so far: the search's list in auto mode, the explorer's ticked paths
        /// in manual mode. The host adds paths the engine sends to them.
        /// </summary>
        public string[] GetSelectedFilesPath()
        {
            if (viewModel.IsAutoMode)
            {
                return viewModel.ScannedFolderList.ToArray();
            }
            var checkedPaths = userControlFilesExplorer.GetCheckedPaths();
            return checkedPaths == null ? null : checkedPaths.ToArray();
        }

        #region IWizardPage Members

        public event PropertyChangedEventHandler PropertyChanged;

        public string StepOverview
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_SOURCE); }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_FILES_FOLDERS_TO_BACKUP); }
        }

        public string CurrentPageNumber
        {
            get { return "1"; }
        }

        public bool IsVisited
        {
            get { return isVisited; }
            set
            {
                isVisited = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        public bool IsDataLoaded { get; set; }

        public bool SetFocus { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.Backup_FileSourceSelection; }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.Backup_TargetSelection; }
        }

        public IWizardHost WizardHost { get; set; }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// The first load (again after the host put new source paths into the job) wraps the
        /// wizard's job data for the view model and reads the categories and paths of the job;
        /// paths the host put into the job's source path list (from the engine or the start page)
        /// become the specific files and folders.
        /// </summary>
        public bool LoadData()
        {
            if (!IsDataLoaded)
            {
                UIJobData uiJobData = new UIJobData(WizardHost.Data);
                // The host owns the job data and releases it when the next wizard starts; the
                // wrapper must not release it again when it is collected.
                GC.SuppressFinalize(uiJobData);
                WizardHost.UserData = uiJobData;
                stepMyself.UserData = uiJobData;
                viewModel.Preprocessor(stepMyself);
                viewModel.LoadData(true, stepMyself, null);

                string[] sourcePaths = GetJobSourcePaths();
                if (sourcePaths.Length > 0)
                {
                    viewModel.RefreshSource(sourcePaths);
                }
                IsDataLoaded = true;
            }
            else
            {
                viewModel.LoadData(false, stepMyself, null);
            }
            IsVisited = true;
            return true;
        }

        public bool ValidateData()
        {
            return viewModel.LeaveTo(stepMyself, null) == ResultCode.OK;
        }

        public bool SaveData(bool isExecute)
        {
            // The checked media categories give a category backup its media filter (expert options).
            WizardHost.ExtraData.SelectedCategories = viewModel.CategoryItems.Where(item => item.IsChecked == true && item.MyFiletype != PATHLIST_TYPE.Documents)
                .Select(item => item.MyFiletype == PATHLIST_TYPE.Images ? MediaLib.CategoryType.Image : item.MyFiletype == PATHLIST_TYPE.Music ? MediaLib.CategoryType.Audio : MediaLib.CategoryType.Video).ToArray();
            return viewModel.SaveData(stepMyself) == ResultCode.OK;
        }

        #endregion

        /// <summary>
        /// The plain paths of the job's source path list.
        /// </summary>
        private string[] GetJobSourcePaths()
        {
            List<string> paths = new List<string>();
            INBCollection sourcePaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as INBCollection;
            if (sourcePaths != null)
            {
                for (ulong index = 0; index < sourcePaths.GetCount(); index++)
                {
                    string path = sourcePaths.At(index) as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        paths.Add(path);
                    }
                }
                UtilityFunctions.DisposeCOMObject(sourcePaths);
            }
            return paths.ToArray();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.PageLoaded();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            viewModel.PageUnloaded();
        }

        public void Dispose()
        {
            viewModel.Close(stepMyself);
        }
    }
}
