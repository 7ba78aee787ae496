namespace BIUCore.Models
{
    /// <summary>
    /// What a job of the backup core does.
    /// </summary>
    public enum JobType
    {
        Backup,
        SyncFolders
    }
}
