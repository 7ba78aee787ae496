namespace TalriZa.NBWifiService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceOperationType", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    public enum WifiDeviceOperationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationBackup = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationRestore = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationRemoveBackup = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceState", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    public enum WifiDeviceState : int {
        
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
    public interface IWifiControlServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceConnected")]
        void WifiDeviceConnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceDisconnected")]
        void WifiDeviceDisconnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationStarted")]
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, TalriZa.NBWifiService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationEnded")]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, TalriZa.NBWifiService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiConnectionInfoStringModified")]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);
    }
}
