using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using ZennoRo;
using ZennoRo.Providers;
using ZennoRo.Shell;

namespace TalriZa.Tests.ZennoRo
{
    public class ExplorerBackEndTests : IDisposable
    {
        private readonly string _root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ze-" + Guid.NewGuid().ToString("N"));

        public ExplorerBackEndTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "sub", "deep"));
            Directory.CreateDirectory(Path.Combine(_root, ".hiddenDir"));
            File.WriteAllText(Path.Combine(_root, "a.jpg"), "a");
            File.WriteAllText(Path.Combine(_root, "b.txt"), "b");
            File.WriteAllText(Path.Combine(_root, "sub", "deep", "c.JPG"), "c");
            File.WriteAllText(Path.Combine(_root, ".hiddenDir", "d.jpg"), "d");
            File.SetAttributes(Path.Combine(_root, ".hiddenDir"), FileAttributes.Directory | FileAttributes.Hidden);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void CheckedFilesAreCollectedThroughTheExtensionFilter()
        {
            var checkedPaths = new List<string> { _root, Path.Combine(_root, "b.txt") };

            var jpgs = new FileExplorerHelper(checkedPaths, new List<string> { ".jpg" }).CollectPathFilePaths().ToList();
            Assert.Equal(new[] { "a.jpg", "c.JPG" }, jpgs.Select(Path.GetFileName).OrderBy(o => o));

            var all = new FileExplorerHelper(checkedPaths, null).CollectPathFilePaths().ToList();
            Assert.Equal(4, all.Count);

            var helper = new FileExplorerHelper(checkedPaths, null);
            var firstOnly = new List<string>();
            foreach (var file in helper.CollectPathFilePaths())
            {
                firstOnly.Add(file);
                helper.StopCollectPathAsync();
            }
            Assert.Single(firstOnly);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TaskQueuedAgainAfterStopAllRunsWithItsOwnResult(bool oldTaskEndsFirst)
        {
            var key = "zt-" + Guid.NewGuid().ToString("N");
            var release = new ManualResetEvent(false);
            TaskOrder.Instance.BeginInvoke(key, new Func<string>(() => { release.WaitOne(10000); return "old"; }));
            Assert.True(SpinWait.SpinUntil(() => TaskOrder.Instance.QueryStatus(key) == TaskStatus.Doing, 10000));

            TaskOrder.Instance.StopAll();
            if (oldTaskEndsFirst)
            {
                release.Set();
                Thread.Sleep(300);
            }
            TaskOrder.Instance.BeginInvoke(key, new Func<string>(() => "new"));
            release.Set();

            Assert.True(SpinWait.SpinUntil(() => TaskOrder.Instance.QueryStatus(key) == TaskStatus.Done, 10000));
            Assert.Equal("new", TaskOrder.Instance.QueryResult(key));
        }

        [Fact]
        public void ShellTreeHoldsComputerDrivesAndLibraryFolders()
        {
            var desktopItems = new DataSourceShell().GetSubItems();
            var computer = desktopItems.Single(o => o.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}");
            var libraries = desktopItems.Single(o => o.ParsingName == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}");
            Assert.Contains(desktopItems, o => o.ParsingName == Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

            var drives = computer.GetSubItems();
            Assert.Equal(DriveInfo.GetDrives().Select(o => o.Name), drives.Select(o => o.Path));
            bool isEndPage;
            Assert.Single(computer.GetFolderByPage(1, 0, out isEndPage));
            Assert.False(isEndPage);
            Assert.Empty(computer.GetFolderByPage(drives.Count, 1, out isEndPage));
            Assert.True(isEndPage);

            // Libraries have no path of their own; their folders are the user's folders.
            Assert.All(libraries.GetSubItems(), o => Assert.Equal(string.Empty, o.Path));
            var expected = new[] { Environment.SpecialFolder.Personal, Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyVideos }
                .Select(Environment.GetFolderPath).Where(Directory.Exists);
            Assert.Equal(expected, CommonProvider.GetShellSubPaths(libraries));
        }
    }
}
