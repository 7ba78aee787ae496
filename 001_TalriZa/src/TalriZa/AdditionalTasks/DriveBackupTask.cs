/*
 * Supplies the start-page quick task for drive backup. It is exported under the
 * "StartPage.CreatABackupStartPageGroup" group, takes its text from string resources and runs the
 * shared DriveBackupCommand. Its icon and restriction state are recomputed on every read from two
 * license checks on the drive-backup feature.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;

using TalriZa.Common;
using TalriZa.ViewModels;
using NBEngineLib;


namespace TalriZa.AdditionalTasks
{
    [ExportQuickTask("StartPage.CreatABackupStartPageGroup", 4.0)]
    public class DriveBackupTask : IQuickTask
    {
        public const string AutomationIdString = "DriveBackupTask";

        public string Title
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_DRIVE_BACKUP_TITLE");
            }
        }

        public ToolTip ToolTip
        {
            get
            {
                return UtilityFunctions.CreateTooltip(new ToolTipData("IDS_DRIVE_BACKUP_TOOLTIP"));
            }
        }

        public string Description
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_DRIVE_BACKUP_DESCRIPTION");
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                // An unrestricted task shows the hard-disk image; a restricted one shows the
                // upgrade icon.
                if (!IsRestrict)
                {
                    return (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgHardDisk.png");
                }

                return (System.Windows.Media.ImageSource)UtilityFunctions.LoadResource("imgUpgrade.ico");
            }
        }

        public ICommand Command
        {
            get
            {
                return DataManager.DataManagerInstance.MainCommandsManager.DriveBackupCommand;
            }
        }

        public bool IsLicensed
        {
            get
            {
                // Licensed here means the engine allows the drive-backup feature for advertisement
                // use, so the task may be offered.
                if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                    return true;
                else
                    return false;
            }
        }

        public bool IsRestrict
        {
            get
            {
                // The task is unrestricted only when it is licensed and the restriction-usage
                // check is denied. An unlicensed task is therefore always restricted, whatever the
                // second check returns.
                if (IsLicensed && !App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                    return false;
                else
                    return true;
            }
        }

        public string AutomationId
        {
            get { return AutomationIdString; }
        }
    }
}
