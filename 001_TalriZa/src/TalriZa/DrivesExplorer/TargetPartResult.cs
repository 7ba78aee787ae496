namespace TalriZa.DrivesExplorer
{
    /// <summary>
    /// Whether a partition may take a drive restore, and if not, why: it is the running system, an
    /// active partition, the image being restored, the program's own partition or its cache.
    /// </summary>
    public enum TargetPartResult
    {
        eTargetPartitionValid,
        eTargetPartitionFailed,
        eTargetPartitionOS,
        eTargetPartitionActive,
        eTargetPartitionActiveWithRunningOS,
        eTargetPartitionActiveImage,
        eTargetPartitionBIU,
        eTargetPartitionBIUCache,
        eTargetHasOtherActive,
        eTargetHasOtherActiveRunningOS
    }
}
