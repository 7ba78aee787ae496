/*
 * COM interface exposing a path item as a property bag: GetProperty and SetProperty take an
 * NB_PATH_ITEM_PROPERTY key and exchange values as VARIANTs marshalled to object.
 */
namespace NBEngineLib {
    using System.Runtime.InteropServices;
    
    
    [Guid("A18D5C87-AC24-42F9-958A-223E2ADC3FE6")]
    [TypeIdentifierAttribute()]
    [ComImport()]
    public interface IPathItem {
        
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In()] NB_PATH_ITEM_PROPERTY eType);
        
        [DispId(2)]
        void SetProperty(
                        [In()] NB_PATH_ITEM_PROPERTY eType, 
                        [In()] [MarshalAs(UnmanagedType.Struct)] object vValue);
    }
}
