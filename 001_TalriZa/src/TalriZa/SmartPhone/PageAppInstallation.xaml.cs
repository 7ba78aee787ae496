/*
 * A wizard page for the app installation step of a mobile backup. It creates its own view model as
 * the DataContext and offers only a Back button. LoadData records an analytics page view on every
 * call but runs the controller's Preprocessor only once, guarded by IsDataLoaded. ValidateData and
 * SaveData pass the step to the controller and treat a DataContext that is not a controller as
 * success. NextPageID always returns this page's own id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using TalriZa.ViewModels;
using TalriZa.Wizard;
using Ellemex.TalriZa.Navigation;
using TalriZa.Common;

namespace TalriZa.SmartPhone
{
    /// <summary>
    /// Interaction logic for PageAppInstallation.xaml
    /// </summary>
    public partial class PageAppInstallation : Page, TalriZa.Wizard.IWizardPage, INotifyPropertyChanged, IDisposable
    {
        PageAppInstallationViewModel _viewModel;

        /// <summary>
        /// The dictionary of navigation buttons.
        /// </summary>
        Dictionary<WizardButtonType, WizardButtonInfo> _buttonsWizard = new Dictionary<WizardButtonType, WizardButtonInfo>();

        /// <summary>
        /// Information on the current step.
        /// </summary>
        readonly NavigationStep _stepMySelf = new NavigationStep("TalriZa.SmartPhone.PageAppInstallation");

        public PageAppInstallation()
        {
            InitializeComponent();

            // navigation buttons
            var backButtonInfo = new WizardButtonInfo { Text = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACK), IsEnabled = true };
            // Back is the only button registered. There is no Next entry.
            _buttonsWizard.Add(WizardButtonType.Back, backButtonInfo);

            _viewModel = new PageAppInstallationViewModel();
            this.DataContext = _viewModel;
        }
        #region IWizardPage Members

        public string StepOverview
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_INSTALL_APP_TITLE");
            }
        }

        public string StepDescription
        {
            get
            {
                // This loads the same resource as StepOverview, so the title and the description
                // show the same text.
                return UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_INSTALL_APP_TITLE");
            }
        }

        public bool IsVisited { get; set; }

        public bool IsDataLoaded { get; set; }

        public NBEngineLib.WizardPage NextPageID
        {
            // Returning the current id means this page never points the wizard to a different
            // page.
            get { return this.CurrentPageId; }
        }

        public NBEngineLib.WizardPage CurrentPageId
        {
            get { return NBEngineLib.WizardPage.SmartPhone_APP_Installation; }
        }

        public bool SetFocus { get; set; }

        public string CurrentPageNumber
        {
            get { return "2"; }
        }

        public IWizardHost WizardHost { get; set; }

        public bool LoadData()
        {
            // Tracking comes before the IsDataLoaded check, so every call records a view even when
            // preprocessing is skipped.
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileBackupInstallation);
            if (!IsDataLoaded)
            {
                var controller = this.DataContext as Ellemex.TalriZa.Navigation.INavigationStepController;
                if (null != controller)
                {
                    controller.Preprocessor(_stepMySelf);
                    // The flag is set only after Preprocessor returns. If the DataContext is not a
                    // controller, or Preprocessor throws, it stays false and the next call tries
                    // again.
                    IsDataLoaded = true;
                }
            }
            return true;
        }

        public bool ValidateData()
        {
            var controller = this.DataContext as Ellemex.TalriZa.Navigation.INavigationStepController;

            // Without a controller the result defaults to OK, so the page always validates.
            var result = (null != controller) ? (ResultCode)controller.LeaveTo(_stepMySelf, null) : ResultCode.OK;
            return (result == ResultCode.OK);
        }

        public bool SaveData(bool isExecute)
        {
            var controller = this.DataContext as Ellemex.TalriZa.Navigation.INavigationStepController;

            // UserData is set even when there is no controller to receive the step.
            this._stepMySelf.UserData = this.WizardHost;

            var result = (null != controller) ? (ResultCode)controller.SaveData(_stepMySelf) : ResultCode.OK;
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
    }
}
