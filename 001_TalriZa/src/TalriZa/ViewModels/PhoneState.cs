/*
 * Mirrors WifiDeviceState: each member is cast from the matching service value, so an integer
 * conversion between the two enums keeps the same meaning.
 */
namespace TalriZa.ViewModels
{
    using TalriZa.NBWifiService;

    public enum PhoneState
    {
        StateIsBackingUp = (int)WifiDeviceState.StateIsBackingUp,
        StateIsRestoring = (int)WifiDeviceState.StateIsRestoring,

        StateIsMonitoring = (int)WifiDeviceState.StateIsMonitoring,
        StateIsConnnected = (int)WifiDeviceState.StateIsConnnected,
        StateIsDisconnected = (int)WifiDeviceState.StateIsDisconnected,
        StateIsRemoving = (int)WifiDeviceState.StateIsRemoving
    };
}
