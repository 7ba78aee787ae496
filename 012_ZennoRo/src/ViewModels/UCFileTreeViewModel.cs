/*
 * Backs a lazily loaded folder tree with tri-state check marks. InitTree builds the top nodes from
 * DataFactory, SetRootFolders picks out RootFolders, LibraryRoot and ComputerRoot, and a
 * background thread then loads the nodes flagged for expansion at init and selects a default node.
 * Subfolders are read page by page in LoadDirectories on worker threads or tasks, and every change
 * to a bound collection or icon goes through Invoke to the WPF dispatcher. Check requests arrive
 * as paths and are resolved to nodes by walking down from a root, loading folders on the way;
 * while a tracked thread is alive they are queued and replayed after the next RunLoadTask.
 * SelectedFileSystemEntries turns the check marks back into a reduced list of folder and file
 * paths, and FindItem reports its results through shared static fields that each caller reads
 * right after the call.
 */
using ZennoRo.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using ZennoRo.Model;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using ZennoRo.Shell;
using System.IO;
namespace ZennoRo.ViewModels
{
	internal class UCFileTreeViewModel : INotifyPropertyChanged
    {
          /// <summary>
          /// Path to select once LoadInitData finishes. InitTree sets it before the init thread
          /// starts, an empty value makes the first root's parent (or the first root) the default,
          /// and ClearAll resets it.
          /// </summary>
          public string _defaultPath;

        /// <summary>
        /// Tree view given to the constructor. Its Host receives the load-finished flag and the
        /// mask, and it is passed as UCFileTree to StartWatch; a null value turns the host calls
        /// into no-ops.
        /// </summary>
        private IFileTree _fileTree;

        /// <summary>
        /// Top-level nodes from DataFactory.GetRootDataSource; the FolderItems property raises the
        /// change notice for them.
        /// </summary>
        private List<FolderInfo> _folderItems;

        /// <summary>
        /// Chosen by SetRootFolders: the node whose FullPath is the first shell literal, or the
        /// Personal folder when that node is absent. Library lookups, RefreshLibrary and
        /// SetShellItem start here and return early while it is null.
        /// </summary>
        private FolderInfo LibraryRoot;

        /// <summary>
        /// Chosen by SetRootFolders. Its children are the drive nodes that RefreshDrive keeps in
        /// step with DriveInfo.GetDrives, and LoadSpecialFolderForComputerNode starts its path
        /// lookups from it.
        /// </summary>
        private FolderInfo ComputerRoot;

        /// <summary>
        /// Nodes that check and select requests iterate over: the desktop's children when the
        /// desktop is among the top items, otherwise the top items themselves.
        /// </summary>
        private List<FolderInfo> RootFolders;

        /// <summary>
        /// Result of the latest FindItem, or of the latest SetFile lookup. It is static, so every
        /// instance shares it, and each caller reads it straight after the call that writes it.
        /// </summary>
        private static FolderInfo findTargetFolder;

        /// <summary>
        /// Deepest node FindItemByRecursion descended into on its way to the target;
        /// GetItemCheckedStatus falls back to this node's state when the target itself is not in
        /// the tree.
        /// </summary>
        private static FolderInfo findLastParent;

        private bool _isEnableWatch;

        /// <summary>
        /// Threads started by RunInitTask and RunRefreshFolder. SetCheckedItems queues instead of
        /// applying while any of them is alive, and ClearAll aborts the live ones; tasks from
        /// RunLoadTask and SelectItem are not tracked here.
        /// </summary>
        private List<System.Threading.Thread> threads = new List<System.Threading.Thread>();

        /// <summary>
        /// Number of entries requested per EnumerateDirectories call in LoadDirectories.
        /// </summary>
        private int loadingPageSize = 10;

        /// <summary>
        /// Target path for the recursive check walks. It is set just before
        /// SetCheckedItemByRecursion, SetUnCheckedItemByRecursion or the Update…ForFolder calls and
        /// reset to empty right after; while it is empty those helpers stop at once.
        /// </summary>
        private string currentRecursionNodePath = string.Empty;

        /// <summary>
        /// Paths queued by SetCheckedItems while a tracked thread runs; SetDefaultCheckedItems
        /// drains it after a load task.
        /// </summary>
        private List<string> defaultCheckedItems = new List<string>();

        /// <summary>
        /// Guards reads and writes of defaultCheckedItems between callers of SetCheckedItems and
        /// the task continuation that drains the queue.
        /// </summary>
        private readonly object defaultCheckedItemsLock = new object();

        /// <summary>
        /// Path that FindItemByRecursion compares each node against; FindItem sets it before every
        /// search.
        /// </summary>
        private string findTargetPath = string.Empty;

        /// <summary>
        /// Buffer behind SelectedFileSystemEntries; it is cleared and refilled on every read of
        /// that property.
        /// </summary>
        private Collection<string> _selectedFileSystemEntries = new Collection<string>();

        public UCFileTreeViewModel(IFileTree fileTree)
        {
            // The tree may be null; SetLoadDataStatus and displayMask check for it before touching
            // the host.
            this._fileTree = fileTree;
        }

        public List<FolderInfo> FolderItems
        {
            get
            {
                return this._folderItems;
            }
            set
            {
                // object.Equals on two lists compares references, so assigning a new list always
                // raises the notice, while reassigning the same instance does not, even when its
                // contents changed.
                if (!object.Equals(this._folderItems, value))
                {
                    this._folderItems = value;
                    this.NotifyPropertyChanged("FolderItems");
                }
            }
        }

        /// <summary>
        /// Derives RootFolders, LibraryRoot and ComputerRoot from _folderItems and does nothing
        /// while that list is null or empty. When a top item's path equals the desktop path, all
        /// three come from that item's children; otherwise they come from the top items, and there
        /// ComputerRoot falls back to the first item when no node carries the second shell literal.
        /// In the desktop branch ComputerRoot keeps its previous value when no child carries that
        /// literal, while LibraryRoot is always reassigned and can become null.
        /// </summary>
        private void SetRootFolders()
        {
            if (CommonProvider.IsNotNull(this._folderItems))
            {
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                FolderInfo desktopFolder = _folderItems.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, desktopPath));

                if (desktopFolder != null)
                {
                    FolderInfo libraryFolder = desktopFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}"));
                    if (libraryFolder != null)
                    {
                        LibraryRoot = libraryFolder;
                    }
                    if (libraryFolder == null)
                    {
                        LibraryRoot = desktopFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                    }

                    FolderInfo computerFolder = desktopFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"));
                    if (computerFolder != null)
                    {
                        ComputerRoot = computerFolder;
                    }

                    // ToList makes a separate list, so later additions to or removals from the
                    // desktop's ChildNodes are not reflected in RootFolders.
                    RootFolders = desktopFolder.ChildNodes.ToList();
                }
                else
                {
                    // In this branch RootFolders is the same list instance as _folderItems.
                    RootFolders = _folderItems;

                    FolderInfo libraryRootFolder = _folderItems.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}"));

                    if (libraryRootFolder != null)
                    {
                        LibraryRoot = libraryRootFolder;
                    }

                    if (libraryRootFolder == null)
                    {
                        LibraryRoot = _folderItems.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                    }
                    FolderInfo computerRootFolder = _folderItems.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"));

                    if (computerRootFolder != null)
                    {
                        ComputerRoot = computerRootFolder;
                    }

                    if (computerRootFolder == null)
                    {
                        ComputerRoot = _folderItems.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Starts a background load of the folder's children and skips folders with no child
        /// collection or no path; queued check requests are applied once that load ends.
        /// </summary>
        internal void RefreshData(FolderInfo folder)
        {
            if (folder == null)
            {
                return;
            }

            if (folder.ChildNodes == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(folder.FullPath))
            {
                return;
            }

            RunLoadTask(folder);
        }

        /// <summary>
        /// Runs LoadInitData on a background thread, which does not keep the process alive; the
        /// thread is recorded so that SetCheckedItems queues checks until it ends.
        /// </summary>
        internal void RunInitTask()
        {
            Thread thread = new Thread(LoadInitData);
            thread.Name = "RunInitTask thread";
            thread.IsBackground = true;
            thread.Start();
            threads.Add(thread);
        }

        /// <summary>
        /// Loads the folder and each of its children on a tracked background thread through
        /// ReLoadData; the refresh methods use it for drives and library entries they add.
        /// </summary>
        internal void RunRefreshFolder(FolderInfo folder)
        {
            Thread thread = new Thread(ReLoadData);
            thread.Name = "RunRefreshFolder thread";
            thread.IsBackground = true;
            thread.Start(folder);
            threads.Add(thread);
        }

        /// <summary>
        /// Rebuilds the tree from data, which is passed on to DataFactory as given, null included.
        /// The order matters: SetRootFolders must run before the init thread, which reads
        /// RootFolders, and _defaultPath must be set before that thread starts. If no root list
        /// comes back, FolderItems becomes null while RootFolders, LibraryRoot, ComputerRoot and
        /// _defaultPath keep their earlier values.
        /// </summary>
        internal void InitTree(string defaultSelectedPath, List<FileExplorerData> data = null)
        {
            FolderItems = DataFactory.GetRootDataSource(data);

            if (FolderItems == null)
            {
                return;
            }

            SetRootFolders();

            _defaultPath = defaultSelectedPath;
            RunInitTask();
        }

        /// <summary>
        /// Adds one folder or file entry reported for folder. Folder entries are dropped once the
        /// folder is loaded (IsLoaded true or IsLoadedWhenInit), since the load already listed its
        /// subfolders; file entries are recorded either way. The lock on the node is the same one
        /// LoadDirectories takes, so the locked part here cannot interleave with a page load on
        /// another thread.
        /// </summary>
        internal void AddData(FolderInfo folder, FileExplorerData childData)
        {
            if (folder.IsLoaded == true || folder.IsLoadedWhenInit)
            {
                if (childData.IsFolder)
                {
                    return;
                }
            }
            lock (folder)
            {
                if (childData.IsFolder)
                {
                    if (folder.ChildNodes == null)
                    {
                        folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                    }
                    else
                    {
                        // A placeholder child (IsDefaultNull) marks a folder not yet listed; the
                        // whole collection is replaced rather than the placeholder removed, so the
                        // new child starts a fresh list.
                        bool hasDefaultNode = folder.ChildNodes.Any(o => o.IsDefaultNull);

                        if (hasDefaultNode)
                        {
                            folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                        }
                        else
                        {
                            // Duplicates are found by IsPathEqual, so the same subfolder reported
                            // twice yields one node.
                            if (folder.ChildNodes.Any(o => CommonProvider.IsPathEqual(o.FullPath, childData.FullPath)))
                            {
                                return;
                            }
                        }
                    }

                    var subFolder = DataFactory.GetFolderInfo(childData, folder);

                    // A child inherits a check only when the parent is fully checked; a parent in
                    // the mixed state (null) gives an unchecked child.
                    subFolder.IsChecked = folder.IsChecked == true;

                    // ChildNodes is bound to the view, so the add runs on the dispatcher thread;
                    // with no Application.Current, Invoke drops it.
                    Invoke(() =>
                    {
                        folder.ChildNodes.Add(subFolder);
                    });
                }
                else
                {
                    if (folder.AllFiles == null)
                    {
                        folder.AllFiles = new List<string>();
                    }

                    // Files are kept unique by path within AllFiles; a file of a checked folder is
                    // also listed in CheckedFiles, the list SumSelectedItems reads.
                    if (CommonProvider.IsContains(folder.AllFiles, childData.FullPath))
                    {
                        return;
                    }

                    folder.AllFiles.Add(childData.FullPath);

                    if (folder.IsChecked == true)
                    {
                        if (folder.CheckedFiles == null)
                        {
                            folder.CheckedFiles = new List<string>();
                        }
                        folder.CheckedFiles.Add(childData.FullPath);
                    }
                }
            }
        }

        /// <summary>
        /// Brings ComputerRoot's children in line with the ready drives. Drive names from
        /// DriveInfo, such as C:\, are compared with the nodes' FullPath by exact string match:
        /// nodes with no ready drive are removed, and drives with no node are inserted in order and
        /// loaded two levels deep on a tracked thread. Any exception is logged and ends the
        /// refresh.
        /// </summary>
        internal void RefreshDrive()
        {
            try
            {
                List<string> _drivesTemp = System.IO.DriveInfo.GetDrives().Where(o => o.IsReady).Select(o => o.Name).ToList();

                if (ComputerRoot == null || !CommonProvider.IsNotNull(ComputerRoot.ChildNodes))
                {
                    return;
                }

                // Both queries are lazy. removeNodes is copied with ToList before any removal so
                // the bound collection is not changed while it is enumerated, and addItems is
                // evaluated only after the removals.
                var removeNodes = ComputerRoot.ChildNodes.Where(o => !_drivesTemp.Contains(o.FullPath));

                var parsingNames = ComputerRoot.ChildNodes.Select(o => o.FullPath);

                var addItems = _drivesTemp.Except(parsingNames);

                if (CommonProvider.IsNotNull(removeNodes))
                {
                    var removeCollection = removeNodes.ToList();
                    foreach (var removeNode in removeCollection)
                    {
                        Invoke(() =>
                        {
                            ComputerRoot.ChildNodes.Remove(removeNode);
                        });
                    }
                }

                if (CommonProvider.IsNotNull(addItems))
                {
                    // 刷新后不再需要重新按照过滤条件过滤，直接刷新盘符
                    var addItemCollection = addItems.ToList();
                    foreach (var addItem in addItemCollection)
                    {

                        // The drive is added to the data model first; a null from InsertFromPath
                        // or GetFolderInfo skips that drive without stopping the rest.
                        FileExplorerData driveNode = ComputerRoot.FileExplorerData.InsertFromPath(addItem);

                        if (driveNode == null)
                        {
                            continue;
                        }

                        FolderInfo newFolderInfo = DataFactory.GetFolderInfo(driveNode, ComputerRoot);

                        if (newFolderInfo == null)
                        {
                            continue;
                        }

                        Invoke(() =>
                        {
                            ComputerRoot.ChildNodes.AddOrderBy(newFolderInfo);
                        });

                        string _location;
                        // LoadDriveInfo returns the icon and fills _location, which becomes the
                        // node's display name.
                        var icon = CommonProvider.LoadDriveInfo(newFolderInfo.FullPath, out _location);

                        Invoke(() =>
                        {
                            newFolderInfo.Icon = icon;
                        });
                        newFolderInfo.DisplayName = _location;

                        // Loads the new drive and its first level of children in the background.
                        RunRefreshFolder(newFolderInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// Resyncs one library node with its shell children. When parsingName is LibraryRoot's own
        /// ParsingName, LibraryRoot's children are compared with the shell sub-items; otherwise the
        /// shell child with that name and the node with that FullPath are synced the same way.
        /// Nodes whose path no sub-item has are removed, and sub-items with no node are inserted
        /// into the data model and loaded on a tracked thread. Exceptions are logged.
        /// </summary>
        internal void RefreshLibrary(string parsingName)
        {
            try
            {
                if (LibraryRoot == null || !CommonProvider.IsNotNull(LibraryRoot.ChildNodes))
                {
                    return;
                }
                var parent = LibraryRoot.ShellObject as DataSourceShell;
                // GetSubItems on the root's DataSourceShell gives the current shell children; the
                // result serves both branches below.
                var subShellItems = parent.GetSubItems();

                if (parent.ParsingName == parsingName)
                {
                    var currentParsingNames = subShellItems.Select(o => o.ParsingName);

                    var nodeParsingNames = LibraryRoot.ChildNodes.Select(o => o.FullPath);

                    // Matching is by exact parsing name against FullPath; the nodes to remove are
                    // copied to a list first so the bound collection is not changed during
                    // enumeration.
                    var removeNodes = LibraryRoot.ChildNodes.Where(o => !currentParsingNames.Contains(o.FullPath));
                    if (CommonProvider.IsNotNull(removeNodes))
                    {
                        var removeCollection = removeNodes.ToList();
                        foreach (var removeNode in removeCollection)
                        {
                            Invoke(() =>
                            {
                                LibraryRoot.ChildNodes.Remove(removeNode);
                            });

                        }
                    }

                    var addItems = subShellItems.Where(o => !nodeParsingNames.Contains(o.ParsingName));
                    if (CommonProvider.IsNotNull(addItems))
                    {
                        foreach (var item in addItems)
                        {
                            FileExplorerData dataNode = LibraryRoot.FileExplorerData.InsertFromShell(item);
                            FolderInfo newFolderInfo = DataFactory.GetFolderInfo(dataNode, LibraryRoot);
                            Invoke(() =>
                            {
                                LibraryRoot.ChildNodes.Add(newFolderInfo);
                            });
                            RunRefreshFolder(newFolderInfo);
                        }
                    }
                }
                else
                {
                    // Names are compared with ==, so only an exact match counts; a name no shell
                    // child has returns without changing the tree.
                    DataSourceShell refreshItem = subShellItems.FirstOrDefault(o => o.ParsingName == parsingName);
                    FolderInfo libraryNode = LibraryRoot.ChildNodes.FirstOrDefault(o => o.FullPath == parsingName);

                    if (refreshItem == null)
                    {
                        return;
                    }

                    var currentSubShellItems = refreshItem.GetSubItems();
                    var currentParsingNames = currentSubShellItems.Select(o => o.ParsingName);

                    var nodeParsingNames = libraryNode.ChildNodes.Select(o => o.FullPath);

                    var removeNodes = libraryNode.ChildNodes.Where(o => !currentParsingNames.Contains(o.FullPath));
                    if (CommonProvider.IsNotNull(removeNodes))
                    {
                        var removeCollection = removeNodes.ToList();
                        foreach (var removeNode in removeCollection)
                        {
                            Invoke(() =>
                            {
                                libraryNode.ChildNodes.Remove(removeNode);
                            });

                        }
                    }

                    var addItems = currentSubShellItems.Where(o => !nodeParsingNames.Contains(o.ParsingName));
                    if (CommonProvider.IsNotNull(addItems))
                    {
                        foreach (var item in addItems)
                        {
                            FileExplorerData dataNode = libraryNode.FileExplorerData.InsertFromShell(item);
                            FolderInfo newFolderInfo = DataFactory.GetFolderInfo(dataNode, libraryNode);
                            Invoke(() =>
                            {
                                libraryNode.ChildNodes.Add(newFolderInfo);
                            });
                            RunRefreshFolder(newFolderInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// Resets the view-model: forgets the default path and queued checks, disposes each tree's
        /// data and stops the watchers below it, sets FolderItems to null (raising the change
        /// notice) and aborts every tracked thread still alive, ignoring any error from Abort.
        /// </summary>
        internal void ClearAll()
        {
            _defaultPath = string.Empty;

            if (this.defaultCheckedItems.FirstOrDefault() != null)
            {
                this.defaultCheckedItems.Clear();
            }

            if (this.FolderItems != null)
            {
                foreach (var o in FolderItems)
                {
                    Dispose(o);
                }
                FolderItems = null;
            }

            foreach (var thread in this.threads)
            {
                try
                {
                    if (thread != null && thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Disposes the node's FileExplorerData, then for each child stops that child's watcher and
        /// recurses, so every descendant's watcher is stopped and its data disposed.
        /// </summary>
        private void Dispose(FolderInfo folder)
        {
            if (folder != null && folder.FileExplorerData != null)
            {
                folder.FileExplorerData.Dispose();
            }
            if (folder.ChildNodes != null)
            {
                foreach (var node in folder.ChildNodes)
                {
                    node.StoptWatch();
                    Dispose(node);
                }
            }
        }

        /// <summary>
        /// Ticks each path. While any tracked load thread is still alive, the paths are only queued
        /// in defaultCheckedItems without duplicates, and SetDefaultCheckedItems applies them after
        /// a RunLoadTask. Otherwise they are applied at once. Either way a path that is neither an
        /// existing directory nor an existing file is handled by SetShellItem.
        /// </summary>
        internal void SetCheckedItems(IEnumerable<string> checkedItems)
        {
            if (CommonProvider.IsNull(checkedItems))
            {
                return;
            }

            // Only threads in the threads list count here; a RunLoadTask task still running does
            // not cause queuing.
            Thread thread = threads.FirstOrDefault(o => o != null && o.IsAlive);

            if (thread != null)
            {
                // The input is copied before the lock so its enumeration runs outside it, and
                // paths already queued are skipped with IsContains.
                List<string> paths = checkedItems.ToList();
                lock (this.defaultCheckedItemsLock)
                {
                    if (this.defaultCheckedItems == null)
                    {
                        this.defaultCheckedItems = new List<string>();
                    }

                    foreach (var item in paths)
                    {
                        if (!CommonProvider.IsContains(this.defaultCheckedItems, item))
                        {
                            this.defaultCheckedItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                // Existence on disk is tested at this moment, so a directory that no longer exists
                // goes to SetShellItem.
                foreach (var item in checkedItems)
                {
                    if (CommonProvider.Directory.Exists(item))
                    {
                        SetCheckedItem(item, true);
                    }
                    else if (CommonProvider.File.Exists(item))
                    {
                        SetFile(item, true);
                    }
                    else
                    {
                        SetShellItem(item, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the check state for a directory path by trying it against every root in
        /// RootFolders: through ComputerRoot for the root with the second shell literal, through
        /// the library lookup (or a recursive walk of LibraryRoot when that lookup fails) for the
        /// first, and for other roots either the root itself or a walk down from it when
        /// CheckIsTopLevel or CheckIsPersonalTopLevel places the path under it. A path reachable
        /// from several roots is set in each, and folders on the way are loaded.
        /// </summary>
        internal void SetCheckedItem(string checkedItem, bool isChecked)
        {
            FolderInfo targetFolder;

            string tmpChildPath = checkedItem;
            foreach (var rootFolder in RootFolders)
            {
                if (rootFolder.FullPath == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
                {
                    targetFolder = LoadSpecialFolderForComputerNode(tmpChildPath);
                    if (targetFolder != null)
                    {
                        targetFolder.IsChecked = isChecked;
                    }
                }
                else if (rootFolder.FullPath == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}")
                {
                    targetFolder = LoadSpecialFolderForLibraryNode(tmpChildPath);
                    if (targetFolder != null)
                    {
                        targetFolder.IsChecked = isChecked;
                    }
                    else
                    {
                        // The recursion reads its target from currentRecursionNodePath, so the
                        // field is set only for this walk and cleared after it.
                        currentRecursionNodePath = tmpChildPath;
                        if (isChecked)
                        {
                            SetCheckedItemByRecursion(LibraryRoot);
                        }
                        else
                        {
                            SetUnCheckedItemByRecursion(LibraryRoot);
                        }
                        currentRecursionNodePath = string.Empty;
                    }
                }
                else
                {
                    if (CommonProvider.IsPathEqual(checkedItem, rootFolder.FullPath))
                    {
                        rootFolder.IsChecked = isChecked;
                        // A root matching the path is set directly and the walk for that root is
                        // skipped.
                        continue;
                    }

                    if (CommonProvider.CheckIsTopLevel(rootFolder.FullPath, tmpChildPath) ||
                        CommonProvider.CheckIsPersonalTopLevel(rootFolder.FullPath, tmpChildPath))
                    {
                        targetFolder = LoadSpecialFolderForNode(rootFolder, tmpChildPath);
                        if (targetFolder != null)
                        {
                            targetFolder.IsChecked = isChecked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk used when the library lookup fails. UpdateCheckedForFolder decides
        /// whether to stop at a node, checking it when it matches; otherwise each child is visited.
        /// Unlike the unchecking walk, this one loads folders whose IsLoaded is false, so it can
        /// reach nodes not yet in the tree.
        /// </summary>
        private void SetCheckedItemByRecursion(FolderInfo current)
        {
            if (current == null)
            {
                return;
            }
            if (UpdateCheckedForFolder(current))
            {
                return;
            }
            if (current.IsLoaded == false)
            {
                LoadDirectories(current);
            }
            if (CommonProvider.IsNotNull(current.ChildNodes))
            {
                for (int i = 0; i < current.ChildNodes.Count; i++)
                {
                    SetCheckedItemByRecursion(current.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// Returns true to stop descending into folder. It stops on a null folder or an empty
        /// target; on a folder that, like the target, is an existing directory but which
        /// IsPathRootEqual puts on a different root, so for instance a C: branch is pruned for a D:
        /// target without loading it; and on a folder for which CheckIsTopLevel(target, folder)
        /// holds, which is checked before stopping.
        /// </summary>
        private bool UpdateCheckedForFolder(FolderInfo folder)
        {
            if (folder == null)
            {
                return true;
            }
            if (CommonProvider.IsNullOrEmpty(currentRecursionNodePath))
            {
                return true;
            }
            if (CommonProvider.Directory.Exists(currentRecursionNodePath) &&
                CommonProvider.Directory.Exists(folder.FullPath) &&
                !CommonProvider.IsPathRootEqual(currentRecursionNodePath, folder.FullPath))
            {
                return true;
            }
            if (CommonProvider.CheckIsTopLevel(currentRecursionNodePath, folder.FullPath))
            {
                folder.IsChecked = true;
                LogHelper.Log("CheckedItem : {0}", folder.FullPath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unchecks each path straight away, routed by what exists on disk like SetCheckedItems,
        /// but with no queuing: the paths are applied even while a tracked thread is alive.
        /// </summary>
        internal void SetUnCheckedItems(IEnumerable<string> unCheckedItems)
        {
            foreach (var item in unCheckedItems)
            {
                if (CommonProvider.Directory.Exists(item))
                {
                    SetCheckedItem(item, false);
                }
                else if (CommonProvider.File.Exists(item))
                {
                    SetFile(item, false);
                }
                else
                {
                    SetShellItem(item, false);
                }
            }
        }

        /// <summary>
        /// Counterpart of SetCheckedItemByRecursion for unchecking, but it never loads folders, so
        /// only nodes already in the tree are visited.
        /// </summary>
        private void SetUnCheckedItemByRecursion(FolderInfo current)
        {
            if (current == null)
            {
                return;
            }
            if (UpdateUnCheckedForFolder(current))
            {
                return;
            }
            if (CommonProvider.IsNotNull(current.ChildNodes))
            {
                for (int i = 0; i < current.ChildNodes.Count; i++)
                {
                    SetUnCheckedItemByRecursion(current.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// Same stop rules as UpdateCheckedForFolder plus a stop on a folder with an empty path; a
        /// matching folder is set to false.
        /// </summary>
        private bool UpdateUnCheckedForFolder(FolderInfo folder)
        {
            if (folder == null)
            {
                return true;
            }

            if (string.IsNullOrEmpty(folder.FullPath))
            {
                return true;
            }
            if (CommonProvider.IsNullOrEmpty(currentRecursionNodePath))
            {
                return true;
            }
            if (CommonProvider.Directory.Exists(currentRecursionNodePath) &&
                CommonProvider.Directory.Exists(folder.FullPath) &&
                !CommonProvider.IsPathRootEqual(currentRecursionNodePath, folder.FullPath))
            {
                return true;
            }
            if (CommonProvider.CheckIsTopLevel(currentRecursionNodePath, folder.FullPath))
            {
                folder.IsChecked = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a path that is neither a directory nor a file: FindItem looks for it under
        /// LibraryRoot, and when found, each of its children's paths is passed to SetCheckedItem.
        /// For example, a library node with two folder children leads to two SetCheckedItem calls,
        /// while the node itself is not set here.
        /// </summary>
        internal void SetShellItem(string shellPath, bool isChecked)
        {
            if (LibraryRoot == null)
            {
                return;
            }

            if (CommonProvider.IsNullOrEmpty(shellPath))
            {
                return;
            }

            this.FindItem(shellPath, LibraryRoot);
            if (findTargetFolder != null && CommonProvider.IsNotNull(findTargetFolder.ChildNodes))
            {
                IEnumerable<string> paths = findTargetFolder.ChildNodes.Select(o => o.FullPath);

                if (CommonProvider.IsNotNull(paths))
                {
                    foreach (string path in paths)
                    {
                        this.SetCheckedItem(path, isChecked);
                    }
                }
            }
        }

        /// <summary>
        /// 设置文件选中项
        /// </summary>
        /// <param name="filePath"></param>
        internal void SetFile(string filePath, bool isChecked)
        {
            string path = string.Empty;

            // GetDirectoryName throws on invalid input; the error is logged, and the still-empty
            // path ends the call just as a null result does.
            try
            {
                path = Path.GetDirectoryName(filePath);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The parent folder is looked up in both trees and updated in each where found, so a
            // folder present under the library and under a drive gets the same file state in both.
            if (LibraryRoot != null)
            {
                findTargetFolder = LoadSpecialFolderForLibraryNode(path);

                if (findTargetFolder != null)
                {
                    UpdateFiles(findTargetFolder, filePath, isChecked);
                }
            }

            if (ComputerRoot != null)
            {
                findTargetFolder = LoadSpecialFolderForComputerNode(path);

                if (findTargetFolder != null)
                {
                    UpdateFiles(findTargetFolder, filePath, isChecked);
                }
            }
        }

        /// <summary>
        /// Adds or removes one file path in CheckedFiles, keeping the list free of duplicates, then
        /// has the folder recompute its state with UpdateNodesByFile. Unchecking in a folder that
        /// has no CheckedFiles list returns before UpdateNodesByFile.
        /// </summary>
        private void UpdateFiles(FolderInfo selectFolder, string path, bool isChecked)
        {
            if (isChecked)
            {
                if (selectFolder.CheckedFiles == null)
                {
                    selectFolder.CheckedFiles = new List<string>();
                }

                if (!CommonProvider.IsContains(selectFolder.CheckedFiles, path))
                {
                    selectFolder.CheckedFiles.Add(path);
                }
            }
            else
            {
                if (selectFolder.CheckedFiles == null)
                {
                    return;
                }
                if (CommonProvider.IsContains(selectFolder.CheckedFiles, path))
                {
                    selectFolder.CheckedFiles.Remove(path);
                }
            }
            selectFolder.UpdateNodesByFile();
        }

        /// <summary>
        /// 同步选中状态
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="isChecked"></param>
        internal void SyncCheckedItem(string targetPath, bool isChecked)
        {
            // Works like SetCheckedItem with two differences for ordinary roots: the root first
            // goes through UpdateCheckedForFolder or UpdateUnCheckedForFolder, which set the root
            // itself when CheckIsTopLevel(target, root) holds, and the walk down from the root
            // runs without first testing that the target lies under it. LoadSpecialFolderForNode
            // returns null when the walk finds no matching child, and then nothing more is set for
            // that root.
            FolderInfo targetFolder = null;

            foreach (var rootFolder in RootFolders)
            {
                string personalPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (rootFolder.FullPath == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
                {
                    targetFolder = LoadSpecialFolderForComputerNode(targetPath);
                    if (targetFolder != null)
                    {
                        targetFolder.IsChecked = isChecked;
                    }
                }
                else if (rootFolder.FullPath == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}")
                {
                    targetFolder = LoadSpecialFolderForLibraryNode(targetPath);
                    if (targetFolder != null)
                    {
                        targetFolder.IsChecked = isChecked;
                    }
                    else
                    {
                        currentRecursionNodePath = targetPath;
                        if (isChecked)
                        {
                            SetCheckedItemByRecursion(LibraryRoot);
                        }
                        else
                        {
                            SetUnCheckedItemByRecursion(LibraryRoot);
                        }
                        currentRecursionNodePath = string.Empty;
                    }
                }
                else
                {
                    currentRecursionNodePath = targetPath;
                    if (isChecked)
                    {
                        UpdateCheckedForFolder(rootFolder);
                    }
                    else
                    {
                        UpdateUnCheckedForFolder(rootFolder);
                    }
                    currentRecursionNodePath = string.Empty;

                    targetFolder = LoadSpecialFolderForNode(rootFolder, targetPath);

                    if (targetFolder != null)
                    {
                        targetFolder.IsChecked = isChecked;
                    }
                }
            }
        }

        /// <summary>
        /// 获取项的选中状态
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal bool? GetItemCheckedStatus(string path, bool isFolder)
        {
            // An empty path is reported as null, the value IsChecked takes for a node that is
            // neither checked nor unchecked.
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return null;
            }

            // For a file, only its parent folder under ComputerRoot is consulted. A fully checked
            // ComputerRoot answers true at once; otherwise the parent's state decides, and a
            // parent in the mixed (null) state answers by whether CheckedFiles lists the file.
            // When the parent is not in the tree, the deepest ancestor FindItem reached decides if
            // it is checked or unchecked.
            if (!isFolder)
            {
                if (ComputerRoot.IsChecked == true)
                {
                    return true;
                }

                try
                {
                    var parentPath = Path.GetDirectoryName(path);

                    this.FindItem(parentPath, ComputerRoot);
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex);
                }

                if (findTargetFolder != null)
                {
                    if (findTargetFolder.IsChecked == true)
                    {
                        return true;
                    }

                    if (findTargetFolder.IsChecked == false)
                    {
                        return false;
                    }

                    if (CommonProvider.IsContains(findTargetFolder.CheckedFiles, path))
                    {
                        return true;
                    }
                    return false;
                }

                if (findLastParent != null)
                {
                    if (findLastParent.IsChecked == true)
                    {
                        return true;
                    }

                    if (findLastParent.IsChecked == false)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // A folder is looked up under ComputerRoot first and then under LibraryRoot, and
                // the node's own IsChecked, null included, is returned. An ancestor with a
                // definite state answers for the folder and ends the search before the library is
                // tried; a mixed ancestor lets the search go on.
                this.FindItem(path, ComputerRoot);
                if (findTargetFolder != null)
                {
                    return findTargetFolder.IsChecked;
                }

                if (findLastParent != null)
                {
                    if (findLastParent.IsChecked == true)
                    {
                        return true;
                    }

                    if (findLastParent.IsChecked == false)
                    {
                        return false;
                    }
                }

                this.FindItem(path, LibraryRoot);
                if (findTargetFolder != null)
                {
                    return findTargetFolder.IsChecked;
                }

                if (findLastParent != null)
                {
                    if (findLastParent.IsChecked == true)
                    {
                        return true;
                    }

                    if (findLastParent.IsChecked == false)
                    {
                        return false;
                    }
                }
            }


            // Reached when neither the node nor an ancestor with a definite state is found; such
            // paths count as unchecked.
            return false;
        }

        /// <summary>
        /// Disposes the shell object of every node in every tree, depth first, logging each parsing
        /// name.
        /// </summary>
        internal void DisposeShell()
        {
            if (CommonProvider.IsNotNull(this._folderItems))
            {
                for (int i = 0; i < this._folderItems.Count; i++)
                {
                    DisposeByRecursion(this._folderItems[i]);
                }
            }
        }

        /// <summary>
        /// Each call catches its own errors, so a failure in one subtree is logged and the parent's
        /// loop goes on with the next sibling.
        /// </summary>
        private void DisposeByRecursion(FolderInfo folder)
        {
            try
            {
                if (folder == null)
                {
                    return;
                }

                if (folder.ShellObject != null)
                {
                    var dataFactory = folder.ShellObject as DataSourceShell;
                    if (dataFactory != null)
                    {
                        LogHelper.Log("Dispose Shell:{0}", dataFactory.ParsingName);
                        dataFactory.Dispose();
                    }
                }

                if (CommonProvider.IsNotNull(folder.ChildNodes))
                {
                    for (int i = 0; i < folder.ChildNodes.Count; i++)
                    {
                        DisposeByRecursion(folder.ChildNodes[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// Finds the node for expandPath on a task, selects it and expands its parent. The route
        /// depends on parentFolder: a direct child of the desktop node or of the third shell
        /// literal, a walk from ComputerRoot, a library lookup when CheckIsTopLevel places the
        /// parent under the first literal, or a root whose path equals a shell expandPath. If none
        /// yields a node, the walk starts from parentFolder when it contains the path, else from
        /// ComputerRoot. Faults are only logged.
        /// </summary>
        internal void SelectItem(FolderInfo parentFolder, string expandPath)
        {
            var loadTask = Task.Factory.StartNew(() =>
            {
                FolderInfo targetFolder = null;

                if (parentFolder.ShellObject != null && parentFolder.FullPath == Environment.GetFolderPath(Environment.SpecialFolder.Desktop))
                {
                    targetFolder = parentFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, expandPath));
                }

                // This if opens a new chain, so for the desktop parent the branches below are
                // still tested and can replace the child found above.
                if (parentFolder.ShellObject != null && parentFolder.FullPath == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
                {
                    targetFolder = parentFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, expandPath));
                }

                else if (parentFolder.FullPath == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
                {
                    targetFolder = LoadSpecialFolderForComputerNode(expandPath);
                }
                else if (CommonProvider.CheckIsTopLevel("::{031E4825-7B94-4DC3-B131-E946B44C8DD5}", parentFolder.FullPath))
                {
                    targetFolder = LoadSpecialFolderForLibraryNode(expandPath);
                }
                else if (CommonProvider.IsShellPath(expandPath))
                {
                    targetFolder = RootFolders.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, expandPath));
                }

                if (targetFolder == null)
                {
                    if (CommonProvider.CheckIsTopLevel(parentFolder.FullPath, expandPath))
                    {
                        targetFolder = LoadSpecialFolderForNode(parentFolder, expandPath);
                    }
                    else
                    {
                        targetFolder = LoadSpecialFolderForComputerNode(expandPath);
                    }
                }

                if (targetFolder != null)
                {
                    targetFolder.IsSelectedItem = true;

                    if (targetFolder.ParentNode != null)
                    {
                        targetFolder.ParentNode.IsExpandItem = true;
                    }
                }
            });

            // With OnlyOnFaulted this runs only when the task threw.
            loadTask.ContinueWith(preTask =>
            {
                LogHelper.Log(preTask.Exception);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Thread body for RunRefreshFolder: loads the folder and then each child while holding the
        /// folder's lock. Monitor locks are reentrant, so LoadDirectories taking the same lock on
        /// this thread does not block.
        /// </summary>
        private void ReLoadData(object parms)
        {
            FolderInfo folder = parms as FolderInfo;
            if (folder == null)
            {
                return;
            }
            lock (folder)
            {
                LoadDirectories(folder);

                if (CommonProvider.IsNotNull(folder.ChildNodes))
                {
                    for (int i = 0; i < folder.ChildNodes.Count(); i++)
                    {
                        FolderInfo childNode = folder.ChildNodes[i];
                        LoadDirectories(childNode);

                    }
                }
            }
        }

        /// <summary>
        /// Init thread body. It marks the host as loading and shows the mask, loads and expands
        /// each top item flagged IsExpandWhenInit, fills missing icons, then selects a default node
        /// and clears the loading state.
        /// </summary>
        private void LoadInitData()
        {
            SetLoadDataStatus(false);
            displayMask(true);
            if (CommonProvider.IsNotNull(_folderItems))
            {
                foreach (var folderItem in _folderItems)
                {
                    // An expand-at-init item not loaded at init is loaded and marked loaded here;
                    // the following LoadDirectories call then takes the already-loaded path and
                    // only expands its children flagged for init.
                    if (folderItem.IsExpandWhenInit && folderItem.IsLoadedWhenInit == false)
                    {
                        LoadDirectories(folderItem);
                        folderItem.IsLoaded = true;
                    }
                    if (folderItem.IsExpandWhenInit)
                    {
                        LoadDirectories(folderItem);
                        folderItem.IsExpandItem = true;
                    }
                    if (folderItem.Icon == null && folderItem.FileExplorerData != null)
                    {
                        Invoke(() =>
                        {
                            folderItem.Icon = folderItem.FileExplorerData.Icon;
                        });
                    }
                }
            }

            if (CommonProvider.IsNotNull(RootFolders))
            {
                // When RootFolders are the desktop's children, the first root's ParentNode is the
                // desktop node, which then serves as the default selection.
                var desktopFolder = RootFolders.FirstOrDefault().ParentNode;
                var defaultFolder = RootFolders.FirstOrDefault();
                if (CommonProvider.IsNullOrEmpty(_defaultPath))
                {
                    if (desktopFolder != null)
                    {
                        this.defaultSelectedItem(desktopFolder);
                    }
                    else
                    {
                        this.defaultSelectedItem(defaultFolder);
                    }
                }
                else
                {
                    // Choice order: the desktop when _defaultPath names it, then the root with
                    // that path, then the first root, which is selected without starting a
                    // watcher.
                    if (desktopFolder != null && CommonProvider.IsEqual(desktopFolder.FullPath, _defaultPath))
                    {
                        this.defaultSelectedItem(desktopFolder);
                    }
                    else
                    {
                        defaultFolder = RootFolders.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, _defaultPath));

                        if (defaultFolder != null)
                        {
                            this.defaultSelectedItem(defaultFolder);
                        }
                        else
                        {
                            RootFolders.FirstOrDefault().IsSelectedItem = true;
                        }
                    }
                }
            }
            SetLoadDataStatus(true);
            displayMask(false);
        }

        /// <summary>
        /// Host.IsLoadDataFinished is false while LoadInitData runs and true after it; the
        /// assignment is marshaled to the dispatcher.
        /// </summary>
        private void SetLoadDataStatus(bool isLoadDataFinished)
        {
            LogHelper.Log("SetLoadDataStatus: " + isLoadDataFinished);
            if (this._fileTree == null)
            {
                return;
            }
            if (this._fileTree.Host == null)
            {
                return;
            }
            Invoke(() =>
            {
                this._fileTree.Host.IsLoadDataFinished = isLoadDataFinished;
            });
        }

        /// <summary>
        /// Shows or hides the host's mask on the dispatcher thread and does nothing without a tree
        /// or host.
        /// </summary>
        private void displayMask(bool isShow)
        {
            LogHelper.Log("DisplayMask: " + isShow);
            if (this._fileTree == null)
            {
                return;
            }
            if (this._fileTree.Host == null)
            {
                return;
            }
            Invoke(() =>
            {
                if (isShow)
                {
                    this._fileTree.Host.ShowMask();
                }
                else
                {
                    this._fileTree.Host.HideMask();
                }
            });
        }

        /// <summary>
        /// Starts the watcher first when watching is on, then selects the node.
        /// </summary>
        private void defaultSelectedItem(FolderInfo selectedFolder)
        {
            if (_isEnableWatch)
            {
                selectedFolder.StartWatch(_fileTree as UCFileTree);
            }
            selectedFolder.IsSelectedItem = true;
        }

        /// <summary>
        /// Loads the folder's children on a task. The continuation runs whether or not the load
        /// failed, logs the task's exception and then replays queued checks with
        /// SetDefaultCheckedItems; a failure in that replay is logged by the last continuation.
        /// </summary>
        private void RunLoadTask(FolderInfo LoadFolder)
        {
            if (LoadFolder == null)
            {
                return;
            }
            LogHelper.Log("run load task for:{0}  DisplayName:{1}", LoadFolder.FullPath, LoadFolder.DisplayName);
            var loadTask = Task.Factory.StartNew(() =>
            {
                LoadDirectories(LoadFolder);
            });
            var continueTask = loadTask.ContinueWith(task =>
            {
                // task.Exception is null after a successful load and is passed to the log either
                // way.
                LogHelper.Log(task.Exception);

                SetDefaultCheckedItems();
            });
            continueTask.ContinueWith(task =>
            {
                LogHelper.Log(task.Exception);

            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Runs the action synchronously on the WPF dispatcher, blocking the caller until it ends.
        /// With no Application.Current the action is not run at all, so tree changes made through
        /// this helper do not happen outside a WPF application.
        /// </summary>
        private void Invoke(Action a)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(a);
            }
        }

        #region 加载子文件夹
        /// <summary>
        /// 加载子文件夹
        /// </summary>
        /// <param name="parameter"></param>
        private void LoadDirectories(object parameter)
        {
            // Loads a folder's subfolders once, a page of loadingPageSize entries at a time, then
            // loads and expands any child flagged IsExpandWhenInit. IsLoaded is tri-state here:
            // false before, null while a load runs, true after.
            if (parameter == null)
            {
                return;
            }

            FolderInfo folder = parameter as FolderInfo;
            if (folder == null)
            {
                return;
            }
            LogHelper.Log("LoadDirectories:" + folder.FullPath);

            if (folder.FileExplorerData != null && folder.Icon == null)
            {
                Invoke(() =>
                {
                    folder.Icon = folder.FileExplorerData.Icon;
                });
            }

            // An already loaded folder is not enumerated again; only missing icons are filled and
            // expand-at-init children are walked.
            if (folder.IsLoaded == true)
            {
                if (folder.ChildNodes != null)
                {
                    foreach (FolderInfo childNode in folder.ChildNodes)
                    {
                        if (childNode.FileExplorerData != null && childNode.Icon == null)
                        {
                            Invoke(() =>
                            {
                                childNode.Icon = childNode.FileExplorerData.Icon;
                            });
                        }
                        if (childNode.IsExpandWhenInit)
                        {
                            LoadDirectories(childNode);
                            childNode.IsExpandItem = true;
                        }
                    }
                }
                return;
            }
            // The lock makes concurrent callers for the same folder wait, and the check below
            // sends a later caller straight back once the first has finished.
            lock (folder)
            {
                if (folder.IsLoaded == true || folder.IsLoadedWhenInit == true)
                {
                    return;
                }

                LogHelper.Log("LoadDirectories:{0} DisplayName:{1}", folder.FullPath, folder.DisplayName);

                // A watcher is started only for folders actually loaded here and only while
                // IsEnableWatch is on.
                if (this._isEnableWatch)
                {
                    folder.StartWatch(this._fileTree as UCFileTree);
                }

                // null marks the load as in progress; the LoadSpecialFolder walks only load nodes
                // whose IsLoaded is false, so they do not start a second load of this folder.
                folder.IsLoaded = null;

                bool isLastPage = false;
                int startIndex = 0;
                if (folder.ChildNodes == null)
                {
                    folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                }
                else
                {
                    bool hasDefaultNode = folder.ChildNodes.Any(o => o.IsDefaultNull);
                    if (hasDefaultNode)
                    {
                        folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                    }
                }

                // One EnumerateDirectories call per pass, with startIndex growing by one per page,
                // so with a page size of 10 the calls receive 0, 1, 2 and so on until isLastPage
                // is set. A page that IsNull rejects marks the folder loaded and returns at once,
                // skipping the expand-at-init pass below.
                while (true)
                {
                    // Without data the loop ends and the folder is still marked loaded after the
                    // expand pass.
                    if (folder.FileExplorerData == null)
                    {
                        break;
                    }

                    List<FileExplorerData> childItems = null;
                    childItems = folder.FileExplorerData.EnumerateDirectories(this.loadingPageSize, startIndex, out isLastPage);

                    if (CommonProvider.IsNull(childItems))
                    {
                        folder.IsLoaded = true;
                        return;
                    }
                    startIndex++;

                    var datasource = DataFactory.GetDataSource(childItems, folder);

                    if (CommonProvider.IsNotNull(datasource))
                    {
                        foreach (var newFolder in datasource)
                        {
                            // Nodes already present, for example ones added by AddData, are
                            // skipped by path, and each add is marshaled to the dispatcher.
                            if (!folder.ChildNodes.Any(o => CommonProvider.IsPathEqual(o.FullPath, newFolder.FullPath)))
                            {
                                Invoke(() =>
                                {
                                    folder.ChildNodes.Add(newFolder);
                                });
                            }
                        }

                        // After every page, icons are filled for each child still without one,
                        // including children from earlier pages, each looked up with LoadFileInfo
                        // as a directory.
                        for (int j = 0; j < folder.ChildNodes.Count(); j++)
                        {
                            FolderInfo subFolder = folder.ChildNodes[j];
                            if (subFolder != null && subFolder.Icon == null)
                            {
                                var image = CommonProvider.LoadFileInfo(subFolder.FullPath, FileAttributes.Directory);
                                Invoke(() =>
                                {
                                    subFolder.Icon = image;
                                });
                            }
                        }
                    }

                    if (isLastPage)
                    {
                        break;
                    }
                }

                foreach (var childNode in folder.ChildNodes)
                {
                    if (childNode.IsExpandWhenInit)
                    {
                        LoadDirectories(childNode);
                        childNode.IsExpandItem = true;
                    }
                }

                // Set only after all pages and the expand-at-init children have been loaded.
                folder.IsLoaded = true;
            }
        }

        /// <summary>
        /// Fills AllFiles once from EnumerateFiles with an empty filter, keeping an empty list when
        /// there are no files, then loads the subfolders. Any error is logged by message only and
        /// ends the call, skipping LoadDirectories when it happens first.
        /// </summary>
        private void LoadFileSystemEntries(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            FolderInfo folder = parameter as FolderInfo;
            if (folder == null)
            {
                return;
            }
            try
            {
                LogHelper.Log("LoadDirectories:" + folder.FullPath);

                if (folder.AllFiles == null && folder.FileExplorerData != null)
                {
                    var files = folder.FileExplorerData.EnumerateFiles(string.Empty);
                    if (files != null && files.Count() > 0)
                    {
                        folder.AllFiles = files.Select(o => o.FullPath).ToList();
                    }
                    else
                    {
                        folder.AllFiles = new List<string>();
                    }
                }

                LoadDirectories(parameter);
            }
            catch (Exception ex)
            {
                LogHelper.Log("LoadFileSystemEntries Exception:" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Adds the selection under folder to _selectedFileSystemEntries. A checked folder with a
        /// real path and no exclusions contributes its own path and ends the branch. A checked
        /// folder with exclusions contributes its CheckedFiles and, like a checked shell folder, is
        /// searched further; a mixed folder contributes its CheckedFiles and is searched further;
        /// an unchecked folder is still searched.
        /// </summary>
        private void SumSelectedItems(FolderInfo folder)
        {
            if (folder == null)
            {
                return;
            }
            if (!CommonProvider.IsNullOrEmpty(folder.FullPath))
            {
                if (folder.IsChecked == true)
                {
                    if (folder.IsHaveExcludePath && CommonProvider.IsNotNull(folder.CheckedFiles))
                    {
                        foreach (string path in folder.CheckedFiles)
                        {
                            if (!CommonProvider.IsContains(_selectedFileSystemEntries, path))
                            {
                                _selectedFileSystemEntries.Add(path);
                            }
                        }
                    }

                    if (!CommonProvider.IsShellPath(folder.FullPath) && !folder.IsHaveExcludePath)
                    {
                        if (!CommonProvider.IsContains(_selectedFileSystemEntries, folder.FullPath))
                        {
                            _selectedFileSystemEntries.Add(folder.FullPath);
                        }
                        return;
                    }
                }
            }

            if (folder.IsChecked == null)
            {
                if (CommonProvider.IsNotNull(folder.CheckedFiles))
                {
                    foreach (string path in folder.CheckedFiles)
                    {
                        if (!CommonProvider.IsContains(_selectedFileSystemEntries, path))
                        {
                            _selectedFileSystemEntries.Add(path);
                        }
                    }
                }
            }

            {
                if (folder.ChildNodes != null)
                {
                    for (int i = 0; i < folder.ChildNodes.Count; i++)
                    {
                        FolderInfo subFolder = folder.ChildNodes[i];
                        SumSelectedItems(subFolder);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every entry that another, different entry covers by CheckIsTopLevel(other, entry),
        /// and every shell path once any other different entry exists. It loops over copies and
        /// removes from the original, so repeated Remove calls for a path already gone do nothing.
        /// Example: from C:\A, C:\A\B and D:\X, C:\A\B goes when CheckIsTopLevel(C:\A, C:\A\B)
        /// holds, leaving C:\A and D:\X.
        /// </summary>
        private void FilterSubPath(Collection<string> pathArray)
        {
            if (CommonProvider.IsNull(pathArray))
            {
                return;
            }

            List<string> tmp = pathArray.ToList();
            List<string> removePath = pathArray.ToList();
            for (int i = 0; i < removePath.Count; i++)
            {
                string path = removePath[i];
                for (int j = 0; j < tmp.Count; j++)
                {
                    string temp = tmp[j];
                    if (!CommonProvider.IsEqual(path, temp))
                    {
                        if (CommonProvider.CheckIsTopLevel(temp, path) || CommonProvider.IsShellPath(path))
                        {
                            pathArray.Remove(removePath[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears both result fields, then searches from rootFolder; an empty path or null root
        /// leaves them null. Results come back through findTargetFolder and findLastParent, not a
        /// return value.
        /// </summary>
        private void FindItem(string path, FolderInfo rootFolder)
        {
            findTargetFolder = null;
            findLastParent = null;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (rootFolder == null)
            {
                return;
            }

            findTargetPath = path;
            FindItemByRecursion(rootFolder);
        }

        private void FindItemByRecursion(FolderInfo findFolder)
        {
            try
            {
                if (findFolder == null)
                {
                    return;
                }

                if (findFolder.FullPath == null)
                {
                    return;
                }

                if (CommonProvider.IsPathEqual(findTargetPath, findFolder.FullPath))
                {
                    findTargetFolder = findFolder;
                    return;
                }

                if (CommonProvider.IsNull(findFolder.ChildNodes))
                {
                    return;
                }

                List<FolderInfo> childs = findFolder.ChildNodes.ToList();

                // Shell-path children are never taken as a shortcut. When an ordinary child leads
                // to the target, only that branch is searched and the child becomes
                // findLastParent; with no such child, every child is searched in order, shell
                // nodes included, and a later match overwrites an earlier one.
                var tempFolder = childs.FirstOrDefault(o => o != null && !CommonProvider.IsNullOrEmpty(o.FullPath) && !CommonProvider.IsShellPath(o.FullPath) && CommonProvider.CheckIsTopLevel(o.FullPath, findTargetPath));

                if (tempFolder != null)
                {
                    findLastParent = tempFolder;
                    FindItemByRecursion(tempFolder);
                }
                else
                {
                    for (int i = 0; i < findFolder.ChildNodes.Count; i++)
                    {
                        FolderInfo childFolder = findFolder.ChildNodes[i];
                        FindItemByRecursion(childFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// Walks down from rootfolder toward targetPath, loading each node on the way whose
        /// IsLoaded is false, and returns the node whose path equals the target; rootfolder itself
        /// is never returned. At each level it takes the first child that CheckIsTopLevel places on
        /// the way, and with none the walk ends with null. A root for which GetRangeNumber gives 0
        /// or less is refused at once.
        /// </summary>
        private FolderInfo LoadSpecialFolderForNode(FolderInfo rootfolder, string targetPath)
        {
            int rangeValue = CommonProvider.GetRangeNumber(rootfolder.FullPath) + 1;

            if (rangeValue <= 1)
            {
                return null;
            }
            FolderInfo tmpFolder = rootfolder;
            if (tmpFolder.IsLoaded == false)
            {
                LoadFileSystemEntries(rootfolder);
            }
            FolderInfo tmpChildFolder = null;

            while (tmpFolder != null)
            {
                if (tmpFolder.ChildNodes == null)
                {
                    break;
                }

                tmpFolder = tmpFolder.ChildNodes.FirstOrDefault(o => CommonProvider.CheckIsTopLevel(o.FullPath, targetPath));

                if (tmpFolder != null)
                {
                    if (tmpFolder.IsLoaded == false)
                    {
                        LoadFileSystemEntries(tmpFolder);
                    }

                    if (CommonProvider.IsPathEqual(tmpFolder.FullPath, targetPath))
                    {
                        tmpChildFolder = tmpFolder;
                        break;
                    }
                }
            }

            return tmpChildFolder;
        }

        /// <summary>
        /// Resolves a file-system path under ComputerRoot: ComputerRoot itself for its own path,
        /// null for any other shell path. A root still holding its default child is loaded first.
        /// The start node is the drive that leads to the path, or failing that a node in
        /// RootFolders that does; from there the walk is the same as in LoadSpecialFolderForNode.
        /// </summary>
        private FolderInfo LoadSpecialFolderForComputerNode(string targetPath)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                return null;
            }
            if (ComputerRoot == null)
            {
                return null;
            }
            if (CommonProvider.IsPathEqual(ComputerRoot.FullPath, targetPath))
            {
                return ComputerRoot;
            }

            if (CommonProvider.IsShellPath(targetPath))
            {
                return null;
            }

            if (ComputerRoot.IsDefaultChild)
            {
                LoadDirectories(ComputerRoot);
            }

            if (CommonProvider.IsNull(ComputerRoot.ChildNodes))
            {
                return null;
            }

            FolderInfo tmpFolder = ComputerRoot.ChildNodes.FirstOrDefault(o => CommonProvider.CheckIsTopLevel(o.FullPath, targetPath));

            if (tmpFolder == null)
            {
                tmpFolder = RootFolders.FirstOrDefault(o => CommonProvider.CheckIsTopLevel(o.FullPath, targetPath));

                if (tmpFolder == null)
                {
                    return null;
                }
            }
            if (tmpFolder.IsLoaded == false)
            {
                LoadFileSystemEntries(tmpFolder);
            }
            if (CommonProvider.IsPathEqual(tmpFolder.FullPath, targetPath))
            {
                return tmpFolder;
            }

            FolderInfo tmpChildFolder = null;

            while (tmpFolder != null)
            {
                if (tmpFolder.ChildNodes == null)
                {
                    break;
                }

                tmpFolder = tmpFolder.ChildNodes.FirstOrDefault(o => CommonProvider.CheckIsTopLevel(o.FullPath, targetPath));

                if (tmpFolder != null)
                {
                    if (tmpFolder.IsLoaded == false)
                    {
                        LoadFileSystemEntries(tmpFolder);
                    }

                    if (CommonProvider.IsPathEqual(tmpFolder.FullPath, targetPath))
                    {
                        tmpChildFolder = tmpFolder;
                        break;
                    }
                }
            }

            return tmpChildFolder;
        }

        /// <summary>
        /// Scans the library's direct children, returning one whose path equals the target by
        /// IsEqual, and each child's existing-directory children, returning an exact match or
        /// taking the first that leads to the target as the start of a walk. The walk then goes
        /// down level by level like LoadSpecialFolderForNode; no match anywhere returns null.
        /// </summary>
        private FolderInfo LoadSpecialFolderForLibraryNode(string targetPath)
        {
            if (LibraryRoot == null)
            {
                return null;
            }

            if (CommonProvider.IsNull(LibraryRoot.ChildNodes))
            {
                return null;
            }

            FolderInfo tmpFolder = null;

            foreach (var childFolder in LibraryRoot.ChildNodes)
            {
                if (CommonProvider.IsEqual(childFolder.FullPath, targetPath))
                {
                    return childFolder;
                }
                if (CommonProvider.IsNotNull(childFolder.ChildNodes))
                {
                    foreach (var childSubFolder in childFolder.ChildNodes)
                    {
                        // Only children that exist as directories are considered at this level.
                        if (childSubFolder != null
                            && CommonProvider.Directory.Exists(childSubFolder.FullPath)
                            )
                        {
                            if (CommonProvider.IsEqual(childSubFolder.FullPath, targetPath))
                            {
                                return childSubFolder;
                            }
                            if (CommonProvider.CheckIsTopLevel(childSubFolder.FullPath, targetPath))
                            {
                                tmpFolder = childSubFolder;
                                break;
                            }
                        }
                    }
                    if (tmpFolder != null)
                    {
                        break;
                    }
                }
            }

            if (tmpFolder != null)
            {
                if (tmpFolder.IsLoaded == false)
                {
                    LoadFileSystemEntries(tmpFolder);
                }

                var parent = tmpFolder;

                FolderInfo tmpChildFolder = null;

                while (parent != null)
                {
                    if (parent.ChildNodes == null)
                    {
                        break;
                    }

                    parent = parent.ChildNodes.FirstOrDefault(o => CommonProvider.CheckIsTopLevel(o.FullPath, targetPath));

                    if (parent != null)
                    {
                        if (parent.IsLoaded == false)
                        {
                            LoadFileSystemEntries(parent);
                        }

                        if (CommonProvider.IsPathEqual(parent.FullPath, targetPath))
                        {
                            tmpChildFolder = parent;
                            break;
                        }
                    }
                }

                return tmpChildFolder;
            }

            return null;
        }

        /// <summary>
        /// Applies the checks that SetCheckedItems queued while loading ran. Items are taken one at
        /// a time from the head of the list, and an emptied list is then replaced by a new one.
        /// </summary>
        private void SetDefaultCheckedItems()
        {
            if (this.defaultCheckedItems == null)
            {
                return;
            }

            if (this.defaultCheckedItems.FirstOrDefault() == null)
            {
                return;
            }

            // The outer lock on the list object lets only one drain run at a time when several
            // load tasks finish together. The inner lock is the one SetCheckedItems takes, so new
            // paths can still be queued during the drain and are picked up because the head is
            // re-read after each item. While a path is being applied it is still in the list, so
            // SetCheckedItems drops a new request for that same path as a duplicate.
            lock (this.defaultCheckedItems)
            {
                string item;
                lock (this.defaultCheckedItemsLock)
                {
                    item = this.defaultCheckedItems.FirstOrDefault();
                }

                while (item != null)
                {
                    if (CommonProvider.Directory.Exists(item))
                    {
                        SetCheckedItem(item, true);
                    }
                    else if (CommonProvider.File.Exists(item))
                    {
                        SetFile(item, true);
                    }
                    else
                    {
                        SetShellItem(item, true);
                    }

                    lock (this.defaultCheckedItemsLock)
                    {
                        if (this.defaultCheckedItems != null)
                        {
                            this.defaultCheckedItems.Remove(item);
                            item = this.defaultCheckedItems.FirstOrDefault();
                        }
                        else
                        {
                            item = null;
                            break;
                        }
                    }
                }
                lock (this.defaultCheckedItemsLock)
                {
                    if (this.defaultCheckedItems == null || this.defaultCheckedItems.Count == 0)
                    {
                        this.defaultCheckedItems = new List<string>();
                    }
                }
            }
        }

        #region implement interface       
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged on the calling thread, which for FolderItems is whichever thread
        /// calls InitTree or ClearAll.
        /// </summary>
        public void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        /// <summary>
        /// Each read rebuilds the result from the current check marks: it clears the buffer, sums
        /// every top item, then removes covered and shell entries. The same Collection instance is
        /// returned every time, so a caller holding an earlier result sees it change on the next
        /// read; with no FolderItems it returns null after clearing.
        /// </summary>
        public Collection<string> SelectedFileSystemEntries
        {
            get
            {
                _selectedFileSystemEntries.Clear();

                if (FolderItems == null)
                {
                    return null;
                }

                for (int i = 0; i < FolderItems.Count; i++)
                {
                    var folder = FolderItems[i];
                    SumSelectedItems(folder);
                }

                this.FilterSubPath(_selectedFileSystemEntries);
                return _selectedFileSystemEntries;
            }
        }

        /// <summary>
        /// Affects only loads and default selections that happen after it is set; watchers already
        /// started keep running when it turns off.
        /// </summary>
        public bool IsEnableWatch
        {
            get
            {
                return _isEnableWatch;
            }
            set
            {
                if (_isEnableWatch != value)
                    _isEnableWatch = value;
            }
        }
    }
}
