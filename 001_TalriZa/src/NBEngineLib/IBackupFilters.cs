/*
 * COM interface that reads and replaces backup filter collections, one per
 * NB_BACKUPFILTERS_COLLECTION_TYPE, with each collection crossing as a bare object over IUnknown.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("A288AAA4-D96E-44F0-81E7-2071198B43D4")]
    public interface IBackupFilters
    {
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_BACKUPFILTERS_COLLECTION_TYPE eType);
        [DispId(5)]
        void SetCollection([In] NB_BACKUPFILTERS_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }
}
