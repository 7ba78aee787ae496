using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using TalriZa.LiveUpdate;
using Xunit;

namespace TalriZa.Tests.LiveUpdate
{
    /// <summary>
    /// The jobs of LiveUpdateManager on the stand-in native service (stubs/NLiveUpdateService), which reads
    /// the update description named by NLIVEUPDATE_DESCRIPTION. Each test starts with no skipped version; the user's
    /// registry values are put back after it.
    /// </summary>
    [Collection("LiveUpdate")]
    public class LiveUpdateManagerTests : IDisposable
    {
        private const string Key = @"SOFTWARE\Ellemex\Ellemex TalriZa";
        private static readonly string[] ValueNames = { "LiveUpdateOption", "LiveUpdateSkippedVersion" };
        private readonly object[] savedValues;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string package;
        private readonly string marker;
        private static LiveUpdateManager Manager { get { return LiveUpdateManager.Instance; } }

        public LiveUpdateManagerTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                savedValues = ValueNames.Select(name => key.GetValue(name)).ToArray();
                key.DeleteValue("LiveUpdateSkippedVersion", false);
            }

            Directory.CreateDirectory(folder);
            package = Path.Combine(folder, "Setup" + Guid.NewGuid().ToString("N") + ".sh");
            marker = Path.Combine(folder, "launched");
            // Large enough for several progress reports; the shell stops reading at "exit".
            File.WriteAllText(package, "#!/bin/sh\necho launched > '" + marker + "'\nexit 0\n" + new string('#', 300000));
            string description = Path.Combine(folder, "update.txt");
            File.WriteAllText(description, "Product=TalriZa\nVersion=2.1.0\nPackage=" + package + "\nReleaseNotes=http://127.0.0.1/notes.html\n");
            Environment.SetEnvironmentVariable("NLIVEUPDATE_DESCRIPTION", description);
            Environment.SetEnvironmentVariable("NLIVEUPDATE_INSTALLED_VERSION", "2.0.9");
        }

        public void Dispose()
        {
            Manager.Destory();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                for (int i = 0; i < ValueNames.Length; i++)
                {
                    if (savedValues[i] == null)
                        key.DeleteValue(ValueNames[i], false);
                    else
                        key.SetValue(ValueNames[i], savedValues[i]);
                }
            }
            Directory.Delete(folder, true);
            // Where the stand-in downloads to.
            File.Delete(Path.Combine(Path.GetTempPath(), "NLiveUpdate", Path.GetFileName(package)));
        }

        /// <summary>Runs start and returns every state reported until one matching last.</summary>
        private static List<LiveUpdateProcess> Run(Action start, Func<LiveUpdateProcess, bool> last)
        {
            var seen = new List<LiveUpdateProcess>();
            var done = new ManualResetEventSlim();
            Action<LiveUpdateProcess> handler = p =>
            {
                lock (seen) seen.Add(new LiveUpdateProcess { State = p.State, IsSuccess = p.IsSuccess });
                if (last(p)) done.Set();
            };
            Manager.LiveUpdateState += handler;
            try
            {
                start();
                Assert.True(done.Wait(10000), "no final state");
            }
            finally
            {
                Manager.LiveUpdateState -= handler;
            }
            lock (seen) return seen.ToList();
        }

        private static LiveUpdateProcess Check()
        {
            return Run(() => Manager.StartCheck(false),
                p => p.State == enumLiveUpdateProcessState.StateCheckLiveUpdate || !p.IsSuccess).Last();
        }

        private static LiveUpdateProcess Download(Action<LiveUpdateProcess> onReport = null)
        {
            return Run(Manager.Download, p =>
            {
                if (onReport != null) onReport(p);
                return p.State == enumLiveUpdateProcessState.StateDownloadEnd;
            }).Last();
        }

        [Fact]
        public void CheckFindsNewerVersion()
        {
            LiveUpdateProcess result = Check();

            Assert.Equal(enumLiveUpdateProcessState.StateCheckLiveUpdate, result.State);
            Assert.True(result.IsSuccess);
            LiveUpdateProduct product = Manager.LiveUpdateProduct;
            Assert.Equal("2.1.0", product.NewestVersion);
            Assert.Equal("2.0.9", product.CurrentVersion);
            Assert.Equal("http://127.0.0.1/notes.html", product.ReleaseNotesURL);
            Assert.Equal(new FileInfo(package).Length, product.PackageSize);
            Assert.False(product.IsSkipVersion);
        }

        [Fact]
        public void CheckReportsUpToDate()
        {
            Environment.SetEnvironmentVariable("NLIVEUPDATE_INSTALLED_VERSION", "2.1.0");

            LiveUpdateProcess result = Check();

            Assert.Equal(enumLiveUpdateProcessState.StateCheckLiveUpdate, result.State);
            Assert.False(result.IsSuccess);
            Assert.Null(Manager.LiveUpdateProduct);
        }

        [Fact]
        public void CheckWithoutNetworkAnswerReportsNetworkError()
        {
            Environment.SetEnvironmentVariable("NLIVEUPDATE_DESCRIPTION", Path.Combine(folder, "missing.txt"));

            List<LiveUpdateProcess> seen = Run(() => Manager.StartCheck(false), p => !p.IsSuccess);

            Assert.Equal(enumLiveUpdateProcessState.StateCheckNetwork, seen.Last().State);
            Assert.Null(Manager.LiveUpdateProduct);
        }

        [Fact]
        public void DownloadReportsProgressUntilDownloaded()
        {
            Check();
            int progressReports = 0;

            LiveUpdateProcess result = Download(p =>
            {
                if (p.State == enumLiveUpdateProcessState.StateDownloading && p.IsSuccess) progressReports++;
            });

            Assert.True(result.IsSuccess);
            Assert.True(progressReports > 1);
            Assert.Equal(100, Manager.LiveUpdateProduct.Progress);
            Assert.Equal(Manager.LiveUpdateProduct.PackageSize, Manager.LiveUpdateProduct.DownloadedSize);
        }

        [Fact]
        public void LaunchStartsDownloadedPackage()
        {
            Check();
            Download();

            LiveUpdateProcess result = Run(Manager.Launch, p => p.State == enumLiveUpdateProcessState.StateLaunchEnd).Last();

            Assert.True(result.IsSuccess);
            for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(50);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void CancelStopsDownload()
        {
            Check();

            LiveUpdateProcess result = Download(p =>
            {
                if (p.State == enumLiveUpdateProcessState.StateDownloading && p.IsSuccess) Manager.Cancel();
            });

            Assert.False(result.IsSuccess);
            Assert.True(Manager.LiveUpdateProduct.Progress < 100);
        }

        [Fact]
        public void SkippedVersionIsMarkedOnNextCheck()
        {
            Check();
            Assert.True(Manager.SkipThisVersion());

            Check();

            Assert.True(Manager.LiveUpdateProduct.IsSkipVersion);
        }

        [Fact]
        public void UserOptionIsStoredAndReadBack()
        {
            Manager.SetUserOption(LiveUpdateOption.DefineWhenToInstall);

            Assert.Equal(LiveUpdateOption.DefineWhenToInstall, Manager.GetUserOption());
        }
    }
}
