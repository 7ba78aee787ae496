namespace Ellemex.License
{
    /// <summary>
    /// The Ellemex programs the licence service knows. The number of this program is part of its
    /// notification id and is passed to the launcher.
    /// </summary>
    public enum EllemexApplicationId
    {
        TalriZa,
        /// <summary>
        /// Ellemex KnowHow PLUS.
        /// </summary>
        NKH,
        /// <summary>
        /// The launcher that installs and updates the Ellemex programs.
        /// </summary>
        EllemexLauncher
    }
}
