/*
 * Adapts the NBHttpServer response to IListenerResponse by passing status, content type, length,
 * keep-alive, headers and the body stream through to it. The encoding is fixed at UTF-8, and
 * closing the response closes the whole owning context, including the request.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace NBNetworkLib
{
    class HttpListenerResponse : IListenerResponse, IDisposable
    {
        HttpListenerContext _context;
        NBHttpServer.IHttpResponse _listenerResponse;

        public HttpListenerResponse(HttpListenerContext context, NBHttpServer.IHttpResponse httpListenerResponse)
        {
            try
            {
                if (httpListenerResponse == null) throw new ArgumentNullException("httpListenerResponse");
                _context = context;
                _listenerResponse = httpListenerResponse;
            }
            catch (Exception )
            {
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Reports UTF-8 whatever is assigned, which matches the UTF-8 JSON text that HttpListener
        /// writes.
        /// </summary>
        public Encoding ContentEncoding
        {
            get
            {
                return Encoding.UTF8;
            }
            set
            {
            }
        }

        public long ContentLength64
        {
            get
            {
                return _listenerResponse.ContentLength;
            }
            set
            {
                _listenerResponse.ContentLength = value;
            }
        }

        public string ContentType
        {
            get
            {
                return _listenerResponse.ContentType;
            }
            set
            {
                _listenerResponse.ContentType = value;
            }
        }

        public CookieCollection Cookies
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Builds a new collection from the server's headers on every read; add headers through
        /// AddHeader or AppendHeader.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get
            {
                return new WebHeaderCollection(){_listenerResponse.Headers};
            }
        }

        public bool KeepAlive
        {
            get
            {
                return _listenerResponse.KeepAlive;
            }
            set
            {
                _listenerResponse.KeepAlive = value;
            }
        }

        /// <summary>
        /// Fetched from the server response on each access. HttpListener writes the body through it
        /// and then closes it.
        /// </summary>
        public Stream OutputStream
        {
            get { return _listenerResponse.GetBody(); }
        }

        public bool SendChunked
        {
            get
            {
                return true;
            }
            set
            {
                _listenerResponse.Chunked = true;
            }
        }

        public HttpStatusCode StatusCode
        {
            get
            {
                return _listenerResponse.Status;
            }
            set
            {
                _listenerResponse.Status = value;
            }
        }

        /// <summary>
        /// Gives the enum name of the status: HttpStatusCode.NotFound gives "NotFound", not "Not
        /// Found".
        /// </summary>
        public string StatusDescription
        {
            get { return _listenerResponse.Status.ToString(); }
        }

        #region Methods

        public void Abort()
        {
            
        }

        /// <summary>
        /// AddHeader and AppendHeader both call AddHeaderValue, so here they behave the same.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            _listenerResponse.AddHeaderValue(name, value);
        }

        public void AppendCookie(Cookie cookie)
        {
            
        }

        public void AppendHeader(string name, string value)
        {
            _listenerResponse.AddHeaderValue(name, value);
        }

        /// <summary>
        /// Closes the owning context, which disposes the request wrapper, this response and the
        /// server context, not just the response.
        /// </summary>
        public void Close()
        {
            _context.Close();
        }

        public void Redirect(string url)
        {
        }

        public void SetCookie(Cookie cookie)
        {
            
        }

        #endregion
    }
}
