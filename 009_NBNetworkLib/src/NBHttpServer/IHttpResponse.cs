using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace NBHttpServer
{
    public interface IHttpResponse
    {
        long ContentLength { get; set; }

        string ContentType { get; set; }

        NameValueCollection Headers { get; }

        bool KeepAlive { get; set; }

        bool Chunked { get; set; }

        HttpStatusCode Status { get; set; }

        void AddHeaderValue(string name, string value);

        /// <summary>
        /// The stream the response body is written to; closing it sends the response.
        /// </summary>
        Stream GetBody();
    }
}
