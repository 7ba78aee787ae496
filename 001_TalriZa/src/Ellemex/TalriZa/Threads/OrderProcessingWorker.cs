using System;
using System.Reflection;
using System.Threading;
using TalriZa.Common;

namespace Ellemex.TalriZa.Threads
{
    /// <summary>
    /// Runs one order at a time on its own background thread: the order's items one after
    /// another, each followed by its Completed, then the order's Completed with the last item's
    /// result. An item whose Completed says the pipeline may not go on ends the order early. An
    /// aborted order raises Abort on the item that runs and ends without Completed; an exception
    /// ends the order through its ExceptionHappened.
    /// </summary>
    public class OrderProcessingWorker : IOrderProcessingWorker
    {
        private readonly object syncRoot = new object();
        private readonly Action<OrderProcessingWorker> becameIdle;
        private IPipelineOrder workingOrder;
        private IOrderItem runningItem;
        private bool isAborted;
        private bool isStopped;

        /// <param name="becameIdle">Called on the worker's thread each time an order has ended.</param>
        public OrderProcessingWorker(Action<OrderProcessingWorker> becameIdle)
        {
            this.becameIdle = becameIdle;
            Thread thread = new Thread(Work) { IsBackground = true, Name = "OrderProcessingWorker" };
            thread.Start();
        }

        public bool IsWorking
        {
            get { lock (syncRoot) { return workingOrder != null; } }
        }

        public string WorkingOrderName
        {
            get { lock (syncRoot) { return workingOrder == null ? null : workingOrder.Name; } }
        }

        /// <summary>
        /// Hands the order to the worker; false when it is busy or stopped.
        /// </summary>
        public bool Assign(IPipelineOrder oder)
        {
            lock (syncRoot)
            {
                if (isStopped || workingOrder != null || oder == null)
                {
                    return false;
                }
                workingOrder = oder;
                isAborted = false;
                Monitor.Pulse(syncRoot);
                return true;
            }
        }

        /// <summary>
        /// Aborts the working order: the running item gets Abort, the rest do not run.
        /// </summary>
        public void Abort()
        {
            IOrderItem item;
            lock (syncRoot)
            {
                if (workingOrder == null)
                {
                    return;
                }
                isAborted = true;
                item = runningItem;
            }
            if (item != null)
            {
                item.RaiseAbort();
            }
        }

        /// <summary>
        /// Ends the thread once the working order (if any) has ended.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                isStopped = true;
                Monitor.Pulse(syncRoot);
            }
        }

        private void Work()
        {
            while (true)
            {
                IPipelineOrder order;
                lock (syncRoot)
                {
                    while (workingOrder == null && !isStopped)
                    {
                        Monitor.Wait(syncRoot);
                    }
                    if (workingOrder == null)
                    {
                        return;
                    }
                    order = workingOrder;
                }

                Run(order);

                bool stopped;
                lock (syncRoot)
                {
                    workingOrder = null;
                    runningItem = null;
                    stopped = isStopped;
                }
                if (!stopped && becameIdle != null)
                {
                    becameIdle(this);
                }
            }
        }

        private void Run(IPipelineOrder order)
        {
            try
            {
                TalriZaResult result = null;
                if (order.OrderItems != null)
                {
                    foreach (IOrderItem item in order.OrderItems)
                    {
                        lock (syncRoot)
                        {
                            if (isAborted)
                            {
                                return;
                            }
                            runningItem = item;
                        }
                        result = item.ExecuteMethod();
                        lock (syncRoot)
                        {
                            runningItem = null;
                            if (isAborted)
                            {
                                return;
                            }
                        }
                        if (!item.RaiseCompleted(result))
                        {
                            break;
                        }
                    }
                }
                lock (syncRoot)
                {
                    if (isAborted)
                    {
                        return;
                    }
                }
                order.RaiseCompleted(result);
            }
            catch (Exception ex)
            {
                TargetInvocationException invocationException = ex as TargetInvocationException;
                order.RaiseExceptionHappenedEvent(invocationException != null && invocationException.InnerException != null ? invocationException.InnerException : ex);
            }
        }
    }
}
