/*
 * Application preferences as VARIANT properties and IUnknown collections, each read and replaced
 * through the same enum key, with Save as a separate call.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("D91E1B11-8DB7-49A8-BC24-3ABF0E332E29")]
    public interface IPreferences
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1)]
        object GetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(3)]
        object GetCollection(NB_PREFERENCES_COLLECTION_TYPE eType);
        [DispId(4)]
        void SetCollection(NB_PREFERENCES_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);

        /// <summary>
        /// Save takes no arguments and returns nothing, so under default COM interop a failing
        /// HRESULT surfaces only as a COMException.
        /// </summary>
        [DispId(5)]
        void Save();
    }
}
