namespace NBNetworkLib
{
    /// <summary>
    /// One received HTTP request with its response.
    /// </summary>
    public interface IListenerContext
    {
        IListenerRequest Request { get; }

        IListenerResponse Response { get; }
    }
}
