/*
 * View model for the phone backup page, backed by a duplex WCF Wi-Fi control service. Building it
 * clears the phone list and books a load order on a background order-processing factory; that
 * order checks the Windows service, creates the client with this object as the callback target,
 * reads the connection string and connected devices, and on completion syncs the backup folder
 * with the service. The service then pushes connect, disconnect, operation and connection-string
 * callbacks, which are moved onto the UI dispatcher before PhoneInfos is changed. Moving backups
 * wraps a folder-pick and move-dialog loop between StartMovingBackups and StopMovingBackups calls
 * on the service. Dispose shuts down the factory and the client.
 */
using System;
using System.Linq;
using System.Windows.Input;
using TalriZa.Commands;
using Ellemex.TalriZa.Models;
using TalriZa.Common;
using System.IO;
using System.Windows.Forms;
using Ellemex.TalriZa.Threads;
using System.Collections.ObjectModel;
using TalriZa.SmartPhone;
using TalriZa.SmartPhone.CommonWindow;
using TalriZa.Common.Controls;
using System.Windows;
using System.Windows.Media;
using System.ServiceModel;
using TalriZa.NBWifiService;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.Diagnostics;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace TalriZa.ViewModels
{
    public class PageSmartPhoneBackupViewModel : ViewModelBase, IDisposable, IWifiControlServiceCallback
    {
        #region Fields

        /// <summary>
        /// Created on first use in BookAnOrder and runs the device load off the UI thread.
        /// </summary>
        Ellemex.TalriZa.Threads.IOrderProcessingFactory _serviceConnectionOrderFactory;
        ObservableCollection<PresentationSourceItem> _presentationSourceItems;
        PresentationSourceItem _selectedPresentationSourceItem;
        ObservableCollection<PhoneInfo> _phoneInfos;
        PhoneInfo _selectedPhoneInfo;
        /// <summary>
        /// Backing value for IsExpanded; set true after a load when the backup folder was missing
        /// or empty.
        /// </summary>
        public bool isExpanded;
       
        string _connectionInfoString;
        /// <summary>
        /// Kept in step with _connectionInfoString by the ConnectionInfoString setter.
        /// </summary>
        string _encrptedConnectionInfoString;

        string _backupDataLocalPath;
        ICommand _loadCommand;
        ICommand _disConnectCommand;
        ICommand _moveBackupCommand;
        ICommand _openBackupCommand;
      
        private static PageSmartPhoneBackupViewModel instance;
        
        /// <summary>
        /// Set from the service state in ValidateService and set true after a successful device
        /// load; while false, each load checks and starts the service first.
        /// </summary>
        bool _isServiceValid;
        /// <summary>
        /// Created once inside LoadConnectedWifiDevices; the wrapper methods below call it
        /// directly, so a call made before it exists throws and is reported through the
        /// ignored-exception event.
        /// </summary>
        WifiControlServiceClient _wifiServiceClient;

        #endregion

        #region Constructor

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The factory is disposed only if it implements IDisposable, and it is cleared either way;
        /// errors while aborting or closing the client are traced and not rethrown.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_serviceConnectionOrderFactory != null)
            {
                IDisposable disposableFactory = _serviceConnectionOrderFactory as IDisposable;
                if (disposableFactory != null)
                {
                    disposableFactory.Dispose();
                }
                _serviceConnectionOrderFactory = null;
            }
            
            try
            {
                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.Abort();
                    _wifiServiceClient.Close();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            
        }

        public ObservableCollection<PresentationSourceItem> PresentationSourceItems
        {
            get
            {
                return _presentationSourceItems;
            }
            set
            {
                _presentationSourceItems = value;
                OnPropertyChanged("PresentationSourceItems");
            }
        }

        public PresentationSourceItem SelectedPresentationSourceItem
        {
            get
            {
                return _selectedPresentationSourceItem;
            }
            set
            {
                if (_selectedPresentationSourceItem != value)
                {
                    _selectedPresentationSourceItem = value;
                    OnPropertyChanged("SelectedPresentationSourceItem");
                }
            }
        }

        /// <summary>
        /// IsMoreThanOnePhone is derived from this collection, so replacing the collection raises
        /// its change as well.
        /// </summary>
        public ObservableCollection<PhoneInfo> PhoneInfos
        {
            get
            {
                return _phoneInfos;
            }
            set
            {
                _phoneInfos = value;
                OnPropertyChanged("PhoneInfos");
                OnPropertyChanged("IsMoreThanOnePhone");
            }
        }

        public bool IsMoreThanOnePhone
        {
            get
            {
                return _phoneInfos != null && _phoneInfos.Count > 1;
            }
        }

        public PhoneInfo SelectedPhoneInfo
        {
            get
            {
                // When nothing is selected, the first phone in the list is chosen and cached; no
                // change notification is raised for that choice.
                if (_selectedPhoneInfo != null) return _selectedPhoneInfo;

                _selectedPhoneInfo = PhoneInfos != null ? PhoneInfos.FirstOrDefault() : _selectedPhoneInfo;

                return _selectedPhoneInfo;
            }
            set
            {
                _selectedPhoneInfo = value;
                OnPropertyChanged("SelectedPhoneInfo");
            }
        }

        /// <summary>
        /// Derived from the list, so code that changes PhoneInfos raises "IsConnected" itself.
        /// </summary>
        public bool IsConnected
        {
            get
            {
               return PhoneInfos != null && PhoneInfos.Count > 0;
            }
        }


        public bool IsExpanded
        {
            get { return isExpanded; }
            set 
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public string ConnectionInfoString
        {
            get
            {
                return _connectionInfoString;
            }
            set
            {
                _connectionInfoString = value;
                OnPropertyChanged("ConnectionInfoString");
                // Every change to the plain string also refreshes the encrypted copy; null or
                // empty input makes the encrypted copy "".
                EncrptedConnectionInfoString = EncryptString(_connectionInfoString);
            }
        }

        public string EncrptedConnectionInfoString
        {
            get
            {
                return _encrptedConnectionInfoString;
            }
            set
            {
                _encrptedConnectionInfoString = value;
                OnPropertyChanged("EncrptedConnectionInfoString");
            }
        }

        string EncryptString(string unEncryptedString)
        {
            if (string.IsNullOrEmpty(unEncryptedString))
            { 
                return "";
            }

            return NBEncryption.EncrypteString(unEncryptedString, "ENCRYPTION_KEY_PLACEHOLDER");
        }
        
        public string BackupDataLocalPath
        {
            get
            { 
                return _backupDataLocalPath; 
            }
            set
            {
                _backupDataLocalPath = value;
                OnPropertyChanged("BackupDataLocalPath");
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                // Each command is built on first access and the same instance is returned
                // afterwards.
                return _loadCommand ?? (_loadCommand = new DelegateCommand(OnLoad));
            }
        }

        public ICommand InstallAppCommand
        {
            get
            {
                // This command comes from the shared command manager, not from this view model.
                return DataManager.DataManagerInstance.MainCommandsManager.SmartPhoneBackupCommand;
            }
        }

        public ICommand DisConnectCommand
        {
            get
            {
                return _disConnectCommand ?? (_disConnectCommand = new DelegateCommand(OnDisConnect));
            }
        }

        public ICommand MoveBackupCommand
        {
            get
            {
                return _moveBackupCommand ?? (_moveBackupCommand = new DelegateCommand(OnMoveBackup));
            }
        }

        public ICommand OpenBackupCommand
        {
            get
            {
                return _openBackupCommand ?? (_openBackupCommand = new DelegateCommand(OnOpenBackup));
            }
        }

        /// <summary>
        /// The first phone not in the disconnected state decides the result: a Wi-Fi phone gives
        /// the connected text, an MTP phone stops the search with null. For phones [disconnected
        /// Wi-Fi, connected MTP, connected Wi-Fi] the answer is null because the MTP phone is
        /// reached first.
        /// </summary>
        public string MobileConnectionStatus
        {
            get
            {
                if (PhoneInfos == null || PhoneInfos.Count <= 0)
                {
                    return null;
                }
                string connectionStatus = null;
                foreach(PhoneInfo phoneInfo in PhoneInfos)
                {
                    if(phoneInfo.State != PhoneState.StateIsDisconnected)
                    {
                        if (phoneInfo.ConnectionType == PhoneConnectionType.WifiConnection)
                        {
                            connectionStatus = UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_WIFI_CONNECTED");
                            break;
                        }
                        else if (phoneInfo.ConnectionType == PhoneConnectionType.MTPConnection)
                        {
                            break;
                        }
                    }
                }

                return connectionStatus;
            }
        }

        /// <summary>
        /// Constructing an instance books a background device load, so every new instance contacts
        /// the service.
        /// </summary>
        public PageSmartPhoneBackupViewModel()
        {
            PhoneInfos = new ObservableCollection<PhoneInfo>();

            PresentationSourceItems = new ObservableCollection<PresentationSourceItem>{
                    new PresentationSourceItem(1)
                    {
                        Title = UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_NO1_IMAGE_DESC"),
                        Image = (ImageSource)UtilityFunctions.LoadResource("PhoneImage")
                    },
                    new PresentationSourceItem(2)
                    {
                        Title = UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_NO2_IMAGE_DESC"),
                        Image = (ImageSource)UtilityFunctions.LoadResource("PhoneImage1")
                    },
                    new PresentationSourceItem(3)
                    {
                        Title = UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_NO3_IMAGE_DESC"),
                        Image = (ImageSource)UtilityFunctions.LoadResource("PhoneImage2")
                    },
                    new PresentationSourceItem(4)
                    {
                        Title = UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_NO4_IMAGE_DESC"),
                        Image = (ImageSource)UtilityFunctions.LoadResource("PhoneImage3")
                    }
                           
                }; 

            // The carousel starts on the first of the four items.
            SelectedPresentationSourceItem = PresentationSourceItems.FirstOrDefault();        

            StartLoadConnectedDevices();
        }
        #endregion//end of constructor

        #region Singleton Instance

        /// <summary>
        /// The shared instance is created on first access and reused afterwards.
        /// </summary>
        public static PageSmartPhoneBackupViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PageSmartPhoneBackupViewModel();
                }
                return instance;
            }
        }

        #endregion

        #region Commands
        
        #region Load
        void OnLoad()
        {
            StartLoadConnectedDevices();
        }
        #endregion

        #region DisConnect
        void OnDisConnect()
        {

        }
        #endregion

        #region MoveBackup
        /// <summary>
        /// Cancelling the first folder prompt returns before the service is told anything.
        /// Otherwise the service enters moving mode, a modal move dialog runs, and while it fails
        /// and the user asks to pick again the prompt and dialog repeat; cancelling that prompt
        /// leaves the loop with the last failed result. Only a successful move updates the local
        /// and service paths, and the service is taken out of moving mode in every case past the
        /// first prompt.
        /// </summary>
        void OnMoveBackup()
        {
            string newTargetPath = this.GetNewTargetPath();
            if (string.IsNullOrEmpty(newTargetPath))
            { 
                return;
            }
            StartMovingBackup();
            CommonWindow commonWindow = new CommonWindow();
            MoveBackupProcessViewModel viewModel = new MoveBackupProcessViewModel(commonWindow, this.BackupDataLocalPath, newTargetPath);
            commonWindow.DataContext = viewModel;
            commonWindow.Owner = System.Windows.Application.Current.MainWindow;
            commonWindow.ShowDialog();
            while (!viewModel.IsSuccessful && viewModel.IsSelectAgain)
            {
                newTargetPath = this.GetNewTargetPath();
                if (string.IsNullOrEmpty(newTargetPath))
                    break;
                commonWindow = new CommonWindow();
                viewModel = new MoveBackupProcessViewModel(commonWindow, this.BackupDataLocalPath, newTargetPath);
                commonWindow.DataContext = viewModel;
                commonWindow.Owner = System.Windows.Application.Current.MainWindow;
                commonWindow.ShowDialog();
            }
            if (viewModel.IsSuccessful)
            {
                BackupDataLocalPath = viewModel.NewPath;
                UpdateTargetPath(BackupDataLocalPath);
            }
            EndMovingBackup();
        }

        /// <summary>
        /// Always ends the chosen path in the product backup folder name, trimming trailing slashes
        /// first, so "D:\\" becomes "D:\\Ellemex TalriZa Device Backup".
        /// </summary>
        private string GetNewTargetPath()
        { 
            String path =  GetNewTargetPath(this.BackupDataLocalPath);
            if (string.IsNullOrEmpty(path))
            { 
                return path;
            }

            path = path.TrimEnd(new char[] { '/', '\\' });
            if (!path.EndsWith("Ellemex TalriZa Device Backup"))
            {
                path += "\\Ellemex TalriZa Device Backup";
            }
            return path;
        }

        /// <summary>
        /// Returns "" when the user cancels or an error occurs. When the taskbar API reports the
        /// platform unsupported, the Windows Forms folder browser is used; otherwise the shell
        /// folder picker is used.
        /// </summary>
        private static String GetNewTargetPath(string defaultPath)
        {
            string newTargetPath = "";
            try
            {
                string commandBuilderDesc = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_EMPTY_FILENAME_MSG);
                if (!TaskbarManager.IsPlatformSupported )
                {
                    System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                    folderDialog.ShowNewFolderButton = true;
                    if (commandBuilderDesc.Length > 0)
                        folderDialog.Description = commandBuilderDesc;



                    //If the path isn't available then it means it hasn't been set, so start at my computer
                    if (!string.IsNullOrEmpty(defaultPath) && !System.IO.Directory.Exists(defaultPath))
                    {
                        // A remembered default folder that no longer exists is recreated so the
                        // dialog can open on it.
                        System.IO.Directory.CreateDirectory(defaultPath);
                    }
                    // Directory.Exists is false for null or empty input, so this test reduces to
                    // an empty default path starting the dialog at My Computer.
                    if (string.IsNullOrEmpty(defaultPath) && !System.IO.Directory.Exists(defaultPath))
                        folderDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                    else
                    {
                        folderDialog.SelectedPath = defaultPath;
                    }

                    if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        newTargetPath = folderDialog.SelectedPath;
                    }
                }
                else
                {
                    CommonOpenFileDialog folderDialog = new CommonOpenFileDialog();
                    if (commandBuilderDesc.Length > 0)
                        folderDialog.Title = commandBuilderDesc;

                    folderDialog.IsFolderPicker = true;

                    //If the path isn't available then it means it hasn't been set, so start at my computer
                    if (string.IsNullOrEmpty(defaultPath))
                        folderDialog.InitialDirectoryShellContainer = ShellObject.FromParsingName("::{20D04FE0-3AEA-1069-A2D8-08002B30309D}") as ShellContainer;
                    else
                        folderDialog.InitialDirectory = defaultPath;

                    if (folderDialog.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        ShellContainer folder = null;
                        folder = folderDialog.FileAsShellObject as ShellContainer;
                        // The picked container's parsing name is taken as the target; if the pick
                        // is not a shell container, the null reference throws and "" is returned
                        // through the catch below.
                        newTargetPath = folder.ParsingName;                
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is reported and swallowed, and the empty result is treated by
                // OnMoveBackup the same as a cancel.
                App.RaiseExceptionIgnoredEvent(ex);
            }
            return newTargetPath;
        }
        #endregion

        #region OpenBackup
        /// <summary>
        /// With no path set, the folder under the user's Documents is used and remembered, created
        /// if missing, then opened through the shell.
        /// </summary>
        void OnOpenBackup()
        {
            try
            {
                if (string.IsNullOrEmpty(BackupDataLocalPath))
                {
                    BackupDataLocalPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                        + "\\Ellemex TalriZa Device Backup";                        
                }

                if (!System.IO.Directory.Exists(BackupDataLocalPath))
                {
                    System.IO.Directory.CreateDirectory(BackupDataLocalPath);
                }

                if (System.IO.Directory.Exists(BackupDataLocalPath))
                {
                    System.Diagnostics.Process.Start(BackupDataLocalPath);
                }
            }
            catch (Exception e)
            {
                App.RaiseExceptionIgnoredEvent(e);
            }
        }
        #endregion
        #endregion
        
        #region Methods
        /// <summary>
        /// _isServiceValid holds whether the service was running before the start request, so a
        /// service started here still counts as unchecked until a device load succeeds.
        /// </summary>
        void ValidateService()
        {
            try
            {
                NBServiceController controller = new NBServiceController(NBServiceController.NBServiceName);
                _isServiceValid = controller.IsServiceRunning;
                
                if (controller.IsServiceInstalled && !controller.IsServiceRunning)
                {
                    controller.StartService();
                }
                
            }
            catch (Exception ex)
            { 
                App.RaiseExceptionIgnoredEvent(ex);
            }

        }

        /// <summary>
        /// Runs on the order-processing worker, not on the UI thread.
        /// </summary>
        void LoadConnectedDevices()
        {
            if (!_isServiceValid)
            {
                ValidateService();
            }

            LoadConnectedWifiDevices();
        }

        void StartMovingBackup()
        {
            try
            {
                _wifiServiceClient.StartMovingBackups();
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        void EndMovingBackup()
        {
            try
            {
                _wifiServiceClient.StopMovingBackups();
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        void UpdateTargetPath(string targetPath)
        { 
            try
            {
                _wifiServiceClient.SetTargetPath(targetPath);
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        /// <summary>
        /// An empty answer from the service is turned into null, so callers need only one check.
        /// </summary>
        string GetServiceTargetPath()
        { 
            string serviceTargetPath = null;
            try
            {
                string targetPath = _wifiServiceClient.GetTargetPath();
                if (!string.IsNullOrEmpty(targetPath))
                {
                    serviceTargetPath = targetPath;
                }
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
            return serviceTargetPath;
        }

        /// <summary>
        /// Passing true cancels orders still pending, so a new load replaces older queued loads
        /// instead of running after them.
        /// </summary>
        void BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            if (_serviceConnectionOrderFactory == null)
            {
                _serviceConnectionOrderFactory = new OrderProcessingFactory(2, 1);
                _serviceConnectionOrderFactory.StartOrderProcessing();
            }
            if (cancelAllOrders)
            {
                _serviceConnectionOrderFactory.CancelAllOrders(null);
            }
            _serviceConnectionOrderFactory.BookAnOrder(order);
        }

        void StartLoadConnectedDevices()
        {
            if (_phoneInfos != null)
            {
                // The list is cleared right away so the load that follows fills it from scratch.
                _phoneInfos.Clear();
            }
            PipelineOrder loadPhoneInformationOrder = new PipelineOrder("LoadConnectedDevices", null)
            {
                OrderItems = new Collection<IOrderItem>()
            };            
            loadPhoneInformationOrder.OrderItems.Add(new OrderItem(new Action(this.LoadConnectedDevices)));
            // The completion handler is attached before the order is booked so it cannot be
            // missed.
            loadPhoneInformationOrder.Completed += OnOrderCompleted_LoadConnectedDevices;
            BookAnOrder(loadPhoneInformationOrder,true);
        }

        /// <summary>
        /// A path stored by the service takes priority; with none, the Documents default is used
        /// and pushed back to the service so both sides agree.
        /// </summary>
        void OnOrderCompleted_LoadConnectedDevices(object sender, OderCompletedEventArgs e)
        {
            String serviceTargetPath = this.GetServiceTargetPath();
            if (string.IsNullOrEmpty(serviceTargetPath))
            {
                BackupDataLocalPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                                                        + "\\Ellemex TalriZa Device Backup";
                UpdateTargetPath(BackupDataLocalPath);
            }

            else
                BackupDataLocalPath = serviceTargetPath;
            
            try
            {
                // The options panel starts expanded when the backup folder had to be created or
                // has no entries, and collapsed when it already holds files or folders.
                if (!System.IO.Directory.Exists(BackupDataLocalPath))
                {
                    IsExpanded = true;
                    System.IO.Directory.CreateDirectory(BackupDataLocalPath);                    
                }
                else
                {
                    String[] files = System.IO.Directory.GetFileSystemEntries(BackupDataLocalPath);
                    IsExpanded = (files.Length == 0) ? true : false;
                }
                
            }
            catch(Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
            
            // PhoneInfo changes do not notify on their own, so every property derived from the
            // list is raised here.
            OnPropertyChanged("IsConnected");
            OnPropertyChanged("IsMoreThanOnePhone");
            OnPropertyChanged("SelectedPhoneInfo");
            OnPropertyChanged("MobileConnectionStatus");
        }

        /// <summary>
        /// Loads run on a worker thread, so the call is reposted to the UI dispatcher before the
        /// bound collection is touched; the repost is asynchronous, so the phone appears after this
        /// call returns.
        /// </summary>
        void AddNewPhoneInfo(PhoneInfo newPhoneInfo)
        {
            if (_phoneInfos == null) return;

            try
            {
                //If not in UI thread
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<PhoneInfo>(AddNewPhoneInfo), newPhoneInfo);
                    return;
                }

                _phoneInfos.Add(newPhoneInfo);
                OnPropertyChanged("IsConnected");
                OnPropertyChanged("IsMoreThanOnePhone");
                OnPropertyChanged("SelectedPhoneInfo");
                OnPropertyChanged("MobileConnectionStatus");
            }
            catch (System.Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }

        }

        PhoneState ConvertFromMTPState(TalriZa.NBMtpService.MtpDeviceState mtpDeviceState )
        { 
            return (PhoneState)mtpDeviceState;
        }

        /// <summary>
        /// A direct numeric cast, which depends on the service enum sharing values with PhoneState.
        /// </summary>
        PhoneState ConvertFromWifiState(WifiDeviceState wifiDeviceState)
        { 
            return (PhoneState)wifiDeviceState;
        }

        /// <summary>
        /// The client is built once with this object in its InstanceContext, which makes this view
        /// model the target of the service's callbacks. The firewall port is opened and the
        /// connection string read before devices are listed; each device becomes a Wi-Fi PhoneInfo
        /// with device_name as Id and device_model as Name. _isServiceValid is set only after every
        /// step succeeds, so any failure makes the next load check the service again.
        /// </summary>
        void LoadConnectedWifiDevices()
        {
            try
            {
                if (_wifiServiceClient == null)
                {
                    InstanceContext instanceContext = new InstanceContext(this);
                    _wifiServiceClient = new WifiControlServiceClient(instanceContext);
                }

                if (_wifiServiceClient != null)
                {
                    _wifiServiceClient.AddServicePortToWinFireWall();

                    ConnectionInfoString = _wifiServiceClient.GetConnnectionString();
                }
                WifiDeviceInformation[] wifiDevices = _wifiServiceClient.GetConnectedDevices();
                foreach (WifiDeviceInformation wifiDevice in wifiDevices)
                {
                    AddNewPhoneInfo(new PhoneInfo
                    {
                        Id = wifiDevice.device_name,
                        Name = wifiDevice.device_model,
                        ConnectionType = PhoneConnectionType.WifiConnection,
                        State = ConvertFromWifiState(wifiDevice.device_state)
                    });
                }
                _isServiceValid = true;
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        /// <summary>
        /// Service callback; it may arrive off the UI thread, so it reposts itself to the
        /// dispatcher before adding the phone as connected.
        /// </summary>
        public void WifiDeviceConnected(string deviceId, string deviceModelName)
        {
            try
            {
                //If not in UI thread
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<string, string>(WifiDeviceConnected), deviceId, deviceModelName);
                    return;
                }

                PhoneInfos.Add(new PhoneInfo
                {
                    Id = deviceId,
                    Name = deviceModelName,
                    ConnectionType = PhoneConnectionType.WifiConnection,
                    State = PhoneState.StateIsConnnected
                });
                OnPropertyChanged("IsConnected");
                OnPropertyChanged("IsMoreThanOnePhone");
                OnPropertyChanged("SelectedPhoneInfo");
                OnPropertyChanged("MobileConnectionStatus");
            }
            catch (System.Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        /// <summary>
        /// Removes the first entry whose Id, Name and Wi-Fi type all match; with no match nothing
        /// is removed but the notifications are still raised.
        /// </summary>
        public void WifiDeviceDisconnected(string deviceId, string deviceModelName)
        {
            try
            {
                //If not in UI thread
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<string, string>(WifiDeviceDisconnected), deviceId, deviceModelName);
                    return;
                }

                for (int i = 0; i < PhoneInfos.Count; ++i )
                {
                    if (deviceId.Equals(PhoneInfos[i].Id )&& deviceModelName.Equals(PhoneInfos[i].Name) && PhoneInfos[i].ConnectionType == PhoneConnectionType.WifiConnection)
                    {
                        PhoneInfos.RemoveAt(i);
                        break;
                    }
                }
                OnPropertyChanged("IsConnected");
                OnPropertyChanged("IsMoreThanOnePhone");
                OnPropertyChanged("SelectedPhoneInfo");
                OnPropertyChanged("MobileConnectionStatus");
            }
            catch (System.Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            try
            {
                //If not in UI thread
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<string, string, WifiDeviceOperationType>(WifiDeviceOperationStarted), deviceId, deviceModelName, operationType);
                    return;
                }

                for (int i = 0; i < PhoneInfos.Count; ++i)
                {
                    if (deviceId.Equals(PhoneInfos[i].Id) && deviceModelName.Equals(PhoneInfos[i].Name) && PhoneInfos[i].ConnectionType == PhoneConnectionType.WifiConnection)
                    {
                        // Operation types not listed here leave the phone's state unchanged.
                        switch (operationType)
                        {
                            case WifiDeviceOperationType.OperationBackup:
                                PhoneInfos[i].State = PhoneState.StateIsBackingUp;
                                break;
                            case WifiDeviceOperationType.OperationRestore:
                                PhoneInfos[i].State = PhoneState.StateIsRestoring;
                                break;
                            case WifiDeviceOperationType.OperationRemoveBackup:
                                PhoneInfos[i].State = PhoneState.StateIsRemoving;
                                break;
                        }

                        // PhoneInfo has no change notification, so the selected phone is raised
                        // again to make bindings such as the state converter re-read its state.
                        if (SelectedPhoneInfo.Equals(PhoneInfos[i]))
                        {
                            OnPropertyChanged("SelectedPhoneInfo");
                        }
                        break;
                    }
                }
                OnPropertyChanged("MobileConnectionStatus");
            }
            catch (System.Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            try
            {
                //If not in UI thread
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<string, string, WifiDeviceOperationType>(WifiDeviceOperationEnded), deviceId, deviceModelName, operationType);
                    return;
                }

                for (int i = 0; i < PhoneInfos.Count; ++i)
                {
                    if (deviceId.Equals(PhoneInfos[i].Id) && deviceModelName.Equals(PhoneInfos[i].Name) && PhoneInfos[i].ConnectionType == PhoneConnectionType.WifiConnection)
                    {
                        // Any finished operation returns the phone to the connected state,
                        // whatever the operation type was.
                        PhoneInfos[i].State = PhoneState.StateIsConnnected;
                        if (SelectedPhoneInfo.Equals(PhoneInfos[i]))
                        {
                            OnPropertyChanged("SelectedPhoneInfo");
                        }
                        break;
                    }
                }
                OnPropertyChanged("MobileConnectionStatus");
            }
            catch (System.Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        public void WifiConnectionInfoStringModified(string newConnectionInfoString)
        {
            try
            {
                // The setter also refreshes the encrypted string and raises both change
                // notifications.
                ConnectionInfoString = newConnectionInfoString;
            }
            catch (System.Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }
       
        #endregion
    }
}
