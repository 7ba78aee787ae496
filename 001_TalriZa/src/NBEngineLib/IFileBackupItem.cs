/*
 * Reads a file backup item: scalar properties come back as VARIANT-wrapped objects, while
 * GetCollection returns an IUnknown-based object picked by NB_FILEBACKUPITEM_COLLECTION_TYPE; no
 * setters are declared.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("8BA9D051-172D-42EF-9CD3-D77D921B5AF8")]
    public interface IFileBackupItem
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1)]
        object GetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType);
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(3)]
        object GetCollection([In] NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
    }
}
