using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// A group of start page tiles (backup, restore, sync). Groups are MEF exports
    /// (ExportTaskGroup) that the start page collects and orders by priority.
    /// </summary>
    public interface ITaskGroup
    {
        /// <summary>
        /// The name its tasks are exported under.
        /// </summary>
        string GroupContractName { get; }

        string Title { get; }

        ImageSource Icon { get; }

        /// <summary>
        /// Opens the group's page of tasks; its parameter is CommandParameter.
        /// </summary>
        ICommand Command { get; }

        object CommandParameter { get; }

        /// <summary>
        /// The group's tasks, in the order of their priority.
        /// </summary>
        IEnumerable<IQuickTask> Tasks { get; }

        /// <summary>
        /// The width of the group's column on the start page.
        /// </summary>
        double ColumnWidth { get; set; }
    }
}
