/*
 * A WPF user control that shows a folder tree bound to a UCFileTreeViewModel, passes the tree's
 * selection, expand and check-box events to that view model, and raises its own
 * SelectedPathChange, CheckedItemChange and ChosePathChanged events for the host. Optional drive
 * and library watchers are created on Loaded and stopped on Unloaded; their change notifications
 * make the view model refresh drives or libraries. Path filters live in static DataFactory
 * members, so they are shared by every instance and are reset by each constructor. A host
 * typically sets the filters, calls InitTree, then drives selection and check state through the
 * IFileTree methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZennoRo.Model;
using ZennoRo.Shell;
using ZennoRo.ViewModels;
using ZennoRo.Data;

namespace ZennoRo
{
    /// <summary>
    /// Interaction logic for UCFileTree.xaml
    /// </summary>
    public partial class UCFileTree : UserControl, IFileTree
    {
        /// <summary>
        /// SelectedPathChange carries the selected folder's FileExplorerData and ChosePathChanged
        /// carries its path string; both fire from the selection handler, while CheckedItemChange
        /// fires from check-box clicks.
        /// </summary>
        public event SelectedPathChangeEventHandle SelectedPathChange;
        public event CheckedItemChangeEventHandle CheckedItemChange;
        public event ChosePathChangeEventHandle ChosePathChanged;
        /// <summary>
        /// Created in the constructor and set as the DataContext; nearly every IFileTree member
        /// here delegates to it.
        /// </summary>
        private UCFileTreeViewModel viewModel;
        /// <summary>
        /// Both helpers stay null unless Loaded finds the matching auto-refresh flag set; Unloaded
        /// sets them back to null.
        /// </summary>
        private DriveHelper _driveHelper;
        private LibraryWatchHelper _libraryHelper;
        /// <summary>
        /// Holds the last path chosen by tree selection or SetSelectPath; it is not checked for
        /// existence until GetSelectedPath.
        /// </summary>
        private string _selectPath;

        #region Constructor

        public UCFileTree()
        {
            // The view model is created before InitializeComponent, so it already exists when any
            // tree handler can run.
            viewModel = new UCFileTreeViewModel(this);
            InitializeComponent();
            // These filters are static, so constructing any UCFileTree clears filters set for
            // every other instance; set them again after construction through the Set...Filter
            // methods.
            DataFactory.FilterDriveTypes = null;
            DataFactory.FilterKeywords = null;
            DataFactory.FilterPaths = null;
            this.DataContext = viewModel;
            treeDirectory.SelectedItemChanged += treeDirectory_SelectedItemChanged;
            this.Unloaded += UCFileTree_Unloaded;
            this.Loaded += UCFileTree_Loaded;
        }

        #endregion

        #region Event

        void UCFileTree_Loaded(object sender, RoutedEventArgs e)
        {
            // These flags are read only here, so setting IsAutoRefreshDrive or
            // IsAutoRefreshLibrary has no effect until the next Loaded.
            if (IsAutoRefreshDrive && _driveHelper == null)
            {
                // The null check means a repeated Loaded without an Unloaded in between neither
                // creates a second helper nor adds a duplicate subscription.
                _driveHelper = new DriveHelper();
                _driveHelper.DriveChanged += new DriveChangedEventhandler(_driveHelper_DriveChanged);
                _driveHelper.Start();
            }
            if (IsAutoRefreshLibrary && _libraryHelper == null)
            {
                _libraryHelper = new LibraryWatchHelper();
                _libraryHelper.ShellChanged +=_libraryHelper_ShellItemsChanged;
                _libraryHelper.Start();
            }
        }

        /// <summary>
        /// The changed library's parsing name is passed to the view model, which refreshes only
        /// that library.
        /// </summary>
        void _libraryHelper_ShellItemsChanged(string parsingName)
        {
            LogHelper.Log("_libraryHelper_ShellItemsChanged:{0}", parsingName);
            viewModel.RefreshLibrary(parsingName);
        }

        /// <summary>
        /// The drive list is only logged; any non-null list causes a full RefreshDrive whether
        /// drives were added or removed, and a null list does nothing.
        /// </summary>
        void _driveHelper_DriveChanged(List<string> drives, bool isAdd)
        {
            LogHelper.Log("_driveHelper_DriveChanged:{0}", isAdd);

            if (drives.IsNotNull())
            {
                foreach (var drive in drives)
                {
                    LogHelper.Log("Drive:{0}", drive);
                }
                viewModel.RefreshDrive();
            }
        }

        /// <summary>
        /// Unloaded stops and releases the helpers, so a later Loaded creates and starts them
        /// again.
        /// </summary>
        void UCFileTree_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_driveHelper != null)
            {
                _driveHelper.Stop();
                // Unsubscribing after Stop keeps the released helper from calling back into this
                // control.
                _driveHelper.DriveChanged -= _driveHelper_DriveChanged;
                _driveHelper = null;
            }
            if (_libraryHelper != null)
            {
                _libraryHelper.Stop();
                _libraryHelper.ShellChanged -= _libraryHelper_ShellItemsChanged;
                _libraryHelper = null;
            }
        }

        /// <summary>
        /// Selecting anything that is not a FolderInfo leaves SelectPath unchanged and raises no
        /// event.
        /// </summary>
        private void treeDirectory_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            FolderInfo info = treeDirectory.SelectedItem as FolderInfo;
            if (info == null)
                return;
            if (IsEnableWatch)
            {
                // A watch is started on each folder as it is selected, but only while
                // IsEnableWatch is true.
                info.StartWatch(this);
            }
            // SelectPath is updated before either event fires, so subscribers that read SelectPath
            // see the new folder.
            SelectPath = info.FullPath;
            if (this.SelectedPathChange != null)
            {
                GetCheckedItems(info);
                this.SelectedPathChange(info.FileExplorerData);
            }
            LogHelper.Log("UCFileTree ChosedPathChanged:{0}", _selectPath);
            if (ChosePathChanged != null)
            {
                this.ChosePathChanged(_selectPath);
            }
        }

        private void treeDirectory_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded is routed, so OriginalSource is the item actually expanded, which may be
            // nested at any depth; that folder's children are refreshed through the view model.
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item == null)
                return;
            FolderInfo folder = item.Header as FolderInfo;
            if (folder == null)
                return;
            viewModel.RefreshData(folder);
        }

        private void treeDirectory_Click(object sender, RoutedEventArgs e)
        {
            // Clicks that do not come from a CheckBox bubble up here too and are ignored.
            var box = e.OriginalSource as CheckBox;
            if (box == null)
                return;
            // An indeterminate result after the click is ignored, so only a definite checked or
            // unchecked state is synced.
            if (box.IsChecked == null) return;

            var folder = box.Tag as FolderInfo;
            if (folder == null)
                return;
            if (folder.FullPath.IsNullOrEmpty())
                return;
            var path = folder.FullPath;
            LogHelper.Log("CheckedPath:{0}-->{1}", path, box.IsChecked);
            // A file-system path is synced directly; a shell path is replaced by its sub paths,
            // each synced with the same value, so a shell node with two sub paths causes two
            // SyncCheckedItem calls.
            if (!CommonProvider.IsShellPath(path))
            {
                viewModel.SyncCheckedItem(path, box.IsChecked.Value);
            }
            else
            {
                var shell = folder.ShellObject as DataSourceShell;
                if (shell != null)
                {
                    var shellSubPaths = CommonProvider.GetShellSubPaths(shell);
                    foreach (var subPath in shellSubPaths)
                    {
                        viewModel.SyncCheckedItem(subPath, box.IsChecked.Value);
                    }
                }
            }

            if (this.CheckedItemChange != null)
            {
                if (!CommonProvider.IsShellPath(path))
                {
                    this.CheckedItemChange(folder.FileExplorerData, box.IsChecked);
                }
                else
                {
                    // For a shell path the event fires once per child node, each time with the
                    // parent's FileExplorerData but the child's IsChecked; a node with no children
                    // raises nothing.
                    for (int i = 0; i < folder.ChildNodes.Count; i++)
                    {
                        var node = folder.ChildNodes[i];
                        this.CheckedItemChange(folder.FileExplorerData, node.IsChecked);
                    }
                }
            }
        }
        #endregion

        #region IFileTree Implement

        /// <summary>
        /// The setter only stores the value and does not move the tree selection; SetSelectPath
        /// does that.
        /// </summary>
        public string SelectPath
        {
            get { return _selectPath; }
            set
            {
                if (_selectPath != value)
                {
                    _selectPath = value;
                }
            }
        }

        /// <summary>
        /// Reads straight through to the view model's SelectedFileSystemEntries.
        /// </summary>
        public Collection<string> CheckedFileSystemEntries
        {
            get { return viewModel.SelectedFileSystemEntries; }
        }

        /// <summary>
        /// True once the tree has at least one top-level item, for example after InitTree.
        /// </summary>
        public bool IsTreeViewItemExist
        {
            get
            {
                if (treeDirectory.Items.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// FileSystemWatch the folder which be selected.
        /// </summary>
        public bool IsEnableWatch
        {
            get { return (bool)GetValue(IsEnableWatchProperty); }
            set { SetValue(IsEnableWatchProperty, value); }
        }

        /// <summary>
        /// Default false; read on every selection change and copied into the view model by
        /// InitTree.
        /// </summary>
        public static readonly DependencyProperty IsEnableWatchProperty =
            DependencyProperty.Register("IsEnableWatch", typeof(bool), typeof(UCFileTree), new PropertyMetadata(false));

        /// <summary>
        /// The default custom path selected
        /// </summary>
        public string DefaultSelectedPath
        {
            get { return (string)GetValue(DefaultSelectedPathProperty); }
            set { SetValue(DefaultSelectedPathProperty, value); }
        }

        /// <summary>
        /// Default empty; passed to InitTree and used by SetSelectPath when its argument is null or
        /// empty.
        /// </summary>
        public static readonly DependencyProperty DefaultSelectedPathProperty =
            DependencyProperty.Register("DefaultSelectedPath", typeof(string), typeof(UCFileTree), new PropertyMetadata(string.Empty));

        public bool IsAutoRefreshDrive
        {
            get { return (bool)GetValue(IsAutoRefreshDriveProperty); }
            set { SetValue(IsAutoRefreshDriveProperty, value); }
        }

        /// <summary>
        /// Default false; read only by the Loaded handler.
        /// </summary>
        public static readonly DependencyProperty IsAutoRefreshDriveProperty =
            DependencyProperty.Register("IsAutoRefreshDrive", typeof(bool), typeof(UCFileTree), new PropertyMetadata(false));


        public bool IsAutoRefreshLibrary
        {
            get { return (bool)GetValue(IsAutoRefreshLibraryProperty); }
            set { SetValue(IsAutoRefreshLibraryProperty, value); }
        }

        public static readonly DependencyProperty IsAutoRefreshLibraryProperty =
            DependencyProperty.Register("IsAutoRefreshLibrary", typeof(bool), typeof(UCFileTree), new PropertyMetadata(false));
        

        public IUserControlFilesExplorer Host
        {
            get;
            set;
        }

        /// <summary>
        ///  获取选中的路径
        /// </summary>
        /// <returns></returns>
        public string GetSelectedPath()
        {
            LogHelper.Log("UCFileTree GetSelectPath:{0}", _selectPath);
            // Shell paths and folders that no longer exist do not pass this check, so the caller
            // receives string.Empty.
            if (CommonProvider.Directory.Exists(_selectPath))
            {
                return _selectPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// 设置treeview控件选中的项(会触发ChosePathChanged, 注意ChosePath必须为目录)
        /// </summary>
        /// <param name="currentPath"></param>
        public void SetSelectPath(string currentPath)
        {
            // Does nothing on an empty tree; the search starts from the current selection, or from
            // the first top-level item when nothing is selected.
            this.Focus();
            if (this.treeDirectory.Items.Count == 0)
                return;
            FolderInfo folder = treeDirectory.SelectedItem as FolderInfo;
            if (folder == null)
            {
                folder = treeDirectory.Items.GetItemAt(0) as FolderInfo;
            }
            if (folder == null)
                return;
            // Example: SetSelectPath(null) with DefaultSelectedPath set to "D:\Data" asks the view
            // model to select D:\Data.
            if (currentPath.IsNullOrEmpty() && !DefaultSelectedPath.IsNullOrEmpty())
            {
                currentPath = DefaultSelectedPath;
            }
            LogHelper.Log("selectpath:{0}", currentPath);
            viewModel.SelectItem(folder, currentPath);
            SelectPath = currentPath;
        }

        public bool? GetFolderCheckedStatus(string path, bool isFolder)
        {
            return viewModel.GetItemCheckedStatus(path, isFolder);
        }

        public void SetCheckedItems(IEnumerable<string> allCheckItems)
        {
            viewModel.SetCheckedItems(allCheckItems);
        }

        /// <summary>
        /// Folders are routed by path kind, shell paths to SetShellItem and file-system paths to
        /// SetCheckedItem, while files go to SetFile; SetUnCheckedItem mirrors this with false.
        /// </summary>
        public void SetCheckedItem(string checkItem, bool isFolder)
        {
            if (isFolder)
            {
                if (CommonProvider.IsShellPath(checkItem))
                {
                    viewModel.SetShellItem(checkItem, true);
                }
                else
                {
                    viewModel.SetCheckedItem(checkItem, true);
                }
            }
            else
            {
                viewModel.SetFile(checkItem, true);
            }
        }

        public void SetUnCheckedItems(IEnumerable<string> allUnCheckItems)
        {
            viewModel.SetUnCheckedItems(allUnCheckItems);
        }

        public void SetUnCheckedItem(string unCheckedItem, bool isFolder)
        {
            if (isFolder)
            {
                if (CommonProvider.IsShellPath(unCheckedItem))
                {
                    viewModel.SetShellItem(unCheckedItem, false);
                }
                else
                {
                    viewModel.SetCheckedItem(unCheckedItem, false);
                }
            }
            else
            {
                viewModel.SetFile(unCheckedItem, false);
            }
        }

        /// <summary>
        /// 刷新目录
        /// </summary>
        /// <param name="folder"></param>
        public void RefreshFolder(FolderInfo folder)
        {
            viewModel.RunRefreshFolder(folder);
        }

        /// <summary>
        /// Only top-level items are examined; an indeterminate top item counts as a selection, and
        /// an empty tree returns true.
        /// </summary>
        public bool IsNothingSelected
        {
            get
            {
                bool isNothingSelected = true;
                if (treeDirectory.Items.Count > 0)
                {
                    for (int i = 0; i < treeDirectory.Items.Count; i++)
                    {
                        FolderInfo folder = treeDirectory.Items[i] as FolderInfo;
                        if(folder.IsChecked == true || folder.IsChecked == null)
                        {
                            return false;
                        }
                    }
                }
                return isNothingSelected;
            }
        }


        /// <summary>
        /// Every top-level item must be fully checked; an empty tree also returns true, so on an
        /// empty tree this and IsNothingSelected are both true.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                if (treeDirectory.Items.Count > 0)
                {
                    for (int i = 0; i < treeDirectory.Items.Count; i++)
                    {
                        FolderInfo folder = treeDirectory.Items[i] as FolderInfo;
                        if (folder.IsChecked == false || folder.IsChecked == null)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Check All Items
        /// </summary>
        public void CheckAll()
        {
            // Only top-level FolderInfo items are set here; other item types are skipped.
            if (treeDirectory.Items.Count > 0)
            {
                for (int i = 0; i < treeDirectory.Items.Count; i++)
                {
                    FolderInfo folder = treeDirectory.Items[i] as FolderInfo;
                    if (folder != null)
                    {
                        folder.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// UnCheck All Items
        /// </summary>
        public void UnCheckAll()
        {
            if (treeDirectory.Items.Count > 0)
            {
                for (int i = 0; i < treeDirectory.Items.Count; i++)
                {
                    FolderInfo folder = treeDirectory.Items[i] as FolderInfo;
                    if (folder != null)
                    {
                        folder.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 构造TreeView目录树
        /// </summary>
        /// <param name="data">可以为空，会自动从系统中获取返回数据</param>
        public void InitTree(List<FileExplorerData> data = null)
        {
            LogHelper.Log("UCFileTree Init Tree with data ==>");
            // Order matters: old nodes are cleared first, IsEnableWatch is copied before the tree
            // is built, and the scroll resets after the new items exist.
            viewModel.ClearAll();
            viewModel.IsEnableWatch = IsEnableWatch;
            viewModel.InitTree(DefaultSelectedPath, data);
            ScrollToTop();
            LogHelper.Log("UCFileTree Init Tree with data <== ");
        }

        /// <summary>
        /// 添加FileExplorerData数据对象
        /// </summary>
        /// <param name="childData"></param>
        public void AddData(FileExplorerData childData)
        {
            // SelectedItem is read through Dispatcher.Invoke, which blocks until the read
            // finishes, so this can be called from a background thread; the view model's AddData
            // then runs on the calling thread.
            FolderInfo folder = null;
            this.Dispatcher.Invoke((Action)(() =>
            {
                folder = treeDirectory.SelectedItem as FolderInfo;
            }));
            // With no selected folder the data is dropped.
            if (folder == null)
                return;
            viewModel.AddData(folder, childData);
        }

        /// <summary>
        /// 滚动到顶端
        /// </summary>
        public void ScrollToTop()
        {
            try 
            {
                // The child count is zero before the template is applied, so nothing happens then.
                var count = VisualTreeHelper.GetChildrenCount(treeDirectory);
                if (count > 0)
                {
                    var border = VisualTreeHelper.GetChild(treeDirectory, 0);
                    // Expects the TreeView's first visual child to hold a ScrollViewer as its own
                    // first child; with another template the cast gives null and the scroll is
                    // skipped.
                    var scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }
                }
            }
            catch(Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// 清除内存
        /// </summary>
        public void ClearAll()
        {
            // The helpers are stopped but kept, so a later Loaded will not recreate them because
            // they are not null; Unloaded still releases them.
            viewModel.ClearAll();
            if (_driveHelper != null)
                _driveHelper.Stop();
            if (_libraryHelper != null)
                _libraryHelper.Stop();
        }

        /// <summary>
        /// Drive and keyword filters are compared and stored by reference in static DataFactory
        /// members shared by all instances.
        /// </summary>
        public void SetDriveFilterForInclude(List<DriveType> driveTypes)
        {
            if (DataFactory.FilterDriveTypes != driveTypes)
                DataFactory.FilterDriveTypes = driveTypes;
        }

        public void SetKeywordFilterForExclude(List<string> keywords)
        {
            if (DataFactory.FilterKeywords != keywords)
                DataFactory.FilterKeywords = keywords;
        }

        /// <summary>
        /// A null or empty argument keeps the current path filter. The input is copied with
        /// ToList.
        /// </summary>
        public void SetPathsFilterForExclude(IEnumerable<string> paths)
        {
            if (paths.IsNull())
                return;
            DataFactory.FilterPaths = paths.ToList();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 获取选中的路径及文件集合
        /// 不带shell路径和库路径
        /// </summary>
        /// <returns></returns>
        public Collection<string> GetCheckedPaths()
        {
            LogHelper.Log("UCFileTree GetCheckedPaths: ");
            // Returns the same collection as CheckedFileSystemEntries.
            return CheckedFileSystemEntries;
        }

        /// <summary>
        /// Maps each immediate child's full path to its IsChecked, then adds CheckedFiles as true;
        /// a file already present as a child keeps the child's value, null paths are skipped, and
        /// on an exception the partly filled map is returned.
        /// </summary>
        private Dictionary<string, bool?> GetCheckedItems(FolderInfo folder)
        {
            Dictionary<string, bool?> folderSelected = new Dictionary<string, bool?>();
            try
            {
                if (folder.ChildNodes != null)
                {
                    for (int i = 0; i < folder.ChildNodes.Count; i++)
                    {
                        var node = folder.ChildNodes[i];
                        if (node.FullPath != null && !folderSelected.Keys.IsContains(node.FullPath))
                            folderSelected.Add(node.FullPath, node.IsChecked);
                    }
                }
                if (folder.CheckedFiles != null)
                {
                    foreach (string file in folder.CheckedFiles)
                    {
                        if (!folderSelected.Keys.IsContains(file))
                            folderSelected.Add(file, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return folderSelected;
        }


        /// <summary>
        /// Shared buffer cleared on every getShellSubPaths call, so a list returned earlier is
        /// overwritten by the next call.
        /// </summary>
        List<string> shellSubPaths = new List<string>();
        private List<string> getShellSubPaths(FolderInfo folder)
        {
            //获取shell路径的所有子路径，包括库路径
            this.shellSubPaths.Clear();
            // A non-shell folder gets the just-cleared, empty list.
            if (!CommonProvider.IsShellPath(folder.FullPath))
                return shellSubPaths;
            var dsShell = folder.ShellObject as DataSourceShell;
            getSubPathByRecursion(dsShell);
            return this.shellSubPaths;
        }

        /// <summary>
        /// Sub items with an empty Path are treated as containers and descended into; items with a
        /// path are collected, so a shell item holding two folders adds two entries.
        /// </summary>
        private void getSubPathByRecursion(DataSourceShell shell)
        {
            var subShells = shell.GetSubItems();
            foreach (var subShell in subShells)
            {
                if (subShell.Path.IsNullOrEmpty())
                {
                    getSubPathByRecursion(subShell);
                }
                else
                {
                    shellSubPaths.Add(subShell.Path);
                }
            }
        }
        #endregion
    }
}
