namespace NBNetworkLib
{
    /// <summary>
    /// An outgoing HTTP request (HttpRequest). Nothing calls one through this interface, so no
    /// members are declared.
    /// </summary>
    public interface IRequest
    {
    }
}
