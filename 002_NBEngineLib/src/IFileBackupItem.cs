using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// COM interface for one file backup item; the GUID must match the native registration for casts to
/// succeed.
/// </summary>
[
	ComImport,
	Guid("8BA9D051-172D-42EF-9CD3-D77D921B5AF8"),
	TypeLibType((short) 4288)
]
public interface IFileBackupItem
{
	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType);

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

	/// <summary>
	/// Returns a raw IUnknown; cast it to INBCollection before use.
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	dynamic GetCollection([In] NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
}
