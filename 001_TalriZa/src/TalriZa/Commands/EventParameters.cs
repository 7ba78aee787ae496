/*
 * Bundles an event's sender and arguments into one object; the constructor sets both, and both
 * properties stay writable afterwards.
 */
using System;

namespace TalriZa.Commands
{
    public class EventParameters
    {
        public object Sender
        {
            get;
            set;
        }

        public EventArgs EventArgs
        {
            get;
            set;
        }

        public EventParameters(object sender, EventArgs e)
        {
            this.Sender = sender;
            this.EventArgs = e;
        }
    }
}
