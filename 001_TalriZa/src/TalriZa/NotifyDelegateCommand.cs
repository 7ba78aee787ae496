/*
 * A WPF command that runs a stored action, treats a missing CanExecuteFunc as always enabled, and
 * is re-queried through CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace TalriZa
{
    class NotifyDelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            // CommandAction must be set before execution, and the parameter is ignored.
            CommandAction();
        }

        public bool CanExecute(object parameter)
        {
            return (CanExecuteFunc == null) || CanExecuteFunc();
        }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
