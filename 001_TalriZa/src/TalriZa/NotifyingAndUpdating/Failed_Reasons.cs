namespace TalriZa.NotifyingAndUpdating
{
    /// <summary>
    /// Why the engine reports a job's source as not available (the type of an INBReason of the
    /// job's reasons collection).
    /// </summary>
    public enum Failed_Reasons
    {
        ELLEMEX_FAILED_VSS
    }
}
