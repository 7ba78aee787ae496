/*
 * Holds the list of files and folders shown for one current folder, and the checked state of each
 * entry. SetCurrentPath picks the folder. A plain listing then runs on a background thread, while
 * Search hands a keyword to a SearchHelper that returns results in batches. Both paths pass each
 * entry through CheckFilter and change CurrentItems only on the WPF dispatcher. Check states are
 * read from the host of the IFileView or set by the SetCheck methods. Checks passed to
 * SetDefaultCheckedItems while a listing is running are kept and applied when that listing ends.
 */
using ZennoRo.Data;
using ZennoRo.Model;
using ZennoRo.Shell;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace ZennoRo
{
    /// <summary>
    /// Raises PropertyChanged so bindings see CurrentItems when it is assigned and IsShowCheckAll
    /// when it changes; changes to the items themselves reach the UI through
    /// RangeObservableCollection.
    /// </summary>
    class UCFileViewViewMode : INotifyPropertyChanged
    {
        /// <summary>
        /// Full path of the shown folder. SetCheckItem compares changed paths against it, and
        /// LoadData uses it to choose between shell and ordinary search.
        /// </summary>
        private string _currentPath;

        /// <summary>
        /// Node whose children are listed or searched; SetCurrentPath sets it and Clear sets it
        /// back to null.
        /// </summary>
        private FileExplorerData _currentData;

        /// <summary>
        /// Non-null only when the current node's ShellObject is a DataSourceShell; LoadData then
        /// searches the ordinary folders found beneath the shell node instead of the node itself.
        /// </summary>
        private DataSourceShell currentShell;


        public RangeObservableCollection<FileItem> CurrentItems
        {
            get
            {
                return _currentItems;
            }
            set
            {
                if (_currentItems != value)
                {
                    _currentItems = value;
                }
                // Raised even when the same instance is assigned again, so bindings refresh either
                // way.
                this.NotifyPropertyChanged("CurrentItems");
            }
        }

        private RangeObservableCollection<FileItem> _currentItems = new RangeObservableCollection<FileItem>();


        /// <summary>
        /// The listing thread; RunTask aborts a live one before it starts the next.
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// Null means no extension filtering; SetExtensionFilter stores a copy of the caller's
        /// list.
        /// </summary>
        private List<string> _extensionFilter;

        /// <summary>
        /// Set by Search for a non-empty keyword and reset by SetCurrentPath; LoadData uses it to
        /// choose between search and plain listing.
        /// </summary>
        private bool _isNeedSearch;

        private const string _SEARCH_WORD = "*";

        /// <summary>
        /// Starts as "*"; Search replaces it with the trimmed keyword, or with the empty or null
        /// keyword itself when clearing a search.
        /// </summary>
        private string _searchWord = _SEARCH_WORD;

        private SearchHelper _searchHelper;

        /// <summary>
        /// Paths to check once the running listing finishes; the list is emptied after they are
        /// applied.
        /// </summary>
        private List<string> _defaultCheckedItems = new List<string>();

        private IFileView _fileView;

        /// <summary>
        /// Accumulator that SumShellPath fills during GetShellSubPaths.
        /// </summary>
        private List<FileExplorerData> _shellSubPaths = new List<FileExplorerData>();

        /// <summary>
        /// Id of the newest listing thread; an older thread sees that its own id differs and stops
        /// adding items.
        /// </summary>
        private int currentThreadID;

        public UCFileViewViewMode(IFileView fileView)
        {
            _fileView = fileView;
        }

        private void LoadData()
        {
            LogHelper.Log("load files for view:" + _currentPath);
            // Search mode goes through SearchHelper; otherwise the folder is listed directly on a
            // new thread.
            if (_isNeedSearch)
            {
                if (CommonProvider.IsShellPath(_currentPath))
                {
                    // For a shell path with a DataSourceShell, the ordinary folders reached under
                    // it become the search roots; any other node is searched as it is.
                    if (currentShell != null)
                    {
                        List<FileExplorerData> datas = GetShellSubPaths(_currentData);
                        SearchByRecursion(datas);
                    }
                    else
                    {
                        SearchByRecursion(new List<FileExplorerData>() { _currentData });
                    }
                }
                else
                {
                    SearchByRecursion(new List<FileExplorerData>() { _currentData });
                }
            }
            else
            {
                RunTask();
            }
        }

        private void RunTask()
        {
            try
            {
                // Aborting the previous thread means a quick change of folder does not leave two
                // listings filling the same collection.
                if (_thread != null && _thread.IsAlive)
                {
                    _thread.Abort();
                }
            }
            catch
            {
                // If the abort throws, no new listing starts and the current items stay as they
                // are.
                return;
            }
            _thread = new Thread(LoadFileSystemEntries);
            _thread.Name = "LoadingForView";
            _thread.IsBackground = true;
            // The id is stored before Start and also passed as the parameter, so each thread can
            // compare itself to the newest one. For example, thread 12 is listing and the user
            // moves on, so thread 15 becomes current; thread 12 then breaks at its next entry.
            currentThreadID = _thread.ManagedThreadId;
            _thread.Start(currentThreadID);
        }

        private void LoadFileSystemEntries(object parms)
        {
            try
            {
                int currentThreadID = (int)parms;
                // The collection is bound to the UI, so it is cleared through the dispatcher and
                // not from this thread.
                Invoke(() =>
                {
                    _currentItems.Clear();
                });

                IEnumerable<FileExplorerData> entries = null;

                try
                {
                    var eb = _currentData.EnumerateFileSystemEntries(false);
                    if (eb == null)
                    {
                        return;
                    }
                    // The first key is false for folders and nulls and true for files, and false
                    // sorts first, so folders come before files and each group is then ordered by
                    // SortName.
                    var ec = eb.OrderBy(o =>
                       {
                           return o != null && !o.IsFolder;
                       })
                        .ThenBy(o =>
                        {
                            return o == null ? null : o.SortName;
                        });
                    if (CommonProvider.IsNotNull(ec))
                    {
                        // Where is lazy, so CheckFilter runs entry by entry inside the foreach
                        // below, on this background thread.
                        entries = ec.Where(o =>
                        {
                            return o != null && CheckFilter(o.FullPath);
                        });
                    }
                }
                catch (Exception eg)
                {
                    LogHelper.Log(eg);
                    return;
                }

                if (CommonProvider.IsNull(entries))
                {
                    return;
                }

                foreach (var file in entries)
                {
                    // A newer listing has started, so this thread stops and leaves the rest of the
                    // entries to it.
                    if (currentThreadID != this.currentThreadID)
                    {
                        break;
                    }
                    FileItem item = new FileItem()
                    {
                        FullPath = file.FullPath,
                        DisplayName = file.DisplayName,
                        IsFolder = file.IsFolder,
                        LastModifyTime = file.LastModifyTime,
                        ShellObject = file.ShellObject,
                        Size = file.Size,
                        FileType = file.FileType
                    };
                    // The icon is loaded here on the background thread; only the assignment to the
                    // bound item runs on the dispatcher.
                    file.LoadIcon();
                    Invoke(() =>
                    {
                        item.Icon = file.Icon;
                    });
                    item.FileType = file.FileType;
                    if (_fileView != null && _fileView.Host != null)
                    {
                        // The check state comes from the host, so the item matches the selection
                        // kept there. AddData also registers the entry with the host.
                        item.IsChecked = _fileView.Host.GetFolderCheckedStatus(item.FullPath, item.IsFolder);
                        _fileView.Host.AddData(file);
                    }

                    Invoke(() =>
                    {
                        _currentItems.Add(item);
                    });
                }
                // Pending default checks are applied once the loop ends and then cleared, so later
                // listings do not apply them again.
                setCheckedItems(_defaultCheckedItems);
                _defaultCheckedItems.Clear();

            }
            catch (Exception ex)
            {
                Trace.WriteLine("LoadFileSystemEntries Exception:", ex.Message);
            }
        }

        private void SearchByRecursion(IEnumerable<FileExplorerData> files)
        {
            // Each search gets a new helper that has the current roots and the single search word;
            // its three events drive the list.
            _searchHelper = new SearchHelper(files.ToList(), new List<string>() { _searchWord });
            _searchHelper.CollectDataUpdate += _searchHelper_CollectDataUpdated;
            _searchHelper.CollectPathStarted += _searchHelper_CollectDataStarted;
            _searchHelper.CollectDataFinish += _searchHelper_CollectDataFinish;
            _searchHelper.StartCollectPathAsync(true);
        }

        private void _searchHelper_CollectDataFinish()
        {
            if (SearchFinished != null)
            {
                SearchFinished();
            }
        }

        /// <summary>
        /// A new collection pass starts from an empty list.
        /// </summary>
        private void _searchHelper_CollectDataStarted()
        {
            Invoke(() =>
            {
                _currentItems.Clear();
            });
        }

        /// <summary>
        /// Receives one batch of results; each entry that passes CheckFilter is built into a
        /// FileItem with its host check state and added on the dispatcher.
        /// </summary>
        private void _searchHelper_CollectDataUpdated(IEnumerable<FileExplorerData> fileDatas)
        {
            foreach (var data in fileDatas)
            {
                if (data != null && CheckFilter(data.FullPath))
                {
                    Action add = null;
                    FileItem item = new FileItem()
                    {
                        FullPath = data.FullPath,
                        DisplayName = data.DisplayName,
                        IsFolder = data.IsFolder,
                        LastModifyTime = data.LastModifyTime,
                        ShellObject = data.ShellObject,
                        Size = data.Size
                    };
                    data.LoadIcon();
                    Invoke(() =>
                    {
                        item.Icon = data.Icon;
                    });
                    item.FileType = data.FileType;
                    if (_fileView != null && _fileView.Host != null)
                    {
                        item.IsChecked = _fileView.Host.GetFolderCheckedStatus(item.FullPath, item.IsFolder);
                    }

                    if (item != null)
                    {
                        if (add == null)
                        {
                            add = () =>
                            {
                                _currentItems.Add(item);
                            };
                        }
                        Invoke(add);
                    }
                }
            }
        }

        /// <summary>
        /// An exact path match checks the item. A checked path that CheckIsTopLevel reports as top
        /// level over the item also checks it. When the item is top level over a checked path, its
        /// state becomes null, the partial state. Items that match none of these keep their state.
        /// </summary>
        private void setCheckedItems(List<string> checkedItems)
        {
            var count = _currentItems.Count;
            for (int i = 0; i < count; i++)
            {
                FileItem fileitem = _currentItems[i];
                if (checkedItems.IsContains(fileitem.FullPath))
                {
                    fileitem.IsChecked = true;
                }
                else if (checkedItems.Any(o => CommonProvider.CheckIsTopLevel(o, fileitem.FullPath)))
                {
                    fileitem.IsChecked = true;
                }
                else if (checkedItems.Any(o => CommonProvider.CheckIsTopLevel(fileitem.FullPath, o)))
                {
                    fileitem.IsChecked = null;
                }
            }
        }

        /// <summary>
        /// Returns false to hide an entry. The two fixed identifiers are always hidden, and an
        /// empty path is always shown. The remaining tests apply in order and the first failure
        /// hides the entry.
        /// </summary>
        private bool CheckFilter(string path)
        {
            if (path == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
            {
                return false;
            }
            if (path == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}")
            {
                return false;
            }
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return true;
            }

            bool isFit = true;

            // Only existing files that have an extension are tested. With filter {".txt"}, an
            // existing C:\a\b.pdf has ".pdf" and is hidden; folders and files without an extension
            // pass this test.
            if (_extensionFilter.IsNotNull() && CommonProvider.File.Exists(path, 0))
            {
                var ext = Path.GetExtension(path);
                if (!string.IsNullOrEmpty(ext))
                {
                    isFit = _extensionFilter.IsContains(ext);
                    if (!isFit)
                    {
                        return false;
                    }
                }
            }

            // Applies only when drive types are configured and the path is not a shell path and
            // exists; an entry whose drive type cannot be found is hidden.
            if (DataFactory.FilterDriveTypes != null && DataFactory.FilterDriveTypes.Count() > 0 && !CommonProvider.IsShellPath(path))
            {
                if (CommonProvider.Directory.Exists(path, 0) || CommonProvider.File.Exists(path, 0))
                {
                    var driverType = CommonProvider.GetDriveType(path);
                    if (!driverType.HasValue)
                    {
                        return false;
                    }
                    isFit = DataFactory.FilterDriveTypes.Contains(driverType.Value);
                    if (!isFit)
                    {
                        return false;
                    }
                }
            }

            // An existing folder whose path contains any keyword is hidden.
            if (DataFactory.FilterKeywords.IsNotNull() && CommonProvider.Directory.Exists(path, 0))
            {
                isFit = DataFactory.FilterKeywords.Any(o => path.IsContains(o));
                if (isFit)
                {
                    return false;
                }
            }
            // Any path equal to one of the filter paths is hidden.
            if (DataFactory.FilterPaths.IsNotNull())
            {
                isFit = DataFactory.FilterPaths.Any(o => path.IsPathEqual(o));
                if (isFit)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the action synchronously on the UI dispatcher; when there is no Application, the
        /// action is skipped, so nothing reaches the list.
        /// </summary>
        private void Invoke(Action a)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(a);
            }
        }
        /// <summary>
        /// Resets the accumulator, then walks the shell tree and returns the non-shell folders
        /// beneath data.
        /// </summary>
        private List<FileExplorerData> GetShellSubPaths(FileExplorerData data)
        {
            if (data == null)
            {
                return null;
            }
            _shellSubPaths = new List<FileExplorerData>();
            SumShellPath(data);
            return _shellSubPaths;
        }

        /// <summary>
        /// Non-shell child folders are collected and shell child folders are walked in turn. If
        /// enumeration throws, that branch is dropped quietly.
        /// </summary>
        private void SumShellPath(FileExplorerData data)
        {
            if (data == null)
            {
                return;
            }
            IEnumerable<FileExplorerData> files = null;
            try
            {
                bool hasFolder;
                files = data.EnumerateDirectories(100, 0, out hasFolder);
            }
            catch
            {
                return;
            }
            if (!files.IsNull())
            {
                foreach (var file in files)
                {
                    if (!CommonProvider.IsShellPath(file.FullPath))
                    {
                        _shellSubPaths.Add(file);
                    }
                    else
                    {
                        SumShellPath(file);
                    }
                }
            }
        }
        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private bool _isShowCheckAll;
        public bool IsShowCheckAll
        {
            get { return _isShowCheckAll; }
            set
            {
                if (_isShowCheckAll != value)
                {
                    _isShowCheckAll = value;
                    this.NotifyPropertyChanged("IsShowCheckAll");
                }
            }
        }

        /// <summary>
        /// Returns null when no item is checked. Otherwise it returns the checked paths in list
        /// order, skipping any path that CheckIsTopLevel reports as under a path already added. The
        /// same Collection instance is cleared and refilled on each read.
        /// </summary>
        public Collection<string> SelectedFileSystemEntries
        {
            get
            {
                _selectedFileSystemEntries.Clear();
                var li = _currentItems.Where(o =>
                {
                    return (o.IsChecked.HasValue && o.IsChecked == true);
                });
                if (li.FirstOrDefault() == null)
                {
                    return null;
                }
                if (_currentItems.IsNotNull())
                {
                    foreach (var f in _currentItems)
                    {
                        bool isSelected = f.IsChecked.HasValue && f.IsChecked == true;
                        if (isSelected)
                        {
                            if (!_selectedFileSystemEntries.Any(o => CommonProvider.CheckIsTopLevel(o, f.FullPath)))
                            {
                                _selectedFileSystemEntries.Add(f.FullPath);
                            }
                        }
                    }
                }
                return _selectedFileSystemEntries;
            }
        }

        Collection<string> _selectedFileSystemEntries = new Collection<string>();

        /// <summary>
        /// True when the collection is null or when no item has IsChecked equal to true; null, the
        /// partial state, counts as not selected.
        /// </summary>
        public bool IsNothingSelected
        {
            get
            {
                if (_currentItems == null)
                {
                    return true;
                }
                var li = _currentItems.Where(o =>
                {
                    return (o.IsChecked.HasValue && o.IsChecked == true);
                });
                if (li.FirstOrDefault() == null)
                {
                    return true;
                }
                return false;
            }
        }

        public event CollectDataFinishEventHandle SearchFinished;

        /// <summary>
        /// Reruns the load in the current mode: the last search when one is active, or a plain
        /// listing otherwise.
        /// </summary>
        public void ReLoad()
        {
            LoadData();
        }

        /// <summary>
        /// Stops any running search and switches to plain listing, but keeps _searchWord. A null
        /// node is ignored.
        /// </summary>
        public void SetCurrentPath(FileExplorerData data)
        {
            if (data == null)
            {
                return;
            }
            _currentPath = data.FullPath;
            currentShell = data.ShellObject as DataSourceShell;
            _currentData = data;
            _isNeedSearch = false;
            if (_searchHelper != null)
            {
                _searchHelper.StopCollectPathAsync();
            }
            LoadData();
        }

        /// <summary>
        /// Applies a check change made elsewhere to the shown items. Which items change depends on
        /// how path relates to _currentPath: the same folder, an ancestor of it, or an entry inside
        /// it.
        /// </summary>
        public void SetCheckItem(string path, bool? isChecked)
        {
            if (path == null || path == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
            {
                if (isChecked ?? false)
                {
                    // Count() forces the lazy Select to run, so the assignment happens for every
                    // item.
                    _currentItems.Select(o => o.IsChecked = true).Count();
                }
                else
                {
                    _currentItems.Select(o => o.IsChecked = false).Count();
                }
            }
            // When either path is a shell path, a match on the folder sets all items and a match
            // on an item sets that item. Without either match, every item is read again from the
            // host.
            if (CommonProvider.IsShellPath(_currentPath) || CommonProvider.IsShellPath(path))
            {
                if (_currentPath.IsEqual(path))
                {
                    _currentItems.Select(o => o.IsChecked = isChecked.HasValue && isChecked.Value).Count();
                }
                else
                {
                    var file = _currentItems.FirstOrDefault(o => o.FullPath.IsEqual(path));
                    if (file != null)
                    {
                        file.IsChecked = isChecked;
                    }
                    else
                    {
                        if (_fileView != null && _fileView.Host != null)
                        {
                            foreach (var f in _currentItems)
                            {
                                f.IsChecked = _fileView.Host.GetFolderCheckedStatus(f.FullPath, f.IsFolder);
                            }
                        }
                    }
                }
            }
            else if (_currentPath.IsEqual(path))
            {
                // All items follow isChecked, but only items that pass CheckFilePathFilters can
                // become true; a null isChecked unchecks them.
                _currentItems.Select(o => o.IsChecked = isChecked.HasValue && CommonProvider.CheckFilePathFilters(o.FullPath, true) && isChecked.Value).Count();
            }
            else
            {
                // Items that CheckIsTopLevel reports as above the changed path are read again from
                // the host. Items under it take isChecked directly.
                if (_currentPath.CheckIsTopLevel(path) || CommonProvider.CheckIsPersonalTopLevel(_currentPath, path))
                {
                    var topfiles = _currentItems.Where(o => o.FullPath.CheckIsTopLevel(path));
                    if (topfiles.IsNotNull() && _fileView != null && _fileView.Host != null)
                    {
                        foreach (var f in topfiles)
                        {
                            f.IsChecked = _fileView.Host.GetFolderCheckedStatus(f.FullPath, f.IsFolder);
                        }
                    }
                    var files = _currentItems.Where(o => path.CheckIsTopLevel(o.FullPath));
                    if (files.IsNotNull())
                    {
                        foreach (var file in files)
                        {
                            file.IsChecked = isChecked;
                        }
                        return;
                    }
                }
                // When the changed path is top level over the shown folder, every item follows it,
                // with the same filter as for the folder itself.
                if (path.CheckIsTopLevel(_currentPath))
                {
                    _currentItems.Select(o => o.IsChecked = isChecked.HasValue && CommonProvider.CheckFilePathFilters(o.FullPath, true) && isChecked.Value).Count();
                }
            }
        }
        /// <summary>
        /// A null filter is ignored and the previous filter stays in effect; the copy keeps later
        /// changes to the caller's list from affecting filtering.
        /// </summary>
        public void SetExtensionFilter(List<string> filter)
        {
            if (filter != null)
            {
                _extensionFilter = filter.ToList();
            }
        }
        public void Search(string keyword)
        {
            if (_searchHelper != null)
            {
                // The update handler is detached before stopping, so batches from the old search
                // no longer reach the list.
                _searchHelper.CollectDataUpdate -= _searchHelper_CollectDataUpdated;
                _searchHelper.StopCollectPathAsync();
            }
            LogHelper.Log("Search keyword:{0}", keyword);
            if (string.IsNullOrEmpty(keyword))
            {
                // An empty keyword ends search mode and reloads the folder as a plain listing.
                _searchWord = keyword;
                _isNeedSearch = false;
                if (_searchHelper != null)
                {
                    _searchHelper.CollectDataUpdate -= _searchHelper_CollectDataUpdated;
                    _searchHelper.StopCollectPathAsync();
                }
                LoadData();
                return;
            }
            // Leading and trailing spaces are trimmed before the search starts.
            _searchWord = keyword.Trim();
            _isNeedSearch = true;
            LoadData();
        }
        /// <summary>
        /// Empties the list and resets the path, shell, search and filter state, then aborts a
        /// running listing and ignores any failure of the abort.
        /// </summary>
        public void Clear()
        {
            _currentItems.Clear();
            _currentData = null;
            _currentPath = string.Empty;
            if (currentShell != null)
            {
                currentShell = null;
            }
            if (_searchHelper != null)
            {
                _searchHelper.StopCollectPathAsync();
            }
            if (_extensionFilter != null)
            {
                _extensionFilter = null;
            }
            try
            {
                if (_thread != null && _thread.IsAlive)
                {
                    _thread.Abort();
                }
            }
            catch { }
        }

        /// <summary>
        /// Replaces the items with a caller-supplied list in one AddRange; the path, the search and
        /// the thread are left as they are.
        /// </summary>
        public void LoadCustomData(List<FileItem> dataSource)
        {
            _currentItems.Clear();

            if (dataSource.IsNotNull())
            {
                _currentItems.AddRange(dataSource);
            }
        }

        /// <summary>
        /// Only items checked true are included, and partially checked items are left out. A shell
        /// item is replaced by the sub paths that CommonProvider.GetShellSubPaths returns for it.
        /// If an exception occurs, it is logged and the paths gathered so far are returned.
        /// </summary>
        public Collection<string> GetCheckedItems()
        {
            Collection<string> paths = new Collection<string>();

            try
            {
                var fileitemList = _currentItems.Where(o =>
                {
                    return (o.IsChecked ?? false);
                });
                if (fileitemList.IsNotNull())
                {
                    var fileitems = fileitemList.ToList();
                    for (int i = 0; i < fileitems.Count; i++)
                    {
                        if (CommonProvider.IsShellPath(fileitems[i].FullPath))
                        {
                            DataSourceShell shellObject = fileitems[i].ShellObject as DataSourceShell;
                            var subsPath = CommonProvider.GetShellSubPaths(shellObject);
                            if (subsPath.IsNotNull())
                            {
                                foreach (var sp in subsPath)
                                {
                                    paths.Add(sp);
                                }
                            }
                        }
                        else
                        {
                            paths.Add(fileitems[i].FullPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return paths;
        }

        /// <summary>
        /// An exact match checks the item and an ordinary item with no match is unchecked. A shell
        /// item is checked only when every one of its sub paths is in the list: with sub paths {A,
        /// B}, list {A} gives false. A shell item whose sub paths come back null keeps its state.
        /// </summary>
        internal void SetCheckItems(List<string> checkedItems)
        {
            if (CommonProvider.IsNull(checkedItems))
            {
                return;
            }
            if (_currentItems.IsNotNull())
            {
                foreach (var fitem in _currentItems)
                {
                    if (checkedItems.Contains(fitem.FullPath))
                    {
                        fitem.IsChecked = true;
                    }
                    else if (fitem.ShellObject != null)
                    {
                        DataSourceShell dataSourceShell = fitem.ShellObject as DataSourceShell;
                        var paths = CommonProvider.GetShellSubPaths(dataSourceShell);
                        if (paths.IsNotNull())
                        {
                            fitem.IsChecked = paths.All(o => checkedItems.Contains(o));
                        }
                    }
                    else
                    {
                        fitem.IsChecked = false;
                    }
                }
            }

        }

        internal void SetDefaultCheckedItems(List<string> checkedItems)
        {
            if (checkedItems == null)
            {
                return;
            }
            // While a listing runs, or before any item exists, the checks are stored and applied
            // after the load; otherwise they are applied now.
            if ((_thread != null && _thread.IsAlive) || _currentItems.Count == 0)
            {
                _defaultCheckedItems = checkedItems;
            }
            else
            {
                setCheckedItems(checkedItems);
            }
        }

        internal void UpdateCheckStatus(string path = "")
        {
            // With no path, every item is read again from the host; with a path, only the item
            // with an equal path is read again.
            if (string.IsNullOrEmpty(path))
            {
                if (_fileView != null && _fileView.Host != null)
                {
                    var count = _currentItems.Count;
                    for (int i = 0; i < count; i++)
                    {
                        FileItem fileitem = _currentItems[i];
                        fileitem.IsChecked = _fileView.Host.GetFolderCheckedStatus(fileitem.FullPath, fileitem.IsFolder);
                    }
                }
            }
            else
            {
                var item = _currentItems.FirstOrDefault(o => o.FullPath.IsPathEqual(path));
                if (item != null)
                {
                    item.IsChecked = _fileView.Host.GetFolderCheckedStatus(item.FullPath, item.IsFolder);
                }
            }
        }
    }
}
