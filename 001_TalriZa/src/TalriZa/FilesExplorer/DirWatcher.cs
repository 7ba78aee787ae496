/*
 * Watches the folder around a path selected in a files explorer control and passes file and folder
 * creations, deletions and renames to that control on its UI thread. SetWatcher picks the folder
 * and creates the FileSystemWatcher once; later calls only point it at another folder. StopWatcher
 * and Dispose release the watcher. Its handlers lock the instance, drop events by parent folder
 * and CheckPath, then queue the control's DelOrRenameWatch or CreateDirWatch through its
 * Dispatcher. The started flag is static, so it shows the last start or stop made by any instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TalriZa.FilesExplorer
{
    class DirWatcher : IDisposable
    {
        /// <summary>
        /// Set true after a successful start and false by StopWatcher; being static, it is not per
        /// instance.
        /// </summary>
        public static bool bfileWatcherStarted = false;
        /// <summary>
        /// Folder currently watched, compared in SetWatcher so that selecting another item in the
        /// same folder does not restart the watcher.
        /// </summary>
        string strWatcherSelectPath;
        FileSystemWatcher fileWatcher;
        UserControlFilesExplorer userControlSourceSelection;

        public DirWatcher(UserControlFilesExplorer userControlSourceSelection)
        {
            this.userControlSourceSelection = userControlSourceSelection;
        }

        /// <summary>
        /// Empty or nonexistent paths are ignored and leave any current watch running. The watched
        /// folder is normally the selection's parent, e.g. C:\Data\Docs\a.txt gives C:\Data\Docs,
        /// so items next to the selection are observed; a selection equal to the desktop path is
        /// watched itself.
        /// </summary>
        public void SetWatcher(string strSelectPath)
        {
            string strWatchFullPath = "";

            if (strSelectPath.Equals("") || (!Directory.Exists(strSelectPath) && !File.Exists(strSelectPath)))
            {
                return;
            }

            //  Nel caso il path selezionato sia già il path del desktop, imposta il watch sul desktop
            try
            {
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                // Ordinal, case-sensitive comparison, so a desktop path that differs only in
                // letter case takes the parent branch.
                if (String.Compare(desktopPath, strSelectPath, false) == 0)
                {
                    strWatchFullPath = strSelectPath;
                }
                else
                {
                    // For a root such as C:\ GetParent returns null, so FullName throws and the
                    // catch below watches the root itself.
                    strWatchFullPath = Directory.GetParent(strSelectPath).FullName;
                }
            }
            catch (Exception)
            {
                //  Nel caso fallisca mantengo il path d'origine 
                strWatchFullPath =  strSelectPath;
            }

            //  Stoppo solo se si tratta di un item mai selezionato prima della directory corrente
            if (strWatcherSelectPath != null && String.Compare(strWatchFullPath, strWatcherSelectPath, false) == 0 && fileWatcher != null)
            {
                // Same folder and a live watcher: nothing to change.
                return;
            }
            strWatcherSelectPath = strWatchFullPath;

            try
            {
                if (fileWatcher == null)
                {
                    // Handlers are attached only here, on creation, so reusing the instance never
                    // subscribes them twice.
                    fileWatcher = new FileSystemWatcher();

                    fileWatcher.Path = strWatcherSelectPath;
                    // Only name changes are reported, so writes to file contents raise no event;
                    // changes anywhere below the folder arrive too.
                    fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                    fileWatcher.IncludeSubdirectories = true;

                    fileWatcher.Created += OnCreated;
                    fileWatcher.Deleted += OnDeleted;
                    fileWatcher.Renamed += OnRenamed;
                    fileWatcher.Error += OnError;
                }
                else
                {
                    // Events are paused before retargeting and turned back on below for the new
                    // folder.
                    fileWatcher.EnableRaisingEvents = false;
                    fileWatcher.Path = strWatcherSelectPath;
                }
                fileWatcher.EnableRaisingEvents = true;
                bfileWatcherStarted = true;
            }
            catch (Exception)
            {
                // On failure the watcher is disposed, but the remembered folder stays set; because
                // fileWatcher is then null, the next call for the same folder tries again.
                StopWatcher();
            }


        }

        public void StopWatcher()
        {
            if (fileWatcher != null)
            {
                fileWatcher.EnableRaisingEvents = false;
                fileWatcher.Dispose();
            }
            bfileWatcherStarted = false;
            // Clearing the field makes the next SetWatcher build a new watcher with handlers.
            fileWatcher = null;
        }

        void OnError(object source, System.IO.ErrorEventArgs e)
        {
            // Errors while the watched folder still exists are ignored and watching goes on; the
            // watch stops only if the folder is gone.
            if (!Directory.Exists(strWatcherSelectPath))
            {
                StopWatcher();
            }
        }

        void OnDeleted(object sender, FileSystemEventArgs e)
        {
            // The lock makes these handlers run one at a time on this instance.
            lock (this)
            {
                string strFullPath = e.FullPath;
                string strParentPath = "";
                try
                {
                    strParentPath = Directory.GetParent(strFullPath).FullName;
                }
                catch (Exception)
                {
                    return;
                }

                // The deleted item can no longer be checked, so only its parent must still exist.
                if (!Directory.Exists(strParentPath))
                {
                    return;
                }

                if (!CheckPath(strParentPath))
                {
                    return;
                }

                //  Blocca e aggiorna
                userControlSourceSelection.Dispatcher.BeginInvoke(new delegateDelOrRename(userControlSourceSelection.DelOrRenameWatch), new object[] {strFullPath, strParentPath});
            }
        }

        void OnCreated(object sender, FileSystemEventArgs e)
        {
            lock (this)
            {
                string strFullPath = e.FullPath;
                // Items already gone by the time the event is handled are skipped.
                if (!Directory.Exists(strFullPath) && !File.Exists(strFullPath))
                {
                    return;
                }

                string strParentPath = "";
                try
                {
                    strParentPath = Directory.GetParent(strFullPath).FullName;
                }
                catch (Exception)
                {
                    return;
                }

                if (!Directory.Exists(strParentPath))
                {
                    return;
                }

                if (!CheckPath(strParentPath))
                {
                    return;
                }

                // The control receives only the parent folder, not the new item's path.
                userControlSourceSelection.Dispatcher.BeginInvoke(new delegateView(userControlSourceSelection.CreateDirWatch), new object[] { strParentPath});
            }
        }

        /// <summary>
        /// Returns false for folders whose changes must not reach the control: the desktop's parent
        /// folder except the desktop and Personal folders, the Temp folder beside the system
        /// folder, the internet cache and the user temp path. Each test is a case-sensitive
        /// substring match.
        /// </summary>
        bool CheckPath(string strFullPath)
        {
            string systemPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string personalPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // E.g. with the desktop at C:\Users\U\Desktop, C:\Users\U\AppData\Local is rejected
            // while C:\Users\U\Desktop\Sub passes.
            if (strFullPath.Contains(Directory.GetParent(systemPath).FullName) && !strFullPath.Contains(systemPath) &&
                !strFullPath.Contains(personalPath))
            {
                return false;
            }
            string systemFullPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // Uses the parent's string form, e.g. C:\Windows\System32 gives C:\Windows\Temp.
            string strWindowsTempPath = Directory.GetParent(systemFullPath) + "\\Temp";
            if (strFullPath.Contains(strWindowsTempPath))
            {
                return false;
            }
            string tsCachePath = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
            if (strFullPath.Contains(tsCachePath))
            {
                return false;
            }
            string tempPath = System.IO.Path.GetTempPath();
            if (strFullPath.Contains(tempPath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike creations and deletions, renames are not passed through CheckPath. The old full
        /// path goes to the control, while the parent comes from the new path.
        /// </summary>
        void OnRenamed(object sender, RenamedEventArgs e)
        {
            lock (this)
            {
                string strFullPath = e.FullPath;
                string strOldFullPath = e.OldFullPath;
                string strParentPath = "";
                try
                {
                    strParentPath = Directory.GetParent(strFullPath).FullName;
                }
                catch (Exception)
                {
                    return;
                }
                if (!Directory.Exists(strParentPath))
                {
                    return;
                }

                userControlSourceSelection.Dispatcher.BeginInvoke(new delegateDelOrRename(userControlSourceSelection.DelOrRenameWatch), new object[] { strOldFullPath, strParentPath});
              
            }
        }

        /// <summary>
        /// isDisposing is not read, so the finalizer and Dispose release the watcher the same way.
        /// </summary>
        ~DirWatcher()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (fileWatcher != null)
            {
                fileWatcher.Dispose();
                fileWatcher = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped once the watcher has been released explicitly.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// These signatures match the control's DelOrRenameWatch and CreateDirWatch, which the
        /// handlers wrap to pass to Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void delegateDelOrRename(string strOldFullPath, string strParentPath);
        private delegate void delegateView(string strPath);
    }
}
