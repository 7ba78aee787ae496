using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Wizard;

namespace TalriZa.Backup
{
    /// <summary>
    /// Step 2 of the file and drive backup wizards: where the backup goes. Each target of
    /// stackPanelNewTargetUC is a UserControlTargetSelection; PageSettings makes one job per target
    /// and writes each into the job data when it saves.
    /// </summary>
    public partial class PageTargetSelection : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private readonly Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private readonly WizardButtonInfo backButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK) };
        private readonly WizardButtonInfo nextButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT) };
        private IWizardHost wizardHost;
        private bool isVisited;

        public PageTargetSelection()
        {
            InitializeComponent();
            buttons.Add(WizardButtonType.Back, backButton);
            buttons.Add(WizardButtonType.Next, nextButton);
            stackPanelNewTargetUC.Children.Add(new UserControlTargetSelection());
            textBlockSelectTarget.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGETS_FOR_BACKUP);
            IsVisited = false;
            IsDataLoaded = false;
        }

        #region IWizardPage Members

        public event PropertyChangedEventHandler PropertyChanged;

        public string StepOverview
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGET); }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGETS_FOR_BACKUP); }
        }

        public string CurrentPageNumber
        {
            get { return "2"; }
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
            get { return WizardPage.Backup_TargetSelection; }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.Backup_Settings; }
        }

        /// <summary>
        /// Back leads to the source page of the wizard: the drives of a drive backup, the files of
        /// any other.
        /// </summary>
        public WizardPage PreviousPageID
        {
            get
            {
                if (WizardHost != null && WizardHost.WizardType == WizardType.Backup_Drive)
                {
                    return WizardPage.Backup_DriveSourceSelection;
                }
                return WizardPage.Backup_FileSourceSelection;
            }
        }

        public IWizardHost WizardHost
        {
            get { return wizardHost; }
            set
            {
                wizardHost = value;
                foreach (UserControlTargetSelection target in stackPanelNewTargetUC.Children)
                {
                    target.WizardHost = value;
                }
            }
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        /// <summary>
        /// The first visit shows the target the job already has (when editing or copying a job). A
        /// drive backup keeps its source drives out of the targets.
        /// </summary>
        public bool LoadData()
        {
            UserControlTargetSelection firstTarget = stackPanelNewTargetUC.Children[0] as UserControlTargetSelection;
            if (!IsDataLoaded)
            {
                LoadJobTarget(firstTarget);
                IsDataLoaded = true;
            }

            if (WizardHost.WizardType == WizardType.Backup_Drive)
            {
                PageDriveSourceSelection drivePage = WizardHost.Pages[WizardPage.Backup_DriveSourceSelection] as PageDriveSourceSelection;
                if (drivePage != null)
                {
                    foreach (UserControlTargetSelection target in stackPanelNewTargetUC.Children)
                    {
                        target.UserControlTrg.SelectedDrives = drivePage.SelectedDrives;
                    }
                }
            }

            IsVisited = true;
            return true;
        }

        /// <summary>
        /// Every target needs a path.
        /// </summary>
        public bool ValidateData()
        {
            foreach (UserControlTargetSelection target in stackPanelNewTargetUC.Children)
            {
                if (string.IsNullOrEmpty(target.TargetPath))
                {
                    CustomMessageBox.Show(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_TARGET_PATH_ERR), App.AppTitle,
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    target.textBoxTargetPath.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the targets in the information panel, where the settings page and the expert
        /// options read them (drive types, recorders).
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            UserControlInfoBar.InfoBarData info = WizardHost.UserControlInfoPanel.Info;
            info.TargetPaths.Clear();
            info.TargetDeviceInfos.Clear();
            foreach (UserControlTargetSelection target in stackPanelNewTargetUC.Children)
            {
                info.TargetPaths.Add(target.TargetPath);
                info.TargetDeviceInfos.Add(target.DeviceInfo);
            }
            info.TargetPathsString = string.Join(Environment.NewLine, info.TargetPaths);
            info.IsBackupTargetVisible = Visibility.Visible;
            return true;
        }

        #endregion

        /// <summary>
        /// Reads the job's target path, medium and, for an optical target, its recorder.
        /// </summary>
        private void LoadJobTarget(UserControlTargetSelection target)
        {
            INBCollection targetPaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
            if (targetPaths == null)
            {
                return;
            }
            if (targetPaths.GetCount() > 0)
            {
                string path = targetPaths.At(0) as string;
                Medium_Type medium = (Medium_Type)WizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                ISCSIDeviceInfo device = null;
                if (medium == Medium_Type.eCD)
                {
                    INBCollection devices = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SCSIDEVICES) as INBCollection;
                    if (devices != null && devices.GetCount() > 0)
                    {
                        device = devices.At(0) as ISCSIDeviceInfo;
                    }
                    UtilityFunctions.DisposeCOMObject(devices);
                }
                target.SetTarget(path, medium, device);
            }
            UtilityFunctions.DisposeCOMObject(targetPaths);
        }

        public void Dispose()
        {
            foreach (UserControlTargetSelection target in stackPanelNewTargetUC.Children)
            {
                target.UserControlTrg.Dispose();
            }
        }
    }
}
