using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// COM interface for one drive backup item; the GUID must match the native type library, or the
/// cast from the COM object fails.
/// </summary>
[
	ComImport,
	Guid("AE3EF0E9-8C71-4220-8647-7346397D344E"),
	TypeLibType((short) 4288)
]
public interface IDriveBackupItem
{
	/// <summary>
	/// Returned as dynamic: the application uses the value without a cast, as it could with the
	/// embedded interop types it was built against.
	/// </summary>
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	dynamic GetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType);

	/// <summary>
	/// The value is passed as a VARIANT, so its runtime type must be what the native side expects
	/// for eType.
	/// </summary>
	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NB_DRIVEBACKUPITEM_COLLECTION_TYPE eType);
}
