/*
 * Exposes the shared manage-jobs command as a quick task exported to the start-page group named in
 * the attribute. Each property getter loads its title, tooltip, description and icon from
 * resources again on every read rather than caching them.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TalriZa.Common;
using TalriZa.Properties;
using static TalriZa.ViewModels.DataManager;
namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Registers this task under the named start-page group key, with the number 1.0 passed as
    /// given.
    /// </summary>
    [ExportQuickTask("StartPage.ManageAndRestoreStartPageGroup", 1.0)]
    public class ManageBackupOrSyncJobsTask : IQuickTask
    {
        /// <summary>
        /// Being a constant, the id can be used without an instance; AutomationId returns this same
        /// string.
        /// </summary>
        public const string AutomationIdString = "ManageBackupOrSyncJobsTask";

        public string Title
        { get { return UtilityFunctions.LoadString("IDS_MANAGE_BACKUP_AND_SYNC_JOBS"); } }

        public ToolTip ToolTip
        { get
        {
            return UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_MANAGE_BACKUP_AND_SYNC_JOBS"));
        } }

        public string Description
        { get { return UtilityFunctions.LoadString("IDS_MANAGE_BACKUP_AND_SYNC_JOBS_DESCRIPTION"); } }

        public ImageSource Icon
        { get { return (ImageSource)UtilityFunctions.LoadResource("imgJob.png"); } }

        public ICommand Command
        {
            // The command is not created here: every read fetches it from the shared
            // DataManagerInstance, so the task runs whatever that manager holds at the time.
            get { return DataManagerInstance.MainCommandsManager.ManageJobsCommand; }
        }

        /// <summary>
        /// IsLicensed is always true and IsRestrict always false, so nothing in this class limits
        /// when the task is offered.
        /// </summary>
        public bool IsLicensed
        {
            get { return true; }
        }

        public bool IsRestrict
        {
            get { return false; }
        }

        public string AutomationId
        {
            get
            {
                return AutomationIdString;
            }
        }
    }
}
