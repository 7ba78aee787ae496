namespace TalriZa.Filters
{
    /// <summary>
    /// Which page opened the new-filter window.
    /// </summary>
    public enum FilterOwner
    {
        /// <summary>
        /// The filter page of the global options; the default.
        /// </summary>
        GlobalOptions,

        /// <summary>
        /// A job's expert options (hard disk, CD or DVD target).
        /// </summary>
        ExpertOptions
    }
}
