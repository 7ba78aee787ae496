/*
 * Contract for a tree of file-system entries whose Host is the explorer control. Callers fill it
 * through InitTree or AddData, narrow it with drive, keyword and path filters, and read or change
 * the selected path and the checked entries by path. The tree reports changes back through three
 * events: chosen path, selected data and checked item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ZennoRo.Model;

namespace ZennoRo
{   
    /// <summary>
    /// FileTreeView interface.
    /// </summary>
    public interface IFileTree
    {
        bool IsTreeViewItemExist { get; }
        bool IsNothingSelected { get; }
        bool IsSelectedAll { get; }
        string SelectPath { get; set; }
        Collection<string>  CheckedFileSystemEntries { get; }
        IUserControlFilesExplorer Host { get; set; } 
        event ChosePathChangeEventHandle ChosePathChanged;
        event ZennoRo.SelectedPathChangeEventHandle SelectedPathChange;
        event CheckedItemChangeEventHandle CheckedItemChange;
        void InitTree(List<FileExplorerData> data);
        void AddData(FileExplorerData childData);
        /// <summary>
        /// The drive filter lists types to include, while the keyword and path filters list entries
        /// to exclude.
        /// </summary>
        void SetDriveFilterForInclude(List<DriveType> driveTypes);
        void SetKeywordFilterForExclude(List<string> keywords);
        void SetPathsFilterForExclude(IEnumerable<string> paths);
        void SetSelectPath(string selectPath);
        string GetSelectedPath();
        Collection<string> GetCheckedPaths();
        void ScrollToTop();
        /// <summary>
        /// The result is nullable, so callers must handle null as well as true and false.
        /// </summary>
        bool? GetFolderCheckedStatus(string path, bool isFolder);
        void RefreshFolder(FolderInfo folder);
        void ClearAll();
        void CheckAll();
        void UnCheckAll();        
        void SetCheckedItem(string checkItem, bool isFolder);
        void SetUnCheckedItem(string unCheckedItem, bool isFolder);
        void SetUnCheckedItems(IEnumerable<string> allUnCheckItems);
        void SetCheckedItems(IEnumerable<string> defaultData);
    }    
}
