/*
 * Declares the managed side of a COM type library so .NET code can call a native backup engine.
 * The interfaces and the InstanceManagerClass, JobDataClass and NBCollectionClass coclasses have
 * no managed bodies: every extern member is a runtime stub that forwards the call to the COM
 * object. Most objects share one pattern: GetProperty and SetProperty take an enum key and a
 * VARIANT value, and GetCollection hands back a collection object keyed the same way. The enums
 * travel across the boundary as plain integers, so their numeric values must stay stable.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared without an InterfaceType attribute, so COM interop treats it as dual. Early-bound
    /// callers reach members by their position in declaration order, and late-bound callers use
    /// DispId. That is why Commit (DispId 7) may sit after Delete (DispId 8). Reordering, inserting
    /// or removing members shifts the vtable slots and sends calls to the wrong native method.
    /// </summary>
    [ComImport, Guid("191DE627-3051-4F61-8F72-F4BE82A69F09"), TypeLibType((short) 0x10c0)]
    public interface IPartitionManager
    {
        /// <summary>
        /// The bool is the method's retval. A failing HRESULT from the native side surfaces as a
        /// COMException, not as false.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Initialize();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Uninitialize();
        /// <summary>
        /// MarshalAs Struct on an object return means VARIANT. The runtime converts it to a boxed
        /// value or an object, and the caller casts it according to eType.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_PARTITION_MANAGER_PROPERTY_TYPE eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void SetProperty([In] NB_PARTITION_MANAGER_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// Returns the collection as a raw IUnknown wrapped in an object. The caller must cast it
        /// to the collection interface it expects; a wrong cast fails with InvalidCastException at
        /// run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)][return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_PARTITION_MANAGER_COLLECTION_TYPE eType);
        /// <summary>
        /// Source and target drive items are passed as COM interface pointers along with the job
        /// data. The DRIVE_RESULT return carries the outcome instead of an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)][return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        DRIVE_RESULT Create([In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);
        /// <summary>
        /// Takes two drive items: the drive and the partition item on it. Argument order matters
        /// because both have the same type, so swapping them still compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)][return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        DRIVE_RESULT Delete([MarshalAs(UnmanagedType.Interface), In] DriveBackupItem pIDriveItem, [MarshalAs(UnmanagedType.Interface), In] DriveBackupItem pIPartitionItem);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)][return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        DRIVE_RESULT Commit();
        /// <summary>
        /// Takes the same arguments as Create and reports whether Create would succeed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)][return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        DRIVE_RESULT CanCreate([In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);
        /// <summary>
        /// Has the highest DispId and the last slot, so it was added without disturbing the earlier
        /// slots. New members must also be appended here.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Initialize2();
    }

    /// <summary>
    /// Uses the same key/VARIANT pattern, but SetCollection also lets a caller replace a whole
    /// collection. The enum parameters without [In] are still passed by value, so they behave as
    /// input only.
    /// </summary>
    [ComImport, Guid("D91E1B11-8DB7-49A8-BC24-3ABF0E332E29"), TypeLibType((short) 0x10c0)]
    public interface IPreferences
    {
        /// <summary>
        /// Returned as dynamic: the application uses the value without a cast, as it could with the
        /// embedded interop types it was built against.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        dynamic GetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// The eType parameter lacks [In] but is an enum passed by value. Marshaling is therefore
        /// the same as for the annotated parameters.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection(NB_PREFERENCES_COLLECTION_TYPE eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void SetCollection(NB_PREFERENCES_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
        /// <summary>
        /// Declared last, after the property and collection setters. Callers reach it through its
        /// slot like every other member.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save();
    }

    /// <summary>
    /// Read/write per-device properties plus a collection getter. There is no Save or commit
    /// member, so changes go only through SetProperty.
    /// </summary>
    [ComImport, Guid("8EE44C8E-A0D6-4080-9D51-808DE536F290"), TypeLibType((short) 0x10c0)]
    public interface ISCSIDeviceInfo
    {
        /// <summary>
        /// Returned as dynamic: the application uses the value without a cast, as it could with the
        /// embedded interop types it was built against.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        dynamic GetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void SetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)][return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_SCSIDEVICEINFO_COLLECTION_TYPE eType);
    }

    /// <summary>
    /// Has only a property getter and setter, keyed by NB_SCSIDEVICESPEED_PROPERTY_TYPE. The getter
    /// returns object, unlike ISCSIDeviceInfo's dynamic, so callers cast explicitly.
    /// </summary>
    [ComImport, TypeLibType((short) 0x10c0), Guid("D3E0EC85-19E3-471B-B479-74F19AEB930C")]
    public interface ISCSIDeviceSpeed
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
    }

    /// <summary>
    /// Uses the same two-member property pattern as ISCSIDeviceSpeed, keyed by
    /// NB_SCRIPT_PROPERTY_TYPE.
    /// </summary>
    [ComImport, TypeLibType((short) 0x10c0), Guid("A2A16A7C-295E-4593-92AB-386972E3F6B7")]
    public interface IScriptInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)][return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void SetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// Has no GetProperty, so callers cannot read back criteria once they set them. The results
    /// come out through GetCollection.
    /// </summary>
    [ComImport, Guid("8CFF119E-9F7F-4A6E-9376-FFFB7AD834F5"), TypeLibType((short) 0x10c0)]
    public interface ISearchBackupItem
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_SEARCH_BACKUP_ITEM_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// Unlike the other GetCollection members, this one is typed as the NBCollection interface.
        /// No cast is needed, and it can be indexed straight away with GetCount and At.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        NBCollection GetCollection([In] NB_SEARCH_BACKUP_ITEM_COLLECTION_TYPE eType);
        /// <summary>
        /// Reports its outcome as a bool retval. A failing HRESULT from the engine throws a
        /// COMException instead.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool ExecuteQuery();
    }

    /// <summary>
    /// Only two members return anything: HasExpired gives a bool, and the rest are void calls into
    /// the native side.
    /// </summary>
    [ComImport, Guid("25147A5E-9366-4766-AD8F-CC07998E23F6"), TypeLibType((short) 0x10c0)]
    public interface IUpgrade
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowUpgrade();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        bool HasExpired();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowExpiredAdvertiseDialog();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowSplashScreen();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void HideSplashScreen();
    }

    /// <summary>
    /// The ComSourceInterfaces string names two source interfaces, each followed by a NUL, with a
    /// final extra NUL ending the list. The two _Event interfaces in the base list give the
    /// matching .NET events. The members without a DispId can only be reached early bound, through
    /// the vtable of the interface that declares them.
    /// </summary>
    [ComImport, ClassInterface((short) 0), Guid("F433A195-8A60-42ED-8D12-E0BD0B7965C1"), ComSourceInterfaces("NBEngineLib._IInstanceManagerEvents\0NBEngineLib._IInstanceManagerEvents2\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class InstanceManagerClass : IInstanceManager, _IInstanceManagerEvents_Event, _IInstanceManagerEvents2_Event, InstanceManager, IHideWindowManager
    {
        /// <summary>
        /// Adding the first handler to an event like this makes the runtime connect a sink to the
        /// COM object's connection point. Removing the last handler disconnects it, so handlers
        /// should be removed when no longer needed to release the connection.
        /// </summary>
        public virtual extern event _IInstanceManagerEvents_SetJobStatusEventHandler SetJobStatus;
        public virtual extern event _IInstanceManagerEvents_SetOverallProgressEventHandler SetOverallProgress;
        public virtual extern event _IInstanceManagerEvents_SelectPathListEventHandler SelectPathList;
        public virtual extern event _IInstanceManagerEvents_SetForegroundWindowEventHandler SetForegroundWindow;
        public virtual extern event _IInstanceManagerEvents_ExecuteCommandEventHandler ExecuteCommand;
        public virtual extern event _IInstanceManagerEvents_GetActiveWizardEventHandler GetActiveWizard;
        public virtual extern event _IInstanceManagerEvents_GetActivePageEventHandler GetActivePage;
        /// <summary>
        /// Comes from the second source interface, _IInstanceManagerEvents2, which the
        /// ComSourceInterfaces string lists after the first.
        /// </summary>
        public virtual extern event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler SetRunningJobProgress;
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_INSTANCE_MANAGER_COLLECTION_TYPE eType);
        /// <summary>
        /// MarshalAs Error types the int retval as an HRESULT-style status code. Callers compare
        /// the returned number themselves; only a failure of the call itself raises an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Error)]
        public virtual extern int IsCoreWindowExist();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Error)]
        public virtual extern int IsAgentWindowExist();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Error)]
        public virtual extern int IsClientWindowExist();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Error)]
        public virtual extern int IsStartSmartWindowExist();
        /// <summary>
        /// Unlike the neighbouring Is...Exist members, this int has no Error marshaling. It is a
        /// plain 32-bit value, not a status code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int ReadProcessBarStatus();
        /// <summary>
        /// Returns a VARIANT as object. Its concrete shape depends on the native side, so callers
        /// must check its type before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetNBCoreWindowExistNameProgressList();
        /// <summary>
        /// The string is marshaled as a BSTR and is input only. ShowCurRuningNBCore and
        /// StopRunningJob both take the same kind of string argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowCurRuningNBCore([MarshalAs(UnmanagedType.BStr), In] string pValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool StopRunningJob([MarshalAs(UnmanagedType.BStr), In] string pValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Error)]
        public virtual extern int LaunchNBAgentApp();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void SetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// The byte crosses COM unchanged as an 8-bit value. GetShutAutoBackData returns the same
        /// type, so no widening or narrowing happens either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetShutAutoBackData([In] byte pResult);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern byte GetShutAutoBackData();
    }

    /// <summary>
    /// Raises only two events, both from _INBJobEvents: PreOpenBackup and PostOpenBackup. The
    /// property and collection getters return dynamic, so member access on their results binds at
    /// run time with no compile-time checking.
    /// </summary>
    [ComImport, ClassInterface((short) 0), Guid("933A7BCF-163B-4E1C-9ACF-D192585F918F"), TypeLibType((short) 2), ComSourceInterfaces("NBEngineLib._INBJobEvents\0\0")]
    public class JobDataClass : IJobData, _INBJobEvents_Event, JobData
    {
        public virtual extern event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;
        public virtual extern event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern dynamic GetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern dynamic GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void SetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType, [MarshalAs(UnmanagedType.IUnknown), In] object pCollection);
        /// <summary>
        /// Returns an NB_ERROR_CODE value rather than throwing for engine-level errors. vReadTree
        /// is marked Optional, so COM-aware callers may omit it and the runtime passes a
        /// missing-argument VARIANT.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern NB_ERROR_CODE Load([In] READ_DATA_TYPES eType, [MarshalAs(UnmanagedType.Struct), In] object vValue, [MarshalAs(UnmanagedType.Struct), In] object vCreateThread, [MarshalAs(UnmanagedType.Struct), In, Optional] object vReadTree);
        /// <summary>
        /// Takes the same READ_DATA_TYPES key as Load, paired with a VARIANT that carries the
        /// target for that kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void Save([In] READ_DATA_TYPES eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// The C# long is 64-bit, so i64MaxFileSize crosses COM as a 64-bit integer without
        /// truncation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern bool IsPopupRestrictionDialog([In] long i64MaxFileSize, [MarshalAs(UnmanagedType.BStr), In] string bstrPath);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern dynamic GetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void SetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// The isBlock flag goes to the engine unchanged. The result comes back as a VARIANT, so
        /// callers inspect its type before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Abort([In] bool isBlock);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void LoadOnlineDefaultData();
    }

    /// <summary>
    /// Values are implicit, from eJobNoStatus = 0 to eJobRetry = 5. Each later alias reuses one of
    /// them; for example JOBSTATUS_FAILED equals eJobFailed, which is 3. Because names share
    /// values, ToString on a status may return any name for that value, and a switch cannot list
    /// two aliases of one value.
    /// </summary>
    public enum JobStatus
    {
        eJobNoStatus,
        eJobStarted,
        eJobCompleted,
        eJobFailed,
        eJobMissed,
        eJobRetry,
        JOBSTATUS_RUNNING = eJobStarted,
        JS_RUNNING = eJobStarted,
        NBJOBSTATUS_RUNNING = eJobStarted,
        JOBSTATUS_SUCCESSFUL = eJobCompleted,
        JS_COMPLETED = eJobCompleted,
        JOBSTATUS_FAILED = eJobFailed
    }

    /// <summary>
    /// Values count up from eJobOnce = 0 through every unassigned name. eJobNoType is 10,
    /// JOB_TP_FULL is 32 and NBJOBTYPE_REMOTE_FILERESTORE is 59. The aliases after it take existing
    /// values and do not advance the count. Inserting a name before the alias block renumbers every
    /// later unassigned name.
    /// </summary>
    public enum JobType
    {
        eJobOnce,
        eJobDaily,
        eJobWeekly,
        eJobManual,
        eJobMonthly,
        eJobOnIdle,
        eJobAtSystemStart,
        eJobAtLogon,
        eJobOnlineAutomatic,
        eJobDiscAutomatic,
        /// <summary>
        /// Value 10. JOB_TYPE_NULL, JOB_TP_NONE and JT_NO_SCHEDULE below all equal this, so
        /// default(JobType) is eJobOnce (0), not a no-type value.
        /// </summary>
        eJobNoType,
        eJobOnDirChange,
        eJobAutoBackup,
        eJobFileRestore,
        eJobDelete,
        eJobCreateBootDisc,
        eJobDriveRestore,
        eJobFileVerify,
        eJobDriveVerify,
        eJobDriveClone,
        eJobSynchronize,
        eJobCreateFiles,
        eJobCreateSyncClient,
        eJobCreateAutoBackupClient,
        eJobImport,
        eJobExport,
        eJobOnPlugDeviceIn,
        eJobMergeDriveBackup,
        eJobOneClickBackup,
        eJobContinuousFileBackup,
        eJobHourly,
        eJobMonthlyDOW,
        /// <summary>
        /// Starts a run of names with no explicit value: it takes 32, the number after
        /// eJobMonthlyDOW (31). It does not equal any earlier member.
        /// </summary>
        JOB_TP_FULL,
        JOB_TP_MIRROR,
        JOB_TP_SINGLEVHD,
        JOB_TP_MULTISHOT,
        JOB_TP_STARTUP,
        JOB_TP_STARTXP,
        JOB_TP_STARTCUSTWE,
        JOB_TP_VTLEXPORT,
        JOB_TP_BACKUPNOW,
        JOB_TP_SMARTIMAGE,
        JOB_TP_AUTOSAVE,
        JOB_TP_AUTOSAVE_POOL,
        JOB_TP_AUTOSAVE_BURN,
        JOB_TP_ARCHIVE,
        JOB_TP_RUNPROGRAM,
        JOB_TP_RUNBATCH,
        JOB_TP_BACKUPNOWP2V,
        JOB_TP_SINGLEP2V,
        JOB_TP_BKUPP2VNOW,
        BackupFiles,
        BackupOnly,
        RunFromTime,
        FromDateTime,
        WeekDays,
        DATE_TIME,
        NO_CHANGE,
        NBJOBTYPE_ONLINE_RESTORE,
        NBJOBTYPE_REMOTE_FILERESTORE,
        /// <summary>
        /// Other spellings of the types above, with the same values.
        /// </summary>
        JOB_TYPE_NULL = eJobNoType,
        /// <summary>
        /// JOB_TP_DAILY and similar aliases equal the early eJob values. The JOB_TP names from 32
        /// upward are different numbers, so names from the two groups cannot be mixed by spelling
        /// alone.
        /// </summary>
        JOB_TP_NONE = eJobNoType,
        JT_NO_SCHEDULE = eJobNoType,
        SINGLE = eJobOnce,
        JT_IMMEDIATE = eJobOnce,
        DAILY = eJobDaily,
        JT_DAILY = eJobDaily,
        JOB_TP_DAILY = eJobDaily,
        WEEKLY = eJobWeekly,
        JT_WEEKLY = eJobWeekly,
        JOB_TP_WEEKLY = eJobWeekly,
        MONTHLY = eJobMonthly,
        Monthly = eJobMonthly,
        JT_MONTHLY = eJobMonthly,
        JOB_TP_MONTHLY = eJobMonthly,
        JT_SYSTEM_IDLE = eJobOnIdle,
        JT_AT_STARTUP = eJobAtSystemStart,
        JT_AT_LOGON = eJobAtLogon,
        JT_REAL_TIME = eJobOnDirChange,
        CONTINUOUS = eJobContinuousFileBackup,
        NB_JOB_TYPE_DRIVE_RESTORE = eJobDriveRestore,
        NB_JOB_FILE_VERIFY = eJobFileVerify,
        NB_JOB_IMAGE_VERIFY = eJobDriveVerify
    }

    /// <summary>
    /// Values run from eIconInfo = 0 to eIconUnspecified = 6. The default value is eIconInfo, not
    /// eIconUnspecified.
    /// </summary>
    public enum LOG_ICON_TYPE
    {
        eIconInfo,
        eIconError,
        eIconWarning,
        eIconQuestion,
        eIconDrive,
        eIconFile,
        eIconUnspecified
    }

    /// <summary>
    /// eLoadDrivesInfoFail is 0, so an unset or default value reads as failure.
    /// eLoadDrivesInfoRightsError (2) is a separate outcome from a plain failure.
    /// </summary>
    public enum LoadDrivesInfoResult
    {
        eLoadDrivesInfoFail,
        eLoadDrivesInfoSucceed,
        eLoadDrivesInfoRightsError
    }

    /// <summary>
    /// eSummaryLog is 0, so it is the default when no value is set.
    /// </summary>
    public enum LogTypeID
    {
        eSummaryLog,
        eDetailedLog
    }

    /// <summary>
    /// eNone is 0 and MEDIUM_TYPE_EXTERNAL_DEVICE is 8, a distinct medium. The aliases below map
    /// onto values 1 to 7, for example NBMEDIUM_FTP equals eFTP, which is 3.
    /// </summary>
    public enum Medium_Type
    {
        eNone,
        eHDD,
        eCD,
        eFTP,
        eTape,
        eOnlineStorage,
        eNetwork,
        eRemoveable,
        MEDIUM_TYPE_EXTERNAL_DEVICE,
        /// <summary>
        /// Other spellings of the media above, with the same values.
        /// </summary>
        eHardDrive = eHDD,
        NBMEDIUM_HARDDISK = eHDD,
        MEDIUM_TYPE_LOCAL_DISK = eHDD,
        NBMEDIUM_CD = eCD,
        NBMEDIUM_FTP = eFTP,
        MEDIUM_TYPE_USER_FTP = eFTP,
        NBMEDIUM_ONLINE_STORAGE = eOnlineStorage,
        MEDIUM_TYPE_USER_ONLINE = eOnlineStorage,
        MEDIUM_TYPE_USER_NETWORK = eNetwork,
        /// <summary>
        /// eRemovable and eRemoveable both equal 7. Parsing either name gives the same value, but
        /// ToString may return either spelling.
        /// </summary>
        eRemovable = eRemoveable
    }

    /// <summary>
    /// eNoBackup sits between drive and smart backup at value 7; only append new types after
    /// eFileSmartBackup or stored values will be read as the wrong type.
    /// </summary>
    public enum NBBackupType
    {
        /// <summary>
        /// Values continue past eFileSmartBackup (8) up to NBBackupTypeSaveSet at 24.
        /// </summary>
        eFileNormalBackup,
        eFileIncrementalBackup,
        eFileUpdateBackup,
        eFileDifferentialBackup,
        eDriveNormalBackup,
        eDriveIncrementalBackup,
        eFileSync,
        eNoBackup,
        eFileSmartBackup,
        eFileBackup,
        eBackupToCloud,
        eBackup,
        BACKUP_TYPE_FILE_FOLDER_BACKUP,
        NBBACKUP_ALL,
        NBBACKUP_BACKUPNOW,
        NB_BACKUP_MAIL,
        NB_BACKUP_ONLINE,
        NBBACKUP_TYPE_FILE,
        NBBACKUP_TYPE_DRIVE,
        NBBACKUP_TYPE_FULL,
        /// <summary>
        /// Value 20. It is a different number from the NBBACKUP_INC alias below, which equals
        /// eFileIncrementalBackup (1), so the two incremental names do not compare equal.
        /// </summary>
        NBBACKUP_TYPE_INCREMENTAL,
        NBBACKUP_TYPE_REVERSE_INCREMENTAL,
        NBBACKUP_TYPE_SELF_BACKUP,
        NBBackupTypeLast60Days,
        NBBackupTypeSaveSet,
        /// <summary>
        /// Other spellings of the types above, with the same values.
        /// </summary>
        eFilesAndFoldersNormalBackup = eFileNormalBackup,
        /// <summary>
        /// Aliases take existing values: NBBACKUP_INC is 1, NBBACKUP_DIFF is 3 and BACKUPTYPE_NULL
        /// is 7.
        /// </summary>
        NBBACKUP_INC = eFileIncrementalBackup,
        NBBACKUP_DIFF = eFileDifferentialBackup,
        BACKUPTYPE_NULL = eNoBackup
    }

    /// <summary>
    /// A creatable coclass, so managed code can new it up and fill it before passing it to
    /// SetCollection members. Indexes and the count are 64-bit unsigned values.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64"), ClassInterface((short) 0)]
    public class NBCollectionClass : INBCollection, NBCollection
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern ulong GetCount();
        /// <summary>
        /// Valid indexes run from 0 to GetCount() minus 1. Because the type is ulong, a loop
        /// written as i &gt;= 0 counting down never ends, so iterate upward. The item comes back as
        /// a VARIANT typed dynamic.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern dynamic At([In] ulong uIndex);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Add([MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// Removes by index. When removing several items, go from the highest index down, so an
        /// index taken earlier still points at the same item.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Remove([In] ulong uIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern void Clear();
    }

    /// <summary>
    /// Apart from eNBDeleteNone (0), each value is a distinct power of two, from 1 to 128, so
    /// values can be combined with |. There is no [Flags] attribute, so eNBDeleteHistory |
    /// eNBDeleteContents (3) prints as "3" rather than as names.
    /// </summary>
    public enum NBDeleteType
    {
        eNBDeleteNone = 0,
        eNBDeleteHistory = 1,
        eNBDeleteContents = 2,
        eNBDeleteAllDays = 4,
        eNBDeleteDependents = 8,
        eNBDeleteThisDay = 16,
        NBJobAndHistory = 32,
        DeleteType_WholeJob = 64,
        DeleteType_Backup = 128
    }

    /// <summary>
    /// NB_Dlg_Type_None is 0 and is the default. The other dialog kinds take 1 to 4 in declaration
    /// order.
    /// </summary>
    public enum NBDialogType
    {
        NB_Dlg_Type_None,
        NB_Dlg_Erase_Disc,
        NB_Dlg_Disc_Info,
        NB_Dlg_Ellemex_Express,
        NB_Dlg_Rescue_Agent
    }
}
