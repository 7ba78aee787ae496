using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.CloudAccess;
using Xunit;
using Plan = Ellemex.CloudAccess.CloudService.Pogoplug.PlanDataPairNames;

namespace TalriZa.Tests.CloudAccess
{
    public class PogoplugTests : IDisposable
    {
        private const string Host = "http://127.0.0.1/";
        private const string Ann = "[account ann@example.com]\nNB_PAIRS_TYPE_EMAIL=ann@example.com\nNB_PAIRS_TYPE_PASSWORD=secret1\n" +
                                   "NB_PAIRS_TYPE_FIRST_NAME=Ann\nNB_PAIRS_TYPE_LAST_NAME=Lee\nNB_PASIRS_TYPE_USED_SPACE=1024\n";
        private const string AnnTerms = "[terms ann@example.com]\n";
        private const string AnnFiles = "[file ann@example.com]\nNB_PAIRS_TYPE_NAME=a.nbk\nNB_PAIRS_TYPE_PATH=/Backups/a.nbk\nNB_PAIRS_TYPE_SIZE=2048\n" +
                                        "[file ann@example.com]\nNB_PAIRS_TYPE_NAME=Old\nNB_PAIRS_TYPE_PATH=/Backups/Old\nNB_PAIRS_TYPE_FOLDER=1\n" +
                                        "[file ann@example.com]\nNB_PAIRS_TYPE_NAME=b.nbk\nNB_PAIRS_TYPE_PATH=/Backups/Old/b.nbk\n" +
                                        "[file bob@example.com]\nNB_PAIRS_TYPE_NAME=c.nbk\nNB_PAIRS_TYPE_PATH=/Backups/c.nbk\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CloudAccess" + Guid.NewGuid().ToString("N"));

        public PogoplugTests()
        {
            Directory.CreateDirectory(_folder);
            // Register and QueryPlans read the country and currency of the UI culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private ICloudService Service(string state)
        {
            if (state != null)
            {
                File.WriteAllText(Path.Combine(_folder, "NBOnlineService.txt"), state);
            }
            return CloudService.CreateCloudService(CloudService.Type.Pogoplug, Host, _folder);
        }

        [Fact]
        public void Register_SignsInTheNewAccount()
        {
            ICloudAccount account = Service(null).Register("bob@example.com", "secret2");

            Assert.Equal("bob@example.com", account.Name);
            Assert.True(account.IsSignedIn);
            Assert.False(string.IsNullOrEmpty(account.SessionID));
            Assert.Equal(Host, account.WebClientUrl);
            Assert.NotNull(Service(null).Login("bob@example.com", "secret2"));
        }

        [Fact]
        public void Login_ReadsTheAccountDetails()
        {
            ICloudAccount account = Service(Ann + AnnTerms).Login("ann@example.com", "secret1");

            Assert.Equal("Ann Lee", account.Name);
            Assert.Equal(1024, account.UsedSpace);
            Assert.True(account.IsSignedIn);
        }

        [Fact]
        public void Login_RefusesAWrongPassword()
        {
            ICloudService cloud = Service(Ann + AnnTerms);

            Assert.Null(cloud.Login("ann@example.com", "secret2"));
            Assert.Equal(ErrorCode.Unkown, cloud.LastErrorCode);
            Assert.False(string.IsNullOrEmpty(cloud.LastError));
        }

        [Fact]
        public void Login_AsksForTheTermsUntilTheyAreAccepted()
        {
            ICloudService cloud = Service(Ann);

            Assert.Null(cloud.Login("ann@example.com", "secret1"));
            Assert.Equal(ErrorCode.NeedTermsPolicy, cloud.LastErrorCode);
            Assert.NotNull(cloud.Login("ann@example.com", "secret1", true));
            Assert.NotNull(Service(null).Login("ann@example.com", "secret1"));
        }

        [Fact]
        public void Refresh_UpdatesTheSignedInAccount()
        {
            ICloudService cloud = Service(Ann + AnnTerms);
            ICloudAccount account = cloud.Login("ann@example.com", "secret1");
            Service(Ann.Replace("=1024", "=4096") + AnnTerms);

            Assert.Same(account, cloud.Refresh());
            Assert.Equal(4096, account.UsedSpace);
        }

        [Fact]
        public void QueryPlans_ListsThePlansInTheCurrencyOfTheUICulture()
        {
            ICloudService cloud = Service("[plan USD]\n" + (int)Plan.POGOPLUG_PLAN_DATAPAIR_NAME + "=Basic\n" +
                                          (int)Plan.POGOPLUG_PLAN_DATAPAIR_CAPACITY + "=5368709120\n" +
                                          (int)Plan.POGOPLUG_PLAN_DATAPAIR_IS_PAID_PLAN + "=true\n" +
                                          (int)Plan.POGOPLUG_PLAN_DATAPAIR_MONTH_PRICE_DESC + "=10\n" +
                                          (int)Plan.POGOPLUG_PLAN_DATAPAIR_YEAR_PRICE_DESC + "=100\n" +
                                          "[plan EUR]\n" + (int)Plan.POGOPLUG_PLAN_DATAPAIR_NAME + "=Basis\n");

            ICloudPlan plan = Assert.Single(cloud.QueryPlans());
            Assert.Equal("Basic", plan.Name);
            Assert.Equal("5GB", plan.CapacityDescription);
            Assert.False(plan.IsFree);
            Assert.Equal("20", plan.SavePrice);
        }

        [Fact]
        public void QueryPlans_TakesTheCurrencyOfANeutralUICulture()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            ICloudService cloud = Service("[plan USD]\n" + (int)Plan.POGOPLUG_PLAN_DATAPAIR_NAME + "=Basic\n" +
                                          "[plan EUR]\n" + (int)Plan.POGOPLUG_PLAN_DATAPAIR_NAME + "=Basis\n");

            Assert.Equal("Basic", Assert.Single(cloud.QueryPlans()).Name);
        }

        [Fact]
        public void QueryFileInfos_ListsTheEntriesOfAFolder()
        {
            ICloudService cloud = Service(Ann + AnnTerms + AnnFiles);
            cloud.Login("ann@example.com", "secret1");

            Assert.Equal(new[] { "a.nbk", "Old" }, cloud.QueryFileInfos("/Backups", CloudFileAttributes.File | CloudFileAttributes.Directory).Select(file => file.Name));
            ICloudFileInfo folder = Assert.Single(cloud.QueryFileInfos("/Backups", CloudFileAttributes.Directory));
            Assert.Equal("/Backups/Old", folder.FullPath);
            Assert.Equal(CloudFileAttributes.Directory, folder.Attributes);
            Assert.Equal(2048, cloud.QueryFileInfos("/Backups", CloudFileAttributes.File).Single().Size);
        }

        [Fact]
        public void DeleteFile_RemovesTheFile()
        {
            ICloudService cloud = Service(Ann + AnnTerms + AnnFiles);
            cloud.Login("ann@example.com", "secret1");

            Assert.True(cloud.DeleteFile("/Backups/a.nbk"));
            Assert.Equal(new[] { "Old" }, cloud.QueryFileInfos("/Backups", CloudFileAttributes.File | CloudFileAttributes.Directory).Select(file => file.Name));
            Assert.False(cloud.DeleteFile("/Backups/a.nbk"));
        }

        [Fact]
        public void Logout_EndsTheSession()
        {
            ICloudService cloud = Service(Ann + AnnTerms + AnnFiles);
            cloud.Login("ann@example.com", "secret1");

            Assert.True(cloud.Logout());
            Assert.Null(cloud.Refresh());
            Assert.Empty(cloud.QueryFileInfos("/Backups", CloudFileAttributes.File | CloudFileAttributes.Directory));
        }
    }
}
