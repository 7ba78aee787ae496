/*
 * Builds the starting point of the online backup tree from a job. It takes the job's
 * file-backup-item collection and wraps it in a single root node, which borrows its path, name and
 * icon from the desktop shell item with the matching parsing name. The root's children are
 * produced later by OnlineFileExplorerData when the node is expanded.
 */
namespace TalriZa.FileExplorerDatas
{
    using ZennoRo;
    using System;
    using System.Collections.Generic;
    using NBEngineLib;
    using System.Linq;
    using ZennoRo.Shell;

    public class OnlineFileExplorerDataFactory : IFileExplorerDataSource, IDisposable
    {

        /// <summary>
        /// Set by CancelInit and never cleared, so once cancelled, every later
        /// InitDefaultDataSource call on this factory returns null.
        /// </summary>
        private bool isCancel;

        #region IFileExplorerDataSource Members

        /// <summary>
        /// Returns null for a source that is not an IJobData, when reading the collection throws or
        /// gives no backup item, or after CancelInit. Cancellation is checked once, after the shell
        /// lookup.
        /// </summary>
        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool IsShowCheckBox = true)
        {
            IJobData jobData = source as IJobData;
            if (null == jobData)
            {
                return null;
            }

            IFileBackupItem fileBackupItem = null;
            try
            {
                fileBackupItem = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILEBACKUPITEM) as IFileBackupItem;
            }
            catch (Exception)
            {
            }
            if (null == fileBackupItem)
            {
                return null;
            }
            List<FileExplorerData> allNodes = new List<FileExplorerData>();
            DataSourceShell desktopShell = new DataSourceShell();
            var desktopShellItems = desktopShell.GetSubItems();
            var computerShell = desktopShellItems.FirstOrDefault(o => { return String.Compare(o.ParsingName, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", true) == 0; });
            if (isCancel)
            {
                return null;
            }
            FileExplorerData partitionNode = new OnlineFileExplorerData();
            partitionNode.IsFolder = true;
            partitionNode.UserData = fileBackupItem;
            // This parsing name is what lets EnumerateFileSystemEntries treat the root's children
            // as partitions.
            partitionNode.FullPath = computerShell.ParsingName;
            partitionNode.Icon = computerShell.Icon;
            partitionNode.DisplayName = computerShell.DisplayName;
            partitionNode.IsShowCheckBox = true;
            // The root is shown with a checkbox and starts expanded.
            partitionNode.IsExpandWhenInit = true;
            partitionNode.ChildNodes = new List<FileExplorerData>();
            desktopShell.Dispose();
            allNodes.Add(partitionNode);
            return allNodes;
        }

        public void CancelInit()
        {
            this.isCancel = true;
            LogHelper.Log("CancelInit ", new object[0]);
        }
        #endregion


        public void Dispose()
        {
        }
    }
}
