/*
 * Represents one cloud-storage entry as a node of the file explorer tree, taking its name, path,
 * size, time and folder flag from an ICloudFileInfo. Child listings come from the shared cloud
 * instance in DataManager, and each returned entry is wrapped as a new node without a checkbox. A
 * null query result becomes a null list rather than an empty one. Listing happens in one call, so
 * the paged variant always reports the last page. Nodes cannot be inserted by path or shell
 * object, and icons load only after a backup path is set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using ZennoRo;
using ZennoRo.Shell;
using Ellemex.CloudAccess;
using TalriZa.ViewModels;

namespace TalriZa.FileExplorerDatas
{
    public class CloudExplorerData : FileExplorerData
    {
        /// <summary>
        /// Gates LoadIcon: while this is null or empty, no icon is loaded for the node.
        /// </summary>
        public string BackUpPath
        {
            get;
            set;
        }

        private List<FileExplorerData> _childNodes;
        public override List<FileExplorerData> ChildNodes
        {
            get
            {
                return _childNodes;
            }
            // Assigns only when the reference differs, and raises no change notification here.
            set
            {
                if (_childNodes != value)
                {
                    _childNodes = value;
                }
            }
        }

        /// <summary>
        /// Builds the root node with IsComputerNodes set to true. Nodes built from cloud entries in
        /// Enumerate get false instead.
        /// </summary>
        public CloudExplorerData()
        {
            this.IsComputerNodes = true;
        }

        public CloudExplorerData(ICloudFileInfo cloudFile)
        {
            Assign(cloudFile);
        }

        void Assign(ICloudFileInfo cloudFile)
        {
            // A null info leaves every property at its default, so the node shows no name or path.
            if (cloudFile == null)
            {
                return;
            }
            // The folder test is a bit mask, so an entry counts as a folder whenever the Directory
            // bit is set, whatever other attribute bits come with it.
            IsFolder = ((cloudFile.Attributes & CloudFileAttributes.Directory) == CloudFileAttributes.Directory);
            DisplayName = cloudFile.Name;
            FullPath = cloudFile.FullPath;
            Size = cloudFile.Size;
            LastModifyTime = cloudFile.LastWriteTime;
        }

        List<FileExplorerData> Enumerate(string parentPath, CloudFileAttributes attributes)
        {
            List<FileExplorerData> fileExplorerDatas = new List<FileExplorerData>();
            List<ICloudFileInfo> cloudFileInfos = DataManager.MyCloudInstance.QueryFileInfos(FullPath, CloudFileAttributes.Directory);
            // A null query result is passed on as null and not as an empty list, so callers must
            // check for null. An empty result gives an empty list.
            if (cloudFileInfos == null)
            {
                return null;
            }

            foreach (var item in cloudFileInfos)
            {
                // Children are created without a checkbox and are not marked as computer nodes,
                // unlike the parameterless root.
                CloudExplorerData iTem = new CloudExplorerData(item) { IsShowCheckBox=false, IsComputerNodes=false };
                fileExplorerDatas.Add(iTem);
            }
            return fileExplorerDatas;
        }

        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            List<FileExplorerData> fileExplorerDatas = Enumerate(FullPath, CloudFileAttributes.Directory);
            // pageSize and pageIndex are not used. The first call returns the whole listing and
            // always reports it as the last page.
            isEndPage = true;
            return fileExplorerDatas;
        }

        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            LogHelper.Log("EnumerateFileSystemEntries: {0}==>", FullPath);
            List<FileExplorerData> fileExplorerDatas = Enumerate(FullPath, CloudFileAttributes.Directory | CloudFileAttributes.File);
            LogHelper.Log("EnumerateFileSystemEntries: {0} <== ", FullPath);
            return fileExplorerDatas;
        }

        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            // Both filtered enumerations return null rather than an empty sequence.
            return null;
        }

        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            return null;
        }

        public override string ToString()
        {
            return string.Format("CloudExplorerData:{0}", FullPath);
        }

        public override void LoadIcon()
        {
            // Without a backup path, LoadIcon returns early and leaves Icon unchanged.
            if (string.IsNullOrEmpty(BackUpPath))
            {
                return;
            }

            if (IsFolder)
            {
                // Only the display name and a Directory or Normal attribute are passed, not a path
                // on the local disk.
                Icon = CommonProvider.LoadFileInfo(this.DisplayName, System.IO.FileAttributes.Directory);
            }
            else
            {
                Icon = CommonProvider.LoadFileInfo(this.DisplayName, System.IO.FileAttributes.Normal);
            }
        }

        /// <summary>
        /// The cloud tree is built only from the account's items. Nodes cannot be added from a path or a
        /// shell object.
        /// </summary>
        public override FileExplorerData InsertFromPath(string path)
        {
            throw new NotSupportedException();
        }

        public override FileExplorerData InsertFromShell(DataSourceShell shell)
        {
            throw new NotSupportedException();
        }

        #region IDisposable

        /// <summary>
        /// The override has an empty body, so disposing a cloud node releases nothing in this
        /// class.
        /// </summary>
        override public void Dispose()
        { }

        #endregion
    }
}
