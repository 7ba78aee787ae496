using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib;

/// <summary>
/// Paged access to job history; InitSource must succeed before GetPage or Delete are used.
/// </summary>
[
	ComImport,
	Guid("EF250BB4-B332-42C1-B29A-491107325DDE"),
	TypeLibType((short) 4288)
]
public interface IHistoryList
{
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
	bool InitSource([In] NBHistoryListType eListType);

	[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
	bool UnInitSource();

	/// <summary>
	/// Page number is unsigned, so negative values cannot be passed.
	/// </summary>
	[DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
	object GetPage([In] uint ulPageNumber);

	/// <summary>
	/// Takes the engine and job data as COM interfaces; both must be live objects.
	/// </summary>
	[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
	bool Delete(
		[In][MarshalAs(UnmanagedType.Interface)] NBEngine pEngineInterface, 
		[In][MarshalAs(UnmanagedType.Interface)] JobData pData, 
		[In] NBDeleteType eDeleteType
	);

	/// <summary>
	/// The newer type library has another layout under the same IID (ReleaseCollection 1, Delete 2,
	/// ImportBackUps 4, GetCollection 5); the application calls members of both, so both are here.
	/// </summary>
	[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
	bool ReleaseCollection([In] NBHistoryListType eListType);

	/// <summary>
	/// Failure comes back as the error code; the thread option travels as a VARIANT.
	/// </summary>
	[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
	NB_ERROR_CODE ImportBackUps(
		[In][MarshalAs(UnmanagedType.Interface)] NBEngine pEngineInterface, 
		[In] NBHistoryListType eListType, 
		[In, MarshalAs(UnmanagedType.Struct)] object vCreateThread
	);

	[DispId(5), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
	object GetCollection([In] NBHistoryListType eListType);
}
