using System;
using System.ServiceProcess;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Collections.Generic;
using TalriZa.LiveUpdate;
using NBWcfRestLib;
using NBWcfRestLib.Files;
using NBWcfRestLib.WifiControl;
using NBFileWatcher;
using System.ServiceModel;

namespace NBService
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
		
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
		
		public static Settings Default {
			get {
				return defaultInstance;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("8231")]
		public int DefaultServicePort {
			get {
				return ((int)(this["DefaultServicePort"]));
			}
			set {
				this["DefaultServicePort"] = value;
			}
		}
	}

    public class NBService : ServiceBase
    {
        public AutoLiveUpdate liveUpdateProxy = new AutoLiveUpdate();

        public JobMigration jobMigration = new JobMigration();

        public const int MaxAvailablePort = 65535;

        private IContainer components = null;

        public NBService()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.ServiceName = "EllemexTalriZaBackgroundService";
        }

        protected override void OnStart(string[] args)
        {
            StartWifiService();

            liveUpdateProxy.Init();

            jobMigration.Start();
            try
            {
                StartNBAgent();

                WifiControlServiceAdapter.Instance.Start();

                FSWatcherAdapter.Instance.Start();
                FSWatcherAdapter.Instance.SetServiceEventLog(EventLog);

                FSWatcherServiceAdapter.Instance.Start();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        protected override void OnStop()
        {
            StopWifiService();

            liveUpdateProxy.Cancel();
            jobMigration.Cancel();
            try
            {
                WifiControlServiceAdapter.Instance.Stop();

                FSWatcherAdapter.Instance.Stop();

                FSWatcherServiceAdapter.Instance.Stop();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void StartNBAgent()
        {
            string activeUserName = TSControl.GetLoginUserName();
            if( string.IsNullOrEmpty(activeUserName) )
            {
                Trace.WriteLine("StartNBAgent, User don't login");
                return;
            }

            Trace.WriteLine("=====Start Launch NBAgent.exe");
            try
            {
                // Check if NBAgent is running
                try
                {
                    Process[] targetApplcations = Process.GetProcessesByName("NBAgent");
                    if (targetApplcations == null || targetApplcations.Length > 0)
                    {
                        Trace.WriteLine("=====NBAgent.exe already run");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }

                string workDir = AppDomain.CurrentDomain.BaseDirectory;
                workDir = workDir.Substring(0, workDir.LastIndexOf("\\", workDir.Length - 1));

                string exeFile = Path.Combine(workDir, "NBAgent.exe");
                Trace.WriteLine(exeFile);

                LiveUpdateManager.NTLaunchAsUser(workDir, exeFile, "");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void StartWifiService()
        {
            try
            {
                bool result = FileServiceAdapter.Instance.Start(Settings.Default.DefaultServicePort);
                if (!result)
                {
                    bool isPortAvailable = true;

                    List<int> portList = new List<int>();
                    IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
                    TcpConnectionInformation[] connections = properties.GetActiveTcpConnections();

                    for (int i = 0; i < connections.Length; i++)
                    {
                        int port = connections[i].LocalEndPoint.Port;
                        if (!portList.Contains(port))
                        {
                            portList.Add(port);
                        }

                        if (port == Settings.Default.DefaultServicePort)
                        {
                            isPortAvailable = false;
                        }
                    }

                    IPEndPoint[] listeners = properties.GetActiveTcpListeners();
                    for (int i = 0; i < listeners.Length; i++)
                    {
                        int port = listeners[i].Port;
                        if (!portList.Contains(port))
                        {
                            portList.Add(port);
                        }

                        if (port == Settings.Default.DefaultServicePort)
                        {
                            isPortAvailable = false;
                        }
                    }

                    if (!isPortAvailable)
                    {
                        int port = Settings.Default.DefaultServicePort;
                        port++;

                        for (; port < MaxAvailablePort; port++)
                        {
                            if (!portList.Contains(port))
                            {
                                break;
                            }
                        }

                        result = FileServiceAdapter.Instance.Start(port);
                        if (result)
                        {
                            Settings.Default.DefaultServicePort = port;
                            Settings.Default.Save();
                        }
                        if (EventLog != null)
                        {
                            EventLog.WriteEntry("Switch to another port because default port is used by other applications.");
                        }
                    }
                    else
                    {
                        if (EventLog != null)
                        {
                            EventLog.WriteEntry("Wifi Service could not be started.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void StopWifiService()
        {
            try
            {
                FileServiceAdapter.Instance.Stop();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }

    class FSWatcherAdapter
    {
        private static readonly FSWatcherAdapter instance = new FSWatcherAdapter();

        private FSWatcherAdapter() { }


        public static FSWatcherAdapter Instance
        {
            get { return instance; }
        }

        public bool Start()
        {
            NBFileWatcher.FSWatcher.Instance.StartWatching();
            Trace.WriteLine("File watcher started on the fixed drives");

            return true;
        }

        public void Stop()
        {
            NBFileWatcher.FSWatcher.Instance.StopWatching();
        }

        public void SetServiceEventLog(EventLog eventLog)
        {
            NBFileWatcher.FSWatcher.Instance.ServiceEventLog = eventLog;
        }
    }

    class FileServiceAdapter
    {
        private NBWcfRestLib.Files.FileTransferService FileService;
        private int ListeningPort;

        private static readonly FileServiceAdapter instance = new FileServiceAdapter();

        private FileServiceAdapter() { }


        public static FileServiceAdapter Instance
        {
            get { return instance; }
        }

        public bool Start(int port)
        {
            bool result = false;
            try
            {
                ListeningPort = port;
                if (FileService == null)
                {
                    FileService = new NBWcfRestLib.Files.FileTransferService(ListeningPort);
                }
                WindowsFirewallHelper.AddPort("BiuHTTP", ListeningPort, FirewallProtocol.tcp);
                FileService.Start();
                Trace.WriteLine("Wifi file service started on port " + ListeningPort);

                result = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                FileService = null;
            }


            return result;
        }

        public void Stop()
        {
            if (FileService != null)
            {
                FileService.Close();
            }

            WindowsFirewallHelper.DeletePort(ListeningPort, FirewallProtocol.tcp);
        }

        public ServiceConnectionInfo GetConnectionInfo()
        {
            if (FileService != null)
            {
                return FileService.ConnectionInfo;
            }
            return default(ServiceConnectionInfo);
        }

        public string GetConnectionInfoString()
        {
            if (FileService != null)
            {
                return FileService.ConnectionInfoJson;
            }
            return null;
        }
    }
}
