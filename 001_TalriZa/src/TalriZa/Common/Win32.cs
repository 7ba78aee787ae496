using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace TalriZa.Common
{
    /// <summary>
    /// Native window helpers used to place the overlay form.
    /// </summary>
    internal static class Win32
    {
        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        internal static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// The fields are X then Y, in that order, to match the native POINT layout passed by ref
        /// to ClientToScreen.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }

            /// <summary>
            /// Convert.ToInt32 rounds halves to even, so 10.5 becomes 10 and 11.5 becomes 12;
            /// values outside the int range throw OverflowException.
            /// </summary>
            public POINT(Point pt)
            {
                X = Convert.ToInt32(pt.X);
                Y = Convert.ToInt32(pt.Y);
            }
        }
    }
}
