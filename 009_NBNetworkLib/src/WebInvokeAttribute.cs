using System;

namespace NBNetworkLib
{
    /// <summary>
    /// Marks a service interface method with the HTTP verb and URL template that HttpListener
    /// routes to it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebInvokeAttribute : Attribute
    {
        public string Method { get; set; }

        /// <summary>
        /// The path, optionally followed by "?key={parameter}&amp;..." pairs that bind query values
        /// to the method's parameters.
        /// </summary>
        public string UriTemplate { get; set; }

        public WebMessageFormat ResponseFormat { get; set; }
    }

    public enum WebMessageFormat
    {
        Json,
    }
}
