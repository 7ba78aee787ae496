/*
 * Declares the Win32 calls for fetching the shell's shield stock icon and for freeing the icon
 * handle it returns.
 */
using System;
using System.Runtime.InteropServices;

namespace TalriZaUpdate.Utility
{
    public class UACAPI
    {
        [DllImport("Shell32.dll", SetLastError = false)]
        static public extern Int32 SHGetStockIconInfo(
            SHSTOCKICONID siid,
            SHGSI uFlags,
            ref SHSTOCKICONINFO psii);

        /// <summary>
        /// Every hIcon obtained with SHGSI_ICON has to be released here, or the icon handle leaks.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static public extern bool DestroyIcon(IntPtr hIcon);

    }

    /// <summary>
    /// Shell stock icons; only the UAC shield is asked for.
    /// </summary>
    public enum SHSTOCKICONID : uint
    {
        SIID_SHIELD = 77
    }

    /// <summary>
    /// What SHGetStockIconInfo returns.
    /// </summary>
    [Flags]
    public enum SHGSI : uint
    {
        SHGSI_SMALLICON = 0x000000001,
        SHGSI_ICON = 0x000000100
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHSTOCKICONINFO
    {
        /// <summary>
        /// The caller sets this to Marshal.SizeOf of the struct before calling SHGetStockIconInfo.
        /// </summary>
        public UInt32 cbSize;
        public IntPtr hIcon;
        public Int32 iSysIconIndex;
        public Int32 iIcon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szPath;
    }
}
