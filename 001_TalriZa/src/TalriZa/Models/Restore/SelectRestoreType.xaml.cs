/*
 * Fish-eye actions: None, or reviewing a file backup.
 */
namespace TalriZa.Models.Restore
{
    public enum FishEyeAction
    {
        None,
        ReviewFileBackup
    }
}
