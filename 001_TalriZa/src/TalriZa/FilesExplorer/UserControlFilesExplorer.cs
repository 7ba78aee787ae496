using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.FileExplorerDatas;
using TalriZa.Wizard;
using ZennoRo;

namespace TalriZa.FilesExplorer
{
    /// <summary>
    /// The explorer of the wizard pages: it holds ZennoRo's explorer control and shows the job of
    /// its wizard host. A job with a backup tree (opened for restore, or the online content) shows
    /// that tree, a drive image (rootDir) shows its folders, any other job shows the computer to
    /// pick the source paths from. The paths to check are kept in ListViewItemInfo.SourcePathList.
    /// </summary>
    public class UserControlFilesExplorer : UserControl
    {
        private readonly ZennoRo.UserControlFilesExplorer explorer = new ZennoRo.UserControlFilesExplorer();

        /// <summary>
        /// Set while only the "no backup selected" node is shown.
        /// </summary>
        private bool isEmptyNode;

        public UserControlFilesExplorer()
        {
            Content = explorer;
        }

        public static bool IsExpandLocalPath
        {
            get { return ZennoRo.UserControlFilesExplorer.IsExpandLocalPath; }
            set { ZennoRo.UserControlFilesExplorer.IsExpandLocalPath = value; }
        }

        public static bool IsExpandNetWork
        {
            get { return ZennoRo.UserControlFilesExplorer.IsExpandNetWork; }
            set { ZennoRo.UserControlFilesExplorer.IsExpandNetWork = value; }
        }

        public static NBBackupType BackupType
        {
            get { return ZennoRo.UserControlFilesExplorer.BackupType; }
            set { ZennoRo.UserControlFilesExplorer.BackupType = value; }
        }

        public IWizardHost WizardHost { get; set; }

        /// <summary>
        /// Root folder of a drive image whose files are to be extracted; null for the other jobs.
        /// </summary>
        public INBDirectory rootDir { get; set; }

        public bool IsTreeViewItemExist
        {
            get { return !isEmptyNode && explorer.IsTreeViewItemExist; }
        }

        /// <summary>
        /// Shows the job of the wizard host and checks the given paths (null: none).
        /// </summary>
        public void LoadData(INBCollection selectedPaths)
        {
            List<FileExplorerData> datas = null;
            if (rootDir != null)
            {
                datas = new RestoreDriveExplorerDataFactory().InitDefaultDataSource(new RestoreDriveInfo { RootDirectory = rootDir });
            }
            else if (WizardHost != null && WizardHost.Data != null)
            {
                IFileExplorerDataSource backupSource;
                if (WizardHost.WizardType == WizardType.AutoBackup)
                {
                    backupSource = new OnlineFileExplorerDataFactory();
                }
                else
                {
                    backupSource = new RestoreFileExplorerDataFactory();
                }
                datas = backupSource.InitDefaultDataSource(WizardHost.Data, true);
            }
            if (datas == null)
            {
                datas = new FileBackupDataFactory().InitDefaultDataSource(null, true);
            }

            isEmptyNode = false;
            explorer.ClearFileExplorer();
            explorer.LoadDataSource(datas);

            ListViewItemInfo.SourcePathList = ToList(selectedPaths);
            CheckSelectedPaths();
        }

        /// <summary>
        /// Only the node telling that no backup is selected yet.
        /// </summary>
        public void LoadEmptyNode()
        {
            FileExplorerData emptyNode = new RestoreFileExplorerData();
            emptyNode.DisplayName = UtilityFunctions.LoadString("IDS_NO_BACKUP_SELECTED");
            emptyNode.IsShowCheckBox = false;
            emptyNode.ChildNodes = new List<FileExplorerData>();

            explorer.ClearFileExplorer();
            explorer.LoadDataSource(new List<FileExplorerData> { emptyNode });
            isEmptyNode = true;
        }

        public Collection<string> GetSelectedPaths()
        {
            return explorer.GetCheckedPaths();
        }

        /// <summary>
        /// Checks the paths of the source path list.
        /// </summary>
        public void CheckSelectedPaths()
        {
            if (ListViewItemInfo.SourcePathList.Count > 0)
            {
                explorer.SetCheckedItems(ListViewItemInfo.SourcePathList);
            }
        }

        /// <summary>
        /// Takes the given source paths as the paths to check; the target paths are kept out of the
        /// explorer. keepChecked false clears the checks first.
        /// </summary>
        public void SetSourcePathList(INBCollection sourcePaths, INBCollection targetPaths, bool keepChecked)
        {
            explorer.SetPathsFilterForExclude(ToList(targetPaths));
            if (!keepChecked)
            {
                explorer.UnCheckAll();
            }
            ListViewItemInfo.SourcePathList = ToList(sourcePaths);
            CheckSelectedPaths();
        }

        /// <summary>
        /// With the default settings the auto backup saves its default source paths: they become the
        /// paths to check. Custom settings keep the job's own source paths.
        /// </summary>
        public void AjustAutobackupSourcePaths(bool useCustomSettings)
        {
            if (useCustomSettings || WizardHost == null || WizardHost.Data == null)
            {
                return;
            }
            INBCollection defaultSourcePaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_DEFAULT_SOURCEPATH) as INBCollection;
            INBCollection targetPaths = WizardHost.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPATH) as INBCollection;
            if (defaultSourcePaths != null)
            {
                SetSourcePathList(defaultSourcePaths, targetPaths, false);
            }
            UtilityFunctions.DisposeCOMObject(defaultSourcePaths);
            UtilityFunctions.DisposeCOMObject(targetPaths);
        }

        public void UnCheckAll()
        {
            explorer.UnCheckAll();
        }

        public void ClearFileExplorer()
        {
            isEmptyNode = false;
            explorer.ClearFileExplorer();
        }

        /// <summary>
        /// A file or folder was deleted or renamed under a watched folder (DirWatcher).
        /// </summary>
        public void DelOrRenameWatch(string strOldFullPath, string strParentPath)
        {
            explorer.RefreshFileView();
        }

        /// <summary>
        /// A file or folder was created under a watched folder (DirWatcher).
        /// </summary>
        public void CreateDirWatch(string strParentPath)
        {
            explorer.RefreshFileView();
        }

        private static Collection<string> ToList(INBCollection paths)
        {
            Collection<string> list = new Collection<string>();
            if (paths != null)
            {
                for (ulong i = 0; i < paths.GetCount(); i++)
                {
                    string path = paths.At(i) as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        list.Add(path);
                    }
                }
            }
            return list;
        }
    }
}
