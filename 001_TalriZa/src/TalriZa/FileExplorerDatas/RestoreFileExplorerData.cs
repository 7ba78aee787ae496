/*
 * Presents the contents of a file backup as a browsable tree by wrapping NBEngineLib
 * IFileBackupItem COM objects in FileExplorerData nodes. Each node keeps its COM item in UserData.
 * Children are found by asking that item for its first child and then following next-sibling links
 * until null. Each enumeration builds fresh nodes and copies path, display name and modified time
 * into them through SetProperty. The static helpers swallow COM failures and return null, false or
 * empty strings, so a failing item ends a walk or yields a bare node. Dispose releases the COM
 * item held by a node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NBEngineLib;
using ZennoRo;

namespace TalriZa.FileExplorerDatas
{
    /// <summary>
    /// 系统恢复 
    /// </summary>
    public class RestoreFileExplorerData : FileExplorerData
    {
        private List<FileExplorerData> _childNodes;

        /// <summary>
        /// Where the item's backed-up copy lives; LoadIcon does nothing while this is null or
        /// empty.
        /// </summary>
        public string BackUpPath { get; set; }

        public override List<FileExplorerData> ChildNodes
        {
            get
            {
                return _childNodes;
            }
            set
            {
                // Only a different list reference replaces the stored one.
                if (_childNodes != value)
                {
                    _childNodes = value;
                }
            }
        }

        public RestoreFileExplorerData() : base()
        {
            // Every node of this type, including the root the factory builds, is marked as a
            // computer node.
            this.IsComputerNodes = true;
        }

        /// <summary>
        /// Copies path, display name and modified time from the wrapped item onto the node, and
        /// does nothing unless UserData is an IFileBackupItem. The three reads run in order, so if
        /// one throws, the fields already set keep their values and the later ones stay unchanged.
        /// </summary>
        internal static void SetProperty(FileExplorerData node)
        {
            if (node == null) return;
            if (node.UserData == null) return;

            var item = node.UserData as NBEngineLib.IFileBackupItem;
            if (item == null) return;

            try
            {
                node.FullPath = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH);
                node.DisplayName = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_WINNAME);
                node.LastModifyTime = item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_MODIFIEDDATE);
            }
            catch (Exception ex) { }
            return;

        }

        internal static bool GetIsFolder(NBEngineLib.IFileBackupItem item)
        {
            if (item == null)
            {
                return false;
            }

            try
            {
                // Tests bit 0x10 of the attributes value, the same bit as
                // FileAttributes.Directory. For example, 0x11 gives true and 0x20 gives false. A
                // failed call or cast ends in the catch and returns false.
                return (((uint)item.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ATTRIBUTES) & 0x10) != 0);
            }
            catch (Exception ex) { }
            return false;
        }


        /// <summary>
        /// Returns null for a null item, for a failed call, or when the returned object is not an
        /// IFileBackupItem; callers treat null as "no children".
        /// </summary>
        internal static NBEngineLib.IFileBackupItem getFristChild(NBEngineLib.IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return null;
            }

            try
            {
                return jobData.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as NBEngineLib.IFileBackupItem;
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        /// <summary>
        /// Next sibling in the same list; null ends the enumeration loops below.
        /// </summary>
        internal static NBEngineLib.IFileBackupItem getBrotherNode(NBEngineLib.IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return null;
            }

            try
            {
                return jobData.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as NBEngineLib.IFileBackupItem;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        internal static string getPath(NBEngineLib.IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return string.Empty;
            }

            try
            {
                return jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_PATH);
            }
            catch (Exception ex)
            {

            }
            return string.Empty;
        }

        /// <summary>
        /// Joins the backup folder with the item's target path, e.g. "D:\Bk" and "a\b.txt" give
        /// "D:\Bk\a\b.txt". Path.Combine returns the target path alone if it is rooted. Any failure
        /// gives an empty string.
        /// </summary>
        internal static string getBackupPath(NBEngineLib.IFileBackupItem jobData)
        {
            if (jobData == null)
            {
                return string.Empty;
            }

            try
            {
                return Path.Combine(jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_BACKUPFOLDER), jobData.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_TARGETPATH));
            }
            catch (Exception ex)
            {
            }
            return string.Empty;
        }


        /// <summary>
        /// Ignores pageSize and pageIndex and returns every folder child in one call, always with
        /// isEndPage true. It returns null when UserData is not an IFileBackupItem or has no
        /// children, but an empty list when UserData is null. Folders built here get no BackUpPath,
        /// so LoadIcon leaves their icon unset.
        /// </summary>
        public override System.Collections.Generic.List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            LogHelper.Log("EnumerateDirectories: {0}==>", this.FullPath);
            var resultnode = new List<FileExplorerData>();
            if (this.UserData != null)
            {
                var userData = this.UserData as NBEngineLib.IFileBackupItem;
                if (userData == null)
                {
                    isEndPage = true;
                    return null;
                }

                var currentChild = getFristChild(userData);
                if (currentChild == null)
                {
                    isEndPage = true;
                    return null;
                }

                while (currentChild != null)
                {
                    // Files are skipped; only folders go into the result.
                    if (RestoreFileExplorerData.GetIsFolder(currentChild))
                    {
                        var newItem = new RestoreFileExplorerData();
                        newItem.IsFolder = true;
                        newItem.UserData = currentChild;
                        RestoreFileExplorerData.SetProperty(newItem);
                        resultnode.Add(newItem);
                    }

                    currentChild = getBrotherNode(currentChild);
                }
            }
            isEndPage = true;
            return resultnode;
        }

        /// <summary>
        /// Returns files and folders together, always as a list, which is empty when there is no
        /// wrapped item or it has no children; bExcludeWithDefaultFilters has no effect.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            LogHelper.Log("EnumerateFileSystemEntries: {0}==>", this.FullPath);
            var resultnode = new List<FileExplorerData>();
            var userData = this.UserData as NBEngineLib.IFileBackupItem;
            if (userData != null)
            {
                var currentChild = getFristChild(userData);
                if (currentChild != null)
                {
                    while (currentChild != null)
                    {
                        var newItem = new RestoreFileExplorerData();

                        newItem.UserData = currentChild;
                        RestoreFileExplorerData.SetProperty(newItem);

                        if (RestoreFileExplorerData.GetIsFolder(currentChild))
                        {
                            // Folders carry size -1 so they can be told apart from real file
                            // sizes.
                            newItem.Size = -1;
                            newItem.IsFolder = true;
                        }
                        else
                        {
                            newItem.IsFolder = false;
                            // This read is not wrapped in a try, so a failure here leaves the
                            // method with the exception instead of skipping the item.
                            newItem.Size = currentChild.GetProperty(NB_FILEBACKUPITEM_PROPERTY_TYPE.NB_FILEBACKUPITEM_PROPERTY_ACTUALSIZE);
                        }
                        var backuppath = getBackupPath(currentChild);
                        // When no backup path can be built, the original path is used instead, so
                        // LoadIcon still runs for these nodes.
                        if (string.IsNullOrEmpty(backuppath))
                        {
                            backuppath = newItem.FullPath;
                        }
                        newItem.BackUpPath = backuppath;

                        resultnode.Add(newItem);
                        currentChild = getBrotherNode(currentChild);

                    }

                }
            }
            LogHelper.Log("EnumerateFileSystemEntries: {0} <== ", this.FullPath);
            return resultnode;
        }

        /// <summary>
        /// Returns only files, optionally filtered by display name through
        /// CommonProvider.IsContains; a null or empty filter keeps every file. BackUpPath is left
        /// empty when getBackupPath fails, unlike in EnumerateFileSystemEntries.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            var resultnode = new List<FileExplorerData>();
            var userData = this.UserData as NBEngineLib.IFileBackupItem;
            if (userData != null)
            {
                var currentChild = getFristChild(userData);
                if (currentChild != null)
                {
                    while (currentChild != null)
                    {
                        if (!RestoreFileExplorerData.GetIsFolder(currentChild))
                        {
                            var newItem = new RestoreFileExplorerData();
                            newItem.IsFolder = false;

                            newItem.UserData = currentChild;
                            RestoreFileExplorerData.SetProperty(newItem);

                            newItem.BackUpPath = getBackupPath(currentChild);

                            if (string.IsNullOrEmpty(filter))
                            {
                                resultnode.Add(newItem);
                            }
                            else if (CommonProvider.IsContains(newItem.DisplayName, filter))
                            {
                                resultnode.Add(newItem);
                            }

                        }
                        currentChild = getBrotherNode(currentChild);
                    }

                }
            }
            return resultnode;
        }

        /// <summary>
        /// Folder counterpart of EnumerateFiles, with the same filter rule and the same empty
        /// BackUpPath on failure.
        /// </summary>
        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            var resultnode = new List<FileExplorerData>();
            var userData = this.UserData as NBEngineLib.IFileBackupItem;
            if (userData != null)
            {
                var currentChild = getFristChild(userData);
                if (currentChild != null)
                {
                    while (currentChild != null)
                    {
                        if (GetIsFolder(currentChild))
                        {
                            var newItem = new RestoreFileExplorerData();
                            newItem.IsFolder = true;
                            newItem.UserData = currentChild;
                            RestoreFileExplorerData.SetProperty(newItem);

                            newItem.BackUpPath = getBackupPath(currentChild);

                            if (string.IsNullOrEmpty(filter))
                            {
                                resultnode.Add(newItem);
                            }
                            else if (CommonProvider.IsContains(newItem.DisplayName, filter))
                            {
                                resultnode.Add(newItem);
                            }
                        }
                        currentChild = getBrotherNode(currentChild);
                    }
                }
            }
            return resultnode;
        }


        public override string ToString()
        {
            return string.Format("RestoreFileExplorerData:{0}", this.FullPath);
        }


        public override void LoadIcon()
        {
            if (string.IsNullOrEmpty(this.BackUpPath))
            {
                return;
            }

            string fileType = string.Empty;
            // A node whose FullPath equals its own path root, such as "C:\", is treated as a drive
            // and looked up by its full path.
            if (CommonProvider.IsPathEqual(this.FullPath, Path.GetPathRoot(this.FullPath)))
            {
                this.Icon = CommonProvider.LoadFileInfo(this.FullPath, FileAttributes.Directory, out fileType);
                this.FileType = fileType;
            }
            else
            {
                // Other entries are looked up by display name only, so the type and icon come from
                // the name and the directory/normal attribute rather than from a file on disk.
                if (this.IsFolder)
                {
                    this.Icon = CommonProvider.LoadFileInfo(this.DisplayName, FileAttributes.Directory, out fileType);
                }
                else
                {
                    this.Icon = CommonProvider.LoadFileInfo(this.DisplayName, FileAttributes.Normal, out fileType);
                }

                this.FileType = fileType;
            }
        }
        /// <summary>
        /// Nodes in this tree come only from the backup item, so inserting by path or shell object
        /// is refused.
        /// </summary>
        public override FileExplorerData InsertFromPath(string path)
        {
            throw new NotSupportedException();
        }

        public override FileExplorerData InsertFromShell(ZennoRo.Shell.DataSourceShell shell)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Disposes the shell object if it is a DataSourceShell and releases the wrapped COM item
        /// with ReleaseComObject, then clears both references so a second call does nothing. Any
        /// exception during cleanup is swallowed.
        /// </summary>
        public override void Dispose()
        {
            try
            {

                if (this.ShellObject != null)
                {
                    var shellObject = this.ShellObject as ZennoRo.Shell.DataSourceShell;
                    if (shellObject != null)
                    {
                        shellObject.Dispose();
                    }
                    this.ShellObject = null;
                }


                if (this.UserData != null)
                {
                    var item = this.UserData as NBEngineLib.IFileBackupItem;
                    if (item != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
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
