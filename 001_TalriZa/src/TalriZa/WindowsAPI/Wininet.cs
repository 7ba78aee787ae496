namespace TalriZa.WindowsAPI
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// wininet api declarations.
    /// </summary>
    public static class Wininet
    {
        /// <summary>
        /// Determines whether the system is connected to the network.
        /// </summary>
        /// <param name="Description">The Description.</param>
        /// <param name="ReservedValue">The ReservedValue.</param>
        /// <returns>Returns TRUE if connection is made to the network; otherwise, FALSE</returns>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int Description, int ReservedValue);
    }
}
