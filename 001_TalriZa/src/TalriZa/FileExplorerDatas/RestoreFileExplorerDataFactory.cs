/*
 * Builds the starting tree for browsing a backup from an IJobData source. It takes the job's file
 * backup collection as the root IFileBackupItem and wraps it in a single RestoreFileExplorerData
 * node that shows the computer's name and icon. The node's children are filled later by its own
 * enumeration methods.
 */
using System;
using System.Collections.Generic;
using ZennoRo;
using NBEngineLib;

namespace TalriZa.FileExplorerDatas
{
    public class RestoreFileExplorerDataFactory : IFileExplorerDataSource
    {
        /// <summary>
        /// Reset at the start of each InitDefaultDataSource call and set by CancelInit.
        /// </summary>
        private bool isCancel = false;
        public System.Collections.Generic.List<FileExplorerData> InitDefaultDataSource(object source = null, bool IsShowCheckBox = true)
        {
            //准备目录结构
            isCancel = false;
            LogHelper.Log("RestoreFileExplorerDataFactory.InitDefaultDataSource -->");
            var jobdata = source as IJobData;
            if (jobdata == null)
            {
                // Any source that is not an IJobData, including null, gives null instead of an
                // empty list.
                return null;
            }

            IFileBackupItem rootItem = null;
            try
            {
                rootItem = jobdata.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILEBACKUPITEM) as IFileBackupItem;
            }
            catch (Exception ex)
            {
            }
            if (rootItem == null)
            {
                return null;
            }

            // Cancellation is checked only once, after the COM call, so a CancelInit before that
            // point makes the method return null.
            if (isCancel) return null;

            var result = new List<FileExplorerData>();

            FileExplorerData newItel = new RestoreFileExplorerData();
            newItel.IsFolder = true;
            newItel.UserData = rootItem;
            string DisplayName = string.Empty;
            System.Windows.Media.ImageSource fileICon = null;
            CommonProvider.LoadComputer(out DisplayName, out fileICon);
            newItel.DisplayName = DisplayName;
            newItel.Icon = fileICon ;
            // A fixed shell-style identifier rather than a drive path; the name and icon come from
            // LoadComputer instead of LoadIcon.
            newItel.FullPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
            newItel.IsShowCheckBox = true;
            newItel.IsExpandWhenInit = true;
            // Starts with an empty child list; IsExpandWhenInit lets the tree expand the node and
            // load children through the node's enumeration methods.
            newItel.ChildNodes = new List<FileExplorerData>();
            result.Add(newItel);
            LogHelper.Log("RestoreFileExplorerDataFactory.InitDefaultDataSource <--");
            return result;

        }



        public void CancelInit()
        {
            this.isCancel = true;
            LogHelper.Log("CancelInit ");
        }



        /// <summary>
        /// Nothing to release here; the root COM item belongs to the node, whose own Dispose
        /// releases it.
        /// </summary>
        public void Dispose()
        {
          
        }
    }
}
