using System;
using System.IO;
using Utilities;
using Xunit;

namespace TalriZa.Tests.Utilities
{
    public class AppSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AppSettings" + Guid.NewGuid().ToString("N"));

        private string FilePath
        {
            get { return Path.Combine(folder, "AppSettings.xml"); }
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SettingsOutliveTheProcessButCachedOnesDoNot()
        {
            DateTime lastCheck = new DateTime(2024, 2, 29, 13, 45, 10, DateTimeKind.Local);
            AppSettings settings = new AppSettings(FilePath);
            settings.SetSetting("LatestDateTimeToCheckUpgrade", lastCheck);
            settings.SetSetting("IsLaunchAtStartup", false);
            settings.SetCachedSetting("IsShutdownAutomatically", true);

            AppSettings reloaded = new AppSettings(FilePath);
            Assert.Equal(lastCheck, reloaded.GetDateTime("LatestDateTimeToCheckUpgrade", DateTime.MinValue));
            Assert.False(reloaded.GetBoolean("IsLaunchAtStartup", true));
            Assert.Equal(false, reloaded.GetCachedSetting("IsShutdownAutomatically", false));
            Assert.True(reloaded.GetBoolean("NeverSet", true));
        }

        [Fact]
        public void UnreadableFileOrValueGivesTheDefaultAndIsReplacedOnTheNextChange()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, "not xml");
            AppSettings settings = new AppSettings(FilePath);
            Assert.Equal(DateTime.MinValue, settings.GetDateTime("LatestDateTimeToCheckUpgrade", DateTime.MinValue));

            settings.SetSetting("IsLaunchAtStartup", "maybe");
            settings.SetSetting("IsFreemiumVersion", true);

            AppSettings reloaded = new AppSettings(FilePath);
            Assert.True(reloaded.GetBoolean("IsLaunchAtStartup", true));
            Assert.True(reloaded.IsFreemiumVersion);
        }
    }
}
