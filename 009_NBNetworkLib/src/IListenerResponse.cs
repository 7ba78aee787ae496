using System.IO;
using System.Net;

namespace NBNetworkLib
{
    /// <summary>
    /// The response side of a received HTTP call. Only the members that callers use are declared.
    /// </summary>
    public interface IListenerResponse
    {
        long ContentLength64 { get; set; }

        string ContentType { get; set; }

        HttpStatusCode StatusCode { get; set; }

        Stream OutputStream { get; }

        void Close();
    }
}
