/*
 * Kinds of startup request, with None as the zero default.
 */
namespace TalriZa
{
    public enum StartupType
    {
        None = 0,
        Backup,
        Restore,
        NaviToCreateBackup,
        NaviToRestore,
        NaviToCreateSync,
        NaviToMobileBackup,
        LoginResult,
        Stop,
        LaunchKnownHow,
    }
}
