using System;
using System.Windows;
using System.Windows.Interop;

namespace TalriZa.Common
{
    /// <summary>
    /// A static class to provide access to Window&apos;s system menu.
    /// </summary>
    public static class SystemMenu
    {

        /// <summary>
        /// Win32 API for Getting system menu methods
        /// </summary>
        /// <param name="windowHandle"> Parent window&apos;s windowhandle</param>
        /// <param name="isReset"> if true, the menu is reset to its default state</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr windowHandle, bool isReset);
        
        /// <summary>
        /// Win32 API for enabling or disabling System menu item
        /// </summary>
        /// <param name="menuHandle"></param>
        /// <param name="position"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr menuHandle, uint position, uint status);


        /// <summary>
        /// Enable/Disable a system menu item
        /// </summary>
        /// <param name="window">parent window</param>
        /// <param name="item">item whose status will be changed</param>
        /// <param name="status">new status of the item</param>
        /// <returns></returns>
        public static bool SetItemStatus(Window window, Item item, Status status)
        {
            // Returns true once a window handle exists, even when no system menu handle was
            // obtained; false when the window has no handle yet or an exception was swallowed.
            bool result = false;

            try
            {
                WindowInteropHelper interopHelper = new WindowInteropHelper(window);
                IntPtr windowHandle = interopHelper.Handle;

                // WindowInteropHelper.Handle is zero until the window has been shown or its handle
                // created, so calling this earlier does nothing.
                if (windowHandle.ToInt64() != 0)
                {
                    IntPtr menuHandle = GetSystemMenu(windowHandle, false);

                    if (menuHandle.ToInt64() != 0)
                    {
                        // Item and Status are cast straight to the Win32 position and flag values,
                        // so their underlying numbers must match what EnableMenuItem expects.
                        EnableMenuItem(menuHandle, (uint)item, (uint)status);
                    }
                    result = true;
                }
            }
            catch (Exception) { }

            return result;
        }


        /// <summary>
        /// Reset the system menu state
        /// </summary>
        /// <param name="window"></param>
        public static void Reset(Window window)
        {
            try
            {
                // Passing true to GetSystemMenu restores the default menu, undoing any earlier
                // SetItemStatus changes for this window.
                WindowInteropHelper interopHelper = new WindowInteropHelper(window);
                IntPtr windowHandle = interopHelper.Handle;

                if (windowHandle.ToInt64() != 0)
                {
                    GetSystemMenu(windowHandle, true);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Items of the system menu, by their command id (SC_*).
        /// </summary>
        public enum Item : uint
        {
            Size = 0xF000,
            Move = 0xF010,
            Minimize = 0xF020,
            Maximize = 0xF030,
            Close = 0xF060,
            Restore = 0xF120
        }

        /// <summary>
        /// States of a system menu item (MF_BYCOMMAND with MF_ENABLED, MF_GRAYED or MF_DISABLED).
        /// </summary>
        public enum Status : uint
        {
            Enabled = 0x0,
            Grayed = 0x1,
            Disabled = 0x2
        }

    }
}
