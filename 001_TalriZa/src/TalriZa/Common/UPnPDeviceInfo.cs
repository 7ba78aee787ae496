namespace TalriZa.Common
{
    /// <summary>
    /// A network share offered by a UPnP device: the device's address and name, and the share.
    /// </summary>
    public class UPnPDeviceInfo
    {
        public UPnPDeviceInfo(string ip, string machineName, string shareName)
        {
            Ip = ip;
            MachineName = machineName;
            ShareName = shareName;
        }

        public string Ip { get; private set; }

        public string MachineName { get; private set; }

        public string ShareName { get; private set; }

        /// <summary>
        /// The share's UNC path, e.g. \\192.168.0.5\Public.
        /// </summary>
        public string Path
        {
            get { return "\\\\" + Ip + "\\" + ShareName; }
        }
    }
}
