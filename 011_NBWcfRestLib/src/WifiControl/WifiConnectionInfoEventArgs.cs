/*
 * Event data carrying one connection-info string, fixed at construction and read through
 * ConnectionInfoString.
 */
using System;

namespace NBWcfRestLib.WifiControl
{
    public class WifiConnectionInfoEventArgs : EventArgs
    {
        private readonly string _connectionInfoStr;

        public WifiConnectionInfoEventArgs(string connectionInfoStr)
        {
            _connectionInfoStr = connectionInfoStr;
        }

        public string ConnectionInfoString => _connectionInfoStr;
    }
}
