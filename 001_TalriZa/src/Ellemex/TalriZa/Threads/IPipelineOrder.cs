using System;
using System.Collections.ObjectModel;
using TalriZa.Common;

namespace Ellemex.TalriZa.Threads
{
    public interface IPipelineOrder
    {
        uint ID { get; }
        string Description { get; }
        string Name { get; }

        /// <summary>
        /// Same handler type as IOrderItem.Completed, so pipeline and item completions carry the
        /// same args.
        /// </summary>
        event OderCompletedEventHandler Completed;
        object DataContext { get; set; }
        /// <summary>
        /// The collection is settable, so the items can be replaced as a whole after the order is
        /// created.
        /// </summary>
        Collection<IOrderItem> OrderItems { get; set; }

        //Make the vials of this event named 'ExceptionHappened' so that the exception can be transferred across multiple layers.
        event EventExceptionHappenedHandler ExceptionHappened;

        bool RaiseCompleted(TalriZaResult oderResult);
        void RaiseExceptionHappenedEvent(Exception ex);
    }
}
