namespace TalriZa.WindowsAPI
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Shell item interface (shobjidl.h), declared up to the last method the application calls.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
    public interface IShellItem
    {
        [PreserveSig]
        int BindToHandler(IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int GetParent(out IShellItem ppsi);

        /// <summary>
        /// ppszName is allocated with CoTaskMemAlloc.
        /// </summary>
        [PreserveSig]
        int GetDisplayName(SIGDN sigdnName, out IntPtr ppszName);

        /// <summary>
        /// Returns S_OK when the item has every attribute in the mask, S_FALSE otherwise.
        /// </summary>
        [PreserveSig]
        int GetAttributes(SFGAO sfgaoMask, out SFGAO psfgaoAttribs);
    }
}
