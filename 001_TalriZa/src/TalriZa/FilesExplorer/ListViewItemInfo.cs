/*
 * Wraps one data source as a checkable list entry that raises property-change notifications for
 * binding, and keeps its check state in step with its parent tree node and a shared list of source
 * paths. Setting IsChecked updates the data source's selection flag, prunes SourcePathList through
 * RemoveSourcePathListItems and IsPathValid, reports file checks to the parent through
 * IsCheckedPropertyChanged, and may deselect and reselect a desktop ancestor. The static counters
 * and flags are shared by every instance, so a change on one item shapes how later changes on any
 * item are handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;

namespace TalriZa.FilesExplorer
{
    class ListViewItemInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Counts check transitions since the last reset; the transition that brings it to 1
        /// records its item in checkedItemInfo.
        /// </summary>
        public static int checkCount = 0;
        /// <summary>
        /// Only this item runs the desktop refresh and resets checkCount at the end of the
        /// IsChecked setter.
        /// </summary>
        public static ListViewItemInfo checkedItemInfo = null;
        /// <summary>
        /// True only while a desktop ancestor is being deselected and reselected inside the
        /// IsChecked setter.
        /// </summary>
        public static bool IsRefreshing = false;
        /// <summary>
        /// While true, unchecking an item skips the pruning of SourcePathList.
        /// </summary>
        public static bool IsTempUnCheck = false;
        private Visibility _visibility;  // property setter must assigned to this variable
        public bool IsNeedUpdateDesktop = false;
        private PropertyChangedEventHandler propertyChangedHandler;
      

        public ListViewItemInfo()
        {
        }
        /// <summary>
        /// Enabled comes from the data source's IsFileSystem or blibrary flag, but a path starting
        /// with a colon forces it off; an empty path leaves ToolTip null. A null data source leaves
        /// IsEnabled false and ToolTip null.
        /// </summary>
        public ListViewItemInfo(TreeViewItemInfo treeViewInfoParent, DataSourceBase dataSource)
        {

            Parent = treeViewInfoParent;
            if (dataSource != null)
            {
                IsEnabled = dataSource.IsFileSystem || dataSource.blibrary;
                if (dataSource.Path.StartsWith(":"))
                {
                    IsEnabled = false;
                }
                ToolTip = string.IsNullOrEmpty(dataSource.Path) ? null : dataSource.Path;
            }

            DataSource = dataSource;
        }

        public static bool ShowSelectedOnly { get; set; }


        /// <summary>
        /// Gets/sets whether this TreeViewItem 
        /// is visible in the TreeView
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                // A collapsed data source overrides the stored value, so the item reports
                // Collapsed whatever was assigned.
                if (DataSource.IsVisible == Visibility.Collapsed)
                    return Visibility.Collapsed;

                return _visibility;
                
            }
            set 
            {
                // The setter compares only against the stored field, so a notification can fire
                // even while the getter keeps returning Collapsed.
                if (_visibility != value)
                {
                    _visibility = value;
                    FirePropertyChange("Visibility");
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent TreeViewItemInfo (container) of this info
        /// </summary>
        public TreeViewItemInfo Parent { get; set; }

        public DataSourceBase DataSource { get; set; }

        /// <summary>
        /// Return the DisplayName as the text for this TreeViewItem
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.DataSource.DisplayName;
        }

        /// <summary>
        /// Gets/sets this TreeViewItemInfo's text tooltip.
        /// </summary>
        public virtual string ToolTip { get; set; }


        /// <summary>
        /// Holds three states: true, false and null.
        /// </summary>
        protected bool? isChecked = false;
        public bool? IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Counts false to true, true to false and null to true, compared against the value
                // before assignment; moves into null and false-from-null are not counted.
                if (((value == true) && (IsChecked == false))
               || ((value == false) && (IsChecked == true))
               || (value == true && IsChecked == null))
                {
                    checkCount++;
                    if (checkCount == 1)
                        checkedItemInfo = this;
                }

                if (value != isChecked)
                {
                    if (value == true)
                    {
                        this.DataSource.IsItemSelected = true;
                    }
                    else if (value == false)
                    {
                        this.DataSource.IsItemSelected = false;
                    }

                    // Runs before the field changes, so RemoveSourcePathListItems picks its rule
                    // from the old state, true or null.
                    if ((isChecked == null || isChecked == true) && value == false && !IsTempUnCheck)
                        RemoveSourcePathListItems();

                    isChecked = value;
                    // The parent is told before PropertyChanged fires; both see the new value.
                    IsCheckedPropertyChanged();
                    FirePropertyChange("IsChecked");

                    // Only the item that started the current chain gets here, so nested changes
                    // made through the parent neither repeat the refresh nor reset the counter
                    // early.
                    if (this == checkedItemInfo)
                    {
                        if (this.DataSource != null && this.DataSource.IsFolder)   // for desktop check
                        {
                            // Every ancestor is checked; one that is selected, flagged for a
                            // desktop update and whose path equals DesktopPath under a
                            // case-sensitive compare is toggled off and on with IsRefreshing
                            // raised, then its flag is cleared so it happens once. checkedItemInfo
                            // is cleared first so setter calls made during the toggle do not take
                            // this branch.
                            for (TreeViewItemInfo p = this.Parent; p != null; p = p.Parent)
                            {
                                if (p.IsSelected && p.IsNeedUpdateDesktop && string.Compare(p.DataSource.Path, TreeViewItemInfo.DesktopPath) == 0)
                                {
                                    checkedItemInfo = null;
                                    IsRefreshing = true;
                                    p.IsSelected = false;
                                    p.IsSelected = true;
                                    IsRefreshing = false;
                                    p.IsNeedUpdateDesktop = false;
                                }
                            }
                        }
                        // Lets the next counted transition become the new checkedItemInfo.
                        checkCount = 0;
                    }
                }
            }

        }

        public bool IsEnabled { get; set; }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Combines the new handler with a snapshot and publishes it with CompareExchange,
            // retrying if another thread replaced the delegate in between, so no subscription is
            // lost.
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {

                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);

                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler2);

                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the chain unchanged.
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {

                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);

                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler2);

                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }
        /// <summary>
        /// Shared by all items; RemoveSourcePathListItems sets it to null once it empties.
        /// </summary>
        public static Collection<string> srcPathList = null;

        public static Collection<string> SourcePathList
        {
            get
            {
                // Creates an empty collection on first read, so this getter never returns null
                // even after the list was reset.
                if (srcPathList == null)
                    srcPathList = new Collection<string>();

                return srcPathList;
            }
            set
            {
                if (value != srcPathList)
                {
                    srcPathList = value;
                }
            }

        }

        /// <summary>
        /// Removes entries that relate to this item's path, choosing the rule from the state before
        /// the change. Each removal steps i back so the entry that slides into position i is not
        /// skipped.
        /// </summary>
        private void RemoveSourcePathListItems()
        {
            if (srcPathList == null)
                return;

            string srcPath = "";

            for (int i = 0; i < srcPathList.Count; i++)
            {
                srcPath = srcPathList.ElementAt(i);
              
                // A checked item drops an exact match of its own path at once.
                if (isChecked == true && srcPath == this.DataSource.Path)
                {
                    //remove item
                    srcPathList.RemoveAt(i);
                    i--;
                }
                else if (isChecked == true && this.DataSource.Path.Contains(srcPath) && srcPath.Contains("\\")  
                    && srcPath != this.DataSource.Path)
                {
                    // The item's path contains a backslash-bearing source path: its segments are
                    // tested against that source path, and only a true result removes the entry.
                    if (IsPathValid(this.DataSource.Path, srcPath, true) == true)
                    {
                        srcPathList.RemoveAt(i);
                        i--;
                    }
                }
                else if (isChecked == null && srcPath.Contains(this.DataSource.Path) && this.DataSource.Path.Contains("\\")  
                    && srcPath != this.DataSource.Path)
                {
                    // IsPathValid can itself remove srcPath through CheckPartiallySelectedFile, so
                    // RemoveAt runs only when the count is unchanged; i steps back either way.
                    int countBefore = srcPathList.Count;
                    if (IsPathValid(srcPath, this.DataSource.Path, true) == true)
                    {
                        if (srcPathList.Count == countBefore)
                            srcPathList.RemoveAt(i);
                        i--;
                    }
                }
                else if (isChecked == true && srcPath.Contains(this.DataSource.Path) && this.DataSource.Path.Contains("\\")  
                    && srcPath != this.DataSource.Path)
                {
                    // Same prefix test for a checked item whose path lies inside the source path,
                    // without the count guard.
                    if (IsPathValid(srcPath, this.DataSource.Path, true) == true)
                    {
                        srcPathList.RemoveAt(i);
                        i--;
                    }
                }

            }

            // An emptied list becomes null, so later calls return at once until SourcePathList is
            // read or assigned again.
            if (srcPathList.Count == 0)
                srcPathList = null;
        }
        

        /// <summary>
        /// Shared re-entry guard used by IsCheckedPropertyChanged.
        /// </summary>
        protected static bool _isUpdatingCheckHierarchy = false;
        protected static bool _bLinkItemChecked = false;
        /// <summary>
        /// With a null flag, checks the first selected list item whose lower-cased path equals
        /// srcPath and drops srcPath from the shared list; srcPath is compared as given, so only a
        /// lower-case srcPath can match.
        /// </summary>
        protected void CheckPartiallySelectedFile(bool? bIsValid, string srcPath)
        {          
            if (bIsValid == null)
            {
                if (TreeViewItemInfo.SelectedListViewItems != null)
                {
                    for (int i = 0; i < TreeViewItemInfo.SelectedListViewItems.Count; i++)
                    {
                        if (string.Compare(TreeViewItemInfo.SelectedListViewItems[i].DataSource.Path.ToLower(), srcPath) == 0)
                        {
                            TreeViewItemInfo.SelectedListViewItems[i].IsChecked = true;
                            srcPathList.Remove(srcPath);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false unless each backslash segment of itemPath, ignoring one empty trailing
        /// segment, equals the segment at the same place in srcPath. With network expansion on, the
        /// first two characters of srcPath are cut before splitting.
        /// </summary>
        protected bool? IsPathValid(string srcPath, string itemPath, bool bDelete)
        {           
            if (string.IsNullOrEmpty(srcPath) || string.IsNullOrEmpty(itemPath))
                return false;
            bool? bIsValid = true;
            string srcNWPath = string.Empty;

            if (UserControlFilesExplorer.IsExpandNetWork)
                srcNWPath = srcPath.Substring(2);           

            string[] srcPathArray = UserControlFilesExplorer.IsExpandNetWork ? srcNWPath.Split('\\') : srcPath.Trim().Split('\\');
         
            string[] treeViewArray = itemPath.Trim().Split('\\');
            int j = string.IsNullOrEmpty(treeViewArray[treeViewArray.Length - 1]) ? treeViewArray.Length - 1 : treeViewArray.Length;
            // A whitespace-only itemPath trims to one empty segment, leaving j at 0, which is
            // rejected.
            if (j == 0)
                bIsValid = false;
            for (int i = 0; i < j ; i++)
            {
                if (srcPathArray[i] != treeViewArray[i])
                {
                    bIsValid = false;
                    break;
                }
            }

            if (bIsValid == true)
            {
                // On a match, srcPath one segment longer goes to CheckPartiallySelectedFile and
                // deeper paths give null. Example: itemPath "C:\A\" gives j = 2; "C:\A\b.txt" has
                // 3 segments and is checked, "C:\A\B\c.txt" has 4 and returns null.
                if ((srcPathArray.Length - 1) == j)
                    CheckPartiallySelectedFile(null, srcPath);
                else if ((srcPathArray.Length - 1) > j)
                    return null;
            }
            return bIsValid;
        }  

        protected void FirePropertyChange(string strProperty)
        {
            // Raises on the calling thread; with no subscribers nothing happens.
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, new PropertyChangedEventArgs(strProperty));
            }
        }

        protected virtual void IsCheckedPropertyChanged()
        {
            // For a non-folder item with a parent, passes the new state and path to the parent;
            // the shared guard stops check changes made during that call from reporting again.
            if (!_isUpdatingCheckHierarchy)
            {
                _isUpdatingCheckHierarchy = true;
                if (Parent != null && !this.DataSource.IsFolder)    // for file check
                    Parent.ListView_SelectionChanged(isChecked, this.DataSource.Path);
                _isUpdatingCheckHierarchy = false;
            }
        }
    }
}
