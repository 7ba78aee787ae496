/*
 * Wraps another ICommand held in the Command dependency property and forwards CanExecute and
 * Execute to it. Setting Command runs OnCommandChanged, which moves the CanExecuteChanged
 * subscription from the old command to the new one, so this wrapper's own CanExecuteChanged event
 * re-raises the wrapped command's notifications. Deriving from Freezable lets the wrapper sit in
 * resources and take bindings, and CreateInstanceCore supplies the blank instance that Freezable
 * copies into.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TalriZa.Commands
{
    /// <summary>
    /// This class enables a View to bind commands to objects that are not part of the element tree.
    /// </summary>
    public class CommandReference : Freezable, ICommand
    {
        #region Constructors

        public CommandReference()
        {
            // Blank
        }

        #endregion // Constructors

        #region Command

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #endregion // Command

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
           // With no command set, CanExecute reports false instead of throwing, so a bound control
           // shows as disabled.
           return Command != null && Command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            Command.Execute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        #endregion // ICommand Members

        #region Freezable

        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }

        #endregion // Freezable

        #region Private Methods

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the instance comes from d. The old and new values can be
            // null when Command is first set or is cleared, which is why both are checked.
            CommandReference commandReference = d as CommandReference;
            ICommand oldCommand = e.OldValue as ICommand;
            ICommand newCommand = e.NewValue as ICommand;

            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= commandReference.OnCommandCanExecuteChanged;
            }
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += commandReference.OnCommandCanExecuteChanged;
            }
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // Passes the sender and arguments on exactly as the wrapped command raised them.
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion // Private Methods

        #region Command Dependency Property

        /// <summary>
        /// Registering OnCommandChanged here means every change of Command, including one made
        /// through a binding, rewires the event subscription.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                    "Command",
                    typeof(ICommand),
                    typeof(CommandReference),
                    new PropertyMetadata(
                            new PropertyChangedCallback(OnCommandChanged)));

        #endregion
    }
}
