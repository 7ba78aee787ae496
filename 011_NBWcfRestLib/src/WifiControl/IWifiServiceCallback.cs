using System.ServiceModel;

namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// The callback contract of IWifiControlService: the service tells its client (the main
    /// application) about Wi-Fi devices. All calls are one-way.
    /// </summary>
    public interface IWifiServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void WifiDeviceConnected(string deviceId, string deviceModelName);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceDisconnected(string deviceId, string deviceModelName);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType);

        [OperationContract(IsOneWay = true)]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);
    }
}
