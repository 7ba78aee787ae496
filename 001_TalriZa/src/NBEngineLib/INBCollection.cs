/*
 * Generic COM collection of VARIANT items indexed by ulong; GetCount and At let callers iterate,
 * while Add, Remove and Clear change its contents in place.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;


    [ComImport, Guid("A39D03B7-92A0-470F-A050-532D736C46DD"), TypeIdentifier]
    public interface INBCollection
    {
        [DispId(1)]
        ulong GetCount();

        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(2)]
        object At([In] ulong uIndex);

        [DispId(3)]
        void Add([In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(4)]
        void Remove([In] ulong uIndex);
        [DispId(5)]
        void Clear();
    }
}
