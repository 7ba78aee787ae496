using TalriZa.Common;

namespace Ellemex.TalriZa.Navigation
{
    public interface IHelpContextController
    {
        /// <summary>
        /// The help file name which matches this page.
        /// Default is empty, means this page doesn't exist on help file.
        /// </summary>
        string UserManualName { get; }
    }

    /// <summary>
    /// Read-only view of a page for the navigation bar; INavigationBarItem is the settable
    /// counterpart holding a step's Title and ToolTip.
    /// </summary>
    public interface INavigationBarController
    {
        string Title { get; }
        string ToolTipString { get; }
        bool IsValidData { get; }
    }

    /// <summary>
    /// Indicates a step in the wizard.
    /// </summary>
    public interface INavigationBarItem
    {
        /// <summary>
        /// A value indicating whether the step is hidden.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// A value indicating whether the step is enabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// The title of the step.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// The tooltip of the step.
        /// It will contain all setted data inside.
        /// </summary>
        string ToolTip { get; set; }
    }
}
