/*
 * Pairs a reason's type and value, both returned as VARIANTs; GetType called on an INBReason
 * reference invokes this COM method, not object.GetType.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("C3FE9F3A-E360-4070-B588-C21FC21C4A73"), TypeIdentifier]
    public interface INBReason
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1)]
        object GetType();
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(2)]
        object GetValue();
    }
}
