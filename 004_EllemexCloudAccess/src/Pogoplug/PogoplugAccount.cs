/*
 * Holds one account's details, filled from an INBDataPaires key/value source whose GetData takes
 * an NB_PAIRS_TYPE key cast to int and returns an object cast to string. The constructor delegates
 * to Assign, which is public, so the same instance can be reloaded from a later source. All
 * properties except IsSignedIn and LastSignedDateTime are overwritten on each call. Numeric and
 * date values arrive as text and are parsed with fallbacks rather than exceptions.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.CloudAccess.Pogoplug
{
    class PogoplugAccount : ICloudAccount,IDisposable
    {
        #region ICloudAccount Interface
        public string Name { get; private set; }
        public string Email { get; private set; }
        public string Password { get; private set; }
        /// <summary>
        /// IsSignedIn and LastSignedDateTime are never set by Assign; they keep whatever a caller
        /// writes through their public setters.
        /// </summary>
        public bool IsSignedIn { get; set; }
        public string SessionID { get; set; }
        public string PlanID { get; private set; }
        public string PlanName { get; private set; }
        public bool PlanFeature { get; private set; }
        public long UsedSpace { get; private set; }
        public long TotalSpace { get; private set; }
        public DateTime ExpireDateTime { get; set; }
        public DateTime LastSignedDateTime { get; set; }
        public DateTime CreateDateTime { get; set; }
        public string WebClientUrl { get; private set; }
        public string UserID { get; set; }
        public string AffiliateID { get; set; }
        #endregion

        #region IDisposable Interface
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            
        }
        #endregion

        public PogoplugAccount(NBOnlineServiceLib.INBDataPaires dataService)
        {
            Assign(dataService);
        }

        public void Assign(NBOnlineServiceLib.INBDataPaires dataService)
        {
            // A null source throws ArgumentNullException, unlike PogoplugFileInfo.Assign, which
            // returns silently.
            if (dataService == null)
            {
                throw new ArgumentNullException();
            }
            Email = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_EMAIL);
            Password = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_PASSWORD);
            string firName = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_FIRST_NAME);
            string lastName = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_LAST_NAME);
            // The display name joins first and last name with a space, so "A" and "B" give "A B".
            // If only one of them is present, it is used alone. If both are empty, Name falls back
            // to Email below.
            if (!string.IsNullOrEmpty(firName) && !string.IsNullOrEmpty(lastName))
            {
                Name = firName + " " + lastName;
            }
            else if (string.IsNullOrEmpty(firName))
            {
                Name = lastName;
            }
            else
            {
                Name = firName;
            }

            if (string.IsNullOrEmpty(Name))
            {
                Name = Email;
            }

            PlanID = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_SERVICE_PLAN_ID);
            PlanName = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_SERVICE_PLAN_TITLE);
            string strResult = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_LOGIN_ACCESS_STORAGE);
            // Only the exact, case-sensitive text "true" enables the feature; "True", null or
            // anything else gives false.
            if (strResult == "true")
            {
                PlanFeature = true;
            }
            else
            {
                PlanFeature = false;
            }
            // long.TryParse writes 0 on failure, so an unparseable total space yields 0 rather
            // than the used-space value left in ttmpValue.
            long ttmpValue = 0;
            long.TryParse((string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PASIRS_TYPE_USED_SPACE), out ttmpValue);
            UsedSpace = ttmpValue;
            long.TryParse((string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_ACCOUNT_TOTAL_SPACE), out ttmpValue);
            TotalSpace = ttmpValue;

            strResult = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_LOGIN_EXP_TIME);
            // A missing or empty expiry stays DateTime.MaxValue. Non-empty text that fails to
            // parse becomes DateTime.MinValue, because TryParse overwrites its out argument on
            // failure.
            DateTime tDateValue = DateTime.MaxValue;
            if (!string.IsNullOrEmpty(strResult))
            {
                DateTime.TryParse(strResult, out tDateValue);
            }
            ExpireDateTime = tDateValue;

            strResult = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_SIGNUP_TIME);
            tDateValue = DateTime.MinValue;
            DateTime.TryParse(strResult, out tDateValue);
            CreateDateTime = tDateValue;

            strResult = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_LOGIN_SESSION_ID);
            // A leading "biu=" prefix is stripped in any letter case, so "BIU=abc" becomes "abc";
            // other values are kept as they are.
            if (strResult.StartsWith("biu=", StringComparison.OrdinalIgnoreCase))
            {
                strResult = strResult.Remove(0, 4);
            }
            SessionID = strResult;

            UserID = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_USER_ID);

            AffiliateID = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_AFFILIATE_ID);

            WebClientUrl = (string)dataService.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_HOST_NAME);
        }
    }
}
