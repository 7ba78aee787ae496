/*
 * Concrete WebException built from a framework exception. It keeps the System.Net.WebException to
 * supply Status and wraps any HTTP response as HttpResponse.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using System.IO;

namespace NBNetworkLib
{
    [Serializable]
    class WebExceptionImpl : WebException
    {
        System.Net.WebException _exception;

        HttpResponse _response;

        protected WebExceptionImpl(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public WebExceptionImpl(HttpListenerException ex) : 
            base( ex.Message, ex )
        {
            // Listener errors are reported with status RequestCanceled.
            _exception = new System.Net.WebException(ex.Message, WebExceptionStatus.RequestCanceled);
        }

        /// <summary>
        /// InnerException becomes the framework exception's own inner exception, not ex itself.
        /// </summary>
        public WebExceptionImpl(System.Net.WebException ex) : base(ex.Message, ex.InnerException)
        {
            _exception = ex;
            if (ex.Response != null)
                _response = new HttpResponse(ex.Response as HttpWebResponse);
        }

        /// <summary>
        /// IO errors carry no status or response, so Status reads UnknownError and Response is
        /// null.
        /// </summary>
        public WebExceptionImpl(IOException ex) :
            base(ex.Message, ex)
        {
        }



        public override IResponse Response
        {
            get { return _response; }
        }

        public override WebExceptionStatus Status
        {
            get { if(_exception != null) return _exception.Status; 
                    else return System.Net.WebExceptionStatus.UnknownError; }
        }
    }
}
