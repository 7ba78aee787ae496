/*
 * Property keys that IPathItem.GetProperty and SetProperty take, numbered consecutively from zero.
 */
namespace NBEngineLib {
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifierAttribute("BAA3CE76-BD91-4F6F-B863-516D67CCD25A", "NBEngineLib.NB_PATH_ITEM_PROPERTY")]
    public enum NB_PATH_ITEM_PROPERTY {
        
        /// <summary>
        /// BEGIN (0) and END (7) lie at either end of the six named keys, which have values 1
        /// through 6.
        /// </summary>
        NB_PATH_ITEM_PROPERTY_BEGIN = 0,
        
        NB_PATH_ITEM_PROPERTY_NAME = 1,
        
        NB_PATH_ITEM_PROPERTY_DEVICE_UID = 2,
        
        NB_PATH_ITEM_PROPERTY_PATH = 3,
        
        NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER = 4,
        
        NB_PATH_ITEM_PROPERTY_SYMBOLIC_LINK = 5,
        
        NB_PATH_ITEM_PROPERTY_MEDIUM_TYPE = 6,
        
        NB_PATH_ITEM_PROPERTY_END = 7,
    }
}
