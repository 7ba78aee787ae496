namespace TalriZa.AutoBackup
{
    /// <summary>
    /// How far a drive suits the auto backup as its target, as the engine's drive list reports it
    /// (DriveInformation.DriveType).
    /// </summary>
    public enum DriveTypeUsed
    {
        DriveRecommended,
        DriveNotRecommended
    }
}
