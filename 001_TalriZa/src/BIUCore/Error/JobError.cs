namespace BIUCore.Error
{
    /// <summary>
    /// How the last run of a job ended.
    /// </summary>
    public class JobError
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
