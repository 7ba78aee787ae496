using System;
using System.Runtime.InteropServices;

namespace ZennoRo.DragDrop
{
    /// <summary>
    /// We are going to interface our code to the same 
    /// Win32 structure as that of the shell because we need 
    /// to pass this structure on a Win32 API
    /// </summary>

    [StructLayout(LayoutKind.Sequential)]
    public struct ShDragImage
    {
        /// <summary>
        /// Size of the drag bitmap
        /// </summary>
        public Win32Size sizeDragImage;
        /// <summary>
        /// Location of the mouse
        /// </summary>
        public Win32Point ptOffset;
        /// <summary>
        /// The source bitmap
        /// </summary>
        public IntPtr hbmpDragImage;
        /// <summary>
        /// Color to use for unmodified pixels of the source bitmap
        /// </summary>
        public int crColorKey;
    }

    /// <summary>
    /// Win32 Help Recommeds to use Win32Point instead of MPOINT
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Point { public Int32 x; public Int32 y; }

    /// <summary>
    /// Win32 Help Recommeds to use Win32Size instead of MSIZE
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Size      { public Int32 cx; public Int32 cy; }
}
