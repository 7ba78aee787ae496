namespace Ellemex.CloudAccess
{
    public static partial class CloudService
    {
        /// <summary>
        /// Keys of the data pairs exchanged with the Pogoplug component.
        /// </summary>
        public static class Pogoplug
        {
            /// <summary>
            /// The account's own details. The service answers account details under the
            /// NB_PAIRS_TYPE keys (Refresh reads the email by this name), so both share their
            /// numbers; the country code has no pair type of its own.
            /// </summary>
            public enum AccountBasicDataPairNames
            {
                POGOPLUG_ACCOUNT_BASIC_DATAPAIR_EMAIL = (int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_EMAIL,
                POGOPLUG_ACCOUNT_BASIC_DATAPAIR_PASSWORD = (int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_PASSWORD,
                POGOPLUG_ACCOUNT_BASIC_DATAPAIR_FIRST_NAME = (int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_FIRST_NAME,
                POGOPLUG_ACCOUNT_BASIC_DATAPAIR_LAST_NAME = (int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_LAST_NAME,
                POGOPLUG_ACCOUNT_BASIC_DATAPAIR_COUNTRY_ISO_CODE = 100,
            }

            /// <summary>
            /// A plan's details, as the plan list answers them.
            /// </summary>
            public enum PlanDataPairNames
            {
                POGOPLUG_PLAN_DATAPAIR_PRODUCT_ID,
                POGOPLUG_PLAN_DATAPAIR_NAME,
                POGOPLUG_PLAN_DATAPAIR_CAPACITY,
                POGOPLUG_PLAN_DATAPAIR_IS_PAID_PLAN,
                POGOPLUG_PLAN_DATAPAIR_UPGRADE_DESC,
                POGOPLUG_PLAN_DATAPAIR_UPGRADE_URL,
                POGOPLUG_PLAN_DATAPAIR_PRICE_CURRENCY,
                POGOPLUG_PLAN_DATAPAIR_MONTH_PRICE_DESC,
                POGOPLUG_PLAN_DATAPAIR_YEAR_PRICE_DESC,
            }
        }
    }
}
