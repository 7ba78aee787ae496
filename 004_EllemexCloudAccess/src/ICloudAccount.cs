using System;

namespace Ellemex.CloudAccess
{
    /// <summary>
    /// ICloudAccount Interface
    /// </summary>
    public interface ICloudAccount
    {
        /// <summary>
        /// Get Account name. 
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Indicate current account status. true login, otherwise, flase
        /// </summary>
        bool IsSignedIn { get; set; }
        /// <summary>
        /// Get Email
        /// </summary>
        string Email { get; }
        /// <summary>
        /// Get Password
        /// </summary>
        string Password { get; }
        /// <summary>
        /// Get SessionID
        /// </summary>
        string SessionID { get; }
        /// <summary>
        /// Raw identifiers as returned by the service; either may be null when the service supplies
        /// none.
        /// </summary>
        string UserID { get; }
        string AffiliateID { get; }
        /// <summary>
        /// Get current service plan ID
        /// </summary>
        string PlanID { get; }
        /// <summary>
        /// Get current service plan name
        /// </summary>
        string PlanName { get; }
        /// <summary>
        /// Get current service plan feature. If false, some feature can't support
        /// </summary>
        bool PlanFeature { get; }
        /// <summary>
        /// Get current used space of account
        /// </summary>
        long UsedSpace { get; }
        /// <summary>
        /// Get current total space of account.
        /// </summary>
        long TotalSpace { get; }
        /// <summary>
        /// Get expire time point of account
        /// </summary>
        DateTime ExpireDateTime { get; }
        /// <summary>
        /// Get login time point of account
        /// </summary>
        DateTime LastSignedDateTime { get; }
        /// <summary>
        /// Get creation time of account
        /// </summary>
        DateTime CreateDateTime { get; }
        /// <summary>
        /// Filled from the service's host name value.
        /// </summary>
        string WebClientUrl { get; }
    }
}
