using System;

namespace DeviceManage
{
    /// <summary>
    /// Tells whoever listens that a drive came or went; the main window reports it.
    /// </summary>
    public class DeviceChangedEvent
    {
        private static readonly DeviceChangedEvent sharedInstance = new DeviceChangedEvent();

        public static DeviceChangedEvent SharedInstance
        {
            get { return sharedInstance; }
        }

        public event EventHandler<DeviceChangedEventArgs> DeviceChanged;

        public void OnDeviceChanged(DeviceChangedInfo info)
        {
            EventHandler<DeviceChangedEventArgs> handler = DeviceChanged;
            if (handler != null)
            {
                handler(this, new DeviceChangedEventArgs(info));
            }
        }
    }

    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceChangedEventArgs(DeviceChangedInfo info)
        {
            Info = info;
        }

        public DeviceChangedInfo Info { get; private set; }
    }
}
