/*
 * Property keys that IPathListItem.GetProperty and SetProperty take.
 */
namespace NBEngineLib {
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifierAttribute("BAA3CE76-BD91-4F6F-B863-516D67CCD25A", "NBEngineLib.NB_PATHLIST_ITEM_PROPERTY")]
    public enum NB_PATHLIST_ITEM_PROPERTY {
        
        /// <summary>
        /// BEGIN (0) and END (5) sit at either end of the four named keys, which have values 1
        /// through 4.
        /// </summary>
        NB_PATHLIST_ITEM_PROPERTY_BEGIN = 0,
        
        NB_PATHLIST_ITEM_PROPERTY_TYPE = 1,
        
        NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT = 2,
        
        NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED = 3,
        
        NB_PATHLIST_ITEM_PROPERTY_FILTER_NAME = 4,
        
        NB_PATHLIST_ITEM_PROPERTY_END = 5,
    }
}
