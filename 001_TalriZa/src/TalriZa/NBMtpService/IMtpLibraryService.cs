namespace TalriZa.NBMtpService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MtpDeviceState", Namespace="http://schemas.datacontract.org/2004/07/MTPLib")]
    public enum MtpDeviceState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsBackingUp = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsRestoring = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsMonitoring = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsConnnected = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsDisconnected = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsRemoving = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NBMtpService.IMtpLibraryService", CallbackContract=typeof(IMtpLibraryServiceCallback))]
    public interface IMtpLibraryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/SetTargetPath", ReplyAction="http://tempuri.org/IMtpLibraryService/SetTargetPathResponse")]
        void SetTargetPath(string targetPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/GetTargetPath", ReplyAction="http://tempuri.org/IMtpLibraryService/GetTargetPathResponse")]
        string GetTargetPath();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/StartMovingBackups", ReplyAction="http://tempuri.org/IMtpLibraryService/StartMovingBackupsResponse")]
        void StartMovingBackups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/StopMovingBackups", ReplyAction="http://tempuri.org/IMtpLibraryService/StopMovingBackupsResponse")]
        void StopMovingBackups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/Refresh", ReplyAction="http://tempuri.org/IMtpLibraryService/RefreshResponse")]
        void Refresh();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/GetConnectedDevices", ReplyAction="http://tempuri.org/IMtpLibraryService/GetConnectedDevicesResponse")]
        MtpDeviceInformation[] GetConnectedDevices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMtpLibraryService/GetDeviceState", ReplyAction="http://tempuri.org/IMtpLibraryService/GetDeviceStateResponse")]
        MtpDeviceState GetDeviceState(string deviceId, string deviceModelName);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMtpLibraryServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceAddedCallback")]
        void MtpDeviceAddedCallback(string deviceId);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceRemovedCallback")]
        void MtpDeviceRemovedCallback(string deviceId);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceConnected")]
        void MtpDeviceConnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceDisconnected")]
        void MtpDeviceDisconnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceBackupStarted")]
        void MtpDeviceBackupStarted(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceBackupEnded")]
        void MtpDeviceBackupEnded(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceRestoreStarted")]
        void MtpDeviceRestoreStarted(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceRestoreEnded")]
        void MtpDeviceRestoreEnded(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceRemoveBackupStarted")]
        void MtpDeviceRemoveBackupStarted(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMtpLibraryService/MtpDeviceRemoveBackupEnded")]
        void MtpDeviceRemoveBackupEnded(string deviceId, string deviceModelName);
    }
}
