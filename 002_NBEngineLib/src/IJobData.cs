using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// COM interface for a job's settings, which can be loaded from and saved to a source chosen by
/// READ_DATA_TYPES.
/// </summary>
[
	ComImport,
	Guid("18F3A895-4CE4-4F67-977A-A9869B104484"),
	TypeLibType((short) 4288)
]
public interface IJobData
{
	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType);

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	dynamic GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);

	/// <summary>
	/// The collection crosses as IUnknown; passing a non-COM object fails at marshalling.
	/// </summary>
	[DispId(4)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetCollection(
		[In] NB_JOBDATA_COLLECTION_TYPE eType, 
		[In, MarshalAs(UnmanagedType.IUnknown)] object pCollection
	);

	/// <summary>
	/// Unlike Save, Load returns an engine error code, so failures come back as a value and not
	/// only as a thrown COMException. vReadTree is optional and may be left out.
	/// </summary>
	[DispId(5)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	NB_ERROR_CODE Load(
		[In] READ_DATA_TYPES eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue, 
		[In, MarshalAs(UnmanagedType.Struct)] object vCreateThread,
		[In, Optional, MarshalAs(UnmanagedType.Struct)] object vReadTree
	);

	/// <summary>
	/// Save returns nothing, so native failures surface only as an HRESULT turned into an
	/// exception.
	/// </summary>
	[DispId(6), 
	 MethodImpl(MethodImplOptions.InternalCall)]
	void Save([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

	/// <summary>
	/// The members below come from the newer type library the application was built against;
	/// their DispIds follow on from the ones above.
	/// </summary>
	[DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
	bool IsPopupRestrictionDialog([In] long i64MaxFileSize, [In, MarshalAs(UnmanagedType.BStr)] string bstrPath);

	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType);

	[DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
	void SetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

	[DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	object Abort([In] bool isBlock);

	/// <summary>
	/// Fills the job with the engine's defaults for an online backup (the wizard reads its
	/// filters afterwards).
	/// </summary>
	[DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
	void LoadOnlineDefaultData();
}
