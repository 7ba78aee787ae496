using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ZennoRo.DragDrop
{
    /// <summary>
    /// The shell's drag-image helper (IDropTargetHelper of shobjidl.h): it draws the dragged items'
    /// image over a drop target window.
    /// </summary>
    [ComImport]
    [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTargetHelper
    {
        void DragEnter([In] IntPtr hwndTarget, [In, MarshalAs(UnmanagedType.Interface)] IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);

        void DragLeave();

        void DragOver([In] ref Win32Point pt, [In] int effect);

        void Drop([In, MarshalAs(UnmanagedType.Interface)] IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);

        void Show([In] bool show);
    }

    /// <summary>
    /// new DragDropHelper() creates the shell's DragDropHelper object (CLSID_DragDropHelper).
    /// </summary>
    [ComImport]
    [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    [CoClass(typeof(DragDropHelperClass))]
    public interface DragDropHelper : IDropTargetHelper
    {
    }

    [ComImport]
    [Guid("4657278A-411B-11D2-839A-00C04FD918D0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DragDropHelperClass
    {
    }
}
