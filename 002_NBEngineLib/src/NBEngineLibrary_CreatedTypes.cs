/*
 * Declares the enums that key the engine's property, query and option calls, and managed wrappers
 * for the engine's COM classes. Each wrapper is marked ComImport, so `new` creates the COM object
 * whose CLSID is the class Guid, and each extern InternalCall method is forwarded to that object.
 * Most wrappers follow one pattern: GetProperty and SetProperty move a single VARIANT value chosen
 * by an enum member, and GetCollection hands back a sub-collection that the caller casts to the
 * interface it expects. The classes have no fields, so every value lives in the COM object between
 * calls. Enum numbers cross COM unchanged, so renumbering a member changes which item the engine
 * acts on.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
	/// <summary>
	/// Values run from 0 to 30 without gaps and are passed as eType to
	/// SCSIDeviceInfoClass.GetProperty and SetProperty, so each number selects one property on the
	/// engine side.
	/// </summary>
	public enum NB_SCSIDEVICEINFO_PROPERTY_TYPE
	{
		NB_SCSIDEVICEINFO_PROPERTY_NAME = 0,
		NB_SCSIDEVICEINFO_PROPERTY_HOSTADAPTERNAME = 1,
		NB_SCSIDEVICEINFO_PROPERTY_HOSTADAPTERNUMBER = 2,
		NB_SCSIDEVICEINFO_PROPERTY_DEVICEID = 3,
		NB_SCSIDEVICEINFO_PROPERTY_DEVICETYPE = 4,
		NB_SCSIDEVICEINFO_PROPERTY_DRIVELETTER = 5,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_ALLOWED = 6,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_DAO = 7,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_READ_CD_TEXT = 8,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_VARIABLE_PAUSES_IN_TAO = 9,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_DAO_WRITE_CD_TEXT = 10,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_IMAGE_RECORDER = 11,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_UNDETECTED = 12,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_IDE_BUS = 13,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_SCSI_BUS = 14,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_BUF_UNDERRUN_PROT = 15,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_RESERVED = 16,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_RESERVED2 = 17,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_ALLOW_CHANGE_BOOKTYPE = 18,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_DVDPLUSVR_SUPPORTED = 19,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_OVERBURN_SUPPORTED = 20,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_RESERVED3 = 21,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_BURN_30MM_AT_LEAST = 22,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_RESERVED4 = 23,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_ULTRARAW_96 = 24,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_RESERVED5 = 25,
		NB_SCSIDEVICEINFO_PROPERTY_CAPABILITY_LAYER_JUMP_SUPPORTED = 26,
		NB_SCSIDEVICEINFO_PROPERTY_USED = 27,
		NB_SCSIDEVICEINFO_PROPERTY_WRITEABLE = 28,
		NB_SCSIDEVICEINFO_PROPERTY_ISUSED = 29,
		NB_SCSIDEVICEINFO_PROPERTY_IS_IMAGE_RECORDER = 30
	}

	/// <summary>
	/// XSPEED and KBSPEED expose the same drive speed in two units; the remaining members select it
	/// per media family. They start at 65536, apart from the device info properties.
	/// </summary>
	public enum NB_SCSIDEVICESPEED_PROPERTY_TYPE
	{
		NB_SCSIDEVICESPEED_PROPERTY_XSPEED = 65536,
		NB_SCSIDEVICESPEED_PROPERTY_KBSPEED = 65537,
		NB_SCSIDEVICESPEED_PROPERTY_DVD_SPEED = 65538,
		NB_SCSIDEVICESPEED_PROPERTY_DDCD_SPEED = 65539,
		NB_SCSIDEVICESPEED_PROPERTY_CD_SPEED = 65540,
		NB_SCSIDEVICESPEED_PROPERTY_BLURAY_SPEED = 65541,
		NB_SCSIDEVICESPEED_PROPERTY_HDDVD_SPEED = 65542
	}

	/// <summary>
	/// The single member is 0, which is also default(NB_SEARCH_BACKUP_ITEM_COLLECTION_TYPE), so a
	/// variable that was never assigned still requests the result page.
	/// </summary>
	public enum NB_SEARCH_BACKUP_ITEM_COLLECTION_TYPE
	{
		NB_SEARCH_BACKUP_ITEM_COLLECTION_RESULT_PAGE = 0
	}

	/// <summary>
	/// These keys go only to SearchBackupItemClass.SetProperty. That wrapper has no GetProperty, so
	/// a value set with one of these keys cannot be read back through it.
	/// </summary>
	public enum NB_SEARCH_BACKUP_ITEM_PROPERTY_TYPE
	{
		NB_SEARCH_BACKUP_ITEM_PROPERTY_FILE_NAME = 0,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_JOB_GUID = 1,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_BACKUP_GUID = 2,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_DATETIME_FROM = 3,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_DATETIME_TO = 4,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_DAY = 5,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_DATETIME_MONTH = 6,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_FILE_PROPERTIES = 7,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_BETWEN_DATE = 8,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_SEARCH_ALL = 9,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_FILE_SIZE_TYPE = 10,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_FILE_SIZE = 11,
		NB_SEARCH_BACKUP_ITEM_PROPERTY_FILE_EXTENSION = 12
	}

	/// <summary>
	/// TypeLibType(2) is TypeLibTypeFlags.FCanCreate. With ClassInterfaceType.None no class
	/// interface is generated, so the members are reached through INTFSChangeJournal.
	/// </summary>
	[TypeLibType(2), Guid("5032275B-D9B1-4196-843E-0FC2AA2591A4")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class NTFSChangeJournalClass : INTFSChangeJournal, NTFSChangeJournal
	{
		/// <summary>
		/// MarshalAs Struct makes the native VARIANT arrive as the matching boxed .NET value, such
		/// as int or string. The caller must unbox it to that exact type, because unboxing a boxed
		/// int as long throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_NTFSCHANGEJOURNAL_PROPERTY_TYPE eType);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_NTFSCHANGEJOURNAL_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);

		/// <summary>
		/// The result is a runtime callable wrapper typed only as object. Casting it to an
		/// interface performs QueryInterface, and the cast throws InvalidCastException if the COM
		/// object does not support that interface.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern object GetCollection([In] NB_NTFSCHANGEJOURNAL_COLLECTION_TYPE eType);
	}

	[TypeLibType(2), ClassInterface(ClassInterfaceType.None), ComImport]
	[Guid("CF182870-8EB6-4DF4-B6B6-BD6C254AD7F3")]
	public class OnlineServiceClass : IOnlineService, OnlineService
	{
		/// <summary>
		/// Unlike the object return in NTFSChangeJournalClass, this returns dynamic, so member
		/// access on the result is bound at run time and a wrong guess about the VARIANT's type
		/// fails only when the code runs.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern dynamic GetProperty([In] NB_ONLINE_SERVICE_PROPERTY_TYPE eType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In] NB_ONLINE_SERVICE_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In] NB_ONLINE_COLLECTION_TYPE eType);

		/// <summary>
		/// Any COM-visible object can be passed as IUnknown. The shown code does not restrict which
		/// objects the engine accepts.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetCollection([In] NB_ONLINE_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);

		/// <summary>
		/// Without PreserveSig, a failing HRESULT is raised as an exception, so a false result and
		/// a thrown exception are separate outcomes that callers have to handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		public virtual extern bool ExecuteQuery([In] NB_ONLINE_QUERY_TYPE eType);

		/// <summary>
		/// The interop marshaler copies the BSTR into a managed string and frees the native buffer,
		/// so the caller owns nothing native.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetLastErrorMsg();
	}

	[ClassInterface(ClassInterfaceType.None), ComImport]
	[TypeLibType(2), Guid("ED243787-EFA0-4298-85E4-E523BDBF0BE1")]
	public class OnlineServiceDataClass : IOnlineServiceData, OnlineServiceData
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(1)]
		public virtual extern object GetProperty([In] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
	}

	/// <summary>
	/// eProxyNone is 0, so an unassigned PROXY_SERVER_TYPE field already reads as no proxy.
	/// </summary>
	public enum PROXY_SERVER_TYPE
	{
		eProxyNone = 0,
		eProxyFtp = 1,
		eProxyHttp = 2,
		eProxySocksV4 = 3,
		eProxySocksV4A = 4,
		eProxySocksV5 = 5
	}

	public enum PROXY_TYPE
	{
		eProxyTypeLocal = 0,
		eProxyTypeSystem = 1
	}

	/// <summary>
	/// Initialize, Uninitialize and Initialize2 take no arguments and return bool. These calls and
	/// the drive operations below all act on the same COM object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(2), Guid("0D30097C-0909-4C29-9383-E549956F5667"), ComImport]
	public class PartitionManagerClass : IPartitionManager, PartitionManager
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern bool Initialize();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool Uninitialize();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_PARTITION_MANAGER_PROPERTY_TYPE eType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern void SetProperty([In] NB_PARTITION_MANAGER_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern object GetCollection([In] NB_PARTITION_MANAGER_COLLECTION_TYPE eType);

		/// <summary>
		/// Late-bound IDispatch calls choose methods by DispId, not by declaration order. Here
		/// Create is 6, Delete is 8 and Commit is 7, so moving a declaration is harmless but
		/// editing a DispId redirects calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		[return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
		public virtual extern DRIVE_RESULT Create([In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
		public virtual extern DRIVE_RESULT Delete([In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pIDriveItem, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pIPartitionItem);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
		[DispId(7)]
		public virtual extern DRIVE_RESULT Commit();

		/// <summary>
		/// Takes exactly the three arguments Create does and returns the same DRIVE_RESULT type, so
		/// the same JobData and DriveBackupItem objects can be passed to both.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		[return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
		public virtual extern DRIVE_RESULT CanCreate([In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern bool Initialize2();
	}

	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(2), ComImport, Guid("9BF79345-C431-4B9E-BBF5-32376DD96507")]
	public class PreferencesClass : IPreferences, Preferences
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern dynamic GetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

		/// <summary>
		/// eType has no [In] attribute here, unlike the property methods. For a by-value enum, [In]
		/// is already the default, so the marshaling is the same.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection(NB_PREFERENCES_COLLECTION_TYPE eType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern void SetCollection(NB_PREFERENCES_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Save();
	}

	/// <summary>
	/// Values run from 0 to 24 without gaps. Start and stop requests sit on adjacent numbers: 2 and
	/// 3 for contents processing, 8 and 9 for formatting, 17 and 18 for converting.
	/// </summary>
	public enum QUERY_TYPE
	{
		QUERY_GET_MEDIA_TYPE = 0,
		QUERY_GET_DRIVE_LIST = 1,
		QUERY_START_CONTENTS_PROCESS = 2,
		QUERY_STOP_CONTENTS_PROCESS = 3,
		QUERY_GET_EMAIL_EVENT_DESC = 4,
		QUERY_GET_EMAIL_EVENT_LIST = 5,
		QUERY_IS_DRIVE_LOADED = 6,
		QUERY_IS_VALID_TARGET = 7,
		QUERY_START_FORMATTING = 8,
		QUERY_STOP_FORMATTING = 9,
		QUERY_FORMAT_SIZE = 10,
		QUERY_FORMAT_KB_SIZE = 11,
		QUERY_FORMAT_NUMBER = 12,
		QUERY_GET_CURRENT_CULTURE = 13,
		QUERY_GET_DRIVE_TYPE = 14,
		QUERY_GET_ADVERTISING_URL = 15,
		QUERY_GET_BIU_TEAM_LIST = 16,
		QUERY_START_CONVERTING = 17,
		QUERY_STOP_CONVERTING = 18,
		QUERY_GET_DEVICE_TOTAL_SIZE = 19,
		QUERY_GET_DEVICE_FREE_SIZE = 20,
		QUERY_IS_DRIVERS_INSTALLED = 21,
		QUERY_IS_DRIVERS_USABLE = 22,
		QUERY_GET_NETWORK_DRIVE_LABEL = 23,
		QUERY_START_SERVICE = 24
	}

	/// <summary>
	/// Apart from RD_DEFAULT and the alias at the end, every member is a distinct power of two, so
	/// values combine with bitwise OR and are tested with AND. For example, RD_READ_CONFIG |
	/// RD_READ_CONFIG_FILE_BACKUP gives 4 | 32 = 36. There is no [Flags] attribute, so ToString on
	/// 36 prints "36", not the member names.
	/// </summary>
	public enum READ_DATA_TYPES
	{
		RD_DEFAULT = 0,
		RD_READ_BACKUP_TREE = 1,
		RD_NOT_CHANGE_VERSION = 2,
		RD_READ_CONFIG = 4,
		RD_READ_CONFIG_SMART_BACKUP = 8,
		RD_READ_CONFIG_ONLINE_BACKUP = 16,
		RD_READ_CONFIG_FILE_BACKUP = 32,
		RD_READ_CONFIG_DRIVE_BACKUP = 64,
		RD_READ_CONFIG_RESTORE_FILE = 128,
		RD_READ_CONFIG_SYNC_FILE = 256,
		RD_READ_CONFIG_RESTORE_DRIVE = 512,
		RD_READ_CONFIG_CREATE_FILES = 1024,
		RD_READ_CONFIG_ONLINE_SYNCHRONIZE = 2048,
		RD_WRITE_TEMPLATE_FILE = 4096,
		RD_OPEN_BACKUP_FOR_RESTORE = 8192,
		RD_READ_CONFIG_ONE_CLICK_BACKUP = 16384,
		RD_READ_NO_PARTITION_LIST = 32768,
		RD_READ_CONFIG_BACKUP_SCHEDULE = 65536,
		NBRT_NAME = 131072,
		READ_DATA_FROM_ALL = 262144,
		READ_DATA_FROM_JOBFILE = 524288,
		READ_FROM_MEMORY = 1048576,
		READ_JOB_TYPE_FILE = 2097152,
		READ_TYPE_FILE = 4194304,
		READ_TYPE_JOB = 8388608,
		USERDEFINED_JOBDATA = 16777216,
		/// <summary>
		/// This alias has the same value, 1, as RD_READ_BACKUP_TREE, so testing either bit is the
		/// same test. Enum.GetName on 1 may return either name.
		/// </summary>
		RD_READ_TREEINFO = RD_READ_BACKUP_TREE
	}

    /// <summary>
    /// Exposes the same three-method shape as NTFSChangeJournalClass, but GetProperty returns
    /// dynamic, so results keyed by NB_SCSIDEVICEINFO_PROPERTY_TYPE are bound at run time.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(2), Guid("1B0E49A0-DA54-4DE1-A5FE-38F8C4A5A7F7"), ComImport]
	public class SCSIDeviceInfoClass : ISCSIDeviceInfo, SCSIDeviceInfo
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(1)]
		public virtual extern dynamic GetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(3)]
		public virtual extern object GetCollection([In] NB_SCSIDEVICEINFO_COLLECTION_TYPE eType);
	}

	/// <summary>
	/// Has no GetCollection, so speed values can be reached only one at a time through GetProperty
	/// and SetProperty.
	/// </summary>
	[ComImport, TypeLibType(2), Guid("03AD5291-4D59-47A2-BC85-B8B1F9DA1B62"), ClassInterface(ClassInterfaceType.None)]
	public class SCSIDeviceSpeedClass : ISCSIDeviceSpeed, SCSIDeviceSpeed
	{
		/// <summary>
		/// Returns the VARIANT as a plain object. Whether the value arrives as an integer or a
		/// floating-point type depends on the engine, so callers should convert it rather than
		/// assume a boxed type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void SetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
	}

	/// <summary>
	/// eTypeNone is -1, not 0, so default(SERVER_TYPE) and any field that was never set read as
	/// eTypeFTP. Code must assign eTypeNone explicitly to mean no server.
	/// </summary>
	public enum SERVER_TYPE
	{
		eTypeNone = -1,
		eTypeFTP = 0,
		eTypeImplicitSSL = 1,
		eTypeExplicitSSL = 2,
		eTypeExplicitTLS = 3,
		eTypeSSH = 4,
		eTypeSamba = 5,
		eTypeOnline = 6,
		eTypeHTTP = 7,
		eTypeHTTPS = 8
	}

	/// <summary>
	/// eShutdownNone is 0 and is therefore the default value of the type.
	/// </summary>
	public enum SHUTDOWN_TYPE
	{
		eShutdownNone = 0,
		eShutdownOnSuccess = 1,
		eShutdownAllCases = 2
	}

	public enum STANDARD_FILTER_TYPE
	{
		eStandardFilterTypeNone = 0,
		eStandardFilterTypePictures = 1,
		eStandardFilterTypeWordDocs = 2,
		eStandardFilterTypeMSOfficeDocs = 3,
		eStandardFilterTypePredefList = 4,
		eStandardFilterTypeDocs = 5,
		eStandardFilterTypeMusic = 6,
		eStandardFilterTypeVideos = 7,
		eStandardFilterTypeSysPaths = 8,
		eStandardFilterTypeIncludePaths = 9,
		eStandardFilterTypeApplicatoinData = 10
	}

    [TypeLibType(2), Guid("A0C14B2D-6195-4F88-A45B-92FB6FC0D221"), ClassInterface(ClassInterfaceType.None), ComImport]
	public class ScriptInfoClass : IScriptInfo, ScriptInfo
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
	}

	/// <summary>
	/// eRunBeforeAndAfter is 3, which equals eRunBeforeProcess | eRunAfterProcess (1 | 2). A test
	/// such as (value &amp; eRunAfterProcess) != 0 holds for both 2 and 3, even though the enum
	/// carries no [Flags] attribute.
	/// </summary>
	public enum Script_ExecTime
	{
		eNoScript = 0,
		eRunBeforeProcess = 1,
		eRunAfterProcess = 2,
		eRunBeforeAndAfter = 3
	}

	public enum Script_Type
	{
		eNoScriptType = 0,
		eReadFromFilePath = 1,
		eCompleteScript = 2
	}
	
	/// <summary>
	/// Unlike its siblings, this wrapper has no GetProperty, and ExecuteQuery takes no arguments.
	/// Any query input can therefore come only from values already set on the object through
	/// SetProperty.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(2), Guid("28191C07-EF9B-49D5-8DF4-98697D7A7F96"), ComImport]
	public class SearchBackupItemClass : ISearchBackupItem, SearchBackupItem
	{
		/// <summary>
		/// DispId 1 is SetProperty here, whereas in the other wrappers DispId 1 is GetProperty.
		/// Late-bound callers must not assume a shared numbering across classes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern void SetProperty([In] NB_SEARCH_BACKUP_ITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

		/// <summary>
		/// MarshalAs Interface with the NBCollection return type hands back a typed interface, so
		/// callers need no cast, unlike the IUnknown collections elsewhere.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(2)]
		public virtual extern NBCollection GetCollection([In] NB_SEARCH_BACKUP_ITEM_COLLECTION_TYPE eType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		public virtual extern bool ExecuteQuery();
	}

	/// <summary>
	/// Values rise from IDLE at 0 to TIME_CRITICAL at 5, so numeric comparisons such as priority
	/// &gt;= NB_THREAD_PRIORITY_NORMAL follow the order of the names.
	/// </summary>
	public enum THREAD_PRIORITY
	{
		NB_THREAD_PRIORITY_IDLE = 0,
		NB_THREAD_PRIORITY_LOW = 1,
		NB_THREAD_PRIORITY_NORMAL = 2,
		NB_THREAD_PRIORITY_ABOVE_NORMAL = 3,
		NB_THREAD_PRIORITY_HIGH = 4,
		NB_THREAD_PRIORITY_TIME_CRITICAL = 5
	}

	/// <summary>
	/// Members 0 through 3 each carry two names, an e-prefixed one and a VERIFY_BACKUP_METHOD_ one.
	/// eVerifyWithoutSrc (5) and eSectorBySectorVerify (4) exist only with the e prefix, and
	/// VERIFY_BACKUP_METHOD_USE_SIZE (6) exists only with the long prefix.
	/// </summary>
	public enum VERIFY_BACKUP_METHOD
	{
		eNoneVerify = 0,
		eCRCVerify = 1,
		eModifiedDateVerify = 2,
		eContentsVerify = 3,
		eSectorBySectorVerify = 4,
		eVerifyWithoutSrc = 5,
		VERIFY_BACKUP_METHOD_USE_SIZE = 6,
		/// <summary>
		/// These aliases add no new values, so Enum.GetValues lists 0 through 3 twice, and ToString
		/// on an aliased value may print either name.
		/// </summary>
		VERIFY_BACKUP_METHOD_NONE = eNoneVerify,
		VERIFY_BACKUP_METHOD_USE_CRC = eCRCVerify,
		VERIFY_BACKUP_METHOD_USE_MODIFIED_DATE = eModifiedDateVerify,
		VERIFY_BACKUP_METHOD_COMPARE_FILE_CONTENTS = eContentsVerify
	}

	public enum WizardPage
	{
		/// <summary>
		/// WizardPageNone is 0, so an unassigned WizardPage reads as no page.
		/// </summary>
		WizardPageNone = 0,
		Go_To_Next = 1,
		Backup_FileSourceSelection = 2,
		Backup_TargetSelection = 3,
		Backup_Settings = 4,
		Restore_FileSourceSelection = 5,
		Restore_FileTargetSelection = 6,
		Backup_DriveSourceSelection = 7,
		Restore_DriveSourceSelection = 8,
		Restore_DriveTargetSelection = 9,
		CreateBootableDisc_TargetSelection = 10,
		CreateStandaloneSyncClient_TargetSelection = 11,
		Verify_Backup_SourceSelection = 12,
		CreateSync_FolderSelection = 13,
		CreateSync_Configurations = 14,
		AutoBackup_Options = 15,
		SmartBackup_Status = 16,
		SmartBackup_Target_Information = 17,
		SmartBackup_Settings = 18,
		OnlineBackup_SelectData = 19,
		OnlineBackup_LoginOnlineAccount = 20,
		OnlineBackup_CreateOnlineAccount = 21,
		OnlineBackup_Status = 22,
		OnlineBackup_RestoreContent = 23,
		OnlineBackup_DeleteContent = 24,
		OnlineBackup_SubscriptionSetting = 25,
		TaskSelectionPage = 26,
		Restore_SourceSelection = 27,
		Restore_TargetSelection = 28,
		NBWIZ_PAGE_DRIVERESTORE_PARTITION_DETAILS = 29,
		WIZARDPAGE_FILE_SOURCE_SELECTION = 30,
		WIZARDPAGE_DESTINATION_SELECTION = 31,
		// Pages of the application itself, which the engine never names.
		Waiting = 32,
		/// <summary>
		/// Values 33 to 36 continue the numbering directly after Waiting, so inserting a member
		/// before them would shift every later number.
		/// </summary>
		SmartPhone_Backup = 33,
		SmartPhone_APP_Installation = 34,
		Upgrade_Plans = 35,
		Upgrade_CleverBridge = 36
	}

	/// <summary>
	/// Values 0 to 33 run without gaps. Members from 31 on continue the sequence, so adding an
	/// engine wizard type means appending after NaviTo rather than inserting in the middle.
	/// </summary>
	public enum WizardType
	{
		WizardTypeNone = 0,
		TaskSelection = 1,
		AutoBackup = 2,
		Backup_File = 3,
		Backup_Categories = 4,
		Backup_Drive = 5,
		Cloning = 6,
		Sync_CreateNew = 7,
		Restore_Drive = 8,
		Backup_System = 9,
		Restore_File = 10,
		Restore_System = 11,
		Create_BootableDisc = 12,
		CreateStandaloneSyncClient = 13,
		VerifyBackup = 14,
		Restore_FileAndDrive = 15,
		Manage_Backup = 16,
		StartLiveBackup = 17,
		FILES = 18,
		DRIVE_IMAGE = 19,
		BackupSetup = 20,
		ImportFromHistory = 21,
		ImportSaveSet = 22,
		WIZARD_PCTRANSFER = 23,
		WIZARD_REMOTE_SETUP = 24,
		WIZARD_RESTORE_PARTITIONIMAGE_SELECTION = 25,
		Backup_Data = 26,
		Backup_Sync = 27,
		JobWizard = 28,
		JobWizardOnlineBackup = 29,
		MiscellaneousBackup = 30,
		// Wizards of the application itself, which the engine never names.
		Backup_SmartPhone = 31,
		Upgrade = 32,
		NaviTo = 33,
		/// <summary>
		/// None is an alias of WizardTypeNone with value 0. Comparisons treat the two names as
		/// equal, and Enum.GetName on 0 may return either name.
		/// </summary>
		None = WizardTypeNone
	}
}
