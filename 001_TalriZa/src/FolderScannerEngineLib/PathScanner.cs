// The program's own folder scanner, in place of the native one (a COM server that is not part of
// this program): PathScanner creates this managed class, which walks the drives on a background
// thread and finds the folders that hold files of the checked categories. Images, audio and video
// are told by the extensions of TalriZa.MediaLib.MediaLibrary; documents by those the page's file
// sums use (Ellemex.Framework.SmmBasics.StandardFileExtensions).
namespace FolderScannerEngineLib {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Ellemex.Framework.SmmBasics;
    using TalriZa.MediaLib;
    
    
    /// <summary>
    /// The scanner's coclass interface: "new PathScanner()" creates a PathScannerClass.
    /// </summary>
    [Guid("D2B5F098-9E65-4A9B-93A9-519E46459365")]
    [CoClass(typeof(PathScannerClass))]
    [ComImport()]
    public interface PathScanner : IPathScanner {
    }
    
    /// <summary>
    /// Walks the Windows libraries (when asked) and the fixed drives (removable and network drives
    /// when their flags are set), skipping folders it cannot read and links (reparse points), and
    /// counts in each folder the files of the checked categories.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PathScannerClass : PathScanner {
        
        /// <summary>
        /// With "ignore small files" set, files under this size (bytes) are not counted.
        /// </summary>
        private const long SmallFileSize = 10 * 1024;
        
        /// <summary>
        /// The scanner's progress scale runs from 0 to 1000.
        /// </summary>
        private const int ProgressDone = 1000;
        
        private _tagScanSetting setting;
        
        private int minNumMultimediaFiles;
        
        private Thread scanThread;
        
        private volatile bool stopRequested;
        
        private volatile int progress;
        
        private List<string> foundPaths = new List<string>();
        
        public void SetNumMultimediaFileThreshold(int lMinNumMultimediaFiles) {
            minNumMultimediaFiles = lMinNumMultimediaFiles;
        }
        
        public void InitializeEX(ref _tagScanSetting pSetting) {
            setting = pSetting;
        }
        
        public void StartScanning() {
            StopScanning();
            stopRequested = false;
            progress = 0;
            foundPaths = new List<string>();
            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            scanThread.Start();
        }
        
        /// <summary>
        /// Returns once the scan has ended; the folders found so far are kept.
        /// </summary>
        public void StopScanning() {
            stopRequested = true;
            if (scanThread != null) {
                scanThread.Join();
            }
        }
        
        public bool IsScanning() {
            return scanThread != null && scanThread.IsAlive;
        }
        
        public int GetCurrentProgressValue() {
            return progress;
        }
        
        /// <summary>
        /// The folders found, as an array of paths.
        /// </summary>
        public object GetFoundMultimediaPaths() {
            return foundPaths.ToArray();
        }
        
        private void Scan() {
            HashSet<string> extensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (setting.bNeedScanImage != 0) {
                extensions.UnionWith(MediaLibrary.Instance.GetExtensionsOfCategory(CategoryType.Image));
            }
            if (setting.bNeedScanMusic != 0) {
                extensions.UnionWith(MediaLibrary.Instance.GetExtensionsOfCategory(CategoryType.Audio));
            }
            if (setting.bNeedScanVideo != 0) {
                extensions.UnionWith(MediaLibrary.Instance.GetExtensionsOfCategory(CategoryType.Video));
            }
            if (setting.bNeedScanDocument != 0) {
                extensions.UnionWith(StandardFileExtensions.GetDocumentExtensions());
            }
            
            List<string> roots = new List<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                if (drive.DriveType == DriveType.Fixed
                        || (drive.DriveType == DriveType.Removable && setting.bScanRemovable != 0)
                        || (drive.DriveType == DriveType.Network && setting.bScanNetwork != 0)) {
                    roots.Add(drive.RootDirectory.FullName);
                }
            }
            // A library on a drive that is walked anyway is not walked twice.
            if (setting.bAddWindowsLibrary != 0) {
                foreach (Environment.SpecialFolder library in new[] { Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.MyVideos }) {
                    string path = Environment.GetFolderPath(library);
                    if (Directory.Exists(path) && !roots.Exists(root => path.StartsWith(root, StringComparison.OrdinalIgnoreCase))) {
                        roots.Add(path);
                    }
                }
            }
            
            // Progress moves on as each top folder of each root is done.
            for (int i = 0; i < roots.Count && !stopRequested; i++) {
                DirectoryInfo[] topFolders = ScanFolder(new DirectoryInfo(roots[i]), extensions);
                for (int j = 0; j < topFolders.Length && !stopRequested; j++) {
                    Stack<DirectoryInfo> folders = new Stack<DirectoryInfo>();
                    folders.Push(topFolders[j]);
                    while (folders.Count > 0 && !stopRequested) {
                        foreach (DirectoryInfo subFolder in ScanFolder(folders.Pop(), extensions)) {
                            folders.Push(subFolder);
                        }
                    }
                    progress = (int)((i + (j + 1) / (double)topFolders.Length) * ProgressDone / roots.Count);
                }
            }
            progress = ProgressDone;
        }
        
        /// <summary>
        /// Keeps the folder when its files of the checked categories reach the threshold, and
        /// returns its subfolders that are no links. A folder that cannot be read has none.
        /// </summary>
        private DirectoryInfo[] ScanFolder(DirectoryInfo folder, HashSet<string> extensions) {
            try {
                int count = 0;
                foreach (FileInfo file in folder.GetFiles()) {
                    if (extensions.Contains(file.Extension) && (setting.bIgnoreSmallFiles == 0 || file.Length >= SmallFileSize)) {
                        count++;
                    }
                }
                if (count >= minNumMultimediaFiles) {
                    foundPaths.Add(folder.FullName);
                }
                return Array.FindAll(folder.GetDirectories(), subFolder => (subFolder.Attributes & FileAttributes.ReparsePoint) == 0);
            }
            catch (UnauthorizedAccessException) {
                return new DirectoryInfo[0];
            }
            catch (IOException) {
                return new DirectoryInfo[0];
            }
        }
    }
}
