/*
 * Static helpers for path checks, directory creation and an OS version test. CheckPathStatus
 * screens a path with IsValidPathName before asking the file system, so PathExists and IsDir
 * return false for null, blank or badly formed names without probing the disk.
 * WindowsFirewallHelper uses IsWindowsVistaOrNewer to choose between INetFwPolicy2 rules and the
 * older INetFwMgr port list.
 */
using System;
using System.IO;
using System.Linq;

namespace NBWcfRestLib
{
    public class UtilityFunctions
    {
        enum PathStatus
        {
            Invalid = -1,
            NotExists = 0,
            IsDir = 1,
            IsFile = 2,
        }

        /// <summary>
        /// Checks the directory before the file, so a path naming a folder reports IsDir. An
        /// existing path that is neither gives NotExists.
        /// </summary>
        private static PathStatus CheckPathStatus(string path)
        {
            if (!IsValidPathName(path))
            {
                return PathStatus.Invalid;
            }

            if (Directory.Exists(path))
            {
                return PathStatus.IsDir;
            }

            if (File.Exists(path))
            {
                return PathStatus.IsFile;
            }

            return PathStatus.NotExists;
        }

        public static bool PathExists(string path)
        {
            PathStatus state = CheckPathStatus(path);
            // Invalid and NotExists both map to false here.
            bool exist = PathStatus.IsDir == state || PathStatus.IsFile == state;
            return exist;
        }

        public static bool IsDir(string path)
        {
            PathStatus state = CheckPathStatus(path);
            bool isDir = PathStatus.IsDir == state;
            return isDir;
        }

        /// <summary>
        /// Whitespace-only strings fail. Otherwise the scan stops at the first character that
        /// appears in Path.GetInvalidPathChars.
        /// </summary>
        public static bool IsValidPathName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            bool isValid = true;
            char[] invalidChars = Path.GetInvalidPathChars();
            foreach (char invalidChar in invalidChars)
            {
                if (path.Contains(invalidChar))
                {
                    isValid = false;
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Same scan as IsValidPathName but against Path.GetInvalidFileNameChars, which on Windows
        /// includes both slash characters, so any name containing a separator fails.
        /// </summary>
        public static bool IsValidFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            bool isValid = true;
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (char invalidChar in invalidChars)
            {
                if (name.Contains(invalidChar))
                {
                    isValid = false;
                    break;
                }
            }

            return isValid;
        }

        public static DirectoryInfo CreateDirectory(Uri fullPath)
        {
            return CreateDirectory(fullPath.LocalPath);
        }

        /// <summary>
        /// Returns null instead of throwing for a name IsValidPathName rejects.
        /// Directory.CreateDirectory also creates missing parents and returns folders that already
        /// exist.
        /// </summary>
        public static DirectoryInfo CreateDirectory(string fullPath)
        {
            if (IsValidPathName(fullPath))
            {
                return Directory.CreateDirectory(fullPath);
            }
            else
            {
                return null;
            }
        }

        public static bool IsWindowsVistaOrNewer
        {
            get
            {
                // True only on the NT platform with a major version of 6 or more. For example, 6.1
                // and 10.0 pass, while 5.1 fails.
                return Environment.OSVersion.Platform == PlatformID.Win32NT   // Windows family
                    && !(Environment.OSVersion.Version.Major < 6);            // Older than 6.0 (Vista)
                                                                              // Major.Minor:   Operating System 
                                                                              // 4.0: Windows NT 4.0
                                                                              // 5.0: Windows 2000
                                                                              // 5.1: Windows XP
                                                                              // 6.0: Windows Vista, Windows Server 2008 or Windows Longhorn (aka "Server codenamed "Longhorn"")
                                                                              // 6.1: Windows 7
                                                                              // 6.2: Windows 8 and 8.1
                                                                              // 10.0: Windows 10
            }
        }
    }
}
