using System;
using System.Threading.Tasks;
using TalriZa.Controls.Restore;
using TalriZa.NLogger;

namespace DeviceManage
{
    /// <summary>
    /// Passes the system's volume arrivals and removals on, on a worker thread, so the window that
    /// received the message is not held up by the listeners.
    /// </summary>
    public class SystemDeviceNotifier
    {
        /// <summary>
        /// Raised with true for a removal and false for an arrival, and the volume's broadcast.
        /// </summary>
        public event Action<bool, Kernel32API.DEV_BROADCAST_VOLUME> DeviceVolumeChanged;

        public Task RaiseDeviceVolumeEventAsync(bool isRemoved, Kernel32API.DEV_BROADCAST_VOLUME volume)
        {
            Action<bool, Kernel32API.DEV_BROADCAST_VOLUME> handler = DeviceVolumeChanged;
            if (handler == null)
            {
                return Task.FromResult(0);
            }

            return Task.Run(() =>
            {
                try
                {
                    handler(isRemoved, volume);
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Error("DeviceVolumeChanged", ex);
                }
            });
        }
    }
}
