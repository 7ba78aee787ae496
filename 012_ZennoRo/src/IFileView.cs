/*
 * Contract for the pane that lists the contents of one location. SetPath or LoadDataSource fills
 * it, ReLoad and Search refresh or narrow it, and check state is set and read by path. It reports
 * directory changes, check changes and changes to its item collection through four events, and
 * keeps a reference to its explorer host.
 */
using System.Collections.Generic;
using ZennoRo.SumFiles;
using System.Collections.ObjectModel;

namespace ZennoRo
{
    /// <summary>
    /// 文件视图
    /// </summary>
    public interface IFileView
    {        
        bool IsOpenFileInView { get; set; }
        bool IsEnableDrag { get; set; }
        Collection<string> CheckedFileSystemEntries { get; }
        IUserControlFilesExplorer Host { get; set; }
        bool IsNothingSelected { get; }

        event ChildItemCheckedEventHandle ChildItemChecked;
        event CurrentDirectoryChangedEventHandle CurrentDirectoryChanged;
        event ItemCheckedEventHandle ItemChecked;
        event System.Collections.Specialized.NotifyCollectionChangedEventHandler ItemCollectionChanged;
        void SetPath(ZennoRo.FileExplorerData data);
        void SetExtensionFilter(List<string> extensionFilter);

        void ReLoad();
       
        void UpdateCheckStatus(string path="");
        void Clear();
        void SetCheckedItems(List<string> checkedItems);
        Collection<string> GetCheckedItems();
        void SetCheckItem(string path, bool? isChecked);
        void Search(string keyword);
        void LoadDataSource(List<Model.FileItem> dataSource);
    }
}
