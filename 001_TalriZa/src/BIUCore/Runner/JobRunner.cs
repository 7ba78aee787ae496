namespace BIUCore.Runner
{
    /// <summary>
    /// Runs one job of the backup core; it is the sender of the job manager's
    /// JobRunningStateChanged.
    /// </summary>
    public class JobRunner
    {
        public enum JobRunnerPhase
        {
            AfterJobExecuted,
            Canceled
        }

        /// <summary>
        /// How far the run has got.
        /// </summary>
        public JobRunnerPhase JobPhase { get; set; }
    }
}
