using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace TalriZa.Theme.Events
{
    /// <summary>
    /// Published when the shell window is shown or hidden.
    /// </summary>
    public class ShellContentChangedEvent : CompositePresentationEvent<ShellContent>
    {
    }

    /// <summary>
    /// The shell's visibility and the name of the view it shows.
    /// </summary>
    public class ShellContent
    {
        public Visibility Visibility { get; set; }

        public string CurrentViewName { get; set; }
    }
}
