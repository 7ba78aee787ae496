using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// COM interface for a backup profile, using the same property and collection pattern as the other
/// items.
/// </summary>
[
	ComImport,
	Guid("53F80A05-0B2A-4633-A223-0F88D1C84193"),
	TypeLibType((short) 4288)
]
public interface INBProfile
{
	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetProperty([In] NB_PROFILE_PROPERTY_TYPE eType);

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_PROFILE_PROPERTY_TYPE eType, [In] [MarshalAs(UnmanagedType.Struct)] object vValue);

	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_PROFILE_COLLECTION_TYPE eType);

	/// <summary>
	/// Replaces the collection of the given type with the passed IUnknown collection.
	/// </summary>
	[DispId(4)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetCollection(
		[In] NB_PROFILE_COLLECTION_TYPE eType, 
		[In, MarshalAs(UnmanagedType.IUnknown)] object pCollection
	);
}
