/*
 * Schedule triggers and job kinds mixed in one enum; the values 0 to 28 are each used exactly
 * once, some written in hex, and default(JobType) is eJobOnce, not eJobNoType, which is 10.
 */
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.JobType")]
    public enum JobType
    {
        eJobAtLogon = 7,
        eJobAtSystemStart = 6,
        eJobAutoBackup = 12,
        eJobCreateAutoBackupClient = 23,
        eJobCreateBootDisc = 15,
        /// <summary>
        /// Hex values translate directly: 0x15 is 21 and 0x16 is 22, and the decimal 23 below fills
        /// the gap before eJobImport's 0x18, which is 24.
        /// </summary>
        eJobCreateFiles = 0x15,
        eJobCreateSyncClient = 0x16,
        eJobDaily = 1,
        eJobDelete = 14,
        eJobDiscAutomatic = 9,
        eJobDriveClone = 0x13,
        eJobDriveRestore = 0x10,
        eJobDriveVerify = 0x12,
        eJobExport = 0x19,
        eJobFileRestore = 13,
        eJobFileVerify = 0x11,
        eJobImport = 0x18,
        eJobManual = 3,
        eJobMergeDriveBackup = 0x1b,
        eJobMonthly = 4,
        eJobNoType = 10,
        eJobOnce = 0,
        eJobOnDirChange = 11,
        eJobOneClickBackup = 0x1c,
        eJobOnIdle = 5,
        eJobOnlineAutomatic = 8,
        eJobOnPlugDeviceIn = 0x1a,
        eJobSynchronize = 20,
        eJobWeekly = 2
    }
}
