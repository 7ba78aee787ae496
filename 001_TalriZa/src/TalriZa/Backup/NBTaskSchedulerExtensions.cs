using NBBridgeLib;
using TalriZa.Wrapper.NBBridge;

namespace TalriZa.Backup
{
    /// <summary>
    /// The navigation-step pages report a failed job save on the task scheduler of the job
    /// (UIJobData.TaskScheduler) the way NBTaskSchedulerWrapper reports it.
    /// </summary>
    public static class NBTaskSchedulerExtensions
    {
        /// <summary>
        /// Shows the message for the scheduler's last error (the one GetLastError returned); no
        /// message when it reports success.
        /// </summary>
        public static void ReportError(this INBTaskScheduler taskScheduler, int lastError)
        {
            NBTaskSchedulerWrapper wrapper = new NBTaskSchedulerWrapper();
            wrapper.Attach(taskScheduler);
            try
            {
                wrapper.ReportError(wrapper.GetLastError());
            }
            finally
            {
                // The scheduler stays the caller's: the wrapper must not release it.
                wrapper.Dettach();
            }
        }
    }
}
