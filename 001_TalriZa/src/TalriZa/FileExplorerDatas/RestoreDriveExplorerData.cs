/*
 * Represents one node of a restore-drive browser tree and lists its children from one of two
 * sources. The first source is the INBDirectory held in UserData, walked as first child and then
 * next sibling until null. The second is a folder listing from the factory's parsed JSON index,
 * used by the filter-taking enumerations when the file at the static JsonFilePath exists. The
 * walks run as TaskOrder tasks keyed by operation name plus FullPath, and the caller blocks in
 * getSyncResult until that task is done, failed or gone. Each INBDirectory a walk obtains is
 * registered with RestoreDriveExplorerDataFactory so the factory's Dispose can release it, and
 * each enumeration drops entries matching FilterKeywords.
 */
using TalriZa.Common;
using NBEngineLib;
using ZennoRo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ZennoRo.Shell;

namespace TalriZa.FileExplorerDatas
{
    /// <summary>
    /// A tree node whose FullPath, DisplayName and LastModifyTime come either from the INBDirectory
    /// stored in UserData (through SetProperty) or from a JSON index entry (through GetDatas).
    /// </summary>
    public class RestoreDriveExplorerData : FileExplorerData
    {
        public string BackUpPath { get; set; }

        List<FileExplorerData> _childNodes;
        public override List<FileExplorerData> ChildNodes
        {
            get { return _childNodes; }
            set
            {
                if (_childNodes != value)
                    _childNodes = value;
            }
        }

        /// <summary>
        /// Empty for folders and "NoExtension" for files without one, so a file never yields an
        /// empty value; for example "D:\a\readme" gives "NoExtension", and all such files share one
        /// icon cache entry in LoadIcon.
        /// </summary>
        private string Extension
        {
            get
            {
                if (IsFolder)
                    return string.Empty;
                var extension = Path.GetExtension(FullPath);
                return string.IsNullOrEmpty(extension) ? "NoExtension" : extension;
            }
        }

        /// <summary>
        /// Static and shared by every node and by the factory; an entry is skipped whenever
        /// CommonProvider.IsContains matches its display name (or, in the factory, its backup path)
        /// against any keyword here.
        /// </summary>
        internal static List<string> FilterKeywords = new List<string>() { "$RECYCLE.BIN", "System Volume Information", "$RmMetadata", "Recycle Bin", "Recycler" };


        /// <summary>
        /// 构造函数，为简化VM构建，赋值IsComputerNodes
        /// </summary>
        public RestoreDriveExplorerData()
        {
            IsComputerNodes = true;
        }

        /// <summary>
        /// 设置路径，显示名称，修改时间
        /// </summary>
        /// <param name="node"></param>
        internal static void SetProperty(FileExplorerData node)
        {
            if (node == null) return;
            if (node.UserData == null) return;

            var item = node.UserData as INBDirectory;
            if (item == null) return;

            // The three reads run in order inside one try, so if a later call throws, the earlier
            // values stay set; for example a failing GetModifiedDate leaves FullPath and
            // DisplayName filled but LastModifyTime unchanged.
            try
            {
                //设置路径，显示名称            
                node.FullPath = item.GetPath();
                node.DisplayName = item.GetWinName();
                //设置修改时间
                node.LastModifyTime = (DateTime)item.GetModifiedDate();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 获取该路径是否是文件夹，在路径无法获取实用（异常，文件夹不存在等）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        internal static bool GetIsFolder(INBDirectory item)
        {
            // A directory whose IsDirectory call throws is reported as a file, so the enumerations
            // then treat it as a file (for example by calling GetFileSize on it).
            try
            {
                return item.IsDirectory();
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// 获取目录节点的子节点
        /// </summary>
        /// <param name="jobData"></param>
        /// <returns></returns>
        internal static INBDirectory getFristChild(INBDirectory jobData)
        {
            if (jobData == null)
                return null;

            try
            {
                // The child is registered before it is returned so the factory's Dispose can
                // release it; if GetChild throws, nothing is registered and null is returned,
                // which callers read as "no children".
                var resultINB = jobData.GetChild();
                RestoreDriveExplorerDataFactory.AddNBDirectory(resultINB);

                return resultINB;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// 获取下一个兄弟目录，用于枚举查找子目录时，从第一个子目录切换到下一个子目录
        /// </summary>
        /// <param name="jobData"></param>
        /// <returns></returns>
        internal static INBDirectory getBrotherNode(INBDirectory jobData)
        {
            if (jobData == null)
                return null;

            try
            {
                // A throwing GetNext ends the caller's sibling loop early, exactly as if the
                // current item were the last child.
                var resultINB = jobData.GetNext();
                RestoreDriveExplorerDataFactory.AddNBDirectory(resultINB);

                return resultINB;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// 获取路径
        /// </summary>
        /// <param name="jobData"></param>
        /// <returns></returns>
        internal static string getPath(INBDirectory jobData)
        {
            if (jobData == null)
                return string.Empty;

            try
            {
                return jobData.GetPath();
            }
            catch (Exception) { }

            return string.Empty;
        }

        internal static string getBackupPath(INBDirectory jobData)
        {
            if (jobData == null)
                return string.Empty;

            // Both path helpers return the INBDirectory's GetPath value and turn a null argument
            // or any exception into an empty string.
            try
            {
                return jobData.GetPath();
            }
            catch (Exception) { }

            return string.Empty;
        }

        /// <summary>
        /// 枚举所有子节点
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="isEndPage"></param>
        /// <returns></returns>
        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            // Paging is not applied here: the whole child list is returned as one page, so
            // isEndPage is set true up front.
            isEndPage = true;

            // The key ties the background task to its result; getSyncResult polls with this same
            // key.
            var taskKey = "EnumerateDirectories" + FullPath;
            TaskOrder.Instance.BeginInvoke(taskKey, new Func<List<FileExplorerData>>(enumerateDirectoriesSync));

            // Blocks the calling thread until the task finishes; the result is null when the task
            // produced no list or is no longer known to TaskOrder.
            return getSyncResult(taskKey);
        }

        /// <summary>
        /// EnumerateFileSystemEntries，枚举文件和文件夹
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            LogHelper.Log("EnumerateFileSystemEntries: {0}==>", this.FullPath);

            var taskKey = "EnumerateFileSystemEntries" + FullPath;
            TaskOrder.Instance.BeginInvoke(taskKey, new Func<List<FileExplorerData>>(enumerateFileSystemEntriesSync));

            return getSyncResult(taskKey);
        }

        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            // Without the index file the live INBDirectory tree is walked in the background; with
            // it, the listing is read from the parsed index instead.
            if (!File.Exists(JsonFilePath))
            {
                // The filter is part of the key, so the same folder with different filters runs as
                // separate tasks.
                var taskKey = "EnumerateFiles " + filter + FullPath;
                TaskOrder.Instance.BeginInvoke(taskKey, new Func<string, List<FileExplorerData>>(enumerateFilesSync), filter);

                return getSyncResult(taskKey);
            }
            else
            {
                // Parses the index only on the first call after the factory resets its loaded
                // flag; later calls return at once.
                RestoreDriveExplorerDataFactory.InitSearchIndex(JsonFilePath);
                var fileSystemEntries = getFileSystemEntriesFromJson();
                // When the index is empty or has no entry for this FullPath, null is returned and
                // the live tree is not consulted as a fallback.
                if (fileSystemEntries == null)
                    return null;

                var ret = new List<FileExplorerData>();
                // validString is true when filter is null or empty, in which case every remaining
                // file is kept.
                var validString = string.IsNullOrEmpty(filter);

                foreach (var fileEntry in fileSystemEntries)
                {
                    // Order of checks: keyword exclusion, then folders are dropped, then the name
                    // filter.
                    if (FilterKeywords.Any(o => CommonProvider.IsContains(fileEntry.DisplayName, o)))
                        continue;

                    if (fileEntry.IsFolder)
                        continue;

                    if (!validString)
                    {
                        if (CommonProvider.IsContains(fileEntry.DisplayName, filter))
                        {
                            ret.Add(fileEntry);
                        }                        
                    }
                    else
                    {
                        ret.Add(fileEntry);
                    }
                }

                return ret;
            }
        }

        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            if (!File.Exists(JsonFilePath))
            {
                var taskKey = "EnumerateDirectories " + filter + FullPath;
                TaskOrder.Instance.BeginInvoke(taskKey, new Func<string, List<FileExplorerData>>(enumerateDirectoriesSync), filter);

                return getSyncResult(taskKey);
            }
            else
            {
                RestoreDriveExplorerDataFactory.InitSearchIndex(JsonFilePath);
                var fileSystemEntries = getFileSystemEntriesFromJson();
                if (fileSystemEntries == null)
                    return null;

                var ret = new List<FileExplorerData>();
                var validString = string.IsNullOrEmpty(filter);

                foreach (var fileEntry in fileSystemEntries)
                {
                    if (FilterKeywords.Any(o => CommonProvider.IsContains(fileEntry.DisplayName, o)))
                        continue;

                    // Mirror of EnumerateFiles(filter), except that only folders pass.
                    if(!fileEntry.IsFolder)
                        continue;

                    if (!validString)
                    {
                        if (CommonProvider.IsContains(fileEntry.DisplayName, filter))
                        {
                            ret.Add(fileEntry);
                        }
                    }
                    else
                    {
                        ret.Add(fileEntry);
                    }
                }

                return ret;
            }
        }

        public override string ToString()
        {
            return string.Format("RestoreDriveExplorerData:{0}", FullPath);
        }

        /// <summary>
        /// Both caches are static and keyed by Extension, so every node with the same extension
        /// reuses one icon and type name.
        /// </summary>
        private static Dictionary<string, ImageSource> cacheIcons = new Dictionary<string, ImageSource>();

        private static Dictionary<string, string> cacheTypeNames = new Dictionary<string, string>();

        public override void LoadIcon()
        {
            try
            {
                if (string.IsNullOrEmpty(this.BackUpPath) && string.IsNullOrEmpty(this.FullPath))
                    return;

                string fileType = string.Empty;
                // A drive root such as "D:\" equals its own path root, so it gets a directory icon
                // and returns before FileType is set.
                if (CommonProvider.IsPathEqual(this.FullPath, Path.GetPathRoot(this.FullPath)))
                {
                    this.Icon = CommonProvider.LoadFileInfo(this.FullPath, FileAttributes.Directory);
                    return;
                }

                // A non-empty Extension means the node is a file (including "NoExtension");
                // folders fall to the else branch.
                if (!string.IsNullOrEmpty(this.Extension))
                {
                    if (cacheIcons.Keys.Contains(this.Extension))
                    {
                        this.Icon = cacheIcons[this.Extension];
                        this.FileType = cacheTypeNames[this.Extension];
                    }
                    else
                    {
                        this.Icon = CommonProvider.LoadFileInfo(this.FullPath, FileAttributes.Normal, out fileType);
                        this.FileType = fileType;
                        // A type name is cached only when non-empty and an icon only when
                        // non-null, so a failed lookup is retried for the next node with that
                        // extension.
                        if (!string.IsNullOrEmpty(fileType) && !cacheTypeNames.ContainsKey(this.Extension))
                        {
                            cacheTypeNames.Add(this.Extension, fileType);
                        }
                        if (this.Icon != null)
                            cacheIcons.Add(this.Extension, this.Icon);
                    }
                }
                else
                {
                    // Folder icons are looked up every time and are not cached.
                    this.Icon = CommonProvider.LoadFileInfo(FullPath, FileAttributes.Directory, out fileType);
                    this.FileType = fileType;
                }
            }
            catch (Exception ex)
            {
                // On any exception the node keeps whatever Icon and FileType it already had.
                Trace.WriteLine("LoadIcon Exception:" + ex.ToString());
            }
        }

        /// <summary>
        /// Both insert operations throw NotSupportedException, so callers must not insert nodes
        /// into this tree.
        /// </summary>
        public override FileExplorerData InsertFromPath(string path) { throw new NotSupportedException(); }
        public override FileExplorerData InsertFromShell(DataSourceShell shell) { throw new NotSupportedException(); }

        public override void Dispose() { }

        /// <summary>
        /// 枚举方法，使用NeroTalriza接口功能
        /// </summary>
        /// <returns></returns>
        List<FileExplorerData> enumerateDirectoriesSync()
        {
            // Returns an empty list when UserData is null but null when UserData is not an
            // INBDirectory or has no first child; getSyncResult passes that null straight back to
            // the caller of EnumerateDirectories.
            var ret = new List<FileExplorerData>();
            if (this.UserData != null)
            {
                var existedItem = this.UserData as INBDirectory;
                if (existedItem == null)
                    return null;

                var item = getFristChild(existedItem);
                if (item == null)
                    return null;
                else
                {
                    //该迭代器为下一个兄弟节点获取，非全部枚举。
                    while (item != null)
                    {
                        if (GetIsFolder(item))
                        {
                            RestoreDriveExplorerData subFolderNode = new RestoreDriveExplorerData();
                            subFolderNode.IsFolder = true;
                            subFolderNode.UserData = item;
                            SetProperty(subFolderNode);

                            // The keyword check must follow SetProperty because DisplayName is
                            // only known after it, and the item must advance before continue or
                            // the loop would revisit the same item forever.
                            if (FilterKeywords.Any(o => CommonProvider.IsContains(subFolderNode.DisplayName, o)))
                            {
                                item = getBrotherNode(item);
                                continue;
                            }

                            ret.Add(subFolderNode);
                        }
                        item = getBrotherNode(item);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 枚举EnumerateFileSystemEntries
        /// 枚举文件和文件夹
        /// </summary>
        /// <returns></returns>
        List<FileExplorerData> enumerateFileSystemEntriesSync()
        {
            // Unlike the folder-only walks, this one applies the keyword filter before testing
            // IsDirectory, and fills Size with -1 for folders and GetFileSize for files.
            var ret = new List<FileExplorerData>();
            var existedItem = this.UserData as INBDirectory;
            if (existedItem != null)
            {
                var item = getFristChild(existedItem);
                while (item != null)
                {
                    RestoreDriveExplorerData subFolderNode = new RestoreDriveExplorerData();
                    subFolderNode.UserData = item;

                    SetProperty(subFolderNode);
                    if (FilterKeywords.Any(o => CommonProvider.IsContains(subFolderNode.DisplayName, o)))
                    {
                        item = getBrotherNode(item);
                        continue;
                    }

                    if (GetIsFolder(item))
                    {
                        subFolderNode.Size = -1;
                        subFolderNode.IsFolder = true;
                    }
                    else
                    {
                        subFolderNode.IsFolder = false;
                        subFolderNode.Size = item.GetFileSize();
                    }

                    // BackUpPath falls back to the FullPath set by SetProperty when GetPath fails
                    // or is empty.
                    var bPath = getBackupPath(item);
                    if (string.IsNullOrEmpty(bPath))
                    {
                        bPath = subFolderNode.FullPath;
                    }
                    subFolderNode.BackUpPath = bPath;

                    ret.Add(subFolderNode);

                    item = getBrotherNode(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// Keeps only non-folders; Size and BackUpPath are read before the keyword check, so
        /// excluded files still cost those calls.
        /// </summary>
        List<FileExplorerData> enumerateFilesSync(string filter)
        {
            var ret = new List<FileExplorerData>();
            var existedItem = this.UserData as INBDirectory;
            if (existedItem != null)
            {
                //枚举所有文件
                var item = getFristChild(existedItem);
                while (item != null)
                {
                    if (!GetIsFolder(item))
                    {
                        RestoreDriveExplorerData subFolderNode = new RestoreDriveExplorerData();
                        subFolderNode.IsFolder = false;
                        subFolderNode.UserData = item;
                        subFolderNode.Size = item.GetFileSize();
                        SetProperty(subFolderNode);
                        subFolderNode.BackUpPath = getBackupPath(item);
                        if (FilterKeywords.Any(o => CommonProvider.IsContains(subFolderNode.DisplayName, o)))
                        {
                            item = getBrotherNode(item);
                            continue;
                        }
                        if (string.IsNullOrEmpty(filter))
                        {
                            ret.Add(subFolderNode);
                        }
                        else
                        {
                            if (CommonProvider.IsContains(subFolderNode.DisplayName, filter))
                            {
                                ret.Add(subFolderNode);
                            }
                        }

                    }
                    item = getBrotherNode(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// Folder counterpart of enumerateFilesSync: keyword exclusion first, then an optional name
        /// filter against DisplayName.
        /// </summary>
        List<FileExplorerData> enumerateDirectoriesSync(string filter)
        {
            var ret = new List<FileExplorerData>();
            var existedItem = this.UserData as INBDirectory;
            if (existedItem != null)
            {
                //枚举所有子目录
                var item = getFristChild(existedItem);
                while (item != null)
                {
                    if (GetIsFolder(item))
                    {
                        RestoreDriveExplorerData subFolderNode = new RestoreDriveExplorerData();
                        subFolderNode.IsFolder = true;
                        subFolderNode.UserData = item;
                        SetProperty(subFolderNode);
                        subFolderNode.BackUpPath = getBackupPath(item);
                        if (FilterKeywords.Any(o => CommonProvider.IsContains(subFolderNode.DisplayName, o)))
                        {
                            item = getBrotherNode(item);
                            continue;
                        }
                        if (string.IsNullOrEmpty(filter))
                        {
                            ret.Add(subFolderNode);
                        }
                        else
                        {
                            if (CommonProvider.IsContains(subFolderNode.DisplayName, filter))
                            {
                                ret.Add(subFolderNode);
                            }
                        }

                    }
                    item = getBrotherNode(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// Polls every 10 ms with no time limit; it returns null for a task no longer queued
        /// (None), or when the result is not a list.
        /// </summary>
        private List<FileExplorerData> getSyncResult(string taskKey)
        {
            List<FileExplorerData> ret = null;
            while (true)
            {
                var status = TaskOrder.Instance.QueryStatus(taskKey);
                // A task that ended in Exception is read the same way as Done; whatever it stored
                // is cast to a list, and a non-list becomes null.
                if (status == TaskStatus.Done || status == TaskStatus.Exception)
                {
                    ret = TaskOrder.Instance.QueryResult(taskKey) as List<FileExplorerData>;
                    break;
                }
                else if (status == TaskStatus.None)
                {
                    break;
                }
                else
                {
                    // The wait happens on the calling thread, so whichever thread calls an
                    // enumeration stays blocked until the task leaves the running states.
                    System.Threading.Thread.Sleep(10);
                }
            }
            return ret;
        }

        /// <summary>
        /// Two empty paths count as equal; a lone separator never matches anything, not even
        /// itself; otherwise a trailing separator is added and the comparison ignores case, so
        /// "C:\A" and "c:\a\" are equal.
        /// </summary>
        bool isSamePath(string absolutePath, string pathB)
        {
            if (string.IsNullOrEmpty(absolutePath) && string.IsNullOrEmpty(pathB))
                return true;

            if (string.IsNullOrEmpty(absolutePath) || string.IsNullOrEmpty(pathB))
                return false;

            if (absolutePath == System.IO.Path.DirectorySeparatorChar.ToString() || pathB == System.IO.Path.DirectorySeparatorChar.ToString())
                return false;

            if (!absolutePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                absolutePath += System.IO.Path.DirectorySeparatorChar.ToString();

            if (!pathB.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                pathB += System.IO.Path.DirectorySeparatorChar.ToString();

            return string.Equals(absolutePath, pathB, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Static and shared by all nodes; set by the factory's InitDefaultDataSource, and its
        /// existence on disk decides which source the filter-taking enumerations use.
        /// </summary>
        internal static string JsonFilePath = string.Empty;
        IEnumerable<FileExplorerData> getFileSystemEntriesFromJson()
        {
            if (RestoreDriveExplorerDataFactory.IsSearchDataNull)
                return null;

            // The lookup appends a backslash and lowercases FullPath to match the keys built in
            // InitSearchIndex.
            var folderInfo = RestoreDriveExplorerDataFactory.GetFolderInfoFromData(FullPath);

            if (folderInfo == null)
                return null;

            if (folderInfo.FileSystemInfos == null)
                return null;

            return GetDatas(folderInfo.FileSystemInfos, FullPath);
        }

        /// <summary>
        /// Builds nodes from index entries without UserData, so these nodes cannot walk the live
        /// tree; their EnumerateFileSystemEntries and paged EnumerateDirectories return empty
        /// lists.
        /// </summary>
        internal static List<FileExplorerData> GetDatas(List<FileSystemInfo> files, string fullPath)
        {
            if (files == null)
                return null;
            var ret = new List<FileExplorerData>();
            foreach (var item in files)
            {
                var data = new RestoreDriveExplorerData();
                data.IsFolder = item.IsFolder;
                data.IsShowCheckBox = true;
                data.LastModifyTime = item.LastW;
                data.Size = item.Size;
                // fullPath is a local that keeps the added backslash, so the check only changes it
                // once; for example "D:\Docs" with entry "a.txt" yields FullPath "D:\Docs\a.txt"
                // and DisplayName "a.txt".
                if (!fullPath.EndsWith("\\"))
                    fullPath += "\\";
                data.FullPath = fullPath + item.Name;
                data.ToolTip = data.FullPath;
                data.DisplayName = System.IO.Path.GetFileName(data.FullPath);
                ret.Add(data);
            }
            return ret;
        }
    }
}
