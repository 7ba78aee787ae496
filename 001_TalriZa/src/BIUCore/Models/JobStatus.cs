namespace BIUCore.Models
{
    /// <summary>
    /// Where the run of a job stands.
    /// </summary>
    public enum JobState
    {
        /// <summary>
        /// The job is not running.
        /// </summary>
        Idle,
        Started,
        Ended
    }

    public class JobStatus
    {
        public JobState RunningState { get; set; }
    }
}
