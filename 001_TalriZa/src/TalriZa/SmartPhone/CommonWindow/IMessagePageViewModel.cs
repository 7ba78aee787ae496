namespace TalriZa.SmartPhone.CommonWindow
{
    using System.Windows.Input;

    /// <summary>
    /// For the page that asks before the work starts: it loads what the question needs when the
    /// page shows, and offers to go on or to cancel.
    /// </summary>
    public interface IMessagePageViewModel
    {
        ICommand LoadCommand { get; }
        ICommand CancelCommand { get; }
    }
}
