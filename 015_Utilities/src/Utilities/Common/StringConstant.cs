namespace Utilities.Common
{
    /// <summary>
    /// Fixed strings shared by the application's parts.
    /// </summary>
    public static class StringConstant
    {
        /// <summary>
        /// The product name shown in titles and captions.
        /// </summary>
        public const string DisplayedApplicationName = "Ellemex TalriZa";

        /// <summary>
        /// Navigation parameter that carries the kind of backup or sync task to create.
        /// </summary>
        public const string PARAM_KEY_BACKUP_TASK_TYPE = "BackupTaskType";
    }
}
