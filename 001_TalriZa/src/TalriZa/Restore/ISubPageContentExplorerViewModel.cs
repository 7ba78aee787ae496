/*
 * View model contract for a restore sub-page that exposes loaded backup data and commands to start
 * and stop searching.
 */
using System.Windows.Input;
using TalriZa.Models;
using TalriZa.Home;
using ZennoRo;

namespace TalriZa.Restore
{
    public interface ISubPageContentExplorerViewModel
    {
        UIJobData LoadedBackupData { get; }

        ICommand StartSearchingCommand { get; }

        ICommand StopSearchingCommand { get; }

        /// <summary>
        /// FilesExplorer has only a setter, so the explorer is supplied from outside.
        /// </summary>
        IUserControlFilesExplorer FilesExplorer { set; }

        bool HasFilesExplorerTree { get; }
    }
}
