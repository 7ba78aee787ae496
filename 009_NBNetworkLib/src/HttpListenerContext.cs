/*
 * Pairs one server request context with request and response wrappers that are created on demand,
 * and closes all three together. HttpListener builds one per incoming request, and the response
 * wrapper calls back into Close when the handler finishes.
 */
using System;

namespace NBNetworkLib
{
    class HttpListenerContext : IListenerContext, IDisposable
    {
        HttpListener _listener;
        NBHttpServer.IHttpContext _listenerContext;
        HttpListenerRequest _request;
        HttpListenerResponse _response;

        public HttpListenerContext(HttpListener listener, NBHttpServer.IHttpContext httpListenerContext)
        {
            try
            {
                if (httpListenerContext == null) throw new ArgumentNullException("httpListenerContext");

                _listener = listener;
                _listenerContext = httpListenerContext;
            }
            catch (Exception) { }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region IContext Members

        /// <summary>
        /// Created on first access and reused afterwards, so Close disposes only the wrappers that
        /// were actually used.
        /// </summary>
        public IListenerRequest Request
        {
            get {
                if (_request == null)
                    _request = new HttpListenerRequest(this,_listenerContext.Request);
                return _request; 
            }
        }

        public IListenerResponse Response
        {
            get {
                if (_response == null)
                    _response = new HttpListenerResponse(this,_listenerContext.Response);
                return _response;
            }
        }

        /// <summary>
        /// Disposes the request wrapper, then the response wrapper, then the server context. Any
        /// exception stops the sequence and is swallowed.
        /// </summary>
        public void Close()
        {
            try
            {
                if (null != _request)
                {
                    _request.Dispose();
                }
                if (null != _response)
                {
                    _response.Dispose();
                }
                if (null != _listenerContext)
                {
                    _listenerContext.Dispose();
                }
            }
            catch (Exception) { }
        }


        #endregion
    }
}
