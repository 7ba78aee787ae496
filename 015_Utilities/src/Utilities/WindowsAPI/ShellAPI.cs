using System;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    public static class ShellAPI
    {
        public enum ShowCommands : int
        {
            SW_SHOWNORMAL = 1,
        }

        /// <summary>
        /// Performs an operation ("open", "print", ...) on a file, folder or address. A return value
        /// above 32 means success.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
    }
}
