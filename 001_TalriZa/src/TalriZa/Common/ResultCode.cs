/*
 * Result codes: zero is success, one is success with a warning, and negative values are failures,
 * down to Unknown at -99.
 */
namespace TalriZa.Common
{
    public enum ResultCode
    {
        WithWarning = 1,
        OK = 0,
        InvalidParams = -1,
        Failed = -2,
        Canceled = -3,
        VersionDismatch = -8,
        NoMemory = -9,
        SourceNotAvailable = -10,
        TargetNotAvailable = -11,
        NoEnoughSpace = -12,
        IOError = -13,
        ExceptionHappened = -15,
        NeedTermsPolicy = -16,
        SourceSharingViolation = -32,
        Unknown = -99
    }
}
