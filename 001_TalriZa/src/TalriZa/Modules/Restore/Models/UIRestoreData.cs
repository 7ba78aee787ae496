using System.Collections.Generic;
using BIUCore;
using LocalFileRestore;

namespace TalriZa.Modules.Restore.Models
{
    /// <summary>
    /// A backup opened for restore: what its file holds and the restore points offered from it.
    /// </summary>
    public class UIRestoreData
    {
        public UIRestoreData(BaseNbiFileParser parser)
        {
            Parser = parser;
            Data = parser.Job;
            RestorePoints = new List<UIRestorepointData>();
        }

        public BaseNbiFileParser Parser { get; private set; }

        /// <summary>
        /// The job stored in the backup file.
        /// </summary>
        public Job Data { get; private set; }

        public IList<UIRestorepointData> RestorePoints { get; private set; }
    }
}
