/*
 * Identifies each wizard page, grouped by a flow prefix; WizardPageNone is zero and the rest
 * number on implicitly, so the last member is 12.
 */
namespace TalriZa.Wizard
{
    public enum WizardPage
    {
        WizardPageNone,
        Backup_FileSourceSelection,
        Backup_TargetSelection,
        Backup_Settings,
        CreateSync_FolderSelection,
        CreateSync_Configurations,
        Restore_SourceSelection,
        Restore_FileTargetSelection,
        Waiting,
        SmartPhone_Backup,
        SmartPhone_APP_Installation,
        Upgrade_Plans,
        Upgrade_CleverBridge
    }
}
