/*
 * Hosts the WifiControlService WCF service through one shared ServiceHost. Start creates the host
 * the first time and opens it. Stop closes it unless it is already closed. Start traces any
 * failure and always reports success.
 */
using System;
using System.ServiceModel;

using NBWcfRestLib.WifiControl;

namespace NBService
{
    class WifiControlServiceAdapter
    {
        internal static ServiceHost WifiControlServiceHost = null;

        private static readonly WifiControlServiceAdapter instance = new WifiControlServiceAdapter();

        private WifiControlServiceAdapter() { }

        public static WifiControlServiceAdapter Instance
        {
            get { return instance; }
        }

        public bool Start()
        {
            try
            {
                // The host is created only when the field is null and is reused by later Start
                // calls.
                if (WifiControlServiceHost == null)
                {
                    WifiControlServiceHost = new ServiceHost(typeof(WifiControlService)); 
                }

                WifiControlServiceHost.Open();
                // Only the first endpoint's address is logged.
                System.Diagnostics.Trace.WriteLine("WifiControlService hosted at " + WifiControlServiceHost.Description.Endpoints[0].Address);
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }

            // Returns true even when opening threw, so callers cannot detect a failure from this
            // value.
            return true;
        }

        public void Stop()
        {
            try
            {
                // Skipping an already closed host keeps Stop from closing it twice.
                if (WifiControlServiceHost != null && WifiControlServiceHost.State != CommunicationState.Closed)
                {
                    WifiControlServiceHost.Close();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }
    }
}
