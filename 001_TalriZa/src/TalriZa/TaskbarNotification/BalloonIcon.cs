namespace TalriZa.TaskbarNotification
{
    /// <summary>
    /// Icon shown in a tray balloon.
    /// </summary>
    public enum BalloonIcon
    {
        Info,
        Warning
    }
}
