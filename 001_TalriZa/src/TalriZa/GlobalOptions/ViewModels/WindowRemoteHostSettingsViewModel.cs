/*
 * Backs a WPF dialog that edits one remote host profile (FTP variants or SSH): most bindable
 * properties forward to a WindowRemoteHostSettingsData instance and raise PropertyChanged, while
 * tooltips, the server-type list and commands are built here. The constructor fills the tooltips
 * and the server-type list, and Loaded then copies values from RemoteProfile into the fields, so
 * RemoteProfile and IsCreatingNewProfile must be assigned before Loaded runs. Field edits go
 * through OnUiControlDataChanged, which enables Browse once the required fields are filled.
 * BrowseFtp writes the fields into RemoteProfile with MakeProfile, opens a browse dialog and
 * enables Save on success. OnSave validates the host name and sets Owner's DialogResult from
 * IsSuccessfullPath and a final MakeProfile before closing the window.
 */
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.GlobalOptions.Models;
using TalriZa.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using NBEngineLib;

namespace TalriZa.GlobalOptions.ViewModels
{
    public class WindowRemoteHostSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Server type that MakeProfile writes to the profile; only OnServerTypeChanged assigns it,
        /// so it keeps the enum's default value until that command has run.
        /// </summary>
        private SERVER_TYPE _ftpServerType;
        /// <summary>
        /// Backing store for most bindable properties; each wrapper setter writes here and then
        /// raises PropertyChanged with its own property name.
        /// </summary>
        private WindowRemoteHostSettingsData _modelData;

        private ICommand _textBoxPreInputCommand;
        /// <summary>
        /// Created on first get and reused afterwards; forwards preview text input, wrapped in
        /// EventParameters, to ExecutePreInput.
        /// </summary>
        public ICommand TextBoxPreInputCommand
        {
            get
            {
                if (null == _textBoxPreInputCommand)
                {
                    _textBoxPreInputCommand = new DelegateCommand<object>(ExecutePreInput, CanExcute);
                }
                return _textBoxPreInputCommand;
            }
        }

        private ICommand _anonymousCheckedChangedCmd;
        /// <summary>
        /// AnonymousCheckedChanged reads IsAnonymousChecked, so this command must run after the
        /// binding has stored the checkbox's new value.
        /// </summary>
        public ICommand AnonymousCheckedChangedCmd
        {
            get
            {
                if (null == _anonymousCheckedChangedCmd)
                {
                    _anonymousCheckedChangedCmd = new DelegateCommand(AnonymousCheckedChanged, CanExcuteWithoutParameter);
                }
                return _anonymousCheckedChangedCmd;
            }
        }

        private ICommand _browseFtpCommand;
        /// <summary>
        /// Runs BrowseFtp, which needs every required field filled and RemoteProfile assigned.
        /// </summary>
        public ICommand BrowseFtpCommand
        {
            get
            {
                if (null == _browseFtpCommand)
                {
                    _browseFtpCommand = new DelegateCommand(BrowseFtp, CanExcuteWithoutParameter);
                }
                return _browseFtpCommand;
            }
        }

        private ICommand _onSaveCmd;
        /// <summary>
        /// Runs OnSave, which sets Owner.DialogResult and closes Owner.
        /// </summary>
        public ICommand OnSaveCmd
        {
            get
            {
                if (null == _onSaveCmd)
                {
                    _onSaveCmd = new DelegateCommand(OnSave, CanExcuteWithoutParameter);
                }
                return _onSaveCmd;
            }
        }

        private ICommand _serverTypeChangedCmd;
        /// <summary>
        /// Runs OnServerTypeChanged, which reads SelectedIndexOfServerType, so the combo box
        /// selection must be bound before the command fires.
        /// </summary>
        public ICommand ServerTypeChangedCmd
        {
            get
            {
                if (null == _serverTypeChangedCmd)
                {
                    _serverTypeChangedCmd = new DelegateCommand(OnServerTypeChanged, CanExcuteWithoutParameter);
                }
                return _serverTypeChangedCmd;
            }
        }

        private ICommand _uiControlDataChangedCmd;
        /// <summary>
        /// Runs OnUiControlDataChanged to recompute whether Browse and Save are enabled after any
        /// field edit.
        /// </summary>
        public ICommand UiControlDataChangedCmd
        {
            get
            {
                if (null == _uiControlDataChangedCmd)
                {
                    _uiControlDataChangedCmd = new DelegateCommand(OnUiControlDataChanged, CanExcuteWithoutParameter);
                }
                return _uiControlDataChangedCmd;
            }
        }

        private ICommand _windowPreKeyDownCmd;
        /// <summary>
        /// Runs ExecuteWindowPreKeyDown on the window's preview key-down event.
        /// </summary>
        public ICommand WindowPreKeyDownCmd
        {
            get
            {
                if (null == _windowPreKeyDownCmd)
                {
                    _windowPreKeyDownCmd = new DelegateCommand<object>(ExecuteWindowPreKeyDown, CanExcute);
                }
                return _windowPreKeyDownCmd;
            }
        }

        /// <summary>
        /// The tooltip properties raise no change notification; LoadToolTips sets them in the
        /// constructor, before any view binds to them.
        /// </summary>
        public ToolTip TextBoxHostNameTip
        {
            get;
            set;
        }

        public ToolTip TextBoxHostAddressTip
        {
            get;
            set;
        }

        public ToolTip TextBoxUserNameTip
        {
            get;
            set;
        }

        public ToolTip CheckBoxAnonymousTip
        {
            get;
            set;
        }

        public ToolTip PasswordBoxPasswordTip
        {
            get;
            set;
        }

        public ToolTip ComboBoxServerTypeTip
        {
            get;
            set;
        }

        public ToolTip TextBoxPortNumberTip
        {
            get;
            set;
        }

        public ToolTip RadioButtonActiveModeTip
        {
            get;
            set;
        }

        public ToolTip RadioButtonPassiveModeTip
        {
            get;
            set;
        }

        public ToolTip TextBoxFolderOnFtpServerTip
        {
            get;
            set;
        }

        public ToolTip ButtonBrowseFtpTip
        {
            get;
            set;
        }

        public ToolTip TextBoxReconnectAttemptsTip
        {
            get;
            set;
        }

        public ToolTip TextBoxRetryDelayTip
        {
            get;
            set;
        }

        public ToolTip ButtonSaveTip
        {
            get;
            set;
        }

        public ToolTip ButtonCancelTip
        {
            get;
            set;
        }


        /// <summary>
        /// Item source for the server-type combo box; OnServerTypeChanged casts its Source back to
        /// Collection&lt;NBServerTypeComboboxItem&gt;, so any new Source must have that type.
        /// </summary>
        public CollectionViewSource NBServerTypeList
        {
            get;
            private set;
        }

        /// <summary>
        /// Read by SetDefaultData and AnonymousCheckedChanged and written by MakeProfile, BrowseFtp
        /// and IsProfileExist; most of those paths dereference it without a null check.
        /// </summary>
        public INBProfile RemoteProfile
        {
            get;
            set;
        }

        public string TextBoxUserName
        {
            get
            {
                return _modelData.TextBoxUserName;
            }
            set
            {
                _modelData.TextBoxUserName = value;
                OnPropertyChanged("TextBoxUserName");
            }
        }

        public string TextBoxHostName
        {
            get
            {
                return _modelData.TextBoxHostName;
            }
            set
            {
                _modelData.TextBoxHostName = value;
                OnPropertyChanged("TextBoxHostName");
            }
        }

        public string TextBoxFolderOnFtpServer
        {
            get
            {
                return _modelData.TextBoxFolderOnFtpServer;
            }
            set
            {
                _modelData.TextBoxFolderOnFtpServer = value;
                OnPropertyChanged("TextBoxFolderOnFtpServer");
            }
        }

        public string TextBoxHostAddress
        {
            get
            {
                return _modelData.TextBoxHostAddress;
            }
            set
            {
                _modelData.TextBoxHostAddress = value;
                OnPropertyChanged("TextBoxHostAddress");
            }
        }

        /// <summary>
        /// Kept as text so the box can be empty; MakeProfile trims and converts it, and
        /// OnServerTypeChanged overwrites it with a per-type default.
        /// </summary>
        public string TextBoxPortNumber
        {
            get
            {
                return _modelData.TextBoxPortNumber;
            }
            set
            {
                _modelData.TextBoxPortNumber = value;
                OnPropertyChanged("TextBoxPortNumber");
            }
        }

        public string TextBoxReconnectAttempts
        {
            get
            {
                return _modelData.TextBoxReconnectAttempts;
            }
            set
            {
                _modelData.TextBoxReconnectAttempts = value;
                OnPropertyChanged("TextBoxReconnectAttempts");
            }
        }


        public string TextBoxRetryDelay
        {
            get
            {
                return _modelData.TextBoxRetryDelay;
            }
            set
            {
                _modelData.TextBoxRetryDelay = value;
                OnPropertyChanged("TextBoxRetryDelay");
            }
        }


        /// <summary>
        /// The password is held in this view model rather than in _modelData and starts as an empty
        /// string, so CheckEmpty's Trim on it succeeds.
        /// </summary>
        private string _pwdBoxPassword = string.Empty;

        public string PwdBoxPassword
        {
            get
            {
                return _pwdBoxPassword;
            }
            set
            {
                _pwdBoxPassword = value;
                OnPropertyChanged("PwdBoxPassword");
            }
        }

        /// <summary>
        /// Set to true when an existing profile is loaded; OnSave runs the duplicate-host check
        /// only while this is false.
        /// </summary>
        public bool IsTextBoxHostNameReadOnly
        {
            get
            {
                return _modelData.IsTextBoxHostNameReadOnly;
            }
            set
            {
                _modelData.IsTextBoxHostNameReadOnly = value;
                OnPropertyChanged("IsTextBoxHostNameReadOnly");
            }
        }

        /// <summary>
        /// Setting this alone does not update the user name, password or their enabled states;
        /// AnonymousCheckedChanged does that.
        /// </summary>
        public bool IsAnonymousChecked
        {
            get
            {
                return _modelData.IsAnonymousChecked;
            }
            set
            {
                _modelData.IsAnonymousChecked = value;
                OnPropertyChanged("IsAnonymousChecked");
            }
        }

        public bool IsTextBoxUserNameEnabled
        {
            get
            {
                return _modelData.IsTextBoxUserNameEnabled;
            }
            set
            {
                _modelData.IsTextBoxUserNameEnabled = value;
                OnPropertyChanged("IsTextBoxUserNameEnabled");
            }
        }

        public bool IsPasswordBoxPasswordEnabled
        {
            get
            {
                return _modelData.IsPasswordBoxPasswordEnabled;
            }
            set
            {
                _modelData.IsPasswordBoxPasswordEnabled = value;
                OnPropertyChanged("IsPasswordBoxPasswordEnabled");
            }
        }

        public bool IsButtonBrowseFtpEnabled
        {
            get
            {
                return _modelData.IsButtonBrowseFtpEnabled;
            }
            set
            {
                _modelData.IsButtonBrowseFtpEnabled = value;
                OnPropertyChanged("IsButtonBrowseFtpEnabled");
            }
        }

        /// <summary>
        /// Both transfer-mode radio buttons share IndexOfTransferMode: 0 means active and 1 means
        /// passive. Setting either property to true stores its index and setting it to false stores
        /// -1; for example, setting IsPassiveModeChecked true stores 1, so IsActiveModeChecked then
        /// reads false.
        /// </summary>
        public bool IsActiveModeChecked
        {
            get
            {
                return _modelData.IndexOfTransferMode == 0;
            }
            set
            {
                _modelData.IndexOfTransferMode = value ? 0 : -1;
                OnPropertyChanged("IsActiveModeChecked");
            }
        }

        public bool IsPassiveModeChecked
        {
            get
            {
                return _modelData.IndexOfTransferMode == 1;
            }
            set
            {
                _modelData.IndexOfTransferMode = value ? 1 : -1;
                OnPropertyChanged("IsPassiveModeChecked");
            }
        }

        /// <summary>
        /// BrowseFtp turns this on after a successful browse; OnUiControlDataChanged turns it off
        /// on any later valid edit, so the user must browse again to re-enable Save.
        /// </summary>
        public bool IsButtonSaveEnaled
        {
            get
            {
                return _modelData.IsButtonSaveEnaled;
            }
            set
            {
                _modelData.IsButtonSaveEnaled = value;
                OnPropertyChanged("IsButtonSaveEnaled");
            }
        }

        /// <summary>
        /// OnSave clears this first and sets it again on each validation error, so the bound view
        /// sees a false-to-true change on every failed save.
        /// </summary>
        public bool IsTextBoxHostNameFocused
        {
            get
            {
                return _modelData.IsTextBoxHostNameFocused;
            }
            set
            {
                _modelData.IsTextBoxHostNameFocused = value;
                OnPropertyChanged("IsTextBoxHostNameFocused");
            }
        }

        /// <summary>
        /// Read only by Loaded: when false, Browse is enabled right away so an existing profile can
        /// be browsed without further edits.
        /// </summary>
        public bool IsCreatingNewProfile
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true only by BrowseFtp after the browse dialog reports a successful path; OnSave
        /// needs it to be true for DialogResult to become true.
        /// </summary>
        public bool IsSuccessfullPath
        {
            get;
            set;
        }

        /// <summary>
        /// Position in the server-type list; SetDefaultData fills it with the SERVER_TYPE numeric
        /// value, which matches the list only if the enum values follow the list order built in
        /// LoadFtpServerList.
        /// </summary>
        public int SelectedIndexOfServerType
        {
            get
            {
                return _modelData.SelectedIndexOfServerType;
            }
            set
            {
                _modelData.SelectedIndexOfServerType = value;
                OnPropertyChanged("SelectedIndexOfServerType");
            }
        }

        /// <summary>
        /// Existing hosts checked by IsProfileExist; if it is null or empty, no name counts as a
        /// duplicate.
        /// </summary>
        public ObservableCollection<RemoteHostList> HostList
        {
            get;
            set;
        }

        /// <summary>
        /// Collapsed for SSH and Visible for every other server type, as set in
        /// OnServerTypeChanged.
        /// </summary>
        public Visibility TransferModeVisibility
        {
            get
            {
                return _modelData.TransferModeVisibility;
            }
            set
            {
                _modelData.TransferModeVisibility = value;
                OnPropertyChanged("TransferModeVisibility");
            }
        }

        /// <summary>
        /// Dialog window that this view model drives: it is the owner of the browse dialog, and
        /// OnSave sets its DialogResult and closes it.
        /// </summary>
        public Window Owner
        {
            get;
            set;
        }


        /// <summary>
        /// The CollectionViewSource first wraps the model's list; LoadFtpServerList then replaces
        /// its Source, so the object must exist before that call.
        /// </summary>
        public WindowRemoteHostSettingsViewModel()
            : base()
        {
            _modelData = new WindowRemoteHostSettingsData();
            NBServerTypeList = new CollectionViewSource()
            {
                Source = _modelData.NbServerTypeList
            };


            LoadToolTips();
            LoadFtpServerList();
        }

        /// <summary>
        /// Must be called after RemoteProfile and IsCreatingNewProfile are set; SetDefaultData does
        /// nothing when RemoteProfile is null.
        /// </summary>
        public void Loaded()
        {
            SetDefaultData();
            if (false == IsCreatingNewProfile)
            {
                IsButtonBrowseFtpEnabled = true;
            }
        }

        #region Command Implementations

        /// <summary>
        /// Load all the tooltips to be used by the UI controls
        /// </summary>
        private void LoadToolTips()
        {
            // Only the first tooltip is checked, which is enough because all of them are assigned
            // together; repeated calls do nothing.
            if (TextBoxHostNameTip != null) return;
            // Each key names a resource entry that CreateTooltip turns into the tooltip shown for
            // that control.
            TextBoxHostNameTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_HOST_NAME"));
            TextBoxHostAddressTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_HOST_ADDRESS"));
            TextBoxUserNameTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_LOGIN_NAME"));
            CheckBoxAnonymousTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ANONYMOUS"));
            PasswordBoxPasswordTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PASSWORD_FOR_FTP_LOGIN"));
            ComboBoxServerTypeTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SERVER_TYPE"));
            TextBoxPortNumberTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PORT"));
            RadioButtonActiveModeTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TRANSFER_MODE_ACTIVE"));
            RadioButtonPassiveModeTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_TRANSFER_MODE_PASSIVE"));
            TextBoxFolderOnFtpServerTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FOLDER_ON_FTP_SERVER"));
            ButtonBrowseFtpTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOLTIP_BROWSE_FOR_FTP_PATH"));
            TextBoxReconnectAttemptsTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CONNECT_ATTEMPTS"));
            TextBoxRetryDelayTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_RETRY_DELAY"));
            ButtonSaveTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SAVE_FTP_CONNECTION"));
            ButtonCancelTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_FTP_CONFIGURATION"));
        }

        /// <summary>
        /// Both predicates return true, so every command in this class is always enabled; button
        /// enabling is done through the Is...Enabled properties instead.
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
        /// Alt+Down returns early and stays unhandled so it keeps its normal meaning. Any other key
        /// reported as Key.System, which WPF uses for keys pressed with Alt and for F10, is marked
        /// handled and stops routing.
        /// </summary>
        private void ExecuteWindowPreKeyDown(object parameter)
        {
            EventParameters eventParameters = parameter as EventParameters;
            if (eventParameters == null)
                return;

            KeyEventArgs evnetArgs = eventParameters.EventArgs as KeyEventArgs;

            // Handle Alt down click event
            if (evnetArgs.Key == Key.Down &&
                Keyboard.Modifiers == ModifierKeys.Alt)
            {
                return;
            }

            if (evnetArgs.Key == Key.System)
            {
                evnetArgs.Handled = true;
            }
        }

        /// <summary>
        /// Passes the original sender and text event args to the shared numeric-input handler,
        /// which decides whether the typed text is accepted.
        /// </summary>
        private void ExecutePreInput(object parameter)
        {
            EventParameters eventParameters = parameter as EventParameters;
            if (eventParameters == null)
                return;

            TextCompositionEventArgs evnetArgs = eventParameters.EventArgs as TextCompositionEventArgs;
            UtilityFunctions.NumericInput_PreviewTextInput(eventParameters.Sender, evnetArgs);
        }

        /// <summary>
        /// The login fields are disabled while anonymous is checked. When checked, fixed anonymous
        /// user and password values are filled in; when unchecked, the user name and password are
        /// restored from RemoteProfile, which replaces whatever was typed before.
        /// </summary>
        private void AnonymousCheckedChanged()
        {
            IsTextBoxUserNameEnabled = !IsAnonymousChecked;
            IsPasswordBoxPasswordEnabled = !IsAnonymousChecked;

            if (IsAnonymousChecked)
            {
                TextBoxUserName = "Anonymous";
                PwdBoxPassword = "somebody@somewhere.com";
            }
            else
            {
                TextBoxUserName = RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
                PwdBoxPassword = RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD) as string;
            }
        }

        private void BrowseFtp()
        {
            // Stops without a message when any required field is blank; Browse is normally
            // disabled in that state anyway.
            if (CheckEmpty())
                return;

            // The profile is written first so the browse dialog connects with the values currently
            // in the form; a conversion or COM failure cancels the browse.
            if (false == MakeProfile())
                return;

            WindowBrowseItem windowBrowseItem = new WindowBrowseItem(Owner, RemoteProfile, false, true, WizardType.WizardTypeNone);
            if (null == windowBrowseItem)
                return;

            // ShowDialog returns a nullable bool; the browse ends here if the dialog was
            // cancelled.
            if (false == windowBrowseItem.ShowDialog().Value)
                return;

            if (true == windowBrowseItem.IsSuccessfullPath)
            {
                IsSuccessfullPath = windowBrowseItem.IsSuccessfullPath;
                if (RemoteProfile != null)
                {
                    // The fields are written to the profile again before the folder text is
                    // rebuilt from the dialog's host name and item path, joined after the ftp
                    // scheme with no separator added.
                    if (MakeProfile())
                    {
                        TextBoxFolderOnFtpServer = "ftp://"+ windowBrowseItem.HostName + windowBrowseItem.ItemPath;
                    }
                }
                
                IsButtonSaveEnaled = true;
                // The profile's root folder gets the bare ItemPath, not the ftp-prefixed text
                // shown in the folder box.
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER, windowBrowseItem.ItemPath);
            }
        }

        /// <summary>
        /// Builds five entries in this order: FTP, implicit SSL, explicit SSL, explicit TLS and
        /// SSH. Each entry gets its text from GetFTPType and its own icon, and the three SSL/TLS
        /// entries share one icon. The list position is what SelectedIndexOfServerType indexes. Any
        /// exception is swallowed and the method returns false, leaving the constructor's source in
        /// place.
        /// </summary>
        private bool LoadFtpServerList()
        {
            bool status = false;

            try
            {
                Collection<NBServerTypeComboboxItem> degreeItemList = new Collection<NBServerTypeComboboxItem>();

                string item = "";
                item = UtilityFunctions.GetFTPType(SERVER_TYPE.eTypeFTP);
                degreeItemList.Add(new NBServerTypeComboboxItem(item, SERVER_TYPE.eTypeFTP, (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgFTPServer.ico")));
                item = UtilityFunctions.GetFTPType(SERVER_TYPE.eTypeImplicitSSL);
                degreeItemList.Add(new NBServerTypeComboboxItem(item, SERVER_TYPE.eTypeImplicitSSL, (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgFTPServerSSL.ico")));
                item = UtilityFunctions.GetFTPType(SERVER_TYPE.eTypeExplicitSSL);
                degreeItemList.Add(new NBServerTypeComboboxItem(item, SERVER_TYPE.eTypeExplicitSSL, (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgFTPServerSSL.ico")));
                item = UtilityFunctions.GetFTPType(SERVER_TYPE.eTypeExplicitTLS);
                degreeItemList.Add(new NBServerTypeComboboxItem(item, SERVER_TYPE.eTypeExplicitTLS, (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgFTPServerSSL.ico")));
                item = UtilityFunctions.GetFTPType(SERVER_TYPE.eTypeSSH);
                degreeItemList.Add(new NBServerTypeComboboxItem(item, SERVER_TYPE.eTypeSSH, (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgFTPServerSSH.ico")));

                if (NBServerTypeList != null)
                {
                    NBServerTypeList.Source = null;
                }
                NBServerTypeList.Source = degreeItemList;

                status = true;

            }
            catch (System.Exception)
            {
            }

            return status;
        }

        /// <summary>
        /// When the profile's modified flag is false, this loads the host, folder, anonymous state
        /// and transfer mode; port, reconnect attempts, retry delay and server type are loaded in
        /// both cases. Any COM or other exception stops the remaining steps silently, and fields
        /// already set keep their new values.
        /// </summary>
        private void SetDefaultData()
        {
            if (RemoteProfile == null) { return; }
            try
            {
                bool? flag = (bool)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED);
                if (false == flag.Value)
                {
                    TextBoxHostName = RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                    // Loading an existing host locks its name, which also makes OnSave skip the
                    // duplicate check.
                    IsTextBoxHostNameReadOnly = true;

                    TextBoxHostAddress = RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS) as string;
                    // The displayed folder is the ftp scheme, the host name and the stored root
                    // folder concatenated in that order.
                    TextBoxFolderOnFtpServer = (("ftp://" + TextBoxHostName) + RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ROOTFOLDER)) as string;

                    IsAnonymousChecked = (bool)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ANONYMOUS);
                    // Called directly because setting IsAnonymousChecked does not update the
                    // enabled states or the credentials.
                    AnonymousCheckedChanged();

                    bool? flag1 = (bool)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSIVEMODE);
                    if (flag1 == null)
                    {
                        flag1 = false;
                    }
                    // Exactly one radio button is set: passive when the stored flag is true,
                    // active otherwise.
                    if (flag1.Value)
                    {
                        IsPassiveModeChecked = true;
                    }
                    else
                    {
                        IsActiveModeChecked = true;
                    }
                }

                int? num = (int)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PORTNUMBER);
                // Port number shown as plain decimal text, for example 21 becomes "21".
                TextBoxPortNumber = (!num.HasValue ? "" : num.Value.ToString());
                
                int? num1 = (int)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOTAL_RECONNECT_ATTEMPTS);
                string str = (!num1.HasValue ? "" : num1.ToString());
                TextBoxReconnectAttempts = str;
                int? num2 = (int)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_RETRY_DELAY);
                string str1 = (!num2.HasValue ? "" : num2.Value.ToString());
                TextBoxRetryDelay = (str1);

                SERVER_TYPE? value = (SERVER_TYPE)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE);
                if (value == null)
                {
                    value = SERVER_TYPE.eTypeFTP;
                }
                // Convert.ToInt32 on the enum gives its underlying number, which is used directly
                // as the combo box index.
                SelectedIndexOfServerType = System.Convert.ToInt32(value);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns true when any required field is blank after trimming; user name and password
        /// count only when anonymous is off. For example, with anonymous checked and a host address
        /// of "  ", the result is true.
        /// </summary>
        public bool CheckEmpty()
        {
            bool status = false;

            if ((TextBoxHostAddress.Trim().Length == 0) ||
                (TextBoxHostName.Trim().Length == 0) ||
                (TextBoxPortNumber.Trim().Length == 0) ||
                (false == IsAnonymousChecked && TextBoxUserName.Trim().Length == 0) ||
                (false == IsAnonymousChecked && PwdBoxPassword.Trim().Length == 0))
            { 
                status = true;
            }
            return status;
        }

        /// <summary>
        /// Copies every field into RemoteProfile in order and returns false on any exception.
        /// Properties written before the failure stay written; for example, a port of "abc" makes
        /// Convert.ToInt32 throw after the host, user, password, anonymous and passive values are
        /// already set.
        /// </summary>
        public bool MakeProfile() 
        { 
            bool status = true;
            try
            {
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME, TextBoxHostName);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, TextBoxHostAddress);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, TextBoxUserName);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD, PwdBoxPassword);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ANONYMOUS, IsAnonymousChecked);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSIVEMODE, IsPassiveModeChecked);
                int num = (int)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PORTNUMBER);
                // Trimmed numeric text is written back to the bound property, so the view shows
                // the trimmed value too.
                TextBoxPortNumber = TextBoxPortNumber.Trim();
                // Empty text keeps the profile's current value: a port box of "  " trims to "" and
                // the number read from the profile is written back unchanged.
                int num1 = string.IsNullOrEmpty(TextBoxPortNumber) ? num : System.Convert.ToInt32(TextBoxPortNumber);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PORTNUMBER, num1);
                int num2 = (int)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOTAL_RECONNECT_ATTEMPTS);
                TextBoxReconnectAttempts = TextBoxReconnectAttempts.Trim();
                int num3 = string.IsNullOrEmpty(TextBoxReconnectAttempts) ? num2 : System.Convert.ToInt32(TextBoxReconnectAttempts);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOTAL_RECONNECT_ATTEMPTS, num3);
                int num4 = (int)RemoteProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_RETRY_DELAY);
                TextBoxRetryDelay = TextBoxRetryDelay.Trim();
                int num5 = string.IsNullOrEmpty(TextBoxRetryDelay) ? num4 : System.Convert.ToInt32(TextBoxRetryDelay);
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_RETRY_DELAY, num5);
                // Writes the last type chosen through OnServerTypeChanged, not a value read from
                // the combo box here.
                RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE, _ftpServerType); 
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                status = false;
            }
            catch (System.Exception)
            {
                status = false;
            }
            return status; 
        }

        private void OnSave()
        {
            string strAppTitle = App.AppTitle;
            string strMessage = string.Empty;
            IsTextBoxHostNameFocused = false;

            // An empty host name moves focus to its box and shows a message from the engine's
            // string resources; the dialog stays open.
            if (string.IsNullOrEmpty(TextBoxHostName.Trim()))
            {
                IsTextBoxHostNameFocused = true;
                strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FTPHOST_EMPTY);
                CustomMessageBox.Show(strMessage, strAppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The duplicate check runs only for an editable host name, that is, a profile not
            // loaded through SetDefaultData's full branch.
            if (false == IsTextBoxHostNameReadOnly)
            {
                if (IsProfileExist(TextBoxHostName))
                {
                    strMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FTPHOST_EXITS_ERR);
                    CustomMessageBox.Show(strMessage, strAppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    IsTextBoxHostNameFocused = true;
                    return;
                }
            }
            // The && short-circuits, so MakeProfile runs only when a browse has succeeded;
            // otherwise the result is false and the profile is not written here.
            Owner.DialogResult = IsSuccessfullPath && MakeProfile();
            Owner.Close();
        }

        /// <summary>
        /// Compares each listed host with string.CompareTo, a culture-sensitive comparison where 0
        /// means equal, and returns true on the first match. If no host matches, the name is also
        /// stored in RemoteProfile before false is returned, so the call both checks the name and
        /// updates the profile.
        /// </summary>
        public bool IsProfileExist(string hostName)
        { 
            bool status = false;
            if (HostList != null && HostList.Count > 0)
            {
                for (int i = 0; i < HostList.Count; ++i)
                {
                    if (HostList[i].HostName.CompareTo(hostName) == 0)
                    {
                        return true;
                    }
                }
            }

            RemoteProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME, hostName);
            return status;
        }

        #endregion

        #region Event Callback Methods

        /// <summary>
        /// An index outside the list, such as -1 when nothing is selected, leaves everything
        /// unchanged.
        /// </summary>
        private void OnServerTypeChanged()
        {
            Collection<NBServerTypeComboboxItem> serverTypeItems = (Collection<NBServerTypeComboboxItem>)NBServerTypeList.Source;
            if (SelectedIndexOfServerType < 0 || SelectedIndexOfServerType >= serverTypeItems.Count)
            {
                return;
            }

            NBServerTypeComboboxItem selectedItem = serverTypeItems[SelectedIndexOfServerType];

            // A null entry falls back to plain FTP; otherwise the entry's ItemData holds its
            // SERVER_TYPE.
            _ftpServerType = (null == selectedItem) ? SERVER_TYPE.eTypeFTP : (SERVER_TYPE)selectedItem.ItemData;

            //Server type is SSH
            if (_ftpServerType == SERVER_TYPE.eTypeSSH)
            {
                TextBoxPortNumber = "22";
                TransferModeVisibility = Visibility.Collapsed;
            }
            else if (_ftpServerType == SERVER_TYPE.eTypeImplicitSSL)
            {
                TextBoxPortNumber = "990";
                TransferModeVisibility = Visibility.Visible;
            }
            else
            {
                TextBoxPortNumber = "21";
                TransferModeVisibility = Visibility.Visible;
            }

            // The button states are recomputed because the port and server type have just changed.
            OnUiControlDataChanged();
        }

        /// <summary>
        /// Recomputes the buttons: blank required fields disable Browse; after a successful browse,
        /// any valid edit enables Browse and disables Save; otherwise only Browse is enabled and
        /// Save keeps its current state.
        /// </summary>
        private void OnUiControlDataChanged()
        {
            if (CheckEmpty())
            {
                IsButtonBrowseFtpEnabled = false;
                return;
            }

            if (IsSuccessfullPath)
            {
                IsButtonBrowseFtpEnabled = true;
                IsButtonSaveEnaled = false;
                return;
            }

            IsButtonBrowseFtpEnabled = true;
        }

        #endregion

    }
}
