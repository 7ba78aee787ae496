/*
 * Marks a method as the receiver of a named mediator message, with an optional parameter type; it
 * can be applied only to methods.
 */
namespace TalriZa.Messaging
{
    #region using
    using System;

    #endregion

    [AttributeUsage(AttributeTargets.Method)]
    public class MediatorMessageSinkAttribute : Attribute
    {
        #region Attributes

        public string Message
        {
            get;
            private set;
        }

        public Type ParameterType
        {
            get;
            set;
        }

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Message is fixed at construction, and ParameterType is set as a named argument.
        /// </summary>
        public MediatorMessageSinkAttribute(string message)
        {
            Message = message;
        }

        #endregion Constructor
    }
}
