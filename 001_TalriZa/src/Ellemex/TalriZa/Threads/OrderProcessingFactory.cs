using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellemex.TalriZa.Threads
{
    /// <summary>
    /// Works off booked orders in booking order on up to maxWorkerCount OrderProcessingWorkers at
    /// once; minWorkerCount workers start with StartOrderProcessing, more start as orders wait.
    /// </summary>
    public class OrderProcessingFactory : IOrderProcessingFactory, IDisposable
    {
        private static int lastIdentify;

        private readonly object syncRoot = new object();
        private readonly Queue<IPipelineOrder> waitingOrders = new Queue<IPipelineOrder>();
        private readonly List<OrderProcessingWorker> workers = new List<OrderProcessingWorker>();
        private readonly int maxWorkerCount;
        private readonly int minWorkerCount;
        private bool isRunning;

        /// <summary>
        /// A new identifier on each read, for orders and order items; never 0.
        /// </summary>
        public static uint UniqueIdentify
        {
            get { return (uint)Interlocked.Increment(ref lastIdentify); }
        }

        public OrderProcessingFactory(int maxWorkerCount, int minWorkerCount)
        {
            this.maxWorkerCount = Math.Max(1, maxWorkerCount);
            this.minWorkerCount = Math.Max(0, Math.Min(minWorkerCount, this.maxWorkerCount));
        }

        public bool IsRunning
        {
            get { lock (syncRoot) { return isRunning; } }
        }

        /// <summary>
        /// Starts the workers and the orders booked so far; false when already started.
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
                while (workers.Count < minWorkerCount)
                {
                    workers.Add(new OrderProcessingWorker(OnWorkerIdle));
                }
                Dispatch();
                return true;
            }
        }

        /// <summary>
        /// Drops the waiting orders and stops the workers once their orders have ended; false when
        /// not started.
        /// </summary>
        public bool StopOrderProcessing()
        {
            lock (syncRoot)
            {
                if (!isRunning)
                {
                    return false;
                }
                isRunning = false;
                waitingOrders.Clear();
                foreach (OrderProcessingWorker worker in workers)
                {
                    worker.Stop();
                }
                workers.Clear();
                return true;
            }
        }

        public void BookAnOrder(IPipelineOrder oder)
        {
            if (oder == null)
            {
                throw new ArgumentNullException("oder");
            }
            lock (syncRoot)
            {
                waitingOrders.Enqueue(oder);
                Dispatch();
            }
        }

        /// <summary>
        /// Drops the waiting orders of that name and aborts the running ones; null means all.
        /// </summary>
        public void CancelAllOrders(string name = null)
        {
            List<OrderProcessingWorker> workersToAbort = new List<OrderProcessingWorker>();
            lock (syncRoot)
            {
                int count = waitingOrders.Count;
                for (int i = 0; i < count; i++)
                {
                    IPipelineOrder order = waitingOrders.Dequeue();
                    if (name != null && order.Name != name)
                    {
                        waitingOrders.Enqueue(order);
                    }
                }
                foreach (OrderProcessingWorker worker in workers)
                {
                    if (worker.IsWorking && (name == null || worker.WorkingOrderName == name))
                    {
                        workersToAbort.Add(worker);
                    }
                }
            }
            foreach (OrderProcessingWorker worker in workersToAbort)
            {
                worker.Abort();
            }
        }

        public void Dispose()
        {
            CancelAllOrders(null);
            StopOrderProcessing();
        }

        private void OnWorkerIdle(OrderProcessingWorker worker)
        {
            lock (syncRoot)
            {
                Dispatch();
            }
        }

        /// <summary>
        /// Hands waiting orders to idle workers, starting workers up to the maximum. Called with
        /// syncRoot held.
        /// </summary>
        private void Dispatch()
        {
            if (!isRunning)
            {
                return;
            }
            while (waitingOrders.Count > 0)
            {
                OrderProcessingWorker idleWorker = workers.Find(worker => !worker.IsWorking);
                if (idleWorker == null)
                {
                    if (workers.Count >= maxWorkerCount)
                    {
                        return;
                    }
                    idleWorker = new OrderProcessingWorker(OnWorkerIdle);
                    workers.Add(idleWorker);
                }
                if (!idleWorker.Assign(waitingOrders.Peek()))
                {
                    return;
                }
                waitingOrders.Dequeue();
            }
        }
    }
}
