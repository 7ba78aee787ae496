/*
 * Keys for IPathListItem collection access, in which only a paths collection, value zero, is
 * defined.
 */
namespace NBEngineLib {
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifierAttribute("BAA3CE76-BD91-4F6F-B863-516D67CCD25A", "NBEngineLib.NB_PATHLIST_ITEM_COLLECTION")]
    public enum NB_PATHLIST_ITEM_COLLECTION {
        
        NB_PATHLIST_ITEM_COLLECTION_PATHS = 0,
    }
}
