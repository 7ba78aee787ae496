/*
 * Drives a dialog that browses folders and files on an FTP server through an NBRemoteHost COM
 * object and writes the chosen path back into an FTP profile. LoadFTPServersProfiles fills the
 * profile combo box. SetbackEndData pushes the selected profile and view mode into the remote host
 * and starts an open-connection operation. Results return through UpdateStatus, AddLogMsg and
 * nbRemoteHost_ShowDialog, which re-enter themselves or UpdateUI on the Owner window's dispatcher
 * when called from another thread; UpdateUI rebuilds the item list and clears the busy flag.
 * Navigation commands edit _itemPath, mirror it into the host's ITEM_PATH and the profile's
 * ROOTFOLDER, and start ENUM_ITEMS. OK stores the final path and closes with true; Cancel closes
 * with false.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.Common.Extensions;
using TalriZa.GlobalOptions.Models;
using TalriZa.ViewModels;
using TalriZa.WindowsAPI;
using NBEngineLib;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// This is a view model for Dialog "Add items to backup source", it processes
    /// all the interaction between the users and system
    /// </summary>
    public partial class WindowBrowseItemViewModel : ViewModelBase, IDisposable
    {
        #region Customized Types
        /// <summary>
        /// Same signature as UpdateUI, so UpdateStatus can queue UpdateUI onto the Owner's
        /// dispatcher.
        /// </summary>
        private delegate void UpdateStatusDelegate(NB_REMOTE_HOST_PROPERTY_TYPE eType);

        /// <summary>
        /// Same signature as nbRemoteHost_ShowDialog, so the method can re-invoke itself on the UI
        /// thread when the remote host calls it from a worker thread.
        /// </summary>
        private delegate void ShowDialogDelegate(NB_REMOTE_HOST_PROPERTY_TYPE eType, object variant,
                                                 ref NB_DLG_RESULT_TYPE pResult);

        /// <summary>
        /// Same signature as AddLogMsg, used to re-enter it on the UI thread before log rows are
        /// created.
        /// </summary>
        private delegate void AddLogMsgDelegate(string strLogMsg,
                                                string strMsgTime, LOG_ICON_TYPE eIcon, uint uiResID);
        #endregion         

        #region fields used for Internal Logic
        /// <summary>
        /// Holds two flags shared by every handler: IsThreadRuning is set just before each remote
        /// Execute and cleared in UpdateUI, and commands return early while it is set;
        /// IsSuccessfullPath records whether the last listing or certificate prompt succeeded.
        /// </summary>
        private WindowBrowseItemData _modelData;

        /// <summary>
        /// Last answer from a host-key or certificate prompt. A worker-thread caller of
        /// nbRemoteHost_ShowDialog gets its result from this field after the UI-thread call
        /// returns, because the boxed ref argument is not copied back into its own pResult.
        /// </summary>
        private NB_DLG_RESULT_TYPE _dlgResult = NB_DLG_RESULT_TYPE.NB_DLG_RESULT_OK;
        /// <summary>
        /// Armed by a Ctrl key press in the list view; the next Add key press consumes it to reset
        /// column widths.
        /// </summary>
        private bool _canUpdateWidth = false;
        #endregion

        #region Fields for properties bind to UI
        /// <summary>
        /// Current remote folder, such as "/" or "/data". In file view OnOK appends the chosen file
        /// name before it is stored as the profile's root folder.
        /// </summary>
        private string _itemPath;
        /// <summary>
        /// Together with _oldhostName, these are written back into the profile by OnClose; while
        /// either stays null or empty, nothing is restored for that value.
        /// </summary>
        private string _olditemPath = null;
        private string _oldhostName = null;
        private string _remoteSiteString;
        private string _hostName;
        private string _cbFTPProfilesDisplayMemberPath;
        private string _cbFTPProfilesSelectedValuePath;

        private bool _isButtonCancelEnabled;
        private bool _isButtonCreateNewFolderEnabled;
        private bool _isButtonOKEnabled;
        /// <summary>
        /// The Up button starts enabled; UpdateUI disables it once the listed folder is the root
        /// "/".
        /// </summary>
        private bool _isButtonUpEnabled = true;
        private bool _isRemoteSiteFocused;
        private bool _isLVRemoteFilesFoldersFocused;
        private bool _isEnabled = true;
        private bool _isLVRemoteFilesFoldersHeaderClicked;

        /// <summary>
        /// Both -1 values mean "no selection"; every reader checks for a negative value before
        /// indexing.
        /// </summary>
        private int _selectedIndexOfLVRemoteFilesFolders = -1;
        private int _cbFTPProfilesSelectedIndex = -1;
        #endregion

        #region fields for FTP Connections
        /// <summary>
        /// COM object that performs all remote operations; released through
        /// UtilityFunctions.DisposeCOMObject in Dispose.
        /// </summary>
        private NBRemoteHost _nbRemoteHost;
        /// <summary>
        /// Backing value for NBProfile; its getter replaces this with the combo box selection
        /// whenever that selection is valid.
        /// </summary>
        private INBProfile _nbProfile;
        /// <summary>
        /// Entries of the currently listed folder. It is the list view's source, so a list view
        /// index and an index into this collection refer to the same entry.
        /// </summary>
        private ObservableCollection<RemoteItem> _remoteItemsColl = new ObservableCollection<RemoteItem>();
        /// <summary>
        /// Rows for the connection log list; cleared before each new navigation so the log shows
        /// only the current operation.
        /// </summary>
        private ObservableCollection<LogMsgItem> _logMsgItemsColl = new ObservableCollection<LogMsgItem>();
        /// <summary>
        /// AddLogMsg indexes this by the numeric value of LOG_ICON_TYPE, so it needs one image per
        /// icon type that the host reports.
        /// </summary>
        private ObservableCollection<BitmapSource> _logIconsColl = new ObservableCollection<BitmapSource>();
        /// <summary>
        /// Items for the profile combo box; LoadFTPServersProfiles replaces the whole collection on
        /// each call.
        /// </summary>
        private ObservableCollection<NBComboBoxItem> _ftpProfilesItems = new ObservableCollection<NBComboBoxItem>();
        #endregion FTP Connections

        #region Commands
        /// <summary>
        /// One command instance shared by the three "Pre" mouse properties below; whichever getter
        /// runs first creates it.
        /// </summary>
        private ICommand _handledCmd;
        private ICommand _lvRemoteFilesFoldersDbClickCmd;
        private ICommand _lvRemoteFilesFoldersPreKeyDownCmd;
        private ICommand _lvRemoteFilesFoldersSelectionChanged;
        private ICommand _displayStatusCmd;
        private ICommand _cbFTPProfilesSelectionChangedCmd;
        private ICommand _btnUpClickCmd;
        private ICommand _createNewFolderCmd;
        private ICommand _lvRemoteFilesFoldersSelectionLoaded;
        private ICommand _onOKCmd;
        private ICommand _onCloseCmd;
        private ICommand _windowPreKeyDownCmd;

        /// <summary>
        /// Created on first access and cached, like every command below; ExecuteWindowPreKeyDown
        /// filters Alt-based system keys for the whole window.
        /// </summary>
        public ICommand WindowPreKeyDownCmd
        {
            get
            {
                if (_windowPreKeyDownCmd == null)
                {
                    _windowPreKeyDownCmd = new DelegateCommand<object>(ExecuteWindowPreKeyDown, CanExcute);
                }
                return _windowPreKeyDownCmd;
            }
        }

        /// <summary>
        /// Shares _handledCmd: OnHandled swallows the mouse event while a remote operation is
        /// running, so a double-click cannot start a second navigation.
        /// </summary>
        public ICommand LVRemoteFilesFoldersPreDbClickCmd
        {
            get
            {
                if (_handledCmd == null)
                {
                    _handledCmd = new DelegateCommand<object>(OnHandled, CanExcute);
                }
                return _handledCmd;
            }
        }

        /// <summary>
        /// Same shared _handledCmd, blocking combo box clicks while a remote operation runs.
        /// </summary>
        public ICommand CBFTPProfilesPreDbClickCmd
        {
            get
            {
                if (_handledCmd == null)
                {
                    _handledCmd = new DelegateCommand<object>(OnHandled, CanExcute);
                }
                return _handledCmd;
            }
        }

        /// <summary>
        /// A profile change drops the current connection and reconnects with the newly selected
        /// profile.
        /// </summary>
        public ICommand CBFTPProfilesSelectionChangedCmd
        {
            get
            {
                if (_cbFTPProfilesSelectionChangedCmd == null)
                {
                    _cbFTPProfilesSelectionChangedCmd = new DelegateCommand<object>(OnCBFTPProfilesSelectionChangedCmd, CanExcute);
                }
                return _cbFTPProfilesSelectionChangedCmd;
            }
        }

        /// <summary>
        /// Same shared _handledCmd, blocking presses on the Up button while a remote operation
        /// runs.
        /// </summary>
        public ICommand BtnUpPreMouseDownCmd
        {
            get
            {
                if (_handledCmd == null)
                {
                    _handledCmd = new DelegateCommand<object>(OnHandled, CanExcute);
                }
                return _handledCmd;
            }
        }

        /// <summary>
        /// Double-click opens the selected folder; the Return key is routed to the same handler.
        /// </summary>
        public ICommand LVRemoteFilesFoldersDbClickCmd
        {
            get
            {
                if (_lvRemoteFilesFoldersDbClickCmd == null)
                {
                    _lvRemoteFilesFoldersDbClickCmd = new DelegateCommand<object>(OnLVRemoteFilesFoldersDbClickCmd, CanExcute);
                }
                return _lvRemoteFilesFoldersDbClickCmd;
            }
        }

        /// <summary>
        /// Handles Ctrl+Add column reset, Return to open a folder, and type-ahead selection in the
        /// list view.
        /// </summary>
        public ICommand LVRemoteFilesFoldersPreKeyDownCmd
        {
            get
            {
                if (_lvRemoteFilesFoldersPreKeyDownCmd == null)
                {
                    _lvRemoteFilesFoldersPreKeyDownCmd = new DelegateCommand<object>(OnLVRemoteFilesFoldersPreKeyDownCmd, CanExcute);
                }
                return _lvRemoteFilesFoldersPreKeyDownCmd;
            }
        }

        /// <summary>
        /// Re-evaluates whether OK may be pressed each time the list selection changes.
        /// </summary>
        public ICommand LVRemoteFilesFoldersSelectionChanged
        {
            get
            {
                if (_lvRemoteFilesFoldersSelectionChanged == null)
                {
                    _lvRemoteFilesFoldersSelectionChanged = new DelegateCommand<object>(OnLVRemoteFilesFoldersSelectionChanged, CanExcute);
                }
                return _lvRemoteFilesFoldersSelectionChanged;
            }
        }

        /// <summary>
        /// Runs when the list view loads, to give it rounded clipping.
        /// </summary>
        public ICommand LVRemoteFilesFoldersSelectionLoaded
        {
            get
            {
                if (_lvRemoteFilesFoldersSelectionLoaded == null)
                {
                    _lvRemoteFilesFoldersSelectionLoaded = new DelegateCommand<object>(OnLVRemoteFilesFoldersSelectionLoaded, CanExcute);
                }
                return _lvRemoteFilesFoldersSelectionLoaded;
            }
        }

        /// <summary>
        /// Shows or hides the FTP log panel.
        /// </summary>
        public ICommand DisplayStatusCmd
        {
            get
            {
                if (_displayStatusCmd == null)
                {
                    _displayStatusCmd = new DelegateCommand(OnDisplayStatusCmd, CanExcuteWithoutParameter);
                }
                return _displayStatusCmd;
            }
        }

        /// <summary>
        /// Accepts the current folder, or the selected file in file view, and closes the dialog
        /// with true.
        /// </summary>
        public ICommand OnOKCmd
        {
            get
            {
                if (_onOKCmd == null)
                {
                    _onOKCmd = new DelegateCommand(OnOK, CanExcuteWithoutParameter);
                }
                return _onOKCmd;
            }
        }

        /// <summary>
        /// Cancels, restoring saved profile values, and closes the dialog with false.
        /// </summary>
        public ICommand OnCloseCmd
        {
            get
            {
                if (_onCloseCmd == null)
                {
                    _onCloseCmd = new DelegateCommand(OnClose, CanExcuteWithoutParameter);
                }
                return _onCloseCmd;
            }
        }


        /// <summary>
        /// Moves the listing one folder level up.
        /// </summary>
        public ICommand BtnUpClickCmd
        {
            get
            {
                if (_btnUpClickCmd == null)
                {
                    _btnUpClickCmd = new DelegateCommand(OnBtnUpClick, CanExcuteWithoutParameter);
                }
                return _btnUpClickCmd;
            }
        }

        /// <summary>
        /// Asks for a folder name, creates it under the current folder and re-lists that folder.
        /// </summary>
        public ICommand CreateNewFolderCmd
        {
            get
            {
                if (_createNewFolderCmd == null)
                {
                    _createNewFolderCmd = new DelegateCommand(OnCreateNewFolder, CanExcuteWithoutParameter);
                }
                return _createNewFolderCmd;
            }
        }
        #endregion

        #region Tool tips
        /// <summary>
        /// All six tool tips are built once in the constructor by LoadToolTips from resource keys.
        /// </summary>
        public ToolTip TextBoxRemoteSiteToolTip { get; set; }
        public ToolTip ButtonUpToolTip { get; set; }
        public ToolTip ButtonCreateNewFolderToolTip { get; set; }
        public ToolTip ButtonOKToolTip { get; set; }
        public ToolTip ButtonCancelToolTip { get; set; }
        public ToolTip ButtonDisplayStatusToolTip { get; set; }

        #endregion

        #region Properties Bind to UI
        /// <summary>
        /// Set to true whenever the listed path is deeper than "/", so the view can move focus to
        /// the address box.
        /// </summary>
        public bool IsRemoteSiteFocused
        {
            get
            {
                return _isRemoteSiteFocused;
            }
            set
            {
                _isRemoteSiteFocused = value;
                OnPropertyChanged("IsRemoteSiteFocused");
            }
        }

        public bool IsLVRemoteFilesFoldersFocused
        {
            get
            {
                return _isLVRemoteFilesFoldersFocused;
            }
            set
            {
                _isLVRemoteFilesFoldersFocused = value;
                OnPropertyChanged("IsLVRemoteFilesFoldersFocused");
            }
        }

        public bool IsButtonCancelEnabled
        {
            get
            {
                return _isButtonCancelEnabled;
            }
            set
            {
                _isButtonCancelEnabled = value;
                OnPropertyChanged("IsButtonCancelEnabled");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public bool IsButtonCreateNewFolderEnabled
        {
            get
            {
                return _isButtonCreateNewFolderEnabled;
            }
            set
            {
                _isButtonCreateNewFolderEnabled = value;
                OnPropertyChanged("IsButtonCreateNewFolderEnabled");
            }
        }

        public bool IsButtonUpEnabled
        {
            get
            {
                return _isButtonUpEnabled;
            }
            set
            {
                _isButtonUpEnabled = value;
                OnPropertyChanged("IsButtonUpEnabled");
            }
        }

        public bool IsButtonOKEnabled
        {
            get
            {
                return _isButtonOKEnabled;
            }
            set
            {
                _isButtonOKEnabled = value;
                OnPropertyChanged("IsButtonOKEnabled");
            }
        }

        /// <summary>
        /// Read-only view of the model flag: true after a successful listing or a certificate
        /// prompt, false after a failed operation or after Cancel.
        /// </summary>
        public bool IsSuccessfullPath
        {
            get
            {
                return _modelData.IsSuccessfullPath;
            }
        }

        /// <summary>
        /// Chosen by the caller before connecting. In folder view only directories are listed and
        /// OK needs no selection; in file view OK needs a selected file with one of the backup
        /// extensions that CheckSelectValid accepts.
        /// </summary>
        public bool IsFolderView { get; set; } // True for folder. False is for file.
        public bool IsShowFTPServersComboBox { get; set; }

        public bool IsLVRemoteFilesFoldersHeaderClicked
        {
            get
            {
                return _isLVRemoteFilesFoldersHeaderClicked;
            }
            set
            {
                _isLVRemoteFilesFoldersHeaderClicked = value;
                OnPropertyChanged("IsLVRemoteFilesFoldersHeaderClicked");
            }
        }

        /// <summary>
        /// Read-only mirror of _itemPath; passed to the remote host as ITEM_PATH.
        /// </summary>
        public string ItemPath
        {
            get
            {
                return _itemPath;
            }
        }

        /// <summary>
        /// Host name read from the profile when a listing completes or a folder is opened or the
        /// view moves up.
        /// </summary>
        public string HostName
        {
            get
            {
                return _hostName;
            }
        }

        public string RemoteSiteString
        {
            get
            {
                return _remoteSiteString;
            }
            set
            {
                _remoteSiteString = value;
                OnPropertyChanged("RemoteSiteString");
            }
        }

        /// <summary>
        /// Set from NBComboBoxItem's constants in LoadFTPServersProfiles, so the combo shows the
        /// host name and selects by item value.
        /// </summary>
        public string CBFTPProfilesDisplayMemberPath
        {
            get
            {
                return _cbFTPProfilesDisplayMemberPath;
            }
            set
            {
                _cbFTPProfilesDisplayMemberPath = value;
                OnPropertyChanged("CBFTPProfilesDisplayMemberPath");
            }
        }

        public string CBFTPProfilesSelectedValuePath
        {
            get
            {
                return _cbFTPProfilesSelectedValuePath;
            }
            set
            {
                _cbFTPProfilesSelectedValuePath = value;
                OnPropertyChanged("CBFTPProfilesSelectedValuePath");
            }
        }

        public int SelectedIndexOfLVRemoteFilesFolders
        {
            get
            {
                return _selectedIndexOfLVRemoteFilesFolders;
            }
            set
            {
                _selectedIndexOfLVRemoteFilesFolders = value;
                OnPropertyChanged("SelectedIndexOfLVRemoteFilesFolders");
            }
        }

        /// <summary>
        /// -1 until profiles are loaded; the NBProfile getter reads the profile at this index.
        /// </summary>
        public int CBFTPProfilesSelectedIndex
        {
            get
            {
                return _cbFTPProfilesSelectedIndex;
            }
            set
            {
                _cbFTPProfilesSelectedIndex = value;
                OnPropertyChanged("CBFTPProfilesSelectedIndex");
            }
        }


        #endregion

        #region Properties Binded To Business Logic
        public Window Owner { get; set; } // Who uses this ViewModel, usually it's the View Object
        public WizardType WizardType { get; set; } // wizard type for limitations

        /// <summary>
        /// The getter derives the profile from the combo box: when a source is bound, the index is
        /// not -1 and it is below the item count, _nbProfile is replaced by that item's ItemData;
        /// otherwise the last stored profile is returned. With three items and index 2, item 2's
        /// profile is returned; with index 5 the previous value is kept. A value passed to the
        /// setter therefore survives only while no valid combo selection exists.
        /// </summary>
        public INBProfile NBProfile
        {
            get
            {
                if (ComboBoxFTPProfilesItemsSource != null && CBFTPProfilesSelectedIndex != -1)
                {
                    var nbComboBoxItems = ComboBoxFTPProfilesItemsSource.Source as ObservableCollection<NBComboBoxItem>;
                    if (nbComboBoxItems != null && nbComboBoxItems.Count > 0)
                    {
                        if (CBFTPProfilesSelectedIndex < nbComboBoxItems.Count)
                            _nbProfile = nbComboBoxItems[CBFTPProfilesSelectedIndex].ItemData as INBProfile;
                    }
                }

                return _nbProfile;
            }
            set
            {
                _nbProfile = value;
                OnPropertyChanged("NBProfile");
            }
        }

        /// <summary>
        /// Set by the caller before SetbackEndData; raises no change notification because nothing
        /// binds to it.
        /// </summary>
        public NBRemoteHost NBRemoteHost
        {
            get
            {
                return _nbRemoteHost;
            }
            set
            {
                _nbRemoteHost = value;
            }
        }

        /// <summary>
        /// The view sources start with a null Source; handlers switch Source between null and the
        /// backing collections to clear or refresh the bound lists.
        /// </summary>
        public CollectionViewSource LVRemoteFilesFoldersItemsSource { get; private set; }
        public CollectionViewSource LBConnectInfoItemsSource { get; private set; }
        #endregion

        #region FTP Connection Properties Binded To Business Logic
        public CollectionViewSource ComboBoxFTPProfilesItemsSource { get; private set; }

        /// <summary>
        /// Toggled by OnDisplayStatusCmd; the backing field starts as Visible, the enum's default
        /// value.
        /// </summary>
        public Visibility FtpLogVisibility
        {
            get
            {
                return _ftpLogVisibility;
            }
            set
            {
                _ftpLogVisibility = value;
                OnPropertyChanged("FtpLogVisibility");
            }
        }
        #endregion FTP Connection Properties Binded To Business Logic

        #region ctor and dtor
        /// <summary>
        /// Builds only local state: no profile is read and no connection is made. Owner,
        /// NBRemoteHost and IsFolderView must be set by the caller before commands or host
        /// callbacks run, since those use Owner and NBRemoteHost directly.
        /// </summary>
        public WindowBrowseItemViewModel()
        {
            WizardType = WizardType.WizardTypeNone;
            _modelData = new WindowBrowseItemData();
            LoadToolTips();
            LBConnectInfoItemsSource = new CollectionViewSource() { Source = null };
            LVRemoteFilesFoldersItemsSource = new CollectionViewSource() { Source = null };
            ComboBoxFTPProfilesItemsSource = new CollectionViewSource() { Source = null };
        }

        /// <summary>
        /// The finalizer also releases the COM host, for the case where Dispose was never called.
        /// </summary>
        ~WindowBrowseItemViewModel()
        {
            Dispose(false);
        }
        #endregion

        //variables for FTP Connections
        private Visibility _ftpLogVisibility;

        #region private or public methods implementing the Commands
        /// <summary>
        /// Cancel path: clears the success flag, detaches the list, restores the profile's root
        /// folder and host name from the saved values, closes the connection and ends the dialog
        /// with false.
        /// </summary>
        private void OnClose()
        {
            _modelData.IsSuccessfullPath = false;

            LVRemoteFilesFoldersItemsSource.Source = null;

            // Restoring happens before CloseConnection so the profile is back to its saved values
            // before the connection is closed.
            if (NBProfile != null)
            {
                // Restore old value
                if (!String.IsNullOrEmpty(_olditemPath))
                    NBProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER, _olditemPath);

                // Restore old value
                if (!String.IsNullOrEmpty(_oldhostName))
                    NBProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME, _oldhostName);
            }

            CloseConnection();

            // DialogResult is set before Close so the modal caller sees false.
            Owner.DialogResult = false;
            Owner.Close();
        }

        /// <summary>
        /// In folder view _itemPath is taken as is. In file view an invalid or directory selection
        /// makes it return early, leaving the dialog open. The final path is written to the
        /// profile's ROOTFOLDER, the connection is closed and the dialog ends with true.
        /// </summary>
        private void OnOK()
        {
            if (!IsFolderView)
            {
                // Selection must point inside the bound list; the Source is cast to the RemoteItem
                // collection that UpdateUI binds.
                if (LVRemoteFilesFoldersItemsSource == null ||
                    SelectedIndexOfLVRemoteFilesFolders < 0 ||
                    SelectedIndexOfLVRemoteFilesFolders >= ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source).Count)
                    return;

                RemoteItem remoteItem = ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source)[SelectedIndexOfLVRemoteFilesFolders];
                if (remoteItem == null)
                    return;

                // Looks up the entry by name in _remoteItemsColl; when names repeat, the first
                // match is used.
                int index = GetSelectedItemIndex(remoteItem.Name);
                if (index == -1 || index > _remoteItemsColl.Count || _remoteItemsColl[index].IsDirectory)
                    return;

                // Under root "/" the name is appended directly, giving "/x.nba". Otherwise
                // trailing separators are trimmed and one '/' is added, so "/data/" becomes
                // "/data/" before the name.
                if ((_itemPath.Trim().Length != 1) || (!_itemPath.Trim().Equals(@"/")))
                {
                    _itemPath = _itemPath.TrimEnd(new char[] { '/', '\\' });
                    _itemPath += @"/";
                }

                // For example "/data" gives "/data/" and then "/data/x.nba" once "x.nba" is
                // appended.
                _itemPath += _remoteItemsColl[index].Name;
            }

            // Detaches the list before the connection is closed and the window goes away.
            LVRemoteFilesFoldersItemsSource.Source = null;

            if (NBProfile != null)
                NBProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER, _itemPath);

            CloseConnection();

            Owner.DialogResult = true;
            Owner.Close();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases the COM host now and suppresses the finalizer so it does not run the release
        /// again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The same COM release runs whether called from Dispose or the finalizer; the disposing
        /// flag is not consulted.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            UtilityFunctions.DisposeCOMObject(NBRemoteHost);
        }
        #endregion

        /// <summary>
        /// Each tool tip is built from a resource key through UtilityFunctions.CreateTooltip.
        /// </summary>
        private void LoadToolTips()
        {
            TextBoxRemoteSiteToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FTP_SERVER_ADDRESS"));
            ButtonUpToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_UP"));
            ButtonCreateNewFolderToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CREATE_NEW_FOLDER"));
            ButtonOKToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OK_FTP_CONN"));
            ButtonCancelToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_FTP_CONN"));
            ButtonDisplayStatusToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_DISPLAY_HIDE_FTP_STATUS"));
        }

        #region FTP Connections
        /// <summary>
        /// Rebuilds the profile list from the application's FTP-profile preferences, skipping
        /// profiles of the online server type, selects the first entry and loads that profile's
        /// root folder into _itemPath. Returns false when the collection cannot be read or any
        /// exception occurs.
        /// </summary>
        private bool LoadFTPServersProfiles()
        {
            bool isWorking = true;
            try
            {
                _ftpProfilesItems = new ObservableCollection<NBComboBoxItem>();
                NBCollection nbCollection = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FTP_PROFILE) as NBCollection;
                if (nbCollection == null || _ftpProfilesItems == null)
                    return false;

                // Walks the COM collection with a ulong index to match GetCount's return type.
                for (ulong i = 0; i < nbCollection.GetCount(); ++i)
                {
                    // While the combo source is still null, the NBProfile getter returns the
                    // profile just set here.
                    NBProfile = nbCollection.At(i) as NBProfile;
                    if (NBProfile == null)
                        continue;

                    // Online server profiles are not added to the profile list.
                    if (((SERVER_TYPE)(NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE))) != SERVER_TYPE.eTypeOnline)
                    {
                        var name = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                        _ftpProfilesItems.Add(new NBComboBoxItem(name, NBProfile));
                    }
                }
                // Member paths and index are set before Source, so the combo binds with its
                // display and value paths already in place.
                CBFTPProfilesDisplayMemberPath = NBComboBoxItem.ValueToDisplay;
                CBFTPProfilesSelectedValuePath = NBComboBoxItem.ValueToSelect;
                CBFTPProfilesSelectedIndex = 0;
                // After binding, NBProfile resolves to item 0 when the list has entries; with no
                // entries it still holds the last profile read in the loop.
                ComboBoxFTPProfilesItemsSource.Source = _ftpProfilesItems;
                if (CBFTPProfilesSelectedIndex >= 0 || CBFTPProfilesSelectedIndex < ((ObservableCollection<NBComboBoxItem>)ComboBoxFTPProfilesItemsSource.Source).Count)
                {
                    // load last profile's path as current path.
                    if (NBProfile != null)
                        _itemPath = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                }
            }
            catch (COMException)
            {
                isWorking = false;
            }
            catch (Exception)
            {
                isWorking = false;
            }

            return isWorking;
        }

        /// <summary>
        /// When called from a worker thread, queues UpdateUI on the Owner's dispatcher and blocks
        /// until it returns; Dispatcher.Invoke is synchronous. A call already on the UI thread does
        /// nothing.
        /// </summary>
        public void UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE eType)
        {
            if (!Owner.CheckAccess())
            {
                Owner.Dispatcher.Invoke(new UpdateStatusDelegate(UpdateUI),
                    new object[] { eType });
                return;
            }
        }

        /// <summary>
        /// Returns false without acting while a remote operation is running. Otherwise it gives the
        /// host the selected profile and view mode, sets the start path from the profile's root
        /// folder, updates the address text, clears the log list and starts OPEN_CONNECTION.
        /// Returns false if any call throws; the result arrives later in UpdateUI.
        /// </summary>
        public bool SetbackEndData()
        {
            if (_modelData.IsThreadRuning)
            {
                // dialog must wait for FTP thread
                return false;
            }

            bool bRet = true;

            try
            {
                NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_PROFILE, NBProfile);
                // The host is told either folder view or file view; UpdateUI filters again on
                // IsFolderView.
                if (IsFolderView)
                    NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_FOLDER_VIEW, true);
                else
                    NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_FILE_VIEW, true);

                // The profile's root folder becomes the start path, and ItemPath passes the same
                // value to the host.
                _itemPath = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                var hostName = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_ITEM_PATH, ItemPath);
                RemoteSiteString = @"ftp://" + hostName + _itemPath;
                // "/" keeps focus where it is; "/data" moves focus to the address box.
                if ((_itemPath.Length != 1) && (!_itemPath.Equals(@"/")))
                    IsRemoteSiteFocused = true;

                LBConnectInfoItemsSource.Source = null;

                // Set before Execute so mouse commands are blocked from the moment the operation
                // starts; UpdateUI clears it.
                _modelData.IsThreadRuning = true;
                NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_OPEN_CONNECTION);
            }
            catch (COMException)
            {
                bRet = false;
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Toggles the Cancel button and the general IsEnabled binding together.
        /// </summary>
        public void EnableButtons(bool isEnabled)
        {
            IsButtonCancelEnabled = isEnabled;
            IsEnabled = isEnabled;
        }

        /// <summary>
        /// Completion handler for every remote operation. It first re-enables the UI. On success it
        /// settles the current path, copies the host's item collection into _remoteItemsColl, loads
        /// icons, binds the list and sets button and focus states. On failure it disables Up and
        /// OK. In both cases it clears the busy flag; exceptions are swallowed.
        /// </summary>
        public void UpdateUI(NB_REMOTE_HOST_PROPERTY_TYPE eType)
        {
            try
            {
                EnableButtons(true);

                switch (eType)
                {
                    case NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_OPERATION_SUCCEEDED:
                        // The profile's root folder wins. When it is empty, the host's item path
                        // is used and stored back, so later navigation can read ROOTFOLDER.
                        _itemPath = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                        if (string.IsNullOrEmpty(_itemPath))
                        {
                            _itemPath = NBRemoteHost.GetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_ITEM_PATH) as string;
                            NBProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER, _itemPath);
                        }
                        _hostName = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                        RemoteSiteString = @"ftp://" + _hostName + _itemPath;
                        if ((_itemPath.Length != 1) && (!_itemPath.Equals(@"/")))
                            IsRemoteSiteFocused = true;
                        // Items are read from the host's item collection and copied into
                        // RemoteItem objects before the COM collection is released below.
                        NBCollection nbCollection = _nbRemoteHost.GetCollection(NB_REMOTE_HOST_COLLECTION_TYPE.NB_REMOTE_HOST_COLLECTION_ITEM) as NBCollection;
                        if (nbCollection == null)
                            return;

                        // Clears the previous folder's entries before the new ones are added.
                        if (_remoteItemsColl != null && _remoteItemsColl.Count > 0)
                            _remoteItemsColl.Clear();

                        for (int i = 0; i < (int)nbCollection.GetCount(); ++i)
                        {
                            FileBackupItem fileBackupItem = nbCollection.At((ulong)i) as FileBackupItem;
                            if (fileBackupItem == null)
                                return;

                            RemoteItem remoteItem = new RemoteItem();
                            if (remoteItem == null) return;
                            remoteItem.Name = fileBackupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME) as string;

                            // Only a positive size is formatted, so zero-byte files and folders
                            // keep the default Size value.
                            long fileSize = (long)fileBackupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_SIZEONDISK);
                            if (fileSize > 0)
                                remoteItem.Size = UtilityFunctions.GetStringForSizeInHighestUnit(fileSize);

                            remoteItem.ModifiedDateTime = (DateTime)fileBackupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_MODIFIEDDATE);

                            // Any non-zero attribute value marks the entry as a directory; zero
                            // marks it as a file.
                            object attributes = fileBackupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ATTRIBUTES);
                            long longAttrs = Convert.ToInt64(attributes);
                            remoteItem.IsDirectory = ((longAttrs == 0) ? false : true);
                            // Folder view lists only directories; file view lists both.
                            if (IsFolderView)
                            {
                                if (remoteItem.IsDirectory)
                                    _remoteItemsColl.Add(remoteItem);
                            }
                            else // We want to display all folders and files.
                                _remoteItemsColl.Add(remoteItem);
                        }
                        // The collection is released once its values have been copied out.
                        UtilityFunctions.DisposeCOMObject(nbCollection);
                        nbCollection = null;
                        // to display icons, actually retrieved in LoadFileInfo
                        LoadFileInfo();
                        // Binding happens after LoadFileInfo so entries already carry their icons
                        // and type names.
                        LVRemoteFilesFoldersItemsSource.Source = _remoteItemsColl;
                        IsButtonCreateNewFolderEnabled = true;
                        // At the root "/" there is no parent, so Up is disabled; deeper paths
                        // enable it and focus the address box.
                        if (!String.IsNullOrEmpty(_itemPath) && (_itemPath.Length <= 1) && (_itemPath.Equals(@"/")))
                            IsButtonUpEnabled = false;
                        else
                        {
                            IsButtonUpEnabled = true;
                            IsRemoteSiteFocused = true;
                        }
                        // With entries, the first one is selected and focused, and OK is then set
                        // through the selection-changed command. An empty folder enables OK only
                        // in folder view, where the folder itself is the answer.
                        if (LVRemoteFilesFoldersItemsSource != null && ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source).Count > 0)
                        {
                            SelectedIndexOfLVRemoteFilesFolders = 0;
                            IsLVRemoteFilesFoldersFocused = true;
                        }
                        else
                            IsButtonOKEnabled = IsFolderView;
                        _modelData.IsSuccessfullPath = true;
                        _modelData.IsThreadRuning = false;
                        break;

                    // A failed operation leaves the path unchanged and disables Up and OK until a
                    // later operation succeeds.
                    case NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_OPERATION_FAILED:
                        _modelData.IsSuccessfullPath = false;
                        IsButtonUpEnabled = false;
                        IsButtonOKEnabled = false;
                        _modelData.IsThreadRuning = false;
                        break;

                    default:
                        break;
                }
                // Clears the wait cursor set when the profile selection changed.
                Mouse.OverrideCursor = null;
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one log row built from an icon, a time text and a message; when called from a
        /// worker thread it re-enters itself through the dispatcher first. The automation name
        /// gives the row the message text for accessibility tools, and the Source is re-assigned so
        /// the list shows the collection.
        /// </summary>
        public void AddLogMsg(String strLogMsg, String strMsgTime, LOG_ICON_TYPE eIcon, uint uiResID)
        {
            if (!Owner.CheckAccess())
            {
                Owner.Dispatcher.Invoke(new AddLogMsgDelegate(AddLogMsg),
                    new object[] { strLogMsg, strMsgTime, eIcon, uiResID });
                return;
            }

            LogMsgItem logMsgItem = new LogMsgItem();
            logMsgItem.imageLogIcon.Source = _logIconsColl[(int)eIcon];
            logMsgItem.textBlockMsgTime.Text = strMsgTime;
            logMsgItem.textBlockLogMsg.Text = strLogMsg;
            AutomationProperties.SetName(logMsgItem, strLogMsg);
            _logMsgItemsColl.Add(logMsgItem);

            LBConnectInfoItemsSource.Source = _logMsgItemsColl;
        }

        /// <summary>
        /// Answers prompts raised by the remote host. New or changed SSH host keys get a
        /// Yes/No/Cancel box; Yes maps to "always accept", No to "accept", anything else to "deny".
        /// A certificate check shows WindowVerifySSLCertification. From a worker thread the call is
        /// re-run on the UI thread and the caller's pResult is then taken from _dlgResult.
        /// </summary>
        public void nbRemoteHost_ShowDialog(NB_REMOTE_HOST_PROPERTY_TYPE eType, object variant, ref NB_DLG_RESULT_TYPE pResult)
        {
            if (!Owner.CheckAccess())
            {
                Owner.Dispatcher.Invoke(new ShowDialogDelegate(nbRemoteHost_ShowDialog),
                    new object[] { eType, variant, pResult });
                pResult = _dlgResult;
                return;
            }

            if ((eType == NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_SHOW_SSH_NEW_HOST_DLG) ||
                eType == NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_SHOW_SSH_CHANGED_HOST_DLG)
            {
                string msgString = variant as String;
                // Deny is recorded before the box is shown, so Cancel or closing the box leaves
                // deny in place.
                pResult = NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_DENY;
                _dlgResult = NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_DENY;
                MessageBoxResult msgBoxResult = CustomMessageBox.Show(Owner, msgString,
                    App.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (msgBoxResult == MessageBoxResult.Yes)
                {
                    _dlgResult = NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_ALWAYS_ACCEPT;
                    return;
                }
                else if (msgBoxResult == MessageBoxResult.No)
                {
                    _dlgResult = NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_ACCEPT;
                    return;
                }
            }
            else if (eType == NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_NB_SHOW_CERT_VERF_DLG)
            {
                WindowVerifySSLCertification windowVerifySSLCertification = new WindowVerifySSLCertification();
                if (windowVerifySSLCertification == null || variant == null) return;
                windowVerifySSLCertification.NBSSLCertData = variant as IOnlineServiceData;
                windowVerifySSLCertification.Owner = Window.GetWindow(Owner);
                // Accepting sets "always accept" or "accept" from IsAlwaysTrusted and enables OK;
                // declining sets deny. Both branches set the success flag, and Cancel is
                // re-enabled afterwards.
                if (windowVerifySSLCertification.ShowDialog().Value)
                {
                    _dlgResult = windowVerifySSLCertification.IsAlwaysTrusted ? NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_ALWAYS_ACCEPT :
                                        NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_ACCEPT;
                    _modelData.IsSuccessfullPath = true;
                    IsButtonOKEnabled = true;
                }
                else
                {
                    _dlgResult = NB_DLG_RESULT_TYPE.NB_DLG_RESULT_PEER_DENY;
                    _modelData.IsSuccessfullPath = true;
                }
                IsButtonCancelEnabled = true;
            }
        }

        #region File Icons
        /// <summary>
        /// Fills Icon and Type for each listed entry from the Windows shell.
        /// SHGFI_USEFILEATTRIBUTES makes SHGetFileInfo work from the name and the given attributes
        /// alone, so names that exist only on the server still get a folder or file-type icon and
        /// type name. An exception stops the loop, and the remaining entries keep no icon.
        /// </summary>
        public void LoadFileInfo()
        {
            try
            {
                for (int index = 0; index < _remoteItemsColl.Count; ++index)
                {
                    var fileName = _remoteItemsColl[index].Name;

                    // We can not find a icon for it. We must determine the type.
                    string strExt = Path.GetExtension(fileName);
                    // Use this to get the small Icon
                    FileAttributes fileAttributes = FileAttributes.Normal;
                    // Directories pass the Directory attribute so they get the folder icon
                    // whatever their name.
                    if (_remoteItemsColl[index].IsDirectory)
                        fileAttributes = FileAttributes.Directory;

                    ShellAPI.SHFILEINFO shinfo = new ShellAPI.SHFILEINFO();
                    ShellAPI.SHGFI flags = ShellAPI.SHGFI.SHGFI_ICON | ShellAPI.SHGFI.SHGFI_DISPLAYNAME |
                        ShellAPI.SHGFI.SHGFI_TYPENAME | ShellAPI.SHGFI.SHGFI_SMALLICON |
                        ShellAPI.SHGFI.SHGFI_USEFILEATTRIBUTES;
                    IntPtr hImgSmall = ShellAPI.SHGetFileInfo(fileName, (uint)fileAttributes,
                        ref shinfo, (uint)Marshal.SizeOf(shinfo), flags);
                    // The handle is converted to an image source first; the icon is destroyed
                    // afterwards.
                    _remoteItemsColl[index].Icon = UtilityFunctions.GetImageSourceFromIcon(shinfo.hIcon);
                    _remoteItemsColl[index].Type = shinfo.szTypeName;
                    if (hImgSmall.ToInt32() != 0) //if if success , have to destory it else there will be a memeory leak
                    {
                        User32API.DestroyIcon(shinfo.hIcon);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (Exception)
            {
            }
        }
        #endregion File Icons

        #region File Tasks
        /// <summary>
        /// Linear search for the first entry whose name matches exactly, case-sensitive; returns -1
        /// when none matches.
        /// </summary>
        private int GetSelectedItemIndex(String name)
        {
            for (int i = 0; i < _remoteItemsColl.Count; ++i)
            {
                if (_remoteItemsColl[i].Name.Equals(name))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Decides whether OK may be pressed. Folder view always returns true. File view needs a
        /// selection inside the list that is not a directory and whose extension, compared
        /// case-insensitively, is one of .nda, .dat, .nef, .nco, .nba or .nbi; "Backup.NBA" passes,
        /// while "notes.txt" or a folder fails.
        /// </summary>
        private bool CheckSelectValid()
        {

            if (!IsFolderView)
            {
                if (LVRemoteFilesFoldersItemsSource == null || SelectedIndexOfLVRemoteFilesFolders < 0 ||
                    SelectedIndexOfLVRemoteFilesFolders >= ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source).Count)
                    return false;

                RemoteItem remoteItem = ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source)[SelectedIndexOfLVRemoteFilesFolders];
                if (remoteItem == null)
                    return false;

                int index = GetSelectedItemIndex(remoteItem.Name);
                if (index == -1 || index > _remoteItemsColl.Count || _remoteItemsColl[index].IsDirectory)
                    return false;

                string ext = "";
                try
                {
                    // A name the extension parser rejects counts as an invalid selection.
                    ext = Path.GetExtension(remoteItem.Name);
                }
                catch (Exception)
                {
                    return false;
                }

                if (string.Compare(ext, ".nda", true) != 0 &&
                    string.Compare(ext, ".dat", true) != 0 &&
                    string.Compare(ext, ".nef", true) != 0 &&
                string.Compare(ext, ".nco", true) != 0 &&
                string.Compare(ext, ".nba", true) != 0 &&
                string.Compare(ext, ".nbi", true) != 0)
                    return false;
            }

            return true;
        }
        #endregion File Tasks
        #endregion FTP Connections


        /// <summary>
        /// Both CanExecute handlers always return true; buttons are enabled and disabled only
        /// through the IsButton... properties.
        /// </summary>
        private bool CanExcute(object parameter)
        {
            return true;
        }

        private bool CanExcuteWithoutParameter()
        {
            return true;
        }
        /// <summary>
        /// Alt+Down is let through. Any other key reported as Key.System, which WPF uses while Alt
        /// is held and for F10, is marked handled so it does nothing in this window.
        /// </summary>
        private void ExecuteWindowPreKeyDown(object parameter)
        {
            EventParameters pars = parameter as EventParameters;
            if (pars == null)
                return;

            KeyEventArgs args = pars.EventArgs as KeyEventArgs;
            if (args.Key == Key.Down && Keyboard.Modifiers == ModifierKeys.Alt)    // Alt + Down
                return;
            else if (args.Key == Key.System)
            {
                args.Handled = true;
            }
        }

        /// <summary>
        /// Marks the mouse event handled only while a remote operation is running, so clicks are
        /// ignored until UpdateUI clears the flag.
        /// </summary>
        private void OnHandled(object parameter)
        {
            EventParameters pars = parameter as EventParameters;
            if (pars == null)
                return;

            MouseButtonEventArgs args = pars.EventArgs as MouseButtonEventArgs;
            if (_modelData.IsThreadRuning && args != null)
                args.Handled = true;
        }

        /// <summary>
        /// OK follows CheckSelectValid for the new selection.
        /// </summary>
        private void OnLVRemoteFilesFoldersSelectionChanged(object parameter)
        {
            IsButtonOKEnabled = CheckSelectValid();
        }

        /// <summary>
        /// Applies rounded clipping when the sender is a SortableListView; other senders are
        /// ignored.
        /// </summary>
        private void OnLVRemoteFilesFoldersSelectionLoaded(object parameter)
        {
            EventParameters pars = parameter as EventParameters;
            if (pars == null)
                return;

            SortableListView listView = pars.Sender as SortableListView;
            if (listView != null)
            {
                listView.MakeClipRoundCorner();
            }
        }

        /// <summary>
        /// Ctrl arms _canUpdateWidth, and the flag stays armed until an Add key consumes it. Return
        /// is routed to the double-click handler and marked handled. Every other key goes to
        /// type-ahead selection.
        /// </summary>
        private void OnLVRemoteFilesFoldersPreKeyDownCmd(object parameter)
        {
            EventParameters pars = parameter as EventParameters;
            if (pars == null)
                return;

            KeyEventArgs args = pars.EventArgs as KeyEventArgs;
            if (args == null)
                return;

            if (args.Key == Key.LeftCtrl || args.Key == Key.RightCtrl)
            {
                _canUpdateWidth = true;
            }
            else if (args.Key == Key.Add && _canUpdateWidth)
            {
                // Ctrl + "+" resets column width
                GridView gridView = pars.Sender as GridView;
                if (gridView != null)
                {
                    foreach (GridViewColumn gridViewColumn in gridView.Columns)
                    {
                        // A NaN width makes a GridViewColumn size to its content again.
                        gridViewColumn.Width = Double.NaN;
                    }
                }
                _canUpdateWidth = false;
            }
            else if (args.Key == Key.Return)
            {
                // Wraps the same sender and key arguments so the double-click handler receives the
                // shape it expects.
                EventParameters parameters = new EventParameters(pars.Sender, args);
                OnLVRemoteFilesFoldersDbClickCmd(parameters);
                args.Handled = true;
            }
            else
                UtilityFunctions.SelectItemOnKeyPress(pars.Sender, args);
        }


        /// <summary>
        /// Collapsed removes the log panel from layout, not just from view.
        /// </summary>
        private void OnDisplayStatusCmd()
        {
            if (FtpLogVisibility == Visibility.Visible)
                FtpLogVisibility = Visibility.Collapsed;
            else
                FtpLogVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the wait cursor, then, unless an operation is running or no host is set, closes
        /// and re-initialises the host connection and reconnects through SetbackEndData using the
        /// newly selected profile. UpdateUI resets the cursor when the connection completes.
        /// Exceptions are ignored.
        /// </summary>
        private void OnCBFTPProfilesSelectionChangedCmd(object parameter)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (_modelData.IsThreadRuning || NBRemoteHost == null)
                return;
            try
            {
                NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_CLOSE_CONNECTION);
                NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_INIT);

                // NBProfile now resolves to the profile of the new combo selection.
                if (NBProfile != null && NBRemoteHost != null)
                {
                    _itemPath = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
                    SetbackEndData();
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the selected folder. Ignored while an operation runs, when nothing valid is
        /// selected, or when the event came from a header click, which also raises it and is
        /// consumed here. Files are ignored. The child path is built, stored in host and profile,
        /// the UI is disabled and ENUM_ITEMS starts; UpdateUI re-enables it.
        /// </summary>
        private void OnLVRemoteFilesFoldersDbClickCmd(object parameter)
        {
            if (_modelData.IsThreadRuning)
                return;

            if (LVRemoteFilesFoldersItemsSource == null || SelectedIndexOfLVRemoteFilesFolders < 0 ||
                SelectedIndexOfLVRemoteFilesFolders >= ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source).Count ||
                IsLVRemoteFilesFoldersHeaderClicked)
            {
                // They will trigger also this event
                IsLVRemoteFilesFoldersHeaderClicked = false;
                return;
            }

            RemoteItem remoteItem = ((ObservableCollection<RemoteItem>)LVRemoteFilesFoldersItemsSource.Source)[SelectedIndexOfLVRemoteFilesFolders];
            if (remoteItem == null)
                return;

            int index = GetSelectedItemIndex(remoteItem.Name);
            if (index == -1)
                return;

            // Trailing separators are removed before joining, so "/data/" and "/data" both lead to
            // "/data/logs".
            _itemPath = _itemPath.TrimEnd(new char[] { '/', '\\' });
            _itemPath = _itemPath.Trim();
            if (!_remoteItemsColl[index].IsDirectory)  // Only folders are expected
                return;

            // Under the root the name is appended directly: "/" and "logs" give "/logs".
            if ((_itemPath.Length == 1) && (_itemPath.Equals(@"/")))
            {
                _itemPath += _remoteItemsColl[index].Name;
            }
            else
            {
                _itemPath = _itemPath + @"/" + _remoteItemsColl[index].Name;
            }
            _hostName = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
            if ((_itemPath.Length != 1) && (!_itemPath.Equals(@"/")))
                IsRemoteSiteFocused = true;

            // Clears the old entries at once so the list shows nothing stale while the new folder
            // loads.
            _remoteItemsColl.Clear();
            NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_ITEM_PATH, _itemPath);
            NBProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER, _itemPath);

            // Everything stays disabled until UpdateUI calls EnableButtons(true) and sets the
            // other buttons.
            IsEnabled = false;
            IsButtonOKEnabled = false;
            IsButtonCancelEnabled = false;
            IsButtonCreateNewFolderEnabled = false;
            _logMsgItemsColl.Clear();
            LBConnectInfoItemsSource.Source = null;
            IsButtonUpEnabled = false;
            _modelData.IsThreadRuning = true;

            NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_ENUM_ITEMS);
        }

        // Folder navigation
        private void OnBtnUpClick()
        {
            // Moves one level up, starting from the profile's root folder, which mirrors the
            // current folder. Trailing separators are stripped and the path is cut at the last
            // '/': "/data/logs/" becomes "/data/logs" and then "/data", while "/data" becomes "/".
            // A path of length zero or one, or one without '/', returns early.
            if (_modelData.IsThreadRuning)
                return;
            IsButtonUpEnabled = false;
            EnableButtons(false);
            _itemPath = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER) as string;
            _hostName = NBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
            if (_itemPath == null || _itemPath.Length <= 1)
                return;
            _itemPath = _itemPath.TrimEnd(new char[] { '/', '\\' });
            // Find last '/'
            int iPos = _itemPath.LastIndexOf('/');
            if (iPos == -1)
                return;
            if (iPos == 0)
                _itemPath = @"/";
            else
                _itemPath = _itemPath.Substring(0, iPos);

            // Address, host path and profile are all updated before ENUM_ITEMS so the new listing
            // and later navigation use the parent path.
            RemoteSiteString = @"ftp://" + _hostName + _itemPath;
            NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_ITEM_PATH, ItemPath);
            IsButtonOKEnabled = false;
            IsButtonCreateNewFolderEnabled = false;
            _logMsgItemsColl.Clear();
            LBConnectInfoItemsSource.Source = null;
            NBProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER, ItemPath);
            _modelData.IsThreadRuning = true;
            NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_ENUM_ITEMS);
        }

        /// <summary>
        /// Asks for a folder name and, unless the dialog is cancelled or the name is empty, creates
        /// it under the current folder and then re-lists the current folder so the new one appears.
        /// Exceptions are ignored.
        /// </summary>
        private void OnCreateNewFolder()
        {
            WindowCreateNewFolder windowCreateNewFolder = new WindowCreateNewFolder();
            if (windowCreateNewFolder == null || NBRemoteHost == null)
                return;
            try
            {
                windowCreateNewFolder.Owner = Owner;
                if (windowCreateNewFolder.ShowDialog().Value)
                {
                    string newItemPath = windowCreateNewFolder.NewFolderName;
                    if (String.IsNullOrEmpty(newItemPath))
                        return;
                    // Slashes are stripped from both ends of the name, so "/new/" becomes "new";
                    // with current path "/data" the target is "/data/new", and under "/" it is
                    // "/new".
                    newItemPath = newItemPath.Trim(new char[] { '/' });
                    _itemPath = _itemPath.TrimEnd(new char[] { '/', '\\' });
                    if ((_itemPath.Length == 1) && (_itemPath.Equals(@"/")))
                    {
                        newItemPath = _itemPath + newItemPath;
                    }
                    else
                        newItemPath = _itemPath + @"/" + newItemPath;
                    NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_ITEM_PATH, newItemPath);
                    NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_CREATE_FOLDER);
                    // Restore to old settings
                    NBRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_ITEM_PATH, _itemPath);

                    _logMsgItemsColl.Clear();
                    LBConnectInfoItemsSource.Source = null;
                    _modelData.IsThreadRuning = true;
                    NBRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_ENUM_ITEMS);
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }
    }
}
