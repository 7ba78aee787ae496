/*
 * Gives access to an engine object's enum-keyed VARIANT properties and collections through COM.
 * GetProperty returns object, so callers cast the result, and GetCollection yields a raw IUnknown
 * to query for the collection interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

[
	ComImport,
	Guid("BF667D81-3B9E-425C-9E6F-2DB0265387AF"),
	TypeLibType((short) 4288)
]
public interface INTFSChangeJournal
{
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
	object GetProperty([In] NB_NTFSCHANGEJOURNAL_PROPERTY_TYPE eType);

	[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty(
		[In] NB_NTFSCHANGEJOURNAL_PROPERTY_TYPE eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue
	);

	[DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_NTFSCHANGEJOURNAL_COLLECTION_TYPE eType);
}
