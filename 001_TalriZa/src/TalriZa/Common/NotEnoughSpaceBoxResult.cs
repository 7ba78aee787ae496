namespace TalriZa.Common
{
    /// <summary>
    /// The choice made in the not-enough-space box; Close when it was closed without a button.
    /// </summary>
    public enum NotEnoughSpaceBoxResult
    {
        Close,
        Abort,
        Upgrade,
        Change
    }
}
