using TalriZa.Home.Models;
using TalriZa.Models;
using TalriZa.Wizard;
using NBEngineLib;

// ReSharper disable CheckNamespace
namespace TalriZa
{
    /// <summary>
    /// Base interface for language change event handling
    /// </summary>
    interface ILanguageChange
    {
        /// <summary>
        /// Registers the handler that refreshes text when the language changes.
        /// </summary>
        void AddLanguageChangeEvent();
    }

    /// <summary>
    /// Common events between UserControlHome.xaml.cs and BackupHome.xaml.cs
    /// </summary>
    /// <param name="type">Type of wizard<see cref="WizardType"></param>
    /// <param name="status">Type of status<see cref="TaskStatus"/></param>
    /// <param name="fileName">File name related to type and status</param>
    /// <param name="wizardOptions"></param>
    public delegate void StartWizardProc(WizardType type, TaskStatus status, string fileName, WizardOptions wizardOptions);

    /// <summary>
    /// Common events between UserControlHome.xaml.cs and BackupHome.xaml.cs
    /// </summary>
    /// <param name="NoOfFiles">Number of files</param>
    /// <param name="totalSize">Total size</param>
    /// <param name="totalFileCount"></param>
    /// <param name="totalFolderCount"></param>
    /// <param name="isFinished">Is current count finished or not</param>
    public delegate void UpdateContentsProc(long NoOfFiles, long totalSize, long totalFileCount, long totalFolderCount, bool isFinished);

    /// <summary>
    /// Common events between UserControlHome.xaml.cs and BackupHome.xaml.cs
    /// </summary>
    /// <param name="jobViewData">Latest Job data to display<see cref="JobOverviewData"></param>
    /// <param name="menuOptions">Menus to execute<see cref="TalriZa.Home.UIJobData.MenuOptions"></param>
    public delegate void UpdateJobViewProc(JobOverviewData jobViewData, TalriZa.Home.UIJobData.MenuOptions menuOptions);
}
