namespace TalriZa.Modules.Backup.Model.JobTask
{
    /// <summary>
    /// The kind of backup or sync task a new job is made for.
    /// </summary>
    public enum JobTaskType
    {
        /// <summary>
        /// No kind chosen yet; the user picks one.
        /// </summary>
        None,
        LocalCopy,
        LocalSnapshot,
        Online,
        Mirror
    }
}
