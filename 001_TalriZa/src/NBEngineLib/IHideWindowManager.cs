/*
 * COM interface that checks for a core window, returns a VARIANT listing running core names,
 * launches the agent app, passes a shutdown byte and shuts down a core named by a BSTR.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("35A30B52-44FA-4A75-87E7-EF72BF16F074")]

    public interface IHideWindowManager
    {
        /// <summary>
        /// UnmanagedType.Error marshals the returned int as an HRESULT-style status code, so
        /// compare it against status codes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [DispId(1)]
        int IsCoreWindowExist();
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetNBCoreWindowExistNameProgressList();
        [return: MarshalAs(UnmanagedType.Error)]
        [DispId(9)]
        int LaunchNBAgentApp();
        [DispId(10)]
        void SetShutData([In] byte pResult);
        [DispId(12)]
        bool ShutDownNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
    }
}
