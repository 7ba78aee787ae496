/*
 * Supplies the start page with a quick task for file backup. Its title, tooltip and description
 * come from string resources on each read. Its command is the shared backup command from the data
 * manager singleton. Its licensing state is asked of the engine on every read, and the icon
 * follows that state.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using TalriZa.Common;
using TalriZa.ViewModels;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Registers the class as a quick task through the ExportQuickTask attribute, under a start
    /// page group key with the value 2.0.
    /// </summary>
    [ExportQuickTask("StartPage.CreatABackupStartPageGroup", 2.0D)]
    public class FileBackupTask : IQuickTask
    {
        public const string AutomationIdString = "FileBackupTask";
        #region Properties

        #region Title

        public string Title
        {
            // Nothing is cached, so each read calls LoadString again with this resource key.
            get { return UtilityFunctions.LoadString("IDS_FILE_BACKUP"); }
        }
        #endregion

        #region ToolTip
        public System.Windows.Controls.ToolTip ToolTip
        {
            get { return UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CREATE_A_FILE_BACKUP")); }
        }
        #endregion

        #region Description
        public string Description
        {
            get { return UtilityFunctions.LoadString("IDS_FILE_BACKUP_DESCRIPTION"); }
        }
        #endregion

        #region Icon
        public ImageSource Icon
        {
            // Shows the blank-file image only when IsRestrict is false, and the upgrade icon
            // otherwise. Because IsRestrict is recomputed, the icon follows the engine's current
            // answers.
            get { if (!IsRestrict) return (ImageSource)UtilityFunctions.LoadResource("imgBlankFile.png");
            else return (ImageSource)UtilityFunctions.LoadResource("imgUpgrade.ico");
            }

        }
        #endregion
        #region Command
        public System.Windows.Input.ICommand Command
        {
            // The task owns no command; it returns the backup command held by the main commands
            // manager.
            get { return DataManager.DataManagerInstance.MainCommandsManager.BackupFilesCommand; }

        }
        #endregion

        #region "IsLicensed"

        public bool IsLicensed
        {
            get
            {
                // Licensed means the engine allows the file backup module for advertisement usage.
                if (!App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                    return false;
                return true;
            }
        }

        #endregion

        #region "IsRestrict"

        public bool IsRestrict
        {
            get
            {
                // Returns false only when IsLicensed is true and the engine denies restriction
                // usage. For example, unlicensed gives true, and licensed with restriction usage
                // allowed also gives true.
                if (IsLicensed && !App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                    return false;
                return true;
            }
        }

        #endregion

        #region AutomationId

        /// <summary>
        /// Automation ID
        /// </summary>
        public string AutomationId
        {
            get
            {
                // Returns the public constant, so callers can compare ids without creating an
                // instance.
                return AutomationIdString;
            }
        }

        #endregion

        #endregion
    }
}
