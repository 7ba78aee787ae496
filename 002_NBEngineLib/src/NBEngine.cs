/*
 * Declares managed wrappers for two COM classes, an engine and a profile, plus two enums used with
 * them. Neither class has managed bodies: each extern member is forwarded by the runtime's COM
 * interop to the registered class. Attributes describe how arguments and results are marshaled.
 * Engine calls are keyed by its enum types. The engine reports progress back through events. The
 * profile stores and returns values and collections keyed by its own enums.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None means no extra class interface is generated, so calls go only
    /// through the listed interfaces. ComSourceInterfaces connects the event source interface
    /// _INBEngineEvents to the .NET events below.
    /// </summary>
    [ComImport, TypeLibType((short) 2), Guid("5C5AAC9F-1B85-4AC4-95A0-04B472E12E31"), ComSourceInterfaces(typeof(_INBEngineEvents)), ClassInterface(ClassInterfaceType.None)]
    public class NBEngineClass : INBEngine, NBEngine, _INBEngineEvents_Event, IUpgrade, IVersionControl
    {
        /// <summary>
        /// These four events are raised from COM callbacks on the source interface. Adding a
        /// handler subscribes to the COM object's connection point, and removing it unsubscribes.
        /// </summary>
        public virtual extern event _INBEngineEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo;
        public virtual extern event _INBEngineEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo;
        public virtual extern event _INBEngineEvents_UpdateContentsEventHandler UpdateContents;
        public virtual extern event _INBEngineEvents_ImportExportJobStatusEventHandler ImportExportJobStatus;
        [DispId(15)]
        public virtual extern bool CreateProcess([In, MarshalAs(UnmanagedType.Interface)] JobData pData);
        [DispId(2)]
        public virtual extern bool ExitInstance();
        /// <summary>
        /// Both the parameter and the result are marshaled as VARIANTs. The result arrives as
        /// dynamic, so its real type depends on the query type and is only checked at run time.
        /// </summary>
        [DispId(12)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern dynamic ExecuteQuery([In] QUERY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vParam);
        [DispId(13)]
        public virtual extern void GetLinkID([In] WebLinkId eType, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrURL, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrMsg);
        /// <summary>
        /// The collection comes back as a raw IUnknown object. Callers must cast it to the
        /// interface that matches the requested collection type.
        /// </summary>
        [DispId(5)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_ENGINE_COLLECTION_TYPE eType);
        [DispId(8)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetDrivesInfo();
        [DispId(3)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern dynamic GetProperty([In] NB_ENGINE_PROPERTY_TYPE eType);
        [DispId(6)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetSCSIDevicesInfo();
        [DispId(7)]
        public virtual extern bool IsFeatureAllowed([In] NB_LICENSE_LIMITATION_TYPE eLimitationType, [In] NB_FEATURE_USAGE_TYPE eUsageType);
        [DispId(1)]
        public virtual extern bool InitInstance();
        [DispId(9)]
        public virtual extern bool LoadDrivesInfo();
        [DispId(10)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string LoadString([In] NBRES_RESID eID);
        [DispId(14)]
        public virtual extern void ShowDialog([In] NBDialogType eType);
        [DispId(11)]
        public virtual extern void ShowMainWindow([In] ulong hMainWnd, [In] bool bShow);
        [DispId(4)]
        public virtual extern void SetProperty([In] NB_ENGINE_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// Unlike the DispId-tagged members above, these methods, down to the end of the class,
        /// carry no DispId. They are bound through MethodImplOptions.InternalCall.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool HasExpired();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ShowExpiredAdvertiseDialog();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ShowUpgrade();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ShowSplashScreen();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void HideSplashScreen();
        /// <summary>
        /// The file size is a 64-bit long, so sizes above 4 GB pass through without truncation. The
        /// drive collection goes in and comes out as an untyped IUnknown.
        /// </summary>
        [DispId(16)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetDriveList([In, MarshalAs(UnmanagedType.IUnknown)] object pDriveCollection, [In] long i64FileSize);
        [DispId(17)]
        public virtual extern bool IsNetworkAlive([In] int hWnd);
        [DispId(18)]
        public virtual extern void ShowGettingStartted([In] int nType, [In] int hWnd);
        /// <summary>
        /// Like GetCollection, but it takes an extra VARIANT parameter sent alongside the
        /// collection type.
        /// </summary>
        [DispId(19)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection2([In] NB_ENGINE_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vParam);
        [DispId(20)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetUPnPDevicesInfo();
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCompanyPath();
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetApplicationName();
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetVersion();
    }

    /// <summary>
    /// Most members are distinct single-bit values, so they can be combined with bitwise OR. The
    /// enum has no Flags attribute, so ToString on a combined value does not list names.
    /// </summary>
    public enum NBHistoryListType
    {
        eNBListDatabase = 1,
        eNBListDriveBackup = 2,
        eNBListFileBackup = 4,
        eNBListJob = 0x10,
        eNBListNone = 0,
        eNBListSync = 8,
        eNBLocalBackups = 0x20,
        eNBCacheData = 0x40,
        eNBOneClickBackups = 0x80,
        eNBListDataBackups = 0x100,
        eNBListSyncJob = 0x200,
        NBHISTORYLISTTYPE_FILERESTORE = 0x400,
        NBHISTORYLISTTYPE_REMOTELOCATIONS = 0x800,
        NBHISTORYLISTTYPE_UNPROTECTEDPC = 0x1000,
        Backup = 0x2000,
        Task = 0x4000,
        /// <summary>
        /// Job and NBHistoryLIST_JOBS are aliases equal to eNBListJob (0x10). A switch cannot tell
        /// them apart, and Enum.GetName may return any of the three names.
        /// </summary>
        Job = eNBListJob,
        NBHistoryLIST_JOBS = eNBListJob,
        /// <summary>
        /// Traced values: JobAndBackup is 0x10 | 0x2000 = 0x2010, and JobAndTask is 0x10 | 0x4000 =
        /// 0x4010.
        /// </summary>
        JobAndBackup = Job | Backup,
        JobAndTask = Job | Task
    }

    /// <summary>
    /// The values are set explicitly and are not sequential. An integer cast to this enum names a
    /// member only if it matches one of these values exactly.
    /// </summary>
    public enum NBLinkIDType
    {
        NB_Link_DriveRestore = 0x58,
        NB_Link_Download = 7,
        NB_Link_GPL = 0x59,
        NB_Link_ImageTool = 0x6f,
        NB_Link_Online_Tutorials = 0x17af,
        NB_Link_OnlineShop = 6,
        NB_Link_Type_None = 0
    }

    /// <summary>
    /// Gives typed get and set pairs for profile properties (as VARIANTs) and profile collections
    /// (as IUnknown). Each pair is keyed by the same profile enum.
    /// </summary>
    [ComImport, TypeLibType((short) 2), Guid("05165E4A-3E88-4542-B772-8FCB903520F5"), ClassInterface(ClassInterfaceType.None)]
    public class NBProfileClass : INBProfile, NBProfile
    {
        [DispId(3)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_PROFILE_COLLECTION_TYPE eType);
        [DispId(1)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern dynamic GetProperty([In] NB_PROFILE_PROPERTY_TYPE eType);
        [DispId(4)]
        public virtual extern void SetCollection([In] NB_PROFILE_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
        [DispId(2)]
        public virtual extern void SetProperty([In] NB_PROFILE_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }
}
