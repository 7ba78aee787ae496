namespace TalriZa.Models
{
    using System;

    using TalriZa.Backup;

    using NBEngineLib;

    /// <summary>
    /// This is a class for upgrade setting information.
    /// </summary>
    public class UpgradeSettingInfo
    {
        #region Job setting information member variables.

        /// <summary>
        /// Definition of JobCreator.
        /// </summary>
        public enum JobCreator
        {
            Backup, Sync, Account
        }

        /// <summary>
        /// Job creator.
        /// </summary>
        private JobCreator creator;

        /// <summary>
        /// Type of schedule job type.
        /// </summary>
        private JobType scheduleType;

        /// <summary>
        /// Compression type.
        /// </summary>
        private PageSettingsViewModel.CompressionTypes compressionType;

        /// <summary>
        /// Is encryption?
        /// </summary>
        private bool isEncryption;

        #endregion Job setting information member variables.

        #region Resource information member variables.

        /// <summary>
        /// Event name.
        /// </summary>
        private string eventName = "Upgrade";

        #endregion Resource information member variables.

        /// <summary>
        /// Gets or sets Job creator.
        /// </summary>
        public JobCreator Creator { get { return this.creator; } set { this.creator = value; } }

        /// <summary>
        /// Gets or sets Schedule job type.
        /// </summary>
        public JobType ScheduleType { get { return this.scheduleType; } set { this.scheduleType = value; } }

        /// <summary>
        /// Gets or sets Event name.
        /// </summary>
        public string EventName { get { return this.eventName; } set { this.eventName = value; } }

        /// <summary>
        /// Gets or sets Compression type.
        /// </summary>
        internal PageSettingsViewModel.CompressionTypes CompressionType { get { return this.compressionType; } set { this.compressionType = value; } }

        /// <summary>
        /// Gets or sets whether encryption or not.
        /// </summary>
        public bool IsEncryption { get { return this.isEncryption; } set { this.isEncryption = value; } }

        /// <summary>
        /// Gets or sets where the job backs up to; None when not set.
        /// </summary>
        public BIUCore.Models.JobTarget Target { get; set; }

    } // End of the class UpgradeSettingInfo

} // End of the namespace TalriZa.Models
