using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace NBHttpServer
{
    /// <summary>
    /// IHttpRequest on a System.Net.HttpListenerRequest.
    /// </summary>
    class HttpServerRequest : IHttpRequest
    {
        HttpListenerRequest _request;

        public HttpServerRequest(HttpListenerRequest request)
        {
            _request = request;
        }

        public string Method
        {
            get { return _request.HttpMethod; }
        }

        public Uri Url
        {
            get { return _request.Url; }
        }

        public NameValueCollection QueryString
        {
            get { return _request.QueryString; }
        }

        public Stream GetBody()
        {
            return _request.InputStream;
        }
    }
}
