namespace TalriZa.AutoBackup
{
    /// <summary>
    /// Where the user is with the local auto backup settings, kept in the application property
    /// "EditFinished": while the settings page is open (enumEnter) the status page's countdown
    /// waits; leaving it after saving gives enumOutBack, otherwise enumOutOther.
    /// </summary>
    public enum StatusEditAction
    {
        enumDefault,
        enumEnter,
        enumOutBack,
        enumOutOther
    }
}
