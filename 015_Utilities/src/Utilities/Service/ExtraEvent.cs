using System;

namespace Utilities.Service
{
    /// <summary>
    /// One process-wide channel for job events that have no event of their own (see ExtraEventType).
    /// Handlers run on the thread that raises the event.
    /// </summary>
    public sealed class ExtraEvent
    {
        private static readonly ExtraEvent sharedInstance = new ExtraEvent();

        private event EventHandler extraEventRaised;

        private ExtraEvent()
        {
        }

        public static ExtraEvent SharedInstance
        {
            get { return sharedInstance; }
        }

        public void addEventHandler(EventHandler handler)
        {
            extraEventRaised += handler;
        }

        public void removeEventHandler(EventHandler handler)
        {
            extraEventRaised -= handler;
        }

        public void raiseEvent(object sender, ExtraEventArgs e)
        {
            EventHandler handlers = extraEventRaised;
            if (handlers != null)
            {
                handlers(sender, e);
            }
        }
    }
}
