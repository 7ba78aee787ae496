using Utilities.Common;

namespace BIUCore.Error
{
    /// <summary>
    /// The message shown to the user for an error code, from the string table.
    /// </summary>
    public static class JobErrorToLocalizedString
    {
        /// <summary>
        /// NoError gives an empty string; a code with no message of its own gives the general
        /// failure text.
        /// </summary>
        public static string GetLocalizedError(ErrorCode code)
        {
            switch (code)
            {
                case ErrorCode.NoError:
                    return string.Empty;
                case ErrorCode.ParserError:
                case ErrorCode.InvalidBackupData:
                    return ResourceProvider.LoadString("IDS_INVALID_ARCHIVE_FILE");
                case ErrorCode.ParserErrorWithBackupData:
                    return ResourceProvider.LoadString("IDS_CANNOT_RESTORE_WITH_OLDER_VERSION");
                case ErrorCode.TapeFormatNotSupported:
                    return ResourceProvider.LoadString("IDS_RESTORE_TAPEFORMATNOTSUPPORTED").Replace("[APPLICATION_NAME]", StringConstant.DisplayedApplicationName);
                case ErrorCode.SourceLost:
                case ErrorCode.SourceAssetNotAvailable:
                    return ResourceProvider.LoadString("IDS_NOTIFICATION_MISSINGDRIVEORDISC_CONTENT");
                case ErrorCode.FailedToRestore:
                    return ResourceProvider.LoadString("IDS_RESTORE_FAILED");
                default:
                    return ResourceProvider.LoadString("IDS_BACKUP_UNKNOWN_ERROR");
            }
        }
    }
}
