/*
 * Sequential, 4-byte-packed struct passed by reference to IPathScanner.InitializeEX, in which each
 * field is a 32-bit int flag.
 */
namespace FolderScannerEngineLib {
    using System.Runtime.InteropServices;
    
    
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    [System.Runtime.InteropServices.GuidAttribute("488C0145-ACB8-484E-B8F0-872B8A06DECF")]
    [TypeIdentifierAttribute("5ADF0E4A-F3EF-409C-ACAD-E7FB6035CF5F", "FolderScannerEngineLib._tagScanSetting")]
    public struct _tagScanSetting {
        
        /// <summary>
        /// All nine fields are ints, so the struct is nine 4-byte fields, 36 bytes in total, with
        /// no padding under Pack=4.
        /// </summary>
        public int bScanRemovableHardDisc;
        
        public int bScanRemovable;
        
        public int bScanNetwork;
        
        public int bAddWindowsLibrary;
        
        public int bIgnoreSmallFiles;
        
        public int bNeedScanImage;
        
        public int bNeedScanVideo;
        
        public int bNeedScanMusic;
        
        public int bNeedScanDocument;
    }
}
