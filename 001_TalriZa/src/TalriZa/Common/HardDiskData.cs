using System;
using NBEngineLib;
using TalriZa.Restore.Models;

namespace TalriZa.Common
{
    /// <summary>
    /// One entry of the restore/verify drive lists: a disk or partition of the backup (DiskItem),
    /// or a backup of the job (BackupInfo) with its size, date, target and accessibility.
    /// </summary>
    public class HardDiskData
    {
        /// <summary>
        /// The engine's item of the disk or partition; null for an entry that stands for a backup.
        /// </summary>
        public DriveBackupItem DiskItem { get; set; }

        /// <summary>
        /// The caption shown in the list.
        /// </summary>
        public string DisplayString { get; set; }

        public bool IsDisk { get; set; }

        public bool IsRemovable { get; set; }

        /// <summary>
        /// The backup the entry stands for; null for a disk or partition.
        /// </summary>
        public BackupInfo BackupInfo { get; set; }

        public long BackupSize { get; set; }

        public DateTime BackupDate { get; set; }

        public string BackupTarget { get; set; }

        public string BackupAccessible { get; set; }
    }
}
