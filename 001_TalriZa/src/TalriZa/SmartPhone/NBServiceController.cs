/*
 * Wraps a Windows ServiceController for one named service and caches whether that service is
 * installed and running. The constructor sets both flags from the first status read. StartService
 * asks the NBEngine to start the service and then polls its status, while StopService stops it
 * through the controller and waits a bounded time. Every failure is passed to
 * App.RaiseExceptionIgnoredEvent instead of being rethrown, so callers read the flags afterwards
 * to learn the outcome.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Diagnostics.Contracts;

using NBEngineLib;

namespace TalriZa.SmartPhone
{
    class NBServiceController
    {
        static public readonly string NBServiceName = "EllemexTalriZaBackgroundService";
        /// <summary>
        /// Serves as the stop timeout in milliseconds and as the loop bound in StartService, where
        /// it is stepped by 100 per poll.
        /// </summary>
        readonly int MaxWaitMilSeconds = 3000;

        private bool _isServiceRunning = false;
        public bool IsServiceRunning
        {
            get
            {
                return _isServiceRunning;
            }
            set
            {
                _isServiceRunning = value;
            }
        }

        /// <summary>
        /// Starts as true and is cleared only when the constructor's status read throws, for
        /// example because no service with that name exists.
        /// </summary>
        private bool _isServiceInstalled = true;
        public bool IsServiceInstalled
        {
            get
            {
                return _isServiceInstalled;
            }
            set
            {
                _isServiceInstalled = value;
            }
        }

        private string _serviceName = null;
        public string ServiceName
        {
            get
            {
                return _serviceName;
            }
            set
            {
                _serviceName = value;
            }
        }

        /// <summary>
        /// If creating the controller or reading Status throws, the service is marked as not
        /// installed and the exception is reported. _serviceController can then remain null, and
        /// later Start or Stop calls fail inside their own catch blocks.
        /// </summary>
        public NBServiceController(String serviceName)
        {
            try
            {
                _serviceName = serviceName;
                _serviceController = new ServiceController(serviceName);
                _isServiceRunning = (_serviceController.Status == ServiceControllerStatus.Running);

            }
            catch (Exception ex)
            {
                _isServiceInstalled = false;
                TalriZa.App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        private ServiceController _serviceController = null;

        public void StartService()
        {
            try
            {
                // The start request goes through the engine rather than ServiceController.Start.
                // The controller is used here only to observe the resulting status.
                App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_START_SERVICE, this.ServiceName);

                _serviceController.Refresh();
                _isServiceRunning = (_serviceController.Status == ServiceControllerStatus.Running);
                // Counts 0, 100, …, 2900, which gives at most 30 polls with a 150 ms sleep after
                // each. The total wait is therefore about 4.5 seconds, and the loop ends early
                // once Running is seen. This blocks the calling thread.
                for (int i = 0; !_isServiceRunning && i < MaxWaitMilSeconds; i+=100)
                {
                    _serviceController.Refresh();
                    _isServiceRunning = (_serviceController.Status == ServiceControllerStatus.Running);
                    Thread.Sleep(150);
                }
            }
            catch (Exception ex)
            {
                TalriZa.App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        public void StopService()
        {
            try
            {           
                // If Stop throws, for instance because the service cannot be stopped, the outer
                // catch reports it and _isServiceRunning keeps its previous value.
                _serviceController.Stop();
                // WaitForStatus gives up after MaxWaitMilSeconds if the service has not reported Stopped.
                try
                {
                    _serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(MaxWaitMilSeconds));
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                }

                // the service may rarely fail to stop, so recheck the status
                _isServiceRunning = (_serviceController.Status == ServiceControllerStatus.Running);
            }
            catch (Exception ex)
            {
                TalriZa.App.RaiseExceptionIgnoredEvent(ex);
            }
        }

    }
}
