namespace NBNetworkLib
{
    /// <summary>
    /// The response to an outgoing HTTP request (HttpResponse). Nothing calls one through this
    /// interface, so no members are declared.
    /// </summary>
    public interface IResponse
    {
    }
}
