using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace TalriZa.Commands
{
    /// <summary>
    /// Runs the command attached to an element (SingleEventCommand.TheCommandToRun) when the event
    /// it was hooked to fires. The command gets the event's sender and arguments as
    /// EventParameters.
    /// </summary>
    public sealed class EventHooker
    {
        /// <summary>
        /// The element that carries the attached command. The command is read when the event
        /// fires, so a binding set later is still used.
        /// </summary>
        public DependencyObject ObjectWithAttachedCommand { get; set; }

        /// <summary>
        /// A handler of the event's own delegate type that runs the command. Two handlers made by
        /// one hooker for one event are equal, so removing one before adding keeps it single.
        /// </summary>
        public Delegate GetNewEventHandlerToRunCommand(EventInfo eventInfo)
        {
            if (eventInfo == null)
            {
                throw new ArgumentNullException("eventInfo");
            }

            MethodInfo method = typeof(EventHooker).GetMethod("OnEventRaised", BindingFlags.NonPublic | BindingFlags.Instance);
            return Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
        }

        private void OnEventRaised(object sender, EventArgs e)
        {
            if (ObjectWithAttachedCommand == null)
            {
                return;
            }

            ICommand command = SingleEventCommand.GetTheCommandToRun(ObjectWithAttachedCommand);
            if (command == null)
            {
                return;
            }

            EventParameters parameters = new EventParameters(sender, e);
            if (command.CanExecute(parameters))
            {
                command.Execute(parameters);
            }
        }
    }
}
