/*
 * Gathers the network share paths of UPnP devices reported by the engine into an observable
 * collection and notifies listeners through events. Each time the engine reports a device,
 * NBEngine_UPnPDeviceFound reads the engine's device list and takes only its last entry. It builds
 * a UNC path for each of that device's shares, appends the shares not yet collected, and raises
 * UPnPDeviceFound with the count it added. A tick handler counts ticks in UPnPScanTime and calls
 * StopUPnPScanning once the count reaches UPNP_SCAN_TIME. COM collections fetched from the engine
 * are released after use.
 */
using System;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using NBEngineLib;

namespace TalriZa.Common
{
    /// <summary>
    /// This Class is responsible for receiving Network devices information.
    /// This Scenario functionality is implemented on generic "Sink" technology.
    /// </summary>
    public partial class UPnPScanner
    {
        #region Member Variables
        /// <summary>
        /// Raised with the number of share entries newly added by one device report; never raised
        /// with zero.
        /// </summary>
        public delegate void UPnPDeviceFoundHandler(int nDeviceCount);
        public event UPnPDeviceFoundHandler UPnPDeviceFound;
        public delegate void UPnPScanFinishHandler();
        public event UPnPScanFinishHandler UPnPScanFinish;
        /// <summary>
        /// Tick count at which UPnPScanTimer_Tick stops the scan.
        /// </summary>
        const int UPNP_SCAN_TIME = 15;

        /// <summary>
        /// Duplicate checks compare against the Path of the entries held here, so replacing the
        /// collection through the setter changes what counts as already found.
        /// </summary>
        private ObservableCollection<UPnPDeviceInfo> collectionUPnPDevices = new ObservableCollection<UPnPDeviceInfo>();
        private bool isUPnPScanRunning;
        DispatcherTimer UPnPScanTimer = new DispatcherTimer();
        private int UPnPScanTime;
        #endregion Member Variables

        #region Public Methods
        public UPnPScanner()
        {
        }
        #endregion Public Methods

        #region Internal Methods

        #region Properties
        public ObservableCollection<UPnPDeviceInfo> CollectionUPnPDevices
        {
            get
            {
                return collectionUPnPDevices;
            }
            set
            {
                collectionUPnPDevices = value;
            }
        }

        public bool IsUPnPScanRunning
        {
            get
            {
                return isUPnPScanRunning;
            }
            set
            {
                isUPnPScanRunning = value;
            }
        }
        #endregion Properties
        #endregion Internal Methods

        #region Implementation of IBNRSink events
        private void UPnPScanTimer_Tick(object sender, EventArgs e)
        {
            // Stopping happens on the tick where the count equals UPNP_SCAN_TIME exactly.
            UPnPScanTime++;
            // => 15 seconds UPnP Scan time
            if (UPnPScanTime == UPNP_SCAN_TIME)
            {
                StopUPnPScanning();
            }
        }

        public void NBEngine_UPnPDeviceFound()
        {
            INBCollection myIUPnPDevices = App.NBEngine.GetUPnPDevicesInfo() as INBCollection;
            int nLen = (int)myIUPnPDevices.GetCount();
            // An empty device list adds nothing and raises no event, but the list is still
            // released below.
            if (nLen > 0)
            {
                // Only the last device, at index nLen - 1, is read on each report.
                IUPnPDevice retIUPnPDevice = myIUPnPDevices.At((ulong)nLen - 1) as IUPnPDevice;
                string strfriendlyname = retIUPnPDevice.GetFriendlyName() as string;
                string strip = retIUPnPDevice.GetIP() as string;
                INBCollection MyColl = retIUPnPDevice.GetSharePaths() as INBCollection;
                int Add = 0;
                for (int i = 0; i < (int)MyColl.GetCount(); i++)
                {
                    string sharepath = MyColl.At((ulong)i) as string;
                    // Example: IP "host" and share "Public" give the path \\host\Public, which is
                    // matched against existing entries.
                    string fullPath = "\\\\" + strip + "\\" + sharepath;
                    bool isAlreadyPresent = false;
                    // A linear search: a share counts as present only when some collected Path
                    // equals fullPath exactly, with case-sensitive comparison.
                    for (int j = 0; j < collectionUPnPDevices.Count; j++)
                    {
                        string Connectedpath = collectionUPnPDevices[j].Path;
                        if (Connectedpath == fullPath)
                        {
                            isAlreadyPresent = true;
                            break;
                        }
                    }
                    if (!isAlreadyPresent)
                    {
                        // The entry stores the IP, the friendly name and the bare share name, not
                        // fullPath.
                        collectionUPnPDevices.Add(new UPnPDeviceInfo(strip, strfriendlyname, sharepath));
                        Add++;
                    }
                }
                if (UPnPDeviceFound != null)
                {
                    if(Add > 0)
                        UPnPDeviceFound(Add);
                }
                // The share collection is released only inside the branch where it was fetched.
                UtilityFunctions.DisposeCOMObject(MyColl);
                MyColl = null;
            }
            UtilityFunctions.DisposeCOMObject(myIUPnPDevices);
            myIUPnPDevices = null;
        }
        #endregion Implementation of IBNRSink events
    }
}
