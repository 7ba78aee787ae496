/*
 * A wizard page for sync job options that keeps a SyncSettingsViewModel as its DataContext and
 * connects it to the wizard host. The host calls LoadData when the page is shown, ValidateData
 * before leaving it, and SaveData to store it. Each call goes to the view model through
 * INavigationStepController, always with the same _stepMySelf step object. View model property
 * changes update the Finish entry in Buttons. Dispose releases the view model and clears the
 * DataContext, after which those three calls throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TalriZa.Models;
using TalriZa.Wizard;
using Ellemex.TalriZa.Navigation;
using NBEngineLib;
using TalriZa.Common;

namespace TalriZa.Sync
{
	/// <summary>
    /// Interaction logic for SyncSettings.xaml
    /// </summary>
    public partial class SyncSettings : IWizardPage, INotifyPropertyChanged, IDisposable
    {
        public SyncSettings()
        {
            this.InitializeComponent();

            // The DataContext must be assigned before subscribing, because the handler below is
            // attached through it; the cast only subscribes if the view model implements
            // INotifyPropertyChanged.
            this.DataContext = new SyncSettingsViewModel();

            INotifyPropertyChanged viewModel = this.DataContext as INotifyPropertyChanged;
            if (viewModel != null)
                viewModel.PropertyChanged += OnViewModel_PropertyChanged;

            Title = StepDescription;
        }

        /// <summary>
        /// One step instance is reused for load, leave and save, so the controller always receives
        /// the same object; its UserData is filled on the first load only.
        /// </summary>
        private readonly NavigationStep _stepMySelf = new NavigationStep("TalriZa.Sync.PageFoldersSelection", null);

        /// <summary>
        /// Keeps the Finish button in line with the view model. RunNowPlease switches the text
        /// between CREATE_JOB and IDS_OK. A backup name error disables Finish unless the license is
        /// limited. The license flag is copied directly. Reading Buttons here builds the dictionary
        /// if it does not exist yet.
        /// </summary>
        private void OnViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SyncSettingsViewModel viewModel = this.DataContext as SyncSettingsViewModel;
            if (viewModel == null)
                return;

            switch (e.PropertyName)
            {
                case "RunNowPlease":
                    Buttons[WizardButtonType.Finish].Text = viewModel.RunNowPlease ? UtilityFunctions.LoadString("CREATE_JOB") : UtilityFunctions.LoadString("IDS_OK");
                    break;
                case "BackupNameErrorMessage":
                    Buttons[WizardButtonType.Finish].IsEnabled = viewModel.IsLicenseLimited || string.IsNullOrEmpty(viewModel.BackupNameErrorMessage);
                    break;
                case "IsLicenseLimited":
                    Buttons[WizardButtonType.Finish].IsLicenseLimited = viewModel.IsLicenseLimited;
                    break;
            }
        }

        #region IWizardPage members

        private bool _setFocus = false;
        public string CurrentPageNumber
        {
            get { return "2"; }
        }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.CreateSync_Configurations; }
        }

        public bool SetFocus
        {
            get { return _setFocus; }
            set { _setFocus = value; }
        }

        public string StepOverview
        {
            get { return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_SELECT_OPTIONS); }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString("IDS_SELECT_SYNC_OPTIONS"); }
        }

        public WizardPage NextPageID
        {
            // No following page is given, so this page ends the wizard's sequence after the folder
            // selection page.
            get { return WizardPage.WizardPageNone; }
        }

        public WizardPage PreviousPageID
        {
            get { return WizardPage.CreateSync_FolderSelection; }
        }

        public IWizardHost WizardHost { get; set; }
        private bool bIsVisited = false;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsVisited {
            get { return bIsVisited;}
            set { bIsVisited = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));}
        }
        /// <summary>
        /// Tells LoadData whether this is the first visit, which passes true and the host's
        /// UserData, or a return visit.
        /// </summary>
        public bool IsDataLoaded { get; set; }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        /// <summary>
        /// Works out RunNowPlease before loading. For a new job, meaning no wizard options or no
        /// OriginalJobData, it stays true. When editing, it is true only if the sync type, the
        /// source paths or the target paths differ from the original job. These are checked in that
        /// order, and the check stops at the first difference. For example, with the same type and
        /// sources but changed targets, the result is true and Finish shows CREATE_JOB.
        /// </summary>
        public bool LoadData()
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.SyncSchedule);

            INavigationStepController navCtrl = this.DataContext as INavigationStepController;
            // Throws when the DataContext is missing or of the wrong type, for example after
            // Dispose has set it to null.
            if (navCtrl == null)
                throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");

            var runNowPlease = true;
            JobWizardOptionsData wizData = this.WizardHost.Options != null ? this.WizardHost.Options.DataContext as JobWizardOptionsData : null;
            if (wizData != null && wizData.OriginalJobData != null)
            {
                var syncType = (NBSyncType)this.WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNCTYPE);
                runNowPlease = syncType != wizData.OriginalJobData.SyncType;
                if (!runNowPlease)
                {
                    var srcDataIter = this.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.
                        NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM) as INBCollection;
                    var sourcePathList = new List<PathListItemWrapper>();
                    NBCollectionWrapper.ConvertAll(srcDataIter, sourcePathList, PathListItemWrapper.Converter);
                    // The COM collection is released as soon as it has been converted, so no
                    // engine reference outlives this block.
                    UtilityFunctions.DisposeCOMObject(srcDataIter);
                    srcDataIter = null;
                    runNowPlease = !NBCollectionWrapper.Equals(wizData.OriginalJobData.SourcePaths, sourcePathList);
                    if (!runNowPlease)
                    {
                        var targetDataIter = this.WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.
                            NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM) as INBCollection;
                        // The same list is reused for the targets, so it must be cleared first or
                        // source entries would be mixed into the target comparison.
                        sourcePathList.Clear();
                        NBCollectionWrapper.ConvertAll(targetDataIter, sourcePathList, PathListItemWrapper.Converter);
                        UtilityFunctions.DisposeCOMObject(targetDataIter);
                        targetDataIter = null;
                        runNowPlease = !NBCollectionWrapper.Equals(wizData.OriginalJobData.TargetPaths, sourcePathList);
                    }
                }
            }

            var syncVM = this.DataContext as SyncSettingsViewModel;
            if (syncVM != null)
            {
                // Set on every visit, so returning from the folder page after changing paths
                // updates the flag.
                syncVM.RunNowPlease = runNowPlease;
            }
            if (!IsDataLoaded)
            {
                _stepMySelf.UserData = this.WizardHost.UserData;
                // The first load passes true along with the host's UserData; later loads pass
                // false and keep the UserData from the first visit.
                navCtrl.LoadData(true, _stepMySelf, null);
                IsDataLoaded = true;
            }
            else
            {
                navCtrl.LoadData(false, _stepMySelf, null);
            }
            return true;
        }

        public bool ValidateData()
        {
            INavigationStepController navCtrl = this.DataContext as INavigationStepController;
            if (navCtrl == null)
                throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");

            // The controller decides whether the page may be left; any result other than
            // ResultCode.OK keeps the wizard on this page.
            ResultCode resCode = navCtrl.LeaveTo(_stepMySelf, null);
            return (resCode == ResultCode.OK);
        }

        /// <summary>
        /// The isExecute argument does not affect this method; it returns true whenever the
        /// controller's save returns without throwing.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            INavigationStepController navCtrl = this.DataContext as INavigationStepController;
            if (navCtrl == null)
                throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");

            navCtrl.SaveData(_stepMySelf);
            return true;
        }

        /// <summary>
        /// The DataContext is cleared only when the view model is disposable; if it is not, it
        /// stays attached.
        /// </summary>
        public void Dispose()
        {
            IDisposable disposableViewModel = this.DataContext as IDisposable;
            if (disposableViewModel != null)
            {
                disposableViewModel.Dispose();
                this.DataContext = null;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Built lazily on first access. Finish starts enabled with the CREATE_JOB text, and its
        /// license flag is read from the view model at that moment; later changes arrive through
        /// OnViewModel_PropertyChanged.
        /// </summary>
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                if (_buttonsWizard == null)
                {
                    var vm = this.DataContext as SyncSettingsViewModel;
                    _buttonsWizard = new Dictionary<WizardButtonType, WizardButtonInfo>
                                 {
                                     {
                                         WizardButtonType.Back, new WizardButtonInfo
                                                                {
                                                                    IsEnabled = true,
                                                                    Text = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_BACK)
                                                                }
                                                                },
                                     {
                                         WizardButtonType.Finish, new WizardButtonInfo
                                                                {
                                                                    IsEnabled = true,
                                                                    IsLicenseLimited =  vm != null && vm.IsLicenseLimited,
                                                                    Text =UtilityFunctions.LoadString("CREATE_JOB")
                                                                }
                                                                }
                                 };
                }
                return _buttonsWizard;
            }
        }

        private Dictionary<WizardButtonType, WizardButtonInfo> _buttonsWizard;

        #endregion IWizardPage members
    }
}
