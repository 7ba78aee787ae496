namespace BIUCore.Helpers.FilterHelpers
{
    /// <summary>
    /// Names of the views; a view reports its name as this text (IViewInfo.ViewName).
    /// </summary>
    public enum ViewName
    {
        HomeView,

        /// <summary>
        /// The home view while there is no job yet.
        /// </summary>
        NoneJobHomeView
    }
}
