using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace NBHttpServer
{
    /// <summary>
    /// IHttpResponse on a System.Net.HttpListenerResponse.
    /// </summary>
    class HttpServerResponse : IHttpResponse
    {
        HttpListenerResponse _response;

        public HttpServerResponse(HttpListenerResponse response)
        {
            _response = response;
        }

        public long ContentLength
        {
            get { return _response.ContentLength64; }
            set { _response.ContentLength64 = value; }
        }

        public string ContentType
        {
            get { return _response.ContentType; }
            set { _response.ContentType = value; }
        }

        public NameValueCollection Headers
        {
            get { return _response.Headers; }
        }

        public bool KeepAlive
        {
            get { return _response.KeepAlive; }
            set { _response.KeepAlive = value; }
        }

        public bool Chunked
        {
            get { return _response.SendChunked; }
            set { _response.SendChunked = value; }
        }

        public HttpStatusCode Status
        {
            get { return (HttpStatusCode)_response.StatusCode; }
            set { _response.StatusCode = (int)value; }
        }

        public void AddHeaderValue(string name, string value)
        {
            _response.AppendHeader(name, value);
        }

        public Stream GetBody()
        {
            return _response.OutputStream;
        }
    }
}
