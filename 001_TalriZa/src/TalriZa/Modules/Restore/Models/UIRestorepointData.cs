using BIUCore;
using LocalFileRestore;

namespace TalriZa.Modules.Restore.Models
{
    /// <summary>
    /// One restore point offered for restore: the job as it was at that backup, read through the
    /// backup file's parser.
    /// </summary>
    public class UIRestorepointData
    {
        public UIRestorepointData(Job job, BaseNbiFileParser parser)
        {
            Job = job;
            Parser = parser;
        }

        /// <summary>
        /// The one restore point of a backup file that holds a single backup.
        /// </summary>
        public UIRestorepointData(BaseNbiFileParser parser)
            : this(parser.Job, parser)
        {
        }

        public Job Job { get; private set; }

        public BaseNbiFileParser Parser { get; private set; }
    }
}
