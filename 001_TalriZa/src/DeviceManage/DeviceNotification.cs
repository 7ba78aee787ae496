using System;
using System.Runtime.InteropServices;
using TalriZa.NLogger;

namespace DeviceManage
{
    /// <summary>
    /// Registers a window for the arrival and removal notices of USB devices (WM_DEVICECHANGE).
    /// Volume notices reach every top-level window without it.
    /// </summary>
    public class DeviceNotification
    {
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        /// <summary>
        /// GUID_DEVINTERFACE_USB_DEVICE.
        /// </summary>
        private static readonly Guid UsbDeviceInterface = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE notificationFilter, int flags);

        /// <summary>
        /// The handle of the registration; IntPtr.Zero when it failed (logged).
        /// </summary>
        public IntPtr RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(typeof(DEV_BROADCAST_DEVICEINTERFACE));
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = UsbDeviceInterface;

            IntPtr registration = RegisterDeviceNotification(windowHandle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE);
            if (registration == IntPtr.Zero)
            {
                LogHelper.UILogger.DebugFormat("RegisterDeviceNotification failed, error {0}", Marshal.GetLastWin32Error());
            }

            return registration;
        }
    }
}
