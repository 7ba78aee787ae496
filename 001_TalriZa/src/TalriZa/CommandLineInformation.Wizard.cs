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
    }
}
