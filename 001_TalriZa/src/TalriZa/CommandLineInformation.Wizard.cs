using TalriZa.Wizard;
using WizardType = NBEngineLib.WizardType;

namespace TalriZa
{
    /// <summary>
    /// The parsed command line as the main window's wizards take it: which wizard to start, for
    /// what task, and for auto-backup which kind.
    /// </summary>
    partial class CommandLineInformation
    {
        public WizardType eAppWizardType;

        public TaskStatus eTaskStatus;

        public AutoBackupType eAutoBackupType;

        /// <summary>
        /// A job file asks for its job (the main window picks the wizard from the file); a backup
        /// file opens the restore wizard; the create and restore requests open the same wizards as
        /// the main window's commands, the phone backup request the phone backup page; Stop stops
        /// the running task. Anything else starts nothing.
        /// </summary>
        private void SetWizardRequest(StartupType type)
        {
            eAppWizardType = WizardType.WizardTypeNone;
            eTaskStatus = TaskStatus.None;
            eAutoBackupType = AutoBackupType.None;

            switch (type)
            {
                case StartupType.Backup:
                    eTaskStatus = TaskStatus.TaskJob;
                    break;
                case StartupType.Restore:
                case StartupType.NaviToRestore:
                    eAppWizardType = WizardType.Restore_FileAndDrive;
                    break;
                case StartupType.NaviToCreateBackup:
                    eAppWizardType = WizardType.Backup_File;
                    break;
                case StartupType.NaviToCreateSync:
                    eAppWizardType = WizardType.Sync_CreateNew;
                    break;
                case StartupType.NaviToMobileBackup:
                    eAppWizardType = WizardType.Backup_SmartPhone;
                    break;
                case StartupType.Stop:
                    eTaskStatus = TaskStatus.TaskStop;
                    break;
            }
        }

        /// <summary>
        /// The jump list's /WIZARD: values (CustomTaskbarManager) ask for the wizard that the main
        /// window's command of that name starts; online backup is the auto-backup wizard with its
        /// online pages. False for any other value.
        /// </summary>
        private bool SetWizardRequest(string wizard)
        {
            switch (wizard.ToUpperInvariant())
            {
                case "START_LIVE_BACKUP":
                    eAppWizardType = WizardType.StartLiveBackup;
                    break;
                case "START_ONLINE_BACKUP":
                    eAppWizardType = WizardType.AutoBackup;
                    eAutoBackupType = AutoBackupType.OnlineBackup;
                    break;
                case "FILE_BACKUP":
                    eAppWizardType = WizardType.Backup_File;
                    break;
                case "DRIVE_BACKUP":
                    eAppWizardType = WizardType.Backup_Drive;
                    break;
                case "START_SYNC":
                    eAppWizardType = WizardType.Sync_CreateNew;
                    break;
                case "MANAGE_BACKUP":
                    eAppWizardType = WizardType.Manage_Backup;
                    break;
                case "FILE_AND_DRIVE_RESTORE":
                    eAppWizardType = WizardType.Restore_FileAndDrive;
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
