using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZennoRo.Shell;

namespace ZennoRo
{
    /// <summary>
    /// Shared rules of the file explorer: null and string tests (also as extension methods), path
    /// relations, the attribute and default-path filters, drive facts and shell icons. Paths are
    /// compared ignoring case, with '\' and '/' as separators and trailing separators ignored.
    /// </summary>
    public static class CommonProvider
    {
        #region Null and string tests

        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        /// <summary>
        /// A collection counts as null when it is missing or holds nothing.
        /// </summary>
        public static bool IsNull(this IEnumerable source)
        {
            return source == null || !HasAny(source);
        }

        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }

        /// <summary>
        /// True only for a collection that holds at least one entry.
        /// </summary>
        public static bool IsNotNull(this IEnumerable source)
        {
            return source != null && HasAny(source);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsEqual(this string value1, string value2)
        {
            return string.Equals(value1, value2, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsStartsWith(this string value, string start)
        {
            if (value == null || start == null)
            {
                return false;
            }
            return value.StartsWith(start, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the text holds the word anywhere, ignoring case.
        /// </summary>
        public static bool IsContains(this string value, string word)
        {
            if (value == null || word == null)
            {
                return false;
            }
            return value.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Whether the list holds an entry equal to the value, ignoring case.
        /// </summary>
        public static bool IsContains(this IEnumerable<string> source, string value)
        {
            if (source == null)
            {
                return false;
            }
            return source.Any(o => string.Equals(o, value, StringComparison.OrdinalIgnoreCase));
        }

        private static bool HasAny(IEnumerable source)
        {
            IEnumerator enumerator = source.GetEnumerator();
            try
            {
                return enumerator.MoveNext();
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        #endregion

        #region Path rules

        /// <summary>
        /// Shell namespace items are named by parsing names such as "::{20D04FE0-...}".
        /// </summary>
        public static bool IsShellPath(this string path)
        {
            return !string.IsNullOrEmpty(path) && path.StartsWith("::", StringComparison.Ordinal);
        }

        public static bool IsPathEqual(this string path1, string path2)
        {
            return string.Equals(NormalizePath(path1), NormalizePath(path2), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether both paths lie on the same drive or share.
        /// </summary>
        public static bool IsPathRootEqual(this string path1, string path2)
        {
            try
            {
                return IsPathEqual(System.IO.Path.GetPathRoot(path1), System.IO.Path.GetPathRoot(path2));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether path is topPath itself or lies below it, e.g. "C:\Data" for "C:\Data\a.txt".
        /// </summary>
        public static bool CheckIsTopLevel(this string topPath, string path)
        {
            if (string.IsNullOrEmpty(topPath) || string.IsNullOrEmpty(path))
            {
                return false;
            }
            string top = NormalizePath(topPath);
            string sub = NormalizePath(path);
            if (string.Equals(top, sub, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return sub.Length > top.Length
                && sub.StartsWith(top, StringComparison.OrdinalIgnoreCase)
                && sub[top.Length] == '\\';
        }

        /// <summary>
        /// The user profile node shows the user's own folders (documents, desktop, music, pictures,
        /// videos), which may be kept elsewhere. A path below one of them counts as below the
        /// profile.
        /// </summary>
        public static bool CheckIsPersonalTopLevel(string topPath, string path)
        {
            if (!IsPathEqual(topPath, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)))
            {
                return false;
            }
            var personalFolders = new[]
            {
                Environment.SpecialFolder.Personal,
                Environment.SpecialFolder.Desktop,
                Environment.SpecialFolder.MyMusic,
                Environment.SpecialFolder.MyPictures,
                Environment.SpecialFolder.MyVideos
            };
            return personalFolders.Any(o => CheckIsTopLevel(Environment.GetFolderPath(o), path));
        }

        /// <summary>
        /// The depth of a file system path: the number of separators, so "C:\Users\Tom" gives 2.
        /// Shell paths and empty paths give 0.
        /// </summary>
        public static int GetRangeNumber(string path)
        {
            if (string.IsNullOrEmpty(path) || IsShellPath(path))
            {
                return 0;
            }
            return NormalizePath(path).Count(o => o == '\\');
        }

        private static string NormalizePath(string path)
        {
            if (path == null)
            {
                return string.Empty;
            }
            return path.Replace('/', '\\').TrimEnd('\\');
        }

        #endregion

        #region Filters

        /// <summary>
        /// Hidden and system entries are left out of the explorer. Drive roots, which carry those
        /// attributes, and shell items pass; a path that cannot be read does not.
        /// </summary>
        public static bool CheckFileAttributes(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (IsShellPath(path))
            {
                return true;
            }
            try
            {
                if (IsPathEqual(System.IO.Path.GetPathRoot(path), path))
                {
                    return true;
                }
                FileAttributes attributes = System.IO.File.GetAttributes(path);
                return (attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// With isExcludeWithDefaultFilters, a path in or below one of the default excluded folders
        /// fails; otherwise every path passes.
        /// </summary>
        public static bool CheckFilePathFilters(string path, bool isExcludeWithDefaultFilters)
        {
            if (!isExcludeWithDefaultFilters || string.IsNullOrEmpty(path))
            {
                return true;
            }
            if (_defaultExcludedPaths == null)
            {
                _defaultExcludedPaths = GetDefaultExcludedPathList();
            }
            return !_defaultExcludedPaths.Any(o => CheckIsTopLevel(o, path));
        }

        private static List<string> _defaultExcludedPaths;

        /// <summary>
        /// Folders never backed up by default: the recycle bin, recovery and volume information
        /// folders of each local drive, the temporary folder and the Windows folder.
        /// </summary>
        public static List<string> GetDefaultExcludedPathList()
        {
            var paths = new List<string>();
            try
            {
                foreach (var drive in DriveInfo.GetDrives().Where(o => o.DriveType == DriveType.Fixed || o.DriveType == DriveType.Removable))
                {
                    foreach (var name in new[] { "$RECYCLE.BIN", "RECYCLER", "Recovery", "System Volume Information" })
                    {
                        paths.Add(System.IO.Path.Combine(drive.Name, name));
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            foreach (var variable in new[] { "TMP", "TEMP" })
            {
                string tempPath = Environment.GetEnvironmentVariable(variable);
                if (!string.IsNullOrEmpty(tempPath) && !paths.IsContains(tempPath))
                {
                    paths.Add(tempPath);
                }
            }
            string windowsPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            if (!string.IsNullOrEmpty(windowsPath))
            {
                paths.Add(windowsPath);
            }
            return paths;
        }

        #endregion

        #region Drives and existence

        /// <summary>
        /// The type of the drive holding the path, or null when it cannot be told (shell paths,
        /// network shares, bad paths).
        /// </summary>
        public static DriveType? GetDriveType(string path)
        {
            try
            {
                string root = System.IO.Path.GetPathRoot(path);
                if (string.IsNullOrEmpty(root))
                {
                    return null;
                }
                return new DriveInfo(root).DriveType;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The file system of a drive given by its root, e.g. "NTFS" for "C:\". Other paths and
        /// drives that are not ready give null.
        /// </summary>
        public static string GetDriveFormat(string path)
        {
            try
            {
                string root = System.IO.Path.GetPathRoot(path);
                if (string.IsNullOrEmpty(root) || !IsPathEqual(root, path))
                {
                    return null;
                }
                var drive = new DriveInfo(root);
                return drive.IsReady ? drive.DriveFormat : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Whether the folder or file exists; null when the answer does not come within the time
        /// (a share or drive that does not answer).
        /// </summary>
        public static bool? CheckPathExistWithTimeout(string path, double timeoutSeconds)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            var check = Task.Factory.StartNew(() => System.IO.Directory.Exists(path) || System.IO.File.Exists(path));
            if (check.Wait(TimeSpan.FromSeconds(timeoutSeconds)))
            {
                return check.Result;
            }
            return null;
        }

        /// <summary>
        /// Directory.Exists with an optional time limit in seconds (0: no limit); a check that
        /// does not answer in time counts as missing.
        /// </summary>
        public static class Directory
        {
            public static bool Exists(string path, double timeoutSeconds = 0)
            {
                if (timeoutSeconds <= 0)
                {
                    return System.IO.Directory.Exists(path);
                }
                return CheckPathExistWithTimeout(path, timeoutSeconds) == true && System.IO.Directory.Exists(path);
            }
        }

        /// <summary>
        /// File.Exists with an optional time limit in seconds (0: no limit).
        /// </summary>
        public static class File
        {
            public static bool Exists(string path, double timeoutSeconds = 0)
            {
                if (timeoutSeconds <= 0)
                {
                    return System.IO.File.Exists(path);
                }
                return CheckPathExistWithTimeout(path, timeoutSeconds) == true && System.IO.File.Exists(path);
            }
        }

        #endregion

        #region Shell

        /// <summary>
        /// The file system folders beneath a shell item: items without a path (such as libraries)
        /// are walked into, items with a path are taken as they are.
        /// </summary>
        public static List<string> GetShellSubPaths(DataSourceShell shell)
        {
            var paths = new List<string>();
            if (shell != null)
            {
                CollectShellSubPaths(shell, paths);
            }
            return paths;
        }

        private static void CollectShellSubPaths(DataSourceShell shell, List<string> paths)
        {
            foreach (var subShell in shell.GetSubItems())
            {
                if (string.IsNullOrEmpty(subShell.Path))
                {
                    CollectShellSubPaths(subShell, paths);
                }
                else
                {
                    paths.Add(subShell.Path);
                }
            }
        }

        public static ImageSource LoadFileInfo(string path, out string typeName)
        {
            string displayName;
            return LoadShellFileInfo(path, null, out displayName, out typeName);
        }

        /// <summary>
        /// For a path that does not exist (for example a name from a backup or the cloud) the icon
        /// of its kind, given by the attributes, is loaded.
        /// </summary>
        public static ImageSource LoadFileInfo(string path, FileAttributes attributes)
        {
            string displayName;
            string typeName;
            return LoadShellFileInfo(path, attributes, out displayName, out typeName);
        }

        public static ImageSource LoadFileInfo(string path, FileAttributes attributes, out string typeName)
        {
            string displayName;
            return LoadShellFileInfo(path, attributes, out displayName, out typeName);
        }

        /// <summary>
        /// The icon of a drive and the name the shell shows for it, e.g. "Local Disk (C:)".
        /// </summary>
        public static ImageSource LoadDriveInfo(string path, out string location)
        {
            string typeName;
            return LoadShellFileInfo(path, null, out location, out typeName);
        }

        public static void LoadComputer(out string displayName, out ImageSource icon)
        {
            string typeName;
            icon = LoadShellFileInfo(DataSourceShell.ComputerParsingName, null, out displayName, out typeName);
        }

        private static ImageSource LoadShellFileInfo(string path, FileAttributes? attributes, out string displayName, out string typeName)
        {
            displayName = string.Empty;
            typeName = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            try
            {
                uint flags = SHGFI_ICON | SHGFI_SMALLICON | SHGFI_DISPLAYNAME | SHGFI_TYPENAME;
                if (attributes.HasValue && !IsShellPath(path) && !System.IO.Directory.Exists(path) && !System.IO.File.Exists(path))
                {
                    flags |= SHGFI_USEFILEATTRIBUTES;
                }
                var info = new SHFILEINFO();
                uint attributeValue = attributes.HasValue ? (uint)attributes.Value : 0;
                if (SHGetFileInfo(path, attributeValue, ref info, (uint)Marshal.SizeOf(info), flags) == IntPtr.Zero)
                {
                    return null;
                }
                displayName = info.szDisplayName;
                typeName = info.szTypeName;
                if (info.hIcon == IntPtr.Zero)
                {
                    return null;
                }
                try
                {
                    BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // Icons are made on loading threads and shown on the UI thread.
                    icon.Freeze();
                    return icon;
                }
                finally
                {
                    DestroyIcon(info.hIcon);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_DISPLAYNAME = 0x200;
        private const uint SHGFI_TYPENAME = 0x400;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        #endregion
    }
}
