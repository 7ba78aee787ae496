// Stands in for the native folder scanner (a COM server that is not part of this program):
// PathScanner creates this managed class instead, which scans nothing, so a scan ends at once
// and finds no folders.
namespace FolderScannerEngineLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The scanner's coclass interface: "new PathScanner()" creates a PathScannerClass.
    /// </summary>
    [Guid("D2B5F098-9E65-4A9B-93A9-519E46459365")]
    [CoClass(typeof(PathScannerClass))]
    [ComImport()]
    public interface PathScanner : IPathScanner {
    }
    
    /// <summary>
    /// Keeps the settings it is given; a scan ends as soon as it starts, with no folder found.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PathScannerClass : PathScanner {
        
        /// <summary>
        /// The scanner's progress scale runs from 0 to 1000.
        /// </summary>
        private const int ProgressDone = 1000;
        
        private _tagScanSetting setting;
        
        private int minNumMultimediaFiles;
        
        public void SetNumMultimediaFileThreshold(int lMinNumMultimediaFiles) {
            minNumMultimediaFiles = lMinNumMultimediaFiles;
        }
        
        public void InitializeEX(ref _tagScanSetting pSetting) {
            setting = pSetting;
        }
        
        public void StartScanning() {
        }
        
        public void StopScanning() {
        }
        
        public bool IsScanning() {
            return false;
        }
        
        public int GetCurrentProgressValue() {
            return ProgressDone;
        }
        
        /// <summary>
        /// The folders found, as an array of paths.
        /// </summary>
        public object GetFoundMultimediaPaths() {
            return new string[0];
        }
    }
}
