/*
 * COM interface, identified by its GUID, to a path scanning engine: settings go in through
 * InitializeEX and a minimum multimedia file count, and scanning is started, stopped, checked and
 * tracked by an integer progress value.
 */
namespace FolderScannerEngineLib {
    using System.Runtime.InteropServices;
    
    
    [Guid("D2B5F098-9E65-4A9B-93A9-519E46459365")]
    [TypeIdentifierAttribute()]
    [ComImport()]
    public interface IPathScanner {
        
        [DispId(2)]
        void SetNumMultimediaFileThreshold(
                        [In()] int lMinNumMultimediaFiles);
        
        [DispId(3)]
        void StartScanning();
        
        [DispId(4)]
        void StopScanning();
        
        [DispId(5)]
        bool IsScanning();
        
        [DispId(6)]
        int GetCurrentProgressValue();
        
        /// <summary>
        /// Found paths come back as a VARIANT mapped to object, so callers must cast it.
        /// </summary>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetFoundMultimediaPaths();
        
        [DispId(9)]
        void InitializeEX([In()] ref _tagScanSetting pSetting);
    }
}
