using System;
using System.Collections.Specialized;
using System.IO;

namespace NBNetworkLib
{
    /// <summary>
    /// Adapts an NBHttpServer request to IListenerRequest.
    /// </summary>
    class HttpListenerRequest : IListenerRequest, IDisposable
    {
        HttpListenerContext _context;
        NBHttpServer.IHttpRequest _listenerRequest;

        public HttpListenerRequest(HttpListenerContext context, NBHttpServer.IHttpRequest httpListenerRequest)
        {
            if (httpListenerRequest == null) throw new ArgumentNullException("httpListenerRequest");
            _context = context;
            _listenerRequest = httpListenerRequest;
        }

        public void Dispose()
        {
        }

        public string HttpMethod
        {
            get { return _listenerRequest.Method; }
        }

        public Uri Url
        {
            get { return _listenerRequest.Url; }
        }

        public Stream InputStream
        {
            get { return _listenerRequest.GetBody(); }
        }

        public NameValueCollection QueryParameters
        {
            get { return _listenerRequest.QueryString; }
        }
    }
}
