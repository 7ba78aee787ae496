namespace TalriZa.Wizard
{
    /// <summary>
    /// State of the online backup account, as the online service reports it
    /// (NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE).
    /// </summary>
    public enum AccountState
    {
        eAccountStateUnknown,
        eAccountStateNew,
        eAccountStatePending,
        eAccountStateActive,
        eAccountStateCancelled,
        eAccountStateExpired,
        eAccountStateDisabledFraud,
        eAccountStateDisabledAbuse,
        eAccountStateNewPasswordRequired
    }
}
