/*
 * Hosts the file-transfer REST service on a given port and keeps a published description of how to
 * reach it. Start creates the listener through the factory, starts it, builds the connection info
 * and subscribes to network address and availability changes. Each such change rebuilds the info,
 * stores its JSON in the shared WifiStatus singleton and raises that singleton's connection-info
 * event. Close unsubscribes, stops the listener and stops the WifiStatus idle timer. Start, Close
 * and the network callbacks trace or swallow their exceptions instead of throwing.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Diagnostics;
using LitJson;
using NBNetworkLib;
using NBWcfRestLib;
using NBWcfRestLib.WifiControl;

namespace NBWcfRestLib.Files
{
    public class FileTransferService
    {
        private IFactory _factory;
        private IListener _listener;

        private string ServiceName
        {
            get { return "Files"; }
        }

        private Type ServiceType
        {
            get { return typeof(FileTransfer); }
        }

        private int Port { get; set; }
        public Uri BaseAddress { get; private set; }
        public ServiceConnectionInfo ConnectionInfo { get; private set; }

        /// <summary>
        /// The info is rebuilt on every read, so the JSON reflects the current addresses; if the
        /// rebuild fails, the last stored info is serialized.
        /// </summary>
        public string ConnectionInfoJson
        {
            get
            {
                RefreshConnectInfo();
                return JsonMapper.ToJson(ConnectionInfo);
            }
        }

        public static string GetTargetPath()
        {
            return ServiceInfo.GetTargetPath();
        }

        public static void SetTargetPath(string targetPath)
        {
            ServiceInfo.SetTargetPath(targetPath);
        }

        public FileTransferService(int port)
        {
            Port = port;
            _factory = new Factory();
        }

        public void Start()
        {
            try
            {
                if (_listener == null)
                {
                    // The listener is created on the first Start only, and later calls reuse the
                    // same instance.
                    _listener = _factory.CreateListener(Port, typeof(IFileTransfer), typeof(FileTransfer));
                }

                // Returning here when the listener is already running keeps a second Start from
                // subscribing the network handlers twice.
                if (_listener.IsListening)
                {
                    return;
                }

                _listener.Start();

                RefreshConnectInfo();

                // Handlers are attached only after a successful start; an exception from
                // _listener.Start skips them.
                NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);
                NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkAvailabilityChangedCallback);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        public void Close()
        {
            if (_listener == null)
            {
                return;
            }

            try
            {
                // A new delegate over the same instance method compares equal to the one added in
                // Start, so this removes that subscription.
                NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(AddressChangedCallback);
                NetworkChange.NetworkAvailabilityChanged -= new NetworkAvailabilityChangedEventHandler(NetworkAvailabilityChangedCallback);

                // Stop and Close run only while the listener is still listening.
                if (_listener.IsListening)
                {
                    _listener.Stop();
                    _listener.Close();
                }

                if (WifiStatus.Instance != null)
                {
                    WifiStatus.Instance.StopWorking();
                }
            }
            catch (Exception)
            {
            }
        }

        private void RefreshConnectInfo()
        {
            try
            {
                string hostName = Dns.GetHostName();
                // Each local IP address of the listener becomes its string form, for example a
                // dotted IPv4 address.
                string[] address = _listener.LocalIPAddresses.Select(item => item.ToString()).ToArray<string>();

                ServiceConnectionInfo info = new ServiceConnectionInfo
                {
                    ServicePort = Port,
                    HostName = hostName,
                    Addresses = address,
                    ServiceName = this.ServiceName
                };

                this.ConnectionInfo = info;
                // The JSON is copied into the shared singleton so that
                // OnWifiConnectionInfoModified can pass it to subscribers.
                WifiStatus.Instance.ConnectionInfoString = JsonMapper.ToJson(this.ConnectionInfo);
            }
            catch (Exception)
            {
            }
        }

        private void AddressChangedCallback(object sender, EventArgs e)
        {
            if (_listener == null)
            {
                return;
            }

            try
            {
                // The info is refreshed first so that the event raised next carries the new
                // connection string.
                RefreshConnectInfo();

                WifiStatus.Instance.OnWifiConnectionInfoModified();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void NetworkAvailabilityChangedCallback(object sender, EventArgs e)
        {
            if (_listener == null)
            {
                return;
            }

            try
            {
                RefreshConnectInfo();

                WifiStatus.Instance.OnWifiConnectionInfoModified();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
