using System;
using Microsoft.Win32;
using TalriZa.GlobalOptions.ViewModels;
using TalriZa.LiveUpdate;
using Xunit;

namespace TalriZa.Tests.TalriZa.GlobalOptions
{
    /// <summary>
    /// The Live Update tab of the options window; the user's option in the registry is put back
    /// after the test.
    /// </summary>
    [Collection("LiveUpdate")]
    public class PageLiveUpdateViewModeTests : IDisposable
    {
        private const string Key = @"SOFTWARE\Ellemex\Ellemex TalriZa";
        private readonly object savedOption;

        public PageLiveUpdateViewModeTests()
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

        [Fact]
        public void ChoiceSavedByTheTabIsTheOptionTheUpdaterReads()
        {
            PageLiveUpdateViewMode page = new PageLiveUpdateViewMode();
            page.IsDefineWhenToDownload = true;
            // The radio button that was checked before reports false: that changes nothing.
            page.IsManually = false;
            Assert.True(page.SaveData());

            Assert.Equal(LiveUpdateOption.DefineWhenToDownload, LiveUpdateManager.Instance.GetUserOption());
            PageLiveUpdateViewMode reopened = new PageLiveUpdateViewMode();
            Assert.True(reopened.IsDefineWhenToDownload);
            Assert.False(reopened.IsAutomatically || reopened.IsDefineWhenToInstall || reopened.IsManually);
        }
    }
}
