namespace NBNetworkLib
{
    /// <summary>
    /// Implemented by a service class that wants the current request and response; the listener
    /// sets both before it invokes the matched method.
    /// </summary>
    public interface INBWebServiceProvider
    {
        IListenerRequest IncomingRequest { get; set; }

        IListenerResponse OutgoingResponse { get; set; }
    }
}
