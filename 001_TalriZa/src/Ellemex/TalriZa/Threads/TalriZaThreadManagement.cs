/*
 * Runs queued work as orders: an OrderItem holds a delegate and its argument array, and
 * ExecuteMethod invokes it to produce a TalriZaResult. After execution, RaiseCompleted lets
 * subscribers inspect the result and decide whether processing may go on, and RaiseAbort notifies
 * abort subscribers. A PipelineOrder groups items under a name and raises its own completion and
 * exception events. When nobody subscribes to its exception event, it passes exceptions to an
 * application-wide handler. Each item and order reads its ID from
 * OrderProcessingFactory.UniqueIdentify once, when constructed.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TalriZa.Common;

namespace Ellemex.TalriZa.Threads
{
    public class OderCompletedEventArgs
    {
        public bool Handled { get; set; }
        public bool CanContinue { get; set; }
        /// <summary>
        /// Set once by the constructor; derived argument types may still change it.
        /// </summary>
        public TalriZaResult Result { get; protected set; }
        public OderCompletedEventArgs(TalriZaResult result)
        {
            this.Result = result;
        }
    }
    public class OrderItem : IOrderItem
    {
        /// <summary>
        /// Read from the factory once per instance at construction, so the ID never changes
        /// afterwards.
        /// </summary>
        readonly uint _id = OrderProcessingFactory.UniqueIdentify;
        Delegate _executeMethod;
        object[] _methodParams;
        public event OderCompletedEventHandler Completed;
        public event EventHandler Abort;

        public uint ID { get { return _id; } }
        public string Name
        {
            get
            {
                return _executeMethod == null ? "No name" : _executeMethod.Method.Name;
            }
        }
        public object[] MethodParameters { get { return _methodParams; } }
        public object DataContext { get; set; }

        public OrderItem()
        {
        }
        public OrderItem(Delegate executeMethod, params object[] methodParams)
        {
            Resgister(executeMethod, methodParams);
        }
        /// <summary>
        /// Replaces any earlier delegate and arguments. The default constructor leaves both null,
        /// so ExecuteMethod returns null and Name is "No name" until this is called.
        /// </summary>
        public void Resgister(Delegate executeMethod, params object[] methodParams)
        {
            this._executeMethod = executeMethod;
            this._methodParams = methodParams;
        }
        public bool RaiseCompleted(TalriZaResult myResult)
        {
            if (Completed != null)
            {
                // With several subscribers, Completed.Method names only the last handler in the
                // invocation list.
                Trace.TraceInformation("[ Thread log ] Raised to \"Completed\" event for order item: {0}, method:{1}.", Name, Completed.Method.Name);
                OderCompletedEventArgs args = new OderCompletedEventArgs(myResult);
                Completed(this, args);
                // Processing continues unless a handler marks the event handled without allowing
                // continuation: Handled=true with CanContinue=false gives false, and every other
                // combination gives true.
                return (!args.Handled || args.CanContinue);
            }
            else
            {
                // Without subscribers, the result decides: a null or not-yet-completed result
                // continues, and a completed one continues only when its code is OK.
                return (myResult == null || myResult.IsCompleted == false || myResult.Code == ResultCode.OK);
            }
        }
        public void RaiseAbort()
        {
            if (Abort != null)
            {
                Trace.TraceInformation("[ Thread log ] Raised to \"Abort\" event for order item: {0}, method:{1}.", Name, Abort.Method.Name);
                EventArgs args = new EventArgs();
                Abort(this, args);
            }
        }
        public TalriZaResult ExecuteMethod()
        {
            // DynamicInvoke calls the delegate by reflection, so parameters must match its
            // signature in number and type. A result that is not a TalriZaResult becomes null.
            // Exceptions thrown by the method reach the caller wrapped in
            // TargetInvocationException.
            return (_executeMethod != null) ? (_executeMethod.DynamicInvoke(_methodParams) as TalriZaResult) : null;
        }
    }
    public class PipelineOrder : IPipelineOrder
    {
        readonly uint _id = OrderProcessingFactory.UniqueIdentify;
        public event EventExceptionHappenedHandler ExceptionHappened;

        public uint ID { get { return _id; } }
        public event OderCompletedEventHandler Completed;
        public string Description { get; private set; }
        public string Name { get; private set; }
        public object DataContext { get; set; }
        public Collection<IOrderItem> OrderItems { get; set; }

        public PipelineOrder(string name, string description = null)
        {
            this.Name = name;
            this.Description = description;
        }
        /// <summary>
        /// Copies the name and description and shares the same OrderItems collection object, so
        /// list changes show in both orders. The ID is freshly assigned and DataContext is not
        /// copied.
        /// </summary>
        public PipelineOrder(IPipelineOrder item)
        {
            this.Name = item.Name;
            this.Description = item.Description;
            this.OrderItems = item.OrderItems;
        }
        public bool RaiseCompleted(TalriZaResult oderResult)
        {
            if (Completed != null)
            {
                Trace.TraceInformation("[ Thread log ] Raised to \"Completed\" event for order: {0}, method: {1}.", ID, Completed.Method.Name);
                OderCompletedEventArgs args = new OderCompletedEventArgs(oderResult);
                Completed(this, args);
                return (!args.Handled || args.CanContinue);
            }
            else
            {
                // Without subscribers, an order always continues, whatever its result.
                return true;
            }
        }
        public void RaiseExceptionHappenedEvent(Exception ex)
        {
            if (ExceptionHappened != null)
            {
                ExceptionHappened(this, ex);
            }
            else
            {
                // An unhandled exception goes to the application-wide ignored-exception event
                // instead of being rethrown.
                global::TalriZa.App.RaiseExceptionIgnoredEvent(ex);
            }
        }
    }
}
