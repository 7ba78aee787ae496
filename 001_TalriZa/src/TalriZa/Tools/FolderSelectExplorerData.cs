/*
 * Supplies directory-only nodes for the folder picker's tree. Each node wraps a FullPath and
 * produces its children from the file system on request, never listing files. Both
 * EnumerateDirectories overloads get subdirectory paths from GetDataCollectionFromDirectory, which
 * keeps only those passing CommonProvider.CheckFileAttributes. Each path then becomes a new node
 * through GetDataFromPath, and paths that fail there are dropped. Children copy IsComputerNodes
 * from their parent. Nodes built from shell items hold that shell object until Dispose releases
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZennoRo;
using ZennoRo.Shell;

namespace TalriZa.Tools
{
    /// <summary>
    /// For the TreeView with FolderSelectDialog
    /// </summary>
    public class FolderSelectExplorerData : FileExplorerData
    {
        #region FileExplorerData Members

        /// <summary>
        /// The subnodes of this directory.
        /// </summary>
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
                {
                    _childNodes = value;
                }
            }
        }

        /// <summary>
        /// Get children FileExplorerData by PageSize.
        /// </summary>
        /// <param name="pageSize">PageSize of children FileExplorerData.</param>
        /// <param name="pageIndex">PageIndex of children FileExplorerData.</param>
        /// <param name="isEndPage">Whether the page is the end page.</param>
        /// <returns></returns>
        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            // Set first so that every early null return also tells the caller there are no further
            // pages.
            isEndPage = true;

            // initial
            if (CommonProvider.IsNullOrEmpty(this.FullPath))
            {
                return null;
            }

            System.Collections.Generic.IEnumerable<string> targetCollection = GetDataCollectionFromDirectory();
            if (!CommonProvider.IsNotNull(targetCollection))
            {
                return null;    
            }

            IEnumerable<FolderSelectExplorerData> eleTemp;
            // The query is lazy: listing the folder, the attribute check and node creation all
            // happen later, when Count or ToList walks it.
            IEnumerable<FolderSelectExplorerData> ele = targetCollection.Select( o => GetDataFromPath(o) ).Where( (o) => {return o != null;} );
            
            if (!CommonProvider.IsNotNull(ele))
            {
                return null;
            }

            // Example: pageSize 50 and pageIndex 2 skip the first 100 folders and take up to 50
            // more.
            eleTemp = ele.Skip(pageSize * pageIndex).Take(pageSize);
            if (!CommonProvider.IsNotNull(eleTemp))
            {
                return null;
            }
            
            List<FileExplorerData> retList;
            
            // exception
            try
            {               
                // Count and ToList each run the whole query again, and errors raised while it is
                // walked end up here and give a null list. With pageSize 50, a page of exactly 50
                // is not marked as the end, so the caller may ask for one more page, which comes
                // back empty.
                isEndPage = eleTemp.Count() < pageSize;
                retList = eleTemp.Select(o => o as FileExplorerData).ToList();
            }
            catch
            {
                retList = null;                
            }
                
            return retList;
        }

        /// <summary>
        /// The folder picker lists folders only.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            // An empty filter keeps every folder, so this returns all child folders and no files.
            return EnumerateDirectories(string.Empty);
        }

        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            return Enumerable.Empty<FileExplorerData>();
        }

        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            IEnumerable<string> targetCollection = GetDataCollectionFromDirectory();
            if (targetCollection == null)
            {
                return null;
            }

            // The filter is matched against the folder name only, not the full path. The result is
            // lazy, so the file system is read when the caller enumerates it.
            return targetCollection.Where(o => CommonProvider.IsNullOrEmpty(filter) || CommonProvider.IsContains(Path.GetFileName(o), filter))
                                   .Select(o => GetDataFromPath(o))
                                   .Where(o => o != null)
                                   .Cast<FileExplorerData>();
        }

        public override void LoadIcon()
        {
            // The icon is loaded once per node; a node that already has one, such as one made from
            // a shell item, keeps it.
            if (this.Icon != null)
            {
                return;
            }

            string typeName;
            this.Icon = CommonProvider.LoadFileInfo(this.FullPath, out typeName);
            this.FileType = typeName;
        }

        public override FileExplorerData InsertFromPath(string path)
        {
            return GetDataFromPath(path);
        }

        public override FileExplorerData InsertFromShell(DataSourceShell shell)
        {
            return GetDataFromShellForTree(shell);
        }

        public override string ToString()
        {
            return string.Format( "FolderSelectExplorerData:{0}", this.FullPath );
        }

        #endregion

        #region Convert
        // Create Data
        private FolderSelectExplorerData GetDataFromPath(string path)
        {
            // Returns null for a path that is not an existing directory, and also when building
            // the node throws, after logging the error. Callers filter these nulls out.
            if (!Directory.Exists(path))
            {
                return null;
            }

            FolderSelectExplorerData retData = null;
                        
            try
            {
                // Size is -1 for every folder node, and the last write time is read from disk when
                // the node is built.
                retData = new FolderSelectExplorerData()
                {
                    FullPath = path,
                    DisplayName = Path.GetFileName(path),
                    IsComputerNodes = this.IsComputerNodes,
                    Size = -1,
                    LastModifyTime = (new DirectoryInfo(path)).LastWriteTime,
                    IsFolder = true
                };
            }
            catch ( Exception ex)
            {
                LogHelper.Log(ex);
            }

            return retData;
        }
        
        private FolderSelectExplorerData GetDataFromShellForTree(DataSourceShell shellItem)
        {
            // ParsingName is used as FullPath when it has text; otherwise the shell item's Path is
            // used.
            FolderSelectExplorerData retData = new FolderSelectExplorerData
            {
                FullPath = string.IsNullOrEmpty(shellItem.ParsingName) ? shellItem.Path : shellItem.ParsingName,
                DisplayName = shellItem.DisplayName,
                Icon = shellItem.Icon,
                Size = -1,
                ShellObject = shellItem,
                IsFolder = true,
                IsComputerNodes = this.IsComputerNodes,
                FileType = shellItem.TypeName
            };

            return retData;
        }

        // Get data collection from the fullpath of current data.
        private IEnumerable<string> GetDataCollectionFromDirectory()
        {
            try
            {
                // The try covers only starting the enumeration. The attribute filter and any later
                // read errors run when the caller walks the sequence.
                return Directory.EnumerateDirectories(this.FullPath).Where(o => CommonProvider.CheckFileAttributes(o));
            }
            catch
            {
            }

            return null;
        }

        public override void Dispose()
        {
            try
            {
                // Only a DataSourceShell is disposed, but ShellObject is cleared in either case.
                // Exceptions are swallowed, so Dispose never throws.
                if (this.ShellObject != null)
                {
                    var sdi = this.ShellObject as DataSourceShell;
                    if (sdi != null) sdi.Dispose();
                    this.ShellObject = null;
                }
            }
            catch { }
        }

        #endregion
    }
}
