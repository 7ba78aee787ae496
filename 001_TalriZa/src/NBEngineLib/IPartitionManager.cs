/*
 * COM interface for partition work on a JobData with a source and a target DriveBackupItem; Create
 * and CanCreate both return a DRIVE_RESULT, Initialize2 and Uninitialize return bools, and
 * GetCollection returns IUnknown-based collections chosen by type.
 */
using System;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [ComImport, TypeIdentifier]
    [Guid("191DE627-3051-4F61-8F72-F4BE82A69F09")]
    public interface IPartitionManager
    {
        [DispId(2)]
        bool Uninitialize();
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_PARTITION_MANAGER_COLLECTION_TYPE eType);
        [DispId(6)]
        DRIVE_RESULT Create(
            [In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData,
            [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem,
            [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem
        );
        /// <summary>
        /// CanCreate takes the same three arguments and returns the same result type as Create, so
        /// one job and one pair of drive items can be checked and then created.
        /// </summary>
        [DispId(9)]
        DRIVE_RESULT CanCreate(
            [In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData,
            [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem,
            [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem
        );
        [DispId(10)]
        bool Initialize2();
    }
}
