using global::TalriZa;
using global::TalriZa.Wizard;
using NBEngineLib;
using Xunit;

namespace TalriZa.Tests.TalriZa.Home
{
    /// <summary>
    /// The arguments a start or a second instance hands to the main window
    /// (WindowMain.ExecuteCommand) and the wizard request they give.
    /// </summary>
    public class CommandLineInformationTests
    {
        private static CommandLineInformation Parse(params string[] args)
        {
            CommandLineInformation commandLine = new CommandLineInformation();
            commandLine.ParseCommandParam(args);
            return commandLine;
        }

        [Fact]
        public void JobFileAsksForItsJobAndBackupFileOpensRestore()
        {
            CommandLineInformation job = Parse(@"C:\Jobs\Daily.NJI");
            Assert.Equal(TaskStatus.TaskJob, job.eTaskStatus);
            Assert.Equal(WizardType.WizardTypeNone, job.eAppWizardType);
            Assert.Equal(@"C:\Jobs\Daily.NJI", job.BackupFilePath);

            CommandLineInformation backup = Parse(@"D:\Backups\Docs.nbi");
            Assert.Equal(WizardType.Restore_FileAndDrive, backup.eAppWizardType);
            Assert.Equal(@"D:\Backups\Docs.nbi", backup.BackupFilePath);
        }

        [Fact]
        public void NamedRequestsStartTheirWizardsAndCreateKeysWin()
        {
            Assert.Equal(WizardType.Backup_File, Parse("/any:CreateBackup").eAppWizardType);
            Assert.Equal(WizardType.Sync_CreateNew, Parse("/any:createsyncjob").eAppWizardType);
            Assert.Equal(WizardType.Restore_FileAndDrive, Parse("/any:RestoreBackup").eAppWizardType);

            // "/Sync:Create" is read after the named request and replaces it.
            CommandLineInformation both = Parse("/any:CreateBackup", "/Sync:Create");
            Assert.Equal(WizardType.Sync_CreateNew, both.eAppWizardType);
            Assert.Equal(StartupType.NaviToCreateSync, both.StartupType);
        }

        [Fact]
        public void JumpListEntriesStartTheirWizards()
        {
            Assert.Equal(WizardType.StartLiveBackup, Parse("/WIZARD:START_LIVE_BACKUP").eAppWizardType);
            CommandLineInformation online = Parse("/WIZARD:START_ONLINE_BACKUP");
            Assert.Equal(WizardType.AutoBackup, online.eAppWizardType);
            Assert.Equal(AutoBackupType.OnlineBackup, online.eAutoBackupType);
            Assert.Equal(WizardType.Backup_File, Parse("/WIZARD:FILE_BACKUP").eAppWizardType);
            Assert.Equal(WizardType.Backup_Drive, Parse("/WIZARD:DRIVE_BACKUP").eAppWizardType);
            Assert.Equal(WizardType.Sync_CreateNew, Parse("/WIZARD:START_SYNC").eAppWizardType);
            Assert.Equal(WizardType.Manage_Backup, Parse("/WIZARD:MANAGE_BACKUP").eAppWizardType);
            Assert.Equal(WizardType.Restore_FileAndDrive, Parse("/WIZARD:FILE_AND_DRIVE_RESTORE").eAppWizardType);
        }

        [Fact]
        public void StopAnywhereStopsAndUnknownArgumentsStartNothing()
        {
            CommandLineInformation stop = Parse(@"C:\Jobs\Daily.nji", "-STOP");
            Assert.Equal(TaskStatus.TaskStop, stop.eTaskStatus);
            Assert.Equal(WizardType.WizardTypeNone, stop.eAppWizardType);

            CommandLineInformation unknown = Parse("hello", "/x:y");
            Assert.Equal(TaskStatus.None, unknown.eTaskStatus);
            Assert.Equal(WizardType.WizardTypeNone, unknown.eAppWizardType);
            Assert.Equal(string.Empty, unknown.BackupFilePath);
        }

        [Fact]
        public void BackupFileWithStopInItsPathOpensRestore()
        {
            CommandLineInformation backup = Parse(@"D:\Backups\Stopwatch.nbi");
            Assert.Equal(TaskStatus.None, backup.eTaskStatus);
            Assert.Equal(WizardType.Restore_FileAndDrive, backup.eAppWizardType);
            Assert.Equal(@"D:\Backups\Stopwatch.nbi", backup.BackupFilePath);
        }

        [Fact]
        public void PathListTakesOnlyPathsEndedBySemicolon()
        {
            CommandLineInformation commandLine = Parse(@"/PATHLIST:C:\a;;D:\b;E:\c");
            Assert.Equal(new[] { @"C:\a", @"D:\b" }, commandLine.PathList);
        }
    }
}
