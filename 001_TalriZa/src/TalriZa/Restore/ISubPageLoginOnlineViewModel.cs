/*
 * Online login view model with editable credentials and an account verification command.
 */
using System.Windows.Input;

namespace TalriZa.Restore
{
    public interface ISubPageLoginOnlineViewModel
    {
        string UserName { get; set; }

        string OnlinePassword { get; set; }

        ICommand VerifyAccountCommand { get; }
    }
}
