/*
 * Gets and sets enum-keyed properties of an engine object through COM, passing each value as a
 * VARIANT. It has no collection members, so these two methods are its whole surface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

[
	ComImport,
	Guid("CEB90F8A-0E8A-4ADD-A5B9-B48AAD06D205"),
	TypeLibType((short) 4288)
]
public interface IOnlineServiceData
{
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
	object GetProperty([In] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType);

	[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty(
		[In] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vValue
	);
}
