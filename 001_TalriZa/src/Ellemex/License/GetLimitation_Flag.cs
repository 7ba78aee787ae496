namespace Ellemex.License
{
    /// <summary>
    /// How a limitation is activated.
    /// </summary>
    public enum GetLimitation_Flag
    {
        /// <summary>
        /// The calling window is taken as active, and the answer is kept for later calls.
        /// </summary>
        ELLEMEX_ASSUME_WINDOW_ACTIVE_AND_REMEMBER
    }
}
