namespace TalriZa.NotifyingAndUpdating
{
    /// <summary>
    /// What happened to a job or backup, as the pages report it to NotifyUpdating.
    /// </summary>
    public enum ActionStatus
    {
        eCreateAFileBackupJob,
        eUpdateAFileBackupJob,
        eCreateADriveBackupJob,
        eDeleteABackupJob,
        eDeleteAsyncJob,
        eDeleteABackupList
    }
}
