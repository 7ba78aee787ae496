using System;
using System.Collections.Specialized;
using System.IO;

namespace NBNetworkLib
{
    /// <summary>
    /// The request side of a received HTTP call. Only the members that callers use are declared.
    /// </summary>
    public interface IListenerRequest
    {
        string HttpMethod { get; }

        Uri Url { get; }

        Stream InputStream { get; }

        /// <summary>
        /// The decoded query string parameters of the URL.
        /// </summary>
        NameValueCollection QueryParameters { get; }
    }
}
