/*
 * Builds the initial tree for the cloud file explorer: one root folder node with an empty path and
 * a localized name. The root has no checkbox, expands on load and starts with an empty child list.
 * CancelInit only sets a flag and logs, and Dispose does nothing.
 */
using System;
using System.Collections.Generic;

using ZennoRo;
using TalriZa.Common;


namespace TalriZa.FileExplorerDatas
{
    public class CloudExplorerDataFactory : IFileExplorerDataSource, IDisposable
    {
        #region Properties
        private bool isCancel = false;
        #endregion

        #region Implement
        /// <summary>
        /// Both parameters are ignored, so every call returns a new single-node list.
        /// </summary>
        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool IsShowCheckBox = true)
        {
            List<FileExplorerData> DefaultDataSource = new List<FileExplorerData>();
            FileExplorerData cloudNode = new CloudExplorerData();
            cloudNode.IsFolder = true;
            cloudNode.Icon = null;
            cloudNode.FullPath = string.Empty;
            cloudNode.DisplayName = UtilityFunctions.LoadString("IDS_ELLEMEX_CLOUD_NAME");
            cloudNode.IsShowCheckBox = false;
            cloudNode.IsExpandWhenInit = true;
            cloudNode.ChildNodes = new List<FileExplorerData>();
            DefaultDataSource.Add(cloudNode);
            return DefaultDataSource;
        }

        public void CancelInit()
        {
            this.isCancel = true;
            LogHelper.Log("CancelInit ");
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
        }
        #endregion
    }
}
