/*
 * Describes a quick task for syncing the desktop. Its text comes from string resources, and
 * running it is delegated to a command held by the shared data manager, so the class keeps no
 * state of its own.
 */
using TalriZa.Common;
using TalriZa.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalriZa.AdditionalTasks
{
    public class SyncMyDesktopTask: IQuickTask
    {

        /// <summary>
        /// AutomationId returns this constant, so the identifier can also be read without creating
        /// an instance.
        /// </summary>
        public const string AutomationIdString = "SyncMyDesktopTask";

        #region ITask Members

        public string Title
        {
            get { return UtilityFunctions.LoadString("IDS_SYNC_MY_DESKTOP"); }
        }

        public ToolTip ToolTip
        {
            // A new ToolTip is built on every read rather than cached.
            get { return UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SYNC_MYDESKTOP")); }
        }

        public string Description
        {
            get { return UtilityFunctions.LoadString("IDS_SYNC_MYDESKTOP_DESCRIPTION"); }
        }

        public ImageSource Icon
        {
            // No icon is supplied, so callers receive null.
            get { return null; }
        }

        public bool IsLicensed
        {
            get { return true; }
        }

        public bool IsRestrict
        {
            get { return false; }
        }

        #endregion

        #region IQuickTask members

        public ICommand Command
        {
            // The command is fetched from the shared DataManager instance on each read.
            get { return DataManager.DataManagerInstance.MainCommandsManager.SyncMyDesktopCommand; }
        }

        #endregion

        #region IAutomationIDHolder Members

        public string AutomationId
        {
            get { return AutomationIdString; }
        }

        #endregion
    }
}
