/*
 * Binds managed code to a COM object by the IID in the Guid attribute. The runtime supplies every
 * body, so each call passes through interop, and a failing HRESULT surfaces as a COMException
 * rather than as a return value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

[
	ComImport,
	Guid("35A30B52-44FA-4A75-87E7-EF72BF16F074"),
	TypeLibType((short) 4288)
]
public interface IHideWindowManager
{
	/// <summary>
	/// The int is the call's return value, typed as an SCODE. A failed call still throws instead,
	/// so this value does not report that failure.
	/// </summary>
	[DispId(1)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Error)]
	int IsCoreWindowExist();

	[DispId(2)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Error)]
	int IsAgentWindowExist();

	[DispId(3)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Error)]
	int IsClientWindowExist();

	[DispId(4)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Error)]
	int IsStartSmartWindowExist();

	[DispId(5)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	int ReadProcessBarStatus();

	[DispId(6)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	object GetNBCoreWindowExistNameProgressList();

	[DispId(7)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void ShowCurRuningNBCore([In][MarshalAs(UnmanagedType.BStr)] string pValue);

	/// <summary>
	/// The job name travels as a BSTR, and the marshaler converts the COM boolean result to a bool.
	/// </summary>
	[DispId(8)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	bool StopRunningJob([In][MarshalAs(UnmanagedType.BStr)] string pValue);

	[DispId(9)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Error)]
	int LaunchNBAgentApp();

	[DispId(10)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetShutAutoBackData([In] byte pResult);

	[DispId(11)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	byte GetShutAutoBackData();
}
