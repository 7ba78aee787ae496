namespace TalriZa.WindowsAPI
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumerator of the item ids of a shell folder (shobjidl.h), declared up to the last method
    /// the application calls.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214F2-0000-0000-C000-000000000046")]
    public interface IEnumIDList
    {
        /// <summary>
        /// rgelt receives a relative item id that the caller frees with CoTaskMemFree.
        /// </summary>
        [PreserveSig]
        int Next(int celt, out IntPtr rgelt, out int pceltFetched);

        [PreserveSig]
        int Skip(int celt);

        [PreserveSig]
        int Reset();
    }
}
