/*
 * Duplex WCF contract for local control of the wifi backup service: clients that implement
 * IWifiServiceCallback can be called back. The operations cover the connection string, the target
 * path, moving backups, the connected devices and firewall checks.
 */
using System.Collections.Generic;
using System.ServiceModel;
using NBNetworkLib;
using NBWcfRestLib.WifiControl;

namespace NBWcfRestLib.WifiControl
{
    [System.ServiceModel.ServiceContract(CallbackContract = typeof(IWifiServiceCallback))]
    public interface IWifiControlService
    {
        [System.ServiceModel.OperationContract]
        string GetConnnectionString();

        [System.ServiceModel.OperationContract]
        void SetTargetPath(string targetPath);

        [System.ServiceModel.OperationContract]
        string GetTargetPath();

        [System.ServiceModel.OperationContract]
        void StartMovingBackups();

        [System.ServiceModel.OperationContract]
        void StopMovingBackups();

        [System.ServiceModel.OperationContract]
        List<WifiDeviceInformation> GetConnectedDevices();

        /// <summary>
        /// A device is identified by the pair of id and model name, as in WifiStatus.
        /// </summary>
        [System.ServiceModel.OperationContract]
        WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);

        [System.ServiceModel.OperationContract]
        void AddServicePortToWinFireWall();

        [System.ServiceModel.OperationContract]
        bool IsBlockedByFireWall();
    }
}
