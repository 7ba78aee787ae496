/*
 * A single call returning the version as a BSTR, marshaled to a .NET string.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("449EB01C-BA2F-4B4A-A3C4-4818AA6648DC"), TypeIdentifier]
    public interface IVersionControl
    {
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetVersion();
    }
}
