namespace TalriZa.Infrastructure
{
    /// <summary>
    /// What the licence allows.
    /// </summary>
    public static class Limitation
    {
        /// <summary>
        /// The edition the licence is for; the title logo shows it.
        /// </summary>
        public enum LicenseVersionType
        {
            Free,
            Trail,
            Home,
            Professional,
            Premium,
            Business
        }
    }
}
