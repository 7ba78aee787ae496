namespace BIUCore.Models
{
    /// <summary>
    /// Where a job backs up to.
    /// </summary>
    public enum JobTarget
    {
        /// <summary>
        /// Not chosen.
        /// </summary>
        None,
        Online
    }

    /// <summary>
    /// The online storage a sign-in is for.
    /// </summary>
    public enum OnlineTarget
    {
        /// <summary>
        /// No particular storage: the plain account sign-in.
        /// </summary>
        None
    }
}
