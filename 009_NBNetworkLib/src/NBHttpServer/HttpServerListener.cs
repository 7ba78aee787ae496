using System;
using System.Net;

namespace NBHttpServer
{
    /// <summary>
    /// IHttpListener on System.Net.HttpListener. One context is accepted at a time; the next
    /// accept starts before the receiver runs, so requests are handled in parallel.
    /// </summary>
    class HttpServerListener : IHttpListener
    {
        System.Net.HttpListener _listener;
        Action<IHttpContext> _receiver;

        public HttpServerListener(IPAddress address, int port)
        {
            string host = IPAddress.Any.Equals(address) ? "+" : address.ToString();
            _listener = new System.Net.HttpListener();
            _listener.Prefixes.Add(string.Format("http://{0}:{1}/", host, port));
        }

        public override bool IsStarted
        {
            get { return _listener.IsListening; }
        }

        public override void SetRequestReceiver(Action<IHttpContext> receiver)
        {
            _receiver = receiver;
        }

        public override void Start()
        {
            if (_listener.IsListening)
            {
                return;
            }

            _listener.Start();
            _listener.BeginGetContext(OnContextReceived, null);
        }

        public override void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
        }

        void OnContextReceived(IAsyncResult asyncResult)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(asyncResult);
            }
            catch (Exception)
            {
                // The listener was stopped.
                return;
            }

            try
            {
                _listener.BeginGetContext(OnContextReceived, null);
            }
            catch (Exception) { }

            Action<IHttpContext> receiver = _receiver;
            using (HttpServerContext serverContext = new HttpServerContext(context))
            {
                if (receiver != null)
                {
                    receiver(serverContext);
                }
            }
        }
    }
}
