/*
 * Script settings read and written as VARIANT properties keyed by NB_SCRIPT_PROPERTY_TYPE, with
 * the same key used in both directions.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("A2A16A7C-295E-4593-92AB-386972E3F6B7")]

    public interface IScriptInfo
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }
}
