using global::TalriZa.AutoBackup;
using global::TalriZa.SetupWizard.Models;
using Xunit;

namespace TalriZa.Tests.TalriZa.AutoBackup
{
    /// <summary>
    /// The target drive of the local auto backup that the first-run setup saves.
    /// </summary>
    public class TargetSelectionModelTests
    {
        [Fact]
        public void TheTargetIsTheDriveWithTheSelectedEngineIndex()
        {
            var model = new TargetSelectionModel();
            // The engine's second drive was left out of the list, so list positions and engine
            // indexes differ.
            model.DriveList.Add(new DriveInformation { RootPath = "C:\\", ItemIndex = 0 });
            model.DriveList.Add(new DriveInformation { RootPath = "E:\\", ItemIndex = 2 });

            model.SelectedIndex = 2;
            Assert.Equal("E:\\", model.BackupTargetPath);

            model.SelectedIndex = 1;
            Assert.Null(model.SelectedDriveInformation);
            Assert.Equal(string.Empty, model.BackupTargetPath);
        }
    }
}
