using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using NBFileWatcher;
using TalriZa.Tests.NBService;
using Xunit;

namespace TalriZa.Tests.NBFileWatcher
{
    public class FSWatcherServiceTests
    {
        private class Callback : IFSWatcherServiceCallback
        {
            public readonly List<string> Added = new List<string>();

            public void FileAdded(string filePath)
            {
                lock (Added)
                {
                    Added.Add(filePath);
                }
            }

            public void FileRenamed(string srcFileName, string targetFileName) { }
            public void FileRemoved(string filePath) { }
            public void FileModified(string filePath, int nChangeType) { }
        }

        [Fact]
        public void SubscriberIsToldOfCreatedFileAndChangeIsRecorded()
        {
            // Hosted as NBService hosts it: the watcher runs, and the service has the net.tcp
            // duplex binding of NBService.exe.config.
            string address = "net.tcp://127.0.0.1:" + LocalPort.Free() + "/NBService/FSWatcherService";
            ServiceHost host = new ServiceHost(typeof(FSWatcherService));
            host.AddServiceEndpoint(typeof(IFSWatcherService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            FSWatcher.Instance.StartWatching();

            Callback callback = new Callback();
            DuplexChannelFactory<IFSWatcherService> factory = new DuplexChannelFactory<IFSWatcherService>(
                new InstanceContext(callback), new NetTcpBinding(SecurityMode.None), address);
            // A user's folder: the watcher leaves out the temp folder and its own current folder.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "FSWatcherServiceTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                IFSWatcherService client = factory.CreateChannel();
                DateTime before = DateTime.Now.AddMinutes(-1);
                // The first call opens the session, whose service instance subscribes to the watcher.
                client.IsModified(folder, before);

                string file = Path.Combine(folder, "new.txt");
                File.WriteAllText(file, "x");

                // The whole machine is watched, so other files may be reported as well.
                Assert.True(SpinWait.SpinUntil(() => { lock (callback.Added) { return callback.Added.Contains(file); } }, TimeSpan.FromSeconds(30)));
                Assert.True(global::NBFSChangeRecord.FSChangeRecord.Instance.IsFileChanged(file, before));
            }
            finally
            {
                factory.Abort();
                host.Abort();
                Directory.Delete(folder, true);
            }
        }
    }
}
