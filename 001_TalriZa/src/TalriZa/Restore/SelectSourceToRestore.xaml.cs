/*
 * A wizard page for choosing the source of a restore. Its view model is built around the inner
 * frame's navigation service and an online service, and is set as the DataContext. LoadData,
 * ValidateData and SaveData all pass one NavigationStep describing this page to that DataContext,
 * which must be an INavigationStepController. The page offers Browse and Next buttons, and the
 * Next button's enabled state follows the view model's CanLeave through PropertyChanged. The next
 * page comes from the view model, falling back to this page's own id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using TalriZa.ViewModels;
using TalriZa.Wizard;
using Ellemex.TalriZa.Navigation;
using NBEngineLib;


using TalriZa.Common;
using Ellemex.TalriZa;


namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for SelectSourceToRestore.xaml
    /// </summary>
    public partial class SelectSourceToRestore : Page, TalriZa.Wizard.IWizardPage, INotifyPropertyChanged, IDisposable
    {
        #region IWizardPage Members
        /// <summary>
        /// Backing field for IsVisited, so that its setter can raise PropertyChanged.
        /// </summary>
        private bool bIsVisited = false;
        /// <summary>
        /// Gets the overview of the step.
        /// </summary>
        public string StepOverview
        {
            get { return UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_SELECT_SOURCE); }
        }

        public string StepDescription
        {
            get { return UtilityFunctions.LoadString("IDS_RESTORE_STEP1_DESC_NEW"); }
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

                // The event is raised only when there are subscribers. It fires on every set, even
                // when the value is unchanged.
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }

            }
        }


        /// <summary>
        /// A plain flag that LoadData in this class never reads, so LoadData calls the controller
        /// every time.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            set;
        }

        public WizardPage NextPageID
        {
            get
            {
                var viewModel = this.DataContext as SelectSourceToRestoreViewModel;
                // A DataContext that is not the expected view model gives the enum's default
                // value, which the next check treats the same as the view model not choosing a
                // page.
                WizardPage nextPage = (null != viewModel) ? (WizardPage)viewModel.NextPageID : default(WizardPage);
                if (nextPage == default(WizardPage))
                {
                    // For example, while the view model's NextPageID is still the default, the
                    // wizard is told that Restore_SourceSelection is next, so it stays on this
                    // page.
                    nextPage = this.CurrentPageId;
                }
                return nextPage;
            }
        }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.Restore_SourceSelection; }
        }

        public bool SetFocus
        {
            get;
            set;
        }

        public string CurrentPageNumber
        {
            get { return "1"; }
        }

        public IWizardHost WizardHost
        {
            get;
            set;
        }

        public bool LoadData()
        {
            INavigationStepController controller = this.DataContext as INavigationStepController;
            if (null == controller) 
            {
                // Each of the three controller methods throws unless the DataContext implements
                // INavigationStepController.
                throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");
            }

            // Trigger the loading of the data. 
            controller.LoadData(false, _stepMySelf, null);
            return true;
        }



        public bool ValidateData()
        {
            INavigationStepController controller = this.DataContext as INavigationStepController;
            if (null == controller)
            {
                throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");
            }
            ResultCode result = controller.LeaveTo(_stepMySelf, null);
            // Only ResultCode.OK counts as valid. Any other code from LeaveTo gives false.
            return (result == ResultCode.OK);
        }

        public bool SaveData(bool isExecute)
        {
            INavigationStepController controller = this.DataContext as INavigationStepController;
            if (null == controller)
            {
                throw new ArgumentNullException("Please use the correct DataContext,  must implement interface INavigationStepController.");
            }
            // The wizard host is attached to the step before SaveData, so the controller receives
            // the host together with the step.
            this._stepMySelf.UserData = this.WizardHost;

            ResultCode result = controller.SaveData(_stepMySelf);
            return (result == ResultCode.OK);
        }



        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return _buttonsWizard; }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Dictionary that contains the buttons and their functionality.
        /// </summary>
        Dictionary<WizardButtonType, WizardButtonInfo> _buttonsWizard = new Dictionary<WizardButtonType, WizardButtonInfo>();

        /// <summary>
        /// The data file selection, setup titles, footer, buttons, and NavigationFrame.
        /// </summary>
        SelectSourceToRestoreViewModel _viewModel;

        /// <summary>
        /// Information on the current step.
        /// </summary>
        readonly NavigationStep _stepMySelf = new NavigationStep(typeof(SelectSourceToRestore).ToString());

        public SelectSourceToRestore(IOnlineService onlineService)
        {
            InitializeComponent();

            // This must follow InitializeComponent, because frameSubPages only exists once the
            // XAML has been loaded.
            _viewModel = new SelectSourceToRestoreViewModel(this.frameSubPages.NavigationService, onlineService);
            this.DataContext = _viewModel;

            // Subscribing here is what keeps the Next button in step with the view model's
            // CanLeave.
            _viewModel.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

            // navigation buttons
            var nextButtonInfo = new WizardButtonInfo { Text = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_NEXT), IsEnabled = true };
            var BrowseButtonInfo = new WizardButtonInfo { Text = UtilityFunctions.LoadString("IDS_BROWSE"), IsEnabled = true };
            nextButtonInfo.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(NBEngineLib.NBRES_RESID.NBRES_IDS_TOOLTIP_NEXT_BUTTON));
            BrowseButtonInfo.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_RESTORE_PATH"));

            // Dictionary.Add throws on a duplicate key, so each button type can be registered only
            // once. Both buttons start enabled.
            _buttonsWizard.Add(WizardButtonType.Browse, BrowseButtonInfo);
            _buttonsWizard.Add(WizardButtonType.Next, nextButtonInfo);

        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Null event arguments are ignored rather than dereferenced.
            if (null == e)
            {
                return;
            }

            switch (e.PropertyName)
            {
                // Control the state of "Next" button.
                case "CanLeave":
                    // This updates the same WizardButtonInfo object that Buttons exposes, so
                    // anyone holding that dictionary sees the change. It relies on the Next entry
                    // added in the constructor.
                    _buttonsWizard[WizardButtonType.Next].IsEnabled = _viewModel.CanLeave;
                    break;

                // Every other property change is ignored.
                default:
                    break;
            }
            
        }

    }
}
