/*
 * Models one node of a checkable folder tree for a WPF view, holding its path, icon, child nodes,
 * parent link, and the lists of its own files and checked files. Setting IsChecked pushes a
 * definite state down through the children accepted by CommonProvider.CheckFilePathFilters. It
 * then recomputes each ancestor's tri-state from its children and file counts, and syncs the
 * checked-file list, filling it on true and clearing it on false. IsCheckedWhenInit and
 * IsCheckedWithoutChange are restore-time setters that skip parts of that propagation. Change
 * notifications go through a hand-written PropertyChanged accessor, and StartWatch attaches a
 * watcher for this node.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Collections.Generic;

namespace ZennoRo.Model
{
    /// <summary>
    /// Item of JobTreeView.
    /// </summary>
    public class FolderInfo : IComparable<FolderInfo>, INotifyPropertyChanged
    {
        #region Field

        private string _displayName = string.Empty;
        private string _fullPath = string.Empty;
        private ImageSource _icon;

        /// <summary>
        /// null:no child checked   true:child all checked    false:part of the child checked
        /// </summary>
        private bool? _isChecked = false;

        /// <summary>
        /// Starts as an empty collection, yet the setter accepts null, so changeChildNodes and
        /// changeParentNodes still test for null.
        /// </summary>
        private RangeObservableCollection<FolderInfo> _chidNodes = new RangeObservableCollection<FolderInfo>();
        /// <summary>
        /// Stays null until checkAllFiles first runs or a caller assigns it; updateNodesByChild
        /// treats a null list and an empty list differently.
        /// </summary>
        private List<string> _checkedFiles;


        private FolderInfo _parentNode;
        private bool _isExpandItem = false;
        private bool _isSelectedItem = false;
        private bool _isShowCheckBox = true;
        /// <summary>
        /// Tri-state load flag behind IsLoaded; its setter raises no change notification.
        /// </summary>
        private bool? isLoaded = false;
        /// <summary>
        /// Explicit tooltip. The setter ignores null or empty values, so once set it cannot be
        /// cleared through the property.
        /// </summary>
        private string tooltip;
        /// <summary>
        /// Backing delegate for PropertyChanged, replaced atomically by the custom add and remove
        /// accessors.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// 配置项对应的默认节点
        /// </summary>
        private bool _isDefaultNull = false;


        #endregion Field


        #region Constructor

        public FolderInfo()
        {
        }

        /// <summary>
        /// for default compare function to check folder
        /// Path when it is not have subitem
        /// </summary>
        public int CompareTo(FolderInfo compareTo)
        {
            // A node with a null or empty path returns -1 even against another pathless node. A
            // pathed node returns 1 against a null or pathless argument. Otherwise
            // string.CompareTo, which is culture-sensitive, orders the paths; for example, "C:\A"
            // against "" gives 1.
            int res = 0;

            if (string.IsNullOrEmpty(FullPath))
            {
                res = -1;
            }
            else
            {
                if (compareTo == null || string.IsNullOrEmpty(compareTo.FullPath))
                {
                    res = 1;
                }
                else
                {
                    res = FullPath.CompareTo(compareTo.FullPath);
                }
            }

            return res;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// 是否 第一次初始化的时候 直接载入节点
        /// </summary>
        public bool IsLoadedWhenInit
        {
            get;set;
        }

        public FileExplorerData FileExplorerData
        {
            get;set;
        }




        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    this.NotifyPropertyChanged("DisplayName");
                }
            }
        }

        public string FullPath
        {
            get
            {
                return _fullPath;
            }
            set
            {
                if (_fullPath != value)
                {
                    _fullPath = value;
                    this.NotifyPropertyChanged("FullPath");
                }
            }
        }

        public string FullPathName
        {
            get
            {
                // Drops colons and backslashes, so "C:\Users\A" becomes "CUsersA"; a null path
                // gives an empty string.
                if (FullPath != null)
                {
                    return _fullPath.Replace(":", "").Replace("\\", "");
                }
                return string.Empty;
            }
        }

        public ImageSource Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (this._icon != value)
                {
                    _icon = value;
                    NotifyPropertyChanged("Icon");
                }
            }
        }

        public int FilesCount
        {
            get
            {
                // updateNodesByChild compares this against CheckedFiles.Count to decide whether
                // the node's own files are all checked.
                return AllFiles.IsNull() ? 0 : AllFiles.Count();
            }
        }

        public List<string> AllFiles
        {
            get;set;
        }

        public List<string> CheckedFiles
        {
            get
            {
                return this._checkedFiles;
            }
            // No notification is raised; checkAllFiles and clearCheckFiles then change whatever
            // list was assigned in place.
            set
            {
                if (this._checkedFiles != value)
                {
                    this._checkedFiles = value;
                }
            }
        }


        public bool? IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                // Logged on every assignment, even when the value is unchanged.
                LogHelper.Log(" Set IsChecked value:{0}   Path:{1}", value, this.FullPath);
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    // Only a definite true or false is pushed down; null (partial) leaves the
                    // children as they are.
                    if (this._isChecked != null)
                    {
                        this.changeChildNodes(this);
                    }
                    // Each ancestor is then recomputed from its children, which now include this
                    // node's new state.
                    this.changeParentNodes(this);

                    // True copies every file into CheckedFiles, false empties the list, and null
                    // leaves it alone.
                    if (this._isChecked == true && this._isChecked != null)
                    {
                        this.checkAllFiles();
                    }
                    if (this._isChecked == false && this._isChecked != null)
                    {
                        this.clearCheckFiles();
                    }
                    this.NotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// 还原状态的时候 如果子节点被选中/部分选中 自动勾选
        ///             还原状态的时候 如果子节点都在文件配置中 自动勾选
        ///             还原状态的时候 如果子节点都不勾 ， 不自动勾选
        ///             根本原因：每个子节点不确保第一次遍历就能把所有子节点都展示 
        /// </summary>
        public bool? IsCheckedWhenInit
        {
            // Stores the state and fills checked files on true, but touches neither children nor
            // ancestors and never clears files on false; there is no getter.
            set
            {
                if (this._isChecked != value)
                {
                    this._isChecked = value;

                    if (this._isChecked == true && this._isChecked != null)
                    {
                        this.checkAllFiles();
                    }

                    this.NotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// 还原状态的时候 如果子节点被选中/部分选中 不自动勾选
        /// 还原状态的时候 如果子节点都在文件配置中 自动勾选
        /// 还原状态的时候 如果子节点都不勾 ， 不自动勾选
        /// </summary>
        public bool? IsCheckedWithoutChange
        {
            // Pushes the state down to the children and syncs files like IsChecked, but leaves the
            // ancestors' states untouched.
            set
            {
                if (this._isChecked != value)
                {
                    this._isChecked = value;

                    if (this._isChecked != null)
                    {
                        this.changeChildNodes(this);
                    }

                    if (this._isChecked == true && this._isChecked != null)
                    {
                        this.checkAllFiles();
                    }
                    if (this._isChecked == false && this._isChecked != null)
                    {
                        this.clearCheckFiles();
                    }

                    this.NotifyPropertyChanged("IsChecked");
                }
            }
        }

        public RangeObservableCollection<FolderInfo> ChildNodes
        {
            get
            {
                return this._chidNodes;
            }
            set
            {
                if (this._chidNodes != value)
                {
                    this._chidNodes = value;
                    this.NotifyPropertyChanged("ChildNodes");
                }
            }
        }

        public FolderInfo ParentNode
        {
            get
            {
                return this._parentNode;
            }
            set
            {
                if (this._parentNode != value)
                {
                    this._parentNode = value;
                    this.NotifyPropertyChanged("ParentNode");
                }
            }
        }

        /// <summary>
        /// update ui expand
        /// </summary>
        public bool IsExpandItem
        {
            get
            {
                return _isExpandItem;
            }
            set
            {
                if (_isExpandItem != value)
                {
                    _isExpandItem = value;
                    this.NotifyPropertyChanged("IsExpandItem");
                }
                // Runs on every true assignment, even when the value did not change, so each
                // ancestor is expanded as well.
                if (_isExpandItem)
                {
                    expandParentNode(this);
                }
            }
        }
        /// <summary>
        /// 文件配置列表中的初始化的时候控制是否展开节点
        /// </summary>
        public bool IsExpandWhenInit
        {
            get;set;
        }

        /// <summary>
        /// focus current item
        /// </summary>
        public bool IsSelectedItem
        {
            get
            {
                return this._isSelectedItem;
            }
            set
            {
                if (this._isSelectedItem != value)
                {
                    this._isSelectedItem = value;
                    this.NotifyPropertyChanged("IsSelectedItem");
                }
            }
        }

        /// <summary>
        /// Untyped. IsDefaultChild looks for a child that has neither a path nor a ShellObject.
        /// </summary>
        public object ShellObject
        {
            get;set;
        }

        public bool IsShowCheckBox
        {
            get
            {
                return _isShowCheckBox;
            }
            set
            {
                if (_isShowCheckBox != value)
                {
                    _isShowCheckBox = value;
                    this.NotifyPropertyChanged("IsShowCheckBox");
                }
            }
        }

        public bool IsComputerNodes
        {
            get;set;
        }

        public string ToolTip
        {
            get
            {
                // An explicit tooltip wins. Otherwise a path that IsShellPath accepts shows the
                // display name, and any other path shows the path itself.
                if (!this.tooltip.IsNullOrEmpty())
                {
                    return this.tooltip;
                }

                if (this.FullPath==null)
                {
                    return string.Empty;
                }
                return this.FullPath.IsShellPath() ? this.DisplayName : this.FullPath;


            }
            set
            {
                if (value.IsNullOrEmpty())
                {
                    return;
                }
                if (value != this.tooltip)
                {
                    this.tooltip = value;
                }
            }
        }

        public bool? IsLoaded
        {
            get { return this.isLoaded; }
            // Setter raises no change notification.
            set
            {
                if (this.isLoaded!=value)
                {
                    this.isLoaded = value;
                }
            }
        }

       public bool IsHaveExcludePath
        {
            get;set;
        }

       public bool IsDefaultChild
       {
           get
           {
               // True when ChildNodes is null, or when any child has an empty path and no
               // ShellObject.
               if (ChildNodes == null)
               {
                   return true;
               }

               return ChildNodes.Any(o => string.IsNullOrEmpty(o.FullPath) && o.ShellObject == null);
           }
       }

       /// <summary>
       /// 配置项对应的默认节点
       /// </summary>
       public bool IsDefaultNull
       {
           get
           {
               return _isDefaultNull;
           }
           // No notification is raised; updateNodesByChild leaves nodes with this flag out of its
           // counts.
           set
           {
               if (this._isDefaultNull!=value)
               {
                   _isDefaultNull = value;
               }
           }
       }

        #endregion Properties

        #region privateMethods

       /// <summary>
       /// Creates CheckedFiles if needed, then appends the entries of AllFiles that are not yet in
       /// it, so repeated calls add nothing twice. For example, AllFiles {a,b,c} with CheckedFiles
       /// {b} becomes {b,a,c}.
       /// </summary>
       private void checkAllFiles()
       {
           if (AllFiles==null)
           {
               return;
           }
           if (AllFiles.IsNotNull())
           {
               if (this._checkedFiles == null)
               {
                   this._checkedFiles = new List<string>();
               }
               var fs = this.AllFiles.Except(this._checkedFiles).ToList();
               this.CheckedFiles.AddRange(fs);
           }
       }

       /// <summary>
       /// Empties the existing list in place rather than replacing it, so a null list stays null.
       /// </summary>
       private void clearCheckFiles()
       {
           if (this._checkedFiles==null)
           {
               return;
           }

           this._checkedFiles.Clear();
       }

        /// <summary>
        /// 根据 当前选中文件夹节点遍历其子节点  让子节点的【勾选】与父级相吻合
        /// </summary>
        /// <param name="currentFolder"></param>
        private void changeChildNodes(FolderInfo currentFolder)
        {
            // Children rejected by the filter keep their state, and their subtrees are not
            // visited. Each accepted child takes the parent's value directly into its field,
            // bypassing the IsChecked setter so no ancestor recomputation runs per child. It then
            // syncs its files, notifies, and recurses into its own children.
            if (currentFolder.ChildNodes != null && currentFolder.ChildNodes.Count > 0)
            {
                for (int i = 0; i < currentFolder.ChildNodes.Count; i++)
                {
                    var item = currentFolder.ChildNodes[i];
                    if (CommonProvider.CheckFilePathFilters(item.FullPath, true))
                    {
                        item._isChecked = currentFolder.IsChecked;

                        if (item._isChecked == true && item._isChecked != null)
                        {
                            item.checkAllFiles();
                        }
                        if (item._isChecked == false && item._isChecked != null)
                        {
                            item.clearCheckFiles();
                        }

                        item.NotifyPropertyChanged("IsChecked");

                        if (item._chidNodes != null)
                        {
                            item.changeChildNodes(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据 当前选中文件夹节点遍历其父级节点【勾选】情况
        /// </summary>
        private void changeParentNodes(FolderInfo currentFolder)
        {
            // Walks up one ancestor at a time and stops at an ancestor whose child collection is
            // null or empty, so the ancestors above it are left unchanged.
            if (currentFolder.ParentNode != null)
            {
                FolderInfo node = currentFolder.ParentNode;

                //  更新子节点
                if (node._chidNodes == null)
                {
                    return;
                }

                //更新父级别
                if (node._chidNodes.Count == 0)
                {
                    return;
                }

                updateNodesByChild(node);

                //递归更新祖父级node
                if (node._parentNode != null)
                {
                    changeParentNodes(node);
                }
            }
        }

        private void updateNodesByChild(FolderInfo folderInfo)
        {
            // count holds checked children, countUnChecked false ones, countIndeterminate null
            // ones, and countAll every child not flagged IsDefaultNull.
            int count = 0;
            int countUnChecked = 0;
            int countIndeterminate = 0;
            int countAll = 0;

            bool? selfChecked = null;

            //所有子节点
            var subItems = folderInfo.ChildNodes.Where(o => !o.IsDefaultNull);
            // Children flagged IsDefaultNull are skipped, so two checked children plus one
            // default-null child count as all checked.
            if (subItems.IsNotNull())
            {
                countAll = subItems.Count();
                // Reads each child's IsChecked. For example, children true, true, null give count
                // 2, countIndeterminate 1 and countAll 3, which matches neither full branch and
                // ends as partial.
                for (int i = 0; i < subItems.Count(); i++)
                {
                    var item = subItems.ElementAt(i);
                    if (item.IsChecked==null)
                    {
                        countIndeterminate++;
                        continue;
                    }
                    if (item.IsChecked==true)
                        count++;
                    else
                        countUnChecked++;
                }
                //全勾
                if (count == countAll)
                {//全选
                    // All counted children are checked, which includes the case where countAll is
                    // 0. The node becomes true only if FilesCount is at most CheckedFiles.Count;
                    // otherwise selfChecked stays null. For example, 3 files with 2 checked gives
                    // partial.
                    if (folderInfo.CheckedFiles != null)
                    {
                        if (folderInfo.FilesCount<=folderInfo.CheckedFiles.Count)
                        {
                            selfChecked = true;
                        }
                    }
                    else
                    {
                        // With no checked-file list, a node that is already true returns early
                        // without changes. Any other node becomes true only when it has no files,
                        // and is otherwise left partial.
                        if (folderInfo._isChecked != true || folderInfo._isChecked == null)
                        {//取消勾选时  自动不勾选父节点
                            if (folderInfo.FilesCount<=0)
                            {
                                selfChecked = true;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (countUnChecked == countAll)
                {//全不选
                    // All children are unchecked. A checked-file list that the IsNotNull extension
                    // accepts keeps the node partial; otherwise the node becomes false.
                    if (folderInfo.CheckedFiles!=null)
                    {
                        if (folderInfo.CheckedFiles.IsNotNull())
                        {
                            selfChecked = null;
                        }
                        else
                        {
                            selfChecked = false;
                        }
                    }
                    else
                    {
                        selfChecked = false;
                    }
                }
                else
                {//半选
                  selfChecked= null;
                }
            }
            else
            {//没有子节点 也可能是文件节点
                if (folderInfo.CheckedFiles!=null)
                {
                    // Equal counts give true, zero checked gives false, and anything in between
                    // gives partial. A checked count above FilesCount matches none of these and
                    // leaves null.
                    if (folderInfo.CheckedFiles.Count==folderInfo.FilesCount)
                    {
                        selfChecked = true;
                    }
                    else if (folderInfo.CheckedFiles.Count==0)
                    {
                        selfChecked = false;
                    }
                    else  if ( folderInfo.CheckedFiles.Count>0 && folderInfo.CheckedFiles.Count <folderInfo.FilesCount)
                    {
                        selfChecked = null;
                    }
                }
                else
                {
                    if (folderInfo._isChecked != true || folderInfo._isChecked == null)
                    {//取消勾选时  自动不勾选父节点
                        if (folderInfo.FilesCount<=0)
                        {
                            selfChecked = true;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Writes the field directly, so changeParentNodes carries the change upward rather
            // than the setter. True refills the files here, but false does not clear them.
            folderInfo._isChecked = selfChecked;
            if (folderInfo._isChecked==true && folderInfo._isChecked!=null)
            {
                folderInfo.checkAllFiles();
            }
            folderInfo.NotifyPropertyChanged("IsChecked");
        }


        /// <summary>
        /// Expands each ancestor up to the root; the IsExpandItem setter on each ancestor also
        /// walks upward from there.
        /// </summary>
        private void expandParentNode(FolderInfo currentNode)
        {
            if (currentNode.ParentNode!=null)
            {
                if (currentNode.ParentNode.IsExpandItem==false)
                {
                    currentNode.ParentNode.IsExpandItem = true;
                }

                expandParentNode(currentNode.ParentNode);
            }
        }

        #endregion privateMethods



        /// <summary>
        /// Invokes whatever handlers are attached at that moment, synchronously on the caller's
        /// thread.
        /// </summary>
        public void NotifyPropertyChanged(string name)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public override string ToString()
        {
            return string.Format("FolderInfo Path:{0}  Name:{1}     IsComputerNode:{2}", this.FullPath, this.DisplayName, IsComputerNodes);
        }

        /// <summary>
        /// Needed after CheckedFiles or AllFiles change directly, because their setters recompute
        /// nothing. It recomputes this node from its children and files, then its ancestors.
        /// </summary>
        public void UpdateNodesByFile()
        {
            updateNodesByChild(this);
            changeParentNodes(this);
        }

        #region watch

        /// <summary>
        /// Created on the first StartWatch and kept afterwards.
        /// </summary>
        private WatchHelper _watcherHelper;

        /// <summary>
        /// The watcher gets this node and the tree control. Any later call, even one after
        /// StoptWatch, does nothing because the existing instance is kept.
        /// </summary>
        public void StartWatch(UCFileTree _fileTree)
        {
            if (_watcherHelper==null)
            {
                _watcherHelper = new WatchHelper(this)
                {
                    FileTree = _fileTree
                };
                _watcherHelper.StartWatch();
            }
        }

        public void StoptWatch()
        {
            if (_watcherHelper != null)
            {
                _watcherHelper.StopWatch();
            }
        }
        #endregion watch


        #region Interface member

        /// <summary>
        /// Lock-free add and remove: read the current delegate, build the combined one, and
        /// CompareExchange it into the field. If another thread changed the field in between, the
        /// loop retries with the newer value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, handler2);
                }
                while (handler != handler2);
            }
        }
        #endregion
    }
}
