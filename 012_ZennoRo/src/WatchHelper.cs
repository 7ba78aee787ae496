/*
 * Keeps one folder node in step with its directory on disk. A FileSystemWatcher on that directory
 * alone reports files and subfolders being created, deleted and renamed. Each handler locks the
 * FolderInfo and updates its ChildNodes, AllFiles, CheckedFiles or check state through the
 * FileTree's dispatcher. When the folder is the selected item, the handler also asks the host to
 * refresh its file view. Callers construct it from a FolderInfo, set FileTree, then call
 * StartWatch; StopWatch ends watching for good.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZennoRo.Model;
using ZennoRo.Data;
namespace ZennoRo
{
    public class WatchHelper
    {
        /// <summary>
        /// Must be set before any event arrives, because Invoke uses its Dispatcher. The
        /// RefreshFolder and Host refresh calls are skipped while it is null.
        /// </summary>
        public UCFileTree FileTree { get; set; }
        FileSystemWatcher _watcher;
        FolderInfo _currentFolder;
        string _path;
        /// <summary>
        /// The path constructor runs first, so the watcher is built before _currentFolder is
        /// assigned. The handlers rely on _currentFolder, and only this constructor sets it.
        /// </summary>
        public WatchHelper(FolderInfo folder) : this(folder.FullPath)
        {
            if (folder == null)
            {
                return;
            }
            this._currentFolder = folder;
        }
        public WatchHelper(string path)
        {
            // For a missing directory, both _path and _watcher stay null, and StartWatch later
            // returns without watching.
            if (!CommonProvider.Directory.Exists(path))
            {
                return;
            }
            this._path = path;
            this._watcher = new FileSystemWatcher(path);
            // Only direct entries of the folder are reported, and only name changes (create,
            // delete, rename), not content writes.
            _watcher.IncludeSubdirectories = false;
            _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
            _watcher.Created += _watcher_Created;
            _watcher.Deleted += _watcher_Deleted;
            _watcher.Error += _watcher_Error;
            _watcher.Renamed += _watcher_Renamed;
        }
        private void _watcher_Renamed(object sender, RenamedEventArgs e)
        {
            LogHelper.Log(@"FileSystemWatch Rename:{0}-->{1}", e.OldFullPath, e.FullPath);
            lock (_currentFolder)
            {
                {
                    // A child node whose path matches the old path is renamed in place. Otherwise
                    // the old path is looked up as a file in AllFiles. Events arrive on a watcher
                    // thread, so changes to the node go through Invoke.
                    var renameFolder = CommonProvider.IsNotNull(_currentFolder.ChildNodes) ? _currentFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsPathEqual(o.FullPath, e.OldFullPath)) : null;
                    if (renameFolder != null)
                    {
                        Action a = delegate ()
                        {
                            renameFolder.FullPath = e.FullPath;
                            renameFolder.DisplayName = Path.GetFileName(renameFolder.FullPath);
                            // If the parent is not fully checked (false or indeterminate), a
                            // renamed child that was checked or indeterminate is reset to false.
                            // Example: parent null and child true gives child false; a parent that
                            // is true leaves the child unchanged.
                            if ((!_currentFolder.IsChecked.GetValueOrDefault() || (_currentFolder.IsChecked == null)))
                            {
                                if (renameFolder.IsChecked.GetValueOrDefault() || (renameFolder.IsChecked == null))
                                {
                                    renameFolder.IsChecked = false;
                                }
                            }
                        };
                        this.Invoke(a);
                        if (_currentFolder.IsSelectedItem)
                        {
                            if (FileTree != null && FileTree.Host != null)
                            {
                                FileTree.Host.RefreshFileView();
                            }
                        }
                    }
                    else
                    {
                        //目前重命名只针对文目数据可以进行其它数据的修改
                        if (CommonProvider.IsNull(_currentFolder.AllFiles))
                        {
                            // When the folder has no file list, nothing is updated and no refresh
                            // happens.
                            return;
                        }
                        var oldFile = _currentFolder.AllFiles.FirstOrDefault(o => CommonProvider.IsPathEqual(o, e.OldFullPath));
                        if (oldFile != null)
                        {
                            // The old path is removed and the new one appended, so the file moves
                            // to the end of AllFiles. When the folder is fully checked,
                            // CheckedFiles is reset from AllFiles so the new name stays checked.
                            _currentFolder.AllFiles.Remove(oldFile);
                            _currentFolder.AllFiles.Add(e.FullPath);
                            if (_currentFolder.IsChecked.GetValueOrDefault() && (_currentFolder.IsChecked != null))
                            {
                                _currentFolder.CheckedFiles = _currentFolder.AllFiles;
                            }
                        }
                        if (_currentFolder.IsSelectedItem)
                        {
                            if (FileTree != null && FileTree.Host != null)
                            {
                                FileTree.Host.RefreshFileView();
                            }
                        }
                    }
                }
            }
        }
        private void _watcher_Error(object sender, ErrorEventArgs e)
        {
            LogHelper.Log(@"FileSystemWatch Error:{0}-->{1}", e.GetException());
        }
        private void _watcher_Changed(object sender, FileSystemEventArgs e)
        {
            LogHelper.Log(@"FileSystemWatch Changed:{0}-->{1}", e.ChangeType, e.FullPath);
        }
        private void _watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            Action updateUi = null;
            LogHelper.Log(@"FileSystemWatch Deleted:{0}-->{1}", e.ChangeType, e.FullPath);
            // The deleted path is looked up independently as a child node, in AllFiles and in
            // CheckedFiles, and each match is removed on the UI thread.
            lock (_currentFolder)
            {
                string deleteFile = e.FullPath;
                if (CommonProvider.IsNotNull(_currentFolder.ChildNodes))
                {
                    var deleteFolder = _currentFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsPathEqual(o.FullPath, e.FullPath));
                    if (deleteFolder != null)
                    {
                        updateUi = delegate ()
                        {
                            _currentFolder.ChildNodes.Remove(deleteFolder);
                        };
                        this.Invoke(updateUi);
                        if (_currentFolder.IsSelectedItem)
                        {
                            if (FileTree != null && FileTree.Host != null)
                            {
                                FileTree.Host.RefreshFileView();
                            }
                        }
                    }
                }
                if (CommonProvider.IsNotNull(_currentFolder.AllFiles) && _currentFolder.AllFiles.Contains(deleteFile))
                {
                    Action a = delegate ()
                    {
                        _currentFolder.AllFiles.Remove(deleteFile);
                    };
                    this.Invoke(a);
                }

                if (CommonProvider.IsNotNull(_currentFolder.CheckedFiles) && _currentFolder.CheckedFiles.Contains(deleteFile))
                {
                    Action a = delegate ()
                    {
                        _currentFolder.CheckedFiles.Remove(deleteFile);
                        // Losing a checked file from a fully checked folder turns IsChecked to
                        // null (indeterminate). Example: IsChecked true with CheckedFiles {a, b};
                        // deleting a leaves {b} and IsChecked null.
                        if (_currentFolder.IsChecked.GetValueOrDefault() && (_currentFolder.IsChecked != null))
                        {
                            _currentFolder.IsChecked = null;
                        }
                    };
                    this.Invoke(a);
                }
                if (_currentFolder.IsSelectedItem)
                {
                    if (FileTree != null && FileTree.Host != null)
                    {
                        FileTree.Host.RefreshFileView();
                    }
                }
            }
        }
        private void _watcher_Created(object sender, FileSystemEventArgs e)
        {
            lock (_currentFolder)
            {
                Action fileAction = null;
                Action dirAction = null;
                string newPath = e.FullPath;
                // The event does not say whether a file or a folder was created, so the path is
                // probed on disk. A path that is already gone matches neither branch and is
                // ignored.
                if (CommonProvider.File.Exists(newPath))
                {
                    if (CommonProvider.IsNotNull(_currentFolder.AllFiles))
                    {
                        if (!_currentFolder.AllFiles.Contains(newPath))
                        {
                            fileAction = delegate ()
                            {
                                _currentFolder.AllFiles.Add(newPath);
                            };
                            this.Invoke(fileAction);
                        }
                    }
                    else
                    {
                        // A null AllFiles is replaced by a new list that holds just this file.
                        dirAction = delegate ()
                        {
                            _currentFolder.AllFiles = new List<string> { { newPath } };
                        };
                        this.Invoke(dirAction);
                    }
                    if (_currentFolder.IsSelectedItem)
                    {
                        if (FileTree != null && FileTree.Host != null)
                        {
                            FileTree.Host.RefreshFileView();
                        }
                    }
                }
                if (CommonProvider.Directory.Exists(newPath))
                {
                    FolderInfo newFolderInfo;
                    if (_currentFolder.FileExplorerData == null)
                    {
                        return;
                    }
                    try
                    {
                        // The new folder is first added to the FileExplorerData, then converted
                        // with DataFactory.GetFolderInfo, which applies the keyword and path
                        // filters. A filtered folder yields null, and the handler returns without
                        // adding a node. Any exception here also ends the handler with no log
                        // entry.
                        var data = _currentFolder.FileExplorerData.InsertFromPath(newPath);
                        if (data == null)
                        {
                            return;
                        }
                        else
                        {
                            newFolderInfo = DataFactory.GetFolderInfo(data, _currentFolder);
                        }
                    }
                    catch
                    {
                        return;
                    }
                    if (newFolderInfo == null)
                    {
                        return;
                    }
                    Action a = delegate ()
                     {
                         // Starts the child list with this folder when the folder had none yet.
                         if (_currentFolder.ChildNodes == null)
                         {
                             _currentFolder.ChildNodes = new RangeObservableCollection<FolderInfo>();
                         }
                         _currentFolder.ChildNodes.Add(newFolderInfo);
                     };
                    this.Invoke(a);
                    // The icon is loaded outside the dispatcher call and only assigned on the UI
                    // thread.
                    var icon = CommonProvider.LoadFileInfo(newPath, FileAttributes.Directory);
                    Action a1 = delegate ()
                    {
                        (newFolderInfo as FolderInfo).Icon = icon;
                    };
                    this.Invoke(a1);
                    if (FileTree != null)
                    {
                        // The new node arrives with one placeholder child and IsLoaded false, as
                        // built by DataFactory.GetFolderInfo, before FileTree refreshes it.
                        FileTree.RefreshFolder(newFolderInfo);
                        if (_currentFolder.IsSelectedItem)
                        {
                            if (FileTree.Host != null)
                            {
                                FileTree.Host.RefreshFileView();
                            }
                        }
                    }
                }
            }
        }

        private void Invoke(Action a)
        {
            // Dispatcher.Invoke runs the action synchronously on the UI thread, so the calling
            // handler waits there while still holding the lock on _currentFolder.
            this.FileTree.Dispatcher.Invoke(a);
        }
        public void StartWatch()
        {
            // The directory is checked again, so a folder deleted since construction is not
            // watched. Exceptions from enabling events are logged, not thrown.
            if (!CommonProvider.Directory.Exists(this._path))
            {
                return;
            }
            try
            {
                if (this._watcher != null)
                {
                    this._watcher.EnableRaisingEvents = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
        public void StopWatch()
        {
            try
            {
                if (this._watcher != null)
                {
                    this._watcher.EnableRaisingEvents = false;
                    // The watcher is disposed here, so this instance cannot resume watching;
                    // watching again needs a new WatchHelper.
                    this._watcher.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
    }
}
