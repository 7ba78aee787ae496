// Stands in for the Windows API Code Pack's MS.WindowsAPICodePack.Internal.CoreHelpers: only the member the
// application reads.
using System;

namespace MS.WindowsAPICodePack.Internal
{
    /// <summary>
    /// Operating-system checks.
    /// </summary>
    public static class CoreHelpers
    {
        /// <summary>
        /// True on Windows 7 (NT 6.1) or later.
        /// </summary>
        public static bool RunningOnWin7
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                    && Environment.OSVersion.Version >= new Version(6, 1);
            }
        }
    }
}
