/*
 * File and drive backup kinds numbered 0 to 8; zero is eFileNormalBackup while eNoBackup is 7, so
 * an unset value does not mean no backup.
 */
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.NBBackupType")]
    public enum NBBackupType
    {
        eFileDifferentialBackup = 3,
        eFileIncrementalBackup = 1,
        eFileNormalBackup = 0,
        eFileSmartBackup = 8,
        eFileSync = 6,
        eFileUpdateBackup = 2,
        eDriveIncrementalBackup = 5,
        eNoBackup = 7,
        eDriveNormalBackup = 4
    }
}
