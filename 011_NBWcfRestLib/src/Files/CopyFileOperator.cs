/*
 * Copies a file or a whole folder tree between two paths, both resolved under the device root held
 * by the base operator. CanPerform refuses identical paths, a missing source or an existing
 * target. PerformOperation then copies a folder or a single file, depending on whether the source
 * is a directory.
 */
namespace NBWcfRestLib.Files
{    
    using System.IO;

    internal class CopyFileOperator : FileOperator
    {
        #region Constructor
        public CopyFileOperator(TwoPathOpParams theParams)
            : base(theParams)
        {
            // Both relative paths are joined to the device root once here, so every later check
            // and copy uses the same absolute paths.
            FromFullPath = Path.Combine(DeviceRootFullPath, theParams.FromPath);
            ToFullPath = Path.Combine(DeviceRootFullPath, theParams.ToPath);
        }

        public string FromFullPath { get; private set; }

        public string ToFullPath { get; private set; }

        #endregion

        #region Properties
        public bool IsSourceExist 
        {
            get 
            {
                return UtilityFunctions.PathExists(FromFullPath);
            }
       }

        public bool IsTargetExist
        {
            get
            {
                return UtilityFunctions.PathExists(ToFullPath);
            }
        }

        public bool IsDir 
        {
            get
            {
                return Directory.Exists(FromFullPath);
            }
        }

        #endregion

        #region FileOperator implementation
        public override bool CanPerform
        {
            get
            {
                // The comparison ignores case, so copying "Docs" to "docs" counts as the same path
                // and is refused.
                if (string.Compare(FromFullPath, ToFullPath, true) == 0)
                {
                    return false;
                }

                bool result = IsSourceExist && !IsTargetExist;
                return result;
            }
        }

        public override bool PerformOperation()
        {
            if (IsDir)
            {
                return CopyFolder(FromFullPath, ToFullPath);
            }
            else
            {
                return CopyFile(FromFullPath, ToFullPath);
            }
        }
        #endregion

        #region Private copying methods
        public static bool CopyFile(string fromPath, string toPath)
        {
            FileInfo fromFile = new FileInfo(fromPath);
            try
            {
                // Overwrite is false, so an existing target raises IOException and yields false;
                // other exception types are not caught and reach the caller.
                fromFile.CopyTo(toPath, false);
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        private bool CopyFolder(string fromPath, string toPath)
        {
            DirectoryInfo sourceDir = new DirectoryInfo(fromPath);
            // The target folder is created before the source is listed, so a target lying inside
            // the source appears among its subfolders.
            DirectoryInfo targetDir = UtilityFunctions.CreateDirectory(toPath);
            string targetPath = targetDir.FullName;

            bool result = true;
            // This uses ToFullPath rather than toPath, so every recursion level compares against
            // the top-level target; copying a to a/b skips a/b instead of copying it into itself.
            string rootTargetPath = Path.GetFullPath(ToFullPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            DirectoryInfo[] subDirs = sourceDir.GetDirectories();
            foreach (var subDir in subDirs)
            {
                if (string.Compare(subDir.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), rootTargetPath, true) == 0)
                {
                    continue;
                }

                if (!CopyFolder(subDir.FullName, Path.Combine(targetPath, subDir.Name)))
                {
                    // A failed branch only marks the result false, and the remaining folders and
                    // files are still copied.
                    result = false;
                }
            }

            FileInfo[] files = sourceDir.GetFiles();
            foreach (var file in files)
            {
                if (!CopyFile(file.FullName, Path.Combine(targetPath, file.Name)))
                {
                    result = false;
                }
            }

            return result;
        }
        #endregion
    }
}
