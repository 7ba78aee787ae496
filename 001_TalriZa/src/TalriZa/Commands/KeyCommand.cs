/*
 * Binds a keyboard gesture to a command on a WPF element: each constructor adds an InputBinding
 * that pairs the gesture with a command. The routed variants also register a CommandBinding that
 * supplies the execute and can-execute handlers. The instance exposes nothing, so its effect lives
 * in the element's binding collections.
 */
namespace TalriZa.Commands
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows;

    public class KeyCommand
    {
        /// <summary>
        /// 转发命令实体
        /// </summary>
        private ICommand keyCommand;

        CommandBinding bindingcommand;

        /// <summary>
        /// Keeps instances from being created without a gesture and a target element.
        /// </summary>
        private KeyCommand()
        { }

        /// <summary>
        /// 路由命令
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bingingSource"></param>
        /// <param name="comd"></param>
        public KeyCommand(KeyGesture key, UIElement bingingSource, CommandBinding comd)
        {
            keyCommand = new RoutedCommand();
            // The caller's binding is pointed at the new routed command, so its handlers fire when
            // this gesture is pressed.
            comd.Command = this.keyCommand;
            // Skips adding the same binding instance a second time when the caller reuses it.
            if (!bingingSource.CommandBindings.Contains(comd))
            {
                bingingSource.CommandBindings.Add(comd);
            }
            InputBinding bindCommand = new InputBinding(keyCommand, key);
            bingingSource.InputBindings.Add(bindCommand);
        }

        public KeyCommand(KeyGesture key
            , UIElement bingingSource
            , CanExecuteRoutedEventHandler canFuc
            , ExecutedRoutedEventHandler executeFuc)
        {
            keyCommand = new RoutedCommand();
            bindingcommand = new CommandBinding(keyCommand);
            // A null executeFuc or canFuc fails here, before anything is added to the element.
            bindingcommand.Executed += new ExecutedRoutedEventHandler(executeFuc.Invoke);
            bindingcommand.CanExecute += new CanExecuteRoutedEventHandler(canFuc.Invoke);
            bingingSource.CommandBindings.Add(bindingcommand);

            InputBinding bindCommand = new InputBinding(keyCommand, key);
            bingingSource.InputBindings.Add(bindCommand);
        }

        /// <summary>
        /// Key命令
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bindingSource"></param>
        /// <param name="executeMethod"></param>
        /// <param name="canExecuteMethod"></param>
        public KeyCommand(
            KeyGesture key
            , UIElement bindingSource
            , Action executeMethod
            , Func<bool> canExecuteMethod)
        {
            // This command is executed directly by the InputBinding, so no CommandBinding is
            // registered.
            this.keyCommand = new DelegateCommand(executeMethod, canExecuteMethod);
            InputBinding bindCommand = new InputBinding(keyCommand, key);
            bindingSource.InputBindings.Add(bindCommand);
        }

        /// <summary>
        /// 路由命令
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bindingSource"></param>
        /// <param name="command"></param>
        public KeyCommand(
            KeyGesture key
            , UIElement bindingSource
            ,ICommand command)
        {
            // If the given command is a RoutedCommand, a CommandBinding must already exist on this
            // element or an ancestor for the gesture to do anything.
            keyCommand = command;
            InputBinding bindCommand = new InputBinding(keyCommand, key);
            bindingSource.InputBindings.Add(bindCommand);
        }
    }

}
