namespace TalriZa.Common
{
    /// <summary>
    /// An entry under a disk in the drive tree: a partition or the disk's master boot record.
    /// </summary>
    public interface IPartitionOrMBR
    {
        DiskData Parent { get; set; }

        string DisplayString { get; }

        bool? IsChecked { get; set; }

        bool IsRadioChecked { get; set; }
    }
}
