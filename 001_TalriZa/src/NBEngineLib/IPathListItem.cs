/*
 * COM interface for a path list item with two access channels: scalar properties keyed by
 * NB_PATHLIST_ITEM_PROPERTY travel as VARIANTs, while collections keyed by
 * NB_PATHLIST_ITEM_COLLECTION travel as IUnknown pointers.
 */
namespace NBEngineLib {
    using System.Runtime.InteropServices;
    
    
    [Guid("E4EF3EF0-D008-4617-910F-A3053FAB0104")]
    [TypeIdentifierAttribute()]
    [ComImport()]
    public interface IPathListItem {
        
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In()] NB_PATHLIST_ITEM_PROPERTY eType);
        
        [DispId(2)]
        void SetProperty(
                        [In()] NB_PATHLIST_ITEM_PROPERTY eType, 
                        [In()] [MarshalAs(UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        /// The IUnknown arrives as a plain object, so callers must cast it to the COM interface
        /// they expect.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In()] NB_PATHLIST_ITEM_COLLECTION eType);
        
        [DispId(4)]
        void SetCollection(
                        [In()] NB_PATHLIST_ITEM_COLLECTION eType, 
                        [In()] [MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }
}
