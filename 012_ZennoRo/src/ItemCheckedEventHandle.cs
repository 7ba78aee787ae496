/*
 * Declares the delegate types that the explorer interfaces use for their events: check changes,
 * path and selection changes, search, path collection and data loading. Most of them carry a path
 * string or FileExplorerData, and the summary-search delegate carries a list of Model.FileItem.
 */
using System;
using System.Collections.Generic;

namespace ZennoRo
{
    public delegate void ItemCheckedEventHandle();
    /// <summary>
    /// isChecked is nullable, so handlers may receive null as well as true and false.
    /// </summary>
    public delegate void CheckedItemChangeEventHandle(FileExplorerData checkedItemPath, Nullable<bool> isChecked);
    public delegate void CurrentDirectoryChangedEventHandle(string path);
    public delegate void ChildItemCheckedEventHandle(string path, bool isFolder, bool isChecked);
    public delegate void FilesExplorerSelectedPathChangeEventHandle(string SelectedPath);
    public delegate void SelectedPathChangeEventHandle(FileExplorerData SelectedData);
    public delegate void ChosePathChangeEventHandle(string chosePath);
    public delegate void SearchWordChangedEventHandle(string newSearchWord);

    /// <summary>
    /// 客户端check状态改变事件
    /// </summary>
    public delegate void FileExplorerCheckedItemChangeEventhandle();
    public delegate void SearchSummaryEventHandle(List<Model.FileItem> files);
    /// <summary>
    /// parms is typed as object, so handlers must cast it to whatever the raiser passes.
    /// </summary>
    public delegate void FileExplorerSearchEventhandle(object parms);
    public delegate void CollectPathUpdateEventHandle(IEnumerable<string> filePaths);
    public delegate void CollectPathFinishEventHandle(IEnumerable<string> allFilePaths);
    public delegate void LoadDataStartEventHandle();
    public delegate void LoadDataCompletedEventHandle();
}
