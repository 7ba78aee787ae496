namespace TalriZa.Wizard
{
    /// <summary>
    /// Which auto backup the wizard host is showing.
    /// </summary>
    public enum AutoBackupType
    {
        None,
        LocalBackup,
        ConfigLocalBackup,
        OnlineBackup,
        OnlineRestore,
        OnlineDelete
    }
}
