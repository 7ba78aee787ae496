using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using TalriZa.FilesExplorer;

namespace TalriZa.Common.Helpers
{
    /// <summary>
    /// A copy of what a DataSourceBackup shows (name, path, size, dates, counts), taken when it is
    /// made, so the search result stays valid after the backup item's COM object is released. It
    /// has no sub-items.
    /// </summary>
    public class DataSourceBackupData : DataSourceBase
    {
        private readonly bool isFileSystem;
        private readonly bool isFolder;
        private readonly Visibility isVisible;
        private readonly string path;
        private readonly SpecialFolderType specialFolderType;
        private readonly long size;
        private readonly DateTime? modified;
        private readonly int filesCount;
        private readonly int foldersCount;
        private bool isItemSelected;
        private bool isTemporaryNode;

        public DataSourceBackupData(DataSourceBackup dataSourceBackup)
        {
            DisplayName = dataSourceBackup.DisplayName;
            isFileSystem = dataSourceBackup.IsFileSystem;
            isFolder = dataSourceBackup.IsFolder;
            isVisible = dataSourceBackup.IsVisible;
            path = dataSourceBackup.Path;
            specialFolderType = dataSourceBackup.SpecialFolderType;
            size = dataSourceBackup.Size;
            modified = dataSourceBackup.Modified;
            filesCount = dataSourceBackup.FilesCount;
            foldersCount = dataSourceBackup.FoldersCount;
            isItemSelected = dataSourceBackup.IsItemSelected;

            // The type name comes from the path for a folder and from the extension for a file,
            // as for the backup item.
            string extension = string.Empty;
            try
            {
                extension = System.IO.Path.GetExtension(DisplayName);
            }
            catch (ArgumentException) { }
            LoadFileInfo(isFolder ? path : extension, isFolder ? FileAttributes.Directory : FileAttributes.Normal);
        }

        public override bool HasSubFolder
        {
            get { return false; }
        }

        public override bool IsItemSelected
        {
            get { return isItemSelected; }
            set
            {
                isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        public override bool IsTemporaryNode
        {
            get { return isTemporaryNode; }
            set { isTemporaryNode = value; }
        }

        public override bool IsFileSystem
        {
            get { return isFileSystem; }
        }

        public override bool IsFolder
        {
            get { return isFolder; }
        }

        public override Visibility IsVisible
        {
            get { return isVisible; }
        }

        public override string Path
        {
            get { return path; }
        }

        public override SpecialFolderType SpecialFolderType
        {
            get { return specialFolderType; }
        }

        public override long Size
        {
            get { return size; }
        }

        public override DateTime? Modified
        {
            get { return modified; }
        }

        public override int FilesCount
        {
            get { return filesCount; }
        }

        public override int FoldersCount
        {
            get { return foldersCount; }
        }

        public override bool NextPageExists
        {
            get { return false; }
        }

        public override bool PrevPageExists
        {
            get { return false; }
        }

        public override List<DataSourceBase> GetSubItems(bool getFolders)
        {
            return new List<DataSourceBase>();
        }

        protected override List<DataSourceBase> GetPage(bool getNextPage, int pageSize)
        {
            return new List<DataSourceBase>();
        }

        /// <summary>
        /// The copy has no sub-items, so no path is added.
        /// </summary>
        public override void FillFilePaths(Collection<string> pathsList, Collection<string> excludeList)
        {
        }
    }
}
