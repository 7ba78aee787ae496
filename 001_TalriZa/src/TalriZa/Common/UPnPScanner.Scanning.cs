using System;

namespace TalriZa.Common
{
    /// <summary>
    /// Start and stop of a scan: for UPNP_SCAN_TIME ticks of one second the scanner reads the
    /// engine's list of UPnP devices (NBEngine_UPnPDeviceFound) and adds the new shares; then the
    /// scan stops and UPnPScanFinish is raised.
    /// </summary>
    public partial class UPnPScanner
    {
        /// <summary>
        /// Starts a new scan with an empty device list, so every share found is reported again.
        /// </summary>
        public void StartUPnPScanning()
        {
            UPnPScanTimer.Stop();
            UPnPScanTimer.Tick -= UPnPScanTimer_ReadDevices;
            UPnPScanTimer.Tick -= UPnPScanTimer_Tick;
            collectionUPnPDevices.Clear();
            UPnPScanTime = 0;
            UPnPScanTimer.Interval = TimeSpan.FromSeconds(1);
            UPnPScanTimer.Tick += UPnPScanTimer_ReadDevices;
            UPnPScanTimer.Tick += UPnPScanTimer_Tick;
            IsUPnPScanRunning = true;
            UPnPScanTimer.Start();
        }

        /// <summary>
        /// Stops a running scan and raises UPnPScanFinish; does nothing when no scan runs.
        /// </summary>
        public void StopUPnPScanning()
        {
            UPnPScanTimer.Stop();
            UPnPScanTimer.Tick -= UPnPScanTimer_ReadDevices;
            UPnPScanTimer.Tick -= UPnPScanTimer_Tick;
            if (!IsUPnPScanRunning)
            {
                return;
            }
            IsUPnPScanRunning = false;
            if (UPnPScanFinish != null)
            {
                UPnPScanFinish();
            }
        }

        private void UPnPScanTimer_ReadDevices(object sender, EventArgs e)
        {
            NBEngine_UPnPDeviceFound();
        }
    }
}
