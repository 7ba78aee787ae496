using System.Windows;

namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// Indicates a step in the wizard.
    /// </summary>
    public interface INavigationStep : INavigationBarItem
    {
        /// <summary>
        /// The extra data for this step.
        /// </summary>
        object UserData { get; set; }

        /// <summary>
        /// The source XAML for this step.
        /// </summary>
        string SourceUri { get; }
        
        /// <summary>
        /// Together with SourceUri it locates this step through FindStep, so two steps must not
        /// share both values.
        /// </summary>
        long SourceId { get; }

        /// <summary>
        /// The user control for this step.
        /// </summary>
        FrameworkElement SourceElement { get; }

        /// <summary>
        /// The view model of the <see cref="SourceElement"/>
        /// </summary>
        object ViewModel { get; }

        /// <summary>
        /// The head text string in help file which matches this navigation step page.
        /// Default is empty, means this navigation step is invalid and current help context will remain.
        /// </summary>
        string UserManualName { get; }
    }
}
