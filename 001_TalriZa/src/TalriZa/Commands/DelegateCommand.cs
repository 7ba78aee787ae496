namespace TalriZa.Commands
{
    /// <summary>
    /// The application's command: the shared Ellemex.TalriZa.Commands.DelegateCommand (Utilities)
    /// under the name the application's files use.
    /// </summary>
    public class DelegateCommand : Ellemex.TalriZa.Commands.DelegateCommand
    {
        public DelegateCommand(System.Action executeMethod)
            : base(executeMethod)
        {
        }

        public DelegateCommand(System.Action executeMethod, System.Func<bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
        }
    }

    /// <summary>
    /// The same command with a parameter of type T.
    /// </summary>
    public class DelegateCommand<T> : Ellemex.TalriZa.Commands.DelegateCommand<T>
    {
        public DelegateCommand(System.Action<T> executeMethod)
            : base(executeMethod)
        {
        }

        public DelegateCommand(System.Action<T> executeMethod, System.Func<T, bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
        }
    }
}
