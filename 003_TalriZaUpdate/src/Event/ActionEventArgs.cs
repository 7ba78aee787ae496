/*
 * Cancelable event data that carries a message and records whether the user or background work
 * raised it.
 */
using System;
using System.ComponentModel;

namespace TalriZaUpdate.Event
{
    #region ActionEventArgs
    public class ActionEventArgs : CancelEventArgs
    {
        #region enum Caller
        public enum Caller
        {
            UserCaller = 0,
            BackgroundCaller = 1,
        }
        #endregion   

        /// <summary>
        /// Poster is BackgroundCaller unless the three-argument constructor or the setter changes
        /// it.
        /// </summary>
        private Caller poster = Caller.BackgroundCaller;
        public Caller Poster
        {
            get
            {
                return poster;
            }
            set
            {
                poster = value;
            }
        }

        private String message = String.Empty;
        public String Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Cancel is set from the first argument. Message may be replaced with null here, even
        /// though its field starts empty.
        /// </summary>
        public ActionEventArgs(Boolean isCancel, String message)
        {
            this.Cancel = isCancel;
            this.Message = message;
        }

        public ActionEventArgs(Boolean isCancel, String message, Caller poster)
            : this(isCancel, message)
        {
            this.Poster = poster;
        }
    }
    #endregion
}
