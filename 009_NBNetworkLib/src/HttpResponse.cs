/*
 * Read-only wrapper over one HttpWebResponse. Header and status properties pass straight through,
 * and the body stream is wrapped in LogStream and then ConnectStream.
 */
using System;
using System.IO;
using System.Net;

namespace NBNetworkLib
{
    class HttpResponse : IResponse
    {

        HttpWebResponse _webResponse;

        public HttpResponse(HttpWebResponse webResponse)
        {
            // A null response, such as the result of casting a non-HTTP response, is rejected here
            // instead of failing on first use.
            if (webResponse == null) throw new ArgumentNullException("webResponse");
            _webResponse = webResponse;
        }


        public WebHeaderCollection Headers
        {
            get { return _webResponse.Headers; }
        }

        public HttpStatusCode StatusCode
        {
            get { return _webResponse.StatusCode; }
        }

        public string StatusDescription
        {
            get { return _webResponse.StatusDescription; }
        }

        public Uri ResponseUri
        {
            get { return _webResponse.ResponseUri; }
        }

        public string ContentType
        {
            get { return _webResponse.ContentType; }
        }

        /// <summary>
        /// -1 when the server sent no Content-Length.
        /// </summary>
        public long ContentLength
        {
            get { return _webResponse.ContentLength; }
        }

        public string ContentEncoding
        {
            get { return _webResponse.ContentEncoding; }
        }

        public string Server
        {
            get { return _webResponse.Server; }
        }

        public Stream GetResponseStream()
        {
            return new ConnectStream(new LogStream(_webResponse.GetResponseStream()));
        }

        public string GetResponseHeader(string headerName)
        {
            return _webResponse.GetResponseHeader(headerName);
        }

        /// <summary>
        /// Closes the underlying response and releases its connection, so the body stream must not
        /// be used afterwards.
        /// </summary>
        public void Close()
        {
            _webResponse.Close();
        }

        public CookieCollection Cookies
        {
            get { return _webResponse.Cookies; }
        }

        public DateTime LastModified
        {
            get { return _webResponse.LastModified; }
        }
    }
}
