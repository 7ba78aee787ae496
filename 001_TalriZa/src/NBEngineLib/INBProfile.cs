/*
 * Profile settings accessed as VARIANT properties keyed by NB_PROFILE_PROPERTY_TYPE; SetProperty
 * takes the same key, so a value that was read can be written back.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("53F80A05-0B2A-4633-A223-0F88D1C84193")]
    public interface INBProfile
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1)]
        object GetProperty([In] NB_PROFILE_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_PROFILE_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }
}
