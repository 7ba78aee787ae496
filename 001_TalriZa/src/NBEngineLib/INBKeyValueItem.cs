/*
 * Read-only key/value item whose properties, picked by NB_NBKEYVALUEITEM_PROPERTY_TYPE, come back
 * as VARIANT-marshaled objects.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("B5F911B4-C10B-4A25-ADA6-62FED62320DA")]
    public interface INBKeyValueItem
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);
    }
}
