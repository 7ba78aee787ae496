using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// COM interface for the online service.
/// </summary>
[
	ComImport,
	Guid("CA19EE76-97A2-4AB8-AD8B-105A575DC529"),
	TypeLibType((short) 4288)
]
public interface IOnlineService
{
	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetProperty([In] NB_ONLINE_SERVICE_PROPERTY_TYPE eType);

	[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty(
		[In] NB_ONLINE_SERVICE_PROPERTY_TYPE eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue
	);

	[DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_ONLINE_COLLECTION_TYPE eType);

	[DispId(4)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetCollection(
		[In] NB_ONLINE_COLLECTION_TYPE eType, 
		[In, MarshalAs(UnmanagedType.IUnknown)] object pCollection
	);

	/// <summary>
	/// A false result means the query failed; the text is then read from GetLastErrorMsg.
	/// </summary>
	[DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
	bool ExecuteQuery([In] NB_ONLINE_QUERY_TYPE eType);

	/// <summary>
	/// Holds the message for the most recent failed call, so read it straight after that call.
	/// </summary>
	[DispId(6), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
	string GetLastErrorMsg();
}
