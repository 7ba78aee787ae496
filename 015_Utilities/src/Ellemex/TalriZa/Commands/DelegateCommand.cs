using System;
using System.Windows.Input;

namespace Ellemex.TalriZa.Commands
{
    /// <summary>
    /// A command that calls the view model's methods: execute runs the action, and CanExecute asks
    /// the predicate (no predicate means the command can always run). WPF asks CanExecute again on
    /// its own requery passes and whenever RaiseCanExecuteChanged is called.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region Fields

        private readonly Action executeMethod;
        private readonly Func<bool> canExecuteMethod;
        private EventHandler canExecuteChanged;

        #endregion

        #region Constructors

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// The parameter is not used: the action and the predicate take none.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod();
        }

        public void Execute(object parameter)
        {
            executeMethod();
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
                canExecuteChanged += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
                canExecuteChanged -= value;
            }
        }

        #endregion
    }

    /// <summary>
    /// The same command with a parameter of type T: the command parameter is handed to both the
    /// action and the predicate.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        #region Fields

        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;
        private EventHandler canExecuteChanged;

        #endregion

        #region Constructors

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        #endregion

        #region Public Methods

        public bool CanExecute(T parameter)
        {
            return canExecuteMethod == null || canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            executeMethod(parameter);
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// A null parameter stands for default(T), so a value-type command bound without a
        /// parameter still runs.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter == null ? default(T) : (T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter == null ? default(T) : (T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
                canExecuteChanged += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
                canExecuteChanged -= value;
            }
        }

        #endregion
    }
}
