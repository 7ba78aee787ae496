using System;
using System.Collections.Generic;
using System.Threading;
using TalriZa.NLogger;

namespace TalriZa.Infrastructure.Threads
{
    public interface IOrderProcessingFactory
    {
        bool StartOrderProcessing();

        void BookAnOrder(IPipelineOrder order);

        /// <summary>
        /// Cancels the orders of that name, or all orders for null.
        /// </summary>
        void CancelAllOrders(string name);
    }

    /// <summary>
    /// Works off booked orders on background threads, in the order they were booked. Each order's
    /// items run one after another on one thread; then the order's Completed is raised with the
    /// last item's result. A cancelled order's items that have not run raise Abort, and the order
    /// still completes (with a null result), so whoever waits on it is released.
    /// </summary>
    public class OrderProcessingFactory : IOrderProcessingFactory
    {
        private readonly object syncRoot = new object();
        private readonly Queue<IPipelineOrder> waitingOrders = new Queue<IPipelineOrder>();
        private readonly HashSet<IPipelineOrder> cancelledOrders = new HashSet<IPipelineOrder>();
        private readonly List<IPipelineOrder> runningOrders = new List<IPipelineOrder>();
        private readonly int maxWorkerCount;
        private readonly int minWorkerCount;
        private int workerCount;
        private int idleWorkerCount;
        private bool isRunning;

        /// <param name="maxWorkerCount">How many orders may run at the same time.</param>
        /// <param name="minWorkerCount">How many worker threads StartOrderProcessing starts; more
        /// start as orders wait, up to maxWorkerCount.</param>
        public OrderProcessingFactory(int maxWorkerCount, int minWorkerCount)
        {
            this.maxWorkerCount = Math.Max(1, maxWorkerCount);
            this.minWorkerCount = Math.Max(0, Math.Min(minWorkerCount, this.maxWorkerCount));
        }

        /// <summary>
        /// Starts the workers; false when they already run.
        /// </summary>
        public bool StartOrderProcessing()
        {
            lock (syncRoot)
            {
                if (isRunning)
                {
                    return false;
                }

                isRunning = true;
                while (workerCount < minWorkerCount)
                {
                    StartWorker();
                }

                return true;
            }
        }

        public void BookAnOrder(IPipelineOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            lock (syncRoot)
            {
                waitingOrders.Enqueue(order);
                if (isRunning && idleWorkerCount == 0 && workerCount < maxWorkerCount)
                {
                    StartWorker();
                }

                Monitor.PulseAll(syncRoot);
            }
        }

        public void CancelAllOrders(string name)
        {
            lock (syncRoot)
            {
                foreach (IPipelineOrder order in waitingOrders)
                {
                    if (name == null || order.Name == name)
                    {
                        cancelledOrders.Add(order);
                    }
                }

                foreach (IPipelineOrder order in runningOrders)
                {
                    if (name == null || order.Name == name)
                    {
                        cancelledOrders.Add(order);
                    }
                }
            }
        }

        private void StartWorker()
        {
            workerCount++;
            Thread worker = new Thread(Work) { IsBackground = true, Name = "OrderProcessingFactory worker" };
            worker.Start();
        }

        private void Work()
        {
            while (true)
            {
                IPipelineOrder order;
                lock (syncRoot)
                {
                    idleWorkerCount++;
                    while (waitingOrders.Count == 0)
                    {
                        Monitor.Wait(syncRoot);
                    }

                    idleWorkerCount--;
                    order = waitingOrders.Dequeue();
                    runningOrders.Add(order);
                }

                Run(order);

                lock (syncRoot)
                {
                    runningOrders.Remove(order);
                    cancelledOrders.Remove(order);
                }
            }
        }

        private void Run(IPipelineOrder order)
        {
            TalriZaResult result = null;
            if (order.OrderItems != null)
            {
                foreach (IOrderItem item in order.OrderItems)
                {
                    if (IsCancelled(order))
                    {
                        result = null;
                        item.RaiseAbort();
                        continue;
                    }

                    try
                    {
                        result = item.ExecuteMethod();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.UILogger.Error("Order " + order.Name + " failed", ex);
                        result = null;
                        Raise(order, item.RaiseAbort);
                        continue;
                    }

                    Raise(order, () => item.RaiseCompleted(result));
                }
            }

            Raise(order, () => order.RaiseCompleted(IsCancelled(order) ? null : result));
        }

        /// <summary>
        /// A handler that throws is logged, so the worker goes on with the next order.
        /// </summary>
        private static void Raise(IPipelineOrder order, Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Order " + order.Name + ": a handler failed", ex);
            }
        }

        private bool IsCancelled(IPipelineOrder order)
        {
            lock (syncRoot)
            {
                return cancelledOrders.Contains(order);
            }
        }
    }
}
