/*
 * History list kinds, each a distinct bit from 1 to 0x80 (128), with eNBListNone as zero;
 * IHistoryList uses them to select collections.
 */
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.NBHistoryListType")]
    public enum NBHistoryListType
    {
        eNBCacheData = 0x40,
        eNBListDatabase = 1,
        eNBListDriveBackup = 2,
        eNBListFileBackup = 4,
        eNBListJob = 0x10,
        eNBListNone = 0,
        eNBListSync = 8,
        eNBLocalBackups = 0x20,
        eNBOneClickBackups = 0x80
    }
}
