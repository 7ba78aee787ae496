using System.Windows.Input;

namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// A command of a view model together with the name it is listed under (the name of the
    /// property that supplies it).
    /// </summary>
    public class CommandViewModel
    {
        public CommandViewModel(string displayName, ICommand command)
        {
            DisplayName = displayName;
            Command = command;
        }

        public string DisplayName { get; private set; }

        public ICommand Command { get; private set; }
    }
}
