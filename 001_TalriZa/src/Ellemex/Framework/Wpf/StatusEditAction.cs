namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// How the user left the smart backup settings, kept in the application's properties under
    /// "EditFinished": the status page waits while the settings are open.
    /// </summary>
    public enum StatusEditAction
    {
        enumDefault,
        /// <summary>
        /// The settings page is open.
        /// </summary>
        enumEnter,
        /// <summary>
        /// Left with Back.
        /// </summary>
        enumOutBack,
        /// <summary>
        /// Left any other way.
        /// </summary>
        enumOutOther
    }
}
