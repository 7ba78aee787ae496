/*
 * Reads and writes drive backup item properties keyed by NB_DRIVEBACKUPITEM_PROPERTY_TYPE; values
 * cross as VARIANTs (UnmanagedType.Struct), so a returned object must be cast to whatever type
 * that key yields.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("AE3EF0E9-8C71-4220-8647-7346397D344E")]
    public interface IDriveBackupItem
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1)]
        object GetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }
}
