using System;
using System.Net;

namespace NBHttpServer
{
    /// <summary>
    /// An HTTP server on one address and port. Every received request is handed to the receiver
    /// set with SetRequestReceiver, on a thread-pool thread.
    /// </summary>
    public abstract class IHttpListener
    {
        /// <summary>
        /// Creates a server on System.Net.HttpListener. IPAddress.Any listens on every local
        /// address.
        /// </summary>
        public static IHttpListener Create(IPAddress address, int port)
        {
            return new HttpServerListener(address, port);
        }

        public abstract bool IsStarted { get; }

        public abstract void SetRequestReceiver(Action<IHttpContext> receiver);

        public abstract void Start();

        public abstract void Stop();
    }
}
