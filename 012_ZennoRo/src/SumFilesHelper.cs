/*
 * Keeps a running count of checked files, the folders that hold them, and their total size, for
 * entries that are checked or unchecked in a file tree. Checking an entry starts a background
 * thread in SumDataProc, which walks the entry recursively through SumData. SumData adds each
 * file's size to _allCheckedFiles and folder paths to _allCheckedFolders, then the thread removes
 * its own key from the static collectThreads table. Unchecking aborts the matching threads and
 * subtracts the entry's tallies through removeData. The path-based overloads first find the entry
 * by walking down from a root with FindTarget, which keeps its progress in the targetPath and
 * targetData fields. collectThreads is static, so all instances share and abort the same threads,
 * while the tallies belong to each instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZennoRo
{
    public class SumFilesHelper : IDisposable
    {
        #region fields

        /// <summary>
        /// Compared with FullPath by exact string equality. Checking this entry starts one thread
        /// per child entry; unchecking it aborts every registered thread and makes removeData clear
        /// all tallies.
        /// </summary>
        private const string ComputerFolderPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";

        /// <summary>
        /// When this entry is unchecked, removeData matches tallied paths against the entry's
        /// grandchildren (each child's children), not its direct children.
        /// </summary>
        private const string LibrariesFolderPath = "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}";

        /// <summary>
        /// Maps a file's full path to the size it had when summed. SumData adds a key only once, so
        /// AllFileSize counts each path once even if a file is reached by two walks.
        /// </summary>
        private Dictionary<string, long> _allCheckedFiles = new Dictionary<string, long>();

        /// <summary>
        /// A list, not a set: SumData screens out duplicates with IsPathEqual before adding, and
        /// removals go through CheckIsTopLevel or IsPathEqual matches.
        /// </summary>
        private List<string> _allCheckedFolders = new List<string>();

        /// <summary>
        /// SumData checks this before every entry and inside its loop, so setting it makes running
        /// walks stop soon; what they already counted stays in the tallies.
        /// </summary>
        private bool isStopSum = false;

        /// <summary>
        /// Keyed by the full path each thread sums. A present key makes StartSum skip that path.
        /// SumDataProc removes its own key when done, and an empty table is what InfoUpdated
        /// reports as complete.
        /// </summary>
        private static Dictionary<string, Thread> collectThreads = new Dictionary<string, Thread>();

        /// <summary>
        /// Scratch state for FindTarget, set by the path overloads before each search; one search
        /// at a time per instance.
        /// </summary>
        private string targetPath = string.Empty;

        private FileExplorerData targetData = null;

        #endregion
        #region propertys

        /// <summary>
        /// Raised with the file count, folder count, total size, and a flag that is true only when
        /// collectThreads is empty. It is also raised from collection threads, so handlers run on
        /// whichever thread raised it.
        /// </summary>
        public event SumFilesChangeEventhandle InfoUpdated;

        public long AllCheckedFilesCount
        {
            get
            {
                return this._allCheckedFiles.Count;
            }
        }

        public long AllCheckedFoldersCount
        {
            get
            {
                return this._allCheckedFolders.Count;
            }
        }
        /// <summary>
        /// Raised in SumData and lowered in removeData while _allCheckedFiles is locked; Clear sets
        /// it back to 0.
        /// </summary>
        public long AllFileSize { get; set; }

        public bool IsStopSum
        {
            get
            {
                return isStopSum;
            }

            set
            {
                isStopSum = value;
            }
        }
        #endregion

        public SumFilesHelper()
        {
        }
        #region public methods

        /// <summary>
        /// Unchecking first aborts and forgets the threads under the path, then subtracts the
        /// path's tallies. Checking starts a thread unless that path is already registered. All
        /// exceptions are logged and swallowed.
        /// </summary>
        public void StartSum(FileExplorerData checkedData, bool isChecked)
        {
            if (checkedData == null)
            {
                return;
            }

            LogHelper.Log("StartSum:{0}", checkedData.FullPath);
            try
            {
                if (!isChecked)
                {
                    lock (collectThreads)
                    {
                        if (checkedData.FullPath == ComputerFolderPath)
                        {
                            foreach (string str in collectThreads.Keys)
                            {
                                try
                                {
                                    if (collectThreads[str] != null && collectThreads[str].IsAlive)
                                    {
                                        // Abort errors are swallowed so that one failing thread
                                        // does not stop the others from being aborted.
                                        collectThreads[str].Abort();
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // Emptying the table lets a later check of any path start a new
                            // thread.
                            collectThreads.Clear();
                        }
                        else
                        {
                            // Selects threads whose key passes CheckIsTopLevel with the unchecked
                            // path as the first argument.
                            var childrenData = collectThreads.Where(o => CommonProvider.CheckIsTopLevel(checkedData.FullPath, o.Key));
                            // On an empty match, FirstOrDefault gives a default KeyValuePair whose
                            // Value is null, so the loop is skipped. ToList takes a snapshot, so
                            // removing keys inside the loop does not disturb the enumeration.
                            if (childrenData.FirstOrDefault().Value != null)
                            {
                                foreach (var item in childrenData.ToList())
                                {
                                    try
                                    {
                                        if (item.Value != null && item.Value.IsAlive)
                                        {
                                            item.Value.Abort();
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    collectThreads.Remove(item.Key);
                                }
                            }
                        }
                    }
                }

                if (isChecked)
                {
                    lock (collectThreads)
                    {
                        if (checkedData.FullPath == ComputerFolderPath)
                        {
                            // One thread is started per child entry. Children already registered
                            // keep their running thread.
                            IEnumerable<FileExplorerData> datas = checkedData.EnumerateFileSystemEntries(true);
                            if (datas != null)
                            {
                                foreach (FileExplorerData fect in datas)
                                {
                                    if (!collectThreads.Keys.Contains(fect.FullPath))
                                    {

                                        // Background threads do not keep the process alive. The
                                        // lock is held until after Add, so the new thread's
                                        // RemoveThread, which takes the same lock, cannot run
                                        // before its key exists.
                                        Thread th = new Thread(SumDataProc);
                                        th.IsBackground = true;
                                        th.Start(fect);
                                        collectThreads.Add(fect.FullPath, th);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (collectThreads.Keys.Contains(checkedData.FullPath))
                            {
                                // Returning here releases the lock; a sum already running for this
                                // path is not restarted.
                                return;
                            }

                            Thread th = new Thread(SumDataProc);
                            th.IsBackground = true;
                            th.Start(checkedData);
                            collectThreads.Add(checkedData.FullPath, th);
                        }
                    }
                }
                else
                {
                    // Runs on the caller's thread after the matching threads were told to abort.
                    removeData(checkedData);
                }
            }
            catch (Exception exc)
            {
                LogHelper.Log("StartSum Exception: {0}", exc);
            }
        }

        /// <summary>
        /// Looks for path among currentData's direct children using IsPathEqual. If it is not
        /// there, it searches deeper with FindTarget. When nothing is found, nothing happens, and
        /// every failure is swallowed silently.
        /// </summary>
        public void StartSum(FileExplorerData currentData, string path, bool isChecked)
        {
            if (currentData == null)
            {
                return;
            }

            try
            {
                IEnumerable<FileExplorerData> ds = currentData.EnumerateFileSystemEntries(true);
                FileExplorerData data = ds.FirstOrDefault(o => CommonProvider.IsPathEqual(o.FullPath, path));

                if (data != null)
                {
                    StartSum(data, isChecked);
                }
                else
                {
                    // Reset before each search so that a hit from an earlier call is not reused.
                    this.targetPath = path;
                    this.targetData = null;

                    FindTarget(currentData);

                    if (this.targetData != null)
                    {
                        StartSum(this.targetData, isChecked);

                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every path is searched under every root. A path found twice is passed to StartSum twice;
        /// the second call returns early while the first thread is registered. Otherwise, SumData's
        /// key check keeps the file sizes from being counted twice.
        /// </summary>
        public void StartSum(List<FileExplorerData> currentDatas, List<string> paths, bool isChecked)
        {
            if (currentDatas == null)
            {
                return;
            }

            // Returns when the list is empty or its first element is null.
            if (currentDatas.FirstOrDefault() == null)
            {
                return;
            }

            try
            {
                foreach (FileExplorerData currentData in currentDatas)
                {
                    foreach (string path in paths)
                    {
                        this.targetPath = path;
                        this.targetData = null;

                        FindTarget(currentData);

                        if (this.targetData != null)
                        {
                            StartSum(this.targetData, isChecked);

                        }
                    }
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// Recursive descent. On a match it stores the entry and stops. Otherwise it moves into the
        /// first child for which CheckIsTopLevel(child, targetPath) holds. From the desktop folder,
        /// when it has a ShellObject, it moves into the ComputerFolderPath child instead. If no
        /// child qualifies, targetData stays null.
        /// </summary>
        private void FindTarget(FileExplorerData data)
        {
            if (CommonProvider.IsPathEqual(data.FullPath, this.targetPath))
            {
                this.targetData = data;
                return;
            }

            IEnumerable<FileExplorerData> datas = data.EnumerateFileSystemEntries(true);
            if (CommonProvider.IsPathEqual(data.FullPath, Environment.GetFolderPath(Environment.SpecialFolder.Desktop)) && data.ShellObject != null)
            {
                FileExplorerData mypictureData = datas.FirstOrDefault(o => o.FullPath == ComputerFolderPath);
                if (mypictureData != null)
                {
                    FindTarget(mypictureData);
                    return;
                }
            }
            else
            {
                FileExplorerData newData = datas.FirstOrDefault(o => CommonProvider.CheckIsTopLevel(o.FullPath, this.targetPath));
                if (newData != null)
                {
                    FindTarget(newData);
                }
            }
        }

        /// <summary>
        /// Aborts the shared threads and removes them from the table, so a later tick of the same
        /// path starts a new sum.
        /// </summary>
        public void Dispose()
        {
            // collectThreads is static, so this stops threads started by any instance. The counts
            // and size are left as they are.
            lock (collectThreads)
            {
                foreach (var d in collectThreads)
                {
                    if (d.Value != null && d.Value.IsAlive)
                    {
                        try
                        {
                            d.Value.Abort();
                        }
                        catch
                        {
                        }
                    }
                }

                collectThreads.Clear();
            }
        }

        /// <summary>
        /// Runs under the collectThreads lock.
        /// </summary>
        public static void StopAll()
        {
            lock (collectThreads)
            {
                // Skips the work when the table is empty. ToList takes a snapshot so that keys can
                // be removed while looping.
                if (collectThreads.FirstOrDefault().Value != null)
                {
                    foreach (var item in collectThreads.ToList())
                    {
                        try
                        {
                            if (item.Value != null && item.Value.IsAlive)
                            {
                                item.Value.Abort();
                            }
                        }
                        catch
                        {
                        }

                        collectThreads.Remove(item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Resets only the tallies. Threads still running keep adding to them afterwards.
        /// </summary>
        public void Clear()
        {
            this._allCheckedFiles.Clear();
            this._allCheckedFolders.Clear();
            AllFileSize = 0;
        }
        #endregion

        #region inner methods
        /// <summary>
        /// A file loses its size and key, and its parent folder is dropped when no tallied file
        /// shares that directory. A folder loses every file key and folder path that
        /// CheckIsTopLevel matches, using the folder itself or, for shell paths, its children
        /// (grandchildren for LibrariesFolderPath) as the first argument.
        /// </summary>
        private void removeData(FileExplorerData data)
        {
            if (data == null)
            {
                return;
            }

            string path = data.FullPath;
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return;
            }

            if (!data.IsFolder)
            {
                lock (this._allCheckedFiles)
                {
                    if (CommonProvider.IsContains(this._allCheckedFiles.Keys, path))
                    {
                        AllFileSize -= this._allCheckedFiles[path];
                        this._allCheckedFiles.Remove(path);
                    }
                }

                // For example, "C:\A\b.txt" gives "C:\A", and that directory is compared with each
                // remaining key's directory.
                string dir = GetDirectoryName(path);
                var hasFiles = this._allCheckedFiles.Keys.Where(o => CommonProvider.IsPathEqual(GetDirectoryName(o), dir));
                if (CommonProvider.IsNull(hasFiles))
                {
                    lock (this._allCheckedFolders)
                    {
                        // FirstOrDefault gives null when the folder is not listed; List.Remove
                        // then finds nothing and removes nothing.
                        string folderPath = this._allCheckedFolders.FirstOrDefault(o => CommonProvider.IsPathEqual(o, dir));
                        this._allCheckedFolders.Remove(folderPath);
                    }
                    RaiseFileExplorerFileChangedEvent();

                }

            }
            else
            {
                lock (this._allCheckedFiles)
                {
                    // A shell path is not itself compared with the file keys; instead its child
                    // entries supply the paths that keys are matched under.
                    if (CommonProvider.IsShellPath(data.FullPath))
                    {
                        if (data.FullPath == ComputerFolderPath)
                        {
                            this.Clear();
                        }
                        else if (data.FullPath == LibrariesFolderPath)
                        {
                            foreach (FileExplorerData cdir in data.EnumerateFileSystemEntries(true))
                            {
                                foreach (FileExplorerData subDir in cdir.EnumerateFileSystemEntries(true))
                                {
                                    var childrenData = this._allCheckedFiles.Keys.Where(o => CommonProvider.CheckIsTopLevel(subDir.FullPath, o));
                                    if (childrenData.FirstOrDefault() != null)
                                    {
                                        foreach (var item in childrenData.ToList())
                                        {
                                            // item comes from a snapshot of the current keys, so
                                            // the indexer finds it. The size is subtracted before
                                            // the key is removed.
                                            AllFileSize -= this._allCheckedFiles[item];
                                            this._allCheckedFiles.Remove(item);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (FileExplorerData dir in data.EnumerateFileSystemEntries(true))
                            {
                                var childrenData = this._allCheckedFiles.Keys.Where(o => CommonProvider.CheckIsTopLevel(dir.FullPath, o));
                                if (childrenData.FirstOrDefault() != null)
                                {
                                    foreach (var item in childrenData.ToList())
                                    {
                                        AllFileSize -= this._allCheckedFiles[item];
                                        this._allCheckedFiles.Remove(item);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        var childrenData = this._allCheckedFiles.Keys.Where(o => CommonProvider.CheckIsTopLevel(path, o));

                        if (childrenData.FirstOrDefault() != null)
                        {
                            foreach (var item in childrenData.ToList())
                            {
                                AllFileSize -= this._allCheckedFiles[item];
                                this._allCheckedFiles.Remove(item);
                            }
                        }
                    }

                }

                // The folder list follows the same three cases as the file keys above, using its
                // own lock.
                lock (this._allCheckedFolders)
                {
                    if (CommonProvider.IsShellPath(data.FullPath))
                    {
                        if (data.FullPath == ComputerFolderPath)
                        {
                            this._allCheckedFolders.Clear();
                        }
                        else if (data.FullPath == LibrariesFolderPath)
                        {
                            foreach (FileExplorerData cdir in data.EnumerateFileSystemEntries(true))
                            {
                                foreach (FileExplorerData subDir in cdir.EnumerateFileSystemEntries(true))
                                {
                                    var childrenData = this._allCheckedFolders.Where(o => CommonProvider.CheckIsTopLevel(subDir.FullPath, o));
                                    if (childrenData.FirstOrDefault() != null)
                                    {
                                        foreach (var item in childrenData.ToList())
                                        {

                                            this._allCheckedFolders.Remove(item);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (FileExplorerData dir in data.EnumerateFileSystemEntries(true))
                            {
                                var childrenData = this._allCheckedFolders.Where(o => CommonProvider.CheckIsTopLevel(dir.FullPath, o));
                                if (childrenData.FirstOrDefault() != null)
                                {
                                    foreach (var item in childrenData.ToList())
                                    {
                                        this._allCheckedFolders.Remove(item);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        var childrenData = this._allCheckedFolders.Where(o => CommonProvider.CheckIsTopLevel(path, o));
                        if (childrenData.FirstOrDefault() != null)
                        {
                            foreach (var item in childrenData.ToList())
                            {
                                this._allCheckedFolders.Remove(item);
                            }
                        }
                    }
                }

            }

            // Raised once, after both locks have been released.
            RaiseFileExplorerFileChangedEvent();
        }

        /// <summary>
        /// Matches the key by exact string equality, which works because SumDataProc passes the
        /// same FullPath that StartSum used as the key.
        /// </summary>
        private void RemoveThread(string fullPath)
        {
            lock (collectThreads)
            {
                var aldata = collectThreads.Where(o => fullPath == o.Key);
                if (aldata.FirstOrDefault().Value != null)
                {
                    foreach (var item in aldata.ToList())
                    {
                        collectThreads.Remove(item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Thread entry point; parm is the FileExplorerData passed to Thread.Start. The thread
        /// deregisters before raising, so the last thread to finish reports completion as true.
        /// </summary>
        private void SumDataProc(object parm)
        {
            FileExplorerData dt = parm as FileExplorerData;
            if (dt == null)
            {
                return;
            }

            SumData(dt);
            RemoveThread(dt.FullPath);

            RaiseFileExplorerFileChangedEvent();
        }

        /// <summary>
        /// Depth-first walk. A file is added once by its path, and its directory is listed if not
        /// already present. A folder raises an update, enumerates its children (a failure quietly
        /// ends that branch), lists itself only when ShellObject is null, and recurses. For
        /// example, C:\A holding x (10) and y (20) adds two keys, adds 30 to AllFileSize, and lists
        /// C:\A once.
        /// </summary>
        private void SumData(FileExplorerData data)
        {
            if (IsStopSum || (data == null) || string.IsNullOrEmpty(data.FullPath))
            {
                return;
            }

            if (!data.IsFolder)
            {
                lock (this._allCheckedFiles)
                {
                    if (!this._allCheckedFiles.ContainsKey(data.FullPath))
                    {
                        this._allCheckedFiles.Add(data.FullPath, data.Size);
                        AllFileSize += data.Size;
                    }
                }

                string dir = GetDirectoryName(data.FullPath);
                lock (this._allCheckedFolders)
                {
                    var hasFiles = this._allCheckedFolders.Where(o => CommonProvider.IsPathEqual(o, dir));
                    if (CommonProvider.IsNull(hasFiles))
                    {
                        this._allCheckedFolders.Add(dir);
                    }
                }

                RaiseFileExplorerFileChangedEvent();

                return;
            }

            RaiseFileExplorerFileChangedEvent();

            List<FileExplorerData> datas;
            try
            {
                datas = data.EnumerateFileSystemEntries(true).ToList();
            }
            catch
            {
                return;
            }

            lock (this._allCheckedFolders)
            {
                if (data.ShellObject == null && !this._allCheckedFolders.Any(o => CommonProvider.IsPathEqual(o, data.FullPath)))
                {
                    this._allCheckedFolders.Add(data.FullPath);
                }
            }

            if (datas != null)
            {
                foreach (FileExplorerData item in datas)
                {
                    if (IsStopSum || (item == null))
                    {
                        // A null child or a stop request ends the rest of this folder's children,
                        // not only the current one.
                        break;
                    }

                    SumData(item);
                }
            }
        }

        /// <summary>
        /// isComplate is read under the lock, but the counts are read afterwards without it, so
        /// they can change between the two reads.
        /// </summary>
        private void RaiseFileExplorerFileChangedEvent()
        {
            if (this.InfoUpdated != null)
            {
                bool isComplate = true;

                lock (collectThreads)
                {
                    isComplate = collectThreads.Count <= 0;
                }


                this.InfoUpdated(this.AllCheckedFilesCount, this.AllCheckedFoldersCount, this.AllFileSize, isComplate);
            }
        }

        /// <summary>
        /// Returns the text before the last backslash. "C:\A\b.txt" gives "C:\A" and "C:\f" gives
        /// "C:". A path with no backslash, or one only at index 0, gives an empty string.
        /// </summary>
        private string GetDirectoryName(string path)
        {
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            int idx = path.LastIndexOf('\\');
            if (idx > 0)
            {
                return path.Substring(0, idx);
            }

            return string.Empty;
        }

        #endregion
    }
}
