/*
 * Presents a folder's entries in a sortable, checkable list view and relays user actions to a
 * host. Double-clicks either launch a file or report a new directory through
 * CurrentDirectoryChanged, and checkbox clicks report through ChildItemChecked and keep the
 * check-all box in step. Dropped files or folders are checked in the host and the view is reloaded
 * or moved to their folder. Sorting and column reordering are handled here, while listing,
 * searching and check state are passed to the UCFileViewViewMode instance. Loaded must run before
 * drag and drop works, because it finds the window that drag images and focus use.
 */
namespace ZennoRo
{

    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;

    using ZennoRo.DragDrop;
    using ZennoRo.Model;

    #endregion

    /// <summary>
    ///     UCFileView.xaml 의 상호 작용 논리
    /// </summary>
    public partial class UCFileView : UserControl, IFileView
    {
        #region Constants and Fields

        /// <summary>
        ///     The current path.
        /// </summary>
        private string currentPath = string.Empty;

        /// <summary>
        ///     The _last direction.
        /// </summary>
        private ListSortDirection _lastDirection;

        /// <summary>
        ///     The _last header clicked.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;

        /// <summary>
        ///     The _current window.
        /// </summary>
        private Window _currentWindow;

        /// <summary>
        ///     The _extension filter.
        /// </summary>
        private List<string> _extensionFilter;

        /// <summary>
        /// Holds the last keyword passed to Search. While it is non-empty, double-clicking a folder
        /// does not navigate. An empty keyword turns navigation back on.
        /// </summary>
        private string _searchWords = string.Empty;

        /// <summary>
        ///     The is loaded.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        ///     The viewModel.
        /// </summary>
        private readonly UCFileViewViewMode viewModel;

        /// <summary>
        ///     The is open file in view property.
        /// </summary>
        public static readonly DependencyProperty IsOpenFileInViewProperty =
            DependencyProperty.Register("IsOpenFileInView", typeof(bool), typeof(UCFileView), new PropertyMetadata(true));

        /// <summary>
        ///     The is enable drag property.
        /// </summary>
        public static readonly DependencyProperty IsEnableDragProperty =
            DependencyProperty.Register("IsEnableDrag", typeof(bool), typeof(UCFileView), new PropertyMetadata(false));

        #endregion

        #region Events

        /// <summary>
        ///     The item checked.
        /// </summary>
        public event ItemCheckedEventHandle ItemChecked;

        /// <summary>
        ///     The child item checked.
        /// </summary>
        public event ChildItemCheckedEventHandle ChildItemChecked;

        /// <summary>
        ///     The current directory changed.
        /// </summary>
        public event CurrentDirectoryChangedEventHandle CurrentDirectoryChanged;

        /// <summary>
        ///     The item collection changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler ItemCollectionChanged;

        /// <summary>
        ///     The search finished.
        /// </summary>
        public event CollectDataFinishEventHandle SearchFinished;
        
        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets a value indicating whether is open file in view.
        /// </summary>
        public bool IsOpenFileInView
        {
            get
            {
                // The metadata default is true, so double-clicking an existing file launches it
                // unless a caller sets this to false.
                return (bool)this.GetValue(IsOpenFileInViewProperty);
            }
            set
            {
                this.SetValue(IsOpenFileInViewProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether is enable drag.
        /// </summary>
        public bool IsEnableDrag
        {
            get
            {
                // The metadata default is false. This value is read only in the mouse-leave
                // handler, where it decides whether AllowDrop is turned back on.
                return (bool)this.GetValue(IsEnableDragProperty);
            }
            set
            {
                this.SetValue(IsEnableDragProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether is show check all.
        /// </summary>
        public bool IsShowCheckAll
        {
            get
            {
                // This is a pure forward to the view model, and the control keeps no copy of the
                // value.
                return this.viewModel.IsShowCheckAll;
            }
            set
            {
                this.viewModel.IsShowCheckAll = value;
            }
        }

        /// <summary>
        ///     Gets or sets the host.
        /// </summary>
        public IUserControlFilesExplorer Host { get; set; }

        /// <summary>
        ///     Gets the checked file system entries.
        /// </summary>
        public Collection<string> CheckedFileSystemEntries
        {
            get
            {
                // This and IsNothingSelected read straight from the view model, so the control
                // keeps no selection state of its own.
                return this.viewModel.SelectedFileSystemEntries;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether is nothing selected.
        /// </summary>
        public bool IsNothingSelected
        {
            get
            {
                return this.viewModel.IsNothingSelected;
            }
        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="UCFileView" /> class.
        /// </summary>
        public UCFileView()
        {
            // The view model is built with a reference to this control before InitializeComponent
            // runs. It becomes the DataContext only after the XAML elements exist.
            this.viewModel = new UCFileViewViewMode(this);
            this.InitializeComponent();
            this.DataContext = this.viewModel;
            this.lvFiles.MouseDoubleClick += this.lvFiles_MouseDoubleClick;

            this.Loaded += this.UCFileView_Loaded;
            this.Unloaded += this.UCFileView_Unloaded;
            this.MouseLeave += this.UCFileView_MouseLeave;
            // The view model's completion signal is relayed outward by viewModel_SearchFinished.
            this.viewModel.SearchFinished += this.viewModel_SearchFinished;
        }
        #endregion

        #region Methods

        /// <summary>
        ///     The lv files_ mouse double click.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void lvFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This acts on the list's selected item. If there is no selected item, or it is not a
            // FileItem, nothing happens.
            var item = this.lvFiles.SelectedItem as FileItem;
            if (item == null)
            {
                return;
            }

            // An existing file is launched through Process.Start only when IsOpenFileInView is on,
            // and launch failures are logged rather than thrown. Every other item falls through to
            // the navigation branch.
            if (CommonProvider.File.Exists(item.FullPath, 0) && this.IsOpenFileInView)
            {
                try
                {
                    System.Diagnostics.Process.Start(item.FullPath);
                }
                catch (Exception exception)
                {
                    LogHelper.Log(exception);
                }
            }
            else
            {
                // Navigation happens only while no search keyword is set. Recording currentPath
                // here lets a later drop into this same folder reload in place instead of
                // navigating.
                if (string.IsNullOrEmpty(this._searchWords))
                {
                    this.currentPath = item.FullPath;

                    // 내부 위임 대리자 처리(상위로 올림)
                    if (this.CurrentDirectoryChanged != null)
                    {
                        this.CurrentDirectoryChanged(item.FullPath);
                    }
                }
            }
        }

        /// <summary>
        ///     The button base clicked handler.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void ButtonBaseClickedHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Column header clicks and checkbox clicks both bubble into this one routed click
                // handler, and OriginalSource tells them apart.
                var headerClicked = e.OriginalSource as GridViewColumnHeader;
                if (headerClicked != null)
                {
                    // HeaderStringFormat doubles as the property name passed to Sort. A column
                    // without it cannot be sorted.
                    if (headerClicked.Column.HeaderStringFormat == null)
                    {
                        return;
                    }

                    var header = headerClicked.Column.HeaderStringFormat;
                    // The Padding header is the filler area after the last column, and clicks on
                    // it are ignored.
                    if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                    {
                        ListSortDirection direction;
                        // Trace: the first click on column A gives Descending, a second click on A
                        // gives Ascending, and a third gives Descending again. Clicking column B
                        // then restarts at Descending. _lastDirection matters only when the same
                        // header is clicked again.
                        if (headerClicked != this._lastHeaderClicked)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            if (this._lastDirection == ListSortDirection.Ascending)
                            {
                                direction = ListSortDirection.Descending;
                            }
                            else
                            {
                                direction = ListSortDirection.Ascending;
                            }
                        }

                        this.Sort(header, direction);

                        if (direction == ListSortDirection.Ascending)
                        {
                            this.SetSortStyle(headerClicked.Column, true);
                        }
                        else
                        {
                            this.SetSortStyle(headerClicked.Column, false);
                        }

                        // The previous column loses its arrow template. A repeated click on the
                        // same column simply gets its template replaced below.
                        if (this._lastHeaderClicked != null && this._lastHeaderClicked != headerClicked)
                        {
                            this._lastHeaderClicked.Column.HeaderTemplate = null;
                        }

                        // The header and direction are stored only after sorting succeeds. An
                        // exception above leaves the previous toggle state in place.
                        this._lastHeaderClicked = headerClicked;
                        this._lastDirection = direction;
                    }
                }
            }
            catch (Exception exception)
            {
                LogHelper.Log(exception);
            }

            // 내부 체크 선택 처리
            var cb = e.OriginalSource as CheckBox;
            // The checkbox part runs only when ChildItemChecked has a subscriber. Without one,
            // neither row checks nor the check-all box are handled here.
            if (cb != null && this.ChildItemChecked != null)
            {
                // A row checkbox carries its FileItem in Tag. A checkbox whose Tag is not a
                // FileItem is treated as check-all and handled in the final else branch.
                var item = cb.Tag as FileItem;

                if (item != null)
                {
                    if (CommonProvider.IsNullOrEmpty(item.FullPath))
                    {
                        // Header checked!!
                        // Not Operation
                    }
                    else if (item.FullPath == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
                    {
                        // 내PC 선택
                        item.IsChecked = !item.IsChecked;
                        // Returning here means these two paths only flip their own state.
                        // ChildItemChecked and the check-all recount are skipped for them.
                        return;
                    }
                    else if (item.FullPath == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
                    {
                        // 본인 선택
                        item.IsChecked = !item.IsChecked;
                        // This follows the same rule as the path above: toggle only, with nothing
                        // reported upward.
                        return;
                    }
                    else
                    {
                        // 실제 선택
                        this.ChildItemChecked(item.FullPath, item.IsFolder, cb.IsChecked.Value);

                        try
                        {
                            // After the change is reported, the check-all box is recomputed from
                            // the whole list. Trace: checks of true, true, false give null
                            // (mixed), all true gives true, and none gives false. A null IsChecked
                            // counts as unchecked, and an empty list leaves the box unchanged.
                            // Errors, including a null ItemsSource, end in the empty catch.
                            var collection = this.lvFiles.ItemsSource.OfType<FileItem>();
                            if (collection != null && collection.FirstOrDefault() != null)
                            {
                                bool allEqualResult = collection.All(o => (o.IsChecked.HasValue && o.IsChecked.Value));
                                if (allEqualResult)
                                {
                                    this.chkAll.IsChecked = true;
                                }
                                else
                                {
                                    if (collection.Any(o => o.IsChecked.HasValue && o.IsChecked.Value))
                                    {
                                        this.chkAll.IsChecked = null;
                                    }
                                    else
                                    {
                                        this.chkAll.IsChecked = false;
                                    }
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // Check-all copies the box's state onto every FileItem in the list, one by
                    // one. ChildItemChecked is not raised for these items.
                    if (this.lvFiles.ItemsSource != null)
                    {
                        var collection = this.lvFiles.ItemsSource.OfType<FileItem>();
                        if (collection != null && collection.FirstOrDefault() != null)
                        {
                            foreach (FileItem o in collection)
                            {
                                o.IsChecked = cb.IsChecked.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     The uc file view_ unloaded.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void UCFileView_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        ///     The uc file view_ loaded.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void UCFileView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the tree. This flag makes setup run
            // only once, and the empty Unloaded handler undoes nothing.
            if (this.isLoaded)
            {
                return;
            }

            // This climbs the visual tree to the first Window, or to the root. _currentWindow
            // stays null when no Window is found, and the drag helpers and doDrop rely on it.
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            while (!(parent is Window) && parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            this._currentWindow = parent as Window;

            // The event's current delegate is attached directly to the collection. Handlers added
            // to ItemCollectionChanged after this point are not attached, and nothing is attached
            // if it has none now. This applies only when ItemsSource is an
            // ObservableCollection<FileItem>.
            var o = this.lvFiles.ItemsSource as ObservableCollection<FileItem>;
            if (o != null)
            {
                o.CollectionChanged += this.ItemCollectionChanged;
            }

            var x = this.lvFiles.View as GridView;
            if (x != null && x.Columns != null)
            {
                // Column reordering is watched so the first column can be kept in place.
                x.Columns.CollectionChanged += this.Columns_CollectionChanged;
            }

            this.isLoaded = true;
        }

        /// <summary>
        ///     The columns_ collection changed.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any move into or out of index 0 is reversed. Trace: dragging column 3 to position 0
            // gives NewStartingIndex 0 and OldStartingIndex 3, and Move(0, 3) puts it back.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                var view = this.lvFiles.View as GridView;
                if (view == null)
                {
                    return;
                }

                if (view.Columns == null)
                {
                    return;
                }

                if (e.NewStartingIndex == 0)
                {
                    // The handler is detached around Move because Move raises another Move
                    // notification. That notification would re-enter here and reverse the
                    // correction.
                    view.Columns.CollectionChanged -= this.Columns_CollectionChanged;
                    view.Columns.Move(e.NewStartingIndex, e.OldStartingIndex);
                    view.Columns.CollectionChanged += this.Columns_CollectionChanged;
                }

                if (e.OldStartingIndex == 0)
                {
                    // This is the same re-entry guard, used for undoing a drag of the first column
                    // to another position.
                    view.Columns.CollectionChanged -= this.Columns_CollectionChanged;
                    view.Columns.Move(e.NewStartingIndex, e.OldStartingIndex);
                    view.Columns.CollectionChanged += this.Columns_CollectionChanged;
                }
            }
        }

        /// <summary>
        ///     The uc file view_ mouse leave.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void UCFileView_MouseLeave(object sender, MouseEventArgs e)
        {
            // A drag rejected in OnDragEnter turns AllowDrop off. Leaving the control is the only
            // place it is turned back on, and only when IsEnableDrag is true.
            if (this.IsEnableDrag)
            {
                this.AllowDrop = true;
            }
        }

        /// <summary>
        ///     The view model_ search finished.
        /// </summary>
        private void viewModel_SearchFinished()
        {
            // 외부로 이벤트 전달
            if (this.SearchFinished != null)
            {
                // The event carries no arguments, and it is raised only when someone has
                // subscribed.
                this.SearchFinished();
            }
        }
        #endregion

        #region 상속(Drop/Drag)

        /// <summary>
        ///     The on drag enter.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            // After a rejection clears AllowDrop, every later drag enter returns here until the
            // mouse-leave handler turns drops back on.
            if (!this.AllowDrop)
            {
                return;
            }

            e.Effects = DragDropEffects.Copy;

            var isFileDrop = e.Data.GetDataPresent(DataFormats.FileDrop);

            if (isFileDrop)
            {
                // Only the first dropped path decides whether the whole drag is accepted: either
                // an existing directory or a file whose extension is in the filter. Without a
                // filter, as in the list itself, every file is accepted.
                var paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                var path = paths.FirstOrDefault();

                if (CommonProvider.Directory.Exists(path, 0))
                {
                    this.doDropEnter(e);
                    return;
                }

                // GetExtension keeps the leading dot, so "report.pdf" yields ".pdf", and that
                // value is compared against each filter entry.
                var exten = System.IO.Path.GetExtension(path);
                var isMatch = CommonProvider.IsNull(this._extensionFilter) || this._extensionFilter.Any(o => CommonProvider.IsEqual(o, exten));
                if (isMatch)
                {
                    this.doDropEnter(e);
                    return;
                }

                // Rejection switches off dropping for the whole control rather than setting a
                // no-drop effect for this event.
                this.AllowDrop = false;
            }
        }

        /// <summary>
        ///     The do drop enter.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void doDropEnter(DragEventArgs e)
        {
            Win32Point ptScreenSpace;
            // GetPosition(this) gives coordinates relative to this control, and the int cast drops
            // the fraction, so 120.6 becomes 120.
            var pt = e.GetPosition(this);
            ptScreenSpace.x = (int)pt.X;
            ptScreenSpace.y = (int)pt.Y;

            // The drag image is tied to the handle of the window found in Loaded. A new helper
            // object is created for each event.
            var helper = new WindowInteropHelper(this._currentWindow);
            IDropTargetHelper dragDropHelper = new DragDropHelper();
            dragDropHelper.DragEnter(helper.Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref ptScreenSpace, (int)e.Effects);
        }

        /// <summary>
        ///     The on drag leave.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnDragLeave(DragEventArgs e)
        {
            // No helper instance is kept between events, and each drag event creates its own.
            IDropTargetHelper dragDropHelper = new DragDropHelper();
            dragDropHelper.DragLeave();
        }

        /// <summary>
        ///     The on drag over.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnDragOver(DragEventArgs e)
        {
            // Drag-over always reports Copy and does not recheck the path or the extension filter.
            e.Effects = DragDropEffects.Copy;

            Win32Point ptScreenSpace;
            var pt = e.GetPosition(this);

            ptScreenSpace.x = (int)pt.X;
            ptScreenSpace.y = (int)pt.Y;

            IDropTargetHelper dragDropHelper = new DragDropHelper();
            dragDropHelper.DragOver(ref ptScreenSpace, (int)e.Effects);
        }

        /// <summary>
        ///     The on drop.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnDrop(DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;

            Win32Point ptScreenSpace;
            var pt = e.GetPosition(this);
            ptScreenSpace.x = (int)pt.X;
            ptScreenSpace.y = (int)pt.Y;

            IDropTargetHelper dragDropHelper = new DragDropHelper();
            // The shell helper gets the drop first, and the dropped paths are handled afterwards.
            dragDropHelper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref ptScreenSpace, (int)e.Effects);

            var isFileDrop = e.Data.GetDataPresent(DataFormats.FileDrop);

            if (isFileDrop)
            {
                var paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Only the first path is tested. Its parent folder is where the view goes:
                // dropping C:\work\docs gives C:\work, and dropping C:\work\a.txt also gives
                // C:\work. A drive root yields a null parent, so a dropped root folder is ignored.
                var givenPath = paths.FirstOrDefault();
                var parentPath = System.IO.Path.GetDirectoryName(givenPath);

                if (CommonProvider.Directory.Exists(givenPath, 0))
                {
                    if (parentPath != null)
                    {
                        this.doDrop(parentPath, paths);
                    }
                }
                else
                {
                    var exten = System.IO.Path.GetExtension(givenPath);
                    var isMatch = CommonProvider.IsNull(this._extensionFilter) || this._extensionFilter.Any(o => CommonProvider.IsEqual(o, exten));
                    if (isMatch)
                    {
                        // Every dropped path is passed on, even though only the first one was
                        // checked against the filter.
                        this.doDrop(parentPath, paths);
                    }
                }
            }
        }

        /// <summary>
        /// The do drop.
        /// </summary>
        /// <param name="directoryName">
        /// The directory name.
        /// </param>
        /// <param name="checkedPaths">
        /// The checked paths.
        /// </param>
        private void doDrop(string directoryName, IEnumerable<string> checkedPaths)
        {
            // Both inputs must be non-null, which also covers the null parent that the file branch
            // can pass in.
            if (directoryName != null && checkedPaths != null)
            {
                var paths = checkedPaths.ToList();
                if (this.Host != null)
                {
                    this.Host.SetCheckedItems(paths);
                }

                // When the view already shows this folder it reloads in place. Otherwise
                // CurrentDirectoryChanged asks the subscriber to move to it.
                if (CommonProvider.IsPathEqual(this.currentPath, directoryName))
                {
                    this.ReLoad();
                }
                else
                {
                    if (this.CurrentDirectoryChanged != null)
                    {
                        this.CurrentDirectoryChanged(directoryName);
                    }
                }

                // ItemChecked is raised after the reload or the directory change request.
                if (this.ItemChecked != null)
                {
                    this.ItemChecked();
                }

                // Activating and focusing use the window found during Loaded, so focus returns to
                // this window after a drag from elsewhere.
                this._currentWindow.Activate();
                this._currentWindow.Focus();
                this.Focus();
            }
        }

        #endregion

        #region Public IFileView members

        #region Public UCFileView members

#pragma warning disable 1591

        // IFileView 에서 작성됨
        public void SetPath(FileExplorerData data)
        {
            // Null data, or data with neither a path nor a shell object, is ignored, and the sort
            // state is left as it is.
            if (data == null)
            {
                return;
            }

            if (data.FullPath == null && data.ShellObject == null)
            {
                return;
            }

            // The sort toggle is reset, so the next click on any header starts at Descending.
            _lastHeaderClicked = null;
            _lastDirection = ListSortDirection.Ascending;
            // Sorting and header arrows are cleared on the current items view before the view
            // model loads the new location.
            var view = CollectionViewSource.GetDefaultView(this.lvFiles.ItemsSource);
            if (view != null)
            {
                view.SortDescriptions.Clear();
            }

            this.RestoreSortStyle();
            // currentPath becomes null when only a ShellObject is supplied. doDrop compares
            // against it.
            currentPath = data.FullPath;
            this.viewModel.SetCurrentPath(data);
        }

        #endregion

#pragma warning restore 1591

#pragma warning disable 1591

        // IFileView 에서 작성됨
        public void SetCheckItem(string path, bool? isChecked)
        {
            // This is a direct pass-through, and the list is updated by the view model.
            this.viewModel.SetCheckItem(path, isChecked);
        }

        // IFileView 에서 작성됨
        public void SetExtensionFilter(List<string> extensionFilter)
        {
            // A local copy is kept because the drag and drop checks read it here. A null filter
            // accepts every file.
            this._extensionFilter = extensionFilter;
            this.viewModel.SetExtensionFilter(extensionFilter);
        }

        // IFileView 에서 작성됨
        public void Search(string keyword)
        {
            // Starting a search clears the check-all box, and the stored keyword stops
            // double-click navigation until an empty keyword is given.
            this.chkAll.IsChecked = false;
            _searchWords = keyword;
            this.viewModel.Search(keyword);
        }

        public void UpdateCheckStatus(string path = "")
        {
            // The default empty path is passed through unchanged.
            this.viewModel.UpdateCheckStatus(path);
        }

        // IFileView 에서 작성됨
        public void Clear()
        {
            this.viewModel.Clear();
        }

        // IFileView 에서 작성됨
        public void LoadDataSource(List<FileItem> dataSource)
        {
            // The check-all box is recomputed only when a list is given. A null list leaves it
            // unchanged.
            this.viewModel.LoadCustomData(dataSource);
            if (dataSource != null)
            {
                // This takes the same three-state rule as the click handler: none checked gives
                // false, a mix gives null, all checked gives true. An item whose IsChecked is
                // null counts as not checked. An empty list gives false.
                var firstChecked = dataSource.FirstOrDefault(o => o.IsChecked == true);
                if (firstChecked == null)
                {
                    chkAll.IsChecked = false;
                }
                else
                {
                    var firstUnchecked = dataSource.FirstOrDefault(o => o.IsChecked != true);
                    if (firstUnchecked != null)
                    {
                        chkAll.IsChecked = null;
                    }
                    else
                    {
                        chkAll.IsChecked = true;
                    }
                }
            }

            // 외부로 이벤트 전달
            if (this.SearchFinished != null)
            {
                // SearchFinished is raised directly after a custom load, even for a null list, so
                // subscribers treat it like a finished search.
                this.SearchFinished();
            }
        }

        // IFileView 에서 작성됨
        public Collection<string> GetCheckedItems()
        {
            // The view model's collection is returned after logging. Logging errors are caught, so
            // they never stop the return.
            var collection = this.viewModel.GetCheckedItems();

            try
            {
                LogHelper.Log("GetCheckedItems ==>");
                if (CommonProvider.IsNotNull(collection))
                {
                    foreach (var item in collection)
                    {
                        LogHelper.Log(item);
                    }
                }

                LogHelper.Log("GetCheckedItems <==");
            }
            catch (Exception e)
            {
                LogHelper.Log(e.Message);
            }

            return collection;
        }

        // IFileView 에서 작성됨
        public void SetCheckedItems(List<string> checkedItems)
        {
            // Each path is logged between markers before the list is handed over, null included.
            LogHelper.Log("SetCheckedItems ==>");
            if (CommonProvider.IsNotNull(checkedItems))
            {
                foreach (var item in checkedItems)
                {
                    LogHelper.Log(item);
                }
            }

            LogHelper.Log("SetCheckedItems <==");

            this.viewModel.SetCheckItems(checkedItems);
        }

        internal void SetDefaultCheckedItems(List<string> checkedItems)
        {
            // This passes the list straight through to the view model's SetDefaultCheckedItems,
            // with no logging.
            this.viewModel.SetDefaultCheckedItems(checkedItems);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The restore sort style.
        /// </summary>
        private void RestoreSortStyle()
        {
            // Every column header template is cleared, which removes any sort arrow. SetPath calls
            // this when the location changes.
            var gv = this.lvFiles.View as GridView;
            if (gv != null && CommonProvider.IsNotNull(gv.Columns))
            {
                foreach (var item in gv.Columns)
                {
                    item.HeaderTemplate = null;
                }
            }
        }

        /// <summary>
        /// The set sort style.
        /// </summary>
        /// <param name="column">
        /// The column.
        /// </param>
        /// <param name="isAsc">
        /// The is asc.
        /// </param>
        private void SetSortStyle(GridViewColumn column, bool isAsc)
        {
            // The arrow template is looked up against lvFiles. A null result leaves the column's
            // current template in place.
            DataTemplate style = null;
            if (isAsc)
            {
                style = FileExplorerStyle.GetSortAscStyle(this.lvFiles);
            }
            else
            {
                style = FileExplorerStyle.GetSortDescStyle(this.lvFiles);
            }

            if (style != null)
            {
                column.HeaderTemplate = style;
            }
        }

        /// <summary>
        /// The sort.
        /// </summary>
        /// <param name="sortBy">
        /// The sort by.
        /// </param>
        /// <param name="direction">
        /// The direction.
        /// </param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // An empty property name leaves the current order untouched.
            if (string.IsNullOrEmpty(sortBy))
            {
                return;
            }

            // The first key is IsFile, so entries are grouped by it before the clicked column.
            // False sorts before true, so Ascending lists entries with IsFile false first, and
            // Descending reverses both keys.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lvFiles.ItemsSource);
            dataView.SortDescriptions.Clear();

            var sd = new SortDescription("IsFile", direction);
            dataView.SortDescriptions.Add(sd);

            var sd2 = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd2);

            // Refresh reapplies the new sort descriptions to the view.
            dataView.Refresh();
        }

        public void ReLoad()
        {
            // This is a plain pass-through. doDrop calls it when a drop targets the folder already
            // shown.
            this.viewModel.ReLoad();
        }
        #endregion
    }
}
