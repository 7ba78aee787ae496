/*
 * Read-only view of online service data, with one GetProperty keyed by
 * NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE that returns VARIANT-marshaled objects.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("CEB90F8A-0E8A-4ADD-A5B9-B48AAD06D205")]
    public interface IOnlineServiceData
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType);
    }
}
