/*
 * Presents the items of a file backup as a browsable tree: each node wraps a backup item in
 * UserData and copies its path, name and modified date into the node. Children are found by taking
 * the item's first child and then following each next-sibling link until null. The enumerate
 * methods differ only in which children they keep and which extra fields they fill.
 * EnumerateFileSystemEntries, EnumerateFiles and the filtered EnumerateDirectories also record a
 * backup location, which LoadIcon needs before it loads an icon. Helper failures become null,
 * empty or false, so an unreadable item ends a walk instead of throwing, and Dispose releases the
 * wrapped COM item.
 */
namespace TalriZa.FileExplorerDatas
{
    using NBEngineLib;
    using ZennoRo;
    using ZennoRo.Shell;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    /// <summary>
    /// The tree shape lives in the wrapped backup items: each enumerate call rebuilds fresh child
    /// nodes from them instead of reading ChildNodes.
    /// </summary>
    public class OnlineFileExplorerData : FileExplorerData
    {
        /// <summary>
        /// Location of the item's copy inside the backup: the backup folder joined with the target
        /// path, or FullPath when that join is empty (that fallback exists only in
        /// EnumerateFileSystemEntries). LoadIcon does nothing while it is null or empty.
        /// </summary>
        public string BackUpPath { get; set; }

        private List<FileExplorerData> _childNodes;

        public override List<FileExplorerData> ChildNodes
        {
            get
            {
                return _childNodes;
            }
            set
            {
                if (_childNodes != value)
                {
                    _childNodes = value;
                }
            }
        }
        /// <summary>
        /// Every node, files included, is flagged as a computer node.
        /// </summary>
        public OnlineFileExplorerData()
        {
            this.IsComputerNodes = true;
        }
        /// <summary>
        /// Copies path, Windows name and modified date from the wrapped backup item into the node.
        /// Nodes without a backup item are left untouched. If a property read throws, the fields
        /// already set keep their new values and the rest keep their old ones.
        /// </summary>
        internal static void SetProperty(FileExplorerData node)
        {
            try
            {
                if (node == null)
                {
                    return;
                }
                if (null == node.UserData)
                {
                    return;
                }
                IFileBackupItem fileItem = node.UserData as IFileBackupItem;
                if (null == fileItem)
                {
                    return;
                }
                node.FullPath = fileItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH);
                node.DisplayName = fileItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME);
                node.LastModifyTime = fileItem.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_MODIFIEDDATE);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Treats the item as a folder when bit 0x10 of its attributes is set: 0x30 gives true and
        /// 0x20 gives false. A null item, a failed read or a value that cannot be cast to uint
        /// gives false, so the listing methods treat such an item as a file.
        /// </summary>
        internal static bool GetIsFolder(IFileBackupItem item)
        {
            try
            {
                uint attri = (uint)item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ATTRIBUTES);
                return 0 != (attri & 0x10);
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Reads the item's child collection as its first child. It gives null when the item is
        /// null, when the call throws or when the result is not a backup item, which ends the
        /// caller's walk before it starts.
        /// </summary>
        internal static IFileBackupItem getFristChild(IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return null;
            }
            try
            {
                return jobData.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as IFileBackupItem;
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Next sibling in the same folder. A null result, including one caused by an exception,
        /// ends every child walk in this class.
        /// </summary>
        internal static IFileBackupItem getBrotherNode(IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return null;
            }
            try
            {
                return jobData.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Original path of the item, with an empty string instead of an exception for a null item
        /// or a failed read.
        /// </summary>
        internal static string getPath(IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return string.Empty;
            }
            try
            {
                return jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH);
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// Joins the backup folder with the target path through Path.Combine, so folder F and
        /// target T give F\T, and a rooted target replaces the folder entirely. A null item or any
        /// exception, such as a null part, gives an empty string.
        /// </summary>
        internal static string getBackupPath(IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return string.Empty;
            }
            try
            {
                return System.IO.Path.Combine(jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_BACKUPFOLDER), jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_TARGETPATH));
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// Lists only folder children, all in one call, with isEndPage always true. It returns null
        /// when UserData is not a backup item or has no first child, but an empty list when
        /// UserData is null. It sets no BackUpPath, so LoadIcon skips these nodes.
        /// </summary>
        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            List<FileExplorerData> files = new List<FileExplorerData>();
            if (null != this.UserData)
            {
                IFileBackupItem BackupItem = this.UserData as IFileBackupItem;
                if (BackupItem == null)
                {
                    isEndPage = true;
                    return null;
                }
                IFileBackupItem firstChild = getFristChild(BackupItem);
                if (firstChild == null)
                {
                    isEndPage = true;
                    return null;
                }
                while (firstChild != null)
                {
                    if (GetIsFolder(firstChild))
                    {
                        var node = new OnlineFileExplorerData();
                        node.IsFolder = true;
                        node.UserData = firstChild;
                        SetProperty(node);
                        files.Add(node);
                    }
                    firstChild = getBrotherNode(firstChild);
                }
            }
            isEndPage = true;
            return files;
        }

        /// <summary>
        /// Works in two modes. On the computer root, each child becomes a partition node with a
        /// shell icon. On any other node, each child becomes a file or folder node with a size and
        /// a backup path.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            LogHelper.Log("EnumerateFileSystemEntries: {0}==>", this.FullPath);
            List<FileExplorerData> files = new List<FileExplorerData>();
            IFileBackupItem BackupItem = this.UserData as IFileBackupItem;
            if (BackupItem != null)
            {
                // The factory's root node takes its FullPath from the shell item with this parsing
                // name, so expanding that root lands in this branch.
                if (CommonProvider.IsPathEqual(this.FullPath, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"))
                {
                    try
                    {
                        IFileBackupItem firstChild = getFristChild(BackupItem);
                        if (firstChild == null)
                        {
                            // Returns null rather than an empty list, and the exit log line is not
                            // written.
                            return null;
                        }
                        var SourceShell = new DataSourceShell();
                        var subitems = SourceShell.GetSubItems();
                        // Icons come from the desktop's sub-item with this parsing name, and each
                        // partition is matched to one of that sub-item's children by path. If no
                        // such sub-item exists, the next line throws and the catch returns the
                        // still-empty list.
                        var computerShell = subitems.FirstOrDefault(o => { return String.Compare(o.ParsingName, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", true) == 0; });
                        var childshells = computerShell.GetSubItems();
                        while (firstChild != null)
                        {
                            FileExplorerData partitionNode = new OnlineFileExplorerData();
                            partitionNode.IsFolder = true;
                            partitionNode.UserData = firstChild;
                            SetProperty(partitionNode);
                            // Partitions get an empty ChildNodes list, as the root does in the
                            // factory.
                            partitionNode.ChildNodes = new List<FileExplorerData>();
                            var childShell = childshells.FirstOrDefault(o =>
                            {
                                return CommonProvider.IsPathEqual(partitionNode.FullPath, o.Path);
                            });
                            // Without a matching shell child, the partition's Icon is left as it
                            // was.
                            if (childShell != null)
                            {
                                partitionNode.Icon = childShell.Icon;
                            }
                            files.Add(partitionNode);
                            firstChild = getBrotherNode(firstChild);
                        }
                        // These disposals run only when the loop ends without an exception. Nodes
                        // added before an exception stay in the returned list.
                        SourceShell.Dispose();
                        computerShell.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    IFileBackupItem firstChild = getFristChild(BackupItem);
                    while (firstChild != null)
                    {
                        OnlineFileExplorerData childNode = new OnlineFileExplorerData();
                        childNode.UserData = firstChild;
                        SetProperty(childNode);
                        if (GetIsFolder(firstChild))
                        {
                            // A Size of -1 marks a folder, while a file takes the item's actual
                            // size, which can be 0.
                            childNode.Size = -1;
                            childNode.IsFolder = true;
                        }
                        else
                        {
                            childNode.IsFolder = false;
                            childNode.Size = firstChild.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        }
                        // When the join gives nothing, FullPath is used instead, so LoadIcon still
                        // runs for this node whenever FullPath is set.
                        var backupPath = getBackupPath(firstChild);
                        if (string.IsNullOrEmpty(backupPath))
                        {
                            backupPath = childNode.FullPath;
                        }
                        childNode.BackUpPath = backupPath;
                        files.Add(childNode);
                        firstChild = getBrotherNode(firstChild);
                    }
                }
            }
            LogHelper.Log("EnumerateFileSystemEntries: {0} <== ", this.FullPath);
            return files;
        }

        /// <summary>
        /// Keeps the non-folder children. With a non-empty filter, it keeps only those whose
        /// display name passes CommonProvider.IsContains. Each child is fully filled before the
        /// filter check. An empty backup join leaves BackUpPath empty here, because there is no
        /// fallback to FullPath.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            List<FileExplorerData> files = new List<FileExplorerData>();
            IFileBackupItem BackupItem = this.UserData as IFileBackupItem;
            if (BackupItem != null)
            {
                IFileBackupItem firstChild = getFristChild(BackupItem);
                while (firstChild != null)
                {
                    if (!GetIsFolder(firstChild))
                    {
                        OnlineFileExplorerData childNode = new OnlineFileExplorerData();
                        childNode.IsFolder = false;
                        childNode.UserData = firstChild;
                        SetProperty(childNode);
                        childNode.BackUpPath = getBackupPath(firstChild);
                        if (String.IsNullOrEmpty(filter))
                        {
                            files.Add(childNode);
                        }
                        else
                        {
                            if (CommonProvider.IsContains(childNode.DisplayName, filter))
                            {
                                files.Add(childNode);
                            }
                        }
                    }
                    firstChild = getBrotherNode(firstChild);
                }
            }
            return files;
        }

        /// <summary>
        /// Uses the same walk, filter and BackUpPath rule as EnumerateFiles, but keeps the folder
        /// children.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            List<FileExplorerData> files = new List<FileExplorerData>();
            IFileBackupItem BackupItem = this.UserData as IFileBackupItem;
            if (BackupItem != null)
            {
                IFileBackupItem firstChild = getFristChild(BackupItem);
                while (firstChild != null)
                {
                    if (GetIsFolder(firstChild))
                    {
                        OnlineFileExplorerData childNode = new OnlineFileExplorerData();
                        childNode.IsFolder = true;
                        childNode.UserData = firstChild;
                        SetProperty(childNode);
                        childNode.BackUpPath = getBackupPath(firstChild);
                        if (String.IsNullOrEmpty(filter))
                        {
                            files.Add(childNode);
                        }
                        else
                        {
                            if (CommonProvider.IsContains(childNode.DisplayName, filter))
                            {
                                files.Add(childNode);
                            }
                        }
                    }
                    firstChild = getBrotherNode(firstChild);
                }
            }
            return files;
        }
        public override string ToString()
        {
            return String.Format("OnlineFileExplorerData:{0}", FullPath);
        }
        /// <summary>
        /// The icon is looked up by display name, with a Directory or Normal attribute chosen by
        /// IsFolder. A node without BackUpPath keeps its current icon.
        /// </summary>
        public override void LoadIcon()
        {
            if (String.IsNullOrEmpty(BackUpPath))
            {
                return;
            }
            if (this.IsFolder)
            {
                Icon = CommonProvider.LoadFileInfo(this.DisplayName, System.IO.FileAttributes.Directory);
            }
            else
            {
                Icon = CommonProvider.LoadFileInfo(this.DisplayName, System.IO.FileAttributes.Normal);
            }
        }
        /// <summary>
        /// The online tree is built only from backup items. Nodes cannot be added from a path or a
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
        /// <summary>
        /// Disposes a DataSourceShell held in ShellObject and releases a wrapped backup item, then
        /// clears whichever of the two references was set, so a second call finds nothing to
        /// release. Any exception is swallowed.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (this.ShellObject != null)
                {
                    DataSourceShell source = this.ShellObject as DataSourceShell;
                    if (source != null)
                    {
                        source.Dispose();
                    }
                    this.ShellObject = null;
                }
                if (null != this.UserData)
                {
                    IFileBackupItem fileData = this.UserData as IFileBackupItem;
                    if (fileData != null)
                    {
                        // ReleaseComObject lowers the runtime wrapper's reference count. Once the
                        // count reaches zero, any other holder of this same wrapper can no longer
                        // use it.
                        Marshal.ReleaseComObject(fileData);
                    }
                    this.UserData = null;
                }
            }
            catch
            {
            }
        }
    }
}
