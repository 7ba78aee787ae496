using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// Root engine interface; InitInstance must run before other calls and ExitInstance after the last.
/// </summary>
[
	ComImport,
	Guid("1EF52FDB-1959-481A-A417-B238E49F332B"),
	TypeLibType((short) 4288)
]
public interface INBEngine
{
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	bool InitInstance();

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	bool ExitInstance();

	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetProperty([In] NB_ENGINE_PROPERTY_TYPE eType);

	[DispId(4)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_ENGINE_PROPERTY_TYPE eType, [In] [MarshalAs(UnmanagedType.Struct)] object vValue);

	[DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_ENGINE_COLLECTION_TYPE eType);

	[DispId(6)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetSCSIDevicesInfo();

	/// <summary>
	/// Checks a licence limit against a usage type before a feature is offered.
	/// </summary>
	[DispId(7)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	bool IsFeatureAllowed(
		[In] NB_LICENSE_LIMITATION_TYPE eLimitationType, 
		[In] NB_FEATURE_USAGE_TYPE eUsageType
	);

	[DispId(8)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetDrivesInfo();

	/// <summary>
	/// LoadDrivesInfo presumably has to run before GetDrivesInfo returns current data.
	/// </summary>
	[DispId(9)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	bool LoadDrivesInfo();

	[DispId(10)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string LoadString([In] NBRES_RESID eID);

	/// <summary>
	/// The window handle crosses as a 64-bit value, so a managed IntPtr must be widened to ulong.
	/// </summary>
	[DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
	void ShowMainWindow([In] ulong hMainWnd, [In] bool bShow);

	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(12)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic ExecuteQuery([In] QUERY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vParam);

	/// <summary>
	/// Both strings are in and out BStrs; pass initialised variables, and read results after the
	/// call.
	/// </summary>
	[DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
	void GetLinkID(
		[In] WebLinkId eType, 
		[In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrURL, 
		[In, Out, MarshalAs(UnmanagedType.BStr)]ref string pbstrMsg
	);

	[DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
	void ShowDialog([In] NBDialogType eType);

	/// <summary>
	/// Starts a process for the given job data; the return reports whether it started.
	/// </summary>
	[DispId(15), 
	 MethodImpl(MethodImplOptions.InternalCall)]
	bool CreateProcess([In, MarshalAs(UnmanagedType.Interface)] JobData pData);

	/// <summary>
	/// The members below come from the newer type library the application was built against;
	/// their DispIds follow on from the ones above.
	/// </summary>
	[DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetDriveList([In, MarshalAs(UnmanagedType.IUnknown)] object pDriveCollection, [In] long i64FileSize);

	[DispId(17), MethodImpl(MethodImplOptions.InternalCall)]
	bool IsNetworkAlive([In] int hWnd);

	[DispId(18), MethodImpl(MethodImplOptions.InternalCall)]
	void ShowGettingStartted([In] int nType, [In] int hWnd);

	/// <summary>
	/// Like GetCollection, with a VARIANT that narrows the collection (for example a PATHLIST_TYPE).
	/// </summary>
	[DispId(19), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection2([In] NB_ENGINE_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vParam);

	[DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetUPnPDevicesInfo();
}
