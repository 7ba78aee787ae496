// Stands in for the enums of the COM library NBOnlineServiceLib: only the members its callers use,
// plus POGOPLUG_ERROR_FAILED for the refusals the stand-in reports.
namespace NBOnlineServiceLib
{
    /// <summary>
    /// Keys of the name/value pairs of an NBDataPaires: file entries, then account details.
    /// </summary>
    public enum NB_PAIRS_TYPE
    {
        NB_PAIRS_TYPE_ID,
        NB_PAIRS_TYPE_NAME,
        NB_PAIRS_TYPE_PATH,
        NB_PAIRS_TYPE_FOLDER,
        NB_PAIRS_TYPE_SIZE,
        NB_PASIRS_TYPE_CREATION_TIME,
        NB_PAIRS_TYPE_LAST_WRITE_TIME,
        NB_PAIRS_TYPE_EMAIL,
        NB_PAIRS_TYPE_PASSWORD,
        NB_PAIRS_TYPE_FIRST_NAME,
        NB_PAIRS_TYPE_LAST_NAME,
        NB_PAIRS_TYPE_USER_ID,
        NB_PAIRS_TYPE_AFFILIATE_ID,
        NB_PAIRS_TYPE_HOST_NAME,
        NB_PAIRS_TYPE_LOGIN_SESSION_ID,
        NB_PAIRS_TYPE_LOGIN_EXP_TIME,
        NB_PAIRS_TYPE_LOGIN_ACCESS_STORAGE,
        NB_PAIRS_TYPE_SERVICE_PLAN_ID,
        NB_PAIRS_TYPE_SERVICE_PLAN_TITLE,
        NB_PASIRS_TYPE_USED_SPACE,
        NB_PAIRS_TYPE_ACCOUNT_TOTAL_SPACE,
        NB_PAIRS_TYPE_SIGNUP_TIME,
    }

    public enum E_POGOPLUG_ERROR_CODE
    {
        POGOPLUG_ERROR_SUCCESS = 0,
        POGOPLUG_ERROR_FAILED,
        POGOPLUG_ERROR_CONNECTION_FAILED,
        POGOPLUG_ERROR_NO_ENOUGH_SPACE,
        POGOPLUG_ERROR_NEED_TO_AGREE_NEW_TERMS,
    }

    public enum E_POGOPLUG_FILE_TYPE
    {
        POGOPLUG_FILE_TYPE_FILE,
        POGOPLUG_FILE_TYPE_DIR,
        POGOPLUG_FILE_TYPE_BOTH,
    }
}
