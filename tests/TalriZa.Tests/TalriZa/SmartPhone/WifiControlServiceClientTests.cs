using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Threading;
using NBWcfRestLib.Files;
using Xunit;
using AppWifiClient = TalriZa.NBWifiService.WifiControlServiceClient;
using AppWifiCallback = TalriZa.NBWifiService.IWifiControlServiceCallback;
using AppWifiContract = TalriZa.NBWifiService.IWifiControlService;
using AppWifiDeviceState = TalriZa.NBWifiService.WifiDeviceState;
using AppWifiOperationType = TalriZa.NBWifiService.WifiDeviceOperationType;
using LocalPort = TalriZa.Tests.NBService.LocalPort;
using ServiceWifiContract = NBWcfRestLib.WifiControl.IWifiControlService;
using ServiceWifiControl = NBWcfRestLib.WifiControl.WifiControlService;

namespace TalriZa.Tests.TalriZa.SmartPhone
{
    /// <summary>
    /// The phone backup page's client of the background service's Wi-Fi control service: the
    /// application's own WCF client and callback contract, with the endpoint of its App.config,
    /// against the service of 011 hosted as NBService hosts it.
    /// </summary>
    [Collection("WifiService")]
    public class WifiControlServiceClientTests
    {
        private class Callback : AppWifiCallback
        {
            public readonly List<string> Connected = new List<string>();

            public void WifiDeviceConnected(string deviceId, string deviceModelName)
            {
                lock (Connected)
                {
                    Connected.Add(deviceId + "/" + deviceModelName);
                }
            }

            public void WifiDeviceDisconnected(string deviceId, string deviceModelName) { }
            public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, AppWifiOperationType operationType) { }
            public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, AppWifiOperationType operationType) { }
            public void WifiConnectionInfoStringModified(string newConnectionInfoString) { }
        }

        [Fact]
        public void AppClientSetsTargetAndLearnsOfConnectedPhone()
        {
            // The client endpoint as the application's App.config names it; only the port is a
            // free one, so that a background service running on this machine is not disturbed.
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TalriZa.exe.config") },
                ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(config);
            string contractName = ContractDescription.GetContract(typeof(AppWifiContract)).ConfigurationName;
            ChannelEndpointElement endpoint = serviceModel.Client.Endpoints.Cast<ChannelEndpointElement>().Single(e => e.Contract == contractName);
            Assert.Equal(new Uri("net.tcp://127.0.0.1:8732/NBService/WifiControlService"), endpoint.Address);
            NetTcpBinding binding = new NetTcpBinding();
            serviceModel.Bindings.NetTcpBinding.Bindings[endpoint.BindingConfiguration].ApplyConfiguration(binding);
            Assert.Equal(SecurityMode.None, binding.Security.Mode);
            string address = new UriBuilder(endpoint.Address) { Port = LocalPort.Free() }.Uri.ToString();

            int filePort = LocalPort.Free();
            FileTransferService fileService = new FileTransferService(filePort);
            fileService.Start();
            ServiceHost host = new ServiceHost(typeof(ServiceWifiControl));
            host.AddServiceEndpoint(typeof(ServiceWifiContract), new NetTcpBinding(SecurityMode.None), address);
            host.Open();

            Callback callback = new Callback();
            AppWifiClient client = new AppWifiClient(new InstanceContext(callback), binding, new EndpointAddress(address));
            string target = Path.Combine(Path.GetTempPath(), "wifitarget-" + Guid.NewGuid().ToString("N"));
            try
            {
                client.SetTargetPath(target);
                Assert.Equal(target, client.GetTargetPath());
                Assert.Contains("\"ServicePort\":" + filePort, client.GetConnnectionString());

                string device = "phone-" + Guid.NewGuid().ToString("N");
                WebClient phone = new WebClient();
                phone.Proxy = null;
                phone.UploadString("http://127.0.0.1:" + filePort + "/set_connection_state",
                    "{\"device_name\":\"" + device + "\",\"device_model\":\"m1\",\"device_state\":3}");

                Assert.True(SpinWait.SpinUntil(() => { lock (callback.Connected) { return callback.Connected.Contains(device + "/m1"); } }, TimeSpan.FromSeconds(10)));
                Assert.Contains(client.GetConnectedDevices(), d => d.device_name == device && d.device_model == "m1" && d.device_state == AppWifiDeviceState.StateIsConnnected);
            }
            finally
            {
                client.Abort();
                host.Abort();
                fileService.Close();
                if (Directory.Exists(target))
                {
                    Directory.Delete(target, true);
                }
            }
        }
    }
}
