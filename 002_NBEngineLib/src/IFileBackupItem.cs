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
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	object GetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType);

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

	/// <summary>
	/// Returns a raw IUnknown; cast it to INBCollection before use.
	/// </summary>
	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
}
