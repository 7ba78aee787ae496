/*
 * Models one folder node of a checkable file-explorer tree. It loads subfolders lazily behind a
 * null placeholder child, lists the folder's files in pages into a static collection shared by all
 * nodes, and keeps tri-state check marks consistent. A check change runs through
 * IsCheckedPropertyChanged, which pushes the state down with CheckDownwards, recomputes ancestors
 * through CheckUpwards and UpdateCheckState, and copies it to linked twins: nodes under a library
 * source or the root desktop node that share their Items and SelectedFiles with the matching node
 * under My Computer. Per-file choices live in SelectedFiles, read as the checked files or, when
 * _containsSelected is false, as the excluded ones. A saved source path list is matched against
 * nodes as they load, consuming matched entries, and FillSelectedPaths turns the marks back into a
 * path list without nested entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TalriZa.FilesExplorer
{
  class TreeViewItemInfo : ListViewItemInfo
  {
    /// <summary>
    /// Never assigned, so it stays null; adding it as the only child marks a folder whose
    /// subfolders are not loaded yet, which HasDummyItems detects and LoadChildren replaces.
    /// </summary>
    TreeViewItemInfo _dummyNode;
    /// <summary>
    /// Index of the file page being shown; FillFiles resets it to 0, and FillNextPage and
    /// FillPrevPage move it.
    /// </summary>
    private uint _currentPageNo;
    private bool _isExpanded;
    private bool _isSelected;
    /// <summary>
    /// Nodes for the same folder reached through another branch of the tree; HandleLinkItem fills
    /// it in both directions, and IsCheckedPropertyChanged copies each check change to every entry.
    /// </summary>
    private List<TreeViewItemInfo> _linkedItems = new List<TreeViewItemInfo>();
    /// <summary>
    /// Static, so the whole tree shares one file list: the files of the selected folder node,
    /// replaced by FillFiles and FillPage and re-marked by the check cascades.
    /// </summary>
    private static ObservableCollection<ListViewItemInfo> _selectedListViewItems = new ObservableCollection<ListViewItemInfo>();
    /// <summary>
    /// File count reported by the data source; it stays -1 until FillPage first runs, and
    /// LoadChildren fills the file list whenever it is 0 or less.
    /// </summary>
    private int _filesCount = -1;
    /// <summary>
    /// Decides how SelectedFiles is read: true means it lists checked files, false means it lists
    /// files excluded from a checked folder.
    /// </summary>
    private bool _containsSelected = true;
    private Collection<string> _selectedFiles = new Collection<string>();
    private ObservableCollection<TreeViewItemInfo> _items = new ObservableCollection<TreeViewItemInfo>();
    /// <summary>
    /// Filled on first use of DesktopPath and then shared by every node.
    /// </summary>
    private static string _desktopPath = null;

    #region Constructor

    public TreeViewItemInfo()
      : base()
    {
    }

    public TreeViewItemInfo(TreeViewItemInfo treeViewInfoParent, DataSourceBase dataSource)
      : this(treeViewInfoParent, dataSource, false)
    {
    }

    /// <summary>
    /// A folder that is not temporary and reports subfolders gets the null placeholder child, so it
    /// can be expanded before its contents are read.
    /// </summary>
    public TreeViewItemInfo(TreeViewItemInfo treeViewInfoParent, DataSourceBase dataSource, bool isItemChecked)
      : base(treeViewInfoParent, dataSource)
    {
      if (dataSource.IsTemporaryNode == false && dataSource.HasSubFolder)
      {
        this.Items.Add(_dummyNode);
      }

      // Only a fully checked parent passes on its mark; a partly checked or unchecked parent
      // leaves the new node at its default state.
      if (Parent != null)
      {
        if (Parent.IsChecked.Equals(true))
        {
          IsChecked = Parent.IsChecked;
        }
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The setter lets FillFiles and FillPage swap in the collection they filled for the selected
    /// node.
    /// </summary>
    public static ObservableCollection<ListViewItemInfo> SelectedListViewItems
    {
      get { return _selectedListViewItems; }
      set { _selectedListViewItems = value; }
    }

    public List<TreeViewItemInfo> LinkedItems
    {
      get { return _linkedItems; }
    }

    /// <summary>
    /// Walks every ancestor and returns true as soon as one is the My Computer node; a root node
    /// returns false.
    /// </summary>
    [Obsolete("This property is obsolete.#58308")]
    public bool IsChildofMyComputer
    {
      get
      {
        TreeViewItemInfo parent;
        for (parent = this.Parent; parent != null; parent = parent.Parent)
        {
          if (parent.DataSource.SpecialFolderType == SpecialFolderType.MyComputer)
          {
            return true;
          }
        }

        return false;
      }
    }

    public int FilesCount
    {
      get { return _filesCount; }
      set { _filesCount = value; }
    }

    /// <summary>
    /// In exclusion mode the count is derived: FilesCount 10 with 3 excluded paths gives 7. In
    /// inclusion mode it is just the list size.
    /// </summary>
    public int SelectedFilesCount
    {
      get
      {
        if (_containsSelected == false)
        {
          return (FilesCount - this.SelectedFiles.Count);
        }
        else
        {
          return this.SelectedFiles.Count;
        }
      }
    }

    /// <summary>
    /// HandleLinkItem assigns the twin's collection here, so both linked nodes edit one list.
    /// </summary>
    public Collection<string> SelectedFiles
    {
      get { return _selectedFiles; }
      set { _selectedFiles = value; }
    }

    /// <summary>
    /// Also assigned by HandleLinkItem, so a linked node shows the very collection of its My
    /// Computer twin.
    /// </summary>
    public ObservableCollection<TreeViewItemInfo> Items
    {
      get { return _items; }
      set { _items = value; }
    }

    /// <summary>
    /// True only when the single child is the null placeholder; an empty collection, a loaded
    /// folder without subfolders, does not count.
    /// </summary>
    public bool HasDummyItems
    {
      get { return Items.Count == 1 && Items[0] == null; }
    }

    /// <summary>
    /// Shows a wait cursor around the change. Only a real change raises the notification, and
    /// expanding loads the children before the source path list is applied, so the list is matched
    /// against freshly loaded nodes.
    /// </summary>
    public bool IsExpanded
    {
      get
      {
        return _isExpanded;
      }
      set
      {
        Mouse.OverrideCursor = Cursors.Wait;
        if (value != _isExpanded)
        {
          _isExpanded = value;
          this.FirePropertyChange("IsExpanded");

          if (_isExpanded)
          {
            LoadChildren();
            CheckSourcePathListItems();
          }
        }
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Selecting a node also loads its children, which lists its files into SelectedListViewItems
    /// for the file view.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        return _isSelected;
      }
      set
      {
        if (value != _isSelected)
        {
          _isSelected = value;
          this.FirePropertyChange("IsSelected");

          if (_isSelected)
          {
            LoadChildren();
            CheckSourcePathListItems();
          }
        }
      }
    }

    /// <summary>
    /// A new DataSourceShell supplies the path once; later calls return the cached value.
    /// </summary>
    public static string DesktopPath
    {
      get
      {
        if (_desktopPath == null)
        {
          DataSourceShell dataSource = new DataSourceShell();
          _desktopPath = dataSource.GetPath();
        }
        return _desktopPath;
      }
    }

    /// <summary>
    /// Set by FillFiles to whether the data source reports a page beyond the first.
    /// </summary>
    public bool Paged { get; private set; }

    #endregion

    /// <summary>
    /// Reloads children and re-applies the source path list only for an expanded node; a collapsed
    /// node gets the same work from the IsExpanded setter when next opened.
    /// </summary>
    public void ReExpand()
    {
      if (IsExpanded == false)
      {
        return;
      }

      Mouse.OverrideCursor = Cursors.Wait;

      LoadChildren();
      CheckSourcePathListItems();

      Mouse.OverrideCursor = null;
    }

    /// <summary>
    /// With isSelectedOnly set, only nodes whose mark is exactly false are collapsed; partly
    /// checked (null) nodes stay visible. Recursion reaches loaded children only, and a selected
    /// node applies the same rule to the shared file rows.
    /// </summary>
    public void SetVisibility(bool isSelectedOnly)
    {
      Visibility = (isSelectedOnly && this.isChecked.Equals(false)) ? Visibility.Collapsed : Visibility.Visible;

      if (!HasDummyItems)
      {
        for (var i = 0; i < this._items.Count; i++)
        {
          this._items[i].SetVisibility(isSelectedOnly);
        }
      }

      if (IsSelected)
      {
        for (var ind = 0; ind < SelectedListViewItems.Count; ind++)
        {
          var item = SelectedListViewItems[ind];
          item.Visibility = (isSelectedOnly && SelectedListViewItems[ind].IsChecked.Equals(false)) ? Visibility.Collapsed : Visibility.Visible;
        }
      }
    }

    /// <summary>
    /// Returns the files listed during this call, or an empty collection when the guard flag was
    /// already set or no file fill ran. With the file watcher running, existing children are
    /// reconciled with the disk through UpdateTreeView; otherwise subfolders are read only while
    /// the placeholder is present.
    /// </summary>
    public ObservableCollection<ListViewItemInfo> LoadChildren()
    {
      ObservableCollection<ListViewItemInfo> collectionFiles = new ObservableCollection<ListViewItemInfo>();
      // The guard keeps a nested call from starting another load while this one runs.
      if (_isUpdatingCheckHierarchy == false)
      {
        _isUpdatingCheckHierarchy = true;


        // update TreeView depend on the file watcher
        if (DirWatcher.bfileWatcherStarted)
        {
          UpdateTreeView(this);
          // to fill		
          if (this.FilesCount <= 0)
          {
            // FillFiles returns without listing anything while the flag is set, so it has to be
            // cleared first; FillFiles sets and clears it itself.
            _isUpdatingCheckHierarchy = false;
            FillFiles(collectionFiles);
          }
        }
        else if (HasDummyItems)
        {
          // The placeholder has to be gone before FillFiles runs, so FillFiles takes the paged
          // branch instead of calling LoadChildren again.
          Items.Clear();
          try
          {
            // Only folders become tree nodes here; files are listed by FillFiles. If reading
            // throws, the exception is ignored and the node keeps whatever folders were added,
            // possibly none, without its placeholder.
            List<DataSourceBase> children = DataSource.GetSubItems(true);
            foreach (DataSourceBase dataSourcechild in children)
            {
              if (dataSourcechild.IsFolder)
              {
                /* new change to remove none of the folders from Drives(C,Desktop is login user's) folder tree
                                     * public folder and Default user oparear under Drives folder, which need't.
                                     */
                if (Parent == null && string.Compare(dataSourcechild.Path, Environment.GetEnvironmentVariable("Public"), true) == 0)
                {
                  continue;
                }
                // Directly under My Computer, the folder Environment reports as Personal is
                // skipped, compared case-insensitively like the Public check above.
                if (DataSource.SpecialFolderType == SpecialFolderType.MyComputer && string.Compare(dataSourcechild.Path, Environment.GetFolderPath(Environment.SpecialFolder.Personal), true) == 0)
                {
                  continue;
                }
                Items.Add(new TreeViewItemInfo(this, dataSourcechild));
              }
            }
          }
          catch (Exception)
          {
          }
          // to fill		
          if (this.FilesCount <= 0)
          {
            _isUpdatingCheckHierarchy = false;
            FillFiles(collectionFiles);
          }
        }

        _isUpdatingCheckHierarchy = false;

        {
          int nItemCount = Items.Count;
          TreeViewItemInfo tviMyComputer = null;
          TreeViewItemInfo itemOld = this;

          // When DataSource.blibrary is set, each child folder is linked to its My Computer twin.
          // tviMyComputer is passed by reference, so the My Computer node is searched for on the
          // first call and reused for the rest.
          for (int i = 0; i < nItemCount; i++)
          {
            if (DataSource.blibrary)
            {
              if (Items[i].DataSource.IsFolder)
              {
                HandleLinkItem(ref tviMyComputer, ref itemOld, i);
              }
            }
          }
        }
      }

      return collectionFiles;
    }

    /// <summary>
    /// Looks only at direct children, comparing full paths case-insensitively under the current
    /// culture; returns null when children are not loaded or none matches.
    /// </summary>
    public TreeViewItemInfo GetChildbyPath(string strName)
    {
      if (HasDummyItems)
        return null;

      for (int i = 0; i < Items.Count; ++i)
      {
        string path = Items[i].DataSource.Path;
        if (string.Compare(path, strName, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          return Items[i];
        }
      }

      return null;
    }

    /// <summary>
    /// Depth-first search below item for an exact, case-sensitive path match; the receiver's own
    /// state is not used. Children without a data source or path are skipped with their subtrees,
    /// and an unloaded subtree yields null for that branch.
    /// </summary>
    public TreeViewItemInfo GetItemByPath(TreeViewItemInfo item, string strName)
    {
      TreeViewItemInfo tv = null;
      if (item == null || item.HasDummyItems)
        return tv;

      for (int i = 0; i < item.Items.Count; ++i)
      {
        if (item.Items[i].DataSource != null && item.Items[i].DataSource.Path != null)
        {
          if (item.Items[i].DataSource.Path == strName)
          {
            tv = item.Items[i];
            break;
          }
          else
          {
            tv = GetItemByPath(item.Items[i], strName);
            if (tv != null)
              break;
          }
        }
      }

      return tv;
    }

    /// <summary>
    /// Loads children first if only the placeholder is present, then appends every child folder
    /// node; FillPrevPage uses this to put folders ahead of the files on page 0.
    /// </summary>
    public void FillFolders(ObservableCollection<ListViewItemInfo> collectionFolders)
    {
      if (HasDummyItems)
      {
        LoadChildren();
      }

      for (int i = 0; i < Items.Count; ++i)
      {
        collectionFolders.Add(Items[i]);
      }
    }

    /// <summary>
    /// Errors while listing are ignored, and the guard flag is cleared at the end in every case.
    /// </summary>
    public void FillFiles(ObservableCollection<ListViewItemInfo> collectionFiles)
    {
      // Another load or check cascade holds the guard, so the call is traced and skipped.
      if (_isUpdatingCheckHierarchy == true)
      {
        System.Diagnostics.Trace.WriteLine("isUpdatingCheckHierarchy is true, didn't fill files.");
        return;
      }
      _isUpdatingCheckHierarchy = true;
      try
      {
        if (HasDummyItems)
        {
          collectionFiles = LoadChildren();
        }
        else
        {
          // A fresh listing always starts at the first page; Paged then tells whether FillNextPage
          // has more to add.
          _currentPageNo = 0;
          FillPage(DataSource.GetSubItems(false), collectionFiles);
          this.Paged = DataSource.NextPageExists;
        }
        // When this node is the selected one, the shared list becomes this collection, so the file
        // view shows it.
        if (IsSelected)
        {
          SelectedListViewItems = collectionFiles;
        }
      }
      catch (Exception)
      {
      }
      _isUpdatingCheckHierarchy = false;
    }

    /// <summary>
    /// Appends the next page only when the data source has one and no load or cascade is running,
    /// then advances the counter.
    /// </summary>
    public void FillNextPage(ObservableCollection<ListViewItemInfo> collectionFiles)
    {
      if (DataSource.NextPageExists && _isUpdatingCheckHierarchy == false)
      {
        _isUpdatingCheckHierarchy = true;
        FillPage(DataSource.GetNextPage(), collectionFiles);
        this._currentPageNo += 1;
        _isUpdatingCheckHierarchy = false;
      }
    }

    /// <summary>
    /// The counter is stepped back before the page is read.
    /// </summary>
    public void FillPrevPage(ObservableCollection<ListViewItemInfo> collectionFiles)
    {
      if (_isUpdatingCheckHierarchy == false)
      {
        _isUpdatingCheckHierarchy = true;
        this._currentPageNo -= 1;

        // On the first page the folder nodes are added before that page's files.
        if (this._currentPageNo == 0)
        {
          FillFolders(collectionFiles);
        }

        FillPage(DataSource.GetPrevPage(), collectionFiles);
        _isUpdatingCheckHierarchy = false;
      }
    }

    /// <summary>
    /// To fill file path . The fill method is achieved as below:
    /// Correct a directory is cheked, all the files and subfolder and files'
    /// subfolder and file should be checked.
    /// Correct that one file of a directory is checked, all the directory's
    /// parent should be checked. 
    /// </summary>
    /// <param name="selectedPaths">return all selected file nodes full path</param>
    public void FillSelectedPaths(Collection<string> selectedPaths)
    {
      if (IsChecked != null && IsChecked == true)
      {
        // Without twins, a fully checked node with a real path adds only that path, which covers
        // everything below it, and returns.
        if (this.LinkedItems.Count <= 0)
        {
          if (!string.IsNullOrEmpty(DataSource.Path) && selectedPaths.IndexOf(DataSource.Path) < 0)
          {
            this.AddDistinctPath(selectedPaths, DataSource.Path);
            return;
          }
          else
          {
            // A checked node with an empty path has no path of its own to add, so its child
            // folders and its listed files are collected instead.
            if (string.IsNullOrEmpty(DataSource.Path) && selectedPaths.IndexOf(DataSource.Path) < 0)
            {
              for (int i = 0; i < (Items.Count); ++i)
              {
                var item = Items[i];
                if (item != null)
                {
                  item.FillSelectedPaths(selectedPaths);
                }
              }

              if (_containsSelected)
              {
                // In inclusion mode SelectedFilesCount equals SelectedFiles.Count, so this walks
                // the whole list.
                for (int i = 0; i < SelectedFilesCount; ++i)
                {
                  if (selectedPaths.IndexOf(SelectedFiles[i]) < 0)
                  {
                    this.AddDistinctPath(selectedPaths, SelectedFiles[i]);
                  }
                }
                return;
              }
            }
          }
        }
        else
        {
          // A linked, fully checked node adds its own path once; the manual scan and IndexOf both
          // test for the same exact entry.
          bool bExist = false;
          for (int i = 0; i < selectedPaths.Count; i++)
          {
            if (selectedPaths[i] == DataSource.Path)
            {
              bExist = true;
              break;
            }
          }

          if (!bExist && selectedPaths.IndexOf(DataSource.Path) < 0)
          {
            this.AddDistinctPath(selectedPaths, DataSource.Path);
            return;
          }
        }
      }

      // Partly checked nodes add their file choices and then visit each child folder. Unchecked
      // nodes add nothing here and their children are not visited.
      if (IsChecked == null)
      {
        if (_containsSelected)
        {
          for (int i = 0; i < SelectedFilesCount; ++i)
          {
            if (this.LinkedItems.Count <= 0)
            {
              if (selectedPaths.IndexOf(SelectedFiles[i]) < 0)
              {
                this.AddDistinctPath(selectedPaths, SelectedFiles[i]);
              }

              continue;
            }

            bool bExist = false;
            for (int j = 0; j < selectedPaths.Count; j++)
            {
              if (selectedPaths[j] == SelectedFiles[i])
              {
                bExist = true;
                break;
              }
            }

            if (!bExist && selectedPaths.IndexOf(SelectedFiles[i]) < 0)
            {
              this.AddDistinctPath(selectedPaths, SelectedFiles[i]);
            }
          }
        }
        else
        {
          // In exclusion mode the data source's FillFilePaths receives the excluded list, and only
          // when at least one file still counts as selected.
          if (SelectedFilesCount > 0)
            DataSource.FillFilePaths(selectedPaths, SelectedFiles);
        }

        for (int i = 0; i < Items.Count; ++i)
        {
          var item = Items[i];
          if (item != null)
          {
            item.FillSelectedPaths(selectedPaths);
          }
        }
        return;
      }
    }


    /// <summary>
    /// While the m path is not expand, create new backup plan and 
    /// restore backup. backup files don't checked. ensure check
    /// </summary>
    public void AddPathsFromSourcePathList(Collection<string> selectedPaths)
    {
      if (ListViewItemInfo.srcPathList == null)
        return;
      string srcPath = "";

      // Each saved path is added only if it still exists, as a folder or as a file; a path whose
      // attributes cannot be read throws inside the try and is skipped.
      for (int i = 0; i < ListViewItemInfo.srcPathList.Count; i++)
      {
        srcPath = ListViewItemInfo.srcPathList.ElementAt<string>(i);

        FileAttributes srcPathAttribute;

        try
        {
          srcPathAttribute = File.GetAttributes(srcPath);
          if ((((srcPathAttribute & FileAttributes.Directory) == FileAttributes.Directory) && Directory.Exists(srcPath)) || 
            (((srcPathAttribute & FileAttributes.Directory) != FileAttributes.Directory) && File.Exists(srcPath))) 
          {
            if (selectedPaths.IndexOf(srcPath) < 0)
            {
              this.AddDistinctPath(selectedPaths, srcPath);
            }
          }
        }
        catch (Exception)
        { }
      }

           
    }

    /// <summary>
    /// Marks nodes from the saved source path list as they are loaded: an exact match is checked,
    /// and a null result from IsPathPresent makes the node partly checked. Nodes that are not exact
    /// matches pass the check on to their loaded children.
    /// </summary>
    public void CheckSourcePathListItems()
    {
      if (ListViewItemInfo.IsRefreshing)
      {
        return;
      }
      // With no list left, the request to expand local paths is switched off too.
      if (ListViewItemInfo.srcPathList == null)
      {
        UserControlFilesExplorer.IsExpandLocalPath = false;
        return;
      }
      // A checked node already covers everything below it, so nothing under it needs marking.
      if (IsChecked != null && IsChecked == true)
      {
        return;
      }

      bool? bIsPathPresent = false;
      // When network paths are being expanded the node's display name is matched, otherwise its
      // path.
      if (UserControlFilesExplorer.IsExpandNetWork)
      {
        bIsPathPresent = IsPathPresent(DataSource.DisplayName);
        //NOTE: one thing to note here is that equal to null does not mean it will never match. 
        //It just means that this TreeViewItem lies on a path which is not set to be among the list 
        //of paths to be displayed. Hence set IsChecked to null there.
      }
      else
      {
        bIsPathPresent = IsPathPresent(DataSource.Path);
      }

      
      // Only a true result on a node with a non-empty path counts as an exact match; anything
      // else, including true for a pathless node, takes the first branch and the search goes on
      // into the children.
      if (!(bIsPathPresent != null && !string.IsNullOrEmpty(DataSource.Path) && (bool)bIsPathPresent == true))
      {
        // The partly checked mark is applied only once, while the node is not already null.
        if (bIsPathPresent == null && IsChecked != null)
        {
          IsChecked = null;
          // For the four backup types tested, a request to expand local or network paths opens
          // this node; the IsExpanded setter then loads its children and runs this method on it
          // again.
          if (UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eBackup
              || UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eFileIncrementalBackup
              || UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eFileDifferentialBackup
              || UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eFileUpdateBackup)
          {
            // to expand the node in m path tree node
            if (UserControlFilesExplorer.IsExpandNetWork || UserControlFilesExplorer.IsExpandLocalPath)
            {
              IsExpanded = true;
            }
          }
        } // if null
        // Only loaded children are visited; the null placeholder is skipped.
        for (var i = 0; i < Items.Count; ++i)
        {
          if (Items[i] != null)
            Items[i].CheckSourcePathListItems();
        }
      }
      else
      {
        if (bIsPathPresent != null && (bool)bIsPathPresent == true)
        {
          IsChecked = true;
          if (UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eBackup
              || UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eFileIncrementalBackup
              || UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eFileDifferentialBackup
              || UserControlFilesExplorer.BackupType == NBEngineLib.NBBackupType.eFileUpdateBackup)
          {
            // to expand the node in m path tree node
            if (UserControlFilesExplorer.IsExpandNetWork || UserControlFilesExplorer.IsExpandLocalPath)
            {
              IsExpanded = true;
            }
          }
        }
      }
      // to make sure clear the src path list items
      if (ListViewItemInfo.srcPathList == null)
      {
        // IsPathPresent sets the list to null once its last entry is consumed, so the local
        // expansion request ends with it.
        UserControlFilesExplorer.IsExpandLocalPath = false;
      }
    }

    /// <summary>
    /// Clears the list through the base SourcePathList property, so later calls stop matching saved
    /// paths.
    /// </summary>
    public void ClearSourcePathList()
    {
      ListViewItemInfo.SourcePathList = null;
    }

    /// <summary>
    /// Records a check change on one file row of this folder, then recomputes this node and its
    /// ancestors.
    /// </summary>
    public void ListView_SelectionChanged(bool? isChecked, string fullPath)
    {
      // For a fully checked folder the mode follows the list: a list FillPage has filled with
      // every file stays in inclusion mode, while an empty list switches to exclusion mode with
      // nothing excluded. An unchecked folder starts an empty inclusion list.
      if (IsChecked != null && IsChecked == true)
      {
        _containsSelected = SelectedFiles.Count > 0;
      }
      else if (IsChecked != null && IsChecked == false)
      {
        SelectedFiles.Clear();
        _containsSelected = true;
      }

      // In inclusion mode, checking adds the path and unchecking removes it; exclusion mode swaps
      // the roles, and a null isChecked changes nothing. Example: a checked folder whose 5 files
      // are all recorded loses one on uncheck, and UpdateCheckState compares FilesCount 5 with 4
      // selected and marks the folder partly checked.
      if (_containsSelected)
      {
        if (isChecked != null && isChecked == true)
        {
          SelectedFiles.Add(fullPath);
        }
        else if (isChecked != null && isChecked == false)
        {
          SelectedFiles.Remove(fullPath);
        }
      }
      else
      {
        if (isChecked != null && isChecked == false)
        {
          SelectedFiles.Add(fullPath);
        }
        else if (isChecked != null && isChecked == true)
        {
          SelectedFiles.Remove(fullPath);
        }
      }

      // This node is recomputed before its ancestors, because they read its new mark.
      UpdateCheckState();
      this.CheckUpwards(this);
    }

    /// <summary>
    /// update the tree depend on the file system
    /// </summary>
    private void UpdateTreeView(TreeViewItemInfo itemOld)
    {
      try
      {
        // A temporary parent collects the current subfolders; copying the mark to it lets the
        // constructor give new children the same inherited check they would get under itemOld.
        TreeViewItemInfo itemNew = new TreeViewItemInfo();
        itemNew.isChecked = itemOld.isChecked;

        // The same filters as in LoadChildren: Public at the root and Personal under My Computer
        // are left out.
        List<DataSourceBase> children = itemOld.DataSource.GetSubItems(true);
        if (children == null || itemOld == null)
          return;

        for (int i = 0; i < children.Count; i++)
        {
          DataSourceBase dataSourceChild = children[i];
          if (dataSourceChild.IsFolder)
          {
            /* new change to remove none of the folders from Drives(C,Desktop is login user's) folder tree
             * public folder and Default user oparear under Drives folder, which need't.
             */
            if (itemOld.Parent == null && string.Compare(dataSourceChild.Path, Environment.GetEnvironmentVariable("Public"), true) == 0)
            {
              continue;
            }
            if (itemOld.DataSource.SpecialFolderType == SpecialFolderType.MyComputer && string.Compare(dataSourceChild.Path, Environment.GetFolderPath(Environment.SpecialFolder.Personal), true) == 0)
            {
              continue;
            }
            itemNew.Items.Add(new TreeViewItemInfo(itemNew, dataSourceChild));
          }
        }

        // bDummy remembers that the node was unloaded, and the placeholder is removed so the loops
        // below see only real nodes.
        bool bDummy = false;
        if (itemOld.HasDummyItems)
        {
          itemOld.Items.Clear();
          bDummy = true;
        }

        // Children whose folders no longer exist are removed, and the index steps back so the next
        // child is not skipped; expanded children still on disk are reconciled recursively.
        // Children with an empty path are kept as they are.
        int count = itemOld.Items.Count;
        for (int i = 0; i < count; i++)
        {
          TreeViewItemInfo itemInfo = (TreeViewItemInfo)itemOld.Items[i];
          if (itemInfo.DataSource.Path != "" && Directory.Exists(itemInfo.DataSource.Path))
          {
            if (itemInfo.IsExpanded)
            {
              UpdateTreeView((TreeViewItemInfo)itemOld.Items[i]);
            }
          }
          else if (itemInfo.DataSource.Path != "" && !Directory.Exists(itemInfo.DataSource.Path))
          {
            itemOld.Items.RemoveAt(i);
            i--;
            count = itemOld.Items.Count;
          }
        }

        // Each fresh folder whose path is not already present, compared case-sensitively, is moved
        // under itemOld; pathless fresh entries are added only when itemOld was unloaded.
        count = itemNew.Items.Count;
        for (int i = 0; i < count; i++)
        {
          string strName = ((TreeViewItemInfo)itemNew.Items[i]).DataSource.Path;
          if (strName == "")  //computer name or useful library dir        
          {
            if (bDummy == true) // if dummy, add new item is useless, will call LoadChildren
            {
              TreeViewItemInfo itemFld = (TreeViewItemInfo)itemNew.Items[i];
              itemFld.Parent = itemOld;
              itemOld.Items.Add(itemFld);
            }
            continue;
          }
          bool bExist = false;
          for (int j = 0; j < itemOld.Items.Count; j++)
          {
            string strChild = ((TreeViewItemInfo)itemOld.Items[j]).DataSource.Path;
            if (strChild == "")   // computer name
            {
              continue;
            }

            if (string.Compare(strChild, strName, false) == 0)
            {
              bExist = true;
              break;
            }
          }
          // add new item in tree
          if (bExist == false)
          {
            TreeViewItemInfo itemFld = (TreeViewItemInfo)itemNew.Items[i];
            itemFld.Parent = itemOld;
            // Inserting at the fresh listing's index keeps its position; an index past the end
            // appends instead, and Insert accepts an index equal to the count.
            if (i > itemOld.Items.Count)
            {
              itemOld.Items.Add(itemFld);
            }
            else
            {
              itemOld.Items.Insert(i, itemFld);
            }

            // when dummy, will loaded later, so add is useless
            if (bDummy == false)
            {
              // On the root desktop node, every file-system child is checked for a My Computer
              // twin; HandleLinkItem skips a twin that is already linked.
              int it = itemOld.Items.Count;
              TreeViewItemInfo tviMyComputer = null;
              for (int j = 0; j < it; j++)
              {
                if (itemOld.DataSource.Path.Equals(DesktopPath) && itemOld.Parent == null && itemOld.Items[j].DataSource.IsFileSystem)
                {
                  HandleLinkItem(ref tviMyComputer, ref itemOld, j);
                }
              }
            }
          } // end of, add new item
        } // for(itemNew.Items.Count, check new node
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Searches upward from itemOld, one level at a time, for a child that is the My Computer node.
    /// It then resolves the child at index to its My Computer twin and, unless they are already
    /// linked, makes both share Items and SelectedFiles, links each to the other and copies the
    /// twin's check mark.
    /// </summary>
    void HandleLinkItem(ref TreeViewItemInfo tviMyComputer, ref TreeViewItemInfo itemOld, int index)
    {
      TreeViewItemInfo item = itemOld;
      while (tviMyComputer == null)
      {
        int nCount = item.Items.Count;
        for (int i = 0; i < nCount; i++)
        {
          if (item.Items[i].DataSource.SpecialFolderType == SpecialFolderType.MyComputer)
          {
            tviMyComputer = item.Items[i];

            // Expanding and collapsing at once makes the IsExpanded setter load the node's
            // children while leaving it closed; an expanded node already has them.
            if (item.Items[i].IsExpanded)
            {
              break;
            }
            item.Items[i].IsExpanded = true;
            item.Items[i].IsExpanded = false;

            break;
          }
        }
        item = item.Parent;
      }

      TreeViewItemInfo tv = FindItemInMyComputer(tviMyComputer, itemOld.Items[index].DataSource.Path);
      if (tv != null && itemOld.Items[index].LinkedItems.IndexOf(tv) < 0)
      {
        // The collection objects themselves are assigned, so folders and file choices loaded under
        // one node appear under the other.
        itemOld.Items[index].Items = tv.Items;
        itemOld.Items[index].SelectedFiles = tv.SelectedFiles;
        itemOld.Items[index].LinkedItems.Add(tv);
        tv.LinkedItems.Add(itemOld.Items[index]);
        itemOld.Items[index].IsChecked = tv.IsChecked;
      }
    }

    /// <summary>
    /// sort audio music videos photos folders in alpha order
    /// note: it is SYnchronize event, which affects LoadChildren (ListView_SelectionChanged after LoadChildren),
    ///           so, try not to do SYnchronize, it you want a dynamic FilesCount, delete virtual while re-expand
    /// </summary>
    /// <param name="itemOld"></param>
    [Obsolete("This property is obsolete.#58308")]
    public void InsertSort(TreeViewItemInfo itemOld)
    {
      // Insertion sort of the loaded children by DisplayName using culture-sensitive comparison.
      // Example: B, A, C gives key A at i=1, B shifts right, j reaches -1 and A lands at 0,
      // leaving A, B, C.
      if (itemOld == null || itemOld.HasDummyItems || itemOld.Items.Count <= 1)
        return;

      for (int i = 1; i < itemOld.Items.Count; ++i)
      {
        TreeViewItemInfo key = itemOld.Items[i];

        int j = i - 1;
        while (string.Compare(itemOld.Items[j].DataSource.DisplayName, key.DataSource.DisplayName) > 0)
        {
          itemOld.Items[j + 1] = itemOld.Items[j];

          j--;

          if (j == -1)
            break;
        }

        itemOld.Items[j + 1] = key;
      }
    }

    /// <summary>
    /// Correct path is the file path in My compter node, which was login while hand over the node from desktop node to library node .
    /// sinceTreeViewItemInfo.DataSource.CloneDataSource, linked node to libraries didn't keep the full real path.
    /// </summary>
    /// <param name="tviMyComputer">my compter node, which was login while hand over the node from desktop node to library node</param>
    /// <param name="strPath">			file path in My compter</param>
    /// <returns>		node in My Chomputer</returns>
    private TreeViewItemInfo FindItemInMyComputer(TreeViewItemInfo tviMyComputer, string strPath)
    {
      // Walks down from the My Computer node one segment at a time, loading each node before
      // searching its children, and returns null at the first missing segment. For "C:\Data\Music"
      // it looks up "C:\", then "C:\Data", then the full path. A path ending at a backslash, such
      // as "C:\", stops at the drive node.
      TreeViewItemInfo tviCurrent = null;
      int j = strPath.IndexOf('\\');
      int i = j;
      tviCurrent = tviMyComputer;
      for (; j >= 0; j = strPath.IndexOf('\\', j + 1))
      {
        i = j;
        string str = strPath.Substring(0, j);
        // Only a drive prefix such as "C:" ends before index 3, and it is looked up with a
        // trailing backslash.
        if (j < 3)
        {
          str = str + '\\';
        }

        tviCurrent = tviCurrent.GetChildbyPath(str);
        _isUpdatingCheckHierarchy = false;
        if (tviCurrent != null)
          tviCurrent.LoadChildren();
        else
          return tviCurrent;
      }

      // The last segment is looked up by the full path unless the path ended with a backslash.
      if (i < strPath.Length - 1)
      {
        tviCurrent = tviCurrent.GetChildbyPath(strPath);
      }

      return tviCurrent;
    }

    /// <summary>
    /// Filles the selected item without folder children. Only files
    /// </summary>
    /// <param name="children">List of the selected item childern.</param>
    private void FillPage(List<DataSourceBase> children, ObservableCollection<ListViewItemInfo> collectionFiles)
    {
      // FilesCount is refreshed from the data source on every page, so SelectedFilesCount and
      // UpdateCheckState use the current count.
      FilesCount = DataSource.FilesCount;

      int count = children == null ? 0 : children.Count;

      for (int i = 0; i < count; i++)
      {
        if (children[i].IsFolder == true)
        {
          continue;
        }

        ListViewItemInfo item = new ListViewItemInfo(this, children[i]);

        bool isChecked = false;
        // A partly checked folder marks only the files it has listed, or in excluded mode the
        // files it has not listed. A fully checked folder records each file and marks it checked.
        if (IsChecked == null && _containsSelected)
        {
          isChecked = (SelectedFiles.IndexOf(item.DataSource.Path) >= 0);
        }
        else if (IsChecked == null && _containsSelected == false)
        {
          isChecked = (SelectedFiles.IndexOf(item.DataSource.Path) < 0);
        }
        else if (IsChecked == true)
        {
          if (SelectedFiles.IndexOf(item.DataSource.Path) < 0)
          {
            SelectedFiles.Add(item.DataSource.Path);
          }
          isChecked = true;
        }
        else if (IsChecked == false)
        {
          isChecked = false;
        }

        item.IsChecked = isChecked;
        // With show-selected-only on, unchecked rows start collapsed.
        item.Visibility = (ShowSelectedOnly && !isChecked) ? Visibility.Collapsed : Visibility.Visible;
        collectionFiles.Add(item);
      }

      // After a fully checked folder's page has been recorded, the list holds chosen files again,
      // and linked nodes with the same path are switched to the same mode.
      if (IsChecked == true && SelectedFiles.Count > 0 && _containsSelected == false)
      {
        _containsSelected = true;
        for (int i = 0; i < LinkedItems.Count; i++)
        {
          if ((DataSource.Path.Equals(LinkedItems[i].DataSource.Path)))
          {
            LinkedItems[i]._containsSelected = _containsSelected;
          }
        }
      }

      if (IsSelected)
      {
        SelectedListViewItems = collectionFiles;
      }
    }

    /// <summary>
    /// Add the unduplicated path into the SelectedPaths
    /// </summary>
    /// <param name="selectedPaths"></param>
    /// <param name="srcPath"></param>
    private void AddDistinctPath(Collection<string> selectedPaths, string srcPath)
    {
      // Keeps selectedPaths free of nested entries: an existing path found under srcPath is
      // replaced by srcPath, and srcPath is not added when an existing path already covers it.
      bool bAdd = true;
      for (int i = 0; i < selectedPaths.Count; i++)
      {
        if (selectedPaths[i] != srcPath)
        {
          // Example: with "C:\Music\a.mp3" in the list, adding "C:\Music" finds it contained and
          // not distinct, so the file entry is removed and "C:\Music" added. The loop steps back
          // after each removal.
          if (selectedPaths[i].Contains(srcPath) && !this.IsPathDistinct(selectedPaths[i], srcPath))
          {
            selectedPaths.RemoveAt(i);
            i--;
            if (selectedPaths.IndexOf(srcPath) < 0)
            {
              selectedPaths.Add(srcPath);
            }
            bAdd = false;
          }
          else if (srcPath.Contains(selectedPaths[i]) && !this.IsPathDistinct(srcPath, selectedPaths[i]))
          {
            bAdd = false;
          }
        }
      }
      if (bAdd && selectedPaths.IndexOf(srcPath) < 0)
      {
        selectedPaths.Add(srcPath);
      }

    }

    /// <summary>
    /// Splits both paths on backslashes, drops one trailing empty segment (so "C:\" becomes just
    /// "C:"), and compares pairs up to the shorter length. The flag is reset on every pass, so the
    /// last compared pair decides: equal segments give false. For "C:\Music\a.mp3" and "C:\Music"
    /// the last pair is Music and Music, so the result is false.
    /// </summary>
    private bool IsPathDistinct(string srcPath, string itemPath)
    {
      bool bisdistinct = true;
      List<string> srcList = srcPath.Trim().Split('\\').ToList();
      List<string> itemList = itemPath.Trim().Split('\\').ToList();

      if (string.IsNullOrEmpty(srcList[srcList.Count - 1]))
      {
        srcList.RemoveAt(srcList.Count - 1);
      }
      if (string.IsNullOrEmpty(itemList[itemList.Count - 1]))
      {
        itemList.RemoveAt(itemList.Count - 1);
      }

      int listcount = srcList.Count < itemList.Count ? srcList.Count : itemList.Count;
      for (int i = 0; i < listcount; i++)
      {
        bisdistinct = true;
        if (srcList[i] == itemList[i])
        {
          bisdistinct = false;
        }
      }

      return bisdistinct;
    }

    /// <summary>
    /// Returns false at once with no list, for a checked node, or for a root. Otherwise it gives
    /// true for an exact case-insensitive match and removes that entry, or null when the last saved
    /// path containing this one passed IsPathValid, or false. Saved paths that no longer exist are
    /// removed along the way.
    /// </summary>
    private bool? IsPathPresent(string itemPath)
    {
      try
      {
        if (ListViewItemInfo.srcPathList == null || IsChecked == true || Parent == null)
        {
          return false;
        }
        itemPath = itemPath.ToLower();
        // A bare drive such as "c:" gets a backslash, so it compares equal to a saved "c:\".
        if (itemPath.Length == 2 && (itemPath.LastIndexOf(":") == 1))
        {
          itemPath += "\\";
        }

        string srcPath = "";
        bool bCheck = false;

        for (int srcIndex = 0; ListViewItemInfo.srcPathList != null && srcIndex < ListViewItemInfo.srcPathList.Count; srcIndex++)
        {
          srcPath = ListViewItemInfo.srcPathList.ElementAt<string>(srcIndex).ToLower();
          if (srcPath == itemPath)
          {
            if (ListViewItemInfo.srcPathList != null && ListViewItemInfo.srcPathList.Count > 0)
            {
              ListViewItemInfo.srcPathList.RemoveAt(srcIndex);
              srcIndex--;
            }
            return true;
          }
          else if (srcPath.Contains(itemPath))
          {
            // to avoid the drive c: to match other's path which also contain the "c:" , such as "C:\ACER".
            // but if path are removed by this condition, it will result in double return message box
            if ((itemPath.Contains("\\") && srcPath != itemPath) || UserControlFilesExplorer.IsExpandNetWork) 
            {
              // If reading attributes fails for another system reason, the error is traced and the
              // entry is treated as a file with Normal attributes.
              FileAttributes srcPathAttribute = FileAttributes.Normal;
              try
              {
                srcPathAttribute = File.GetAttributes(srcPath);
              }
              catch (FileNotFoundException)
              {
                if (ListViewItemInfo.srcPathList != null && ListViewItemInfo.srcPathList.Count > 0)
                {
                  ListViewItemInfo.srcPathList.RemoveAt(srcIndex);
                  srcIndex--;
                }
                continue;
              }
              catch (DirectoryNotFoundException)
              {
                if (ListViewItemInfo.srcPathList != null && ListViewItemInfo.srcPathList.Count > 0)
                {
                  ListViewItemInfo.srcPathList.RemoveAt(srcIndex);
                  srcIndex--;
                }
                continue;
              }
              catch (System.SystemException e)
              {
                System.Diagnostics.Trace.WriteLine(e.ToString());
              }

              if ((((srcPathAttribute & FileAttributes.Directory) == FileAttributes.Directory) && !Directory.Exists(srcPath))
                  || (((srcPathAttribute & FileAttributes.Directory) != FileAttributes.Directory) && !File.Exists(srcPath)))
              {
                if (ListViewItemInfo.srcPathList != null && ListViewItemInfo.srcPathList.Count > 0)
                {
                  ListViewItemInfo.srcPathList.RemoveAt(srcIndex);
                  srcIndex--;
                }
                continue;
              }

              bool? distinctPath = IsPathValid(srcPath, itemPath, false);
              if (distinctPath == false)
              {
                bCheck = false;
              }
              else if (distinctPath == true)
              {
                bCheck = true;

                // A saved file not yet in SelectedFiles puts the list into inclusion mode, the
                // mode in which listed files are the checked ones.
                if ((((srcPathAttribute & FileAttributes.Directory) != FileAttributes.Directory) && SelectedFiles.IndexOf(srcPath) < 0))
                {
                  _containsSelected = true;
                }

                // if the files are not appear in Vista library, selectchanged event couldn't trigger, the progress bar just ignore it
                if (UpdateSelectedListViewItems(srcPath) && ListViewItemInfo.srcPathList != null && ListViewItemInfo.srcPathList.Count > 0)
                {
                  // The entry is consumed only when a row in the shared file list now carries its
                  // check.
                  ListViewItemInfo.srcPathList.RemoveAt(srcIndex);
                  srcIndex--;
                }
              }
              else
              {
                if (IsChecked != null)
                {
                  bCheck = false;
                  return null;
                }
              }
            }
          }
        }

        // to fix: refresh dialog, if file not exist, check box only check few files.  57803:backup selection is not retained
        if (bCheck)
        {
          return null;
        }

        return false;
      }
      finally
      {
        // The finally block runs on every return, so an emptied list becomes null, which the other
        // methods read as no list.
        if (ListViewItemInfo.srcPathList != null && ListViewItemInfo.srcPathList.Count == 0)
        {
          ListViewItemInfo.srcPathList = null;
        }
      }

    }

    /// <summary>
    /// Scans the shared file list for a row whose path equals filePath exactly. An unchecked or
    /// partly checked row is checked and true is returned; an already checked row also returns
    /// true, and no match returns false.
    /// </summary>
    private bool UpdateSelectedListViewItems(string filePath)
    {
      bool bRtn = false;

      if (SelectedListViewItems == null)
        return bRtn;

      for (int i = 0; i < SelectedListViewItems.Count; i++)
      {
        if (SelectedListViewItems.ElementAt<ListViewItemInfo>(i).DataSource.Path.Equals(filePath))
        {
          if (SelectedListViewItems.ElementAt<ListViewItemInfo>(i).IsChecked == false || SelectedListViewItems.ElementAt<ListViewItemInfo>(i).IsChecked == null)
          {
            SelectedListViewItems.ElementAt<ListViewItemInfo>(i).IsChecked = true;
            bRtn = true;
            break;
          }
        }

        // to fix 111291,676089: runtime after MP3 backup, in the box not all of the files are appear.
        if (SelectedListViewItems.ElementAt<ListViewItemInfo>(i).DataSource.Path.Equals(filePath))
        {
          if (SelectedListViewItems.ElementAt<ListViewItemInfo>(i).IsChecked == true)
          {
            bRtn = true;
            break;
          }
        }
      }

      return bRtn;
    }

    /// <summary>
    /// Posting the value of isChecked to their subitems
    /// </summary>
    /// <param name="treeViewItemInfo">Current item which item and subitems will set </param>
    /// <param name="isItemChecked">Check state of the current item</param>
    private void CheckDownwards(TreeViewItemInfo treeViewItemInfo, bool isItemChecked)
    {
      // Unloaded subtrees are left alone; when their children are created later, the constructor
      // gives them a full check from a fully checked parent.
      if (treeViewItemInfo.HasDummyItems)
      {
        return;
      }

      for (int i = 0; i < treeViewItemInfo.Items.Count; i++)
      {
        treeViewItemInfo.Items[i].IsChecked = isItemChecked;

        // if CHecked == null: it indicates the item is equal to null path,so we didnot need to
        // empty the selectedpath, just uncheck them
        if (isChecked != null && isChecked == false)
        {
          // Every recursive call runs on the same instance, so the isChecked tested above belongs
          // to the node that started the cascade; children's file lists are cleared only when that
          // node is unchecked.
          treeViewItemInfo.Items[i].SelectedFiles.Clear();
        }

        // A checked child switches to exclusion mode and an unchecked one to inclusion mode; a
        // null child keeps its mode.
        if (treeViewItemInfo.Items[i].IsChecked != null && treeViewItemInfo.Items[i].IsChecked == true)
        {
          treeViewItemInfo.Items[i]._containsSelected = false;
        }
        else if (treeViewItemInfo.Items[i].IsChecked != null && treeViewItemInfo.Items[i].IsChecked == false)
        {
          treeViewItemInfo.Items[i]._containsSelected = true;
        }

        // If the child is the selected folder, the shared file rows get the same mark.
        if (treeViewItemInfo.Items[i].IsSelected)
        {
          if (SelectedListViewItems != null)
          {
            for (int j = 0; j < SelectedListViewItems.Count; j++)
            {
              SelectedListViewItems[j].IsChecked = isItemChecked;
            }
          }
        }

        CheckDownwards(treeViewItemInfo.Items[i], isItemChecked);
      }
    }

    /// <summary>
    /// Recomputes each ancestor from the nearest up to the root, so every level reads its child's
    /// new mark; a selected desktop ancestor is also flagged through IsNeedUpdateDesktop.
    /// </summary>
    private void CheckUpwards(ListViewItemInfo treeViewItemInfo)
    {
      TreeViewItemInfo parent;
      for (parent = treeViewItemInfo.Parent; parent != null; parent = parent.Parent)
      {
        parent.UpdateCheckState();
        if (parent.IsSelected && parent.DataSource != null && parent.DataSource.Path.Equals(DesktopPath))
        {
          parent.IsNeedUpdateDesktop = true;
        }
      }
    }

    /// <summary>
    /// Update the new check state to the isChecked object
    /// </summary>
    private void UpdateCheckState()
    {
      // An unloaded node never counts as fully checked. Any child that is not true clears
      // bAllChecked, any true or null child sets bAnyChecked, and the loop stops once both are
      // known. Files then join in: full only if FilesCount equals SelectedFilesCount, any if at
      // least one file counts.
      bool bAllChecked = true;
      bool bAnyChecked = false;

      if (HasDummyItems)
      {
        bAllChecked = false;
      }
      else
      {
        for (int i = 0; i < Items.Count; ++i)
        {
          if (Items[i].IsChecked == false || Items[i].IsChecked == null)
          {
            bAllChecked = false;

            if (bAnyChecked)
            {
              break;
            }
          }

          if (Items[i].IsChecked == true || Items[i].IsChecked == null)
          {
            bAnyChecked = true;

            if (!bAllChecked)
            {
              break;
            }
          }
        }
      }

      // adjust bAllChecked
      bAllChecked = bAllChecked && (FilesCount == this.SelectedFilesCount);

      // to fix the following problem which is not expected in 58662 
      //while unprotect one folder, handle/procmon each folder. its parent folder's box present 2 style
      //while fist time setting up the "MP3" backup plan, all files under "music" box unchecked
      bAnyChecked = bAnyChecked || (this.SelectedFilesCount > 0);

      // Example: two true children and 3 of 3 files selected give true; one false child makes it
      // null; all children false with no selected files gives false.
      if (bAnyChecked == false)
      {
        IsChecked = false;
      }
      else if (bAllChecked)
      {
        IsChecked = true;
      }
      else
      {
        IsChecked = null;
      }
    }

    /// <summary>
    /// If the item check state is change by tick the checkbox itself not their 
    /// parent item, this function will be called to based up on the state posting 
    /// value of isChecked to their subitems
    /// </summary>
    protected override void IsCheckedPropertyChanged()
    {
      Mouse.OverrideCursor = Cursors.Wait;
      if (_isUpdatingCheckHierarchy == false)
      {
        _isUpdatingCheckHierarchy = true;

        // Only a true mark counts as checked for file rows and children; a null mark pushes false
        // down to them.
        bool bIsChecked = (isChecked != null && isChecked == true);
        if (isChecked != null && isChecked == false)
        {
          SelectedFiles.Clear();
        }

        // A checked folder switches to exclusion mode and an unchecked one to inclusion mode with
        // an empty list; a null mark keeps the current mode.
        if (IsChecked != null && IsChecked == true)
        {
          _containsSelected = false;
        }
        else if (IsChecked != null && IsChecked == false)
        {
          _containsSelected = true;
        }

        if (IsSelected)
        {
          if (SelectedListViewItems != null)
          {
            for (int j = 0; j < SelectedListViewItems.Count; j++)
            {
              SelectedListViewItems[j].IsChecked = bIsChecked;
            }
          }
        }

        // Children are updated before ancestors are recomputed, because UpdateCheckState reads the
        // children's marks.
        CheckDownwards(this, bIsChecked);

        _bLinkItemChecked = false;

        CheckUpwards(this);

        _isUpdatingCheckHierarchy = false; ;
      }

      // Runs when the flag is set, which the loop below does just before pushing this mark to a
      // twin. The ancestor refresh is skipped when checkedItemInfo is one of this node's
      // ancestors.
      if (_bLinkItemChecked)
      {
        TreeViewItemInfo parent = Parent;

        bool bBreak = false;
        for (; parent != null; parent = parent.Parent)
        {
          if (parent == checkedItemInfo)
          {
            bBreak = true;
            break;
          }
        }
        if (!bBreak)
        {
          CheckUpwards(this);
        }
      }

      // Each twin gets the same mark, and the flag is set only around that assignment.
      for (int i = 0; i < LinkedItems.Count; i++)
      {
        _bLinkItemChecked = true;
        LinkedItems[i].IsChecked = isChecked;
        _bLinkItemChecked = false;
      }
      Mouse.OverrideCursor = null;
    }
  }
}
