using System;
using System.Runtime.InteropServices;

namespace TalriZaUpdate.Utility
{
    public class UACAPI
    {
        /// <summary>
        /// Returns an HRESULT. Icon handles it hands back must be released with DestroyIcon.
        /// </summary>
        [DllImport("Shell32.dll", SetLastError = false)]
        static public extern Int32 SHGetStockIconInfo(
            SHSTOCKICONID siid,
            SHGSI uFlags,
            ref SHSTOCKICONINFO psii);

        [DllImport("user32.dll", SetLastError = true)]
        static public extern bool DestroyIcon(IntPtr hIcon);

    }
}
