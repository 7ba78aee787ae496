/*
 * Builds explorer nodes for a file browser, mixing plain file-system paths with shell items. A
 * DefaultExplorerData node whose FullPath is an existing directory, and does not end with the
 * current user name, lists its children through System.IO with CommonProvider attribute checks.
 * Any other node falls back to its wrapped DataSourceShell and that shell's sub-items. Icons and
 * type names are cached per extension in static dictionaries shared by every node. The drive list
 * built while paging the node marked "My Computer" is kept in a static list, which later flat
 * listings of that node return. DefaultDataFactory creates the two root nodes: a computer node
 * expanded on init and a personal-folder node holding one placeholder child.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZennoRo.Shell;
using System.Diagnostics;

namespace ZennoRo.Data
{
    public class DefaultExplorerData : FileExplorerData
    {
        /// <summary>
        /// Static list shared by all instances. It is filled by the paged EnumerateDirectories when
        /// the "My Computer" node yields at least one drive. Once it is non-empty,
        /// EnumerateFileSystemEntries returns it as-is for that node, so the fixed-drive filtering
        /// done during paging decides what later flat listings show.
        /// </summary>
        public static List<DefaultExplorerData> cacheDataForPartitions = new List<DefaultExplorerData>();

        /// <summary>
        /// Cache Icons:Map(string type,ImageSource icon),string type is extension of FullPath.
        /// </summary>
        static Dictionary<string, System.Windows.Media.ImageSource> cacheIcons = new Dictionary<string, System.Windows.Media.ImageSource>();

        /// <summary>
        /// Cache TypeNames:Map(string type,string typeName),string type is extension of FullPath.
        /// </summary>
        static Dictionary<string, string> cacheTypeNames = new Dictionary<string, string>();

        private List<FileExplorerData> _childNodes;
        public override List<FileExplorerData> ChildNodes
        {
            get
            {
                return _childNodes;
            }
            set
            {
                if (_childNodes != value)
                    _childNodes = value;
            }
        }

        /// <summary>
        /// Key for the icon and type-name caches. It is empty for folders, so LoadIcon never caches
        /// them. Files without an extension get "NoExtension" and share one entry. Otherwise it is
        /// the extension with its dot, as Path.GetExtension returns it: "C:\a\b.txt" gives ".txt".
        /// </summary>
        private string Extension
        {
            get
            {
                if (IsFolder)
                    return string.Empty;

                var ext = Path.GetExtension(FullPath);
                if (string.IsNullOrEmpty(ext))
                    return "NoExtension";
                return ext;
            }
        }

        #region Mehtods
        /// <summary>
        /// Get folder from path.
        /// </summary>
        private DefaultExplorerData GetDataFromPath(string path)
        {
            // Non-existing paths give null, and the query in the paged EnumerateDirectories drops
            // those nulls.
            if (!CommonProvider.Directory.Exists(path, 0))
                return null;
            DefaultExplorerData data = null;
            // If a step after construction throws, such as reading LastWriteTime, the exception is
            // logged and the partly filled node is still returned, because data was already
            // assigned.
            try
            {
                // IsComputerNodes is copied from this node, so a child keeps the branch flag of
                // its parent.
                data = new DefaultExplorerData()
                {
                    FullPath = path,
                    DisplayName = Path.GetFileName(path),
                    IsComputerNodes = IsComputerNodes
                };
                // Size -1 is how every folder node in this file marks that it has no byte length.
                data.Size = -1;

                data.LastModifyTime = (new DirectoryInfo(path)).LastWriteTime;
                data.IsFolder = true;
            }
            catch (Exception exp)
            {
                LogHelper.Log(exp);
            }

            return data;

        }

        /// <summary>
        /// Builds a node for a file or a directory. If CommonProvider reports the path as neither,
        /// the node carries only FullPath and DisplayName, with default size, time and folder flag.
        /// </summary>
        private FileExplorerData GetFileSystemEntryDataFromPath(string filePath)
        {
            FileExplorerData data = new DefaultExplorerData { FullPath = filePath };
            data.DisplayName = Path.GetFileName(filePath);

            if (CommonProvider.File.Exists(filePath, 0))
            {
                data.IsFolder = false;
                var f = new System.IO.FileInfo(filePath);
                data.Size = f.Length;
                data.LastModifyTime = f.LastWriteTime;
            }
            if (CommonProvider.Directory.Exists(filePath, 0))
            {
                data.IsFolder = true;
                var d = new DirectoryInfo(filePath);
                data.Size = -1;
                data.LastModifyTime = d.LastWriteTime;
                data.IsFolder = true;
            }

            return data;

        }

        /// <summary>
        /// Maps a shell item to a folder-flagged node. FullPath prefers Path, so items without a
        /// file path get their parsing name instead.
        /// </summary>
        private FileExplorerData GetDataFromShell(DataSourceShell shell)
        {
            FileExplorerData explorerData = new DefaultExplorerData();
            if (!string.IsNullOrEmpty(shell.Path))
            {
                explorerData.FullPath = shell.Path;
            }
            else
                explorerData.FullPath = shell.ParsingName;

            explorerData.ShellObject = shell;
            explorerData.Icon = shell.Icon;
            explorerData.Size = -1;
            explorerData.IsFolder = true;
            explorerData.DisplayName = shell.DisplayName;
            explorerData.FileType = shell.TypeName;
            return explorerData;
        }

        /// <summary>
        /// Get FileExplorerData from shell.For Tree.
        /// </summary>
        private DefaultExplorerData GetDataFromShellForTree(DataSourceShell shellItem)
        {
            // Unlike GetDataFromShell, this prefers ParsingName over Path and copies
            // IsComputerNodes from this node, so tree children inherit the branch flag.
            DefaultExplorerData data = new DefaultExplorerData()
            {
                FullPath = string.IsNullOrEmpty(shellItem.ParsingName) ? shellItem.Path : shellItem.ParsingName,
                DisplayName = shellItem.DisplayName,
                Icon = shellItem.Icon,
                Size = -1,
                ShellObject = shellItem,
                IsFolder = true,
                IsComputerNodes = IsComputerNodes,
                FileType = shellItem.TypeName
            };
            // The test uses this node's own FullPath, the parent being enumerated, so every child
            // listed under that parsing name gets IsShowCheckBox false.
            if (FullPath == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
            {
                data.IsShowCheckBox = false;
            }
            return data;
        }

        /// <summary>
        /// A null return means the enumeration could not be started. The CheckFileAttributes filter
        /// is deferred and runs only when the caller iterates.
        /// </summary>
        private IEnumerable<string> GetDataCollectionFromDirectory()
        {
            try
            {
                var dirs = Directory.EnumerateDirectories(FullPath).Where(o => CommonProvider.CheckFileAttributes(o));
                return dirs;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Override
        /// <summary>
        /// Paged subfolder listing for the tree. isEndPage starts true, so every early null return
        /// also tells the caller there are no further pages.
        /// </summary>
        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            isEndPage = true;
            if (CommonProvider.IsNullOrEmpty(FullPath))
                return null;

            // Existing directories go through System.IO. Paths ending with the current user name,
            // and non-directory FullPaths such as shell parsing names, take the shell branch
            // below.
            if (CommonProvider.Directory.Exists(FullPath, 0) && !FullPath.EndsWith(Environment.UserName))
            {
                IEnumerable<string> dirs = GetDataCollectionFromDirectory();
                if (CommonProvider.IsNotNull(dirs))
                {
                    var source = from o in dirs
                                 select GetDataFromPath(o) into o
                                 where o != null
                                 select o;
                    if (CommonProvider.IsNotNull(source))
                    {
                        // With pageSize 50 and pageIndex 2, this skips 100 folders and takes up to
                        // 50. The query stays lazy, so Count and ToList below each enumerate it
                        // and call GetDataFromPath again.
                        var result = source.Skip(pageSize * pageIndex).Take(pageSize);
                        if (CommonProvider.IsNotNull(result))
                        {
                            // Errors thrown while the deferred query reads the directory surface
                            // here and return null.
                            try
                            {
                                // Fewer items than pageSize marks the last page. Returning 30 of
                                // 50 gives true. Exactly 50 gives false, so the caller asks for
                                // one more page, which comes back empty with isEndPage true.
                                isEndPage = result.Count() < pageSize;
                                return result.Select(o => o as FileExplorerData).ToList();
                            }
                            catch
                            {
                                return null;
                            }
                        }
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;

            }
            else
            {
                // In the shell branch, a node without a DataSourceShell cannot be listed.
                var ds = ShellObject as DataSourceShell;
                if (ds == null) return null;

                IEnumerable<DataSourceShell> dirs = null;
                try
                {
                    // For this parsing name the shell object pages itself and sets isEndPage.
                    // Every other shell node returns all its items in one call and leaves
                    // isEndPage true.
                    if (ds.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
                    {
                        dirs = ds.GetFolderByPage(pageSize, pageIndex, out isEndPage);

                    }
                    else
                    {
                        if (ds.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}") //My Computer
                        {
                            dirs = ds.GetSubItems();

                            // Drive filtering for "My Computer". An item is kept only if its path
                            // answers CheckPathExistWithTimeout with a 0.2 timeout, appears in
                            // Directory.GetLogicalDrives, and has DriveType.Fixed. Removable,
                            // network and unresponsive drives are therefore dropped.
                            try
                            {
                                var logicalDrives = Directory.GetLogicalDrives();
                                var noCompletre = new List<DataSourceShell>();
                                foreach (var dir in dirs)
                                {
                                    var isExists = CommonProvider.CheckPathExistWithTimeout(dir.Path, 0.2);
                                    if (isExists==true)
                                    {
                                        // Directory.GetLogicalDrives returns roots in the form
                                        // "C:\", so dir.Path has to match that exact text.
                                        if (logicalDrives.Contains(dir.Path))
                                        {
                                            var driveType = CommonProvider.GetDriveType(dir.Path);
                                            if (driveType != null && driveType==System.IO.DriveType.Fixed)
                                            {
                                                noCompletre.Add(dir);
                                            }
                                        }
                                    }
                                    
                                }
                                dirs = noCompletre;
                            }
                            catch
                            {
                                // An error while filtering returns null, and
                                // cacheDataForPartitions keeps its previous content.
                                return null;
                            }
                        }
                        else
                            dirs = ds.GetSubItems();
                    }


                }
                catch
                {
                }
                // If GetSubItems or the shell paging threw, the empty catch above leaves dirs null
                // and null is returned here.
                if (CommonProvider.IsNull(dirs))
                    return null;

                var results = new List<DefaultExplorerData>();
                foreach (var shellItem in dirs)
                {
                    DefaultExplorerData data = GetDataFromShellForTree(shellItem);
                    results.Add(data);
                }

                // Only a non-empty drive list replaces the shared cache, so an empty listing keeps
                // the last one.
                if (ds.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" && results.FirstOrDefault() != null)  //My Computer
                {
                    cacheDataForPartitions = results.ToList();

                }


                return results.Select(o => o as FileExplorerData).ToList();

            }
        }


        /// <summary>
        /// Flat listing of a folder's files and folders. Exceptions are logged and give null. The
        /// System.IO branches return lazy queries, so errors that occur during their iteration
        /// reach the caller instead of this catch.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            try
            {

                if (CommonProvider.Directory.Exists(FullPath, 0) && !FullPath.EndsWith(Environment.UserName))
                {
                    // For the desktop, the shell's sub-items are merged with the real files in the
                    // desktop folder, skipping two parsing names. Folders therefore come only from
                    // the shell here.
                    if (FullPath == Environment.GetFolderPath(Environment.SpecialFolder.Desktop))
                    {
                        var shell = ShellObject as DataSourceShell;
                        if (shell != null)
                        {
                            var shellSource = shell.GetSubItems();
                            if (CommonProvider.IsNull(shellSource)) return null;
                            var source = new List<FileExplorerData>();
                            foreach (var s in shellSource)
                            {
                                if (s.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}") continue;
                                if (s.ParsingName == "::{208D2C60-3AEA-1069-A2D7-08002B30309D}") continue;
                                source.Add(GetDataFromShell(s));
                            }
                            var paths = from o in Directory.EnumerateFiles(FullPath)
                                        where CommonProvider.CheckFileAttributes(o)
                                        select o;
                            foreach (var path in paths)
                            {
                                source.Add(GetFileSystemEntryDataFromPath(path));
                            }
                            return source;
                        }
                        else
                        {
                            // Without a shell object, the desktop is listed like any other folder.
                            var results = Directory.EnumerateFileSystemEntries(FullPath).Where(o => CommonProvider.CheckFileAttributes(o))
                                .Select(o => GetFileSystemEntryDataFromPath(o));
                            return results;
                        }

                    }
                    else
                    {
                        var results = Directory.EnumerateFileSystemEntries(FullPath).Where(o => CommonProvider.CheckFileAttributes(o))
                            .Select(o => GetFileSystemEntryDataFromPath(o));
                        return results;
                    }

                }
                else
                {
                    var ds = ShellObject as DataSourceShell;
                    if (ds == null) return null;

                    //显示计算机分区到界面.
                    if (ds.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" && cacheDataForPartitions.Count > 0) //My Computer
                    {
                        // This returns the shared cache itself: the drive nodes from the last
                        // paged tree listing, already limited to fixed drives.
                        return cacheDataForPartitions;

                    }
                    else
                    {
                        // On the uncached route, "My Computer" items are kept only if their path
                        // is in Environment.GetLogicalDrives. Drive type is not checked here,
                        // unlike on the paging route.
                        var dirs = ds.GetSubItems();
                        if (CommonProvider.IsNull(dirs))
                            return null;
                        var results = new List<FileExplorerData>();
                        foreach (var shellItem in dirs)
                        {
                            if (ds.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}") //My Computer
                            {
                                var logicalDrives = Environment.GetLogicalDrives();
                                if (!CommonProvider.IsContains(logicalDrives, shellItem.Path))
                                    continue;
                            }

                            if (shellItem.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}") //Network：policy.
                                continue;

                            // When DataFactory.FilterDriveFormatsForInclude is set, any item with
                            // a path must have a drive format in that set. Items whose format
                            // cannot be read are skipped. Items without a path bypass this check
                            // entirely.
                            if (CommonProvider.IsNotNull(DataFactory.FilterDriveFormatsForInclude) && !CommonProvider.IsNullOrEmpty(shellItem.Path))
                            {
                                var format = CommonProvider.GetDriveFormat(shellItem.Path);
                                if (CommonProvider.IsNullOrEmpty(format)) continue;

                                if (!CommonProvider.IsContains(DataFactory.FilterDriveFormatsForInclude, format)) continue;
                            }
                            var data = GetDataFromShell(shellItem);
                            // The attribute check runs on the mapped FullPath, which for pathless
                            // items is the parsing name.
                            if (CommonProvider.CheckFileAttributes(data.FullPath))
                                results.Add(data);
                        }
                        return results;
                    }



                }
            }
            catch (Exception exp)
            {
                LogHelper.Log(exp);
            }
            return null;
        }

        /// <summary>
        /// Lists files, optionally narrowed by filter; an empty filter lists all files. Results are
        /// lazy, and errors raised during iteration reach the caller.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            try
            {


                if (CommonProvider.IsNullOrEmpty(filter))
                {
                    return Directory.EnumerateFiles(FullPath).Where(o => CommonProvider.CheckFileAttributes(o)).Select(o => GetFileSystemEntryDataFromPath(o));
                }

                // The filter is tested only against Path.GetFileName(o), so folder parts of the
                // path never match.
                return Directory.EnumerateFiles(FullPath).Where(o => CommonProvider.CheckFileAttributes(o) && CommonProvider.IsContains(Path.GetFileName(o), filter))
                    .Select(o => GetFileSystemEntryDataFromPath(o));
            }
            catch (Exception exp)
            {
                LogHelper.Log(exp);
            }
            return null;
        }

        /// <summary>
        /// Entries are built by GetFileSystemEntryDataFromPath. Unlike the paged overload, they do
        /// not copy IsComputerNodes from this node.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            try
            {
                if (CommonProvider.IsNullOrEmpty(filter))
                {
                    return Directory.EnumerateDirectories(FullPath).Where(o => CommonProvider.CheckFileAttributes(o)).Select(o => GetFileSystemEntryDataFromPath(o));
                }

                // Folders are matched on their folder name only.
                return Directory.EnumerateDirectories(FullPath).Where(o => CommonProvider.CheckFileAttributes(o) && CommonProvider.IsContains(Path.GetFileName(o), filter))
                    .Select(o => GetFileSystemEntryDataFromPath(o));
            }
            catch (Exception exp)
            {
                LogHelper.Log(exp);
            }
            return null;
        }

        /// <summary>
        /// Loads an icon only once per node; a node that already has one returns at once. Files are
        /// cached by Extension. Folders have an empty Extension, so each folder calls LoadFileInfo
        /// and nothing is cached for them. Errors are only traced.
        /// </summary>
        public override void LoadIcon()
        {
            try
            {
                string typeName = string.Empty;

                if (Icon != null) return;


                if (!string.IsNullOrEmpty(Extension))
                {
                    // On a cache hit, a second ".txt" file reuses the icon and type name of the
                    // first without calling LoadFileInfo.
                    if (cacheIcons.Keys.Contains(Extension))
                    {
                        Icon = cacheIcons[Extension];
                        FileType = cacheTypeNames[Extension];
                    }
                    else
                    {
                        Icon = CommonProvider.LoadFileInfo(FullPath, out typeName);
                        FileType = typeName;
                        // The type name is stored only if it is non-empty and not yet present. The
                        // icon is stored only if it is non-null.
                        if (!(string.IsNullOrEmpty(typeName) || cacheTypeNames.ContainsKey(Extension)))
                            cacheTypeNames.Add(Extension, typeName);

                        if (Icon != null)
                            cacheIcons.Add(Extension, Icon);
                    }

                }
                else
                {
                    Icon = CommonProvider.LoadFileInfo(FullPath, out typeName);
                    FileType = typeName;

                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("LoadIcon Exception:" + e.ToString());
            }
        }

        public override string ToString()
        {
            return string.Format("DefaultExplorerData:{0}", FullPath);
        }

        /// <summary>
        /// Yields null unless path is an existing directory, so a file path also gives null.
        /// </summary>
        public override FileExplorerData InsertFromPath(string path)
        {
            return GetDataFromPath(path);
        }

        /// <summary>
        /// Builds the node with GetDataFromShell, so FullPath prefers the shell's Path and
        /// IsComputerNodes is not copied.
        /// </summary>
        public override FileExplorerData InsertFromShell(ZennoRo.Shell.DataSourceShell shell)
        {
            return GetDataFromShell(shell);
        }

        /// <summary>
        /// Disposes the wrapped shell and clears the reference, so a second call does nothing. Any
        /// exception is swallowed.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (ShellObject != null)
                {
                    var dss = ShellObject as DataSourceShell;
                    if (dss != null)
                        dss.Dispose();
                    ShellObject = null;
                }

            }
            catch { }
        }
        #endregion
    }


    public class DefaultDataFactory : IFileExplorerDataSource, IDisposable
    {
        bool isCancel = false;

        /// <summary>
        /// Builds the two roots from the sub-items of a DataSourceShell created with no arguments.
        /// Returns null if listing those sub-items throws or gives null.
        /// </summary>
        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true)
        {
            LogHelper.Log("DeskTop shell ====>");
            isCancel = false;
            var shell = new DataSourceShell();
            IEnumerable<DataSourceShell> subitems = null;
            try
            {
                subitems = shell.GetSubItems();
            }
            catch (Exception exp)
            {
                LogHelper.Log(exp);
                return null;
            }
            if (CommonProvider.IsNull(subitems))
                return null;
            // The computer root is the sub-item with the "My Computer" parsing name.
            var computerNode = subitems.FirstOrDefault(o => o.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}");

            string userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // The personal node is searched for in order: the user profile folder, the parent of
            // the Personal folder, the parent of the Desktop folder, then the Personal folder
            // itself. Each fallback runs only if nothing was found yet, and its errors are logged
            // and ignored.
            var personalNode = subitems.FirstOrDefault(o => o.ParsingName == userProfileFolder);

            if (personalNode == null)
            {
                try
                {
                    userProfileFolder = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    personalNode = subitems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception exp)
                {
                    LogHelper.Log(exp);
                }
            }

            if (personalNode == null)
            {
                try
                {
                    userProfileFolder = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    personalNode = subitems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception exp)
                {
                    LogHelper.Log(exp);
                }
            }
            if (personalNode == null)
            {
                try
                {
                    userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    personalNode = subitems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception exp)
                {
                    LogHelper.Log(exp);
                }
            }



            // If a node was not found, SetShellItem returns early and that root stays a blank
            // DefaultExplorerData with only the flags set below.
            var computerData = new DefaultExplorerData();
            var personalData = new DefaultExplorerData();

            SetShellItem(computerData, computerNode);
            computerData.IsComputerNodes = true;
            computerData.IsShowCheckBox = false;
            // The computer root is flagged IsComputerNodes. Its children inherit that flag through
            // GetDataFromShellForTree and GetDataFromPath.
            computerData.IsExpandWhenInit = true;
            SetShellItem(personalData, personalNode);

            personalData.IsComputerNodes = false;
            personalData.IsShowCheckBox = false;
            // The personal root gets a single child marked IsDefaultNull in place of real
            // children, which are not loaded here.
            personalData.ChildNodes = new List<FileExplorerData>() { new DefaultExplorerData() { IsDefaultNull = true } };


            LogHelper.Log("DeskTop shell <====");

            return new List<FileExplorerData>() { computerData, personalData };
        }

        /// <summary>
        /// When both are present, ParsingName overrides Path, the reverse of GetDataFromShell. When
        /// neither is present, FullPath becomes empty instead of null. Errors are traced.
        /// </summary>
        private void SetShellItem(DefaultExplorerData explorerData, DataSourceShell shell)
        {
            try
            {
                if (explorerData == null || shell == null) return;

                if (!string.IsNullOrEmpty(shell.Path))
                {
                    explorerData.FullPath = shell.Path;
                }

                if (!string.IsNullOrEmpty(shell.ParsingName))
                {
                    explorerData.FullPath = shell.ParsingName;
                }
                if (explorerData.FullPath == null)
                    explorerData.FullPath = string.Empty;
                explorerData.DisplayName = shell.DisplayName;
                explorerData.ShellObject = shell;
                explorerData.Icon = shell.Icon;
                explorerData.IsFolder = true;


            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp);
            }
        }

        /// <summary>
        /// Sets the flag that InitDefaultDataSource clears at its start.
        /// </summary>
        public void CancelInit()
        {
            isCancel = true;
        }

        public void Dispose()
        {

        }
    }
}
