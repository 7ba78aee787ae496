/*
 * Configures an engine object through COM. Callers set enum-keyed VARIANT properties and IUnknown
 * collections, then start an operation with Execute.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

[
	ComImport,
	Guid("E2AFBEB4-805D-4C5F-8E6C-EF3F6948CE77"),
	TypeLibType((short) 4288)
]
public interface INBRemoteHost
{
	/// <summary>
	/// SetProperty comes first here, at DispId 1. The runtime calls members by their declaration
	/// order in the vtable, so it must stay above GetProperty.
	/// </summary>
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty(
		[In] NB_REMOTE_HOST_PROPERTY_TYPE eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue
	);

	[DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
	object GetProperty([In] NB_REMOTE_HOST_PROPERTY_TYPE eType);

	[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
	void SetCollection(
		[In] NB_REMOTE_HOST_COLLECTION_TYPE eType, 
		[In, MarshalAs(UnmanagedType.IUnknown)] object pCollection
	);

	[DispId(4), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_REMOTE_HOST_COLLECTION_TYPE eType);

	[DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
	void Execute([In] NB_REMOTE_HOST_OPERATION_TYPE eType);
}
