/*
 * Process-wide tracker of wifi devices and their backup, restore and removal states, reached
 * through one static instance. Callers report connections, disconnections and the start and end of
 * operations; each report updates a lock-guarded list of device records and then raises one of
 * five static events. An operation report for an unknown device first registers that device as
 * connected. A repeating five-minute timer clears the list and raises a disconnect for each device
 * once ten minutes pass with no activity recorded through UpdateDeviceOperationTime.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Diagnostics;

namespace NBWcfRestLib.WifiControl
{
    public class WifiStatus
    {
        /// <summary>
        /// The four device delegates share WifiDeviceEventArgs, while the connection-info delegate
        /// carries the connection string instead.
        /// </summary>
        public delegate void WifiConnectionInfoChangeEventHandle(object sender, WifiConnectionInfoEventArgs ev);
        public delegate void WifiDeviceConnectedEventHandler(object sender, WifiDeviceEventArgs ev);
        public delegate void WifiDeviceDisconnectedEventHandler(object sender, WifiDeviceEventArgs ev);
        public delegate void WifiOperationEndedEventHandler(object sender, WifiDeviceEventArgs ev);
        public delegate void WifiOperationStartedEventHandler(object sender, WifiDeviceEventArgs ev);

        /// <summary>
        /// Handlers are kept in static fields, so a subscription applies to the whole process
        /// rather than to one instance; add and remove go through Delegate.Combine and
        /// Delegate.Remove.
        /// </summary>
        static WifiConnectionInfoChangeEventHandle _WifiConnectionInfoChangeAction;
        public static event WifiConnectionInfoChangeEventHandle WifiConnectionInfoChangeAction
        {
            add { _WifiConnectionInfoChangeAction = (WifiConnectionInfoChangeEventHandle)EventHandler.Combine(_WifiConnectionInfoChangeAction, value); }
            remove { _WifiConnectionInfoChangeAction = (WifiConnectionInfoChangeEventHandle)EventHandler.Remove(_WifiConnectionInfoChangeAction, value); }
        }

        static WifiDeviceConnectedEventHandler _WifiDeviceConnectedAction;
        public static event WifiDeviceConnectedEventHandler WifiDeviceConnectedAction
        {
            add { _WifiDeviceConnectedAction = (WifiDeviceConnectedEventHandler)EventHandler.Combine(_WifiDeviceConnectedAction, value); }
            remove { _WifiDeviceConnectedAction = (WifiDeviceConnectedEventHandler)EventHandler.Remove(_WifiDeviceConnectedAction, value); }
        }

        static WifiDeviceDisconnectedEventHandler _WifiDeviceDisconnectedAction;
        public static event WifiDeviceDisconnectedEventHandler WifiDeviceDisconnectedAction
        {
            add { _WifiDeviceDisconnectedAction = (WifiDeviceDisconnectedEventHandler)EventHandler.Combine(_WifiDeviceDisconnectedAction, value); }
            remove { _WifiDeviceDisconnectedAction = (WifiDeviceDisconnectedEventHandler)EventHandler.Remove(_WifiDeviceDisconnectedAction, value); }
        }

        static WifiOperationStartedEventHandler _WifiOperationStartedAction;
        public static event WifiOperationStartedEventHandler WifiOperationStartedAction
        {
            add { _WifiOperationStartedAction = (WifiOperationStartedEventHandler)EventHandler.Combine(_WifiOperationStartedAction, value); }
            remove { _WifiOperationStartedAction = (WifiOperationStartedEventHandler)EventHandler.Remove(_WifiOperationStartedAction, value); }
        }

        static WifiOperationEndedEventHandler _WifiOperationEndedAction;
        public static event WifiOperationEndedEventHandler WifiOperationEndedAction
        {
            add { _WifiOperationEndedAction = (WifiOperationEndedEventHandler)EventHandler.Combine(_WifiOperationEndedAction, value); }
            remove { _WifiOperationEndedAction = (WifiOperationEndedEventHandler)EventHandler.Remove(_WifiOperationEndedAction, value); }
        }

        /// <summary>
        /// Built by the static initializer, so the constructor and its timer run once per
        /// application domain.
        /// </summary>
        static readonly WifiStatus instance = new WifiStatus();
        public static WifiStatus Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The file service sets this each time it refreshes its connection info, and this string
        /// is what connection-info subscribers receive.
        /// </summary>
        public string ConnectionInfoString { get; set; }
        public bool IsPCMovingBackup { get; set; }
        /// <summary>
        /// Guards _connectedDevices and _lastOperationTime; every method that reads or changes them
        /// holds it, except IsDeviceConnected, which relies on its caller to hold it.
        /// </summary>
        private Object _lockDevicesInfo = new Object();
        private List<WifiDeviceInformation> _connectedDevices = new List<WifiDeviceInformation>();
        private System.Timers.Timer _timer;
        /// <summary>
        /// Idle limit in seconds: the devices are dropped once this long has passed since the last
        /// recorded operation.
        /// </summary>
        private readonly int nMaxIntervalSeconds = 600;
        /// <summary>
        /// Timer period in seconds; it is multiplied by 1000 because System.Timers.Timer takes
        /// milliseconds, giving 300000.
        /// </summary>
        private readonly int nMaxTimerIntervalSeconds = 300;
        /// <summary>
        /// This starts at construction time, so devices can be dropped after ten idle minutes even
        /// when no operation was ever recorded.
        /// </summary>
        private DateTime _lastOperationTime = DateTime.Now;
        private WifiStatus()
        {
            CreateTimer();
        }

        #region Event Raisers
        public void OnWifiConnectionInfoModified()
        {
            if (WifiStatus._WifiConnectionInfoChangeAction != null)
            {
                WifiStatus._WifiConnectionInfoChangeAction(this, new WifiConnectionInfoEventArgs(this.ConnectionInfoString));
            }
        }

        public void OnDeviceConnected(string deviceId, string deviceModelName)
        {
            // The event is raised after the lock is released, so other threads aren't held up
            // while handlers run; this flag carries the decision out of the lock.
            bool isNeedFire = false;
            lock (_lockDevicesInfo)
            {
                // A repeated connect for a pair already in the list changes nothing and raises no
                // event.
                if (!IsDeviceConnected(deviceId, deviceModelName))
                {
                    isNeedFire = true;
                    _connectedDevices.Add(new WifiDeviceInformation
                    {
                        Id = deviceId,
                        ModelName = deviceModelName,
                        DeviceState = WifiDeviceState.StateIsConnnected
                    });
                }
            }

            if (isNeedFire && WifiStatus._WifiDeviceConnectedAction != null)
            {
                WifiStatus._WifiDeviceConnectedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName));
            }
        }

        public void OnDeviceDisconnected(string deviceId, string deviceModelName)
        {
            lock (_lockDevicesInfo)
            {
                // Only the first matching record is removed, then the loop stops.
                for (int i = 0; i < _connectedDevices.Count; ++i)
                {
                    if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        _connectedDevices.RemoveAt(i);
                        break;
                    }
                }
            }

            // The event is raised even when no matching record was found.
            if (WifiStatus._WifiDeviceDisconnectedAction != null)
            {
                WifiStatus._WifiDeviceDisconnectedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName));
            }
        }

        public void OnBackupStarted(string deviceId, string deviceModelName)
        {
            // SetDeviceState registers an unknown device first, so a start can raise a connected
            // event before the operation-started event.
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsBackingUp);

            if (WifiStatus._WifiOperationStartedAction != null)
            {
                WifiStatus._WifiOperationStartedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationBackup));
            }
        }

        public void OnBackupEnded(string deviceId, string deviceModelName)
        {
            // Ending any operation returns the record to the connected state instead of removing
            // it.
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);

            if (WifiStatus._WifiOperationEndedAction != null)
            {
                WifiStatus._WifiOperationEndedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationBackup));
            }
        }

        public void OnRestoreStarted(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsRestoring);

            if (WifiStatus._WifiOperationStartedAction != null)
            {
                WifiStatus._WifiOperationStartedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRestore));
            }
        }

        public void OnRestoreEnded(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);

            if (WifiStatus._WifiOperationEndedAction != null)
            {
                WifiStatus._WifiOperationEndedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRestore));
            }
        }

        public void OnRemoveBackupStarted(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsRemoving);

            if (WifiStatus._WifiOperationStartedAction != null)
            {
                WifiStatus._WifiOperationStartedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRemoveBackup));
            }
        }

        public void OnRemoveBackupEnded(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);

            if (WifiStatus._WifiOperationEndedAction != null)
            {
                WifiStatus._WifiOperationEndedAction(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRemoveBackup));
            }
        }
        #endregion

        public List<WifiDeviceInformation> GetConnectedDevices()
        {
            List<WifiDeviceInformation> connectedDevices;
            lock (_lockDevicesInfo)
            {
                // Only the field read is locked; the caller receives the list object itself, not a
                // copy, so it sees later additions and removals.
                connectedDevices = _connectedDevices;
            }

            return connectedDevices;
        }

        public WifiDeviceState GetDeviceState(string deviceId, string deviceModelName)
        {
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; ++i)
                {
                    if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        return _connectedDevices[i].DeviceState;
                    }
                }
            }

            // A pair not in the list, including one removed by the idle timer, is reported as
            // disconnected.
            return WifiDeviceState.StateIsDisconnected;
        }

        private void SetDeviceState(string deviceId, string deviceModelName, WifiDeviceState state)
        {
            // This call comes before this method takes the lock, so any connected event it raises
            // runs with no lock held; afterwards the pair is in the list for the loop to find,
            // unless another thread removes it in between.
            OnDeviceConnected(deviceId, deviceModelName);
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; ++i)
                {
                    if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        // Assigning through the list indexer compiles only because
                        // WifiDeviceInformation is a reference type, so the record in the list is
                        // changed in place.
                        _connectedDevices[i].DeviceState = state;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the list without locking, so it must be called with _lockDevicesInfo held, as
        /// OnDeviceConnected does.
        /// </summary>
        private bool IsDeviceConnected(string deviceId, string deviceModelName)
        {
            bool ret = false;
            for (int i = 0; i < _connectedDevices.Count; ++i)
            {
                if (deviceId == _connectedDevices[i].Id && deviceModelName == _connectedDevices[i].ModelName)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        void CreateTimer()
        {
            try
            {
                if (_timer == null)
                {
                    _timer = new System.Timers.Timer(nMaxTimerIntervalSeconds * 1000);
                    // With AutoReset, Elapsed fires every period until StopTimer, on a thread-pool
                    // thread rather than the caller's thread.
                    _timer.AutoReset = true;
                    _timer.Elapsed += new ElapsedEventHandler(TimeAction);
                    _timer.Start();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// The timer isn't recreated after this, because CreateTimer runs only from the private
        /// constructor of the single instance, so no further idle sweeps happen.
        /// </summary>
        public void StopWorking()
        {
            this.StopTimer();
        }

        void StopTimer()
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        void TimeAction(object sender, ElapsedEventArgs e)
        {
            try
            {
                lock(_lockDevicesInfo)
                {
                    if(_connectedDevices.Count == 0)
                    {
                        return;
                    }

                    // Worked example: with the last operation at 100 s, the ticks at 300 s and 600
                    // s find 200 and 500 idle seconds and return, and the tick at 900 s finds 800
                    // and clears the list. Idle devices therefore go between 600 and 900 s after
                    // their last operation.
                    if ((DateTime.Now - _lastOperationTime).TotalSeconds < nMaxIntervalSeconds)
                    {
                        return;
                    }

                    // Disconnect events here are raised while the lock is held, unlike in
                    // OnDeviceDisconnected, one for each listed device before the list is cleared.
                    if (WifiStatus._WifiDeviceDisconnectedAction != null)
                    {
                        for (int i = 0; i < _connectedDevices.Count; ++i)
                        {
                            WifiStatus._WifiDeviceDisconnectedAction(this, new WifiDeviceEventArgs(_connectedDevices[i].Id, _connectedDevices[i].ModelName));
                        }
                    }
                    _connectedDevices.Clear();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        /// <summary>
        /// Callers record activity here to hold off the idle sweep, and the lock orders this write
        /// with the read in TimeAction.
        /// </summary>
        public void UpdateDeviceOperationTime()
        {
            try
            {
                lock (_lockDevicesInfo)
                {
                    _lastOperationTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
