/*
 * Order-processing event arguments that carry no data beyond the base EventArgs.
 */
using System;

namespace Ellemex.TalriZa.Threads
{
    public class OrderProcessingEventArgs : EventArgs
    {
        public OrderProcessingEventArgs() { }
    }
}
