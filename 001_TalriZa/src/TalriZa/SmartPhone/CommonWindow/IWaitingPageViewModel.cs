/*
 * Waiting page view model with a double progress percentage, a description and a stop command.
 */
namespace TalriZa.SmartPhone.CommonWindow
{
    using System.Windows.Input;

    public interface IWaitingPageViewModel
    {
        double ProgressPercent { get; }

        string ProgessDescription { get; }
        ICommand StopCommand { get; }
    }
}
