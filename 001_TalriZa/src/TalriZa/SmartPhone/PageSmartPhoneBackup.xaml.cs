/*
 * Wizard page for smartphone backup that passes its wizard lifecycle calls to the shared
 * PageSmartPhoneBackupViewModel instance, which acts as the INavigationStepController. The first
 * LoadData runs the controller's preprocessing and a full load, and later visits run only a
 * reload. Validation and saving succeed when the controller reports OK, or when there is no
 * controller.
 */
using Ellemex.TalriZa.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.Wizard;
using TalriZa.ViewModels;
using NBEngineLib;
using Ellemex.TalriZa.Common;


namespace TalriZa.SmartPhone
{
    /// <summary>
    /// Interaction logic for PageSmartPhoneBackup.xaml
    /// </summary>
    public partial class PageSmartPhoneBackup : Page, IWizardPage
    {
        #region IWizardPage Members

        public string StepOverview
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_BACKUP_MOBILE");
            }
        }

        public string StepDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_BACKUP_MOBILE");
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
                return WizardPage.SmartPhone_Backup;
            }
        }

        public bool SetFocus { get; set; }

        public string CurrentPageNumber
        {
            get
            {
                // Fixed step label shown for this page.
                return "1";
            }
        }

        public IWizardHost WizardHost { get; set; }

        public bool LoadData()
        {
            // Records a page view on every load, including repeat visits.
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileBackup);

            var stepController = this.DataContext as INavigationStepController;
            if (stepController != null)
            {
                if (!IsDataLoaded)
                {
                    // On first entry, Preprocessor runs before the initial load; IsDataLoaded is
                    // set afterwards so later calls take the reload branch.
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
            // Leaving the step is allowed only when LeaveTo returns OK.
            var res = stepController != null ? stepController.LeaveTo(_stepMySelf, null) : ResultCode.OK;
            return res == ResultCode.OK;
        }

        public bool SaveData(bool isExecute)
        {
            var stepController = this.DataContext as INavigationStepController;
            // The isExecute argument is not used; the controller saves the step on its own terms.
            var res = stepController != null ? stepController.SaveData(_stepMySelf) : ResultCode.OK;
            return res == ResultCode.OK;
        }

        /// <summary>
        /// Left empty, so this page supplies no button settings of its own.
        /// </summary>
        private Dictionary<WizardButtonType, WizardButtonInfo> _buttonsWizard = new Dictionary<WizardButtonType, WizardButtonInfo>();
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                return _buttonsWizard;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            // The shared view model is not disposed here, so it outlives this page.
            GC.SuppressFinalize(this);
        }

        private readonly NavigationStep _stepMySelf = new NavigationStep("TalriZa.SmartPhone.PageSmartPhoneBackup ");

        public PageSmartPhoneBackup()
        {
            InitializeComponent();
            // Every instance of this page binds to the same singleton view model.
            this.DataContext = PageSmartPhoneBackupViewModel.Instance;
        }
    }
}
