using System;

namespace Utilities.Service
{
    public class ExtraEventArgs : EventArgs
    {
        public ExtraEventArgs(ExtraEventType extraEventType, object job)
        {
            ExtraEventType = extraEventType;
            Job = job;
        }

        public ExtraEventType ExtraEventType { get; private set; }

        /// <summary>
        /// The job the event is about.
        /// </summary>
        public object Job { get; private set; }
    }
}
