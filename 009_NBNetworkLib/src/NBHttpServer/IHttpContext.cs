using System;

namespace NBHttpServer
{
    /// <summary>
    /// One received request and its response. Disposing it sends the response.
    /// </summary>
    public interface IHttpContext : IDisposable
    {
        IHttpRequest Request { get; }

        IHttpResponse Response { get; }
    }
}
