using EventParameters = TalriZa.Commands.EventParameters;
using NBComboBoxItem = TalriZa.Common.NBComboBoxItem;
using TalriZa.Theme;
using TalriZa.Theme.CustomControl;
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalriZa.GlobalOptions.ViewModels
{
  /// <summary>
  /// Summary description for PageRemoteViewModel
  /// </summary>
  public class PageRemoteViewModel : GlobalOptionViewModelBase, IDisposable
  {
    #region Constructor

    #region Enum

    /// <summary>
    /// Constants to identify the selected tab.
    /// </summary>
    private enum REMOTE_SETTINGS : int
    {
      /// <summary>
      /// The ftp.
      /// </summary>
      eFTP,

      /// <summary>
      /// The proxy server.
      /// </summary>
      eProxyServer,

      /// <summary>
      /// The shares.
      /// </summary>
      eShares
    }

    #endregion Enum

    #endregion Constructor

    #region Member Variables

    #region Public Members

    /// <summary>
    /// Hosts for remote protocols
    /// </summary>
    private ObservableCollection<RemoteHostList> _remoteHostList = new ObservableCollection<RemoteHostList>();

    #endregion Public Members

    #region Private Members

    /// <summary>
    /// The page this view model belongs to
    /// </summary>
    private System.Windows.Controls.Page _view = null;

    /// <summary>
    /// The _is radio button local proxy checked
    /// </summary>
    private bool? _isRadioButtonLocalProxyChecked = false;

    /// <summary>
    /// The _passwordBox
    /// </summary>
    private PasswordBox _passwordBox;

    /// <summary>
    /// Visibility  of Details button
    /// </summary>
    private Visibility _stackPanelButtonsVisibility = Visibility.Collapsed;

    /// <summary>
    /// Host name text
    /// </summary>
    private string _hostNameText = string.Empty;

    /// <summary>
    /// Port value for proxy connection
    /// </summary>
    private string _portText = string.Empty;

    /// <summary>
    /// User name used for logging to proxy
    /// </summary>
    private string _userNameText = string.Empty;

    /// <summary>
    /// Value of checkbox Enable Proxy server
    /// </summary>
    private bool? _isProxyServerChecked = false;

    /// <summary>
    /// Value of checkbox Use Password and user
    /// </summary>
    private bool? _isUsePasswordAndUserChecked = false;

    /// <summary>
    /// value of Combobox selected item
    /// </summary>
    private string _proxySeverTypeSelectedValuePath = string.Empty;

    /// <summary>
    /// Text that should be shown in combobox
    /// </summary>
    private string _proxySeverTypeDisplayMemberPath = string.Empty;

    /// <summary>
    /// The subtractor
    /// </summary>
    private const double _subtractor = 5;

    /// <summary>
    /// Containes all items for combobox
    /// </summary>
    private ObservableCollection<NBComboBoxItem> _proxyServerList = new ObservableCollection<NBComboBoxItem>();

    /// <summary>
    /// The _is data loaded
    /// </summary>
    private bool _isDataLoaded;

    /// <summary>
    /// The _tab control selection changed
    /// </summary>
    private ICommand _tabControlSelectionChanged;

    /// <summary>
    /// The _check box enable proxy server checked
    /// </summary>
    private ICommand _checkBoxEnableProxyServerChecked;

    /// <summary>
    /// The _ check box enable proxy server unchecked
    /// </summary>
    private ICommand _CheckBoxEnableProxyServerUnchecked;

    /// <summary>
    /// The _system settings got keyboard focus
    /// </summary>
    private ICommand _systemSettingsGotKeyboardFocus;

    /// <summary>
    /// The _system settings checked
    /// </summary>
    private ICommand _systemSettingsChecked;

    /// <summary>
    /// The _local proxy got keyboard focus
    /// </summary>
    private ICommand _localProxyGotKeyboardFocus;

    /// <summary>
    /// The _local proxy checked
    /// </summary>
    private ICommand _localProxyChecked;

    /// <summary>
    /// The _proxy sever type selection changed
    /// </summary>
    private ICommand _proxySeverTypeSelectionChanged;

    /// <summary>
    /// The _host name text changed
    /// </summary>
    private ICommand _hostNameTextChanged;

    /// <summary>
    /// The _port preview text input
    /// </summary>
    private ICommand _portPreviewTextInput;

    /// <summary>
    /// The _block size changed
    /// </summary>
    private ICommand _blockSizeChanged;

    /// <summary>
    /// The _password changed
    /// </summary>
    private ICommand _passwordChanged;

    /// <summary>
    /// The _use password and user checked
    /// </summary>
    private ICommand _usePasswordAndUserChecked;

    /// <summary>
    /// The _page remote loaded
    /// </summary>
    private ICommand _pageRemoteLoaded;

    /// <summary>
    /// The _page remote size changed
    /// </summary>
    private ICommand _pageRemoteSizeChanged;

    /// <summary>
    /// The _tab item proxy tool tip
    /// </summary>
    private ToolTip _tabItemProxyToolTip;

    /// <summary>
    /// The _check box enable proxy server tool tip
    /// </summary>
    private ToolTip _checkBoxEnableProxyServerToolTip;

    /// <summary>
    /// The _radio button system settings tool tip
    /// </summary>
    private ToolTip _radioButtonSystemSettingsToolTip;

    /// <summary>
    /// The _radio button local proxy tool tip
    /// </summary>
    private ToolTip _radioButtonLocalProxyToolTip;

    /// <summary>
    /// The _combo box proxy sever type tool tip
    /// </summary>
    private ToolTip _comboBoxProxySeverTypeToolTip;

    /// <summary>
    /// The _text box host name tool tip
    /// </summary>
    private ToolTip _textBoxHostNameToolTip;

    /// <summary>
    /// The _text box port tool tip
    /// </summary>
    private ToolTip _textBoxPortToolTip;

    /// <summary>
    /// The _text box user name tool tip
    /// </summary>
    private ToolTip _textBoxUserNameToolTip;

    /// <summary>
    /// The _password box password tool tip
    /// </summary>
    private ToolTip _passwordBoxPasswordToolTip;

    /// <summary>
    /// The _check box use password and user tool tip
    /// </summary>
    private ToolTip _checkBoxUsePasswordAndUserToolTip;

    /// <summary>
    /// Determine if column 1 grid width
    /// </summary>
    private double _firstColumnWidth = 0;

    /// <summary>
    /// Determine if stretchable column width
    /// </summary>
    private double _remainingWidth = 0;

    /// <summary>
    /// value of is Use Password and User Enabled
    /// </summary>
    private bool _isUsePasswordAndUserEnabled = false;

    /// <summary>
    /// Value of is User Name Enabled
    /// </summary>
    private bool _isUserNameEnabled = false;

    /// <summary>
    /// Value of is Password Enabled
    /// </summary>
    private bool _isPasswordEnabled = false;

    /// <summary>
    /// Value of is Local Proxy Enabled
    /// </summary>
    private bool _isLocalProxyEnabled = false;

    /// <summary>
    /// Value of is System Settings Enabled
    /// </summary>
    private bool _isSystemSettingsEnabled = false;

    /// <summary>
    /// Value of is Proxy Sever Type Enabled
    /// </summary>
    private bool _isProxySeverTypeEnabled = false;

    /// <summary>
    /// the value of is Check Box Use Password And User Enabled
    /// </summary>
    private bool _isCheckBoxUsePasswordAndUserEnabled = false;

    /// <summary>
    /// Value of is System Settings Checked
    /// </summary>
    private bool _isSystemSettingsChecked = false;

    /// <summary>
    /// Value of Proxy Sever Type Selected Index
    /// </summary>
    private int _proxySeverTypeSelectedIndex = 0;

    /// <summary>
    /// Value of remote host index
    /// </summary>
    private int _remoteHostSelectedIndex;

    /// <summary>
    /// The _stack panel visibility
    /// </summary>
    private Visibility _stackPanelVisibility = Visibility.Visible;

    /// <summary>
    /// The _proxy sever type selected value
    /// </summary>
    private PROXY_SERVER_TYPE _proxySeverTypeSelectedValue;

    /// <summary>
    /// determines if tooltips are loaded
    /// </summary>
    private bool _isToolTipsLoaded;

    #endregion Private Members

    #region Static Methods

    /// <summary>
    /// Enables the window global options ok button.
    /// </summary>
    /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
    /// <param name="pageChanged">The page changed.</param>
    public static void EnableWindowGlobalOptionsOkButton(bool isEnabled, Page pageChanged)
    {
      // The page must be hosted in a WindowGlobalOptions, because the OK button is reached through
      // that window type. The page must also already be attached to its window when this runs.
      WindowGlobalOptions dlg = System.Windows.Window.GetWindow(pageChanged) as WindowGlobalOptions;
      // Every caller shown passes true, so this page's handlers only ever enable the OK button and
      // never disable it again.
      dlg.buttonOK.IsEnabled = isEnabled;
    }

    #endregion Static Methods

    #endregion Member Variables

    #region Properties

    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is tool tips loaded.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is tool tips loaded; otherwise, <c>false</c>.
    /// </value>
    public bool IsToolTipsLoaded
    {
      // No change notification is raised for this property. It is read as a plain flag rather than
      // bound.
      get { return _isToolTipsLoaded; }
      set { _isToolTipsLoaded = value; }
    }

    /// <summary>
    /// Gets or sets the stack panel visibility.
    /// </summary>
    /// <value>
    /// The stack panel visibility.
    /// </value>
    public Visibility StackPanelVisibility
    {
      get
      {
        return _stackPanelVisibility;
      }
      set
      {
        _stackPanelVisibility = value;
        RaisePropertyChanged(() => this.StackPanelVisibility);
      }
    }

    /// <summary>
    /// Gets or sets the proxy sever type selected value.
    /// </summary>
    /// <value>
    /// The proxy sever type selected value.
    /// </value>
    public PROXY_SERVER_TYPE ProxySeverTypeSelectedValue
    {
      // This setter raises no change notification, so bindings only see values they write
      // themselves.
      get { return _proxySeverTypeSelectedValue; }
      set { _proxySeverTypeSelectedValue = value; }
    }

    /// <summary>
    /// Gets or sets the proxy sever type display member path.
    /// </summary>
    /// <value>
    /// The proxy sever type display member path.
    /// </value>
    public string ProxySeverTypeDisplayMemberPath
    {
      get { return _proxySeverTypeDisplayMemberPath; }
      set
      {
        _proxySeverTypeDisplayMemberPath = value;
        RaisePropertyChanged(() => this.ProxySeverTypeDisplayMemberPath);
      }
    }

    /// <summary>
    /// Gets or sets the proxy sever type selected value path.
    /// </summary>
    /// <value>
    /// The proxy sever type selected value path.
    /// </value>
    public string ProxySeverTypeSelectedValuePath
    {
      get { return _proxySeverTypeSelectedValuePath; }
      set
      {
        _proxySeverTypeSelectedValuePath = value;
        RaisePropertyChanged(() => this.ProxySeverTypeSelectedValuePath);
      }
    }

    /// <summary>
    /// Gets or sets the index of the proxy sever type selected.
    /// </summary>
    /// <value>
    /// The index of the proxy sever type selected.
    /// </value>
    public int ProxySeverTypeSelectedIndex
    {
      get { return _proxySeverTypeSelectedIndex; }
      set
      {
        _proxySeverTypeSelectedIndex = value;
        RaisePropertyChanged(() => this.ProxySeverTypeSelectedIndex);
      }
    }

    /// <summary>
    /// Gets or sets the remote host selected index.
    /// </summary>
    /// <value>
    /// The remote host selected index.
    /// </value>
    public int RemoteHostSelectedIndex
    {
      get { return _remoteHostSelectedIndex; }
      set
      {
        _remoteHostSelectedIndex = value;
        RaisePropertyChanged(() => this.RemoteHostSelectedIndex);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is use password and user checked.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is use password and user checked; otherwise, <c>false</c>.
    /// </value>
    public bool? IsUsePasswordAndUserChecked
    {
      get { return _isUsePasswordAndUserChecked; }
      set
      {
        _isUsePasswordAndUserChecked = value;
        RaisePropertyChanged(() => this.IsUsePasswordAndUserChecked);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is proxy server checked.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is proxy server checked; otherwise, <c>false</c>.
    /// </value>
    public bool? IsProxyServerChecked
    {
      get { return _isProxyServerChecked; }
      set
      {
        _isProxyServerChecked = value;
        RaisePropertyChanged(() => this.IsProxyServerChecked);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is system settings checked.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is system settings checked; otherwise, <c>false</c>.
    /// </value>
    public bool IsSystemSettingsChecked
    {
      get
      {
        return _isSystemSettingsChecked;
      }
      set
      {
        _isSystemSettingsChecked = value;
        RaisePropertyChanged(() => this.IsSystemSettingsChecked);
      }
    }

    /// <summary>
    /// Gets or sets  UserNameText to be shown
    /// </summary>
    public string UserNameText
    {
      get
      {
        return _userNameText;
      }
      set
      {
        _userNameText = value;
        RaisePropertyChanged(() => this.UserNameText);
      }
    }

    /// <summary>
    /// Gets or sets port number
    /// </summary>
    public string PortText
    {
      get
      {
        return _portText;
      }
      set
      {
        _portText = value;
        RaisePropertyChanged(() => this.PortText);
      }
    }

    /// <summary>
    /// Gets or sets hostname
    /// </summary>
    public string HostNameText
    {
      get
      {
        return _hostNameText;
      }
      set
      {
        _hostNameText = value;
        RaisePropertyChanged(() => this.HostNameText);
      }
    }

    /// <summary>
    /// Gets or sets the visibility of button for Detail
    /// </summary>
    public Visibility StackPanelButtonsVisibility
    {
      get
      {
        return _stackPanelButtonsVisibility;
      }
      set
      {
        _stackPanelButtonsVisibility = value;
        RaisePropertyChanged(() => this.StackPanelButtonsVisibility);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is local proxy enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is local proxy enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsLocalProxyEnabled
    {
      get
      {
        return _isLocalProxyEnabled;
      }
      set
      {
        _isLocalProxyEnabled = value;
        RaisePropertyChanged(() => this.IsLocalProxyEnabled);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is use password and user enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is use password and user enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsUsePasswordAndUserEnabled
    {
      get
      {
        return _isUsePasswordAndUserEnabled;
      }
      set
      {
        _isUsePasswordAndUserEnabled = value;
        RaisePropertyChanged(() => this.IsUsePasswordAndUserEnabled);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is user name enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is user name enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsUserNameEnabled
    {
      get
      {
        return _isUserNameEnabled;
      }
      set
      {
        _isUserNameEnabled = value;
        RaisePropertyChanged(() => this.IsUserNameEnabled);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is password enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is password enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsPasswordEnabled
    {
      get
      {
        return _isPasswordEnabled;
      }
      set
      {
        _isPasswordEnabled = value;
        RaisePropertyChanged(() => this.IsPasswordEnabled);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is system settings enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is system settings enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsSystemSettingsEnabled
    {
      get
      {
        return _isSystemSettingsEnabled;
      }
      set
      {
        _isSystemSettingsEnabled = value;
        RaisePropertyChanged(() => this.IsSystemSettingsEnabled);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is proxy sever type enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is proxy sever type enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsProxySeverTypeEnabled
    {
      get
      {
        return _isProxySeverTypeEnabled;
      }
      set
      {
        _isProxySeverTypeEnabled = value;
        RaisePropertyChanged(() => this.IsProxySeverTypeEnabled);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is radio button local proxy checked.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is radio button local proxy checked; otherwise, <c>false</c>.
    /// </value>
    public bool? IsRadioButtonLocalProxyChecked
    {
      get
      {
        return _isRadioButtonLocalProxyChecked;
      }
      set
      {
        _isRadioButtonLocalProxyChecked = value;
        RaisePropertyChanged(() => this.IsRadioButtonLocalProxyChecked);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is check box use password and user enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is check box use password and user enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsCheckBoxUsePasswordAndUserEnabled
    {
      get
      {
        return _isCheckBoxUsePasswordAndUserEnabled;
      }
      set
      {
        _isCheckBoxUsePasswordAndUserEnabled = value;
        RaisePropertyChanged(() => this.IsCheckBoxUsePasswordAndUserEnabled);
      }
    }

    /// <summary>
    /// Gets or sets the page.
    /// </summary>
    /// <value>
    /// The page.
    /// </value>
    public Page View
    {
      get { return _view; }
      // View must be set before any size, load or change command runs, because those commands read
      // its width or look up its window.
      set { _view = value; }
    }

    /// <summary>
    /// Gets the owner.
    /// </summary>
    /// <value>
    /// The owner.
    /// </value>
    public Window Owner
    {
      // The owner is looked up again on every read, so it reflects the window currently hosting
      // the page. It is null while the page is not in a window.
      get { return Window.GetWindow(View); }
    }

    /// <summary>
    /// Gets the remote profiles coll.
    /// </summary>
    /// <value>
    /// The remote profiles coll.
    /// </value>
    public ObservableCollection<RemoteHostList> RemoteProfilesColl
    {
      get { return _remoteHostList; }
    }

    /// <summary>
    /// Gets the proxy server list.
    /// </summary>
    /// <value>
    /// The proxy server list.
    /// </value>
    public ObservableCollection<NBComboBoxItem> ProxyServerList
    {
      get { return _proxyServerList; }
    }

    /// <summary>
    /// Gets or sets the remaining width property name.
    /// </summary>
    /// <value>
    /// The remaining width property name.
    /// </value>
    public double RemainingWidthPropertyName
    {
      get { return _remainingWidth; }
      // Setting this raises a change notification so that the bound stretch column resizes right
      // away.
      set { _remainingWidth = value; RaisePropertyChanged(() => this.RemainingWidthPropertyName); }
    }

    /// <summary>
    /// Gets the page remote size changed.
    /// </summary>
    /// <value>
    /// The page remote size changed.
    /// </value>
    public ICommand PageRemoteSizeChanged
    {
      get
      {
        if (_pageRemoteSizeChanged == null)
        {
          // Each command is created on first access and then reused, so every binding to this
          // property gets the same command instance.
          _pageRemoteSizeChanged = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecutePageRemoteSizeChanged, CanExecuteWithoutParameter);
        }
        return _pageRemoteSizeChanged;
      }
    }

    /// <summary>
    /// Gets the page remote loaded.
    /// </summary>
    /// <value>
    /// The page remote loaded.
    /// </value>
    public ICommand PageRemoteLoaded
    {
      get
      {
        if (_pageRemoteLoaded == null)
        {
          _pageRemoteLoaded = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecutePageRemoteLoaded, CanExecuteWithoutParameter);
        }
        return _pageRemoteLoaded;
      }
    }

    /// <summary>
    /// Gets the use password and user checked.
    /// </summary>
    /// <value>
    /// The use password and user checked.
    /// </value>
    public ICommand UsePasswordAndUserChecked
    {
      get
      {
        if (_usePasswordAndUserChecked == null)
        {
          _usePasswordAndUserChecked = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExecuteUsePasswordAndUserChecked, CanExecute);
        }
        return _usePasswordAndUserChecked;
      }
    }

    /// <summary>
    /// Gets the password changed.
    /// </summary>
    /// <value>
    /// The password changed.
    /// </value>
    public ICommand PasswordChanged
    {
      get
      {
        if (_passwordChanged == null)
        {
          _passwordChanged = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecutePasswordChanged, CanExecuteWithoutParameter);
        }
        return _passwordChanged;
      }
    }

    /// <summary>
    /// Gets the block size changed.
    /// </summary>
    /// <value>
    /// The block size changed.
    /// </value>
    public ICommand BlockSizeChanged
    {
      get
      {
        if (_blockSizeChanged == null)
        {
          _blockSizeChanged = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExecuteBlockSizeChanged, CanExecute);
        }
        return _blockSizeChanged;
      }
    }

    /// <summary>
    /// Gets the host name text changed.
    /// </summary>
    /// <value>
    /// The host name text changed.
    /// </value>
    public ICommand HostNameTextChanged
    {
      get
      {
        if (_hostNameTextChanged == null)
        {
          _hostNameTextChanged = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecuteHostNameTextChanged, CanExecuteWithoutParameter);
        }
        return _hostNameTextChanged;
      }
    }

    /// <summary>
    /// Gets the port preview text input.
    /// </summary>
    /// <value>
    /// The port preview text input.
    /// </value>
    public ICommand PortPreviewTextInput
    {
      get
      {
        if (_portPreviewTextInput == null)
        {
          _portPreviewTextInput = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExecutePortPreviewTextInput, CanExecute);
        }
        return _portPreviewTextInput;
      }
    }

    /// <summary>
    /// Gets the local proxy got keyboard focus.
    /// </summary>
    /// <value>
    /// The local proxy got keyboard focus.
    /// </value>
    public ICommand LocalProxyGotKeyboardFocus
    {
      get
      {
        if (_localProxyGotKeyboardFocus == null)
        {
          _localProxyGotKeyboardFocus = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecuteLocalProxyGotKeyboardFocus, CanExecuteWithoutParameter);
        }
        return _localProxyGotKeyboardFocus;
      }
    }

    /// <summary>
    /// Gets the local proxy checked.
    /// </summary>
    /// <value>
    /// The local proxy checked.
    /// </value>
    public ICommand LocalProxyChecked
    {
      get
      {
        if (_localProxyChecked == null)
        {
          _localProxyChecked = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecuteLocalProxyChecked, CanExecuteWithoutParameter);
        }
        return _localProxyChecked;
      }
    }

    /// <summary>
    /// Gets the proxy sever type selection changed.
    /// </summary>
    /// <value>
    /// The proxy sever type selection changed.
    /// </value>
    public ICommand ProxySeverTypeSelectionChanged
    {
      get
      {
        if (_proxySeverTypeSelectionChanged == null)
        {
          _proxySeverTypeSelectionChanged = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExecuteProxySeverTypeSelectionChanged, CanExecute);
        }
        return _proxySeverTypeSelectionChanged;
      }
    }

    /// <summary>
    /// Gets the system settings got keyboard focus.
    /// </summary>
    /// <value>
    /// The system settings got keyboard focus.
    /// </value>
    public ICommand SystemSettingsGotKeyboardFocus
    {
      get
      {
        if (_systemSettingsGotKeyboardFocus == null)
        {
          _systemSettingsGotKeyboardFocus = new Microsoft.Practices.Prism.Commands.DelegateCommand(GotKeyboardFocus, CanExecuteWithoutParameter);
        }
        return _systemSettingsGotKeyboardFocus;
      }
    }

    /// <summary>
    /// Gets the system settings checked.
    /// </summary>
    /// <value>
    /// The system settings checked.
    /// </value>
    public ICommand SystemSettingsChecked
    {
      get
      {
        if (_systemSettingsChecked == null)
        {
          _systemSettingsChecked = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExecuteSystemSettingsChecked, CanExecuteWithoutParameter);
        }
        return _systemSettingsChecked;
      }
    }

    /// <summary>
    /// Gets the tab control selection changed.
    /// </summary>
    /// <value>
    /// The tab control selection changed.
    /// </value>
    public ICommand TabControlSelectionChanged
    {
      get
      {
        if (_tabControlSelectionChanged == null)
        {
          // This command receives the event data as an object parameter, unlike the parameterless
          // focus and checked commands.
          _tabControlSelectionChanged = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcuteTabControlSelectionChanged, CanExecute);
        }
        return _tabControlSelectionChanged;
      }
    }

    /// <summary>
    /// Gets the check box enable proxy server checked.
    /// </summary>
    /// <value>
    /// The check box enable proxy server checked.
    /// </value>
    public ICommand CheckBoxEnableProxyServerChecked
    {
      get
      {
        if (_checkBoxEnableProxyServerChecked == null)
        {
          // The checked and unchecked events of the proxy server box are bound to separate
          // commands, so each one sets the dependent controls for a single state.
          _checkBoxEnableProxyServerChecked = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExcuteCheckBoxEnableProxyServerChecked, CanExecuteWithoutParameter);
        }
        return _checkBoxEnableProxyServerChecked;
      }
    }

    /// <summary>
    /// Gets the check box enable proxy server unchecked.
    /// </summary>
    /// <value>
    /// The check box enable proxy server unchecked.
    /// </value>
    public ICommand CheckBoxEnableProxyServerUnchecked
    {
      get
      {
        if (_CheckBoxEnableProxyServerUnchecked == null)
        {
          _CheckBoxEnableProxyServerUnchecked = new Microsoft.Practices.Prism.Commands.DelegateCommand(ExcuteCheckBoxEnableProxyServerUnchecked, CanExecuteWithoutParameter);
        }
        return _CheckBoxEnableProxyServerUnchecked;
      }
    }

    /// <summary>
    /// Gets the tab item proxy tool tip.
    /// </summary>
    /// <value>
    /// The tab item proxy tool tip.
    /// </value>
    public ToolTip TabItemProxyToolTip
    {
      // This property returns the field as it is, so bindings read it before the tooltips are
      // loaded get null.
      get { return _tabItemProxyToolTip; }
    }

    /// <summary>
    /// Gets the check box enable proxy server tool tip.
    /// </summary>
    /// <value>
    /// The check box enable proxy server tool tip.
    /// </value>
    public ToolTip CheckBoxEnableProxyServerToolTip
    {
      get { return _checkBoxEnableProxyServerToolTip; }
    }

    /// <summary>
    /// Gets the radio button system settings tool tip.
    /// </summary>
    /// <value>
    /// The radio button system settings tool tip.
    /// </value>
    public ToolTip RadioButtonSystemSettingsToolTip
    {
      get { return _radioButtonSystemSettingsToolTip; }
    }

    /// <summary>
    /// Gets the radio button local proxy tool tip.
    /// </summary>
    /// <value>
    /// The radio button local proxy tool tip.
    /// </value>
    public ToolTip RadioButtonLocalProxyToolTip
    {
      get { return _radioButtonLocalProxyToolTip; }
    }

    /// <summary>
    /// Gets the combo box proxy sever type tool tip.
    /// </summary>
    /// <value>
    /// The combo box proxy sever type tool tip.
    /// </value>
    public ToolTip ComboBoxProxySeverTypeToolTip
    {
      get { return _comboBoxProxySeverTypeToolTip; }
    }

    /// <summary>
    /// Gets the text box host name tool tip.
    /// </summary>
    /// <value>
    /// The text box host name tool tip.
    /// </value>
    public ToolTip TextBoxHostNameToolTip
    {
      get { return _textBoxHostNameToolTip; }
    }

    /// <summary>
    /// Gets the text box port tool tip.
    /// </summary>
    /// <value>
    /// The text box port tool tip.
    /// </value>
    public ToolTip TextBoxPortToolTip
    {
      get { return _textBoxPortToolTip; }
    }

    /// <summary>
    /// Gets the text box user name tool tip.
    /// </summary>
    /// <value>
    /// The text box user name tool tip.
    /// </value>
    public ToolTip TextBoxUserNameToolTip
    {
      get { return _textBoxUserNameToolTip; }
    }

    /// <summary>
    /// Gets the password box password tool tip.
    /// </summary>
    /// <value>
    /// The password box password tool tip.
    /// </value>
    public ToolTip PasswordBoxPasswordToolTip
    {
      get { return _passwordBoxPasswordToolTip; }
    }

    /// <summary>
    /// Gets the check box use password and user tool tip.
    /// </summary>
    /// <value>
    /// The check box use password and user tool tip.
    /// </value>
    public ToolTip CheckBoxUsePasswordAndUserToolTip
    {
      get { return _checkBoxUsePasswordAndUserToolTip; }
    }

    /// <summary>
    /// Gets or sets the password box password.
    /// </summary>
    /// <value>
    /// The password box password.
    /// </value>
    public PasswordBox PasswordBoxPassword
    {
      // The PasswordBox control itself is held because its Password is not a dependency property
      // and cannot be bound directly.
      get { return _passwordBox; }
      set { _passwordBox = value; }
    }

    #endregion Public Properties

    #endregion Properties

    #region Methods

    #region Public Methods

    /// <summary>
    /// Executes the page remote size changed.
    /// </summary>
    private void ExecutePageRemoteSizeChanged()
    {
      // The stretchable column gets whatever the page width leaves after the widest label and a
      // fixed margin of five. For example, a page 400 wide with a first column of 120 gives 400 -
      // 120 - 5 = 275.
      RemainingWidthPropertyName = View.ActualWidth - _firstColumnWidth - _subtractor;
    }

    /// <summary>
    /// Executes the page remote loaded.
    /// </summary>
    private void ExecutePageRemoteLoaded()
    {
      // Loading runs once per Loaded event of the page. Each run sets the data-loaded flag again
      // after LoadData.
      LoadData();

      // The flag is set only after LoadData returns. Change handlers fired while controls receive
      // their initial values therefore leave the OK button alone, and only later user edits enable
      // it.
      _isDataLoaded = true;
    }

    /// <summary>
    /// Executes the block size changed.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecuteBlockSizeChanged(object parameter)
    {
      // The command parameter must be the TextBlock whose size changed, since its ActualWidth
      // feeds the column width.
      TextBlock senderControl = parameter as TextBlock;
      // The first column width only ever grows, so it ends up as the widest label that raised the
      // command. For example, labels measuring 80, 120 and 95 leave it at 120, and a label that
      // later shrinks does not narrow the column.
      if (senderControl.ActualWidth > _firstColumnWidth)
      {
        _firstColumnWidth = senderControl.ActualWidth;
      }
      // The remaining width is recomputed after every label measurement, so it always reflects the
      // widest label seen so far. It can go negative if the page is narrower than the label column
      // plus five.
      RemainingWidthPropertyName = View.ActualWidth - _firstColumnWidth - _subtractor;
    }

    /// <summary>
    /// Executes the password changed.
    /// </summary>
    private void ExecutePasswordChanged()
    {
      // The page's change handlers all share this guard, so changes raised before the page has
      // finished loading never enable the OK button.
      if (_isDataLoaded)
      {
        // A password edit after loading enables OK without reading the password.
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Executes the use password and user checked.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecuteUsePasswordAndUserChecked(object parameter)
    {
      // The parameter must be EventParameters whose Sender is the use-password CheckBox.
      EventParameters eventParameter = parameter as EventParameters;
      CheckBox cb = eventParameter.Sender as CheckBox;
      // The sender is expected to be a two-state CheckBox, because reading IsChecked.Value needs a
      // non-null checked state. The login fields follow its state.
      EnableLogin(cb.IsChecked.Value);

      if (_isDataLoaded)
      {
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Executes the host name text changed.
    /// </summary>
    private void ExecuteHostNameTextChanged()
    {
      // Any edit of the host name after loading enables the OK button. The text itself is not
      // checked here.
      if (_isDataLoaded)
      {
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Executes the port preview text input.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecutePortPreviewTextInput(object parameter)
    {
      EventParameters eventParameter = parameter as EventParameters;
    }

    /// <summary>
    /// Executes the proxy sever type selection changed.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecuteProxySeverTypeSelectionChanged(object parameter)
    {
      // Any COMException raised while handling the selection change is swallowed, so it never
      // propagates out of the command into the binding.
      try
      {
        ComboBox senderControl = parameter as ComboBox;

        // An index of -1 means the combo box has no selected item. That case is not treated as a
        // user change, so the OK button stays as it is.
        if (senderControl.SelectedIndex == -1)
          return;

        if (_isDataLoaded)
        {
          EnableWindowGlobalOptionsOkButton(true, View);
        }
      }
      catch (COMException)
      {
      }
    }

    /// <summary>
    /// Executes the local proxy checked.
    /// </summary>
    private void ExecuteLocalProxyChecked()
    {
      // Choosing the local proxy option is what makes the proxy type combo box usable.
      IsProxySeverTypeEnabled = true;
      // Choosing the local proxy option counts as a user change once loading is done.
      if (_isDataLoaded)
      {
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Executes the local proxy got keyboard focus.
    /// </summary>
    private void ExecuteLocalProxyGotKeyboardFocus()
    {
      // A local proxy option that gains keyboard focus is made enabled. The check avoids raising a
      // property change when it is already enabled.
      if (!IsLocalProxyEnabled)
      {
        IsLocalProxyEnabled = true;
      }
    }

    /// <summary>
    /// Checks the system settings option when it gets the keyboard focus.
    /// </summary>
    private void GotKeyboardFocus()
    {
      // Focusing the system settings option selects it. The check avoids a redundant property
      // change when it is already selected.
      if (!IsSystemSettingsChecked)
      {
        IsSystemSettingsChecked = true;
      }
    }

    /// <summary>
    /// Executes the system settings checked.
    /// </summary>
    private void ExecuteSystemSettingsChecked()
    {
      // Choosing system settings disables the proxy type combo box. The local proxy option stays
      // enabled so it can be chosen again.
      IsProxySeverTypeEnabled = false;
      // Choosing system settings counts as a user change once loading is done.
      if (_isDataLoaded)
      {
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Excutes the check box enable proxy server checked.
    /// </summary>
    private void ExcuteCheckBoxEnableProxyServerChecked()
    {
      IsLocalProxyEnabled = true;
      IsSystemSettingsEnabled = true;
      IsCheckBoxUsePasswordAndUserEnabled = true;
      // The cast requires the local proxy radio state to be non-null. The field starts as false,
      // so it is non-null unless a binding sets it to null. The type combo box comes back only
      // when the local proxy option is the one selected.
      if ((bool)IsRadioButtonLocalProxyChecked) IsProxySeverTypeEnabled = true;
      if (_isDataLoaded)
      {
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Excutes the check box enable proxy server unchecked.
    /// </summary>
    private void ExcuteCheckBoxEnableProxyServerUnchecked()
    {
      // Unchecking the proxy server box disables every dependent control, but leaves their checked
      // and entered values untouched. Checking the box again therefore shows the previous choices.
      IsLocalProxyEnabled = false;
      IsSystemSettingsEnabled = false;
      IsProxySeverTypeEnabled = false;
      IsCheckBoxUsePasswordAndUserEnabled = false;
      // Both checking and unchecking the proxy server box count as a user change for the OK
      // button.
      if (_isDataLoaded)
      {
        EnableWindowGlobalOptionsOkButton(true, View);
      }
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="PageRemoteViewModel"/> class.
    /// </summary>
    ~PageRemoteViewModel()
    {
      // The finalizer passes false, so an overriding Dispose(bool) must not touch other managed
      // objects on that path.
      Dispose(false);
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Suppressing finalization after an explicit Dispose keeps the finalizer from running
      // Dispose a second time.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the specified disposing.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Determines whether this instance can execute the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    ///   <c>true</c> if this instance can execute the specified parameter; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecute(object parameter)
    {
      // Commands built with this predicate are always executable, so their CanExecuteChanged never
      // has to be raised.
      return true;
    }

    /// <summary>
    /// Determines whether this instance can execute without parameter.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can execute without parameter; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteWithoutParameter()
    {
      // Parameterless commands built with this predicate are always executable as well.
      return true;
    }

    /// <summary>
    /// Excutes the tab control selection changed.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExcuteTabControlSelectionChanged(object parameter)
    {
      // The parameter must be EventParameters whose Sender is the TabControl.
      EventParameters eventParameter = parameter as EventParameters;
      TabControl tabControl = (eventParameter.Sender as TabControl);

      #region Determine, Disable/Enable ButtonDetails

      // The tab index is compared with the enum, so the enum order must match the tab order: FTP
      // at 0, proxy server at 1, shares at 2. Reordering either one changes which tab hides the
      // panel.
      if (tabControl.SelectedIndex == (int)REMOTE_SETTINGS.eProxyServer)
      {
        // The stack panel is hidden only on the proxy server tab and shown on every other tab.
        StackPanelVisibility = Visibility.Collapsed;
      }
      else
      {
        StackPanelVisibility = Visibility.Visible;
      }

      #endregion Determine, Disable/Enable ButtonDetails
    }

    /// <summary>
    /// Enables the login.
    /// </summary>
    /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
    public void EnableLogin(bool isEnabled)
    {
      // User name and password are always enabled or disabled together.
      IsUserNameEnabled = isEnabled;
      IsPasswordEnabled = isEnabled;
    }

    /// <summary>
    /// Loads the data.
    /// </summary>
    /// <returns></returns>
    public override bool LoadData()
    {
      // This override always returns true and changes no state, so the load step never fails.
      return true;
    }

    /// <summary>
    /// Loads the existing proxy profile.
    /// </summary>
    /// <returns></returns>
    public bool LoadExistingProxyProfile()
    {
      // This method always returns true and changes no state.
      return true;
    }

    /// <summary>
    /// Saves the data.
    /// </summary>
    public override bool SaveData()
    {
      // This override always returns true, so saving from this page never reports a failure.
      return true;
    }

    /// <summary>
    /// Loads all tool tips for every item "Remote"
    /// </summary>
    private void LoadToolTips()
    {
      // The loaded flag is set before the tooltips are created. A check of the flag made elsewhere
      // therefore does not by itself prove that every tooltip field is filled.
      IsToolTipsLoaded = true;

      // Each tooltip is built from a resource key. The tooltip properties stay null until this
      // method has run.
      _tabItemProxyToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PROXY"));
      _checkBoxEnableProxyServerToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ENABLE_PROXY_SERVER"));
      _radioButtonSystemSettingsToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SYSTEM_SETTINGS"));
      _radioButtonLocalProxyToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_LOCAL_PROXY"));
      _comboBoxProxySeverTypeToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PROXY_SERVER_TYPE"));
      _textBoxHostNameToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PROXY_HOST_NAME"));
      _textBoxPortToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PROXY_PORT"));
      _textBoxUserNameToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_USER_NAME_FOR_PROXY_CONN"));
      _passwordBoxPasswordToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PASSWORD_FOR_PROXY_CONN"));
      _checkBoxUsePasswordAndUserToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_USE_HTTP"));
    }

    #endregion Public Methods

    #endregion Methods
  }
}
