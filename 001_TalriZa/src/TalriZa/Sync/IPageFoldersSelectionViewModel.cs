/*
 * Sync folder-selection view model: left and right folder paths, each with a browse command, focus
 * flags for both folders and the job name, and the chosen NBSyncType.
 */
namespace TalriZa.Sync
{
    using System.Windows.Input;
    using NBEngineLib;

    public interface IPageFoldersSelectionViewModel
    {
        string LeftFolder { get; set; }

        string RightFolder { get; set; }

        bool IsLeftFolderFocused { get; set; }

        bool IsRightFolderFocused { get; set; }

        bool IsJobNameFocused { get; set; }

        NBSyncType SelectSyncType { get; set; }

        ICommand BrowseLeftCommand { get; }

        ICommand BrowseRightCommand { get; }
    }
}
