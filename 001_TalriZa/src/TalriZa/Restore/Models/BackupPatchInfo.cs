/*
 * Records the original and amended restore target paths taken from a BackupInfo, and IsValid marks
 * whether they were filled. The amended path is cut from the active file path.
 */
using NBEngineLib;

namespace TalriZa.Restore.Models
{
    public class BackupPatchInfo
    {
        public string OriginalTargetPath { get; set; }

        public string AmendedTargetPath { get; set; }

        public bool IsValid { get; set; }

        public BackupPatchInfo()
        {
            ClearRes();
        }

        public void ClearRes()
        {
            OriginalTargetPath = "";
            AmendedTargetPath = "";
            IsValid = false;
        }

        public void InitBackupPatchInfo(BackupInfo lhs)
        {
            OriginalTargetPath = lhs.RestoreTargetPath;
            if (lhs.IsLocalBackup)
            {
                AmendedTargetPath = lhs.ActiveFilePath.Substring(0, OriginalTargetPath.Length);
            }
            else
            {
                int pos = lhs.ActiveFilePath.LastIndexOf('\\');
                // For C:\a\b.txt, pos is 4 and the amended path is C:\a. A path without a
                // backslash gives -1, and Substring then throws.
                AmendedTargetPath = lhs.ActiveFilePath.Substring(0, pos);
            }

            IsValid = true;
        }
    }
}
