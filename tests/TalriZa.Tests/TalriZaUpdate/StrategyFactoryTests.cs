using System;
using Microsoft.Win32;
using TalriZa.LiveUpdate;
using TalriZaUpdate.Strategy;
using CallerUtility = TalriZaUpdate.Utility.Utility;
using StrategyFactory = TalriZaUpdate.Utility.StrategyFactory;
using Xunit;

namespace TalriZa.Tests.TalriZaUpdate
{
    /// <summary>
    /// The updater's command line picks its strategy as MainWindow(args) does; for the background caller
    /// the user's live-update option decides. The user's stored option is put back after each test.
    /// </summary>
    [Collection("LiveUpdate")]
    public class StrategyFactoryTests : IDisposable
    {
        private const string Key = @"SOFTWARE\Ellemex\Ellemex TalriZa";
        private readonly object savedOption;

        public StrategyFactoryTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                savedOption = key.GetValue("LiveUpdateOption");
            }
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                if (savedOption == null)
                    key.DeleteValue("LiveUpdateOption", false);
                else
                    key.SetValue("LiveUpdateOption", savedOption);
            }
        }

        private static Type StrategyFor(string argument)
        {
            return StrategyFactory.CreateLiveUpdateStrategy(CallerUtility.GetApplicationCallerParamter(new[] { argument })).GetType();
        }

        [Theory]
        [InlineData("Caller:TalriZa", typeof(UserControlNoLaunchRemindStrategy))]
        [InlineData("Caller:Setup", typeof(FullCustomerControlStrategy))]
        [InlineData("", typeof(FullCustomerControlStrategy))]
        public void CallerPicksStrategy(string argument, Type expected)
        {
            Assert.Equal(expected, StrategyFor(argument));
        }

        [Theory]
        [InlineData(LiveUpdateOption.Automatically, typeof(FullCustomerControlStrategy))]
        [InlineData(LiveUpdateOption.DefineWhenToDownload, typeof(OnlyCheckForUpdateStrategy))]
        [InlineData(LiveUpdateOption.DefineWhenToInstall, typeof(AutoDownloadStrategy))]
        [InlineData(LiveUpdateOption.Manually, typeof(OnlyCheckForUpdateStrategy))]
        [InlineData(LiveUpdateOption.Never, typeof(NullUpdateStrategy))]
        public void BackgroundCallerFollowsUserOption(LiveUpdateOption option, Type expected)
        {
            LiveUpdateManager.Instance.SetUserOption(option);

            Assert.Equal(expected, StrategyFor("Caller:Background"));
        }
    }
}
