/*
 * Moves mobile backup data from an old folder to a new one inside a dialog, and reports progress
 * and the result through bound properties. Loading compares the two normalized paths. A pipeline
 * order then scans the old folder into a FileInformation tree, sums its file sizes and checks the
 * free space on the target. OnMoveNow relies on that tree and total: it starts a worker thread
 * that copies the tree in 2 MiB chunks and posts each progress step to the owner window's
 * dispatcher, where UpdateCopyProgress decides the outcome. On success the accepted first-level
 * folders are deleted from the old location; on cancel or copy error, same-named entries are
 * removed from the new one. The worker and UI threads share _isCancel, _error and _totalFileSize
 * as plain fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

using Ellemex.TalriZa.Commands;
using Ellemex.TalriZa.Threads;

using TalriZa.SmartPhone.CommonWindow;
using TalriZa.Common;

using NBEngineLib;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// Progress message posted from the copy thread to the UI thread: bytes copied so far, against
    /// the total to copy.
    /// </summary>
    public class FileProcessArgs
    {
        public long TotalFileSize { get; set; }

        public long FilePosition { get; set; }
    }

    /// <summary>
    /// Node of the scanned tree: a file or directory path, its parent node (null for the root) and,
    /// for directories, the child nodes; file nodes get an empty child list.
    /// </summary>
    public class FileInformation
    {
        public string FullName { get; set; }

        public FileInformation Directory { get; set; }

        public FileType FileType { get; set; }

        public List<FileInformation> ChildrenFileInfos { get; set; }
    }

    internal class MoveBackupProcessViewModel : ViewModelBase, IMessagePageViewModel, IResultPageViewModel, ICommonWindowViewModel, IWaitingPageViewModel
    {
        #region Field

        private const UInt16 FOF_NOCONFIRMATION = 0x0010;
        private const UInt16 FOF_ALLOWUNDO = 0x0040;
        /// <summary>
        /// Flag set for a silent delete: FOF_NOCONFIRMATION combined with further shell flag bits,
        /// OR-ed with FOF_ALLOWUNDO in RemoveNewFolderFiles.
        /// </summary>
        private const UInt16 FOF_NO_UI = 0x0004 | FOF_NOCONFIRMATION | 0x0200 | 0x0400; 
        private String _oldPath;
        private String _newPath;
        private String _backupPathErrorMessage;
        private bool _isBusy;
        private System.Windows.Input.ICommand _moveNowCommand;
        private System.Windows.Input.ICommand _selectAgainCommand;
        private bool _isSuccessful;
        private bool _isSelectAgain;
        private String _warnSuccessfulMessage;
        private String _copyFileFailMessage;
        private CommonWindow.DisplayMode _displayMode;
        private double _progressPercent;
        private bool _isRemoveOldBackupData;
        private System.Windows.Input.ICommand _stopCommand;
        private Window _owner;
        private Thread _copyThread;
        /// <summary>
        /// Set on the UI thread by OnStop and read by the copy thread between chunks and files;
        /// OnMoveNow resets it.
        /// </summary>
        private bool _isCancel;
        /// <summary>
        /// Set by the copy thread on failure and read by UpdateCopyProgress; None means the copy
        /// may go on.
        /// </summary>
        private ErrorType _error;
        /// <summary>
        /// Sum of all file lengths in the scanned tree, used as the denominator for progress.
        /// </summary>
        private long _totalFileSize;
        private long _targetFreeSpace;
        private IOrderProcessingFactory _orderFactory;
        private System.Windows.Input.ICommand _cancelCommand;
        private System.Windows.Input.ICommand _loadCommand;
        /// <summary>
        /// Scanned tree of the old folder, filled by CalculateSrcAndTargetSize and handed to the
        /// copy thread by OnMoveNow.
        /// </summary>
        private List<FileInformation> _fileInfoList = new List<FileInformation>();
        /// <summary>
        /// Full paths of the first-level folders the scan accepted; these are the folders deleted
        /// from the old location after a successful copy.
        /// </summary>
        private List<String> _firstLevelFolderPathsList = new List<string>();
        /// <summary>
        /// Chunk size for each read and write in CopyFile: 2 × 1024 × 1024 = 2,097,152 bytes.
        /// </summary>
        private readonly int ReadBytesOnce = 2 * 1024 * 1024;

        /// <summary>
        /// Only the length of this value is used: a first-level folder counts as backup data when
        /// it holds a file whose extension has the same length.
        /// </summary>
        private static readonly string MobileBackupGUIDExample = ".bdfc958e210ebba837ae85ed15a7b8a2";
        /// <summary>
        /// A first-level folder with this name is accepted without the backup-file check.
        /// </summary>
        private static readonly string CacheFolderName = ".cache";
        #endregion

        #region Interface

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern UInt32 GetLastError();

        public enum FO_Func : uint
        {
            FO_MOVE = 0x0001,
            FO_COPY = 0x0002,
            FO_DELETE = 0x0003,
            FO_RENAME = 0x0004
        }

        /// <summary>
        /// Declared as a class so the marshaller passes a pointer to it, as SHFileOperation
        /// expects; [In, Out] copies fields such as fAnyOperationsAborted back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public FO_Func wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            public Int32 fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SHFileOperation([In, Out] SHFILEOPSTRUCT lpFileOp);
        #endregion

        #region Property
        #region Binding

        public String OldPath
        {
            get { return _oldPath; }
            set
            {
                _oldPath = value;
                OnPropertyChanged("OldPath");
            }
        }

        public String NewPath
        {
            get { return _newPath; }
            set
            {
                _newPath = value;
                OnPropertyChanged("NewPath");
            }
        }

        public String BackupPathErrorMessage
        {
            get { return _backupPathErrorMessage; }
            set
            {
                _backupPathErrorMessage = value;
                OnPropertyChanged("BackupPathErrorMessage");
                // IsShowBackupPathError is derived from this message, so its change is raised here
                // too.
                OnPropertyChanged("IsShowBackupPathError");
            }
        }
        public bool IsShowBackupPathError
        {
            get { return !string.IsNullOrEmpty(BackupPathErrorMessage); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public System.Windows.Input.ICommand MoveNowCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _moveNowCommand ?? (_moveNowCommand = new DelegateCommand(OnMoveNow));
            }
        }

        public System.Windows.Input.ICommand SelectAgainCommand
        {
            get
            {
                return _selectAgainCommand ?? (_selectAgainCommand = new DelegateCommand(OnSelectAgain));
            }
        }

        public bool IsSuccessful
        {
            get { return _isSuccessful; }
            private set
            {
                _isSuccessful = value;
                OnPropertyChanged("IsSuccessful");
            }
        }

        public bool IsSelectAgain
        {
            get { return _isSelectAgain; }
            private set
            {
                _isSelectAgain = value;
                OnPropertyChanged("IsSelectAgain");
            }
        }

        public String WarnSuccessfulMessage
        {
            get { return _warnSuccessfulMessage; }
            set
            {
                _warnSuccessfulMessage = value;
                OnPropertyChanged("WarnSuccessfulMessage");
                // IsShowWarnSuccessful is derived from this message, so its change is raised as
                // well.
                OnPropertyChanged("IsShowWarnSuccessful");
            }
        }

        public String CopyFileFailMessage
        {
            get { return _copyFileFailMessage; }
            set
            {
                _copyFileFailMessage = value;
                OnPropertyChanged("CopyFileFailMessage");
            }
        }

        public bool IsShowWarnSuccessful
        {
            get { return !string.IsNullOrEmpty(WarnSuccessfulMessage); }
        }

        public CommonWindow.DisplayMode DisplayMode
        {
            get { return _displayMode; }
            private set
            {
                _displayMode = value;
                OnPropertyChanged("DisplayMode");
            }
        }

        /// <summary>
        /// Always allows closing, even while the copy thread is running.
        /// </summary>
        public bool CanClose()
        {
            return true;
        }

        public double ProgressPercent
        {
            get { return _progressPercent; }
            private set
            {
                _progressPercent = value;
                OnPropertyChanged("ProgressPercent");
            }
        }

        public bool IsRemoveOldBackupData
        {
            get { return _isRemoveOldBackupData; }
            private set
            {
                _isRemoveOldBackupData = value;
                OnPropertyChanged("IsRemoveOldBackupData");
                // ProgessDescription depends on this flag, so bound text is refreshed together
                // with it.
                OnPropertyChanged("ProgessDescription");
            }
        }

        public String ProgessDescription
        {
            get
            {
                if (IsRemoveOldBackupData)
                {
                    return UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_REMOVEING"); 
                }
                return UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_COPYING");
            }
        }

        public System.Windows.Input.ICommand StopCommand
        {
            get
            {
                return _stopCommand ?? (_stopCommand = new DelegateCommand(OnStop));
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancel));
            }
        }

        public System.Windows.Input.ICommand LoadCommand
        {
            get
            {
                return _loadCommand ?? (_loadCommand = new DelegateCommand(OnLoad));
            }
        }
        #endregion
        #endregion

        #region Constructor && Destructor

        /// <summary>
        /// Only stores the window and paths; nothing is scanned until LoadCommand runs OnLoad.
        /// </summary>
        public MoveBackupProcessViewModel(Window owner, string curBackupDataPath, string newPath)
        {
            this._owner = owner;
            this._oldPath = curBackupDataPath;
            this._newPath = newPath;
        }

        ~MoveBackupProcessViewModel()
        {
            this._owner = null;
        }
        
        #endregion

        #region Event

        private void OnLoad()
        {
            try
            {
                // Sets the field directly, so no IsSelectAgain change notification is raised here.
                _isSelectAgain = false;
                BackupPathErrorMessage = null;
                // Paths that differ only in case or in a trailing separator count as the same,
                // e.g. C:\Backup\ and c:\backup; in that case no scan is started.
                if (string.Equals(NormalizePath(OldPath), NormalizePath(NewPath), StringComparison.OrdinalIgnoreCase))
                {
                    BackupPathErrorMessage = UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_SAMEPATH");
                    return;
                }
                // IsBusy is cleared again by OnOrderCompleted_CalculateSrcAndTargetSize when the
                // scan order ends.
                IsBusy = true;
                //start a pinpeline order
                StartCalculateSrcAndTargetSize();
            }
            catch (Exception exc)
            {
                App.RaiseExceptionIgnoredEvent(exc);
            }
        }

        private void OnStop()
        {
            Nullable<bool> result = UtilityFunctions.ShowTaskDialog("", 
                                                                    UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_REALLYTOCANCEL"),     
                                                                    UtilityFunctions.LoadString("IDS_YES"),
                                                                    UtilityFunctions.LoadString("IDS_NO"),
                                                                    null);
            if (result == true)
            {
                // Only the flag is set; the copy thread sees it between chunks and files, and the
                // next progress update on the UI thread turns it into the cancel result.
                _isCancel = true;
            }
        }

        private void OnCancel()
        {
            _owner.Close();
        }

        private void OnMoveNow()
        {
            try
            {
                _isCancel = false;
                _error = ErrorType.None;
                // The target is created up front so the copy can write into it.
                if (!Directory.Exists(NewPath))
                {
                    Directory.CreateDirectory(NewPath);
                }

                if (Directory.Exists(OldPath))
                {
					//no media file
					if (_fileInfoList.Count != 0 && _totalFileSize == 0)
					{
						// Recomputes the total when the tree is known but the sum is zero, e.g. a
						// tree that holds only empty files or folders.
						_totalFileSize = GetTotalFileSize(_fileInfoList, 0);
					}

					// Nothing was scanned, so the move ends as a success at once and no thread is
					// started.
					if (_fileInfoList.Count == 0 && _totalFileSize == 0)
					{
						IsSuccessful = true;
						DisplayMode = CommonWindow.DisplayMode.DisplayResult;
						return;
					}
					
					DisplayMode = CommonWindow.DisplayMode.DisplayWaiting;

                    // The copy runs on its own thread with the tree as argument; every UI change
                    // comes back through the dispatcher in UpdateCopyProgress.
                    _copyThread = new Thread(CopyFile);
                    _copyThread.Start(this._fileInfoList);
                }
                else
                {
                    // A missing old folder leaves nothing to move, which is reported as success.
                    IsSuccessful = true;
                    DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                }
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
                IsSuccessful = false;
                DisplayMode = CommonWindow.DisplayMode.DisplayResult;
            }
        }

        private void OnSelectAgain()
        {
            IsSelectAgain = true;
            // The flag is set before closing, so a caller that reads IsSelectAgain after the
            // window closes sees true.
            _owner.Close();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Returns the full path without trailing separators; null stays null, and a path that
        /// GetFullPath rejects is only trimmed.
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (path == null)
            {
                return path;
            }
            try
            {
                path = Path.GetFullPath(path);
            }
            catch (Exception)
            {
            }
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Deletes each recorded first-level folder with its contents. Returns false if any delete
        /// throws or leaves the folder behind, and a failure does not stop the remaining deletes.
        /// </summary>
        private bool RemoveOldFolderFiles()
        {
            bool b_ok = true;

            foreach (var path in _firstLevelFolderPathsList)
            {
                try
                {
                    Directory.Delete(path, true);
                    if (Directory.Exists(path))
                    {
                        b_ok = false;
                    }
                }
                catch (Exception exc)
                {
                    b_ok = false;
                    //not reture, delete others dirctory
                    App.RaiseExceptionIgnoredEvent(exc);
                }
            }
            
            return b_ok;
        }

        /// <summary>
        /// Undoes a partial copy by matching names: for each top-level file and folder of OldPath,
        /// a same-named entry under NewPath is removed, files directly and folders through the
        /// shell.
        /// </summary>
        private void RemoveNewFolderFiles()
        {
            if (Directory.Exists(NewPath))
            {
                var directoryInfo = new DirectoryInfo(OldPath);
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    string destFileName = Path.GetFileName(fileInfo.FullName);
                    string destPath = Path.Combine(NewPath, destFileName);
                    if (File.Exists(destPath))
                    {
                        try
                        {
                            File.Delete(destPath);
                        }
                        catch (Exception exc)
                        {

                        }
                    }                        
                }

                DirectoryInfo[] subDirectoryInfos = directoryInfo.GetDirectories();
                if (subDirectoryInfos.Length > 0)
                {
                    for (int i = 0; i < subDirectoryInfos.Length; i++)
                    {
                        string destFileName = Path.GetFileName(subDirectoryInfos[i].FullName);
                        string destPath = Path.Combine(NewPath, destFileName);
                        if (Directory.Exists(destPath))
                        {
                            try
                            {
                                // use the shell's recycle bin, so it is recoverable
                                var shf = new SHFILEOPSTRUCT
                                {
                                    wFunc = FO_Func.FO_DELETE,
                                    pFrom = destPath + '\0',
                                    fFlags = (FOF_ALLOWUNDO | FOF_NO_UI),
                                    hwnd = new WindowInteropHelper(_owner).Handle,
                                    lpszProgressTitle = ""
                                };
                                // pFrom ends with an extra '\0' because SHFileOperation reads a
                                // list closed by two null characters, and the marshaller adds the
                                // second one. A false result is followed only by a GetLastError
                                // call, and the loop goes on.
                                if (SHFileOperation(shf) == false)
                                {
                                    GetLastError();
                                }
                            }
                            catch(Exception exc)
                            {
                                
                            }
                        }  
                    }
                }
            }
        }
            
        /// <summary>
        /// Builds the tree from a synthetic root node for the given folder. The root itself is not
        /// in the returned list, only its accepted children. An exception is reported and returns
        /// what was gathered before it.
        /// </summary>
        private List<FileInformation> GetFileDirectoryStructure(string sourceFolder)
        {
            var fileInfoList = new List<FileInformation>();
            try
            {
                var rootFileInfo = new FileInformation
                {
                    ChildrenFileInfos = new List<FileInformation>(),
                    FullName = sourceFolder,
                    Directory = null,
                    FileType = FileType.Directory
                };

                //get all file info
                fileInfoList = GetFileDirectoryStructure(rootFileInfo, fileInfoList, true);
            }
            catch (Exception exc)
            {

                App.RaiseExceptionIgnoredEvent(exc);
            }
            
            return fileInfoList;
        }

        /// <summary>
        /// Appends the files and accepted subfolders of parentFileInfo to fileInfoList, and
        /// recurses into each accepted folder with that folder's own child list, so the tree nests.
        /// At the first level, files in the root are skipped and a subfolder is accepted only if it
        /// is named .cache or holds a backup-marker file; deeper levels take every entry.
        /// </summary>
        private List<FileInformation> GetFileDirectoryStructure(FileInformation parentFileInfo, List<FileInformation> fileInfoList, bool isFirstLevel)
        {	
            if (!Directory.Exists(parentFileInfo.FullName))
            {
                return fileInfoList;
            }

            var directoryInfo = new DirectoryInfo(parentFileInfo.FullName);
            if (!isFirstLevel)
            {
                try
                {
                    foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                    {
                        fileInfoList.Add(new FileInformation
                        {
                            ChildrenFileInfos = new List<FileInformation>(),
                            FullName = fileInfo.FullName,
                            Directory = parentFileInfo,
                            FileType = FileType.File
                        });
                    }
                }
                catch(Exception exc)
                {
                    //if has the file which has not the read permissions, then not throw exception
                    App.RaiseExceptionIgnoredEvent(exc);
                }
            }

            DirectoryInfo[] childDirectoryInfos = directoryInfo.GetDirectories();
            if (childDirectoryInfos.Length > 0)
            {
                for (int i = 0; i < childDirectoryInfos.Length; i++)
                {
                    FileInformation childFileInfo = new FileInformation
                    {
                        ChildrenFileInfos = new List<FileInformation>(),
                        FullName = childDirectoryInfos[i].FullName,
                        Directory = parentFileInfo,
                        FileType = FileType.Directory
                    };

                    bool b_ok = true;
                    string fileName = Path.GetFileName(childDirectoryInfos[i].FullName);
					// A non-cache first-level folder starts rejected and is accepted only when one
					// of its own files passes the marker test; a folder whose files cannot be
					// listed stays rejected.
					if (isFirstLevel && !fileName.Equals(CacheFolderName, StringComparison.OrdinalIgnoreCase))
                    {
						b_ok = false;

						var firstLevelFolderInfo = new DirectoryInfo(childFileInfo.FullName);
						try
						{
							foreach (FileInfo fileInfo in firstLevelFolderInfo.GetFiles())
							{
								// For a name such as ".abc", the name without extension is empty
								// and the extension is ".abc", so only dot-leading names with a
								// single dot can pass, and then only by length.
								string fileExtension = Path.GetExtension(fileInfo.FullName);
								string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileInfo.FullName);
								//this folder is mobile backup
								if (string.IsNullOrEmpty(fileNameWithoutExtension) &&
									fileExtension.Length == MobileBackupGUIDExample.Length)
								{
									b_ok = true;
									break;
								}
							}
						}
						catch (Exception exc)
						{
							App.RaiseExceptionIgnoredEvent(exc);
						}
                    }

                    if (b_ok)
                    {
                        if (isFirstLevel)
                        {
                            //save firt level folder infos
                            _firstLevelFolderPathsList.Add(childFileInfo.FullName);
                        }

                        //save folder 
                        fileInfoList.Add(childFileInfo);
                        // The recursion fills the child's own list, so each directory node carries
                        // its whole subtree.
                        childFileInfo.ChildrenFileInfos = GetFileDirectoryStructure(childFileInfo, childFileInfo.ChildrenFileInfos, false);
                    }
                }
            }

            return fileInfoList;
        }

        /// <summary>
        /// Sums file lengths over the whole tree by passing the running total through the
        /// recursion; e.g. files of 3 and 5 bytes plus a subfolder with a 2-byte file give 10.
        /// Directory nodes add nothing themselves.
        /// </summary>
        private long GetTotalFileSize(List<FileInformation> fileInfoList, long totalFileSize)
        {
            foreach (var fileInfo in fileInfoList)
            {
                if (fileInfo.FileType == FileType.File)
                {
                    var systemFileInfo = new System.IO.FileInfo(fileInfo.FullName);
                    totalFileSize += systemFileInfo.Length;
                }
                else
                {
                    totalFileSize = GetTotalFileSize(fileInfo.ChildrenFileInfos, totalFileSize);
                }
            }
            return totalFileSize;
        }

        /// <summary>
        /// Copies the nodes into directoryPath in order and returns the byte position after them,
        /// which drives progress; it stops early on cancel or error. Each directory is created
        /// before its children are copied recursively.
        /// </summary>
        private long CopyAllFile(string directoryPath, List<FileInformation> fileInfoList, long filePosition)
        {
            foreach (var fileInfo in fileInfoList)
            {
                if (_isCancel || _error != ErrorType.None)
                {
                    break;
                }

                string fileName = Path.GetFileName(fileInfo.FullName);
                string copyPath = Path.Combine(directoryPath, fileName);
                switch (fileInfo.FileType)
                {
                    case FileType.File:
                        if (File.Exists(copyPath))
                        {
                            try
                            {
                                // if target file exists, ovrewrite it, no do nothing
                                File.Delete(copyPath);
                            }
                            catch(Exception exc)
                            {
                                App.RaiseExceptionIgnoredEvent(exc);
                            }
                            // An existing target that cannot be deleted ends the copy with
                            // ExistError, and one progress update is posted so the UI thread shows
                            // the result.
                            if (File.Exists(copyPath))
                            {
                                _error = ErrorType.ExistError;
                                this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs{TotalFileSize = _totalFileSize, FilePosition = filePosition});
                                return filePosition;
                            }
                        }
                        // Advances by the whole file length that CopyFile returns, or by 0 if that
                        // copy failed.
                        long fileSize = CopyFile(fileInfo.FullName, copyPath, filePosition);
                        filePosition += fileSize;                   
                        break;
                    case FileType.Directory:
                        if (!Directory.Exists(copyPath))
                        {
                            Directory.CreateDirectory(copyPath);
                        }
                        if (fileInfo.ChildrenFileInfos.Count > 0)
                        {
                            //use recurrence
                            filePosition = CopyAllFile(copyPath, fileInfo.ChildrenFileInfos, filePosition);
                        }
                        break;
                    default:
                        break;
                }
            }
            return filePosition;
        }
        
        /// <summary>
        /// Thread entry point: copies the tree into NewPath, then makes sure one more update
        /// reaches UpdateCopyProgress when the normal updates would not end the wait.
        /// </summary>
        private void CopyFile(object obj)
        {
            try
            {
                CopyAllFile(NewPath, obj as List<FileInformation>, 0); 
                // After a cancel, an error or a set of empty files no queued update ends the wait,
                // so a final one is queued here.
                if (_isCancel || _error != ErrorType.None || _totalFileSize == 0)
                {
                    // Equal position and total give 100%, and Math.Max avoids a zero total, which
                    // UpdateCopyProgress ignores; e.g. a total of 0 posts 1 of 1.
                    long finalSize = Math.Max(_totalFileSize, 1);
                    this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = finalSize, FilePosition = finalSize });
                }

            }
            catch (Exception exc)
            {
                App.RaiseExceptionIgnoredEvent(exc);
                // Set before posting, so that the queued update takes the error branch.
                _error = ErrorType.UnknownError;
                this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs {TotalFileSize = _totalFileSize, FilePosition = _totalFileSize});
                IsSuccessful = false;
            }
        }

        /// <summary>
        /// Streams one file in chunks and returns its full length, or 0 after an exception, which
        /// also sets CopyError. A progress update is posted before each read.
        /// </summary>
        private long CopyFile(string sourcePath, string destPath, long filePosition)
        {
            try
            {
                //Open the file in source location and copy its content 

                FileInfo fi = new FileInfo(sourcePath);
                FileStream srcStream = fi.OpenRead();
                FileStream destStream = File.Create(destPath);
                long len = fi.Length;

                //total size to be copyied
                long maxPos = len;

                byte[] buffer = new Byte[this.ReadBytesOnce];
                int bytesRead = 0;

                while (true)
                {
                    // Adds the previous chunk before posting. For a 5 MiB file starting at
                    // position P, the posts are P, P+2, P+4 and P+5 MiB, and the last one comes
                    // before the read that returns 0.
                    filePosition += bytesRead;

                    this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = _totalFileSize, FilePosition = filePosition});
                    bytesRead = srcStream.Read(buffer, 0, this.ReadBytesOnce);
                    if (bytesRead == 0) break;
                    // On cancel the chunk just read is not written, but the full file length is
                    // still returned.
                    if (_isCancel)
                    {
                        destStream.Flush();
                        break;
                    }
                    //Write to the stream
                    destStream.Write(buffer, 0, bytesRead);

                    //Flush the text to stream
                    destStream.Flush();

                    Thread.Sleep(1);
                }

                srcStream.Close();
                destStream.Close();

                return maxPos;

            }
            catch (Exception ex)
            {
                _error = ErrorType.CopyError;
            }
            
            return 0;
        }

        /// <summary>
        /// Runs on the UI thread for each posted update and decides the outcome. With no error, a
        /// set cancel flag ends in a cancel result, and a position equal to the total ends in
        /// success plus removal of the old folders. Any error ends in a failure message.
        /// </summary>
        private void UpdateCopyProgress(FileProcessArgs e)
        {
            try
            {
                if (_error == ErrorType.None)
                {
                    if (_isCancel)
                    {
                        IsSuccessful = false;
                        RemoveNewFolderFiles();
                        CopyFileFailMessage = UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_COPYCANCEL"); 
                        DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                        return;
                    }

                    if (e.TotalFileSize == 0)
                    {
                        return;
                    }

                    // Long division truncates before the value becomes a double, e.g. 150 × 100 /
                    // 400 = 37, so exactly 100 is reached only when the position equals the total.
                    ProgressPercent = e.FilePosition * 100 / e.TotalFileSize;
                    if (ProgressPercent == 100)
                    {
                        IsSuccessful = true;
                        // A failed removal still counts as success, but adds a warning message.
                        if (!RemoveOldFolderFiles())
                        {
                            WarnSuccessfulMessage = UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_OLDFOLDERREMOVE");
                        }
                        DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                    }
                }
                else
                {
                    IsSuccessful = false;
                    switch (_error)
                    {
                        // Only CopyError removes same-named entries under NewPath; the other
                        // errors leave the copied data in place. Every listed case shows the same
                        // message.
                        case ErrorType.CopyError:
                            //copy operation was failed
                            RemoveNewFolderFiles();
                            CopyFileFailMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COPY_SUCCEED_PARTIAL);
                            break;
                        case ErrorType.DestError:
                        case ErrorType.UnknownError:
                            //not enough space or unknown error happened
                            CopyFileFailMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COPY_SUCCEED_PARTIAL);
                            break;
                        case ErrorType.ExistError:
                            CopyFileFailMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COPY_SUCCEED_PARTIAL);
                            break;
                        default:
                            break;
                    }
                    DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                }

            }
            catch(Exception exc)
            {
                App.RaiseExceptionIgnoredEvent(exc);
                IsSuccessful = false;
                CopyFileFailMessage = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_COPY_SUCCEED_PARTIAL);
                DisplayMode = CommonWindow.DisplayMode.DisplayResult;
            }
        }

        /// <summary>
        /// Queues the scan as a pipeline order with one item; its completion handler then updates
        /// the space check.
        /// </summary>
        private void StartCalculateSrcAndTargetSize()
        {
            //start a pinpeline order
            PipelineOrder pipelineOrder = new PipelineOrder("CalculateSrcAndTargetSize", null);
            pipelineOrder.OrderItems = new Collection<IOrderItem>();
            pipelineOrder.OrderItems.Add(new OrderItem(new Action(CalculateSrcAndTargetSize)));
            pipelineOrder.Completed += OnOrderCompleted_CalculateSrcAndTargetSize;
            BookAnOrder(pipelineOrder, true);
        }

        private void CalculateSrcAndTargetSize()
        {
            // An exception is reported and leaves _totalFileSize and _targetFreeSpace as they were
            // before the failing step.
            _fileInfoList.Clear();
            try
            {
                //get source file total size
                _fileInfoList = GetFileDirectoryStructure(OldPath);
                if (_fileInfoList.Count == 0)
                {
                    _totalFileSize = 0;
                }
                else
                {
                    _totalFileSize = GetTotalFileSize(_fileInfoList, 0);
                }
                //get target free space
                _targetFreeSpace = GetFreeSpace(_newPath);
            }
            catch (Exception exc)
            {
                App.RaiseExceptionIgnoredEvent(exc);
            }
        }

        /// <summary>
        /// Equal sizes pass the check. A free space of 0 from GetFreeSpace fails it whenever there
        /// is data to copy.
        /// </summary>
        private void OnOrderCompleted_CalculateSrcAndTargetSize(object sender, OderCompletedEventArgs e)
        {
            IsBusy = false;
            if (_targetFreeSpace < _totalFileSize)
            {
                BackupPathErrorMessage = UtilityFunctions.LoadString("IDS_MOBILE_MOVEBACKUP_NOT_ENOUGH_SPACE");
            }
            else
            {
                BackupPathErrorMessage = null;
            }
        }

        /// <summary>
        /// The order factory is created and started once, on first use. With cancelAllOrders,
        /// pending orders are cancelled first, so a repeated load replaces an earlier scan.
        /// </summary>
        private void BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            if (_orderFactory == null)
            {
                _orderFactory = new OrderProcessingFactory(2, 1);
                _orderFactory.StartOrderProcessing();
            }

            if (cancelAllOrders)
            {
                _orderFactory.CancelAllOrders(null);
            }
            
            _orderFactory.BookAnOrder(order);
        }

        /// <summary>
        /// Returns the free bytes on the target's drive and creates the folder first if it is
        /// missing; returns 0 when the folder cannot be created or the drive query throws.
        /// </summary>
        private long GetFreeSpace(String targetPath)
        {
            if (!Directory.Exists(targetPath))
            {
                try
                {
                    Directory.CreateDirectory(targetPath);
                }
                catch (Exception exc)
                {
                    App.RaiseExceptionIgnoredEvent(exc);
                }

                if (!Directory.Exists(targetPath))
                {
                    return 0;
                }
            }

            try
            {
                System.IO.DriveInfo targetDriveInfo = new System.IO.DriveInfo(targetPath);
                return targetDriveInfo.AvailableFreeSpace;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc);
            }

            return 0;
        }
        #endregion // Private Method
    }
}
