namespace ZennoRo.SumFiles
{
    /// <summary>
    /// Hands out the one summing worker that every explorer and page shares.
    /// </summary>
    public static class SumFilesFactory
    {
        private static readonly object _lock = new object();

        private static ISumFiles _sumFiles;

        public static ISumFiles GetSumFiles()
        {
            lock (_lock)
            {
                if (_sumFiles == null)
                {
                    _sumFiles = new SumFilesImpl();
                }
                return _sumFiles;
            }
        }

        /// <summary>
        /// Stops the running scan and drops every pending one and all totals. The worker stays
        /// ready for new sums.
        /// </summary>
        public static void Reset()
        {
            lock (_lock)
            {
                if (_sumFiles != null)
                {
                    _sumFiles.Reset();
                }
            }
        }
    }
}
