/*
 * Describes a SCSI device through VARIANT properties and IUnknown-based collections, each keyed by
 * its own NB_SCSIDEVICEINFO enum; no setters are declared.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("8EE44C8E-A0D6-4080-9D51-808DE536F290")]
    public interface ISCSIDeviceInfo
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_SCSIDEVICEINFO_COLLECTION_TYPE eType);
    }
}
