using TalriZa.Infrastructure;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// Every member has an explicit number, so reordering the members does not change their values.
    /// </summary>
    public enum PROXY_SERVER_TYPE
    {
        eProxyNone = 0,    // No proxy in use
        eProxyFtp = 1,    // FTP TUNNEL proxy
        eProxyHttp = 2,    // HTTP CONNECT proxy
        eProxySocksV4 = 3,    // SOCKS 4 proxy
        eProxySocksV4A = 4,    // SOCKS 4A proxy
        eProxySocksV5 = 5,    // SOCKS 5 proxy
    }
}
