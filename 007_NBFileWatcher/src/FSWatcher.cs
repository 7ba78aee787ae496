/*
 * Watches every ready fixed drive for file and directory changes, drops system, temporary, profile
 * and own-data paths, and reports what is left. FSWatcher is a singleton. StartWatching builds the
 * exclusion list, creates one recursive FileSystemWatcher per drive root and starts a 3-second
 * timer that polls for a newly active logon session. Each watcher callback runs IsExcluded, writes
 * an entry to FSChangeRecord and then raises one of four static events that other classes
 * subscribe to. The exclusion list is shared by the watcher callbacks and the timer thread, and
 * code that writes to it locks on the singleton instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using System.Timers;

namespace NBFileWatcher
{
    /// <summary>
    /// Do not use this class directly.
    /// </summary>
    public struct EXCLUDE_WATCHER_PATH
    {
        /// <summary>
        /// exclude type
        /// </summary>
        public E_EXCLUDE_TYPE eType;

        /// <summary>
        /// exclude path
        /// </summary>
        public string strPath;
    }

    /// <summary>
    /// Do not use this enum directly.
    /// </summary>
    public enum E_EXCLUDE_TYPE
    {
        /// <summary>
        /// exclude a directory and its sub directories.
        /// </summary>
        SUB_PATH_MATCH = 0,

        /// <summary>
        /// exclude a file name
        /// </summary>
        FILE_NAME_MATCH,

        /// <summary>
        /// exclude a file path
        /// </summary>
        FILE_PATH_MATCH,
    };

    /// <summary>
    /// File System Watcher Class
    /// </summary>
    public class FSWatcher
    {
        #region fields
        /// <summary>
        /// Created once when the type initializes. It is also the lock object for every change to
        /// SystemExcludePaths.
        /// </summary>
        private static readonly FSWatcher instance = new FSWatcher();
        /// <summary>
        /// Refers only to the most recently created watcher; _watchers keeps every one so
        /// StopWatching can detach them all.
        /// </summary>
        private FileSystemWatcher _watcher = null;
        private List<FileSystemWatcher> _watchers = new List<FileSystemWatcher>();
        /// <summary>
        /// Fires on a thread-pool thread; its handler compares the active session's user with
        /// loginUserName.
        /// </summary>
        System.Timers.Timer checkLoginTimer = new System.Timers.Timer();
        #endregion

        #region constructor and instance
        /// <summary>
        /// Private so that Instance is the only way to reach the object.
        /// </summary>
        private FSWatcher() { }

        /// <summary>
        /// The singleton instance of this class.
        /// </summary>
        public static FSWatcher Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// FileAdded Event
        /// </summary>
        public static event FileSystemEventHandler FileAddedAction;

        /// <summary>
        /// FileRemoved Event
        /// </summary>
        public static event FileSystemEventHandler FileRemovedAction;

        /// <summary>
        /// FileModified Event
        /// </summary>
        public static event FileSystemEventHandler FileModifiedAction;

        /// <summary>
        /// FileRenamed Event
        /// </summary>
        public static event RenamedEventHandler FileRenamedAction;

        /// <summary>
        /// Event log of service
        /// </summary>
        public EventLog ServiceEventLog { get; set; }
        #endregion

        /// <summary>
        /// Captured once when the singleton is built; any path under this directory is treated as
        /// excluded.
        /// </summary>
        private string _currentDir = Environment.CurrentDirectory;
        /// <summary>
        /// Null until InitDefaultExcludePath runs; IsSystemExcludePath fills it on first use if
        /// StartWatching has not done so yet.
        /// </summary>
        private List<EXCLUDE_WATCHER_PATH> SystemExcludePaths = null;
        /// <summary>
        /// Registry subkey names under HKEY_USERS whose folders were already processed, so each one
        /// is read at most once.
        /// </summary>
        private List<string> importedUserList = new List<string>();
        private string loginUserName = string.Empty;

        #region Public Methods
        /// <summary>
        /// 开始监视所有固定磁盘及其子目录
        /// </summary>
        public void StartWatching()
        {
            //监控用户登录事件，如登录，则重新监控用户目录并排除登录用户的 Appdata 和 Local Appdata 目录
            checkLoginTimer.Interval = 3000;
            // The timer is enabled before the watchers exist, so a login check can run while
            // InitDefaultExcludePath is still filling the list; both paths take the lock on
            // instance before writing.
            checkLoginTimer.Enabled = true;
            checkLoginTimer.Elapsed += new ElapsedEventHandler(checkLoginTimer_Elapsed);

            try
            {
                // Builds the exclusion list before any watcher starts, so the first events are
                // already filtered.
                InitDefaultExcludePath();

                //理论上应监视所有磁盘。
                List<string> folderList = GetFixedDrivePaths();

                // A drive that fails in StartWatchingPath is logged there, and the loop goes on
                // with the next drive.
                foreach (string folderPath in folderList)
                {
                    StartWatchingPath(folderPath);
                }
            }
            catch (Exception e)
            {
                // Any failure here is logged and swallowed; the caller gets no signal that
                // watching did not start.
                System.Diagnostics.Trace.TraceWarning("Failed to StartWatching() because an exception occurs.");
                Utility.RaiseExceptionIgnoredEvent(e);
            }
        }

        /// <summary>
        ///  停止监控目录
        /// </summary>
        public void StopWatching()
        {
            try
            {
                if (checkLoginTimer != null)
                {
                    // Close disposes the timer, so no further login checks fire.
                    checkLoginTimer.Close();
                }

                // Disabling events first stops new callbacks. Removing with fresh delegates works
                // because delegates compare equal by target and method.
                foreach (FileSystemWatcher watcher in _watchers)
                {
                    watcher.EnableRaisingEvents = false;
                    watcher.Changed -= new FileSystemEventHandler(OnChanged);
                    watcher.Created -= new FileSystemEventHandler(OnCreated);
                    watcher.Deleted -= new FileSystemEventHandler(OnDeleted);
                    watcher.Renamed -= new RenamedEventHandler(OnRenamed);
                }

                // Closed only after every watcher has been told to stop raising events.
                NBFSChangeRecord.FSChangeRecord.Instance.Close();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceWarning("Failed to StopWatching() because an exception occurs.");
                Utility.RaiseExceptionIgnoredEvent(e);
            }
        }

        #endregion

        //程序启动时开始监视，监视用户登录事件，如果监控到用户登录，则重新监控用户目录并排除登录用户的 Appdata 和 Local Appdata 目录
        private void checkLoginTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // An empty string means no usable active session was found, and loginUserName stays
            // unchanged.
            string userName = IsWindowsUserLogin();
            // The comparison ignores case. Because the name stays stored, the same user logging
            // off and on again is not treated as a new login.
            if (!string.IsNullOrEmpty(userName) && String.Compare(userName, loginUserName, true) != 0)
            {
                loginUserName = userName;
                // Scans every HKEY_USERS subkey, not only this user's, and adds folders for any
                // subkey not yet imported.
                CheckAndImportLoginUserFolder();
            }
        }

        #region Internal Methods
        //开始监视指定目录和其子目录，以便在创建后更改或删除时接收通知。
        private void StartWatchingPath(string folderPath)
        {
            try
            {
                // The watcher is created and added to _watchers before it is configured, so one
                // whose Path assignment throws still stays in the list.
                _watcher = new FileSystemWatcher();
                _watchers.Add(_watcher);
                _watcher.Path = folderPath;

                //Watch for changes of file and directory names, size, LastWrite and creation times.
                _watcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime);

                //Only watch common files.
                _watcher.Filter = "*.*";

                //Also watch sub directory.
                _watcher.IncludeSubdirectories = true;

                //Add event handlers.
                _watcher.Changed += new FileSystemEventHandler(OnChanged);
                _watcher.Created += new FileSystemEventHandler(OnCreated);
                _watcher.Deleted += new FileSystemEventHandler(OnDeleted);
                _watcher.Renamed += new RenamedEventHandler(OnRenamed);

                //Begin watching.
                _watcher.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceWarning("Failed to StartWatchingPath({0}) because an exception occurs.", folderPath);
                Utility.RaiseExceptionIgnoredEvent(e);
            }
        }
       
        //当INotifyFilter指示的变化（例如，创建文件或文件夹时）发生时提供数据。
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            try
            {
                // Excluded paths are dropped before anything is recorded or raised.
                if(IsExcluded(e.FullPath))
                {
                    return;
                }
                // The record store receives the full path, the change type as its integer value
                // and the local time of handling.
                NBFSChangeRecord.FSChangeRecord.Instance.AddEntry(e.FullPath, (int)e.ChangeType, DateTime.Now);
                if (FileModifiedAction != null)
                {
                    // The static event runs every subscriber, such as each FSWatcherService
                    // session, synchronously inside this watcher callback.
                    FileModifiedAction(source, e);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by subscribers, are logged and swallowed so
                // they do not escape into the FileSystemWatcher callback.
                System.Diagnostics.Trace.TraceWarning("Ignored OnChanged Event of {0} because an exception occurs.", e.FullPath);
                Utility.RaiseExceptionIgnoredEvent(ex);
            }
        }

        //当创建新文件或目录时发生的事件。
        private void OnCreated(object source, FileSystemEventArgs e)
        {
            try
            {
                if (IsExcluded(e.FullPath))
                {
                    return;
                }

                NBFSChangeRecord.FSChangeRecord.Instance.AddEntry(e.FullPath, (int)e.ChangeType, DateTime.Now);

                if (null != FileAddedAction)
                {
                    // Raised only after the entry is stored, so subscribers can rely on the record
                    // store already holding it.
                    FileAddedAction(source, e);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Ignored OnCreated Event of {0} because an exception occurs.", e.FullPath);
                Utility.RaiseExceptionIgnoredEvent(ex);
            }
        }

        //当文件或目录被删除时发生的事件
        private void OnDeleted(object source, FileSystemEventArgs e)
        {
            try
            {
                if (IsExcluded(e.FullPath))
                {
                    return;
                }

                // The path no longer exists on disk; only the string is recorded.
                NBFSChangeRecord.FSChangeRecord.Instance.AddEntry(e.FullPath, (int)e.ChangeType, DateTime.Now);

                if (FileRemovedAction != null)
                {
                    FileRemovedAction(source, e);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Ignored OnDeleted Event of {0} because an exception occurs.", e.FullPath);
                Utility.RaiseExceptionIgnoredEvent(ex);
            }
        }

        //当文件或目录被重命名时发生的事件
        private void OnRenamed(object source, RenamedEventArgs e)
        {
            try
            {
                // Only the new path is tested and recorded. OldFullPath reaches subscribers only
                // through e.
                if (IsExcluded(e.FullPath))
                {
                    return;
                }

                NBFSChangeRecord.FSChangeRecord.Instance.AddEntry(e.FullPath, (int)e.ChangeType, DateTime.Now);

                if (FileRenamedAction != null)
                {
                    FileRenamedAction(source, e);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("Ignored OnRenamed Event of {0} because an exception occurs.", e.FullPath);
                Utility.RaiseExceptionIgnoredEvent(ex);
            }
        }

        /// <summary>
        /// Returns the roots of ready fixed drives. An exception during enumeration ends the scan,
        /// and the paths gathered so far are returned.
        /// </summary>
        private List<string> GetFixedDrivePaths()
        {
            List<string> drivePaths = new List<string>();

            try
            {
                DriveInfo[] fixedDrives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in fixedDrives)
                {
                    if ((drive.IsReady) && (drive.DriveType == DriveType.Fixed))
                    {
                        // Mono watches a tree with a watch on each folder, and under the root "/"
                        // some (/proc) cannot be read: there each top folder is watched by itself.
                        if (drive.RootDirectory.FullName == "/")
                        {
                            // For example, root "/" yields entries such as "/home", and each is
                            // later watched separately.
                            drivePaths.AddRange(Directory.GetDirectories("/"));
                            continue;
                        }
                        // On Windows this is a root such as "C:\".
                        drivePaths.Add(drive.RootDirectory.ToString());
                    }
                }
            }
            catch(Exception ex)
            {
                Utility.RaiseExceptionIgnoredEvent(ex);
            }

            return drivePaths;
        }

        private string IsWindowsUserLogin()
        {
            string rt = string.Empty;
            TSControl.WTS_SESSION_INFO[] sessions = TSControl.SessionEnumeration();

            for (int i = 0; i < sessions.Length; i++)
            {
                if (sessions[i].state == TSControl.WTS_CONNECTSTATE_CLASS.WTSActive)
                {
                    // 如果没有宿主进程 explorer.exe 说明这是一个畸形会话，跳过不处理
                    Process[] tProcesses = Process.GetProcessesByName("explorer");
                    // The check covers the whole machine: any explorer process lets the session
                    // pass, and none ends the search with an empty result.
                    if (tProcesses.Length <= 0)
                    {
                        // break, not continue, so later active sessions are not tried.
                        break;
                    }

                    StringBuilder sb = new StringBuilder();
                    int t1 = 0;
                    // If the user name cannot be read, the search ends with an empty result.
                    if (!TSControl.WTSQuerySessionInformation(IntPtr.Zero, sessions[i].SessionID, TSControl.WTSInfoClass.WTSUserName, out sb, out t1))
                    {
                        break;
                    }

                    StringBuilder sbDomain = new StringBuilder();
                    int t2 = 0;
                    TSControl.WTSQuerySessionInformation(IntPtr.Zero, sessions[i].SessionID, TSControl.WTSInfoClass.WTSDomainName, out sbDomain, out t2);
                    rt = sbDomain.ToString() + "\\" + sb.ToString();

                    break;
                }
            }
            return rt;
        }

        //Is system exclude path or NBFSChangeRecord.FSChangeRecord.Instance.GetDataBaseFolderPath()
        private bool IsExcluded(string filePath)
        {
            try
            {
                // A null or empty path counts as excluded, so nothing is recorded for it.
                if (string.IsNullOrEmpty(filePath))
                {
                    return true;
                }

                // Three tests run in order: the process's starting directory, the record store's
                // database folder with backslashes turned into the platform separator, and the
                // system list. The first two are case-sensitive prefix tests on the path as given.
                return (
                    filePath.StartsWith(_currentDir) ||
                    filePath.StartsWith(NBFSChangeRecord.FSChangeRecord.Instance.GetDataBaseFolderPath().Replace('\\', Path.DirectorySeparatorChar)) ||
                    IsSystemExcludePath(filePath)
                    );
            }
            catch (Exception ex)
            {
                Utility.RaiseExceptionIgnoredEvent(ex);
            }

            // Reached only after an exception, so a failing check suppresses the event instead of
            // reporting it.
            return true;
        }

        private bool IsSystemExcludePath(string filePath)
        {
            bool bExclude = false;

            try
            {
                // Lazy set-up for callbacks that arrive before StartWatching has built the list.
                if (SystemExcludePaths == null)
                {
                    InitDefaultExcludePath();
                }

                if (SystemExcludePaths == null)
                {
                    return false;
                }

                //Case insensitive.
                filePath = filePath.ToLower();

                foreach (EXCLUDE_WATCHER_PATH eInfo in SystemExcludePaths)
                {
                    // Both the path and each pattern are lowered, so pattern "C:\Windows" matches
                    // "c:\windows\x.dll".
                    string temp = eInfo.strPath.ToLower();

                    // Empty patterns, such as a missing AppData value, are skipped.
                    if (false == string.IsNullOrEmpty(temp))
                    {
                        int nLength = temp.Length;

                        switch (eInfo.eType)
                        {
                            case E_EXCLUDE_TYPE.FILE_NAME_MATCH:
                                {
                                    // Suffix test. Example: "c:\pagefile.sys" (15 chars) and
                                    // pattern "\pagefile.sys" (13 chars) give nIndex 2, and the
                                    // substring "\pagefile.sys" matches. nIndex must be above
                                    // zero, so a path no longer than the pattern never matches.
                                    int nIndex = filePath.Length - nLength;
                                    if (nIndex > 0)
                                    {
                                        string sub = filePath.Substring(nIndex);

                                        if (string.Compare(temp, sub) == 0)
                                        {
                                            bExclude = true;
                                        }
                                    }
                                }
                                break;

                            case E_EXCLUDE_TYPE.FILE_PATH_MATCH:
                                {
                                    // Prefix test. Example: pattern "c:\windows" (10 chars)
                                    // against "c:\windows\notepad.exe" takes the first 10
                                    // characters and matches.
                                    if (filePath.Length >= nLength)
                                    {
                                        string str = filePath.Substring(0, nLength);

                                        if (string.Compare(str, temp) == 0)
                                        {
                                            bExclude = true;
                                        }
                                    }
                                }
                                break;

                            case E_EXCLUDE_TYPE.SUB_PATH_MATCH:
                                {
                                    // Substring test anywhere in the path, so "\$recycle.bin\"
                                    // matches on every drive.
                                    if (filePath.Contains(temp))
                                    {
                                        bExclude = true;
                                    }
                                }
                                break;
                        }

                        // The first matching pattern ends the loop; list order does not change the
                        // result.
                        if (bExclude)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.RaiseExceptionIgnoredEvent(ex);
            }

            return bExclude;
        }

        /// <summary>
        /// Rebuilds SystemExcludePaths from scratch under the instance lock, then adds the AppData
        /// folders of users not yet imported. Each call replaces the list with a new one.
        /// </summary>
        private void InitDefaultExcludePath()
        {
            lock (instance)
            {
                try
                {
                    SystemExcludePaths = new List<EXCLUDE_WATCHER_PATH>();
                    // This is a struct, so each Add stores a copy and reassigning strPath
                    // afterwards leaves earlier entries unchanged. eType carries over to later
                    // entries until it is set again.
                    EXCLUDE_WATCHER_PATH stWatchPath;

                    // Folder names matched anywhere in a path, on any drive.
                    stWatchPath.eType = E_EXCLUDE_TYPE.SUB_PATH_MATCH;
                    stWatchPath.strPath = @"\$RECYCLE.BIN\";
                    SystemExcludePaths.Add(stWatchPath);

                    stWatchPath.strPath = @"\RECYCLER\";
                    SystemExcludePaths.Add(stWatchPath);

                    stWatchPath.strPath = @"\Recovery\";
                    SystemExcludePaths.Add(stWatchPath);

                    stWatchPath.strPath = @"\System Volume Information\";
                    SystemExcludePaths.Add(stWatchPath);

                    // Matched as path endings, so these files are ignored in any folder on any
                    // drive.
                    stWatchPath.eType = E_EXCLUDE_TYPE.FILE_NAME_MATCH;
                    stWatchPath.strPath = @"\hiberfil.sys";
                    SystemExcludePaths.Add(stWatchPath);

                    stWatchPath.strPath = @"\Pagefile.sys";
                    SystemExcludePaths.Add(stWatchPath);

                    // From here on entries are prefix matches, and all remaining entries keep this
                    // type.
                    stWatchPath.eType = E_EXCLUDE_TYPE.FILE_PATH_MATCH;

                    //%TEMP% (TMP) typically:
                    //%HOMEPATH%\Local Settings\Temp or %USERPROFILE%\Local Settings\Temp
                    // GetTempPath reads TMP as Windows does; a variable "tmp" is found only there, as
                    // variable names are case-sensitive elsewhere (Mono).
                    string strTempPath = Path.GetTempPath();

                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        stWatchPath.strPath = strTempPath;
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    // A second temp-folder entry read by variable name; it may repeat the previous
                    // one.
                    strTempPath = Environment.GetEnvironmentVariable("temp");

                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        stWatchPath.strPath = strTempPath;
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    //%WINDIR% typically:
                    //C:\Windows
                    string systemFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

                    //The parent folder of the system folder.
                    string windowsFolderPath = Path.GetDirectoryName(systemFolderPath);

                    // windowsFolderPath is the parent of the system folder, e.g.
                    // "C:\Windows\System32" gives "C:\Windows".
                    if (!string.IsNullOrEmpty(windowsFolderPath))
                    {
                        stWatchPath.strPath = windowsFolderPath;
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    //%ProgramFiles% C:\Program Files
                    string programFilesFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                    if (!string.IsNullOrEmpty(programFilesFolderPath))
                    {
                        stWatchPath.strPath = programFilesFolderPath;
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    //%ProgramFiles(x86)% C:\Program Files (x86)
                    string ProgramFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                    if (!string.IsNullOrEmpty(ProgramFilesX86))
                    {
                        stWatchPath.strPath = ProgramFilesX86;
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    //C:\ProgramData
                    string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    if (!string.IsNullOrEmpty(CommonApplicationData))
                    {
                        stWatchPath.strPath = CommonApplicationData;
                        SystemExcludePaths.Add(stWatchPath);
                    }
                    
                    #region WINDIR\..\Boot, WINDIR\..\bootmgr MSOCache Perflogs C:\Config.Msi

                    //OS installation driver, typically: C:\
                    //The parent directory of WINDIR
                    string osDrivePath = Path.GetDirectoryName(windowsFolderPath);

                    // GetDirectoryName("C:\Windows") returns "C:\" with its trailing separator,
                    // which is why the names below are appended without one. A null
                    // windowsFolderPath yields null and skips this block.
                    if (!string.IsNullOrEmpty(osDrivePath))
                    {
                        string strBootFolder = osDrivePath + @"Boot";
                        stWatchPath.strPath = strBootFolder;
                        SystemExcludePaths.Add(stWatchPath);

                        string strBootMgr = osDrivePath + @"bootmgr";
                        stWatchPath.strPath = strBootMgr;
                        SystemExcludePaths.Add(stWatchPath);

                        string OfficeCacheFolder = osDrivePath + @"MSOCache";
                        stWatchPath.strPath = OfficeCacheFolder;
                        SystemExcludePaths.Add(stWatchPath);

                        string PerfLogsFolder = osDrivePath + @"PerfLogs";
                        stWatchPath.strPath = PerfLogsFolder;
                        SystemExcludePaths.Add(stWatchPath);

                        string ConfigMsiFolder = osDrivePath + @"Config.Msi";
                        stWatchPath.strPath = ConfigMsiFolder;
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    #endregion

                    #region The current login user's profile directory C:\Users\UserName

                    //typically:
                    //C:\Users\UserName or C:\Documents and Settings\UserName
                    string userProfileFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                    if (!string.IsNullOrEmpty(userProfileFolderPath))
                    {
                        //C:\Documents and Settings\UserName\index.dat
                        stWatchPath.eType = E_EXCLUDE_TYPE.FILE_PATH_MATCH;
                        // Covers only this process's own profile. Example: "C:\Users\name" gives
                        // "C:\Users\name\index.dat".
                        stWatchPath.strPath = userProfileFolderPath + "\\index.dat";
                        SystemExcludePaths.Add(stWatchPath);
                    }

                    #endregion

                    // Called while the lock is held. Monitor is reentrant, so its own
                    // Monitor.Enter on instance succeeds on the same thread.
                    CheckAndImportLoginUserFolder();
                }
                catch (Exception ex)
                {
                    // After a failure, SystemExcludePaths keeps only the entries added before it.
                    Utility.RaiseExceptionIgnoredEvent(ex);
                }
            }
        }

        /// <summary>
        /// Reads each user's shell folder paths from HKEY_USERS and adds their AppData and Local
        /// AppData folders as prefix exclusions. It returns true in every case.
        /// </summary>
        private bool CheckAndImportLoginUserFolder()
        {
            //使用HKEY_USERS遍历其他用户主目录
            RegistryKey key = Registry.Users;
            string[] names = key.GetSubKeyNames();
            if (names != null)
            {
                foreach (string UserSID in names)
                {
                    // Only subkey names longer than eight characters that are not yet imported are
                    // processed.
                    if (UserSID.Length > 8 && !importedUserList.Contains(UserSID))
                    {
                        try
                        {
                            // The path is relative to the user's hive, e.g.
                            // "<SID>\Software\...\Shell Folders".
                            string tmp = string.Format("{0}\\{1}", UserSID, "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders");
                            RegistryKey folderKey = key.OpenSubKey(tmp);
                            if (folderKey != null)
                            {
                                #region AppData

                                //通常: C:\Documents and Settings\UserName\Application Data 或 C:\Users\UserName\AppData\Roaming
                                //logon user missing appdata
                                string appDataPath = folderKey.GetValue("AppData", "").ToString();
                                //通常: C:\Documents and Settings\UserName\Local Settings 或 C:\Users\UserName\AppData\Local
                                //logon user missing Local Appdata
                                string localAppDataPath = folderKey.GetValue("Local AppData", "").ToString();

                                #endregion

                                // Both values are added if either one is present; an empty value
                                // is later skipped by IsSystemExcludePath.
                                if (!string.IsNullOrEmpty(appDataPath) || !string.IsNullOrEmpty(localAppDataPath))
                                {
                                    bool lockTaken = false;
                                    try
                                    {
                                        // lockTaken lets the finally block release the lock only
                                        // if Enter actually acquired it.
                                        Monitor.Enter(instance, ref lockTaken);
                                        //排除用户的AppData和Local Appdata
                                        EXCLUDE_WATCHER_PATH stWatchPath;
                                        stWatchPath.eType = E_EXCLUDE_TYPE.FILE_PATH_MATCH;

                                        stWatchPath.strPath = appDataPath;
                                        // SystemExcludePaths must already exist. If it is null,
                                        // Add throws, the catch below traces the exception, and
                                        // the SID is still marked as imported.
                                        SystemExcludePaths.Add(stWatchPath);

                                        stWatchPath.strPath = localAppDataPath;
                                        SystemExcludePaths.Add(stWatchPath);
                                    }
                                    finally
                                    {
                                        if (lockTaken)
                                        {
                                            Monitor.Exit(instance);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(ex);
                        }
                        // The SID is marked even when reading its keys failed, so a user is never
                        // read twice.
                        importedUserList.Add(UserSID);
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
