namespace BIUCore.Error
{
    /// <summary>
    /// The outcome of a job or of reading a backup.
    /// </summary>
    public enum ErrorCode
    {
        NoError = 0,

        /// <summary>
        /// The backup file could not be read.
        /// </summary>
        ParserError,

        /// <summary>
        /// The backup was made by a newer version that this one cannot read.
        /// </summary>
        ParserErrorWithBackupData,

        /// <summary>
        /// The file is not a backup.
        /// </summary>
        InvalidBackupData,

        /// <summary>
        /// The backup was written to tape, which is no longer supported.
        /// </summary>
        TapeFormatNotSupported,

        /// <summary>
        /// The drive or disc the job reads from went away while it ran.
        /// </summary>
        SourceLost,

        /// <summary>
        /// The drive or disc the job reads from is not there.
        /// </summary>
        SourceAssetNotAvailable,

        FailedToRestore
    }
}
