/*
 * Numbers the wizard pages as an int-backed enum that type equivalence ties to the matching type
 * with the same scope and name. The GetActivePage event handler receives one by reference and may
 * overwrite it, so these numbers carry across that boundary.
 */
#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// Pages of the backup wizards.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.WizardPage")]
    public enum WizardPage : int
    {
        /// <summary>
        /// WizardPageNone is zero, the default, so a page variable that is never written reads as
        /// none; the values then run from 1 to 28 without gaps.
        /// </summary>
        WizardPageNone = 0,
        Go_To_Next = 1,
        Backup_FileSourceSelection = 2,
        Backup_TargetSelection = 3,
        Backup_Settings = 4,
        Restore_FileSourceSelection = 5,
        Restore_FileTargetSelection = 6,
        Backup_DriveSourceSelection = 7,
        Restore_DriveSourceSelection = 8,
        Restore_DriveTargetSelection = 9,
        CreateBootableDisc_TargetSelection = 10,
        CreateStandaloneSyncClient_TargetSelection = 11,
        Verify_Backup_SourceSelection = 12,
        CreateSync_FolderSelection = 13,
        CreateSync_Configurations = 14,
        AutoBackup_Options = 15,
        SmartBackup_Status = 16,
        SmartBackup_Target_Information = 17,
        SmartBackup_Settings = 18,
        OnlineBackup_SelectData = 19,
        OnlineBackup_LoginOnlineAccount = 20,
        OnlineBackup_CreateOnlineAccount = 21,
        OnlineBackup_Status = 22,
        OnlineBackup_RestoreContent = 23,
        OnlineBackup_DeleteContent = 24,
        OnlineBackup_SubscriptionSetting = 25,
        TaskSelectionPage = 26,
        Restore_SourceSelection = 27,
        Restore_TargetSelection = 28,
    }
}
