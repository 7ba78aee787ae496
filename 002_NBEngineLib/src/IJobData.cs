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
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	object GetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType);

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);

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
	/// only as a thrown COMException.
	/// </summary>
	[DispId(5)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	NB_ERROR_CODE Load(
		[In] READ_DATA_TYPES eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue, 
		[In, MarshalAs(UnmanagedType.Struct)] object vCreateThread
	);

	/// <summary>
	/// Save returns nothing, so native failures surface only as an HRESULT turned into an
	/// exception.
	/// </summary>
	[DispId(6), 
	 MethodImpl(MethodImplOptions.InternalCall)]
	void Save([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
}
