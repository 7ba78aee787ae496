/*
 * Keeps a running size-and-type summary of files and folders that callers add to or subtract from
 * a selection, and reports the totals through the FolderScanCompleted event. AddFile and
 * RemoveFile can be called on any thread. If a path's result is already cached, they file it at
 * once in an added or removed map; otherwise they queue a ScanFolder for a worker thread, and in
 * both cases they prune entries nested under the path. The worker, started by the constructor,
 * pops the queue, walks the directory tree, caches each result and files it on the added or
 * removed side. The maps, the queue and the current scan are all guarded by locking the queue
 * list, and new work is signalled through a manual-reset event. Reports subtract removed totals
 * from added totals and are throttled to one a second, except the final report sent each time the
 * queue runs dry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Ellemex.Framework.SmmBasics;

namespace ZennoRo.SumFiles
{
    /// <summary>
    /// The constructor starts the worker thread, so Dispose or Destory has to be called to stop it.
    /// </summary>
    public class SumFilesImpl : ISumFiles, IDisposable
    {
        /// <summary>
        /// Each holds a lowercase, semicolon-delimited extension list built by InitSuffixArray.
        /// Starting empty keeps GetMediaType's IndexOf lookups valid, returning Others, when a
        /// provider returns null.
        /// </summary>
        private string _photoSuffixArray = string.Empty;
        private string _musicSuffixArray = string.Empty;
        private string _videoSuffixArray = string.Empty;
        private string _documentSuffixArray = string.Empty;

        /// <summary>
        /// Folders that IsExcludedPath skips during scans, together with everything under them;
        /// filled once in Init.
        /// </summary>
        private List<string> _excludedFolderList;

        /// <summary>
        /// One pending or running scan request. Caller threads set IsCanceled while the worker is
        /// mid-scan, and Scan polls it between files and subfolders to stop early without caching a
        /// partial result.
        /// </summary>
        private class ScanFolder
        {
            bool _isCanceled;

            public string FolderPath { get; set; }

            public string FolderPathLower { get; set; }

            public bool IsCanceled
            {
                get { return _isCanceled; }
                set { _isCanceled = value; }
            }

            /// <summary>
            /// True sends the result to the added map and false to the removed map; it also decides
            /// which side OnFolderScanCompleted adds the partial SumInfo to.
            /// </summary>
            public bool IsAdd { get; set;}

            /// <summary>
            /// Set by ScanOneFolder before it walks the tree, so progress reports can include the
            /// running totals of the folder being scanned.
            /// </summary>
            public SumaryInfo SumInfo { get; set;}
        }
#region member variables
        /// <summary>
        /// Lowercase path to summary for the current selection. AddFile drops the descendants of a
        /// new key and skips a path that already sits under an existing key.
        /// </summary>
        IDictionary<string, SumaryInfo> _addFolderDic = new Dictionary<string, SumaryInfo>();
        /// <summary>
        /// Lowercase path to summary for items subtracted from the selection. RemoveFile only
        /// accepts paths inside the added area, and CheckRemoveList drops entries that no added
        /// path covers any more.
        /// </summary>
        IDictionary<string, SumaryInfo> _removedFolderDic = new Dictionary<string, SumaryInfo>();
        /// <summary>
        /// Every scan result keyed by lowercase path, including each immediate subfolder of a
        /// scanned folder. Nothing ever removes entries, not even Reset, so adding or removing a
        /// path that was seen before skips the disk walk.
        /// </summary>
        IDictionary<string, SumaryInfo> _cachedFolderDic = new Dictionary<string, SumaryInfo>();
        /// <summary>
        /// Set by UnInitialize to make DispatchTask leave both of its loops.
        /// </summary>
        bool _isExit;
        Thread _scanThread;
        /// <summary>
        /// Manual-reset signal that wakes the worker. AddFile, RemoveFile, the empty-list cases,
        /// ForceCheck and UnInitialize set it, and DispatchTask resets it after each wake-up.
        /// </summary>
        ManualResetEvent _scanEvent = new ManualResetEvent(false);
        /// <summary>
        /// FIFO queue of pending scans; it is also the lock object for all shared state in the
        /// class.
        /// </summary>
        List<ScanFolder> _scanFolderList = new List<ScanFolder>();
        /// <summary>
        /// The request DoWork is running, or null when the worker is idle. Other threads read it
        /// under the lock to cancel it or to include its partial totals in a report.
        /// </summary>
        ScanFolder _curScanFolder;
        /// <summary>
        /// Time of the last report. Because it starts at construction time, a non-final report
        /// during the first second is dropped.
        /// </summary>
        DateTime _lastUpdateDateTime = DateTime.Now;
        TimeSpan _oneSecond = new TimeSpan(0, 0, 1);
#endregion
#region constructor & destructor
        public SumFilesImpl()
        {
            Init();
        }
#endregion

#region IFoldersSummary Members

        /// <summary>
        /// Add Files to the Folders Summary, when summary is complete , OnFolderScanCompleted will be fired.
        /// </summary>
        public void AddFiles(IList<string> fileOrFolderList)
        {
            // A null or empty list changes nothing but still wakes the worker; if the worker is
            // idle, it then sends a final report.
            if(fileOrFolderList == null || fileOrFolderList.Count == 0)
            {
                _scanEvent.Set();
                return;
            }
            // Holding the lock for the whole list keeps DoWork from popping a request halfway
            // through the batch. AddFile takes the same lock again, which Monitor allows on the
            // same thread.
            lock (_scanFolderList)
            {
                foreach(string oneFile in fileOrFolderList)
                {
                    AddFile(oneFile);
                }
            }
        }

        public void AddFile(string fileOrFolder)
        {
            Trace.WriteLine("AddFile:" + fileOrFolder);
            if (string.IsNullOrEmpty(fileOrFolder))
                return;
            // The lowercase form is the key for every map and for matching queue entries;
            // FolderPath keeps the original case for disk access and reporting.
            string folderLwr = fileOrFolder.ToLower();
            lock (_scanFolderList)
            {
                // Both checks run before anything is inserted. The first also takes the path out
                // of the removed map and drops a queued removal or cancels a running removal of
                // the same path. The second rejects a path that an added ancestor already covers.
                bool isSamePathAbsent = CheckSamePathWithAddMode(folderLwr);
                bool isParentCheckSucceed = CheckParentPathWithAddMode(folderLwr);
                // Example: with C:\a already added, adding C:\a\b passes the same-path check but
                // fails the parent check, so nothing is queued. Adding C:\a again fails the
                // same-path check because its key already exists.
                if(isSamePathAbsent)
                {
                    if (isParentCheckSucceed)
                    {
                        // A cached result is filed at once without a scan; otherwise the worker
                        // scans the path later and ScanOneFolder fills the added map.
                        if (_cachedFolderDic.ContainsKey(folderLwr))
                        {
                            if (!_addFolderDic.ContainsKey(folderLwr))
                                _addFolderDic.Add(folderLwr, _cachedFolderDic[folderLwr]);
                        }
                        else
                        {
                            // Add folder to wait list.
                            ScanFolder tmpScanFolder = new ScanFolder();
                            tmpScanFolder.FolderPath = fileOrFolder;
                            tmpScanFolder.FolderPathLower = folderLwr;
                            tmpScanFolder.IsAdd = true;
                            _scanFolderList.Add(tmpScanFolder);
                        }
                    }
                }
                // This runs even when the path was rejected above. Adding a folder therefore
                // discards added, removed and queued entries beneath it and cancels a running scan
                // of a descendant.
                RemoveSubFolder(folderLwr);
            }
            // Throttled progress report on the caller's thread, then the worker is woken. It
            // either scans the queue or, if nothing is queued, prunes the removed map and sends a
            // final report.
            OnFolderScanCompleted(false);
            _scanEvent.Set();
        }

        private void Dump()
        {

        }

        /// <summary>
        /// Prepares the maps for adding folderLwr and returns whether it should be added. An
        /// existing added key makes the answer false, unless a queued or running add of the same
        /// path sets it back to true.
        /// </summary>
        private bool CheckSamePathWithAddMode(string folderLwr)
        {
            bool isSamePathAdd = false;
            // Adding a path undoes an earlier removal of exactly that path.
            if (_removedFolderDic.ContainsKey(folderLwr))
                _removedFolderDic.Remove(folderLwr);

            if (!_addFolderDic.ContainsKey(folderLwr))
                isSamePathAdd = true;

            // A queued removal of the same path is dropped, while a queued add leaves the answer
            // true.
            var folder = GetScanListFolder(folderLwr);
            if (folder != null)
            {
                if (!folder.IsAdd)
                    _scanFolderList.Remove(folder);
                else
                    isSamePathAdd = true;
            }

            // The comparison is case-insensitive because it uses the original-case FolderPath
            // rather than FolderPathLower. A running removal of the path is canceled.
            if(_curScanFolder != null)
            {
                if (string.Compare(_curScanFolder.FolderPath, folderLwr, true) == 0)
                {
                    if(_curScanFolder.IsAdd)
                        isSamePathAdd = true;
                    else
                        _curScanFolder.IsCanceled = true;
                }
            }
            return isSamePathAdd;
        }

        /// <summary>
        /// True when folderLwr equals or lies under an added key, a queued path of either mode, or
        /// the path now being scanned. RemoveFile ignores any path outside this area.
        /// </summary>
        private bool IsFolderInAddFolder(string folderLwr)
        {
            bool isInAddFolderArea = false;
            foreach (var addFolderLwr in _addFolderDic.Keys)
            {
                if (CommonDefine.IsDirEqual(addFolderLwr, folderLwr) || CommonDefine.IsSubDir(addFolderLwr, folderLwr))
                {
                    isInAddFolderArea = true;
                    break;
                }
            }
            if (!isInAddFolderArea)
            {
                foreach (var scanningFolder in _scanFolderList)
                {
                    if (CommonDefine.IsDirEqual(scanningFolder.FolderPathLower, folderLwr) || CommonDefine.IsSubDir(scanningFolder.FolderPathLower, folderLwr))
                    {
                        isInAddFolderArea = true;
                        break;
                    }
                }
            }
            if (!isInAddFolderArea && _curScanFolder != null )
            {
                if (CommonDefine.IsDirEqual(_curScanFolder.FolderPathLower, folderLwr) || CommonDefine.IsSubDir(_curScanFolder.FolderPathLower, folderLwr))
                {
                    isInAddFolderArea = true;
                }
            }
            return isInAddFolderArea;
        }

        /// <summary>
        /// Removing a path undoes an add of exactly that path: its added key and any queued add are
        /// dropped, and a running add is canceled. Queued or running removals of the path are left
        /// in place.
        /// </summary>
        private void CheckSamePathWithRemoveMode(string folderLwr)
        {
            if (_addFolderDic.ContainsKey(folderLwr))
                _addFolderDic.Remove(folderLwr);

            var folder = GetScanListFolder(folderLwr);
            if (folder != null )
            {
                if (folder.IsAdd)
                    _scanFolderList.Remove(folder);
            }

            if (_curScanFolder != null)
            {
                if (CommonDefine.IsDirEqual(_curScanFolder.FolderPathLower, folderLwr))
                {
                    if(_curScanFolder.IsAdd)
                        _curScanFolder.IsCanceled = true;
                }
            }
        }

        /// <summary>
        /// False when an added key is an ancestor of folderLwr, so a folder already counted through
        /// its parent is not scanned again. Only the added map is checked, not the queue or the
        /// running scan.
        /// </summary>
        private bool CheckParentPathWithAddMode(string folderLwr)
        {
            bool isParentCheckSucceed = true;
            var keyCollection = _addFolderDic.Keys;
            if(keyCollection != null)
            {
                foreach(var existFolderPath in keyCollection)
                {
                    if (CommonDefine.IsSubDir(existFolderPath, folderLwr))
                    {
                        isParentCheckSucceed = false;
                        break;
                    }
                }
            }
            return isParentCheckSucceed;
        }

        /// <summary>
        /// The same test against the removed map, so a path under a folder that is already removed
        /// is not subtracted twice.
        /// </summary>
        private bool CheckParentPathWithRemoveMode(string folderLwr)
        {
            bool isParentCheckSucceed = true;
            var keyCollection = _removedFolderDic.Keys;
            if (keyCollection != null)
            {
                foreach (var existFolderPath in keyCollection)
                {
                    if (CommonDefine.IsSubDir(existFolderPath, folderLwr))
                    {
                        isParentCheckSucceed = false;
                        break;
                    }
                }
            }
            return isParentCheckSucceed;
        }

        /// <summary>
        /// Minus the files from Folders Summary, when summary is complete , OnFolderScanCompleted will be fired.
        /// </summary>
        public void RemoveFiles(IList<string> fileOrFolderList)
        {

            // Empty input and batch locking behave as in AddFiles.
            if (fileOrFolderList == null || fileOrFolderList.Count == 0)
            {
                _scanEvent.Set();
                return;
            }

            lock (_scanFolderList)
            {
                foreach (string oneFile in fileOrFolderList)
                {
                    RemoveFile(oneFile);
                }
            }
        }

        public void RemoveFile(string fileOrFolder)
        {
            Trace.WriteLine("RemoveFile:" + fileOrFolder);
            if(string.IsNullOrEmpty(fileOrFolder))
                return;
            string folderLwr = fileOrFolder.ToLower();
            lock (_scanFolderList)
            {
                // file not in add folder area, so just ignore it.
                if (IsFolderInAddFolder(folderLwr))
                {
                    // The same-path cleanup has to come after the area test, because it deletes
                    // the exact added key that the test may depend on. Example: with only C:\a
                    // added, removing C:\a passes the test, its added key is deleted, and C:\a
                    // goes into the removed map or the queue. CheckRemoveList later drops it
                    // because no added path covers it.
                    CheckSamePathWithRemoveMode(folderLwr);
                    bool isParentCheckSucceed = CheckParentPathWithRemoveMode(folderLwr);
                    if (isParentCheckSucceed)
                    {
                        // A cached result goes straight into the removed map; otherwise a
                        // remove-mode scan is queued.
                        if (_cachedFolderDic.ContainsKey(folderLwr))
                        {
                            if (!_removedFolderDic.ContainsKey(folderLwr))
                                _removedFolderDic.Add(folderLwr, _cachedFolderDic[folderLwr]);
                        }
                        else
                        {
                            // Add folder to wait list.
                            ScanFolder tmpScanFolder = new ScanFolder();
                            tmpScanFolder.FolderPath = fileOrFolder;
                            tmpScanFolder.FolderPathLower = folderLwr;
                            tmpScanFolder.IsAdd = false;
                            _scanFolderList.Add(tmpScanFolder);
                        }
                    }
                }

                // As in AddFile, added, removed and queued entries under the path are dropped, and
                // a running scan of a descendant is canceled.
                RemoveSubFolder(folderLwr);
            }
            OnFolderScanCompleted(false);
            _scanEvent.Set();
            Dump();
        }

        /// <summary>
        /// Purges every entry that IsSubDir(folder, entry) reports as beneath folder from the added
        /// map, the removed map and the queue. It also cancels the running scan if that scan is
        /// beneath folder.
        /// </summary>
        private void RemoveSubFolder(string folder)
        {
            lock (_scanFolderList)
            {
                // remove all the folder in add folder  dictionary which is lower than folder
                bool isFound = false;
                // Each pass finds one match, stops enumerating and then removes it. A dictionary
                // cannot change while its keys are being enumerated, so the search restarts after
                // every removal.
                do
                {
                    isFound = false;
                    string folderLwr = string.Empty;
                    var folderCollection = _addFolderDic.Keys;
                    if (folderCollection != null)
                    {
                        foreach (var oneFolder in folderCollection)
                        {
                            if (CommonDefine.IsSubDir(folder, oneFolder))
                            {
                                isFound = true;
                                folderLwr = oneFolder;
                                break;
                            }
                        }
                    }
                    if (isFound)
                        _addFolderDic.Remove(folderLwr);
                }
                while (isFound);

                // remove all the folder in remove folder  dictionary which is lower than folder
                do
                {
                    isFound = false;
                    string folderLwr = string.Empty;
                    var folderCollection = _removedFolderDic.Keys;
                    if (folderCollection != null)
                    {
                        foreach (var oneFolder in folderCollection)
                        {
                            if (CommonDefine.IsSubDir(folder, oneFolder))
                            {
                                isFound = true;
                                folderLwr = oneFolder;
                                break;
                            }
                        }
                    }
                    if (isFound)
                        _removedFolderDic.Remove(folderLwr);
                }
                while (isFound);

                // remove all the folder in scan wait queue  which is lower than folder
                do
                {
                    // The same restart-after-removal pattern for the queue list, which also cannot
                    // change during foreach.
                    isFound = false;
                    ScanFolder tmpScanFolder = null;
                    foreach (var scanFolder in _scanFolderList)
                    {
                        if (CommonDefine.IsSubDir(folder, scanFolder.FolderPathLower))
                        {
                            isFound = true;
                            tmpScanFolder = scanFolder;
                            break;
                        }
                    }
                    if (isFound)
                        _scanFolderList.Remove(tmpScanFolder);
                }
                while (isFound);

                // The running scan is no longer in the queue, so it is stopped through its cancel
                // flag; ScanOneFolder then neither caches nor files its result.
                if (_curScanFolder != null && CommonDefine.IsSubDir(folder, _curScanFolder.FolderPathLower))
                {
                    _curScanFolder.IsCanceled = true;
                }
            }
        }

        /// <summary>
        /// Returns the first queued entry whose lowercase key matches exactly, or null.
        /// </summary>
        private ScanFolder GetScanListFolder(string lowerFolder)
        {
            ScanFolder tmpScanFolder = null;
            foreach (var oneFolder in _scanFolderList)
            {
                if (oneFolder.FolderPathLower == lowerFolder)
                {
                    tmpScanFolder = oneFolder;
                    break;
                }
            }
            return tmpScanFolder;
        }

        /// <summary>
        /// specified in the interface
        /// </summary>
        public IList<string> FolderList
        {
            get
            {
                // Builds a fresh list under the lock, holding the original-case FolderPath of each
                // added summary in no guaranteed order. Folders that are still queued or being
                // scanned are not listed.
                IList<string> folderList = new List<string>();
                lock (_scanFolderList)
                {
                    var keyCollection = _addFolderDic.Values;
                    if (keyCollection != null)
                    {
                        foreach (var sumInfo in keyCollection)
                        {
                            folderList.Add(sumInfo.FolderPath);
                        }
                    }
                }
                return folderList;
            }
        }

        /// <summary>
        /// specified in the interface
        /// </summary>
        public void Reset()
        {
            // Forgets the selection but keeps the cache and the worker thread, so the same paths
            // can be added again without a disk scan. The worker is not woken, so no final report
            // follows until the next signal.
            lock (_scanFolderList)
            {
                _addFolderDic.Clear();
                _removedFolderDic.Clear();
                _scanFolderList.Clear();
                if(_curScanFolder != null)
                {
                    _curScanFolder.IsCanceled = true;
                }
            }
        }

        /// <summary>
        /// specified in the interface
        /// </summary>
        public void Destory()
        {
            // Reset runs first so the worker finds an empty queue, then the thread is stopped.
            // Init is only called from the constructor, so the instance cannot scan again
            // afterwards.
            Reset();
            UnInitialize();
        }

        public event FolderScanCompletedEvent FolderScanCompleted;
        /// <summary>
        /// Builds and raises the net summary. Non-final calls within a second of the last report
        /// are dropped, and final calls skip that check. Any exception, including one thrown by a
        /// handler, is logged and swallowed.
        /// </summary>
        private void OnFolderScanCompleted(bool isFinal)
        {
            if(!isFinal)
            {
                // Example: after a report at 10.0 s, calls at 10.4 s and 10.9 s send nothing, and
                // a call at 11.0 s goes out.
                if (DateTime.Now - _lastUpdateDateTime < _oneSecond)
                    return;
            }
            // The timestamp moves even when no handler is attached.
            _lastUpdateDateTime = DateTime.Now;
            try
            {
                if (FolderScanCompleted != null)
                {
                    SumaryInfo addFolderInfo = new SumaryInfo();
                    SumaryInfo removedFolderInfo = new SumaryInfo();
                    SumaryInfo combinedFolderInfo = null;
                    // Totals are taken under the lock so the maps and the running scan cannot
                    // change mid-sum. The handler runs after the lock is released, except when
                    // this is reached from DoWork, which already holds the lock.
                    lock (_scanFolderList)
                    {
                        foreach (var oneFolderInfo in _addFolderDic.Values)
                        {
                            addFolderInfo.Add(oneFolderInfo);
                        }

                        foreach (var oneRemoveFolderInfo in _removedFolderDic.Values)
                        {
                            removedFolderInfo.Add(oneRemoveFolderInfo);
                        }

                        // The running scan's SumInfo is still partial, so progress reports show
                        // its totals growing. DoWork clears _curScanFolder before its own report,
                        // so that report counts the finished result only once, from the map.
                        if (_curScanFolder != null && _curScanFolder.SumInfo != null)
                        {
                            if (_curScanFolder.IsAdd)
                                addFolderInfo.Add(_curScanFolder.SumInfo);
                            else
                                removedFolderInfo.Add(_curScanFolder.SumInfo);
                        }
                        // Net result: the added totals minus the removed totals, through
                        // SumaryInfo.Sub.
                        addFolderInfo.Sub(removedFolderInfo);
                        // ScanOneFolder gives file-mode entries no TotalFolderCount. The folders
                        // holding individually added files are counted here, and folders emptied
                        // by removed files are subtracted.
                        addFolderInfo.TotalFolderCount += GetAddSingleFileFolderCount();
                        addFolderInfo.TotalFolderCount -= GetRemoveSingleFileFolderCount();
                        // Clamped at zero because the subtraction above can push the count below
                        // it.
                        if (addFolderInfo.TotalFolderCount < 0)
                            addFolderInfo.TotalFolderCount = 0;
                        combinedFolderInfo = addFolderInfo;
                    }
                    // isFinal tells the handler whether the worker has gone idle or this is an
                    // intermediate update.
                    FolderScanCompleted(this, combinedFolderInfo, isFinal);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex.Message);
            }
        }

        /// <summary>
        /// Calculate the count of folder, which contains at least one file(Not include sub folders).
        /// </summary>
        /// <returns>Count of single file folder</returns>
        private long GetAddSingleFileFolderCount()
        {
            // Example: C:\a\x.jpg and C:\a\y.jpg added as single files share the ParentPath C:\a
            // and count once. ParentPath keeps the case of FileInfo.DirectoryName, and
            // List.Contains compares case-sensitively.
            List<string> parentPathList = new List<string>();
            var valueCollection = _addFolderDic.Values;
            if (valueCollection != null)
            {
                foreach (var oneSum in valueCollection)
                {
                    if (oneSum.IsFileMode && !string.IsNullOrEmpty(oneSum.ParentPath))
                    {
                        if (!parentPathList.Contains(oneSum.ParentPath))
                            parentPathList.Add(oneSum.ParentPath);
                    }
                }
            }
            return parentPathList.Count;
        }

        private long GetRemoveSingleFileFolderCount()
        {
            long totalCount = 0;
            // Counts removed single files per parent folder, then counts the parents those
            // removals leave empty, judged by the TotalFileCount in the parent's cached summary.
            // Example: a cached C:\a with TotalFileCount 2 and both files removed gives 2 - 2 = 0
            // and adds 1; removing only one gives 1 and adds nothing.
            Dictionary<string, long> removeParentPathListWithCount = new Dictionary<string, long>();
            var valueCollection = _removedFolderDic.Values;
            if(valueCollection != null)
            {
                foreach(var oneSum in valueCollection)
                {
                    if (oneSum.IsFileMode && !string.IsNullOrEmpty(oneSum.ParentPath))
                    {
                        if(!CommonProvider.IsContains(removeParentPathListWithCount.Keys, oneSum.ParentPath))
                        {
                            removeParentPathListWithCount.Add(oneSum.ParentPath, 1);
                        }
                        else
                        {
                            removeParentPathListWithCount[oneSum.ParentPath] = removeParentPathListWithCount[oneSum.ParentPath]+1;
                        }
                    }
                }
            }
            foreach(var removeParentKey in removeParentPathListWithCount.Keys)
            {
                string removeParentLwr = removeParentKey.ToLower();
                // A parent that was never scanned as a folder has no cache entry and is not
                // counted.
                if(_cachedFolderDic.ContainsKey(removeParentLwr))
                {
                    if(_cachedFolderDic[removeParentLwr].TotalFileCount - removeParentPathListWithCount[removeParentKey] <= 0)
                    {
                        totalCount ++;
                    }
                }
            }
            return totalCount;
        }

        /// <summary>
        /// The order matters: the exclusions and suffix lists must be ready before the worker
        /// thread starts, because Scan and GetMediaType read them on that thread.
        /// </summary>
        private void Init()
        {
            GetExcludedFolderList();
            InitSuffixArray();
            _isExit = false;
            _scanEvent.Reset();
            // Threads are foreground by default, so this one keeps the process alive until
            // UnInitialize stops it.
            _scanThread = new Thread(new ThreadStart(DispatchTask));
            _scanThread.Name = "Folder scan Dispatch Task Thread";
            _scanThread.Start();
        }

        /// <summary>
        /// Worker loop. While the queue is empty, each wake-up prunes the removed map and sends a
        /// final report before the thread waits again; when work exists, DoWork runs one scan per
        /// pass.
        /// </summary>
        private void DispatchTask()
        {
            Trace.WriteLine("scan folder Dispatch Task");
            while (!_isExit)
            {
                while (true)
                {
                    lock (_scanFolderList)
                    {
                        // A request queued after this test sets the event either before or during
                        // WaitOne. In both cases WaitOne returns and the loop checks the queue
                        // again.
                        if (_scanFolderList.Count > 0 || _isExit)
                        {
                            break;
                        }
                    }
                    lock (_scanFolderList)
                    {
                        // This runs only while idle, once scans have settled, so removed paths
                        // left without an added ancestor are gone before the final report.
                        CheckRemoveList();
                    }
                    OnFolderScanCompleted(true);
                    // The event is manual-reset, so it must be reset after each wake-up; otherwise
                    // WaitOne would keep returning at once.
                    _scanEvent.WaitOne();
                    _scanEvent.Reset();
                }
                if (!_isExit)
                    DoWork();
            }
            Trace.WriteLine("scan folder DispatchTask Thread Leave");
        }

        /// <summary>
        /// Check whether the remove list is valid or not when no new folder is added or removeed.
        /// </summary>
        private void CheckRemoveList()
        {
            // Repeatedly drops the first removed path that neither equals nor lies under any added
            // path, until none is left. Example: add C:\a, remove C:\a\b, then remove C:\a; the
            // removed map now holds C:\a with no added ancestor, so it is dropped here.
            bool isFound = false;
            do
            {
                // Restarted after every deletion because the removed map cannot change while its
                // keys are enumerated.
                isFound = false;
                bool isAddFolderContainsRemoveFolder = false;
                string emptyRemovedPath = string.Empty;
                var removedFolderCollection = _removedFolderDic.Keys;
                // find first empty folder int the remove folder dictionary
                if (removedFolderCollection != null)
                {
                    foreach (string removedFolder in removedFolderCollection)
                    {
                        isAddFolderContainsRemoveFolder = false;
                        var addFolderCollection = _addFolderDic.Keys;
                        if (addFolderCollection != null)
                        {
                            foreach (string addFolder in addFolderCollection)
                            {
                                if (CommonDefine.IsSubDir(addFolder, removedFolder)
                                    || CommonDefine.IsDirEqual(addFolder, removedFolder))
                                {
                                    isAddFolderContainsRemoveFolder = true;
                                    break;
                                }
                            }
                        }

                        if (!isAddFolderContainsRemoveFolder)
                        {
                            emptyRemovedPath = removedFolder;
                            break;
                        }
                    }
                }

                // An empty string means no match was found; keys are never empty, because AddFile
                // and RemoveFile skip empty paths and subfolder keys come from FullName.
                if (!string.IsNullOrEmpty(emptyRemovedPath))
                {
                    _removedFolderDic.Remove(emptyRemovedPath);
                    isFound = true;
                }
            }
            while (isFound);
        }

        /// <summary>
        /// Takes the head of the queue as _curScanFolder under the lock and scans it without
        /// holding the lock, so callers can keep adding, removing and canceling. Afterwards it
        /// clears _curScanFolder and reports.
        /// </summary>
        private void DoWork()
        {
            ScanFolder tmpScanFolder = null;
            lock (_scanFolderList)
            {
                if (_scanFolderList.Count > 0)
                {
                    tmpScanFolder = _scanFolderList[0];
                    _scanFolderList.RemoveAt(0);
                    _curScanFolder = tmpScanFolder;
                }
            }
            if (tmpScanFolder != null)
            {
                try
                {
                    // Any exception from the scan is traced and the request is dropped, while the
                    // worker keeps running.
                    ScanOneFolder(tmpScanFolder);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
            lock (_scanFolderList)
            {
                // Cleared before the report so the finished result, already filed in a map by
                // ScanOneFolder, is not also added from SumInfo. The nested lock inside
                // OnFolderScanCompleted works because Monitor is reentrant.
                _curScanFolder = null;
                OnFolderScanCompleted(false);
            }
        }
        /// <summary>
        /// Turns one request into a summary and files it in the cache and in the added or removed
        /// map. A canceled request is skipped and a cached path is filed directly. A directory is
        /// walked recursively, a file is summarized on its own, and a path that is neither still
        /// yields an empty summary that gets cached and filed.
        /// </summary>
        private void ScanOneFolder(ScanFolder tmpScanFolder)
        {
            if (tmpScanFolder.IsCanceled)
                return;

            // Cache hit: the stored summary is filed without touching the disk.
            if (_cachedFolderDic.ContainsKey(tmpScanFolder.FolderPathLower))
            {
                if (tmpScanFolder.IsAdd)
                    _addFolderDic.Add(tmpScanFolder.FolderPathLower, _cachedFolderDic[tmpScanFolder.FolderPathLower]);
                else
                    _removedFolderDic.Add(tmpScanFolder.FolderPathLower, _cachedFolderDic[tmpScanFolder.FolderPathLower]);
                return;
            }
            SumaryInfo sumInfo = new SumaryInfo();
            sumInfo.FolderPath = tmpScanFolder.FolderPath;
            // Attached before the walk so OnFolderScanCompleted can report the partial totals
            // while it runs.
            tmpScanFolder.SumInfo = sumInfo;

            // Scanning starts at depth 1, so Scan treats this folder's immediate children as
            // separately cached units. The non-empty folder count from the whole walk becomes
            // TotalFolderCount.
            if (Directory.Exists(tmpScanFolder.FolderPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(tmpScanFolder.FolderPath);
                long notNullFolderCount = 0;
                Scan(1, tmpScanFolder, dirInfo, sumInfo, ref notNullFolderCount);
                sumInfo.TotalFolderCount = notNullFolderCount;
            }
            else if (File.Exists(tmpScanFolder.FolderPath))
            {
                // File mode leaves TotalFolderCount unset; the folder holding the file is counted
                // through ParentPath by the single-file folder counts.
                sumInfo.IsFileMode = true;
                MediaType mediaType = MediaType.Others;
                FileInfo fileInfo = null;
                try
                {
                    fileInfo = new FileInfo(tmpScanFolder.FolderPath);
                    // FileInfo.DirectoryName keeps the original case, and
                    // GetAddSingleFileFolderCount compares it case-sensitively.
                    sumInfo.ParentPath = fileInfo.DirectoryName;
                    AddFileToSummary(fileInfo, sumInfo, ref mediaType);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }

            // A canceled scan leaves nothing behind: its possibly partial summary reaches neither
            // the cache nor either map.
            if (!tmpScanFolder.IsCanceled)
            {

                lock (_scanFolderList)
                {
                    // These guards keep a path that something else already cached or filed from
                    // throwing on a duplicate key.
                    if (!_cachedFolderDic.ContainsKey(tmpScanFolder.FolderPathLower))
                        _cachedFolderDic.Add(tmpScanFolder.FolderPathLower, sumInfo);

                    if (tmpScanFolder.IsAdd)
                    {
                        if (!_addFolderDic.ContainsKey(tmpScanFolder.FolderPathLower))
                            _addFolderDic.Add(tmpScanFolder.FolderPathLower, sumInfo);
                    }
                    else
                    {
                        if (!_removedFolderDic.ContainsKey(tmpScanFolder.FolderPathLower))
                            _removedFolderDic.Add(tmpScanFolder.FolderPathLower, sumInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk that adds dirInfo's visible files to sumInfo and raises
        /// notNullfolderCount by one for each directory holding at least one counted file. Depth 1
        /// is the requested folder: each of its children gets a separate, cached summary, while
        /// deeper levels add straight into their depth-1 ancestor's summary.
        /// </summary>
        private void Scan(int depth, ScanFolder tmpScanFolder, DirectoryInfo dirInfo, SumaryInfo sumInfo, ref long notNullfolderCount)
        {
            if (tmpScanFolder == null || dirInfo == null || sumInfo == null)
                return;
            if (tmpScanFolder.IsCanceled)
                return;
            // Hidden or system directories are skipped with their whole subtree, except a drive
            // root, which is always scanned.
            if (dirInfo.Root.FullName != dirInfo.FullName)
            {
                if ((dirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden
                    || (dirInfo.Attributes & FileAttributes.System) == FileAttributes.System)
                {
                    return;
                }
            }
            // Excluded folders and everything under them are skipped before any file is read.
            if(IsExcludedPath(dirInfo.FullName))
            {
                Trace.WriteLine("Excluded Path:%s" + dirInfo.FullName);
                return;
            }

            try
            {
                // A failure while listing files is traced, and the subfolders are still tried
                // below.
                FileInfo[] files = dirInfo.GetFiles();
                if (files != null)
                {
                    long fileCount = 0;
                    bool photoFolderExits = false;
                    bool musicFolderExits = false;
                    bool videoFolderExits = false;
                    bool documentFolderExits = false;
                    bool othersFolderExits = false;
                    // Each media type adds at most one to its FolderCount per directory. Example:
                    // a directory with three photo files and one music file adds 4 files, 1 photo
                    // folder, 1 music folder and 1 to notNullfolderCount.
                    foreach (FileInfo oneFile in files)
                    {
                        if (tmpScanFolder.IsCanceled)
                            return;
                        MediaType mediaType = MediaType.Others;
                        if (AddFileToSummary(oneFile, sumInfo, ref mediaType))
                        {
                            fileCount += 1;
                            switch (mediaType)
                            {
                                case MediaType.Photo:
                                    if (!photoFolderExits)
                                    {
                                        photoFolderExits = true;
                                        sumInfo.PhotoInfo.FolderCount++;
                                    }
                                    break;
                                case MediaType.Music:
                                    if (!musicFolderExits)
                                    {
                                        musicFolderExits = true;
                                        sumInfo.MusicInfo.FolderCount++;
                                    }
                                    break;
                                case MediaType.Video:
                                    if (!videoFolderExits)
                                    {
                                        videoFolderExits = true;
                                        sumInfo.VideoInfo.FolderCount++;
                                    }
                                    break;
                                case MediaType.Document:
                                    if (!documentFolderExits)
                                    {
                                        documentFolderExits = true;
                                        sumInfo.DocumentInfo.FolderCount++;
                                    }
                                    break;
                                case MediaType.Others:
                                    if (!othersFolderExits)
                                    {
                                        othersFolderExits = true;
                                        sumInfo.OthersInfo.FolderCount++;
                                    }
                                    break;
                            }
                        }
                    }
                    // Hidden and system files do not count, so a directory holding only those adds
                    // nothing here.
                    if (fileCount > 0)
                        notNullfolderCount++;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            // Progress report after each directory's files; throttling limits reports to one a
            // second.
            OnFolderScanCompleted(false);
            if (tmpScanFolder.IsCanceled)
                return;
            try
            {
                int subDepth = depth + 1;
                // A failure while listing subfolders is traced, and the totals gathered so far are
                // kept.
                DirectoryInfo[] dirArray = dirInfo.GetDirectories();
                if (dirArray != null)
                {
                    foreach (DirectoryInfo folder in dirArray)
                    {
                        if (tmpScanFolder.IsCanceled)
                            return;
                        string subFolderLwr = folder.FullName.ToLower();
                        // Example: when scanning C:\a, the child C:\a\b gets its own summary,
                        // either from the cache or from a full scan of its subtree. It is merged
                        // into C:\a's summary and cached as c:\a\b, so adding C:\a\b later needs
                        // no scan.
                        if (depth == 1)
                        {
                            bool isInCache = false;
                            SumaryInfo subSumInfo = new SumaryInfo();
                            subSumInfo.FolderPath = folder.FullName;
                            long notNullcount = 0;
                            // A cached child contributes its stored totals and non-empty folder
                            // count instead of being scanned again.
                            lock (_scanFolderList)
                            {
                                if (_cachedFolderDic.ContainsKey(subFolderLwr))
                                {
                                    subSumInfo.Add(_cachedFolderDic[subFolderLwr]);
                                    notNullcount = _cachedFolderDic[subFolderLwr].TotalFolderCount;
                                    isInCache = true;
                                }
                            }
                            if (!isInCache)
                            {
                                Scan(subDepth, tmpScanFolder, folder, subSumInfo, ref notNullcount);
                                subSumInfo.TotalFolderCount = notNullcount;
                            }
                            notNullfolderCount += notNullcount;
                            sumInfo.Add(subSumInfo);
                            // A child summary is cached only when the scan was not canceled, since
                            // a partial walk would store wrong totals.
                            if (!tmpScanFolder.IsCanceled)
                            {
                                lock (_scanFolderList)
                                {
                                    if (!_cachedFolderDic.ContainsKey(subFolderLwr))
                                        _cachedFolderDic.Add(subFolderLwr, subSumInfo);
                                }
                            }
                        }
                        else
                        {
                            // Below depth 1, cached folders are still reused, but new results are
                            // not cached on their own; their totals go into the depth-1 ancestor's
                            // summary.
                            bool isInCache = false;
                            lock (_scanFolderList)
                            {
                                if (_cachedFolderDic.ContainsKey(subFolderLwr))
                                {
                                    sumInfo.Add(_cachedFolderDic[subFolderLwr]);
                                    notNullfolderCount += _cachedFolderDic[subFolderLwr].TotalFolderCount;
                                    isInCache = true;
                                }
                            }
                            if (!isInCache)
                            {
                                Scan(subDepth, tmpScanFolder, folder, sumInfo, ref notNullfolderCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            OnFolderScanCompleted(false);
        }

        /// <summary>
        /// Adds one file's size and count to the overall totals and to its media bucket, and passes
        /// the type back through mediaType. Returns false and changes nothing for a null argument
        /// or a hidden or system file.
        /// </summary>
        private bool AddFileToSummary(FileInfo oneFile, SumaryInfo sumInfo, ref MediaType mediaType)
        {
            if (oneFile == null || sumInfo == null)
                return false;
            if ((oneFile.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden
                || (oneFile.Attributes & FileAttributes.System) == FileAttributes.System)
            {
                return false;
            }
            sumInfo.TotalFileCount += 1;
            sumInfo.TotalFileSize += oneFile.Length;
            MediaType tmpType = GetMediaType(oneFile.Extension);
            switch (tmpType)
            {
                case MediaType.Photo:
                    sumInfo.PhotoInfo.FileCount += 1;
                    sumInfo.PhotoInfo.FileSize += oneFile.Length;
                    break;
                case MediaType.Music:
                    sumInfo.MusicInfo.FileCount += 1;
                    sumInfo.MusicInfo.FileSize += oneFile.Length;
                    break;
                case MediaType.Video:
                    sumInfo.VideoInfo.FileCount += 1;
                    sumInfo.VideoInfo.FileSize += oneFile.Length;
                    break;
                case MediaType.Document:
                    sumInfo.DocumentInfo.FileCount += 1;
                    sumInfo.DocumentInfo.FileSize += oneFile.Length;
                    break;
                case MediaType.Others:
                    sumInfo.OthersInfo.FileCount += 1;
                    sumInfo.OthersInfo.FileSize += oneFile.Length;
                    break;
            }
            // mediaType is written only on success, so callers keep their own default when false
            // is returned.
            mediaType = tmpType;
            return true;
        }

        /// <summary>
        /// Stops the worker. It sets the exit flag, empties the queue and cancels the running scan
        /// so Scan returns soon, wakes the thread and waits up to one second, then signals and
        /// waits once more, and finally calls Thread.Abort. On runtimes that do not support Abort,
        /// the exception it throws is traced.
        /// </summary>
        private void UnInitialize()
        {
            try
            {
                if (_scanThread != null)
                {
                    _isExit = true;
                    lock (_scanFolderList)
                    {
                        _scanFolderList.Clear();
                        if (_curScanFolder != null )
                            _curScanFolder.IsCanceled = true;
                    }
                    _scanEvent.Set();
                    _scanThread.Join(1000);
                    if (_scanThread.IsAlive)
                    {
                        _scanEvent.Set();
                        _scanThread.Join(1000);
                    }
                    if (_scanThread.IsAlive)
                    {
                        try
                        {
                            _scanThread.Abort();
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("taskThread.Abort();", ex.Message);
                        }
                    }
                    // Cleared so a second call, for example Dispose after Destory, skips the
                    // shutdown steps.
                    _scanThread = null;
                    
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("UnInitialize" + ex.Message);
            }
            Trace.WriteLine("UnInitialize Leave");
        }

        private void GetExcludedFolderList()
        {
            // Loaded once; a null list means no path is excluded.
            _excludedFolderList = CommonProvider.GetDefaultExcludedPathList();
        }

        private bool IsExcludedPath(string path)
        {
            if (path == null || _excludedFolderList == null)
                return false;
            bool isFound = false;
            foreach(string eachPath in _excludedFolderList)
            {
                // A path is excluded when it equals an excluded entry or lies under one.
                if (CommonDefine.IsDirEqual(path, eachPath) || CommonDefine.IsSubDir(eachPath, path))
                {
                    isFound = true;
                    break;
                }
            }
            return isFound;
        }

        /// <summary>
        /// Turns each extension list into one lowercase string, wrapped and separated by
        /// semicolons, so a list of x and y becomes ;x;y;. A category whose provider returns null
        /// keeps its empty string.
        /// </summary>
        private void InitSuffixArray()
        {
            string[] suffixArray = StandardFileExtensions.GetImageExtensions();
            if (suffixArray != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(";");
                foreach (string suffix in suffixArray)
                {
                    builder.Append(suffix);
                    builder.Append(";");
                }
                _photoSuffixArray = builder.ToString().ToLower();
            }

            suffixArray = StandardFileExtensions.GetAudioExtensions();
            if (suffixArray != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(";");
                foreach (string suffix in suffixArray)
                {
                    builder.Append(suffix);
                    builder.Append(";");
                }
                _musicSuffixArray = builder.ToString().ToLower();
            }

            suffixArray = StandardFileExtensions.GetVideoExtensions();
            if (suffixArray != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(";");
                foreach (string suffix in suffixArray)
                {
                    builder.Append(suffix);
                    builder.Append(";");
                }
                _videoSuffixArray = builder.ToString().ToLower();
            }

            suffixArray = StandardFileExtensions.GetDocumentExtensions();
            if (suffixArray != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(";");
                foreach (string suffix in suffixArray)
                {
                    builder.Append(suffix);
                    builder.Append(";");
                }
                _documentSuffixArray = builder.ToString().ToLower();
            }
        }

        private MediaType GetMediaType(string fileExt)
        {
            if (string.IsNullOrEmpty(fileExt))
                return MediaType.Others;
            // Wrapping the extension in semicolons matches whole entries only, so ;ab; is not
            // found inside ;abc;. FileInfo.Extension includes the leading dot, so only list
            // entries written with a dot can match.
            string fileExtLwr = ";" + fileExt.ToLower() + ";";
            // The order settles ties: an extension found in several lists counts as Photo first,
            // then Video, Music and Document.
            if (_photoSuffixArray.IndexOf(fileExtLwr, 0) >= 0)
                return MediaType.Photo;
            else if (_videoSuffixArray.IndexOf(fileExtLwr, 0) >= 0 )
                return MediaType.Video;
            else if (_musicSuffixArray.IndexOf(fileExtLwr, 0) >= 0)
                return MediaType.Music;
            else if (_documentSuffixArray.IndexOf(fileExtLwr, 0) >= 0)
                return MediaType.Document;
            return MediaType.Others;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Same as Destory; the instance cannot be restarted afterwards.
        /// </summary>
        public void Dispose()
        {
            Destory();
        }

        #endregion

        /// <summary>
        /// Only wakes the worker. When idle, it prunes the removed map and raises a final report;
        /// when busy, the pending signal causes one extra idle pass after the queue empties.
        /// </summary>
        public void ForceCheck()
        {
            _scanEvent.Set();
        }
    }
}
