namespace TalriZa.AutoBackup
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using NBEngineLib;
    using TalriZa.Common;
    using TalriZa.Wizard;

    /// <summary>
    /// Interaction logic for PageOnlineBackupSourceInfo.xaml: the first page of the online auto
    /// backup, the folders it backs up. Next leads to the sign-in page.
    /// </summary>
    public partial class PageOnlineBackupSourceInfo : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        private bool bIsVisited;
        private ObservableCollection<string> sourcePaths = new ObservableCollection<string>();
        private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        private WizardButtonInfo backButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK),
        };
        private WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT),
        };

        public PageOnlineBackupSourceInfo()
        {
            InitializeComponent();
            buttons.Add(WizardButtonType.Back, backButton);
            buttons.Add(WizardButtonType.Next, nextButton);
            listBoxSourcePaths.ItemsSource = sourcePaths;
            textBlockSourceInfo.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_SOURCE);
            buttonAddFolder.Content = UtilityFunctions.LoadString("IDS_BROWSE");
            buttonRemoveFolder.Content = UtilityFunctions.LoadString("IDS_DELETE");
            IsVisited = false;
            IsDataLoaded = false;
        }

        #region IWizardPage Members

        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.OnlineBackup_SelectData; }
        }

        public bool SetFocus { get; set; }

        public string StepOverview
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ELLEMEX_ONLINE_BACKUP); }
        }

        public string StepDescription
        {
            get { return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CONFIGURE_ONLINE_BACKUP); }
        }

        public WizardPage NextPageID
        {
            get { return WizardPage.OnlineBackup_LoginOnlineAccount; }
        }

        public IWizardHost WizardHost { get; set; }

        public bool IsVisited
        {
            get { return bIsVisited; }
            set
            {
                bIsVisited = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        public bool IsDataLoaded { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shows the source folders of the online job the host has loaded.
        /// </summary>
        public bool LoadData()
        {
            sourcePaths.Clear();
            INBCollection paths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as INBCollection;
            if (paths != null)
            {
                for (ulong i = 0; i < paths.GetCount(); i++)
                {
                    string path = paths.At(i) as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        sourcePaths.Add(path);
                    }
                }
                UtilityFunctions.DisposeCOMObject(paths);
            }
            IsDataLoaded = true;
            IsVisited = true;
            return true;
        }

        /// <summary>
        /// At least one folder must be backed up.
        /// </summary>
        public bool ValidateData()
        {
            if (sourcePaths.Count == 0)
            {
                CustomMessageBox.Show(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_SOURCE), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the folders into the online job.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            INBCollection paths = new NBCollection();
            foreach (string path in sourcePaths)
            {
                paths.Add(path);
            }
            WizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, paths);
            UtilityFunctions.DisposeCOMObject(paths);
            return true;
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return buttons; }
        }

        public void Dispose()
        {
            sourcePaths.Clear();
        }

        #endregion

        #region Event handlers

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            buttonAddFolder.Focus();
        }

        private void buttonAddFolder_Click(object sender, RoutedEventArgs e)
        {
            string path = UtilityFunctions.BrowseFolder(App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SELECT_SOURCE), string.Empty);
            if (!string.IsNullOrEmpty(path) && !sourcePaths.Contains(path))
            {
                sourcePaths.Add(path);
            }
        }

        private void buttonRemoveFolder_Click(object sender, RoutedEventArgs e)
        {
            string path = listBoxSourcePaths.SelectedItem as string;
            if (path != null)
            {
                sourcePaths.Remove(path);
            }
        }

        #endregion
    }
}
