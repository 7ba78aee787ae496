/*
 * Wraps a single HttpWebRequest behind IRequest. Settings pass straight through, body streams come
 * back wrapped in LogStream and then ConnectStream, and responses come back as HttpResponse. Every
 * System.Net.WebException from a call is rethrown as WebExceptionImpl, so callers handle the
 * library's own exception type. A request is used once: set its properties, optionally write the
 * body, then get the response, either synchronously or through the Begin/End pairs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;


namespace NBNetworkLib
{
    class HttpRequest : IRequest
    {
        System.Net.HttpWebRequest _webRequest;

        DateTime _getRequestStreamStart = DateTime.Now;
        DateTime _getResponseStart = DateTime.Now;

        public HttpRequest(Uri requestUri)
        {
            // WebRequest.Create picks the class by scheme. For ftp or file URIs it returns a
            // non-HTTP request, the cast gives null and NotSupportedException is thrown. Schemes
            // with no registered handler throw from WebRequest.Create itself.
            _webRequest = System.Net.WebRequest.Create(requestUri) as HttpWebRequest;
            if (_webRequest == null) throw new NotSupportedException("only HTTP or HTTPS is supported");
            // Gzip and deflate responses are decompressed before the caller reads them, and the
            // request advertises both in Accept-Encoding.
            _webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

        #region IWebRequest Members

        public bool HaveResponse
        {
            get { return _webRequest.HaveResponse; }
        }

        public WebHeaderCollection Headers
        {
            get { return _webRequest.Headers; }
            set { _webRequest.Headers = value; }
        }

        public string Method
        {
            get { return _webRequest.Method; }
            set { _webRequest.Method = value; }
        }

        public Uri RequestUri
        {
            get { return _webRequest.RequestUri; }
        }

        public bool SendChunked
        {
            get { return _webRequest.SendChunked; }
            set { _webRequest.SendChunked = value; }
        }

        /// <summary>
        /// In milliseconds. It governs GetResponse and GetRequestStream only, not the Begin/End
        /// calls.
        /// </summary>
        public int Timeout
        {
            get { return _webRequest.Timeout; }
            set { _webRequest.Timeout = value; }
        }

        public IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state)
        {
            _getRequestStreamStart = DateTime.Now;
            try
            {
                // ContentLength defaults to -1. When the caller has set a positive length, the
                // body is streamed straight to the connection instead of being buffered in memory,
                // so exactly that many bytes must be written.
                if(_webRequest.ContentLength >0) 
                    _webRequest.AllowWriteStreamBuffering = false;
                return _webRequest.BeginGetRequestStream(callback, state);
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is translated; other exception types propagate as they are.
                throw new WebExceptionImpl(ex);
            }        
        }

        public IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            _getResponseStart = DateTime.Now;
            try
            {       
                return _webRequest.BeginGetResponse(callback, state);
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }      
        }

        public Stream EndGetRequestStream(IAsyncResult asyncResult)
        {
            TimeSpan diff = DateTime.Now - _getRequestStreamStart;
            try
            {
                // The returned body stream has to be written and closed before the response is
                // requested.
                return new ConnectStream(new LogStream(_webRequest.EndGetRequestStream(asyncResult)));
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }        
        }

        public IResponse EndGetResponse(IAsyncResult asyncResult)
        {
            TimeSpan diff = DateTime.Now - _getResponseStart;
            try
            {
                // A failed HTTP status such as 404 surfaces as a WebExceptionImpl whose Response
                // holds the server's reply.
                return new HttpResponse(_webRequest.EndGetResponse(asyncResult) as HttpWebResponse);
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }        
        }

        public Stream GetRequestStream()
        {
            try
            {
                return new ConnectStream(new LogStream(_webRequest.GetRequestStream()));
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }        
        }

        public IResponse GetResponse()
        {
            try
            {
                return new HttpResponse(_webRequest.GetResponse() as HttpWebResponse);
            }
            catch (System.Net.WebException ex)
            {
                throw new WebExceptionImpl(ex);
            }        
        }

        public ServicePoint ServicePoint
        {
            get { return _webRequest.ServicePoint;}
        }

        public long ContentLength
        {
            get
            {
                return _webRequest.ContentLength;
            }
            set
            {
                _webRequest.ContentLength = value;
            }
        }

        public string ContentType
        {
            get
            {
                return _webRequest.ContentType;
            }
            set
            {
                _webRequest.ContentType = value;
            }
        }

        public bool KeepAlive
        {
            get
            {
                return _webRequest.KeepAlive;
            }
            set 
            {
                _webRequest.KeepAlive = value;
            }
        }

        public string TransferEncoding
        {
            get
            {
                return _webRequest.TransferEncoding;
            }
            set
            {
                _webRequest.TransferEncoding = value;
            }
        }

        public string UserAgent
        {
            get
            {
                return _webRequest.UserAgent;
            }
            set
            {
                _webRequest.UserAgent = value;
            }
        }

        public DateTime IfModifiedSince
        {
            get
            {
                return _webRequest.IfModifiedSince;
            }
            set
            {
                _webRequest.IfModifiedSince = value;
            }
        }

        /// <summary>
        /// Cancels a pending request. A waiting End call then fails with status RequestCanceled,
        /// rethrown as WebExceptionImpl.
        /// </summary>
        public void Abort()
        {
            _webRequest.Abort();
        }

        public CookieContainer CookieContainer
        {
            get
            {
                return _webRequest.CookieContainer;
            }
            set
            {
                _webRequest.CookieContainer = value;
            }
        }


        /// <summary>
        /// A positive value asks for that byte through the end, and a negative one for the last
        /// bytes: 100 gives "bytes=100-" and -100 gives "bytes=-100".
        /// </summary>
        public void AddRange( int range )
        {
            _webRequest.AddRange(range);
        }

        /// <summary>
        /// Both ends are inclusive, so AddRange(0, 99) requests the first 100 bytes.
        /// </summary>
        public void AddRange(int from, int to)
        {
            _webRequest.AddRange(from, to);
        }

        public IWebProxy Proxy
        {
            get { return _webRequest.Proxy; }
            set{_webRequest.Proxy = value; }
        }

        public System.Net.Cache.RequestCachePolicy CachePolicy
        {
            get { return _webRequest.CachePolicy; }
            set { _webRequest.CachePolicy = value; }
        }

        #endregion      
    }
}
