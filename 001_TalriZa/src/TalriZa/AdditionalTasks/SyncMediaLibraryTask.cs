/*
 * Exposes the shared media-library sync command as a quick task. Its title, tooltip and
 * description are loaded from string resources on each read, and it has no icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TalriZa.Common;
using TalriZa.Properties;
using static TalriZa.ViewModels.DataManager;

namespace TalriZa.AdditionalTasks
{
    public class SyncMediaLibraryTask : IQuickTask
    {
        /// <summary>
        /// Being a constant, the id can be used without an instance; AutomationId returns it.
        /// </summary>
        public const string AutomationIdString = "SyncMediaLibraryTask";

        public string Title
        {
            get { return UtilityFunctions.LoadString("IDS_SYNC_MEDIA_LIBRARY"); }
        }

        public ToolTip ToolTip
        {
            get
            {
                return UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SYNC_MEDIALIBRARY"));
            }
        }

        public string Description
        { get { return UtilityFunctions.LoadString("IDS_SYNC_MEDIALIBRARY_DESCRIPTION"); } }

        public ImageSource Icon
        {
            // Always null, so any view that draws Icon must handle a task with no image.
            get { return null; }
        }

        public ICommand Command
        {
            // Read from the shared DataManagerInstance on every access; this class does not own or
            // cache the command.
            get { return DataManagerInstance.MainCommandsManager.SyncMediaLibraryCommand; }
        }

        public bool IsLicensed
        {
            // Fixed values: always licensed and never restricted.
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
