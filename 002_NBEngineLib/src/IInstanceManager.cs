/*
 * Exposes an engine object through COM as an enum-keyed property bag whose values travel as
 * VARIANTs. Enum-selected collections come back as raw IUnknown, which callers must cast to the
 * interface they need.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

[ComImport, TypeLibType(4288), Guid("6FE2DE54-F921-48D8-ABD8-7EF15CC25C84")]
public interface IInstanceManager
{
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
	object GetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType);

	[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty(
		[In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue
	);

	[DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_INSTANCE_MANAGER_COLLECTION_TYPE eType);
}
