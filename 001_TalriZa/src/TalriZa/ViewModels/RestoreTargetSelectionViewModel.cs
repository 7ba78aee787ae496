/*
 * An empty view model with only a parameterless constructor.
 */
using TalriZa.Common;
using System.Windows;

namespace TalriZa.ViewModels
{
    class RestoreTargetSelectionViewModel : ViewModelBase
    {
        public RestoreTargetSelectionViewModel()
        {
        }
    }
}
