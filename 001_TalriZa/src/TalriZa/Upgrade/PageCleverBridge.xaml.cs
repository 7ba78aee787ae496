/*
 * Wizard upgrade page that gives its step logic to a PageCleverBridgeViewModel created for each
 * page instance and used as the INavigationStepController. LoadData runs the controller's
 * preprocessing and a full load on the first visit and only a reload afterwards. ValidateData and
 * SaveData pass when the controller returns OK, and also when there is no controller. The page
 * builds its Back and Finish buttons on first access and disposes its own view model when it is
 * disposed.
 */
using Ellemex.TalriZa.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Wizard;
using TalriZa.ViewModels;
using Ellemex.TalriZa.Common;

namespace TalriZa.Upgrade
{
    /// <summary>
    /// Interaction logic for PageCleverBridge.xaml
    /// </summary>
    public partial class PageCleverBridge : Page, IWizardPage
    {
        #region IWizardPage Members

        public string StepOverview
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_PAGE_UPGRADE_UPGRADE_CLEVERBRIDGE_TITLE");
            }
        }

        public string StepDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_PAGE_UPGRADE_UPGRADE_CLEVERBRIDGE_TITLE");
            }
        }

        public bool IsVisited { get; set; }
        public bool IsDataLoaded { get; set; }

        public WizardPage NextPageID
        {
            get
            {
                // The next page ID is this page's own ID.
                return this.CurrentPageId;
            }
        }

        public WizardPage CurrentPageId
        {
            get
            {
                return WizardPage.Upgrade_CleverBridge;
            }
        }

        public bool SetFocus { get; set; }

        public string CurrentPageNumber
        {
            get
            {
                // Fixed step label shown for this page.
                return "2";
            }

        }

        public IWizardHost WizardHost { get; set; }

        public bool LoadData()
        {
            var stepController = this.DataContext as INavigationStepController;
            if (stepController != null)
            {
                if (!IsDataLoaded)
                {
                    // The first visit runs Preprocessor before the initial load and then sets
                    // IsDataLoaded; every later visit takes the reload branch.
                    stepController.Preprocessor(_stepMySelf);
                    stepController.LoadData(true, _stepMySelf, null);
                    IsDataLoaded = true;
                }
                else
                {
                    stepController.LoadData(false, _stepMySelf, null);
                }
            }

            return true;
        }

        public bool ValidateData()
        {
            var stepController = this.DataContext as INavigationStepController;
            // The wizard may leave the page only when LeaveTo reports OK; with no controller the
            // check passes.
            var res = stepController != null ? stepController.LeaveTo(_stepMySelf, null) : ResultCode.OK;
            return res == ResultCode.OK;
        }

        public bool SaveData(bool isExecute)
        {
            var stepController = this.DataContext as INavigationStepController;
            // The isExecute flag is ignored; the result depends only on the controller's SaveData.
            var res = stepController != null ? stepController.SaveData(_stepMySelf) : ResultCode.OK;
            return res == ResultCode.OK;
        }

        private Dictionary<WizardButtonType, WizardButtonInfo> _buttonsWizard;
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                // Built once on first access and then reused, so the button texts are loaded a
                // single time per page.
                if (_buttonsWizard == null)
                {
                    _buttonsWizard = new Dictionary<WizardButtonType, WizardButtonInfo>();
                    _buttonsWizard.Add(WizardButtonType.Back, new WizardButtonInfo() { IsEnabled = true, Text = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_BACK) });
                    // The Finish button reuses the page title string as its label.
                    _buttonsWizard.Add(WizardButtonType.Finish, new WizardButtonInfo() { IsEnabled = true, Text = UtilityFunctions.LoadString("IDS_PAGE_UPGRADE_UPGRADE_CLEVERBRIDGE_TITLE") });
                }

                return _buttonsWizard;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only a view model that implements IDisposable is released; the DataContext is
            // cleared afterwards so the page no longer holds a disposed object.
            var disposableObject = this.DataContext as IDisposable;
            if (disposableObject != null)
            {
                disposableObject.Dispose();
                this.DataContext = null;
            }

            GC.SuppressFinalize(this);
        }

        #endregion

        private readonly NavigationStep _stepMySelf = new NavigationStep("TalriZa.SmartPhone.PageSmartPhoneBackup ");

        public PageCleverBridge()
        {
            InitializeComponent();
            // Unlike the shared smartphone view model, each page gets its own instance, which is
            // why Dispose can release it.
            this.DataContext = new PageCleverBridgeViewModel();
        }
    }
}
