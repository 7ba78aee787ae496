using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Wizard;

namespace TalriZa.Backup
{
    /// <summary>
    /// Step 1 of the drive backup wizard: the disks and partitions to back up, from the engine's
    /// drive list (UserControlDrivesExplorer). The checked drive items go into the job.
    /// </summary>
    public partial class PageDriveSourceSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private readonly Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private readonly WizardButtonInfo nextButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT) };
        private IWizardHost wizardHost;
        private bool isVisited;

        public PageDriveSourceSelection()
        {
            InitializeComponent();
            buttons.Add(WizardButtonType.Next, nextButton);
            IsVisited = false;
            IsDataLoaded = false;
        }

        /// <summary>
        /// The letters (or names) of the checked partitions; the target page keeps them out of the
        /// targets.
        /// </summary>
        public Collection<string> SelectedDrives
        {
            get { return userControlDrivesExplorer.GetSelectedDrives(); }
        }

        #region IWizardPage Members

        public event PropertyChangedEventHandler PropertyChanged;

        public string StepOverview
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_HEADERTITLE_DRIVE_BKUP_SELECT_PAGE); }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_HEADER_SUBTITLE_DRIVE_BKUP_SELECT_PAGE); }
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
            get { return WizardPage.Backup_DriveSourceSelection; }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.Backup_TargetSelection; }
        }

        public IWizardHost WizardHost
        {
            get { return wizardHost; }
            set
            {
                wizardHost = value;
                userControlDrivesExplorer.WizardHost = value;
            }
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// The drive list is read from the engine on the first visit; the drives the job already
        /// has are checked then.
        /// </summary>
        public bool LoadData()
        {
            if (!IsDataLoaded)
            {
                userControlDrivesExplorer.LoadDrivesInfo();
                IsDataLoaded = true;
            }
            IsVisited = true;
            return true;
        }

        /// <summary>
        /// At least one partition (or the master boot record) must be checked.
        /// </summary>
        public bool ValidateData()
        {
            if (userControlDrivesExplorer.GetSelectedDrives().Count == 0 && !userControlDrivesExplorer.IsMBRSelected)
            {
                CustomMessageBox.Show(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_DRIVES_PARTITIONS), App.AppTitle,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            return true;
        }

        public bool SaveData(bool isExecute)
        {
            INBCollection driveItems = userControlDrivesExplorer.GetSelectedDriveItems();
            WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DRIVEBACKUPITEM, driveItems);
            UtilityFunctions.DisposeCOMObject(driveItems);
            return true;
        }

        #endregion

        public void Dispose()
        {
            userControlDrivesExplorer.Dispose();
        }
    }
}
