using System.Net;
using System.Net.Sockets;

namespace TalriZa.Tests.NBService
{
    internal static class LocalPort
    {
        /// <summary>
        /// A free port on the loopback address, for a service hosted by a test.
        /// </summary>
        public static int Free()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
