using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Threading;
using NBWcfRestLib;
using NBWcfRestLib.Files;
using NBWcfRestLib.WifiControl;
using Xunit;

namespace TalriZa.Tests.NBService
{
    [Collection("WifiService")]
    public class WifiControlServiceTests
    {
        private class Callback : IWifiServiceCallback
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
            public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType) { }
            public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType) { }
            public void WifiConnectionInfoStringModified(string newConnectionInfoString) { }
        }

        [Fact]
        public void ClientSetsTargetReadsStateAndIsToldOfConnectedPhone()
        {
            // Hosted as NBService hosts them: the Wi-Fi file service on its port, and the control
            // service with the net.tcp duplex binding of NBService.exe.config.
            int filePort = LocalPort.Free();
            FileTransferService fileService = new FileTransferService(filePort);
            fileService.Start();
            string address = "net.tcp://127.0.0.1:" + LocalPort.Free() + "/NBService/WifiControlService";
            ServiceHost host = new ServiceHost(typeof(WifiControlService));
            host.AddServiceEndpoint(typeof(IWifiControlService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();

            Callback callback = new Callback();
            DuplexChannelFactory<IWifiControlService> factory = new DuplexChannelFactory<IWifiControlService>(
                new InstanceContext(callback), new NetTcpBinding(SecurityMode.None), address);
            string target = Path.Combine(Path.GetTempPath(), "wifitarget-" + Guid.NewGuid().ToString("N"));
            try
            {
                IWifiControlService client = factory.CreateChannel();
                client.SetTargetPath(target);
                Assert.Equal(target, client.GetTargetPath());
                Assert.Contains("\"ServicePort\":" + filePort, client.GetConnnectionString());

                // A phone tells the file service that it is connected.
                string device = "phone-" + Guid.NewGuid().ToString("N");
                Assert.DoesNotContain(client.GetConnectedDevices(), d => d.Id == device);
                WebClient phone = new WebClient();
                phone.Proxy = null;
                phone.UploadString("http://127.0.0.1:" + filePort + "/set_connection_state",
                    "{\"device_name\":\"" + device + "\",\"device_model\":\"m1\",\"device_state\":3}");

                Assert.True(SpinWait.SpinUntil(() => { lock (callback.Connected) { return callback.Connected.Contains(device + "/m1"); } }, TimeSpan.FromSeconds(10)));
                Assert.Contains(client.GetConnectedDevices(), d => d.Id == device && d.DeviceState == WifiDeviceState.StateIsConnnected);
            }
            finally
            {
                factory.Abort();
                host.Abort();
                fileService.Close();
                Directory.Delete(target, true);
            }
        }
    }
}
