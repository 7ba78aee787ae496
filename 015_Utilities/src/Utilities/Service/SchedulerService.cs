using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Utilities.Service
{
    /// <summary>
    /// Runs tasks on a timer: each scheduled task runs first after dueTime milliseconds, then every
    /// period milliseconds on a thread-pool thread, until its cancellation token is cancelled.
    /// </summary>
    public sealed class SchedulerService
    {
        private static readonly SchedulerService instance = new SchedulerService();

        private readonly object syncRoot = new object();
        private readonly Dictionary<Guid, Timer> timers = new Dictionary<Guid, Timer>();

        private SchedulerService()
        {
        }

        public static SchedulerService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The key names the task; scheduling a key again replaces the earlier schedule. An exception
        /// thrown by the task is traced and the schedule goes on.
        /// </summary>
        public void ScheduleTask(int dueTime, int period, KeyValuePair<Guid, Action<CancellationToken>> task, CancellationToken cancellationToken)
        {
            Guid id = task.Key;
            Action<CancellationToken> action = task.Value;

            Timer timer = new Timer(state =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                try
                {
                    action(cancellationToken);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Scheduled task " + id + " failed: " + ex);
                }
            });

            lock (syncRoot)
            {
                Timer previous;
                if (timers.TryGetValue(id, out previous))
                {
                    previous.Dispose();
                }

                timers[id] = timer;
            }

            // Registered after the start: a token cancelled already disposes the timer at once.
            timer.Change(dueTime, period);
            cancellationToken.Register(() => RemoveTask(id, timer));
        }

        private void RemoveTask(Guid id, Timer timer)
        {
            lock (syncRoot)
            {
                Timer current;
                if (timers.TryGetValue(id, out current) && current == timer)
                {
                    timers.Remove(id);
                }
            }

            timer.Dispose();
        }
    }
}
