/*
 * Kinds of path list: UnKnown is -1, Custom is 0, and the named categories Personal through
 * AllLocalFiles run from 1 to 6.
 */
namespace NBEngineLib {
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifierAttribute("BAA3CE76-BD91-4F6F-B863-516D67CCD25A", "NBEngineLib.PATHLIST_TYPE")]
    public enum PATHLIST_TYPE {
        
        UnKnown = -1,
        
        Custom = 0,
        
        Personal = 1,
        
        Documents = 2,
        
        Music = 3,
        
        Images = 4,
        
        Videos = 5,
        
        AllLocalFiles = 6,
    }
}
