using System.Runtime.InteropServices;

namespace TalriZa.Controls.Restore
{
    /// <summary>
    /// Device-change notification declarations (winuser.h, dbt.h): the message, its events and the
    /// structures its lParam points to.
    /// </summary>
    public static class Kernel32API
    {
        public const int WM_DEVICECHANGE = 0x0219;

        public const int DBT_DEVICEARRIVAL = 0x8000;

        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// Header common to every device broadcast; dbch_DeviceType tells which structure follows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HDR
        {
            public uint dbch_Size;
            public uint dbch_DeviceType;
            public uint dbch_Reserved;
        }

        /// <summary>
        /// Broadcast for a logical volume; bit n of dbch_Unitmask stands for drive letter 'A' + n.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_VOLUME
        {
            public uint dbch_Size;
            public uint dbch_DeviceType;
            public uint dbch_Reserved;
            public uint dbch_Unitmask;
            public ushort dbch_Flags;
        }

        /// <summary>
        /// The letter of the lowest drive set in the mask, e.g. "E" for 0x10; an empty string when
        /// no bit is set.
        /// </summary>
        public static string FirstDriveFromMask(uint unitmask)
        {
            for (int bit = 0; bit < 26; bit++)
            {
                if ((unitmask & (1u << bit)) != 0)
                {
                    return ((char)('A' + bit)).ToString();
                }
            }

            return string.Empty;
        }
    }
}
