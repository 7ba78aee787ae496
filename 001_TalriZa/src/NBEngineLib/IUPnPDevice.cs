/*
 * UPnP device data: the friendly name and IP come back as VARIANTs rather than strings, and the
 * share paths come back as an IUnknown-based collection.
 */
using System;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [ComImport, TypeIdentifier]
    [Guid("5098E069-4FA5-4B7C-B01E-5F4A8A1209A6")]
    public interface IUPnPDevice
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetFriendlyName();
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetSharePaths();
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetIP();
    }
}
