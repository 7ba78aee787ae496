/*
 * Creates the library's HTTP client requests, HTTP listeners and UDP clients behind the IFactory
 * interfaces, so callers get these wrapper types rather than the System.Net ones.
 */
using System;
using System.Net;

namespace NBNetworkLib
{
    public class Factory : IFactory
    {
        public Factory()
        {
            // This is a process-wide setting. Building any factory raises the per-host connection
            // limit for every HttpWebRequest service point created afterwards, not just for this
            // factory's requests.
            ServicePointManager.DefaultConnectionLimit = 64;
        }

        public IRequest CreateRequest(string requestUriString)
        {
            // A null or malformed string throws from the Uri constructor before any request is
            // built.
            return CreateRequest(new Uri(requestUriString));
        }

        #region IFactory Members

        public IRequest CreateRequest(Uri requestUri)
        {
            return new HttpRequest(requestUri);
        }

        public IListener CreateListener(int port, Type serviceInterface, Type serviceClass)
        {
            return new HttpListener(port, serviceInterface, serviceClass);
        }

        public IUdpClient CreateUdpClient(System.Net.IPEndPoint endPoint)
        {
            return new UdpClient(endPoint);
        }

        public IUdpClient CreateUdpClient(int port, System.Net.Sockets.AddressFamily addressFamily)
        {
            return new UdpClient(port, addressFamily);
        }

        public IUdpClient CreateUdpClient(int port)
        {
            return new UdpClient(port);
        }

        #endregion
    }
}
