using System;
using System.Collections.Specialized;
using System.IO;

namespace NBHttpServer
{
    public interface IHttpRequest
    {
        string Method { get; }

        Uri Url { get; }

        /// <summary>
        /// The decoded query string parameters of the URL.
        /// </summary>
        NameValueCollection QueryString { get; }

        Stream GetBody();
    }
}
