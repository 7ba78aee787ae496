using System.Collections.Generic;
using System.Net;

namespace NBNetworkLib
{
    /// <summary>
    /// An HTTP listener that routes requests to a service class. Only the members that callers
    /// use are declared.
    /// </summary>
    public interface IListener
    {
        bool IsListening { get; }

        IList<IPAddress> LocalIPAddresses { get; }

        void Start();

        void Stop();

        void Close();
    }
}
