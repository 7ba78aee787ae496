namespace TalriZa.WindowsAPI
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Shell folder interface (shobjidl.h), declared up to the last method the application calls;
    /// the methods in between keep the vtable order.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214E6-0000-0000-C000-000000000046")]
    public interface IShellFolder
    {
        [PreserveSig]
        uint ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes);

        [PreserveSig]
        uint EnumObjects(IntPtr hwnd, SHCONTF grfFlags, out IEnumIDList ppenumIDList);

        [PreserveSig]
        uint BindToObject(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IShellFolder ppv);

        [PreserveSig]
        uint BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IntPtr ppv);

        /// <summary>
        /// The low word of the result is negative, zero or positive as pidl1 sorts before, equal
        /// to or after pidl2.
        /// </summary>
        [PreserveSig]
        int CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        uint CreateViewObject(IntPtr hwndOwner, [In] ref Guid riid, out IntPtr ppv);

        /// <summary>
        /// apidl is the first of cidl relative item ids; rgfInOut holds the attributes asked for on
        /// input and those all the items have on output.
        /// </summary>
        [PreserveSig]
        uint GetAttributesOf(uint cidl, ref IntPtr apidl, ref SFGAOF rgfInOut);
    }
}
