using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Navigation;
using TalriZa.Common;

namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// Navigation service for a set of wizard type.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Specify the current target of navigation title bar.
        /// </summary>
        string NavigationTitle { get; set; }
        /// <summary>
        /// Specify if the navigation bar is shown.
        /// </summary>
        bool HasNavigationBar { get; set; }
        NavigationService NavigationService { get; set; }
        INavigationHostController NavigationHostController { get; set; }
        ICommand NavigateCommand { get; }
        ICommand GoBackCommand { get; }
        ICommand GoForwardCommand { get; }
        ObservableCollection<INavigationStep> NavigationSteps  { get; set; } 
        INavigationStep CurrentStep { get; } 
        INavigationStep PreviousStep { get; }

        /// <summary>
        /// Steps are located by source URI and id together; the host requires every step to have a
        /// different source, so a match points to one step.
        /// </summary>
        int FindStep(string sourceUri, long sourceId);
        /// <summary>
        /// Takes an index such as FindStep returns, plus how many steps to drop.
        /// </summary>
        void RemoveSteps(int index, int count);
    }
}
