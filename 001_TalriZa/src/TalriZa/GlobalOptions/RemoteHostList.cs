namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// One of the user's remote (FTP) connections as a list shows it: the host name and the kind of
    /// server.
    /// </summary>
    public class RemoteHostList
    {
        public string HostName { get; set; }

        public string HostType { get; set; }
    }
}
