/*
 * Abstract exception type that callers catch for HTTP failures, exposing the response, if any, and
 * the failure status. Because it derives from InvalidOperationException, it can also be caught as
 * that.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace NBNetworkLib
{
    [Serializable]
    public  abstract class WebException : InvalidOperationException
    {
        public abstract IResponse Response { get; }

        public abstract WebExceptionStatus Status { get; }

        protected WebException(string message, Exception innerException) :
            base(message, innerException){}

        protected WebException(SerializationInfo info, StreamingContext context) :
            base(info, context){}     
    }
}
