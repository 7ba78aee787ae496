using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.SetUpWizard;
using TalriZa.Wizard;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// Interaction logic for PageSmartBackupTargetSelection.xaml: the target drive of the local
    /// auto backup, over the setup wizard's TargetSelectionViewModel. Next saves the job with the
    /// target and sets up its task, then shows the status page.
    /// </summary>
    public partial class PageSmartBackupTargetSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private bool isVisited;
        private TargetSelectionViewModel viewModel;
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = UtilityFunctions.LoadString("IDS_WIZARD_BUTTON_TYPE_NEXT")
        };

        public PageSmartBackupTargetSelection()
        {
            InitializeComponent();
            buttons.Add(WizardButtonType.Next, nextButton);
            IsVisited = false;
            IsDataLoaded = false;
        }

        /// <summary>
        /// Set when the auto backup is being turned on with the target chosen here (no drive fitted
        /// on the options page): the status page then runs it after its countdown. A target changed
        /// from the status page only updates the job and its task.
        /// </summary>
        public bool IsStartSmartBackup { get; set; }

        /// <summary>
        /// Set by the host while the user moves on to the status or settings page; only then is
        /// the target checked and saved. Leaving for any other page keeps the job as it was.
        /// </summary>
        public bool IsNextButtonClicked { get; set; }

        #region IWizardPage members

        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.SmartBackup_Target_Information; }
        }

        public bool SetFocus { get; set; }

        public string StepOverview
        {
            get { return UtilityFunctions.LoadString("IDS_SMART_STATUS_TARGET_INFO"); }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGET); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.SmartBackup_Status; }
        }

        public IWizardHost WizardHost { get; set; }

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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The first visit lists the drives with the job's current target checked; later visits
        /// read the drive list again.
        /// </summary>
        public bool LoadData()
        {
            IsVisited = true;
            if (viewModel != null)
            {
                if (viewModel.RefreshDriveListCommand.CanExecute(null))
                {
                    viewModel.RefreshDriveListCommand.Execute(null);
                }
                return true;
            }

            string currentTarget = null;
            INBCollection targets = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
            if (targets != null)
            {
                if (targets.GetCount() > 0)
                {
                    currentTarget = targets.At(0) as string;
                }
                UtilityFunctions.DisposeCOMObject(targets);
            }

            // The view model compares the free space in bytes.
            long sourceDataSize = UtilityFunctions.GetLocalAutoBackupSourceFileSize(null, WizardHost.Data) * 1073741824;
            viewModel = new TargetSelectionViewModel(WizardHost as PageWizardHost, Application.Current.MainWindow, sourceDataSize, currentTarget, null);
            targetSelectionView.DataContext = viewModel;
            IsDataLoaded = true;
            return true;
        }

        public bool ValidateData()
        {
            if (!IsNextButtonClicked || viewModel == null)
            {
                return true;
            }
            return viewModel.ValidateData();
        }

        /// <summary>
        /// Saves the job with the chosen target and creates, or enables and updates, its task.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            if (!IsNextButtonClicked || viewModel == null)
            {
                return true;
            }

            viewModel.SaveData();
            if (!IsStartSmartBackup)
            {
                Application.Current.Properties["TaskRun"] = false;
            }
            IsStartSmartBackup = false;
            return true;
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        public void Dispose()
        {
            if (viewModel != null)
            {
                viewModel.StopUPnPScanning();
                viewModel = null;
            }
        }

        #endregion
    }
}
