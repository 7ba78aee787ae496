using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.CloudAccess;
using Xunit;
using CloudSetting = TalriZa.ViewModels.CloudSetting;

namespace TalriZa.Tests.TalriZa.Cloud
{
    /// <summary>
    /// The cloud account the application keeps between runs (CloudSetting.js): what the cached
    /// subscription is judged by stays, the password does not, and nothing kept is signed in.
    /// </summary>
    public class CloudSettingTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public CloudSettingTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void KeptAccountHoldsPlanAndDatesButNoPasswordAndIsNotSignedIn()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            ICloudService cloud = CloudService.CreateCloudService(CloudService.Type.Pogoplug, "http://127.0.0.1/", folder);
            ICloudAccount account = cloud.Register("ann@example.com", "secret1");
            Assert.True(account.IsSignedIn);
            string file = Path.Combine(folder, "CloudSetting.js");

            Assert.True(new CloudSetting { MyAccount = account, MyPlans = cloud.QueryPlans() }.Save(file));
            var kept = CloudSetting.LoadFromJson(file);

            Assert.Equal(account.Email, kept.MyAccount.Email);
            Assert.Equal(account.PlanFeature, kept.MyAccount.PlanFeature);
            Assert.Equal(account.ExpireDateTime, kept.MyAccount.ExpireDateTime);
            Assert.Equal(account.LastSignedDateTime, kept.MyAccount.LastSignedDateTime);
            Assert.Null(kept.MyAccount.Password);
            Assert.Null(kept.MyAccount.SessionID);
            Assert.False(kept.MyAccount.IsSignedIn);
            Assert.Equal(cloud.QueryPlans().Select(plan => plan.ID), kept.MyPlans.Select(plan => plan.ID));
        }

        [Fact]
        public void MissingOrForeignFileKeepsNoAccount()
        {
            string file = Path.Combine(folder, "CloudSetting.js");
            Assert.Null(CloudSetting.LoadFromJson(file));
            File.WriteAllText(file, "not a setting");
            Assert.Null(CloudSetting.LoadFromJson(file));
        }
    }
}
