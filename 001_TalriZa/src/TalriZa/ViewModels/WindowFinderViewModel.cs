/*
 * A view model that exposes a FoundItems collection of job data; the constructor is empty, so the
 * public field starts out null.
 */
using System.Collections.ObjectModel;
using TalriZa.Home;

namespace TalriZa.ViewModels
{
    class WindowFinderViewModel : ViewModelBase
    {
        public ObservableCollection<UIJobData> FoundItems;

        public WindowFinderViewModel()
        {
        }
    }
}
