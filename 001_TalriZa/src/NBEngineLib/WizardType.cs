/*
 * Numbers the wizard types as an int-backed enum that is passed by reference to the
 * GetActiveWizard event handler, which may replace it; values run from 0 to 17 with no gaps.
 */
#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// Types of the backup wizards.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.WizardType")]
    public enum WizardType : int
    {
        /// <summary>
        /// Zero is the default, so an unset wizard reads as none.
        /// </summary>
        WizardTypeNone = 0,
        TaskSelection = 1,
        AutoBackup = 2,
        Backup_File = 3,
        Backup_Categories = 4,
        Backup_Drive = 5,
        Cloning = 6,
        Sync_CreateNew = 7,
        Restore_Drive = 8,
        Backup_System = 9,
        Restore_File = 10,
        Restore_System = 11,
        Create_BootableDisc = 12,
        CreateStandaloneSyncClient = 13,
        VerifyBackup = 14,
        Restore_FileAndDrive = 15,
        Manage_Backup = 16,
        StartLiveBackup = 17,
    }
}
