namespace TalriZa.NBWifiService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NBWifiService.IWifiControlService", CallbackContract=typeof(IWifiControlServiceCallback))]
    public interface IWifiControlService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetConnnectionString", ReplyAction="http://tempuri.org/IWifiControlService/GetConnnectionStringResponse")]
        string GetConnnectionString();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetTargetPath", ReplyAction="http://tempuri.org/IWifiControlService/SetTargetPathResponse")]
        void SetTargetPath(string targetPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetTargetPath", ReplyAction="http://tempuri.org/IWifiControlService/GetTargetPathResponse")]
        string GetTargetPath();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/StartMovingBackups", ReplyAction="http://tempuri.org/IWifiControlService/StartMovingBackupsResponse")]
        void StartMovingBackups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/StopMovingBackups", ReplyAction="http://tempuri.org/IWifiControlService/StopMovingBackupsResponse")]
        void StopMovingBackups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetConnectedDevices", ReplyAction="http://tempuri.org/IWifiControlService/GetConnectedDevicesResponse")]
        WifiDeviceInformation[] GetConnectedDevices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetDeviceState", ReplyAction="http://tempuri.org/IWifiControlService/GetDeviceStateResponse")]
        WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IWifiControlService/AddServicePortToWinFireWall", ReplyAction = "http://tempuri.org/IWifiControlService/AddServicePortToWinFireWallResponse")]
        void AddServicePortToWinFireWall();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IWifiControlService/IsBlockedByFireWall", ReplyAction = "http://tempuri.org/IWifiControlService/IsBlockedByFireWallResponse")]
        bool IsBlockedByFireWall();
    }
}
