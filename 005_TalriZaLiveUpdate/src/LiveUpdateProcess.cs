namespace TalriZa.LiveUpdate
{
    /// <summary>
    /// Live Update process state
    /// </summary>
    public class LiveUpdateProcess
    {
        /// <summary>
        /// Process state
        /// </summary>
        public enumLiveUpdateProcessState State { get; set; }

        /// <summary>
        /// Get Succeed or Failed
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
