using System;

namespace Ellemex.CloudAccess
{
    public enum ErrorCode
    {
        /// <summary>
        /// Success is zero and every failure is negative, so a sign test tells success from
        /// failure.
        /// </summary>
        Success = 0,
        InvalidParams = -1,
        Failed = -2,
        Canceled = -3,
        //
        // 摘要:
        //     Some Exception happened. This is only used while catching exception
        ExceptionHappened = -15,
        //
        // 摘要:
        //     Must need accept terms policy
        NeedTermsPolicy = -16,
        //
        // 摘要:
        //     Network issues
        InternetConnectionIssues = -17,
        //
        // 摘要:
        //     No enough space
        NoEnoughSpace = -18,
        /// <summary>
        /// Catch-all code for failures that map to no other value.
        /// </summary>
        Unkown = -999,
    }
}
