/*
 * Declared InterfaceIsIUnknown, so calls bind by vtable slot, not DispId, and the member order
 * here must match the native interface, because reordering or inserting a member shifts every
 * later call.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("D59F0BF8-E87E-4DF8-8922-D7B340105F95"), TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBDirectory : INBDirectoryEntry
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetWinName();
        long GetFileSize();
        bool IsDirectory();
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetModifiedDate();
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPath();
        uint GetRestoreFlags();
        void SetRestoreFlags([In] uint dwFlags);
        /// <summary>
        /// GetNext and GetChild both return further INBDirectory nodes, so a directory tree can be
        /// walked by chaining them, with HasChild checked before descending.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        INBDirectory GetNext();
        [return: MarshalAs(UnmanagedType.Interface)]
        INBDirectory GetChild();
        bool HasChild();
        long GetFilesCounts();
    }
}
