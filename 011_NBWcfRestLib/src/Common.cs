/*
 * Shared types: a struct carrying a service's name, port, host name and address list, plus enums
 * for the operations run on a device and the states a device can be in.
 */
using System.Security.Cryptography;
using NBWcfRestLib.WifiControl;
namespace NBWcfRestLib
{
    public struct ServiceConnectionInfo
    {
        public string ServiceName;
        public int ServicePort;
        public string HostName;
        public string[] Addresses;
    }

    public enum WifiDeviceOperationType
    {
        OperationBackup,
        OperationRestore,
        OperationRemoveBackup
    }

    public enum WifiDeviceState
    {
        StateIsBackingUp,
        StateIsRestoring,
        StateIsMonitoring,
        StateIsConnnected,
        StateIsDisconnected,
        StateIsRemoving
    }
}
