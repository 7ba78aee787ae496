using System.IO;
using System.Windows;
using Ellemex.Framework.Wpf;
using NBBridgeLib;
using NBEngineLib;
using TalriZa.Common;

namespace TalriZa.Wizard
{
    /// <summary>
    /// What the wizard pages use of their host (PageWizardHost): the job being edited, the engine
    /// objects, the information panels and the navigation between the pages.
    /// </summary>
    public interface IWizardHost
    {
        #region Job and engine

        /// <summary>
        /// The job the wizard creates or edits.
        /// </summary>
        IJobData Data { get; set; }

        WizardType WizardType { get; set; }

        AutoBackupType AutoBackupType { get; set; }

        WizardOptions Options { get; set; }

        ExtraWizardData ExtraData { get; }

        /// <summary>
        /// The job as the navigation-step view models of the pages share it (a UIJobData).
        /// </summary>
        object UserData { get; set; }

        IPreferences Preferences { get; }

        IOnlineService OnlineService { get; }

        INBTaskScheduler TaskScheduler { get; }

        /// <summary>
        /// Set when the user changed something the wizard has not saved yet.
        /// </summary>
        bool IsWizardModified { get; set; }

        bool FormatDriveCompleted { get; }

        #endregion

        #region Pages and panels

        ObservableDictionary<WizardPage, IWizardPage> Pages { get; }

        IWizardPage CurrentPage { get; }

        UserControlInfoBar UserControlInfoPanel { get; }

        UserControlInfoBar UserControlInfoBar { get; }

        void SetViewButtonVisibility(Visibility viewButtonVisible);

        #endregion

        #region Navigation

        void ActivateHomepage();

        void ActivateTargetPage(bool isStartSmartBackup);

        void ActivateSettingPage();

        void ActivateAutoBackupOptions();

        void ActivateLocalAutoBackup(bool VisitAgain);

        void ActivateOnlineBackup();

        #endregion

        /// <summary>
        /// Converts the drive to NTFS, which the local auto backup needs; false when it was not
        /// converted.
        /// </summary>
        bool ConvertSelectedDrive(DriveInfo targetDriveInfo, string strDriveLetter);
    }
}
