using System;
using System.Collections.Generic;

namespace Ellemex.CloudAccess
{
    /// <summary>
    ///  ICloudService interface. Service level class
    /// </summary>
    public interface ICloudService
    {
        /// <summary>
        ///  Get current Cloud services type. This property can't be changed by user.
        /// </summary>
        CloudService.Type CloudServiceType { get; }
        /// <summary>
        /// Get last error description while failed when calling interface. When one method failed, this property will changed to detailed information.
        /// </summary>
        string LastError { get; }
        /// <summary>
        /// Get last error code while failed when calling interface. When one method failed, this property will changed to detailed information.
        /// </summary>
        ErrorCode LastErrorCode { get; }
        /// <summary>
        /// Login. Get a account session result
        /// </summary>
        /// <param name="email">cloud account</param>
        /// <param name="password">passport</param>
        /// <returns>result </returns>
        ICloudAccount Login(string email, string password, bool retryAcceptPolice = false);
        /// <summary>
        /// Logout
        /// </summary>
        /// <returns>result</returns>
        bool Logout();
        /// <summary>
        /// Sign up a account.
        /// </summary>
        /// <param name="email">Cloud account</param>
        /// <param name="password">Passport. length of password legal chars mustg >= 6</param>
        /// <returns>Session result</returns>
        ICloudAccount Register(string email, string password);
        /// <summary>
        /// Delete asset
        /// </summary>
        bool DeleteFile(string fileName);
        /// <summary>
        /// Lists the plans the service offers, as ICloudPlan objects.
        /// </summary>
        List<ICloudPlan> QueryPlans();
        /// <summary>
        /// The attributes argument selects which kinds of entry are returned, for example Directory
        /// for folders only.
        /// </summary>
        List<ICloudFileInfo> QueryFileInfos(string path, CloudFileAttributes attricutes);
        /// <summary>
        /// Returns a fresh account snapshot; the values already read from an earlier account are
        /// not changed by this call.
        /// </summary>
        ICloudAccount Refresh();
    }
}
