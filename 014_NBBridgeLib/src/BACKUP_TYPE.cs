namespace NBBridgeLib
{
    /// <summary>
    /// The application casts BACKUP_TYPE_LOCAL_DISK_IMAGE to NBEngineLib.NBBackupType and compares
    /// it with a job's backup type to pick out drive image backups, so it holds the value of
    /// eDriveNormalBackup (4).
    /// </summary>
    public enum BACKUP_TYPE
    {
        BACKUP_TYPE_LOCAL_DISK_IMAGE = 4
    }
}
