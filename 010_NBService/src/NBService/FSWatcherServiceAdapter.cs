using System;
using System.Diagnostics;
using System.ServiceModel;
using NBFileWatcher;

namespace NBService
{
    /// <summary>
    /// Singleton that owns the WCF host for FSWatcherService.
    /// </summary>
    class FSWatcherServiceAdapter
    {
        private FSWatcherServiceAdapter()
        {
        }

        internal static ServiceHost FSWatcherServiceHost = null;

        public static FSWatcherServiceAdapter Instance
        {
            get
            {
                return instance;
            }
        }

        private static readonly FSWatcherServiceAdapter instance = new FSWatcherServiceAdapter();

        public bool Start()
        {
            try
            {
                // The host is created once and reused by later calls.
                if (FSWatcherServiceHost == null)
                {
                    FSWatcherServiceHost = new ServiceHost(typeof(FSWatcherService));
                }
                // A failure to open is only traced; Start always returns true.
                FSWatcherServiceHost.Open();
                Trace.WriteLine("FSWatcherService hosted at " + FSWatcherServiceHost.Description.Endpoints[0].Address);

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            return true;
        }

        public void Stop()
        {
            try
            {
                // Close is skipped when the host is already closed, so Stop can be called more
                // than once.
                if (FSWatcherServiceHost != null && FSWatcherServiceHost.State != CommunicationState.Closed)
                {
                    FSWatcherServiceHost.Close();
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }


}
