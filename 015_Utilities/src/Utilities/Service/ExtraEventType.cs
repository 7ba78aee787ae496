namespace Utilities.Service
{
    public enum ExtraEventType
    {
        /// <summary>
        /// A job's scheduled time has come and it is about to start.
        /// </summary>
        JobStartup,

        /// <summary>
        /// A job is started again after a failed run.
        /// </summary>
        JobRetry
    }
}
