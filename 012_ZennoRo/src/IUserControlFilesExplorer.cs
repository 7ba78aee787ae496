/*
 * Contract for the whole file-explorer control, the type that IFileTree and IFileView hold as
 * their Host. Callers load data with LoadDataSource, narrow it with extension, drive, keyword and
 * path filters, change check state by path or all at once, and read back the selected path and the
 * checked paths. Other members switch file summing on and off and run it, with results reported
 * through SumFilesChanged. Search completion, load start, load completion and checked-item changes
 * each raise their own event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ZennoRo.Model;

namespace ZennoRo
{
     public interface IUserControlFilesExplorer
     {
         event FilesExplorerSelectedPathChangeEventHandle FilesExplorerSelectedPathChanged;
         event FileExplorerCheckedItemChangeEventhandle FileExplorerCheckedItemChanged;
         event SumFilesChangeEventhandle SumFilesChanged;
         event FileExplorerSearchEventhandle FileExplorerSearchFinished;
         event LoadDataStartEventHandle LoadDataStart;
         event LoadDataCompletedEventHandle LoadDataCompleted;

        bool IsTreeViewItemExist { get; }
        bool IsNothingSelected { get; }
        bool IsSelectedAll { get; }
        string SearchWords { get; }
        bool IsSumFiles { get; set; }

        Collection<string> GetCheckedPaths();
        bool SetCheckedItems(IEnumerable<string> collection);
        bool SetCheckedItems(IEnumerable<string> collection, bool isSumFiles);
        bool SumFiles(IEnumerable<string> collection, bool isChecked);
        void EnableSumFiles();        
        void DisableSumFiles();
        bool SetCheckedItem(string path);
        void SetUnCheckedItems(IEnumerable<string> collection);
        void SetUnCheckedItem(string path);
        void CheckAll();
        void UnCheckAll();
        /// <summary>
        /// The list defaults to null, so a call with no argument is allowed.
        /// </summary>
        void LoadDataSource(List<FileExplorerData>datas =null);
        bool IsLoadDataFinished { get; set; }
        void SetExtensionFilterForInclude(List<string> extensionFilter);
        void SetDriveFilterForInclude(List<DriveType> driveTypes);
        void SetKeywordFilterForExclude(List<string> keywords);
        void SetPathsFilterForExclude(IEnumerable<string> paths);
        /// <summary>
        /// Takes three separate extension lists, one for each media kind named by its parameter.
        /// </summary>
        void SetExtension(IEnumerable<string> musicExtensions, IEnumerable<string> videoExtensions, IEnumerable<string> photoExtensions);
        IEnumerable<string> GetCheckedFilesWithFilter();
        void StartSearch(string searchWord);
        string GetSelectedPath();
        void ClearFileExplorer();
        void ShowMask();
        void HideMask();
        void RefreshFileView();
        void RefreshFileViewCheckStatus(string path = "");
        /// <summary>
        /// The result is nullable, so callers must handle null besides true and false.
        /// </summary>
        bool? GetFolderCheckedStatus(string path, bool isFolder);
        void RefreshFolder(FolderInfo folder);
        void SumAllFiles();
        void AddData(FileExplorerData childData);
        void RaiseDeviceChangedEvent();

    }
}
