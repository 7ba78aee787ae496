namespace TalriZa.Infrastructure.CommonUtility
{
    /// <summary>
    /// State of the Ellemex live guide (Ellemex KnowHow PLUS), sent with EllemexGuideStatusEvent.
    /// </summary>
    public enum EllemexGuideStatus
    {
        Active,
        Inactive,
        /// <summary>
        /// The spelling the shell sends; the same value as Inactive.
        /// </summary>
        Inactice = Inactive,
        /// <summary>
        /// The guide is asked to open (F1).
        /// </summary>
        EllemexGuide
    }
}
