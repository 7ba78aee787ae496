/*
 * Wizard kinds, from WizardTypeNone (0) through NaviTo (6).
 */
namespace TalriZa.Wizard
{
    public enum WizardType
    {
        WizardTypeNone,
        Backup_File,
        Sync_CreateNew,
        Restore_File,
        Backup_SmartPhone,
        Upgrade,
        NaviTo
    }
}
