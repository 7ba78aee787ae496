namespace TalriZa.NBWifiService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceInformation", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    public class WifiDeviceInformation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_modelField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string device_nameField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private TalriZa.NBWifiService.WifiDeviceState device_stateField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string device_model {
            get {
                return this.device_modelField;
            }
            set {
                if ((object.ReferenceEquals(this.device_modelField, value) != true)) {
                    this.device_modelField = value;
                    this.RaisePropertyChanged("device_model");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string device_name {
            get {
                return this.device_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.device_nameField, value) != true)) {
                    this.device_nameField = value;
                    this.RaisePropertyChanged("device_name");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TalriZa.NBWifiService.WifiDeviceState device_state {
            get {
                return this.device_stateField;
            }
            set {
                if ((this.device_stateField.Equals(value) != true)) {
                    this.device_stateField = value;
                    this.RaisePropertyChanged("device_state");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace TalriZa.NBWifiService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WifiControlServiceClient : System.ServiceModel.DuplexClientBase<TalriZa.NBWifiService.IWifiControlService>, TalriZa.NBWifiService.IWifiControlService {
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public WifiControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public string GetConnnectionString() {
            return base.Channel.GetConnnectionString();
        }
        
        public void SetTargetPath(string targetPath) {
            base.Channel.SetTargetPath(targetPath);
        }
        
        public string GetTargetPath() {
            return base.Channel.GetTargetPath();
        }
        
        public void StartMovingBackups() {
            base.Channel.StartMovingBackups();
        }
        
        public void StopMovingBackups() {
            base.Channel.StopMovingBackups();
        }
        
        public TalriZa.NBWifiService.WifiDeviceInformation[] GetConnectedDevices() {
            return base.Channel.GetConnectedDevices();
        }
        
        public TalriZa.NBWifiService.WifiDeviceState GetDeviceState(string deviceId, string deviceModelName) {
            return base.Channel.GetDeviceState(deviceId, deviceModelName);
        }
        
        public void AddServicePortToWinFireWall() {
            base.Channel.AddServicePortToWinFireWall();
        }
        
        public bool IsBlockedByFireWall() {
            return base.Channel.IsBlockedByFireWall();
        }
    }
}

namespace TalriZa.NBServices {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FSWatcherServiceClient : System.ServiceModel.DuplexClientBase<TalriZa.NBServices.IFSWatcherService>, TalriZa.NBServices.IFSWatcherService {
        
        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public FSWatcherServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public bool IsModified(string folderPath, System.DateTime timeStamp) {
            return base.Channel.IsModified(folderPath, timeStamp);
        }
        
        public void RemoveRecords(string folderPath, System.DateTime timeStamp) {
            base.Channel.RemoveRecords(folderPath, timeStamp);
        }
        
        public void StartWatchPaths(string[] pathList) {
            base.Channel.StartWatchPaths(pathList);
        }
        
        public void StopWatchPaths(string[] pathList) {
            base.Channel.StopWatchPaths(pathList);
        }
        
        public void ExcludePaths(string[] pathList) {
            base.Channel.ExcludePaths(pathList);
        }
    }
}
