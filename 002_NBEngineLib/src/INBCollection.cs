using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// Generic native collection; items are VARIANTs, so callers must cast each item from At.
/// </summary>
[
	ComImport,
	Guid("A39D03B7-92A0-470F-A050-532D736C46DD"),
	TypeLibType((short) 4288)
]
public interface INBCollection
{
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	ulong GetCount();

	/// <summary>
	/// The index is a 64-bit unsigned value; it should stay below GetCount.
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic At([In] ulong uIndex);

	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Add([In] [MarshalAs(UnmanagedType.Struct)] object vValue);

	/// <summary>
	/// Removing an index probably shifts the later items.
	/// </summary>
	[DispId(4)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Remove([In] ulong uIndex);

	[DispId(5)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Clear();
}
