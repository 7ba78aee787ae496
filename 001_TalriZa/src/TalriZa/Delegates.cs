/*
 * Declares callback signatures for starting a wizard, reporting running size, file and folder
 * totals with a finished flag, and updating a job view.
 */
using NBEngineLib;

namespace TalriZa
{
    public delegate void StartWizardDelegate(NBEngineLib.WizardType type, TalriZa.Wizard.TaskStatus status, string fileName, TalriZa.Wizard.WizardOptions wizardOptions);

    public delegate void UpdateContentsDelegate(long totalSize, long totalFileCount, long totalFolderCount, bool isFinished);

    public delegate void UpdateJobViewDelegate(TalriZa.Home.JobViewData jobViewData, TalriZa.Home.UIJobData.MenuOptions menuOptions);
}
