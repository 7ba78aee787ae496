/*
 * COM interface to an online service: VARIANT properties and IUnknown collections, each keyed by
 * its own enum, plus queries run by NB_ONLINE_QUERY_TYPE.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("CA19EE76-97A2-4AB8-AD8B-105A575DC529")]
    public interface IOnlineService
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_ONLINE_SERVICE_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_ONLINE_SERVICE_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_ONLINE_COLLECTION_TYPE eType);
        /// <summary>
        /// ExecuteQuery returns only a bool, and the error text comes from the separate
        /// GetLastErrorMsg call as a BSTR.
        /// </summary>
        [DispId(5)]
        bool ExecuteQuery([In] NB_ONLINE_QUERY_TYPE eType);
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLastErrorMsg();
    }
}
