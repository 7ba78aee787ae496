/*
 * Read-only SCSI device speed entry, with properties keyed by NB_SCSIDEVICESPEED_PROPERTY_TYPE and
 * returned as VARIANT objects.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("D3E0EC85-19E3-471B-B479-74F19AEB930C")]
    public interface ISCSIDeviceSpeed
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType);
    }
}
