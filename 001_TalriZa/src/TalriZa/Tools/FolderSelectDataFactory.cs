/*
 * Builds the tree data for a folder picker from the Windows shell through DataSourceShell.
 * InitDefaultDataSource finds one top-level shell item by a fixed parsing name, wraps it as a
 * single computer root node, and calls expandShellItem once to fill its first level. SetShellItem
 * copies the path, name, icon and shell object onto each node. Below a computer node, only
 * children whose path appears among the fixed and removable drive names are kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZennoRo;
using ZennoRo.Shell;

namespace TalriZa.Tools
{

    public class FolderSelectDataFactory : IFileExplorerDataSource, System.IDisposable
    {
        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool IsShowCheckBox = true)
        {
            DataSourceShell ShellInfo = null;
            try
            {
                DataSourceShell dataSourceShell = new DataSourceShell();

                List<DataSourceShell> listShells = dataSourceShell.GetSubItems();
                // The root is the top-level item whose ParsingName CommonProvider.IsEqual matches
                // to the fixed string; with no match, a root node without shell data or children
                // is still returned.
                ShellInfo = listShells.FirstOrDefault(o => CommonProvider.IsEqual(o.ParsingName, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"));
            }
            catch (System.Exception exption)
            {
                LogHelper.Log(exption);
                // A shell failure while listing top-level items returns null rather than an empty
                // list.
                return null;
            }            

            FolderSelectExplorerData myComputerFolder = new FolderSelectExplorerData() { IsShowCheckBox = false};
            myComputerFolder.IsComputerNodes = true;
			myComputerFolder.IsLoadedWhenInit = false;
			myComputerFolder.IsShowCheckBox = false;
            // The root shows no check box and is marked to expand on init, and when its shell item
            // was found its first level is filled right away below.
            myComputerFolder.IsExpandWhenInit = true;

            if (ShellInfo != null)
            {
                SetShellItem(myComputerFolder, ShellInfo);
                expandShellItem(myComputerFolder);
            }
            return new List<FileExplorerData>{ myComputerFolder };

        }

        private void expandShellItem(FolderSelectExplorerData parentFolder)
        {
            DataSourceShell parentShell = parentFolder.ShellObject as DataSourceShell;
            if (parentShell == null) return;

            List<DataSourceShell> ShellItemList = null;
            try
            {
                ShellItemList = parentShell.GetSubItems();
            }
            catch (System.Exception exption)
            {
                LogHelper.Log(exption);

                return;
            }

            if (CommonProvider.IsNull(ShellItemList))
            {
                return;
            }

            var dataSources = new List<FileExplorerData>();

            List<string> driveLetterList = new List<string>();
            try
            {
                // Drive names come from DriveInfo.Name, so a fixed drive C gives "C:\". If
                // enumerating the drives throws, the method returns without assigning ChildNodes.
                var driveList = DriveInfo.GetDrives().Where(o => o.DriveType == DriveType.Fixed || o.DriveType == DriveType.Removable);
                driveLetterList = driveList.Select(o => o.Name).ToList();
            }
            catch
            {
                return;
            }

            foreach (DataSourceShell shellItem in ShellItemList)
            {
                var FolderInfo = new FolderSelectExplorerData();
                SetShellItem(FolderInfo, shellItem);

                // Under a computer node, a child is kept only if CommonProvider.IsContains finds
                // its FullPath among the drive names, so other items under the root are dropped;
                // below a non-computer parent every child is kept.
                if (!parentFolder.IsComputerNodes || CommonProvider.IsContains(driveLetterList, FolderInfo.FullPath))
                {
                    FolderInfo.IsComputerNodes = parentFolder.IsComputerNodes;

                    FolderInfo.ParentNode = parentFolder;
                    FolderInfo.IsLoadedWhenInit = false;
					FolderInfo.IsShowCheckBox = false;

                    dataSources.Add(FolderInfo);
                }
            }

            // ChildNodes is replaced with the new list even when that list is empty.
            parentFolder.ChildNodes = dataSources;
        }

        private void SetShellItem(FolderSelectExplorerData explorerData, DataSourceShell shell)
        {
            // ParsingName is applied after Path, so when both are non-empty ParsingName becomes
            // FullPath; if neither is set and FullPath is still null, it becomes an empty string,
            // so FullPath ends non-null.
            if (!string.IsNullOrEmpty(shell.Path))
            {
                explorerData.FullPath = shell.Path;
            }
            if (!string.IsNullOrEmpty(shell.ParsingName))
            {
                explorerData.FullPath = shell.ParsingName;
            }
            if (explorerData.FullPath == null)
            {
                explorerData.FullPath = string.Empty;
            }
            explorerData.DisplayName = shell.DisplayName;
            explorerData.ShellObject = shell;            
            explorerData.Icon = shell.Icon;
        }

		public void CancelInit()
		{
		}

		#region IDisposable Members

		public void Dispose()
		{

		}

		#endregion
	}
}
