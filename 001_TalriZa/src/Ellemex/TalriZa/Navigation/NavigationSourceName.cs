/*
 * Holds string constants that name navigation source page types by namespace-qualified
 * identifiers, and an enum that defines only None, equal to zero.
 */
namespace Ellemex.TalriZa.Navigation
{
    public static class NavigationSourceName
    {
        public const string VirtualPageTypeName = "";
        /// <summary>
        /// Each non-empty constant follows a TalriZa.&lt;area&gt;.&lt;page&gt; pattern, so a lookup
        /// compares the full dotted string.
        /// </summary>
        public const string SelectSourceToRestoreTypeName = "TalriZa.Restore.SelectSourceToRestore";
        public const string SelectSourceToFileBackupName = "TalriZa.Backup.PageFileSourceSelection";
        public const string SelectTargetToFileBackupName = "TalriZa.Backup.PageTargetSelection";
        public const string SelectSettingsBackupName = "TalriZa.Backup.PageSettings";
        public const string SyncTypeName = "TalriZa.Sync.PageFoldersSelection";
    }

    public enum NavigationSourceType
    {
        None = 0,
    }
}
