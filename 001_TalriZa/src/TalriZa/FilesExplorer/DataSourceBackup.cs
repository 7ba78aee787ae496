/*
 * Wraps one item of a backup, taken from the NBEngineLib COM library, as a DataSourceBase node for
 * the file explorer, and reads its type, size, date, path and visibility straight from the item's
 * properties. The constructors and Initialization sort the item into backup root, folder or file
 * by testing for a parent and for the directory attribute, then pass an extension and attributes
 * to LoadFileInfo and set DisplayName. Children are reached by asking for CHILD to get the first
 * child, then NEXT for each sibling in turn. GetSubItems resets the child cursor and the page
 * counter, which GetPage, NextPageExists and PrevPageExists then share, so GetSubItems has to run
 * before any paging. SearchFileItem walks the whole tree below the item and adds matches to lst,
 * while FillFilePaths collects the paths of direct file children only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO;
using System.Collections.ObjectModel;
using NBEngineLib;
using TalriZa.Common;

namespace TalriZa.FilesExplorer
{
	public class DataSourceBackup : DataSourceBase, IDisposable
	{
		/// <summary>
		/// The COM item this node wraps; while it is null, most properties return defaults (false,
		/// 0, "" or null). Dispose releases it.
		/// </summary>
		private IFileBackupItem    _backupItem;
		private bool				_isItemSelected;
		/// <summary>
		/// Once set true, GetSubItems returns null for this node.
		/// </summary>
		private bool				_isTemporaryNode;
		/// <summary>
		/// Folder-or-file filter stored by GetSubItems, so that every later GetPage call, forward
		/// or back, keeps the same kind of child.
		/// </summary>
		private bool				_getFolders;
        /// <summary>
        /// Paging cursor holding the next sibling GetPage will read; null means the chain is used
        /// up, and NextPageExists reports exactly that.
        /// </summary>
        private IFileBackupItem   fileBackupItemChild;

        public override bool HasSubFolder
        {
            get
            {
                if (_backupItem == null) return false;
                return ((bool)_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_HASCHILD));
            }
        }

        public override bool IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }
        
        public override bool IsTemporaryNode
        {
            get { return _isTemporaryNode; }
            set
            {
                _isTemporaryNode = value;
                // Setting it to false leaves DisplayName as it was.
                if (_isTemporaryNode) DisplayName = UtilityFunctions.LoadString("IDS_NO_BACKUP_SELECTED");
            }
        }

        public override bool IsFileSystem
        {
            get { return true; }
        }

        public override bool IsFolder
        {
            get
            {
                if (_backupItem == null) return false;
                // The attribute bits are masked with the Directory flag and any nonzero result
                // means folder; for example ReadOnly|Directory (0x11) & 0x10 gives 0x10, so the
                // item is a folder.
                return (((uint)_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ATTRIBUTES) & (uint)System.IO.FileAttributes.Directory) > 0);
            }
        }

        public override Visibility IsVisible
        {
            get
            {
                if (_backupItem != null)
                {
                    //hide failed items
                    bool backupFailed = (bool)_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_BACKUPFAILED);
                    // Items whose backup failed are collapsed; GetPage and SearchFileItem check
                    // this value so such items are left out of pages and search results.
                    if (backupFailed) return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public override string Path
        {
            get 
            {
                if (_backupItem == null) return ""; 
                // The as cast gives null rather than throwing when the property is not a string.
                return _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH) as String;
            }
        }

        public override SpecialFolderType SpecialFolderType
        {
            get { return SpecialFolderType.None; }
        }

        public override long Size
        {
            get
            {
                if (_backupItem == null) return 0;
                return (long)_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ACTUALSIZE);
            }
        }

        public override DateTime? Modified
        {
            get
            {
                if (_backupItem == null) return null;
                // Null only when no item is attached; otherwise the property is unboxed to
                // DateTime.
                return (DateTime)_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_MODIFIEDDATE);
            }
        }
        
        public override int FilesCount
        {
            get
            {
                // Files report 0 without asking the item; Convert.ToInt32 accepts whatever numeric
                // type the property comes back as, where a direct unboxing cast would need the
                // exact type.
                if (IsFolder == false || _backupItem == null) return 0; 
                return Convert.ToInt32(_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_FILESCOUNT));
            }
        }
        
        public override int FoldersCount
        {
            get
            {
                if (IsFolder == false || _backupItem == null) return 0; 
                return Convert.ToInt32(_backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_FOLDERSCOUNT));
            }
        }

        /// <summary>
        /// SearchFileItem appends matches here and nothing in this class clears the collection, so
        /// a second search adds to the results of the first.
        /// </summary>
        private ObservableCollection<DataSourceBase> _lst = new ObservableCollection<DataSourceBase>();

        /// <summary>
        /// The files SearchFileItem found.
        /// </summary>
        public ObservableCollection<DataSourceBase> lst
        {
            get { return _lst; }
        }

        public enum FileType
        {
            None = 0,
            Image = 1,
            Video = 2,
            Audio = 3,
        }

        public enum WorkerStat
        {
            Init = 0,
            Working = 1,
            Finished = 2,
        }

		/// <summary>
		/// Leaves _backupItem null; an item is attached later through Initialization, and until
		/// then the properties return their defaults.
		/// </summary>
		public DataSourceBackup()
		{
		}

        /// <summary>
        /// Releases only this node's own item; the DataSourceBackup wrappers created for children
        /// in GetPage, SearchFileItem and FillFilePaths hold their own items and are not touched
        /// here.
        /// </summary>
        public void Dispose()
        {
            UtilityFunctions.DisposeCOMObject(_backupItem);
            _backupItem = null;
        }

        /// <summary>
        /// Sorts the item in the same way as the constructors, but accepts null and swallows any
        /// exception from GetExtension, not only ArgumentException.
        /// </summary>
        public void Initialization(IFileBackupItem fileBackupItem)
        {
            _backupItem   = fileBackupItem;

            // With a null item, neither the file info nor DisplayName is set.
            if (_backupItem == null) return;

            string winName = _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME) as String;
            string extension = String.Empty;
            try
            {
                // For a name such as "report.docx" this gives ".docx"; a name without a dot gives
                // an empty string.
                extension = System.IO.Path.GetExtension(winName);
            }
            catch (ArgumentException) { }
            catch (Exception) { }

            System.IO.FileAttributes attributes = System.IO.FileAttributes.Normal;
            // A missing parent marks the backup root, which gets the ".nbi" extension; a folder
            // instead passes its full path together with the Directory attribute, and a plain file
            // keeps the extension of its name.
            IFileBackupItem fileBackupItemParent = _backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_PARENT);
            //fileBackupItem is the root fileBackupItem
            if (fileBackupItemParent == null)
            {
                extension = ".nbi";
                attributes = FileAttributes.Normal;
            }
            else if (IsFolder)
            {
                extension = _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH) as String;
                attributes = FileAttributes.Directory;
            }
            // The parent is needed only for the null test, so it is released at once.
            UtilityFunctions.DisposeCOMObject(fileBackupItemParent);
            fileBackupItemParent = null;

            LoadFileInfo(extension, attributes);

            //set the display name of the item
            DisplayName = winName;
        }

        /// <summary>
        /// Needs a non-null item, because its properties are read without a check; only
        /// ArgumentException from GetExtension is caught here.
        /// </summary>
        public DataSourceBackup(IFileBackupItem fileBackupItem)
		{
			_backupItem = fileBackupItem;

            string winName = _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME) as String;
            string extension = String.Empty;
            try
            {
                extension = System.IO.Path.GetExtension(winName);
            }
            catch (ArgumentException) { }

            System.IO.FileAttributes attributes = System.IO.FileAttributes.Normal;
            IFileBackupItem fileBackupItemParent = _backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_PARENT);
            //fileBackupItem is the root fileBackupItem
            if (fileBackupItemParent == null)
            {
                extension = ".nbi";
                attributes = FileAttributes.Normal;
            }
            else if (IsFolder)
            {
                extension = _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH) as String;
                attributes = FileAttributes.Directory;
            }
            UtilityFunctions.DisposeCOMObject(fileBackupItemParent);
            fileBackupItemParent = null;
                                 
            LoadFileInfo(extension, attributes);

            //set the display name of the item
            DisplayName = winName;
		}

        /// <summary>
        /// Sorts the item like the single-argument constructor, then swaps the name for a localized
        /// label: online storage media take priority over the smart-backup type, and every other
        /// case keeps the item's name.
        /// </summary>
        public DataSourceBackup(IFileBackupItem fileBackupItem, NBBackupType nbBackupType, Medium_Type eMediaType)
        {
            _backupItem = fileBackupItem;

            string winName = _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME) as String;
            string extension = String.Empty;
            try
            {
                extension = System.IO.Path.GetExtension(winName);
            }
            catch (ArgumentException) { }

            System.IO.FileAttributes attributes = System.IO.FileAttributes.Normal;
            IFileBackupItem fileBackupItemParent = _backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_PARENT);
            //fileBackupItem is the root fileBackupItem
            if (fileBackupItemParent == null)
            {
                extension = ".nbi";
                attributes = FileAttributes.Normal;
            }
            else if (IsFolder)
            {
                extension = _backupItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH) as String;
                attributes = FileAttributes.Directory;
            }
            UtilityFunctions.DisposeCOMObject(fileBackupItemParent);
            fileBackupItemParent = null;

            LoadFileInfo(extension, attributes);

            //set the display name of the item
            if (eMediaType == Medium_Type.eOnlineStorage) 
            {
                DisplayName = UtilityFunctions.LoadString("IDS_ONLINEAUTOBACKUP");
            }
            else if (nbBackupType == NBBackupType.eFileSmartBackup) 
            {
                DisplayName = UtilityFunctions.LoadString("IDS_LOCALAUTOBACKUP");
            }
            else DisplayName = winName;
        }

		public override List<DataSourceBase> GetSubItems(bool getFolders)
		{
            // A temporary node returns null rather than an empty list, so callers have to check
            // for null.
            if (IsTemporaryNode) return null;

            _getFolders = getFolders ;
            // Points the cursor at the first child, so paging starts again from the top.
            fileBackupItemChild = _backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem;

            // Starting at -1 means the first forward GetPage leaves pageNo at 0, which
            // PrevPageExists treats as having no earlier page.
            pageNo = -1;
            //getFolders is true: navigator mode
            return  GetPage(true, getFolders ? int.MaxValue : PAGE_SIZE);
		}
        
		/// <summary>
		/// Index of the page most recently returned, counting from 0.
		/// </summary>
		private int pageNo = -1;
        
        /// <summary>
        /// Moving forward continues from the current cursor; moving back first rebuilds the cursor
        /// as the comment below explains, and both directions then collect the same way.
        /// </summary>
        protected override List<DataSourceBase> GetPage(bool getNextPage, int pageSize)
        {
            List<DataSourceBase> items = new List<DataSourceBase>();

            if (!getNextPage)
            {
                fileBackupItemChild = _backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem;
                // When stepping back, the child cursor is rebuilt from the first child and walked
                // forward, because the chain only offers NEXT links. pageNo was already advanced
                // past the page now shown, so (pageNo - 1) * PAGE_SIZE visible matches are skipped;
                // with PAGE_SIZE 50 and pageNo 3 that is 100. Hidden and filtered siblings are
                // passed over without being counted, as pages are filled with visible matches only.
                int pagesCount = (pageNo - 1) * PAGE_SIZE;
                int skipped = 0;
                while (fileBackupItemChild != null && skipped < pagesCount)
                {
                    DataSourceBackup skippedItem = new DataSourceBackup(fileBackupItemChild);
                    if (skippedItem.IsVisible == Visibility.Visible && skippedItem.IsFolder == _getFolders)
                        skipped++;
                    fileBackupItemChild = fileBackupItemChild.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
                }
            }

            // Each sibling is wrapped and kept only if it is visible and matches the folder
            // filter; the loop stops at pageSize matches or at the end of the chain and leaves the
            // cursor on the first unread sibling. With 120 matching files and PAGE_SIZE 50, the
            // pages hold 50, 50 and 20.
            while (fileBackupItemChild != null && items.Count < pageSize)
            {
                DataSourceBackup item = new DataSourceBackup(fileBackupItemChild);
                if (item.IsVisible == Visibility.Visible)
                {
                    if (_getFolders && item.IsFolder)
                        items.Add(item);
                    else if (!_getFolders && !item.IsFolder)
                        items.Add(item);
                }
                fileBackupItemChild = fileBackupItemChild.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
            }

            //count++ if NEXT, or count-- if PREP
            pageNo += (getNextPage) ? 1 : -1;

            return items;
        }

		public override bool NextPageExists
		{
            // True whenever the cursor still holds a sibling, even if every sibling left is hidden
            // or of the other kind, in which case the next page comes back empty.
            get { return (fileBackupItemChild == null) ? false : true; }
		}

		public override bool PrevPageExists
		{
            // False both before the first page (-1) and on the first page (0).
            get { return (pageNo <= 0) ? false : true; }
		}

        /// <summary>
        /// Adds to lst every file of the backup below this item whose name holds the search word
        /// (case-insensitive); failed items are left out.
        /// </summary>
        public void SearchFileItem(string searchWord)
        {
            // A null item or an empty or null word adds nothing to lst.
            if (_backupItem == null || string.IsNullOrEmpty(searchWord))
            {
                return;
            }
            try
            {
                // The word is lowered once here so the recursive walk only lowers item names; a
                // COMException ends the search quietly and keeps whatever matches were found
                // before it.
                SearchFileItem(_backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem, searchWord.ToLower());
            }
            catch (COMException) { }
        }

        private void SearchFileItem(IFileBackupItem fileBackupItem, string searchWord)
        {
            // Depth-first walk: the children of each folder are searched before its next sibling,
            // and folders themselves are never added even when their names match.
            while (fileBackupItem != null)
            {
                DataSourceBackup item = new DataSourceBackup(fileBackupItem);
                // Folder visibility is not checked, so the children of a failed folder are still
                // searched.
                if (item.IsFolder)
                {
                    SearchFileItem(fileBackupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem, searchWord);
                }
                else if (item.IsVisible == Visibility.Visible && item.DisplayName != null && item.DisplayName.ToLower().Contains(searchWord))
                {
                    _lst.Add(item);
                }
                fileBackupItem = fileBackupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
            }
        }

        /// <summary>
        /// Looks only at direct children and skips folders, with no recursion. A COMException stops
        /// the walk and keeps the paths added so far, but the item must be attached, since a
        /// NullReferenceException is not caught.
        /// </summary>
        public override  void FillFilePaths(Collection<String> pathsList, Collection<String> excludeList)
        {
            try
            {
                IFileBackupItem fileBackupItemChild = _backupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem;
                while (fileBackupItemChild != null)
                {
                    DataSourceBackup childItem = new DataSourceBackup(fileBackupItemChild);
                    if (childItem.IsFolder == false)
                    {
                        Boolean bExclude = false;
                        // Strings compared with == match by exact ordinal value, so "C:\A.txt" and
                        // "c:\a.txt" count as different paths.
                        for (int i = 0; i < excludeList.Count; i++)
                        {
                            if (excludeList[i] == childItem.Path)
                            {
                                bExclude = true;
                            }
                        }
                        if (bExclude == false)
                        {
                            Boolean IsPath = false;
                            for (int i = 0; i < pathsList.Count; i++)
                            {
                                if (pathsList[i] == childItem.Path)
                                {
                                    IsPath = true;
                                }
                            }
                            // The duplicate check stops a path from being added twice when the
                            // same list is filled from several nodes.
                            if (IsPath == false)
                            {
                                pathsList.Add(childItem.Path);
                            }
                        }
                    }
                    fileBackupItemChild = fileBackupItemChild.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
                }
            }
            catch (COMException) { }
        }
	}
}
