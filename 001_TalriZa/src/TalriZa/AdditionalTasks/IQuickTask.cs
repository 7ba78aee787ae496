using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// A tile of the start page: a task the user can start with one click. Tasks are MEF exports
    /// (ExportQuickTask) that their group collects by its contract name.
    /// </summary>
    public interface IQuickTask
    {
        string Title { get; }

        string Description { get; }

        ImageSource Icon { get; }

        ToolTip ToolTip { get; }

        /// <summary>
        /// Starts the task.
        /// </summary>
        ICommand Command { get; }

        /// <summary>
        /// False when the licence does not offer the task at all; the tile is then hidden.
        /// </summary>
        bool IsLicensed { get; }

        /// <summary>
        /// True when the licence offers the task only as an upgrade.
        /// </summary>
        bool IsRestrict { get; }

        /// <summary>
        /// The name UI automation finds the tile by.
        /// </summary>
        string AutomationId { get; }
    }
}
