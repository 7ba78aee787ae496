/*
 * COM interface over history lists chosen by NBHistoryListType: it fetches and releases a list's
 * collection, deletes job data in an NBDeleteType mode, and imports backups or old metadata
 * through an NBEngine instance.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier]
    [Guid("EF250BB4-B332-42C1-B29A-491107325DDE")]
    public interface IHistoryList
    {
        [DispId(1)]
        bool ReleaseCollection([In] NBHistoryListType eListType);
        [DispId(2)]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)] NBEngine pEngineInterface, [In, MarshalAs(UnmanagedType.Interface)] JobData pData, [In] NBDeleteType eDeleteType);
        [DispId(3)]
        bool ImportOldMetaData([In, MarshalAs(UnmanagedType.Interface)] NBEngine pEngineInterface);

        /// <summary>
        /// Unlike the bool methods, ImportBackUps reports an NB_ERROR_CODE, and vCreateThread
        /// crosses as a VARIANT whose concrete type the caller picks.
        /// </summary>
        [DispId(4)]
        NB_ERROR_CODE ImportBackUps(
            [In, MarshalAs(UnmanagedType.Interface)] NBEngine pEngineInterface, 
            [In] NBHistoryListType eListType,
            [In, MarshalAs(UnmanagedType.Struct)] object vCreateThread
        );
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NBHistoryListType eListType);
    }
}
