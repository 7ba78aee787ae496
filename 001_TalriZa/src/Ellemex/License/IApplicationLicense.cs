namespace Ellemex.License
{
    /// <summary>
    /// The licence the licence service granted this program.
    /// </summary>
    public interface IApplicationLicense
    {
        /// <summary>
        /// The product name the licence is for, edition and version included.
        /// </summary>
        string GetProductName();
    }
}
