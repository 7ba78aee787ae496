/*
 * Declares the user32 calls that bring a window to the foreground and give it keyboard focus by
 * its handle.
 */
using System;

using System.Runtime.InteropServices;
using System.Windows;
using System.Diagnostics.Eventing;
using TalriZaUpdate.Model;

namespace TalriZaUpdate.Utility
{
    public class WinAPI
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
    }
}
