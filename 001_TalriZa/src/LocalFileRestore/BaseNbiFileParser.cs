using BIUCore;

namespace LocalFileRestore
{
    /// <summary>
    /// Reads one backup file: its format version and the job stored in it.
    /// </summary>
    public abstract class BaseNbiFileParser
    {
        public abstract DataVersion DataVer { get; }

        public abstract Job Job { get; }
    }
}
