/*
 * Event data naming a device by id and model name, with an optional operation type. All three
 * values are fixed at construction.
 */
using System;
namespace NBWcfRestLib.WifiControl
{
    public class WifiDeviceEventArgs : EventArgs
    {
        private readonly string _deviceId;

        private readonly string _deviceModelName;

        private readonly WifiDeviceOperationType _operationType;

        /// <summary>
        /// OperationType is never assigned here, so it stays at default(WifiDeviceOperationType),
        /// the value zero.
        /// </summary>
        public WifiDeviceEventArgs(string deviceId, string deviceModelName)
        {
            _deviceId = deviceId;
            _deviceModelName = deviceModelName;
        }

        public WifiDeviceEventArgs(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            _deviceId = deviceId;
            _deviceModelName = deviceModelName;
            _operationType = operationType;
        }

        public string DeviceId => _deviceId;

        public string DeviceModelName => _deviceModelName;

        public WifiDeviceOperationType OperationType => _operationType;
    }
}
