/*
 * Pairs a folder tree (fileTree) with a file list (fileView) and keeps their check state in step.
 * A check made in either pane is mirrored to the other, recorded in clickCheckedPaths, and
 * re-raised to the host as FileExplorerCheckedItemChanged. Selecting a tree node loads that folder
 * into the list and ends any search. An optional SumFilesHelperEx counts files, folders and size
 * for checked entries and reports them through SumFilesChanged, and an optional search summary
 * pane groups search results by category. Hosts load data with LoadDataSource before summing,
 * because the sums run over the list it stores.
 */
using ZennoRo.Data;
using ZennoRo.Model;
using ZennoRo.Providers;
using ZennoRo.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZennoRo
{
    /// <summary>
    /// 文件资源管理器
    /// </summary>
    public partial class UserControlFilesExplorer : UserControl, IUserControlFilesExplorer
    {
        #region property

        /// <summary>
        /// Holds the keyword of the current search. StartSearch sets it when the summary pane is
        /// enabled, and it is reset to empty when the tree selection or the view's directory
        /// changes. While it is non-empty, checks made in the file view are not mirrored into the
        /// tree.
        /// </summary>
        public static readonly DependencyProperty SearchWordsProperty = DependencyProperty.Register("SearchWords", typeof(string), typeof(UserControlFilesExplorer), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 是否允许拖拽文件
        /// </summary>
        public static readonly DependencyProperty IsEnableDragProperty = DependencyProperty.Register("IsEnableDrag", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// 双击打开文件
        /// </summary>
        public static readonly DependencyProperty IsOpenFileInViewProperty = DependencyProperty.Register("IsOpenFileInView", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(true));

        /// <summary>
        /// 启用路径inclnde .exclude .checked 测试
        /// </summary>
        public static readonly DependencyProperty IsEnableWatchProperty = DependencyProperty.Register("IsEnableWatch", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// 自动刷新文件树节点,有可能会引起系统出现无响应
        /// </summary>
        public static readonly DependencyProperty IsAutoRefreshDriveProperty = DependencyProperty.Register("IsAutoRefreshDrive", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        public static readonly DependencyProperty IsAutoRefreshLibraryProperty = DependencyProperty.Register("IsAutoRefreshLibrary", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// 默认选中路径
        /// </summary>
        public static readonly DependencyProperty DefaultSelectedPathProperty = DependencyProperty.Register("DefaultSelectedPath", typeof(string), typeof(UserControlFilesExplorer), new PropertyMetadata("::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"));

        /// <summary>
        /// Gates automatic counting: Loaded creates the SumFilesHelperEx only when this is true,
        /// and the check handlers start a sum only when it is true and a helper exists.
        /// </summary>
        public static readonly DependencyProperty IsSumFilesProperty = DependencyProperty.Register("IsSumFiles", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// The summary events are wired only inside the Loaded handler, so turning this on after
        /// the control has loaded adds no wiring. StartSearch also reads it to decide whether to
        /// switch the panes' visibility.
        /// </summary>
        public static readonly DependencyProperty IsEnableSearchSummaryProperty = DependencyProperty.Register("IsEnableSearchSummary", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// 是否启用分析逻辑路径.
        /// </summary>
        public static readonly DependencyProperty IsEnableCheckLogicPathProperty = DependencyProperty.Register("IsEnableCheckLogicPath", typeof(bool), typeof(UserControlFilesExplorer), new PropertyMetadata(false));

        /// <summary>
        /// Shared with the source tree items (TreeViewItemInfo): whether the saved local or network
        /// source paths open their tree nodes, and the kind of backup being edited.
        /// </summary>
        public static bool IsExpandLocalPath { get; set; }

        public static bool IsExpandNetWork { get; set; }

        public static NBEngineLib.NBBackupType BackupType { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Both panes get this control as Host, and then their events are routed into the private
        /// handlers below. Wiring that depends on dependency property values is left to Loaded,
        /// because values given as XAML attributes are applied after the constructor runs.
        /// </summary>
        public UserControlFilesExplorer()
        {
            InitializeComponent();

            fileTree.Host = this;
            fileView.Host = this;

            fileTree.SelectedPathChange += fileTree_SelectedPathChanged;
            fileTree.CheckedItemChange += fileTree_CheckedItemChanged;
            fileTree.ChosePathChanged += fileTree_ChosedPathChanged;

            fileView.ChildItemChecked += fileView_ChildItemCheckedChanged;
            fileView.CurrentDirectoryChanged += fileView_CurrentDirectoryChanged;
            fileView.ItemChecked += fileView_ItemChecked;

            Loaded += UserControlFilesExplorer_Loaded;
            Unloaded += UserControlFilesExplorer_Unloaded;


        }

        /// <summary>
        /// Only the sum callback is detached here. The helper object is kept, so a later Loaded
        /// reattaches the same instance.
        /// </summary>
        private void UserControlFilesExplorer_Unloaded(object sender, RoutedEventArgs e)
        {
            LogHelper.Log("UserControlFilesExplorer_Unloaded");

            if (_sumFilesHelper!=null)
            {
                _sumFilesHelper.InfoUpdated -= _sumFilesHelper_InfoUpdated;
            }
           
        }

        /// <summary>
        /// Each subscription is removed before it is added because Loaded can fire more than once
        /// for the same control, for example when it is re-parented. Without the removal, a handler
        /// would run twice per event.
        /// </summary>
        private void UserControlFilesExplorer_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsEnableSearchSummary)
            {
                fileView.ItemCollectionChanged -= fileView_ItemCollectionChanged;
                fileView.ItemCollectionChanged += fileView_ItemCollectionChanged;
                fileView.SearchFinished -= fileView_SearchFinished;
                fileView.SearchFinished += fileView_SearchFinished;

                searchSummary.SearchCategoryChanged -= searchSummary_SearchCategoryChanged;
                searchSummary.SearchCategoryChanged += searchSummary_SearchCategoryChanged;
            }

            // The helper is created here only when summing is on. SetCheckedItems, SumFiles and
            // SumAllFiles also create it on demand.
            if (IsSumFiles && _sumFilesHelper == null) {

                _sumFilesHelper = new SumFilesHelperEx();
            }

            if (_sumFilesHelper != null)
            {
                _sumFilesHelper.InfoUpdated -= _sumFilesHelper_InfoUpdated;
                _sumFilesHelper.InfoUpdated += _sumFilesHelper_InfoUpdated;
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Every helper made by GetCheckedFilesWithFilter is kept here so that ClearFileExplorer
        /// can stop its path collection.
        /// </summary>
        List<FileExplorerHelper> fileExplorerHelpers = new List<FileExplorerHelper>();
        /// <summary>
        /// Paths the user checked directly, maintained by updateClickCheckPath. checkLogicPaths
        /// uses it to replace a checked folder with the narrower paths clicked under it.
        /// </summary>
        List<string> clickCheckedPaths = new List<string>();
        /// <summary>
        /// FullPath of the last selected tree node, returned by GetSelectedPath.
        /// </summary>
        private string _selectedPath;
        /// <summary>
        /// The last list given to SetExtensionFilterForInclude, reused when
        /// GetCheckedFilesWithFilter builds its helper.
        /// </summary>
        private List<string> _extensionFilter;

        /// <summary>
        /// This view event carries no path, so no bookkeeping is done; it only forwards to host
        /// subscribers.
        /// </summary>
        private void fileView_ItemChecked()
        {
            if (_CheckedItemChanged != null)
            {
                _CheckedItemChanged();
            }
        }

        /// <summary>
        /// fileView选中的文件夹改变.
        /// </summary>
        private void fileView_ChildItemCheckedChanged(string path, bool isFolder, bool isChecked)
        {
            LogHelper.Log(string.Format("path:{0} IsChecked:{1}", path, isChecked));

            // Clicks are recorded even during a search, although the tree is only synced outside
            // one.
            updateClickCheckPath(path, isChecked);

            // While a search keyword is set, the check is not mirrored into the tree. Outside a
            // search, the tree node for the path is checked or unchecked so that both panes agree.
            if (string.IsNullOrEmpty(SearchWords))
            {
                if (isChecked)
                {
                    fileTree.SetCheckedItem(path, isFolder);
                }
                else
                {
                    fileTree.SetUnCheckedItem(path, isFolder);
                }
            }
            if (_CheckedItemChanged != null)
            {
                _CheckedItemChanged();
            }

            // The sum is started against the tree node currently selected, together with the one
            // changed path and its new state.
            if (_sumFilesHelper != null && IsSumFiles)
            {
                _sumFilesHelper.StartSum(_currentSelectedFileExplorerData, path, isChecked);
            }
        }

        /// <summary>
        /// fileView当前目录改变. 搜索文件夹返回时执行
        /// </summary>
        private void fileView_CurrentDirectoryChanged(String path)
        {
            LogHelper.Log("fileView_CurrentDirectoryChanged:" + path);

            // Navigating inside the view, such as leaving a search folder, moves the tree
            // selection to match. Hiding the summary and clearing the keyword then ends search
            // mode, so later view checks are mirrored to the tree again.
            fileTree.SetSelectPath(path);

            searchSummary.Visibility = Visibility.Collapsed;
            SearchWords = string.Empty;
        }

        /// <summary>
        /// fileTree选中的文件夹改变.
        /// </summary>
        private void fileTree_CheckedItemChanged(FileExplorerData data, bool? isChecked)
        {
            LogHelper.Log("Path:{0} IsChecked:{1}", data, isChecked);

            // A null (indeterminate) state is recorded as unchecked, which drops the path from
            // clickCheckedPaths along with the entries linked to it.
            updateClickCheckPath(data.FullPath, isChecked == true && isChecked != null);

            // The nullable state is passed to the view unchanged, whichever folder the view is
            // showing.
            fileView.SetCheckItem(data.FullPath, isChecked);

            if (_CheckedItemChanged != null)
            {
                _CheckedItemChanged();
            }

            // Only a definite state starts a sum; an indeterminate node is skipped because
            // StartSum takes a plain bool here.
            if (isChecked != null && IsSumFiles && _sumFilesHelper != null && IsSumFiles)
            {
                _sumFilesHelper.StartSum(data, isChecked.Value);
            }
        }

        /// <summary>
        /// fileTree当前选中的节点路径改变.
        /// </summary>
        private void fileTree_SelectedPathChanged(FileExplorerData SelectedData)
        {
            // A null selection is ignored, so the path, search state and selected data below keep
            // their previous values.
            if (SelectedData == null) return;

            LogHelper.Log("fileTree_SelectedPathChanged:{0}", SelectedData);

            _selectedPath = SelectedData.FullPath;

            // The view is loaded before hosts hear of the change, and the search state is cleared
            // afterwards. _currentSelectedFileExplorerData is set last; later view-check sums run
            // against it.
            fileView.SetPath(SelectedData);

            if (this._SelectedPathChanged != null)
            {
                this._SelectedPathChanged(_selectedPath);
            }

            searchSummary.Visibility = Visibility.Collapsed;

            SearchWords = string.Empty;

            _currentSelectedFileExplorerData = SelectedData;
        }

        /// <summary>
        /// fileTree当前选中节点路径改变.
        /// </summary>
        private void fileTree_ChosedPathChanged(string ChosedPath)
        {

        }

        /// <summary>
        /// FileView中的文件集合发生变更
        /// </summary>
        private void fileView_ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions matter. Each batch of newly added FileItem entries goes to the
            // summary while it is visible, which is during a search. Resets, removals and batches
            // with no FileItem are ignored.
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;

            if (e.NewItems == null) return;

            var newFiles = e.NewItems.OfType<FileItem>();

            if (searchSummary.Visibility == Visibility.Visible &&
                newFiles.FirstOrDefault() != null)
            {
                // newFiles is a deferred query over NewItems, so ToList takes a snapshot for the
                // summary.
                searchSummary.ShowData(newFiles.ToList());
            }
        }

        /// <summary>
        /// I have find files with  [keyword,class,format]!
        /// </summary>
        private void searchSummary_SearchCategoryChanged(List<FileItem> files)
        {
            // Picking a category in the summary replaces the view's items with that category's
            // files.
            fileView.LoadDataSource(files);
        }

        private void fileView_SearchFinished()
        {
            // The summary is stopped, and then hosts receive whether it holds any result.
            searchSummary.Stop();

            if (_SearchFinished != null)
            {
                _SearchFinished(searchSummary.IsHaveResult);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called by the host when a device changes. It returns without doing anything when the
        /// tree or its UCFileTreeViewModel data context is not available.
        /// </summary>
        public void RaiseDeviceChangedEvent()
        {
            if (fileTree == null) return;

            var viewModel = this.fileTree.DataContext as UCFileTreeViewModel;

            if (viewModel == null) return;

            viewModel.RefreshDrive();
        }

        #region After Loaded

        public void AddData(FileExplorerData childData)
        {
            fileTree.AddData(childData);
        }

        /// <summary>
        /// 选中的节点已经改变
        /// </summary>
        public event FilesExplorerSelectedPathChangeEventHandle FilesExplorerSelectedPathChanged
        {
            // The events use explicit accessors over private delegate fields, and the handlers in
            // this class invoke those fields after a null check.
            add { _SelectedPathChanged += value; }
            remove { _SelectedPathChanged -= value; }
        }

        private FilesExplorerSelectedPathChangeEventHandle _SelectedPathChanged;

        /// <summary>
        /// CheckedItem已经改变
        /// </summary>
        public event FileExplorerCheckedItemChangeEventhandle FileExplorerCheckedItemChanged
        {
            add { _CheckedItemChanged += value; }
            remove { _CheckedItemChanged -= value; }
        }

        private FileExplorerCheckedItemChangeEventhandle _CheckedItemChanged;

       

        public event SumFilesChangeEventhandle SumFilesChanged
        {
            add { _SumFilesChanged += value; }
            remove { _SumFilesChanged -= value; }
        }

        private SumFilesChangeEventhandle _SumFilesChanged;

        /// <summary>
        /// FileExplorer内IndexSearch搜索完成.
        /// </summary>
        public event FileExplorerSearchEventhandle FileExplorerSearchFinished
        {
            add { _SearchFinished += value; }
            remove { _SearchFinished -= value; }
        }

        private FileExplorerSearchEventhandle _SearchFinished;

        public event LoadDataStartEventHandle LoadDataStart
        {
            add { _LoadDataStart += value; }
            remove { _LoadDataStart -= value; }
        }

        private LoadDataStartEventHandle _LoadDataStart;

        public event LoadDataCompletedEventHandle LoadDataCompleted
        {
            add { _LoadDataCompleted += value; }
            remove { _LoadDataCompleted -= value; }
        }

        private LoadDataCompletedEventHandle _LoadDataCompleted;

        /// <summary>
        /// Both panes are consulted because, during a search, checks in the view are not copied
        /// into the tree.
        /// </summary>
        public bool IsNothingSelected
        {
            get
            {
                return fileTree.IsNothingSelected && fileView.IsNothingSelected;

            }

        }

        /// <summary>
        /// Taken from the tree alone; checks held only by the view are not considered.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                return fileTree.IsSelectedAll;
            }
        }

        public bool IsTreeViewItemExist
        {
            get
            {
                return fileTree.IsTreeViewItemExist;
            }
        }

        private bool isLoadDataFinished = false;
        /// <summary>
        /// 异步加载数据源完成
        /// </summary>
        public bool IsLoadDataFinished
        {
            get
            {
                return isLoadDataFinished;
            }
            set
            {
                isLoadDataFinished = value;

                if (isLoadDataFinished)
                {
                    if (_LoadDataCompleted != null)
                    {
                        _LoadDataCompleted();
                    }
                }
                else
                {
                    if (_LoadDataStart != null)
                    {
                        _LoadDataStart();
                    }
                }
            }
        }

        /// <summary>
        /// 获取搜素关键字.
        /// </summary>
        public string SearchWords
        {
            get
            {
                return (string)GetValue(SearchWordsProperty);
            }

            set
            {
                SetValue(SearchWordsProperty, value);
            }
        }


        /// <summary>
        /// 获取用户选择的路径集合
        /// </summary>
        public Collection<string> GetCheckedPaths()
        {
            // The tree's checked entries are preferred. The view's are used only when
            // CommonProvider.IsNull judges the tree's result empty, as can happen after checks
            // made during a search.
            var trueResult = fileTree.CheckedFileSystemEntries;

            if (CommonProvider.IsNull(trueResult))
            {
                trueResult = fileView.CheckedFileSystemEntries;

                LogHelper.Log("tree result is null, use view .");
            }

            // With logic-path checking on, each checked folder is replaced by the narrower paths
            // the user clicked under it; see checkLogicPaths.
            if (IsEnableCheckLogicPath)
            {
                trueResult = checkLogicPaths(trueResult);
            }

            LogHelper.Log("Checked Result is null?? {0}", trueResult == null);

            if (trueResult != null)
            {
                LogHelper.Log("Checked Result is:<----------");

                foreach (var item in trueResult)
                {
                    LogHelper.Log(item);
                }

                LogHelper.Log("Checked Result over:---------->");
            }

            // The result can be null, a case the logging above allows for.
            return trueResult;
        }

        /// <summary>
        /// 根据路径集合选中所有路径
        /// </summary>
        public bool SetCheckedItems(IEnumerable<string> collection)
        {
            // A null collection checks nothing and starts no sum, and the method still returns
            // true.
            if (collection != null)
            {
                LogHelper.Log("Set CheckedItems======begin");

                foreach (var item in collection)
                {
                    LogHelper.Log(item);
                }

                LogHelper.Log("Set CheckedItems======end");

                // The collection is enumerated several times (logging, the tree and each ToList),
                // so a deferred sequence is evaluated once per pass.
                fileTree.SetCheckedItems(collection);

                fileView.SetDefaultCheckedItems(collection.ToList());
            }

            // The sum runs over the whole loaded data source. A null collection skips the sum.
            if (IsSumFiles && collection != null) {

                if (_sumFilesHelper == null)
                {
                    _sumFilesHelper = new SumFilesHelperEx();

                    _sumFilesHelper.InfoUpdated += _sumFilesHelper_InfoUpdated;
                }

                _sumFilesHelper.StartSum(_currentDataSource, collection.ToList(), true);
            }

            return true;
        }

        /// <summary>
        /// 根据路径集合选中所有路径
        /// </summary>
        public bool SetCheckedItems(IEnumerable<string> collection, bool isSumFiles)
        {
            if (collection != null)
            {
                LogHelper.Log("Set CheckedItems======begin");

                foreach (var item in collection)
                {
                    LogHelper.Log(item);
                }

                LogHelper.Log("Set CheckedItems======end");

                fileTree.SetCheckedItems(collection);

                fileView.SetDefaultCheckedItems(collection.ToList());
            }

            if (isSumFiles && collection != null)
            {

                if (_sumFilesHelper == null)
                {
                    _sumFilesHelper = new SumFilesHelperEx();

                    _sumFilesHelper.InfoUpdated += _sumFilesHelper_InfoUpdated;
                }

                _sumFilesHelper.StartSum(_currentDataSource, collection.ToList(), true);
            }

            return true;
        }

        /// <summary>
        /// 根据路径集合重新统计文件,
        /// </summary>
        public bool SumFiles(IEnumerable<string> collection, bool isChecked)
        {
            // Unlike the SetCheckedItems overloads, this method ignores IsSumFiles. It calls
            // ToList on collection, so a null collection throws ArgumentNullException.
            if (_sumFilesHelper == null)
            {
                _sumFilesHelper = new SumFilesHelperEx();

                _sumFilesHelper.InfoUpdated += _sumFilesHelper_InfoUpdated;
            }

            _sumFilesHelper.StartSum(_currentDataSource, collection.ToList(), isChecked);

            return true;
        }

        /// <summary>
        /// EnableSumFiles and DisableSumFiles only toggle IsStopSum on an existing helper; before a
        /// helper exists, they do nothing.
        /// </summary>
        public void EnableSumFiles()
        {
            if (_sumFilesHelper != null)
            {
                _sumFilesHelper.IsStopSum = false;
            }
        }

        public void DisableSumFiles()
        {
            if (_sumFilesHelper != null)
            {
                _sumFilesHelper.IsStopSum = true;
            }
        }

        /// <summary>
        /// 根据路径选中一个路径
        /// </summary>
        public bool SetCheckedItem(string path)
        {
            LogHelper.Log("SelectPath");

            // Only the tree is updated, with the path treated as a folder (the second argument is
            // the isFolder flag, as in the view handler).
            fileTree.SetCheckedItem(path, true);

            return true;
        }

        /// <summary>
        /// 根据路径集合取消选中一些节点
        /// </summary>
        public void SetUnCheckedItems(IEnumerable<string> collection)
        {
            LogHelper.Log("UnCheck collection:");

            // collection is enumerated for logging before it reaches the tree, so a null
            // collection throws here.
            foreach (var item in collection)
            {
                LogHelper.Log(item);
            }

            fileTree.SetUnCheckedItems(collection);
        }

        /// <summary>
        /// 根据路径取消选中路径
        /// </summary>
        public void SetUnCheckedItem(string path)
        {
            LogHelper.Log("UnCheck:  " + path);

            fileTree.SetUnCheckedItem(path, true);
        }

        /// <summary>
        /// 选中所有节点
        /// </summary>
        public void CheckAll()
        {
            LogHelper.Log("SelectAll");

            // The tree and the view are updated separately; the view gets a null path together
            // with the new state.
            fileTree.CheckAll();
            fileView.SetCheckItem(null, true);
        }

        /// <summary>
        /// 取消选中所有节点
        /// </summary>
        public void UnCheckAll()
        {
            LogHelper.Log("UnCheckAll");

            fileTree.UnCheckAll();
            fileView.SetCheckItem(null, false);
        }

        /// <summary>
        /// 加载数据源
        /// </summary>
        public void LoadDataSource(List<FileExplorerData> Datas = null)
        {
            LogHelper.Log("LoadDataSource -->");

            // The view and clickCheckedPaths are emptied before the tree is rebuilt, so clicks
            // recorded under an earlier source cannot narrow results for the new one.
            fileView.Clear();
            clickCheckedPaths.Clear();

            if (Datas == null)
            {
                // Passing null builds the default source through DefaultDataFactory. The built or
                // supplied list is kept as _currentDataSource for later sums.
                Datas = new DefaultDataFactory().InitDefaultDataSource(null, true);
            }

            fileTree.InitTree(Datas);

            _currentDataSource = Datas;

            LogHelper.Log("LoadDataSource  <-- ");
        }

        /// <summary>
        /// 设置白名单扩展限制.
        /// </summary>
        public void SetExtensionFilterForInclude(List<string> extensionFilter)
        {
            // The view applies the filter now; the stored copy is used later by
            // GetCheckedFilesWithFilter.
            fileView.SetExtensionFilter(extensionFilter);

            _extensionFilter = extensionFilter;

            LogHelper.Log("SetExtensionFilter");
        }

        /// <summary>
        /// 设置路径白名单(类型)过滤.
        /// </summary>
        public void SetDriveFilterForInclude(List<System.IO.DriveType> driveTypes)
        {
            // This compares references: assigning the same list object again is skipped, but a
            // different list with equal contents is still assigned.
            if (DataFactory.FilterDriveTypes != driveTypes)
            {
                DataFactory.FilterDriveTypes = driveTypes;
            }
        }

        /// <summary>
        /// 设置路径黑名单过滤，黑名单中的路径和子文件都不会被处理(通配符*为中间连续处理,开头*为通配符结尾处理, 都没有表示直接全匹配，否则非法.).
        /// </summary>
        public void SetKeywordFilterForExclude(List<string> keywords)
        {
            if (DataFactory.FilterKeywords != keywords)
            {
                DataFactory.FilterKeywords = keywords;
            }
        }

        /// <summary>
        /// 设置路径黑名单过滤，黑名单中的路径和子文件都不会被处理(无条件精确过滤.).
        /// </summary>
        public void SetPathsFilterForExclude(IEnumerable<string> paths)
        {
            Trace.WriteLine("FilterPath: ");

            // Input judged null or empty by CommonProvider.IsNull leaves the previous filter in
            // place. Otherwise, the paths are copied into a new list.
            if (CommonProvider.IsNull(paths)) return;

            foreach (var item in paths)
            {
                Trace.WriteLine("FilterPath: " + item);
            }

            DataFactory.FilterPaths = paths.ToList();
        }

        /// <summary>
        /// 设置音视图照片后缀.
        /// </summary>
        public void SetExtension(IEnumerable<string> musicExtensions, IEnumerable<string> videoExtensions, IEnumerable<string> photoExtensions)
        {
            searchSummary.SetExtension(musicExtensions, videoExtensions, photoExtensions);
        }

        #endregion



        /// <summary>
        /// 获取所有经过白名单过滤的路径
        /// </summary>
        IEnumerable<string> IUserControlFilesExplorer.GetCheckedFilesWithFilter()
        {
            // ToList runs on the GetCheckedPaths result, which can be null. Each call creates a
            // new helper from the checked paths and the stored extension filter.
            var paths = GetCheckedPaths().ToList();

            FileExplorerHelper helper = new FileExplorerHelper(paths, _extensionFilter);

            fileExplorerHelpers.Add(helper);

            return helper.CollectPathFilePaths();
        }

        /// <summary>
        /// 根据关键词搜索
        /// </summary>
        public void StartSearch(string searchWord)
        {
            LogHelper.Log("SearchWord: " + searchWord);

            // Every search clears the tree's checks first, including an empty keyword that ends
            // searching.
            fileTree.UnCheckAll();

            if (!string.IsNullOrEmpty(searchWord))
            {
                // A non-empty keyword calls StopAll on the SumFilesHelperEx type, not just on this
                // instance, and then clears this helper. When summing is on, hosts receive zero
                // files, folders and size with isFinished false.
                SumFilesHelperEx.StopAll();

                if (_sumFilesHelper != null)
                {
                    _sumFilesHelper.Clear();
                }

                if (_SumFilesChanged != null && IsSumFiles)
                {
                    this._SumFilesChanged(0, 0, 0, false);
                }
            }

            fileView.Search(searchWord);

            // With the summary enabled, a keyword hides the tree and shows the summary and the
            // view's check-all option; an empty keyword reverses this. The tree is Hidden rather
            // than Collapsed, so it keeps its layout space.
            if (IsEnableSearchSummary)
            {
                SearchWords = searchWord;

                searchSummary.ClearData();

                if (!string.IsNullOrEmpty(searchWord))
                {
                    searchSummary.Visibility = Visibility.Visible;
                    fileView.IsShowCheckAll = true;
                    fileTree.Visibility = Visibility.Hidden;
                }
                else
                {
                    fileView.IsShowCheckAll = false;
                    fileTree.Visibility = Visibility.Visible;

                    searchSummary.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 获取当前选择的路径
        /// </summary>
        public string GetSelectedPath()
        {
            LogHelper.Log("GetSelectedPath");

            return _selectedPath;
        }

        /// <summary>
        /// 初始化组件(在Host中清除所有资源(释放资源,人为管理生命周期)).
        /// </summary>
        public void ClearFileExplorer()
        {
            fileView.Clear();
            fileTree.ClearAll();

            // Every collector made by GetCheckedFilesWithFilter is told to stop and then forgotten
            // before the sum helper is disposed.
            foreach (var item in fileExplorerHelpers)
            {
                if (item != null)
                {
                    item.StopCollectPathAsync();
                }
            }

            fileExplorerHelpers.Clear();

            if (_sumFilesHelper != null) {
                _sumFilesHelper.Dispose();
            }
        }

        /// <summary>
        /// 手动统计文件数据
        /// </summary>
        public void SumAllFiles()
        {
            LogHelper.Log("SumAllFiles:{0}  {1}  {2}", IsSumFiles, _sumFilesHelper == null, _currentDataSource != null);

            // StopAll runs before the IsSumFiles check, so running sums stop even when summing is
            // off.
            SumFilesHelperEx.StopAll();

            if (!IsSumFiles) return;

            if (_sumFilesHelper == null)
            {
                _sumFilesHelper = new SumFilesHelperEx();

                _sumFilesHelper.InfoUpdated += _sumFilesHelper_InfoUpdated;
            }
            else
            {
                // An existing helper is cleared, and then each root entry of _currentDataSource is
                // summed with state true. With no data source loaded, nothing is summed.
                _sumFilesHelper.Clear();
            }

            if (_currentDataSource != null)
            {
                foreach (var item in _currentDataSource)
                {
                    _sumFilesHelper.StartSum(item, true);
                }
            }
        }

        /// <summary>
        /// Narrows checked paths to what was clicked. Suppose the tree returns [C:\A, C:\D],
        /// clickCheckedPaths is [C:\A\B, C:\A\C, C:\D], and CheckIsTopLevel(x, y) holds when x
        /// contains y. C:\A is not clicked itself but has B and C under it, so it becomes C:\A\B
        /// and C:\A\C, while C:\D matches directly. The result is [C:\A\B, C:\A\C, C:\D].
        /// </summary>
        private System.Collections.ObjectModel.Collection<string> checkLogicPaths(System.Collections.ObjectModel.Collection<string> logicResult)
        {
            // There is nothing to narrow when the input is empty or no click has been recorded, so
            // the input is returned as is, possibly null.
            if (logicResult == null || logicResult.FirstOrDefault() == null)
            {
                return logicResult;
            }

            if (clickCheckedPaths == null || clickCheckedPaths.FirstOrDefault() == null)
            {
                return logicResult;
            }

            Collection<string> trueResult = new Collection<string>();

            for (int i = 0; i < logicResult.Count; i++)
            {
                var logicPath = logicResult[i];

                if (clickCheckedPaths.Contains(logicPath))
                {
                    trueResult.Add(logicPath);

                    continue;
                }

                // A path that is neither clicked nor has clicked entries under it falls through
                // and is kept unchanged.
                var underPaths = clickCheckedPaths.Where(o => CommonProvider.CheckIsTopLevel(logicPath, o));

                if (underPaths != null && underPaths.FirstOrDefault() != null)
                {
                    foreach (var item in underPaths.ToList())
                    {
                        trueResult.Add(item);
                    }

                    continue;
                }

                trueResult.Add(logicPath);
            }

            return trueResult;
            
        }

        /// <summary>
        /// 更新ClikPaths
        /// </summary>
        private void updateClickCheckPath(string path, bool isChecked)
        {
            // Empty paths, and paths CommonProvider.IsShellPath accepts, are not recorded.
            if (string.IsNullOrEmpty(path)) return;

            if (CommonProvider.IsShellPath(path)) return;

            // Entries under the changed path are dropped in both cases: a check covers them, and
            // an uncheck clears them.
            var underPaths = clickCheckedPaths.Where(o => CommonProvider.CheckIsTopLevel(path, o));

            if (underPaths != null && underPaths.FirstOrDefault() != null)
            {
                foreach (var item in underPaths.ToList())
                {
                    clickCheckedPaths.Remove(item);
                }
            }

            if (isChecked)
            {
                // Contains prevents duplicates, so checking the same path twice keeps one entry.
                if (!clickCheckedPaths.Contains(path))
                {
                    clickCheckedPaths.Add(path);
                }
            }
            else
            {
                // On uncheck, any recorded entry that contains the path is removed too, because
                // that ancestor is no longer fully checked.
                var removePaths = clickCheckedPaths.Where(o => CommonProvider.CheckIsTopLevel(o,path));

                if (removePaths != null && removePaths.FirstOrDefault() != null)
                {
                    foreach (var item in removePaths.ToList())
                    {
                        clickCheckedPaths.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the helper's totals to host subscribers unchanged.
        /// </summary>
        private void _sumFilesHelper_InfoUpdated(long FilesCount, long FoldersCount, long Size, bool isFinished)
        {
            if (_SumFilesChanged != null)
            {
                _SumFilesChanged(FilesCount, FoldersCount, Size, isFinished);
            }
        }

        

        private void Invoke(Action a)
        {
            this.Dispatcher.Invoke(a);
        }



        #endregion

        public bool IsEnableDrag
        {
            get
            {
                return (bool)GetValue(IsEnableDragProperty);
            }

            set
            {
                SetValue(IsEnableDragProperty, value);
            }
        }

        public bool IsOpenFileInView
        {
            get
            {
                return (bool)GetValue(IsOpenFileInViewProperty);
            }

            set
            {
                SetValue(IsOpenFileInViewProperty, value);
            }
        }

        public bool IsEnableWatch
        {
            get
            {
                return (bool)GetValue(IsEnableWatchProperty);
            }

            set
            {
                SetValue(IsEnableWatchProperty, value);
            }
        }

        public bool IsAutoRefreshDrive
        {
            get
            {
                return (bool)GetValue(IsAutoRefreshDriveProperty);
            }

            set
            {
                SetValue(IsAutoRefreshDriveProperty, value);
            }
        }

        public bool IsAutoRefreshLibrary
        {
            get
            {
                return (bool)GetValue(IsAutoRefreshLibraryProperty);
            }

            set
            {
                SetValue(IsAutoRefreshLibraryProperty,value);
            }
        }

        public string DefaultSelectedPath
        {
            get
            {
                return (string)GetValue(DefaultSelectedPathProperty);
            }

            set
            {
                SetValue(DefaultSelectedPathProperty, value);
            }
        }

        public bool IsSumFiles
        {
            get
            {
                return (bool)GetValue(IsSumFilesProperty);
            }

            set
            {
                SetValue(IsSumFilesProperty, value);
            }
        }

        public bool IsEnableSearchSummary
        {
            get
            {
                return (bool)GetValue(IsEnableSearchSummaryProperty);
            }

            set
            {
                SetValue(IsEnableSearchSummaryProperty, value);
            }
        }

        public bool IsEnableCheckLogicPath
        {
            get
            {
                return (bool)GetValue(IsEnableCheckLogicPathProperty);
            }

            set
            {
                SetValue(IsEnableCheckLogicPathProperty, value);
            }
        }

        public void RefreshFolder(FolderInfo folder)
        {
            fileTree.RefreshFolder(folder);
        }

        /// <summary>
        /// Reload errors are logged and swallowed, so a failing refresh does not reach the host.
        /// </summary>
        public void RefreshFileView()
        {
            try
            {
                fileView.ReLoad();
            }
            catch (Exception e)
            {
                LogHelper.Log(e);
            }
        }

        /// <summary>
        /// The default empty path is handed to the view as is.
        /// </summary>
        public void RefreshFileViewCheckStatus(string path = "")
        {
            try
            {
                fileView.UpdateCheckStatus(path);
            }
            catch (Exception e)
            {

                LogHelper.Log(e);
            }
        }

        /// <summary>
        /// Created lazily by Loaded or by the sum methods, and shared by every sum started from
        /// this control.
        /// </summary>
        SumFilesHelperEx _sumFilesHelper;

        /// <summary>
        /// Set by the tree selection handler; single view checks are summed against it.
        /// </summary>
        private FileExplorerData _currentSelectedFileExplorerData;
        /// <summary>
        /// Set by LoadDataSource. Used by SetCheckedItems, SumFiles and SumAllFiles.
        /// </summary>
        private List<FileExplorerData> _currentDataSource;

        /// <summary>
        /// The answer comes from the tree alone, even during a search.
        /// </summary>
        public bool? GetFolderCheckedStatus(string path, bool isFolder)
        {
           return  fileTree.GetFolderCheckedStatus(path, isFolder);
        }

        /// <summary>
        /// Toggles the borderMask overlay; Collapsed also removes it from layout.
        /// </summary>
        public void HideMask()
        {
            borderMask.Visibility = Visibility.Collapsed;
        }

        public void ShowMask()
        {
            borderMask.Visibility = Visibility.Visible;
        }
    }
}
