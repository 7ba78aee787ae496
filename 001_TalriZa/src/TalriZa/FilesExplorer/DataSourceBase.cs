using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using TalriZa.WindowsAPI;

namespace TalriZa.FilesExplorer
{
    /// <summary>
    /// An item of the explorer tree and list (TreeViewItemInfo, ListViewItemInfo): a shell item
    /// (DataSourceShell) or an item of a backup (DataSourceBackup). The sub-items of a folder are
    /// read page by page, PAGE_SIZE items a page.
    /// </summary>
    public abstract class DataSourceBase : INotifyPropertyChanged
    {
        public const int PAGE_SIZE = 50;

        /// <summary>
        /// SHGFI_PIDL: the path argument of SHGetFileInfo is an absolute item id list.
        /// </summary>
        private const uint SHGFI_PIDL = 0x000000008;

        /// <summary>
        /// Set for a Windows library, whose sub-items are its folders.
        /// </summary>
        public bool blibrary { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The kind of the item as the shell names it, e.g. "Text Document".
        /// </summary>
        public string TypeName { get; private set; }

        public abstract bool HasSubFolder { get; }

        public abstract bool IsItemSelected { get; set; }

        public abstract bool IsTemporaryNode { get; set; }

        public abstract bool IsFileSystem { get; }

        public abstract bool IsFolder { get; }

        public abstract Visibility IsVisible { get; }

        public abstract string Path { get; }

        public abstract SpecialFolderType SpecialFolderType { get; }

        public abstract long Size { get; }

        public abstract DateTime? Modified { get; }

        public abstract int FilesCount { get; }

        public abstract int FoldersCount { get; }

        public abstract bool NextPageExists { get; }

        public abstract bool PrevPageExists { get; }

        /// <summary>
        /// Folders only (navigator) or the first page of the files (content view).
        /// </summary>
        public abstract List<DataSourceBase> GetSubItems(bool getFolders);

        protected abstract List<DataSourceBase> GetPage(bool getNextPage, int pageSize);

        public abstract void FillFilePaths(Collection<string> pathsList, Collection<string> excludeList);

        public List<DataSourceBase> GetNextPage()
        {
            return GetPage(true, PAGE_SIZE);
        }

        public List<DataSourceBase> GetPrevPage()
        {
            return GetPage(false, PAGE_SIZE);
        }

        /// <summary>
        /// The type name of a path or of an extension (a name that does not exist gets the type of
        /// its kind, given by the attributes).
        /// </summary>
        protected void LoadFileInfo(string path, FileAttributes attributes)
        {
            string typeName;
            ZennoRo.CommonProvider.LoadFileInfo(path, attributes, out typeName);
            TypeName = typeName;
        }

        /// <summary>
        /// Display name and type name of a shell item.
        /// </summary>
        protected void LoadFileInfo(IntPtr pidl)
        {
            if (pidl == IntPtr.Zero)
            {
                return;
            }
            ShellAPI.SHFILEINFO info = new ShellAPI.SHFILEINFO();
            ShellAPI.SHGFI flags = ShellAPI.SHGFI.SHGFI_DISPLAYNAME | ShellAPI.SHGFI.SHGFI_TYPENAME | (ShellAPI.SHGFI)SHGFI_PIDL;
            if (SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), flags) != IntPtr.Zero)
            {
                DisplayName = info.szDisplayName;
                TypeName = info.szTypeName;
            }
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref ShellAPI.SHFILEINFO psfi, uint cbFileInfo, ShellAPI.SHGFI uFlags);

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
