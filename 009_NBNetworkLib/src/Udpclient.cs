/*
 * Wraps System.Net.Sockets.UdpClient behind IUdpClient. Every constructor sends IPv4 endpoints
 * through InitClient, which sets SO_REUSEADDR before binding so that several sockets can share one
 * port, such as listeners on a multicast port. Other address families bind through the framework
 * constructor without that option. The remaining members forward to the inner client.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace NBNetworkLib
{
    class UdpClient : IUdpClient
    {
        System.Net.Sockets.UdpClient _client;

        public UdpClient(int port) 
        { 
            // Listens on every IPv4 interface; port 0 lets the system choose a free port.
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, port);
            InitClient(ep);
        }

        public UdpClient(IPEndPoint endPoint)
        {
            InitClient(endPoint);
        }

        /// <summary>
        /// The client is created unbound so that the reuse option can be set first, since the
        /// option must be in place before Bind to affect this bind.
        /// </summary>
        void InitClient(IPEndPoint endPoint)
        {
            if (endPoint == null) throw new ArgumentNullException("endpoint cannot be NULL");
            if (endPoint.AddressFamily == AddressFamily.InterNetwork)
            {
                try
                {
                    _client = new System.Net.Sockets.UdpClient();
                    _client.Client.SetSocketOption(
                        SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    _client.Client.Bind(endPoint);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                // Non-IPv4 endpoints, such as IPv6 ones, bind immediately without address reuse.
                _client = new System.Net.Sockets.UdpClient(endPoint);
            }
        }

        public UdpClient(int port, AddressFamily addressFamily)
        {
            if (addressFamily == AddressFamily.InterNetwork)
            {
                IPEndPoint ep = null;
                ep = new IPEndPoint(IPAddress.Any, port);
                InitClient(ep);
            }
            else { 
             // Non-IPv4 families go to the framework constructor, which binds to that family's
             // any-address. Families other than IPv4 and IPv6 are rejected there with
             // ArgumentException.
             _client = new System.Net.Sockets.UdpClient(port, addressFamily);
            }
        }

        public void Close()
        {
            _client.Close();
        }

        public int Send(byte[] data, int bytes, IPEndPoint endPoint)
        {
            return _client.Send(data, bytes, endPoint);
        }

        /// <summary>
        /// Blocks until a datagram arrives and sets remoteEndPoint to its sender.
        /// </summary>
        public byte[] Receive(ref IPEndPoint remoteEndPoint)
        {
            return _client.Receive(ref remoteEndPoint);
        }

        public IAsyncResult BeginSend(byte[] data, int bytes, IPEndPoint endPoint, AsyncCallback sendCallback, object state)
        {
            return _client.BeginSend(data, bytes, endPoint, sendCallback, state);
        }

        public int EndSend(IAsyncResult asyncResult)
        {
            return _client.EndSend(asyncResult);
        }

        public IAsyncResult BeginReceive(AsyncCallback receiveCallback, object state)
        {
            return _client.BeginReceive(receiveCallback, state);
        }

        public byte[] EndReceive(IAsyncResult asyncResult, ref IPEndPoint endPoint)
        {
            return _client.EndReceive(asyncResult, ref endPoint);
        }

        /// <summary>
        /// Needs a bound socket, which every constructor provides.
        /// </summary>
        public void JoinMulticastGroup(IPAddress multicastAddress)
        {
            _client.JoinMulticastGroup(multicastAddress);
        }

        public void DropMulticastGroup(IPAddress multicastAddress)
        {
            _client.DropMulticastGroup(multicastAddress);
        }

        public int Available
        {
            get
            {
                return _client.Available;
            }
        }

        public bool MulticastLoopback
        {
            get
            {
                return _client.MulticastLoopback;
            }
            set
            {
                _client.MulticastLoopback = value;
            }
        }

        public Socket Client
        {
            get { return _client.Client; }
        }
    }
}
