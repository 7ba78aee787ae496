namespace Utilities
{
    /// <summary>
    /// What CrashHandler does with the report of an exception that nothing caught.
    /// </summary>
    public enum CrashHandlingCode
    {
        /// <summary>
        /// The report is offered to the user before it leaves the machine.
        /// </summary>
        Report,

        /// <summary>
        /// The report is sent without asking (services and other programs with no user interface).
        /// </summary>
        SendWithoutAsking,
    }
}
