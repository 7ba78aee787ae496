using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Ellemex.TalriZa.Navigation;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Models;
using TalriZa.Home;
using TalriZa.Wizard;

namespace TalriZa.Sync
{
    /// <summary>
    /// Interaction logic for PageFoldersSelection.xaml: the first page of the sync wizard (the two
    /// folders and the sync type), over PageFoldersSelectionViewModel.
    /// </summary>
    public partial class PageFoldersSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private readonly NavigationStep _stepMySelf = new NavigationStep(NavigationSourceName.SyncTypeName, null);

        private Dictionary<WizardButtonType, WizardButtonInfo> _buttonsWizard;

        private bool bIsVisited = false;

        public PageFoldersSelection()
        {
            this.InitializeComponent();

            this.DataContext = new PageFoldersSelectionViewModel();

            Title = StepDescription;
        }

        #region IWizardPage members

        public string CurrentPageNumber
        {
            get { return "1"; }
        }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.CreateSync_FolderSelection; }
        }

        public bool SetFocus { get; set; }

        public string StepOverview
        {
            get { return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_PAGE_SYNC_PATH_HEADING); }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_PAGE_SYNC_PATH_DESC); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.CreateSync_Configurations; }
        }

        public IWizardHost WizardHost { get; set; }

        public bool IsVisited
        {
            get { return bIsVisited; }
            set
            {
                bIsVisited = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
            }
        }

        public bool IsDataLoaded { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The first load wraps the wizard's job data for the view model and shares it with the
        /// configurations page through the host's UserData; later visits keep what the user typed.
        /// </summary>
        public bool LoadData()
        {
            INavigationStepController navCtrl = NavigationController;
            if (!IsDataLoaded)
            {
                this.WizardHost.UserData = new UIJobData(this.WizardHost.Data);
                _stepMySelf.UserData = this.WizardHost.UserData;
                navCtrl.LoadData(true, _stepMySelf, null);
                IsDataLoaded = true;
            }
            else
            {
                navCtrl.LoadData(false, _stepMySelf, null);
            }
            IsVisited = true;
            return true;
        }

        public bool ValidateData()
        {
            return NavigationController.LeaveTo(_stepMySelf, null) == ResultCode.OK;
        }

        /// <summary>
        /// Writes the folders and the sync type into the job; the job is saved by the next page.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            NavigationController.SaveData(_stepMySelf);
            this.WizardHost.UserData = _stepMySelf.UserData;
            return true;
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                if (_buttonsWizard == null)
                {
                    _buttonsWizard = new Dictionary<WizardButtonType, WizardButtonInfo>
                                 {
                                     {
                                         WizardButtonType.Next, new WizardButtonInfo
                                                                {
                                                                    IsEnabled = true,
                                                                    Text = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_NEXT)
                                                                }
                                     }
                                 };
                }
                return _buttonsWizard;
            }
        }

        public void Dispose()
        {
            INavigationStepController navCtrl = this.DataContext as INavigationStepController;
            if (navCtrl != null)
            {
                navCtrl.Close(_stepMySelf);
            }
            GC.SuppressFinalize(this);
        }

        #endregion IWizardPage members

        private INavigationStepController NavigationController
        {
            get
            {
                INavigationStepController navCtrl = this.DataContext as INavigationStepController;
                if (navCtrl == null)
                    throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");
                return navCtrl;
            }
        }
    }
}
