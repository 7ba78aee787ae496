namespace NBNetworkLib
{
    /// <summary>
    /// A UDP socket (UdpClient). Nothing calls one through this interface, so no members are
    /// declared.
    /// </summary>
    public interface IUdpClient
    {
    }
}
