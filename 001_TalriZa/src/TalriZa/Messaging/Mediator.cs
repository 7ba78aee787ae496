namespace TalriZa.Messaging
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// The hub of the application's messages: an object registers its methods marked with
    /// MediatorMessageSinkAttribute, and NotifyColleagues calls every live method registered for a
    /// message. Receivers are held weakly, so registering does not keep them alive.
    /// </summary>
    public class Mediator
    {
        #region Fields

        readonly MessageToActionsMap messageToCallbacksMap = new MessageToActionsMap();

        #endregion // Fields

        #region Methods

        /// <summary>
        /// Registers every method of the object, public or not, that carries a
        /// MediatorMessageSinkAttribute, under the message the attribute names.
        /// </summary>
        public void Register(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            foreach (MethodInfo method in view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (MediatorMessageSinkAttribute attribute in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), true))
                {
                    messageToCallbacksMap.AddAction(attribute.Message, view, method, attribute.ParameterType);
                }
            }
        }

        /// <summary>
        /// Removes every method of the object from every message, so a second Register does not
        /// call it twice.
        /// </summary>
        public void UnRegister(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            messageToCallbacksMap.RemoveActions(view);
        }

        /// <summary>
        /// Calls the methods registered for the message, on the caller's thread. A method
        /// registered without a parameter type is called without the argument.
        /// </summary>
        public void NotifyColleagues<T>(string message, T parameter)
        {
            List<Delegate> actions = messageToCallbacksMap.GetActions(message);
            if (actions == null)
            {
                return;
            }

            foreach (Delegate action in actions)
            {
                // A receiver collected after the map's check yields no delegate.
                if (action == null)
                {
                    continue;
                }

                if (action is Action)
                {
                    ((Action)action)();
                }
                else
                {
                    // Wrapped, so an array argument is passed as one value.
                    action.DynamicInvoke(new object[] { parameter });
                }
            }
        }

        #endregion // Methods
    }
}
