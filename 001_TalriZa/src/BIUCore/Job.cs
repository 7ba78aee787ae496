using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore
{
    /// <summary>
    /// A job of the backup core: its id, name and kind, the file that holds it, where its run
    /// stands and how the last run ended.
    /// </summary>
    public class Job
    {
        public Job()
        {
            JobStatus = new JobStatus();
            Error = new JobError();
        }

        public string JobID { get; set; }

        public string JobName { get; set; }

        public string JobFilePath { get; set; }

        public JobType Type { get; set; }

        public JobStatus JobStatus { get; private set; }

        public JobError Error { get; private set; }

        public override string ToString()
        {
            return JobName;
        }
    }
}
