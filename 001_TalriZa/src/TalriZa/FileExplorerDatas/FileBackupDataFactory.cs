/*
 * Builds the two root nodes of a folder tree from the shell desktop's children: the Computer node
 * and the user profile node. InitDefaultDataSource lists the desktop items, finds each node by
 * parsing name, and copies the shell item's path, name and icon into a new FileBackupExplorerData
 * through SetShellItem. If the desktop cannot be listed it returns null instead of a list.
 * CancelInit and Dispose do nothing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using ZennoRo.Shell;
using ZennoRo;
using System.Diagnostics;

namespace TalriZa.FileExplorerDatas
{
    public class FileBackupDataFactory : IFileExplorerDataSource, IDisposable
    {
        #region IFileExplorerDataSource Members

        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true)
        {
            LogHelper.Log("DeskTop shell ====>");
            DataSourceShell desktop = new DataSourceShell();
            List<DataSourceShell> desktopItems = null;
            try
            {
                desktopItems = desktop.GetSubItems();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }

            if (CommonProvider.IsNull(desktopItems))
            {
                return null;
            }
            // Get Computer
            DataSourceShell myComuter = desktopItems.FirstOrDefault(o => o.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}");
            // Get User Profile
            string userProfileFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
            // Matching is by exact, case-sensitive string equality, so a path that differs only in
            // casing or a trailing separator is not found, and the fallbacks below try other
            // derived paths.
            DataSourceShell userProfile = desktopItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);

            // First fallback: the parent of the Documents folder, so C:\Users\me\Documents gives
            // C:\Users\me.
            if (null == userProfile)
            {
                // Try another method to find the user profile.
                try
                {
                    userProfileFolder = Path.GetDirectoryName(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                    userProfile = desktopItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception ex)
                {
                    LogHelper.Log("*** Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal) Failed. Ex:" + ex.Message);
                }
            }

            // Second fallback: the parent of the Desktop folder, so C:\Users\me\Desktop also gives
            // C:\Users\me.
            if (null == userProfile)
            {
                // Try another method to find the user profile.
                try
                {
                    userProfileFolder = Path.GetDirectoryName(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
                    userProfile = desktopItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception ex)
                {
                    LogHelper.Log("*** Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) Failed. Ex:" + ex.Message);
                }
            }

            // Last fallback matches the Documents folder itself, so the second root node can end
            // up being Documents instead of the profile folder.
            if (null == userProfile)
            {
                // Try another method to find the user profile.
                try
                {
                    userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    userProfile = desktopItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception ex)
                {
                    LogHelper.Log("*** Environment.GetFolderPath(Environment.SpecialFolder.Personal) Failed. Ex:" + ex.Message);
                }
            }


            // Both nodes are built even when no shell item was found; SetShellItem then returns
            // early and the node keeps its default values.
            FileBackupExplorerData computerNode = new FileBackupExplorerData();
            FileBackupExplorerData profileNode = new FileBackupExplorerData();

            // Computer Node
            SetShellItem(computerNode, myComuter);
            computerNode.IsComputerNodes = true;
            computerNode.IsShowCheckBox = false;
            computerNode.IsExpandWhenInit = true;

            //My Documents Node
            SetShellItem(profileNode, userProfile);
            profileNode.IsComputerNodes = false;
            profileNode.IsShowCheckBox = false;
            profileNode.IsExpandWhenInit = true;
            // Only the profile node starts with a single child flagged IsDefaultNull in place of
            // its real subfolders; the computer node gets no child list here.
            profileNode.ChildNodes = new List<FileExplorerData>() { new FileBackupExplorerData(){IsDefaultNull = true} };

            LogHelper.Log("DeskTop shell <====");
            // The order is fixed: the computer node first, then the profile node.
            return new List<FileExplorerData>() { computerNode, profileNode };
        }

        void SetShellItem(FileBackupExplorerData explorerData, DataSourceShell shell)
        {
            try
            {
                if (null == explorerData || null == shell)
                {
                    return;
                }
                // ParsingName is checked after Path and overwrites it, so it wins when both are
                // set. For the Computer item FullPath becomes the class identifier string, and if
                // both are empty FullPath becomes an empty string.
                if (!string.IsNullOrEmpty(shell.Path))
                {
                    explorerData.FullPath = shell.Path;
                }
                if (!string.IsNullOrEmpty(shell.ParsingName))
                {
                    explorerData.FullPath = shell.ParsingName;
                }
                if (null == explorerData.FullPath)
                {
                    explorerData.FullPath = string.Empty;
                }

                explorerData.DisplayName = shell.DisplayName;
                explorerData.ShellObject = shell;
                explorerData.Icon = shell.Icon;
                explorerData.IsFolder = true;
            }
            catch (Exception ex)
            {
                // A failure while reading shell properties is only traced, so the node can be left
                // partly filled.
                Trace.WriteLine(ex);
            }
        }

        public void CancelInit()
        {
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {

        }
        #endregion
    }
}
