namespace Ellemex.License
{
    /// <summary>
    /// Features the licence can limit, each activated on its own.
    /// </summary>
    public enum LicenseLimitationId
    {
        /// <summary>
        /// Erasing rewritable discs.
        /// </summary>
        ERASE_LIMITATION
    }
}
