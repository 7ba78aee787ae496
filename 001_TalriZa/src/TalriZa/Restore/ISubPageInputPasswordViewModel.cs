/*
 * Password page view model with an editable password, a read-only hint and a login command.
 */
using System.Windows.Input;

namespace TalriZa.Restore
{
    public interface ISubPageInputPasswordViewModel
    {
        ICommand LoginCommand { get; }
        string Password { get; set; }
        string PasswordHint { get; }
    }
}
