/*
 * Lets the user pick a backup from a combo box, open it in the wizard host's job data, search its
 * file items for a typed term and gather checked results into a restore basket whose paths callers
 * read through BasketItemPaths. Picking a backup clears the results and the basket, then loads
 * either a file backup, which is first checked for a password through a dialog, or a drive backup.
 * Both paths end in OpenBackup, which raises DisableMainWindow before and after the load, reports
 * a failure in a message box, and otherwise refreshes the info panel. For a drive backup, a
 * successful open goes on to CreateFileTreeFromDriveBackup, which marks one supported drive and
 * raises CreateFilesFromDriveBackup. WizardHost has to be assigned before a search, since
 * SearchItemInBackup reads the host's data directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using TalriZa;
using TalriZa.Common;
using TalriZa.FilesExplorer;
using TalriZa.Restore.Models;
using TalriZa.Wizard;
using NBEngineLib;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for UserControlFilesSearchView.xaml
    /// </summary>
    public partial class UserControlFilesSearchView : UserControl
    {
        /// <summary>
        /// Set by LoadToolTips so that the Loaded handler, which can run again each time the
        /// control is shown, builds the tooltips only once.
        /// </summary>
        private bool toolTipsLoaded;
        private IWizardHost wizardHost;
        private WindowWait waitWindow;

        public delegate void DisableMainWindowDelegate(bool isShow, string desc, bool isCreateFile);

        /// <summary>
        /// Raised as (true, loading text, false) before a backup is opened, (false, empty, false)
        /// after it, and (true, file-creation text, true) once file creation from a drive backup
        /// has started.
        /// </summary>
        private DisableMainWindowDelegate disableMainWindowHandler;
        public event DisableMainWindowDelegate DisableMainWindow
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.disableMainWindowHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.disableMainWindowHandler -= value;
            }
        }

        /// <summary>
        /// Lets EnableMainWindow re-invoke itself on the dispatcher thread.
        /// </summary>
        private delegate void EnableMainWindowDelegate(bool isEnable);

        /// <summary>
        /// Field initializers run before this body, so both collections already exist when they
        /// become the data contexts of the basket list and the results list.
        /// </summary>
        public UserControlFilesSearchView()
        {
            InitializeComponent();
            listBoxBasket.DataContext = this.basketItems;
            listViewFilesandFolders.DataContext = this.searchedItems;
        }

        /// <summary>
        /// Called with a drive label and the path of the job file to create; a false return makes
        /// CreateFileTreeFromDriveBackup show a failure message.
        /// </summary>
        public delegate bool CreateFilesFromDriveBackuDelegate(string driveLabel, string nbiPath);

        /// <summary>
        /// The results list is bound to the data source's own list, so SearchFileItem filling that
        /// list updates the view directly.
        /// </summary>
        private ObservableCollection<DataSourceBase> searchedItems
        {
            get
            {
                return this.backupDataSource.lst;
            }
        }

        private ObservableCollection<BackupInfo> backupInfoList = new ObservableCollection<BackupInfo>();
        private ObservableCollection<DataSourceBase> basketItems = new ObservableCollection<DataSourceBase>();
        /// <summary>
        /// Holds the paths of the items in basketItems; the check and remove handlers add and
        /// remove both together.
        /// </summary>
        private ObservableCollection<string> basketItemPaths = new ObservableCollection<string>();
        private DataSourceBackup backupDataSource = new DataSourceBackup();
        /// <summary>
        /// Stays -2 until LoadDriverBackupForSearch is about to open a drive backup and sets it to
        /// 0; OpenBackup builds a drive file tree only while it is 0 or more, and it is also the
        /// index of the supported drive to use.
        /// </summary>
        private int selectindex = -2;
        private CreateFilesFromDriveBackuDelegate createFilesFromDriveBackupHandler;
        public event CreateFilesFromDriveBackuDelegate CreateFilesFromDriveBackup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.createFilesFromDriveBackupHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.createFilesFromDriveBackupHandler -= value;
            }
        }

        private delegate void PostOpenBackupForSearchDelegate(NB_ERROR_CODE eResult);
        private delegate void PreOpenBackupForSearchDelegate();

        #region Private 
    
        #region Events
        /// <summary>
        /// Puts the localized help text back when the box is left empty; GotFocus clears the box
        /// again on the next focus.
        /// </summary>
        private void comboBoxSearchFiles_LostFocus(object sender, RoutedEventArgs e)
        {
            if (comboBoxSearchFiles.Text.Trim().Length == 0)
            {
                comboBoxSearchFiles.Text = App.NBEngine.LoadString(NBRES_RESID.IDS_TEXTBOXHELPMESS);
            }
        }

        /// <summary>
        /// Clears any text on focus, a search term typed earlier included.
        /// </summary>
        private void comboBoxSearchFiles_GotFocus(object sender, RoutedEventArgs e)
        {
            comboBoxSearchFiles.Text = "";
        }

        private void buttonSearchItem_Click(object sender, RoutedEventArgs e)
        {
            SearchItemInBackup();
        }

        /// <summary>
        /// Pressing Return runs the same search as the search button.
        /// </summary>
        private void comboBoxSearchInBackup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                SearchItemInBackup();
            }
        }

        /// <summary>
        /// Handles check box events bubbling up from the result rows; other sources are ignored,
        /// and an indeterminate state changes nothing.
        /// </summary>
        private void listViewFilesandFolders_CheckChanged(object sender, RoutedEventArgs e)
        {
            int x;
            int y;
            var chkSender = e.OriginalSource as CheckBox;
            if (chkSender == null)
                return;
            bool flag = false;
            // A path already in the basket is not added again, so checking the same file in a
            // later search leaves the basket unchanged.
            if (chkSender.IsChecked==true)
            {
                for (x = 0; x < this.basketItems.Count; x++)
                {
                    if (this.basketItems[x].Path == (chkSender.DataContext as DataSourceBackup).Path)
                    {
                        flag = true;
                        break;
                    }
                }
                if (this.basketItems.Count == 0 || !flag)
                {
                    this.basketItems.Add(chkSender.DataContext as DataSourceBackup);
                    this.basketItemPaths.Add((chkSender.DataContext as DataSourceBackup).Path);
                }
            }
            else if (chkSender.IsChecked == false)
            {
                // Removes only the first basket item with the row's path, along with that path
                // from basketItemPaths.
                for (y = 0; y < this.basketItems.Count; y++)
                {
                    if (this.basketItems[y].Path == (chkSender.DataContext as DataSourceBackup).Path)
                    {
                        this.basketItems.RemoveAt(y);
                        if (!this.basketItemPaths.Contains((chkSender.DataContext as DataSourceBackup).Path))
                        {
                            break;
                        }
                        this.basketItemPaths.Remove((chkSender.DataContext as DataSourceBackup).Path);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Results and basket both belong to the previously chosen backup, so they are emptied
        /// before a new backup loads; the wait cursor covers the synchronous load.
        /// </summary>
        private void comboBoxSearchInBackup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedInfo = comboBoxSearchInBackup.SelectedItem as BackupInfo;
            if (selectedInfo == null)
                return;
            this.Cursor = Cursors.Wait;
            this.searchedItems.Clear();
            basketItemPaths.Clear();
            basketItems.Clear();
            if (selectedInfo.IsFileBackup)
            {
                LoadBackupForSearch(selectedInfo);
            }
            else if (selectedInfo.IsDriveComboBoxVisible == Visibility.Visible)
            {
                LoadDriverBackupForSearch(selectedInfo);
            }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Removes the selected basket items and then unticks matching rows in the search results.
        /// </summary>
        private void buttonRemoveSelectedItem_Click(object sender, RoutedEventArgs e)
        {
            List<string> _path = new List<string>();
            if (listBoxBasket.SelectedItems.Count > 0)
            {
                // The selection is copied to an array first, because removing items from
                // basketItems changes SelectedItems during the loop.
                object[] selectedItems = new object[listBoxBasket.SelectedItems.Count];
                listBoxBasket.SelectedItems.CopyTo(selectedItems, 0);
                for (int i = 0; i < selectedItems.Length; i++)
                {
                    _path.Add((selectedItems[i] as DataSourceBackup).Path);
                    if (basketItemPaths.Contains((selectedItems[i] as DataSourceBackup).Path))
                    {
                        basketItemPaths.Remove((selectedItems[i] as DataSourceBackup).Path);
                    }
                    basketItems.Remove(selectedItems[i] as DataSourceBackup);
                }
            }
            if (_path.Count > 0)
            {
                for (int x = 0; x < this.searchedItems.Count; x++)
                {
                    for (int y = 0; y < _path.Count; y++)
                    {
                        if (this.searchedItems[x].Path == _path[y])
                        {
                            this.searchedItems[x].IsItemSelected = false;
                        }
                    }
                }
            }
        }

        private void buttonSeeDetails_Click(object sender, RoutedEventArgs e)
        {
            string strShowDetails = UtilityFunctions.LoadString("IDS_FILE_RESTORE_SEE_DETAILS");
            // The button's current text decides the direction: the see-details text expands the
            // view, anything else minimizes it.
            if (buttonSeeDetails.Content.Equals(strShowDetails))
            {
                SeeDetails();
            }
            else
            {
                Minimize();
            }
        }


        #endregion // Events


        #region Public functions
        public void EnableMainWindow(bool isEnable)
        {
            // Calls from another thread are re-run synchronously on the dispatcher thread;
            // IsEnabled is written only when it actually changes.
            if (CheckAccess() == false)
            {
                this.Dispatcher.Invoke(new EnableMainWindowDelegate(EnableMainWindow), isEnable);
                return;
            }
            if (Application.Current.MainWindow.IsEnabled != isEnable)
            {
                Application.Current.MainWindow.IsEnabled = isEnable;
            }
        }
        #endregion // Public functions

        public IWizardHost WizardHost
        {
            set
            {
                this.wizardHost = value;
            }
        }

        #region Public functions
        /// <summary>
        /// A negative index leaves the selection alone; assigning an index different from the
        /// current one raises SelectionChanged, which loads that backup.
        /// </summary>
        public void DisplayBackupInfoList(int selectedIndex)
        {
            comboBoxSearchInBackup.ItemsSource = this.BackupInfoList;
            if (selectedIndex >= 0)
            {
                comboBoxSearchInBackup.SelectedIndex = selectedIndex;
            }
        }

        public ObservableCollection<BackupInfo> BackupInfoList
        {
            get
            {
                return this.backupInfoList;
            }
        }

        public ObservableCollection<string> BasketItemPaths
        {
            get { return this.basketItemPaths; }
        }
        #endregion // Public functions 


        #region Private functions

        /// <summary>
        /// Opens a drive backup for searching and returns selectindex, which is -2 only when the
        /// host is set and the backup has no file path, and 0 otherwise.
        /// </summary>
        int LoadDriverBackupForSearch(BackupInfo backupInfo)
        {
            this.selectindex = -2;
            var searchBox = comboBoxSearchFiles;
            var searchButton = buttonSearchItem;
            int enabledState;
            // The search box and button are enabled only while the backup combo box has a
            // selection.
            if (comboBoxSearchInBackup.SelectedIndex == -1)
            {
                enabledState = 0;
            }
            else
            {
                enabledState = 1;
            }
            bool selected = enabledState != 0;
            searchButton.IsEnabled = enabledState != 0;
            searchBox.IsEnabled = selected;
            try
            {
                if (backupInfo != null)
                {
                    if (this.wizardHost != null)
                    {
                        string activepath = backupInfo.ActiveFilePath;
                        if (!string.IsNullOrEmpty(activepath))
                        {
                            // Set before OpenBackup so its drive-backup check passes and the first
                            // supported drive is used.
                            this.selectindex = 0;
                            this.OpenBackup(activepath, true);
                        }
                        return this.selectindex;
                    }
                }
            }
            catch (COMException)
            {
            }
            this.selectindex = 0;
            return this.selectindex;
        }

        /// <summary>
        /// Opens a file backup for searching, asking for its password first when the backup has
        /// one.
        /// </summary>
        private void LoadBackupForSearch(BackupInfo backupInfo)
        {
            var searchBox = comboBoxSearchFiles;
            var searchButton = buttonSearchItem;
            bool flag = comboBoxSearchInBackup.SelectedIndex != -1;
            searchButton.IsEnabled = flag;
            searchBox.IsEnabled = flag;
            try
            {
                if (backupInfo != null && this.wizardHost != null)
                {
                  
                    // If this backup is the one already in the host's job data and that data has a
                    // password enabled and set, the method returns without reopening it.
                    string backupGUID = (string)this.wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NBJDP_BACKUP_GUID);
                    if (String.Compare(backupInfo.BackupGUID, backupGUID, true) == 0)
                    {
                        bool enablePassword = (bool)this.wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NBJDP_ENABLE_PASSWORD);
                        bool hasPassword = (bool)this.wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NBJDP_HAS_PASSWORD);
                        if (enablePassword && hasPassword)
                        {
                            return;
                        }
                    }

                    bool isRetVal = true;
                    JobData jobdatae = new JobData();
                    if (jobdatae != null)
                    {
                        // Only the backup's name-level data is loaded into a separate JobData,
                        // enough to read the password flag and hint; a load error shows its
                        // localized text and stops.
                        NB_ERROR_CODE nerrcode = jobdatae.Load(READ_DATA_TYPES.NBRT_NAME, backupInfo.ActiveFilePath, false);
                        if (nerrcode != NB_ERROR_CODE.NBERR_Success)
                        {
                            string lastCaption = App.AppTitle;
                            NBRES_RESID objstring = UtilityFunctions.GetErrorDescription(nerrcode);
                            string load = App.NBEngine.LoadString(objstring);
                            if (!string.IsNullOrEmpty(lastCaption) && !string.IsNullOrEmpty(load))
                            {
                                CustomMessageBox.Show(load, lastCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            return;
                        }
                        bool isBackupPassword = (bool)jobdatae.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NBJDP_ENABLE_PASSWORD);
                        string strHint = (string)jobdatae.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NBJDP_HINT);
                        if (isBackupPassword)
                        {
                            backupInfo.PasswordHint = strHint;
                            WindowPasswordForSearchInBackup windowpass = new WindowPasswordForSearchInBackup();
                            windowpass.JobData = jobdatae;
                            windowpass.PasswordHint = backupInfo.PasswordHint;
                            windowpass.Owner = Window.GetWindow(this);
                            windowpass.WizardHost = null;
                            windowpass.BackupInfo = null;
                            var button = buttonSearchItem;
                            var box = comboBoxSearchFiles;
                            bool? nullable = windowpass.ShowDialog();
                            // The result is 1 only when ShowDialog returned true; false, or null
                            // when the window is closed, gives 0, which disables searching and
                            // skips the open.
                            int accepted = nullable.GetValueOrDefault() && nullable.HasValue ? 1 : 0;
                            bool passwordAccepted = accepted != 0;
                            box.IsEnabled = accepted != 0;
                            isRetVal = button.IsEnabled = passwordAccepted;
                        }
                        // The temporary JobData is released before the backup is opened into the
                        // host's data.
                        UtilityFunctions.DisposeCOMObject(jobdatae);
                    }
                    if (!isRetVal)
                    {
                        return;
                    }
                    else
                    {
                        string activepath = backupInfo.ActiveFilePath;
                        if (!string.IsNullOrEmpty(activepath))
                        {
                            this.OpenBackup(activepath, true);
                        }
                    }
                }
             
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// Opens the backup file into the wizard's job data (its tree too when bReadTree is set) so
        /// that SearchItemInBackup can search it.
        /// </summary>
        public NB_ERROR_CODE OpenBackup(string activeFilePath, bool bReadTree)
        {
            // Starts as failed, so an exception thrown before Load still reports a failure.
            NB_ERROR_CODE eResult = NB_ERROR_CODE.EC_FAILED;
            try
            {
                PreOpenBackupForSearch();
                READ_DATA_TYPES eReadType = READ_DATA_TYPES.RD_DEFAULT;
                // The backup is opened for restore without changing its version; the tree is read
                // only when asked for.
                eReadType |= READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE;
                eReadType |= READ_DATA_TYPES.RD_NOT_CHANGE_VERSION;
                if (bReadTree)
                {
                    eReadType |= READ_DATA_TYPES.RD_READ_BACKUP_TREE;
                }
                eResult = this.wizardHost.Data.Load(eReadType, activeFilePath, false, false);
            }
            catch (COMException)
            {
                eResult = NB_ERROR_CODE.EC_FAILED;
            }
            // Runs after success and after a caught exception alike, so the main window disabled
            // by PreOpenBackupForSearch is re-enabled either way.
            PostOpenBackupForSearch(eResult);

            // A drive backup is searched in the files created from its chosen drive; the created
            // files come back as a job file (.nji), which is not created again.
            BackupInfo backupInfo = comboBoxSearchInBackup.SelectedItem as BackupInfo;
            if (eResult == NB_ERROR_CODE.EC_SUCCESS && backupInfo != null && !backupInfo.IsFileBackup && this.selectindex >= 0
                && string.Compare(Path.GetExtension(activeFilePath), ".nji", true) != 0)
            {
                CreateFileTreeFromDriveBackup(backupInfo, this.selectindex);
            }
            return eResult;
        }

        private void PreOpenBackupForSearch()
        {
            if (disableMainWindowHandler != null)
            {
                disableMainWindowHandler(true, UtilityFunctions.LoadString("IDS_LOADING_BACKUP_INPROGRESS"), false);
            }
        }

        /// <summary>
        /// Re-enables the main window first; on failure it shows the localized error under the app
        /// title, skipped if either string is empty, and leaves the info panel as it was.
        /// </summary>
        private void PostOpenBackupForSearch(NB_ERROR_CODE eResult)
        {
            if (disableMainWindowHandler != null)
            {
                disableMainWindowHandler(false, string.Empty, false);
            }
            if (eResult != NB_ERROR_CODE.EC_SUCCESS)
            {
                string lastCaption = App.AppTitle;
                string load = App.NBEngine.LoadString(UtilityFunctions.GetErrorDescription(eResult));
                if (!string.IsNullOrEmpty(lastCaption) && !string.IsNullOrEmpty(load))
                {
                    CustomMessageBox.Show(load, lastCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                return;
            }
            LoadBackupInfo(comboBoxSearchInBackup.SelectedItem as BackupInfo);
        }

        /// <summary>
        /// Clears the password stored on the BackupInfo, then shows the restore source on the
        /// host's info panel and fills it from this backup.
        /// </summary>
        private void LoadBackupInfo(BackupInfo backupInfo)
        {
            try
            {
                if (backupInfo != null)
                {
                    
                    backupInfo.BackupPassword = "";
                    this.wizardHost.UserControlInfoPanel.Info.IsRestoreSourceVisible = Visibility.Visible;
                    this.wizardHost.UserControlInfoPanel.Info.UpdateBackupInformation(backupInfo);
                  
                }
            }
            catch (COMException)
            {
            }
        }



        /// <summary>
        /// Hides grid row 1 and gives row 2 all remaining height; the new button text makes the
        /// next click call Minimize.
        /// </summary>
        public void SeeDetails()
        {
            buttonSeeDetails.Content = UtilityFunctions.LoadString("IDS_MINIMIZE"); ;
            gridFilesSearchView.RowDefinitions[1].Height = new GridLength(0);
            gridFilesSearchView.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Restores row 1 to fill the space and row 2 to a fixed 130 pixels.
        /// </summary>
        public void Minimize()
        {
            buttonSeeDetails.Content = UtilityFunctions.LoadString("IDS_FILE_RESTORE_SEE_DETAILS"); ;
            gridFilesSearchView.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            gridFilesSearchView.RowDefinitions[2].Height = new GridLength(130);
        }

        /// <summary>
        /// A blank or whitespace-only term does nothing; the term is trimmed before searching.
        /// </summary>
        public void SearchItemInBackup()
        {
            if (!string.IsNullOrEmpty(comboBoxSearchFiles.Text.Trim()))
            {
                IFileBackupItem fileBackUpItem = this.wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NBJDC_FILE_ONLY) as IFileBackupItem;
                // The data source is initialized even when the file-only collection is not an
                // IFileBackupItem, but old results are cleared and a search runs only when it is.
                this.backupDataSource.Initialization(fileBackUpItem);
                if (fileBackUpItem != null)
                {
                    this.backupDataSource.lst.Clear();
                    this.backupDataSource.SearchFileItem(comboBoxSearchFiles.Text.Trim());
                }
            }
        }

        /// <summary>
        /// selindex counts supported drives only; with drives [unsupported, supported, supported]
        /// and selindex 0, num first reaches 0 at the second drive, so that drive is marked.
        /// </summary>
        private void CreateFileTreeFromDriveBackup(BackupInfo backuinfo1, int selindex)
        {
            NBBackupType nBBackupType = (NBBackupType)this.wizardHost.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NBJDP_TYPE);
            INBCollection iNBCollection = this.wizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NBJDC_DRIVE) as INBCollection;
            int num = -1;
            for (ulong i = (ulong)0; i < iNBCollection.GetCount(); i++)
            {
                string property = this.wizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NBPP_TEMP_DIRECTORY) as string;
                // The created files are written to a fixed job file name in the temp directory;
                // OpenBackup's .nji check keeps that file from starting another round of file
                // creation when it is opened.
                property = Path.Combine(property, "CreateBackupFiles.nji");
                NB_DRIVEBACKUPITEM_PROPERTY_TYPE nBDRIVEBACKUPITEMPROPERTYTYPE = NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NBDBIP_DRIVE_SELECT;
                DriveBackupItem item = iNBCollection.At(i) as DriveBackupItem;
                bool flag = (bool)item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NBDBIP_DRIVE_SUPPORT);
                string str = (string)item.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NBDBIP_DRIVE_NAME);
                if (flag)
                {
                    num++;
                }
                if (flag && selindex == num)
                {
                    // The chosen drive is marked selected and the whole drive collection is stored
                    // as the loaded backup before the handler builds files from it.
                    item.SetProperty(nBDRIVEBACKUPITEMPROPERTYTYPE, true);
                    this.wizardHost.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NBJDC_LOADED_BACKUP, iNBCollection);
                    if (createFilesFromDriveBackupHandler("k", property))
                    {
                        if (disableMainWindowHandler != null)
                        {
                            string desc = UtilityFunctions.LoadString("IDS_CREATE_FILE_PROCESS");
                            // Passing true as the last argument tells the DisableMainWindow
                            // handler that file creation, not loading, is in progress.
                            disableMainWindowHandler(true, desc, true);
                        }
                    }
                    else
                    {
                        string lastCaption = App.AppTitle;
                        string load = App.NBEngine.LoadString(NBRES_RESID.IDS_FAILED_CREATE_FILES);
                        if (!string.IsNullOrEmpty(lastCaption) && !string.IsNullOrEmpty(load))
                        {
                            CustomMessageBox.Show(load, lastCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    
                    // Only one drive is handled; the loop stops at the first match.
                    break;
                }
            }
            // The drive collection is released after the loop, whether or not a drive matched.
            if (null != iNBCollection)
            {
                UtilityFunctions.DisposeCOMObject(iNBCollection);
                iNBCollection = null;
            }

        }

        /// <summary>
        /// Detaches the combo box from BackupInfoList.
        /// </summary>
        public void ClearBinding()
        {
            this.comboBoxSearchInBackup.ItemsSource = null;          
        }

        #endregion

        private void userControlFileSearch_Loaded(object sender, RoutedEventArgs e)
        {
            if (!toolTipsLoaded)
            {
                LoadToolTips();
            }
        }

        private void LoadToolTips()
        {
            toolTipsLoaded = true;
            comboBoxSearchInBackup.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SEARCH_IN_BACKUP"));
            comboBoxSearchFiles.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SEARCH_TERM"));
            buttonSearchItem.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SEARCH_BUTTON"));
            borderRestoreBasket.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RESTORE_BASKET"));
            buttonRemoveSelectedItem.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMOVE_SELECTED_FILES"));
        }
        bool bUpdateWidth;
        /// <summary>
        /// Pressing Ctrl arms the flag and a later numpad Add resets every column width to NaN,
        /// which auto-sizes it to its content; the flag stays set until that Add arrives.
        /// </summary>
        private void listViewFilesandFolders_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                bUpdateWidth = true;
            }
            else if (e.Key == Key.Add && bUpdateWidth)
            {
                foreach (GridViewColumn column in gridViewFilesAndFolders.Columns)
                {
                    column.Width = Double.NaN;
                }
                bUpdateWidth = false;
            }
            else
            {
                // Every other key, and Add while not armed, goes to the shared key-press selection
                // helper.
                UtilityFunctions.SelectItemOnKeyPress(sender, e);
            }
        }
        #endregion 
    }
}
