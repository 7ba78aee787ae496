/*
 * Turns FileExplorerData trees into FolderInfo nodes for a tree view and prunes entries along the
 * way. GetRootDataSource takes the caller's list or a default one. It sets disallowed drive and
 * library entries to null, then converts the roots together with their immediate children. Each
 * nested entry is converted by the single-item GetFolderInfo, which applies the keyword and path
 * filters and gives the node one placeholder child so its contents can be built later. The static
 * filter lists are shared settings that every conversion reads, so they should be set before data
 * is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoRo.Model;
using System.IO;
using System.Timers;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Collections;
using System.Windows;
namespace ZennoRo.Data
{
    internal static class DataFactory
    {
        /// <summary>
        /// Whitelist of drive file-system formats: FilterDrive and FilterLibrary null out entries
        /// whose format is not in it. The getter below returns this same list, so adding or
        /// removing names through it changes the filter.
        /// </summary>
        static List<string> filterDriveFormatsForInclude = new List<string>() { "FAT", "FAT32", "NTFS", "CDFS", "UDF", "exFAT" };
        /// <summary>
        /// 过滤指定的Drives
        /// </summary>
        internal static List<DriveType> FilterDriveTypes;

        /// <summary>
        /// 过滤指定的Drives
        /// </summary>
        internal static List<string> FilterDriveFormatsForInclude
        {
            get
            {
                return filterDriveFormatsForInclude;
            }
        }

        /// <summary>
        /// 过滤指定关键字
        /// </summary>
        internal static List<string> FilterKeywords;

        /// <summary>
        /// 过滤指定的路径
        /// </summary>
        internal static List<string> FilterPaths;



        /// <summary>
        /// 根据指定的数据源构造Folder数据源
        /// </summary>
        /// <param name="explorerData"></param>
        /// <returns></returns>
        internal static List<FolderInfo> GetRootDataSource(List<FileExplorerData> explorerData =null)
        {
            LogHelper.Log("GetRootDataSource ====>");
            if (explorerData == null)
            {
                IFileExplorerDataSource dataFactory = new DefaultDataFactory();
                explorerData = dataFactory.InitDefaultDataSource();
                if (explorerData == null)
                {
                    return null;
                }
            }
            FilterDrive(explorerData);
            FilterLibrary(explorerData);
            if (CommonProvider.IsNull(explorerData))
            {
                return null;
            }
            var folders = GetFolderInfo(explorerData);
            LogHelper.Log("GetRootDataSource <====");
            return folders;
        }
        /// <summary>
        /// 测试过滤磁盘项
        /// </summary>
        /// <param name="explorerDatas"></param>
        private static void FilterDrive(List<FileExplorerData> explorerDatas)
        {
            if (CommonProvider.IsNull(explorerDatas))
            {
                return;
            }
            // Only the top-level node with exactly this FullPath is examined. Its children are the
            // entries tested against drive type and format, and all other top-level nodes are left
            // untouched.
            FileExplorerData computerNode = explorerDatas.Where(o => o.FullPath == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}").FirstOrDefault();
            if (computerNode != null && CommonProvider.IsNotNull(computerNode.ChildNodes))
            {
                // Entries are set to null instead of removed, so that i keeps pointing at the
                // right item while the loop runs. GetFolderInfo later skips null entries.
                for (int i = 0; i < computerNode.ChildNodes.Count; i++)
                {
                    var item = computerNode.ChildNodes[i];
                    // Example: with FilterDriveTypes = {Fixed}, a drive reporting
                    // DriveType.Removable is not in the list, so its slot becomes null. A drive
                    // whose type cannot be read is nulled as well.
                    if (FilterDriveTypes != null && FilterDriveTypes.Count > 0)
                    {
                        DriveType? driveType = CommonProvider.GetDriveType(item.FullPath);
                        if (driveType == null)
                        {
                            computerNode.ChildNodes[i] = null;
                            continue;
                        }
                        if (!FilterDriveTypes.Contains(driveType.Value))
                        {
                            computerNode.ChildNodes[i] = null;
                        }
                    }
                    //Step2: 查看驱动器是否需要做格式过滤也就是只显示指定格式的驱动器如常见的FAT,FAT32,NTFS,CDFS,UDF,exFAT格式的数据
                    if (CommonProvider.IsNotNull(FilterDriveFormatsForInclude) && CommonProvider.Directory.Exists(item.FullPath))//如果驱动器不准备可能报错也就是无法访问驱动器不知格式是什么
                    {
                        // A format that is empty, or that is not in FilterDriveFormatsForInclude,
                        // nulls the slot. A drive reporting "NTFS" is kept.
                        string format = CommonProvider.GetDriveFormat(item.FullPath);
                        if (CommonProvider.IsNullOrEmpty(format))
                        {
                            computerNode.ChildNodes[i] = null;
                        }
                        if (!CommonProvider.IsContains(FilterDriveFormatsForInclude, format))
                        {
                            computerNode.ChildNodes[i] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 测试过滤Library项
        /// </summary>
        /// <param name="explorerDatas"></param>
        private static void FilterLibrary(List<FileExplorerData> explorerDatas)
        {
            if (CommonProvider.IsNull(explorerDatas))
            {
                return;
            }
            // The library node itself and its direct children are always kept. Only the entries
            // one level below those children are checked.
            FileExplorerData libraryNode = explorerDatas.FirstOrDefault(o => CommonProvider.IsEqual(o.FullPath, "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}"));
            //过滤Library不能将Library数据删除否则Libaray下的配置等将无法生效因为Library配置也是基于指定的数据FileExplorerData节点的
            if (libraryNode != null && CommonProvider.IsNotNull(libraryNode.ChildNodes))
            {
                foreach (var childItem in libraryNode.ChildNodes)
                {
                    if (childItem != null && CommonProvider.IsNotNull(childItem.ChildNodes))
                    {
                        for (int i = 0; i < childItem.ChildNodes.Count; i++)
                        {
                            var item = childItem.ChildNodes[i];
                            //Step2: 查看驱动器是否需要做格式过滤也就是只显示指定格式的驱动器如常见的FAT,FAT32,NTFS,CDFS,UDF,exFAT格式的数据
                            string format = CommonProvider.GetDriveFormat(item.FullPath);
                            if (format != null && !CommonProvider.IsContains(FilterDriveFormatsForInclude, format))
                            {
                                //解决当选中自己(Set this drive format as exclude=》 filter driver type)项时执行会将当前Libarary项本身也会过滤掉
                                childItem.ChildNodes[i] = null;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 过滤关键字，即指定了某些关键字后其所包含的目录将自动被过滤不显示
        /// </summary>
        /// <param name="explorerData"></param>
        /// <returns></returns>
        private static bool CheckFilterKeywords(FileExplorerData explorerData)
        {
            if (CommonProvider.IsNull(FilterKeywords))
            {
                return true;
            }
            if (explorerData == null)
            {
                return true;
            }
            string name = explorerData.DisplayName.Trim();
            if (CommonProvider.IsNullOrEmpty(name))
            {
                return true;
            }
            if (FilterKeywords.Any(o => CommonProvider.IsContains(name, o)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 过滤路径，即指定了某一些路径后其不会显示在TreeView中
        /// </summary>
        /// <param name="explorerData"></param>
        /// <returns></returns>
        private static bool CheckFilterPaths(FileExplorerData explorerData)
        {
            if (CommonProvider.IsNull(FilterPaths))
            {
                return true;
            }
            if (explorerData == null)
            {
                return true;
            }
            var fullPath = explorerData.FullPath;
            if (CommonProvider.IsNullOrEmpty(fullPath))
            {
                return true;
            }
            if (FilterPaths.Any(o => CommonProvider.IsPathEqual(fullPath, o)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据指定的Data数据源将数据转转RxTreeView可识别的数据格式FolderInfo
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="parentfolder"></param>
        /// <returns></returns>
        private static List<FolderInfo> GetFolderInfo(List<FileExplorerData> dataSource, FolderInfo parentfolder = null)
        {
            List<FolderInfo> interimFoldersList = new List<FolderInfo>();
            foreach (var item in dataSource)
            {
                if (item == null)
                {
                    continue;
                }
                FolderInfo folder = new FolderInfo
                {
                    DisplayName = item.DisplayName,
                    FullPath = item.FullPath,
                    IsLoadedWhenInit = item.IsLoadedWhenInit,
                    IsComputerNodes = item.IsComputerNodes,
                    IsExpandWhenInit = item.IsExpandWhenInit,
                    IsShowCheckBox = item.IsShowCheckBox,
                    ParentNode = parentfolder,
                    ShellObject = item.ShellObject,
                    FileExplorerData = item,//共享元数据好处是可以共享指定的数据不会因为FolderInfo数据的改变而影性期数据的变化
                    ToolTip = item.ToolTip,
                    IsLoaded = false,
                    AllFiles = item.AllFiles,
                    IsCheckedWhenInit = false//初始化后是否打开选中状态checkbox，不要轻易改动
                };
                if (item.ChildNodes != null)
                {
                    try
                    {
                        folder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                        // This is a deferred query. The per-child conversion, its filtering and
                        // any IsHaveExcludePath flag set on folder happen only when the query is
                        // enumerated, as by ToList below.
                        var childnodes = item.ChildNodes.Select(o => GetFolderInfo(o, folder)).Where(o => o != null);
                        if (CommonProvider.IsNotNull(childnodes))
                        {
                            // If any child is marked IsDefaultNull, the node gets a single
                            // placeholder and stays IsLoaded = false. Otherwise it holds the
                            // converted, filtered children and is marked loaded. Example: three
                            // children, one rejected by FilterPaths, give two FolderInfo entries,
                            // IsLoaded true and IsHaveExcludePath true on folder.
                            var isNeedLazyLoad = item.ChildNodes.FirstOrDefault(o => o != null && o.IsDefaultNull);
                            if (isNeedLazyLoad != null)
                            {
                                folder.ChildNodes.Add(new FolderInfo { IsDefaultNull = true });//指定占位用的即有子结点，但延后加载
                            }
                            else//不用延后加载则指定子结点添加到ChildNodes里面
                            {
                                folder.ChildNodes.AddRange(childnodes.ToList());
                                folder.IsLoaded = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while building children is only logged; the folder is still
                        // added below with whatever ChildNodes held at that point.
                        LogHelper.Log(ex.Message);
                    }
                }
                interimFoldersList.Add(folder);
            }
            return interimFoldersList;
        }
        /// <summary>
        /// 根据指定的数据源构造Folder数据源,目前不被用在使用Shell API构造数据源的情况,需要提供自定义数据
        /// </summary>
        /// <param name="explorerData"></param>
        /// <returns></returns>
        internal static IEnumerable<FolderInfo> GetDataSource(List<FileExplorerData> explorerData, FolderInfo Parentfolder)
        {
            var folders = explorerData.Select(o => GetFolderInfo(o, Parentfolder)).Where(o => o != null);
            return folders;
        }
        /// <summary>
        /// 根据指定的数据源单数据对像构造WPFTreeViews数据对像
        /// </summary>
        /// <param name="explorerData"></param>
        /// <returns></returns>
        internal static FolderInfo GetFolderInfo(FileExplorerData data, FolderInfo parentFolder)
        {
            if (data == null)
            {
                return null;
            }
            if (!CheckFilterKeywords(data))
            {
                //如果当前数据被过字关键字过滤则其对应的父对象目应设置包含排除性目录用于表示子目录有排除目录如FindFirstFile所返回的被排除项将不被加入到对应的children数据项
                parentFolder.IsHaveExcludePath = true;
                return null;
            }
            if (!CheckFilterPaths(data))
            {
                //如果当前数据被过字关键字过滤则其对应的父对象目应设置包含排除性目录用于表示子目录有排除目录如FindFirstFile所返回的被排除项将不被加入到对应的children数据项
                parentFolder.IsHaveExcludePath = true;
                return null;
            }
            // A new node starts checked only when the parent's IsChecked is true. A parent that is
            // false or null (indeterminate) gives IsCheckedWhenInit false.
            FolderInfo folder = new FolderInfo
            {
                DisplayName = data.DisplayName,
                FullPath = data.FullPath,
                IsLoadedWhenInit = data.IsLoadedWhenInit,
                IsComputerNodes = data.IsComputerNodes,
                IsExpandWhenInit = data.IsExpandWhenInit,
                IsShowCheckBox = data.IsShowCheckBox,
                ParentNode = parentFolder,
                ShellObject = data.ShellObject,
                FileExplorerData = data,//共享元数据好处是可以共享指定的数据不会因为FolderInfo数据的改变而影性期数据的变化
                ToolTip = data.ToolTip,
                IsLoaded = false,
                AllFiles = data.AllFiles,
                IsCheckedWhenInit = (parentFolder.IsChecked.GetValueOrDefault() && (parentFolder.IsChecked != null)) ? true : false //初始化后是否打开选中状态checkbox，不要轻易改动
            };
            FolderInfo resultFolder = folder;
            resultFolder.ChildNodes = new RangeObservableCollection<FolderInfo>();
            resultFolder.ChildNodes.Add(new FolderInfo { IsDefaultNull = true });
            resultFolder.IsLoaded = false;
            return resultFolder;
        }

    }
}
