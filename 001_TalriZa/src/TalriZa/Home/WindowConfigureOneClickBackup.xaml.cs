using System;
using System.Windows;
using Ellemex.Framework.Wpf;
using NBEngineLib;
using TalriZa.AutoBackup;
using TalriZa.Common;
using TalriZa.SetUpWizard;
using TalriZa.ViewModels;
using TalriZa.Wizard;

namespace TalriZa.Home
{
    /// <summary>
    /// Configures the one-click (LIVE) backup of the home page: its sources, its target drive and
    /// its interval. Confirmed choices go to the home page's view model, which saves the job and
    /// updates its task.
    /// </summary>
    public partial class WindowConfigureOneClickBackup : Window
    {
        private WindowConfigureOneClickBackupViewModel viewModel;
        private PageWelcomeViewModel welcomeViewModel;
        private TargetSelectionViewModel targetSelectionViewModel;
        private PageWizardHost wizardHost;

        public WindowConfigureOneClickBackup()
        {
            InitializeComponent();

            this.viewModel = new WindowConfigureOneClickBackupViewModel(this);
            this.DataContext = this.viewModel;

            WindowMain mainWindow = EllemexApplication.Current.MainWindow as WindowMain;
            this.welcomeViewModel = mainWindow.PageWelcomeViewModel;
            this.viewModel.SourceString = this.welcomeViewModel.BackupData;
            this.viewModel.DetinationString = this.welcomeViewModel.BackupDestination;
            // The job keeps the interval in minutes; the box shows hours.
            this.viewModel.IntervalTime = (this.welcomeViewModel.JobIntervalTime / 60).ToString();
            this.viewModel.SourcePathColl = this.welcomeViewModel.SourcePathsColl;
            if (this.welcomeViewModel.TargetDriveInfo != null)
            {
                this.viewModel.TargetPath = this.welcomeViewModel.TargetDriveInfo.RootPath;
            }

            this.sourceSelection.PreSelectedPaths = this.welcomeViewModel.SourcePathsColl;
            this.sourceSelection.LoadData(false);

            // The target list is the setup wizard's, sized for the current sources.
            this.wizardHost = new PageWizardHost();
            this.targetSelectionViewModel = new TargetSelectionViewModel(this.wizardHost, this, this.welcomeViewModel.BackUpDataSize, this.viewModel.TargetPath, null);
            this.destinationSelection.DataContext = this.targetSelectionViewModel;
            this.destinationSelection.Init();
        }

        /// <summary>
        /// OK ends the dialog with a true result; only then are the choices applied and saved.
        /// </summary>
        private void windowConfigureOneClickBackup_Closed(object sender, EventArgs e)
        {
            if (this.DialogResult == true)
            {
                INBCollection sourcePaths = this.sourceSelection.SelectedSourcePathsColl;
                this.viewModel.IsSourceConfigured = sourcePaths != null && sourcePaths.GetCount() > 0;
                if (this.viewModel.IsSourceConfigured)
                {
                    this.welcomeViewModel.UpdateSource(sourcePaths);
                    this.welcomeViewModel.SourcePathsColl = sourcePaths;
                    this.welcomeViewModel.IsDefaultSourcePath = false;
                }

                DriveInformation target = this.targetSelectionViewModel.TargetSelectionModel.SelectedDriveInformation;
                this.viewModel.IsTargetConfigured = target != null;
                if (this.viewModel.IsTargetConfigured)
                {
                    this.welcomeViewModel.UpdateTarget(target);
                    this.welcomeViewModel.TargetDriveInfo = target;
                    this.welcomeViewModel.IsDefaultTargetPath = false;
                }

                this.welcomeViewModel.JobIntervalTime = Convert.ToInt32(this.viewModel.IntervalTime) * 60;
                this.welcomeViewModel.SaveData(this.viewModel.IsSourceConfigured ? this.sourceSelection.GetSelectedDriveItems() : null);
            }

            this.targetSelectionViewModel.StopUPnPScanning();
            this.wizardHost.Dispose();
        }
    }
}
