using Ellemex.CloudAccess;

namespace TalriZa.Common
{
    /// <summary>
    /// The outcome of a step of a background order: its code, a message for the user and the data
    /// it produced. IsCompleted is false while the step's work still runs elsewhere (for example in
    /// a scheduled task), so its code is not final yet.
    /// </summary>
    public class TalriZaResult
    {
        public TalriZaResult(ResultCode code)
        {
            Code = code;
            IsCompleted = true;
        }

        public ResultCode Code { get; set; }

        public string Message { get; set; }

        public bool IsCompleted { get; set; }

        public object DataContext { get; set; }

        /// <summary>
        /// The application's code for an error of the cloud service. Codes the application has no
        /// name for become Failed, or Unknown for the service's unknown error.
        /// </summary>
        public static ResultCode Convert(ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ErrorCode.Success:
                    return ResultCode.OK;
                case ErrorCode.InvalidParams:
                    return ResultCode.InvalidParams;
                case ErrorCode.Canceled:
                    return ResultCode.Canceled;
                case ErrorCode.ExceptionHappened:
                    return ResultCode.ExceptionHappened;
                case ErrorCode.NeedTermsPolicy:
                    return ResultCode.NeedTermsPolicy;
                case ErrorCode.NoEnoughSpace:
                    return ResultCode.NoEnoughSpace;
                case ErrorCode.Unkown:
                    return ResultCode.Unknown;
                default:
                    return ResultCode.Failed;
            }
        }
    }
}
