using System;
using System.Net;

namespace NBHttpServer
{
    /// <summary>
    /// IHttpContext on a System.Net.HttpListenerContext. Dispose closes the response; closing it
    /// again is harmless.
    /// </summary>
    class HttpServerContext : IHttpContext
    {
        HttpListenerContext _context;
        HttpServerRequest _request;
        HttpServerResponse _response;

        public HttpServerContext(HttpListenerContext context)
        {
            _context = context;
            _request = new HttpServerRequest(context.Request);
            _response = new HttpServerResponse(context.Response);
        }

        public IHttpRequest Request
        {
            get { return _request; }
        }

        public IHttpResponse Response
        {
            get { return _response; }
        }

        public void Dispose()
        {
            try
            {
                _context.Response.Close();
            }
            catch (Exception) { }
        }
    }
}
