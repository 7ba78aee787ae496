using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZennoRo;

namespace TalriZa.Tests.ZennoRo
{
    public class CommonProviderTests : IDisposable
    {
        private readonly string _root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zr-" + Guid.NewGuid().ToString("N"));

        public CommonProviderTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void PathRelationsIgnoreCaseSeparatorsAndTrailingSlash()
        {
            Assert.True(CommonProvider.CheckIsTopLevel(@"C:\Data", @"c:\data\a\b.txt"));
            Assert.True(CommonProvider.CheckIsTopLevel(@"C:\Data\", @"C:\Data"));
            Assert.True(CommonProvider.CheckIsTopLevel(@"C:\", @"C:\x"));
            Assert.True(@"C:/Data".CheckIsTopLevel(@"C:\Data\x"));
            Assert.False(CommonProvider.CheckIsTopLevel(@"C:\Dat", @"C:\Data\x"));
            Assert.False(CommonProvider.CheckIsTopLevel(@"C:\Data\x", @"C:\Data"));
            Assert.False(CommonProvider.CheckIsTopLevel(string.Empty, @"C:\Data"));

            Assert.True(CommonProvider.IsPathEqual(@"C:\Data\", @"c:\DATA"));
            Assert.False(CommonProvider.IsPathEqual(@"C:\Data", @"C:\Data2"));
            Assert.True(CommonProvider.IsPathRootEqual(@"C:\a", @"c:\b\c"));

            Assert.Equal(2, CommonProvider.GetRangeNumber(@"C:\Users\Tom\"));
            Assert.Equal(0, CommonProvider.GetRangeNumber(@"::{031E4825-7B94-4DC3-B131-E946B44C8DD5}\Documents.library-ms"));
            Assert.True("::{20D04FE0-3AEA-1069-A2D8-08002B30309D}".IsShellPath());
            Assert.False(CommonProvider.IsShellPath(@"C:\"));
        }

        [Fact]
        public void CollectionsCountAsNullWhenEmptyAndMatchIgnoringCase()
        {
            Assert.True(CommonProvider.IsNull(new List<string>()));
            Assert.True(CommonProvider.IsNull((List<string>)null));
            Assert.False(new List<string>().IsNotNull());
            Assert.True(new[] { "a" }.Where(o => o == "a").IsNotNull());

            Assert.True(new List<string> { ".JPG" }.IsContains(".jpg"));
            Assert.False(new List<string> { ".jpg" }.IsContains(".jpeg"));
            Assert.True("Holiday Report.docx".IsContains("report"));
            Assert.False(CommonProvider.IsContains((string)null, "x"));
            Assert.True("ABC".IsEqual("abc"));
        }

        [Fact]
        public void HiddenSystemAndMissingEntriesFailTheAttributeCheck()
        {
            string visible = Path.Combine(_root, "visible.txt");
            string hidden = Path.Combine(_root, ".hidden.txt");
            File.WriteAllText(visible, "a");
            File.WriteAllText(hidden, "a");
            File.SetAttributes(hidden, FileAttributes.Hidden);

            Assert.True(CommonProvider.CheckFileAttributes(visible));
            Assert.True(CommonProvider.CheckFileAttributes(_root));
            Assert.False(CommonProvider.CheckFileAttributes(hidden));
            Assert.False(CommonProvider.CheckFileAttributes(Path.Combine(_root, "missing")));
            Assert.True(CommonProvider.CheckFileAttributes(Path.GetPathRoot(_root)));
            Assert.True(CommonProvider.CheckFileAttributes("::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"));
        }

        [Fact]
        public void DefaultExcludedFoldersAreFilteredOnlyWhenAsked()
        {
            string excluded = CommonProvider.GetDefaultExcludedPathList().First();
            string below = Path.Combine(excluded, "a.txt");

            Assert.False(CommonProvider.CheckFilePathFilters(below, true));
            Assert.True(CommonProvider.CheckFilePathFilters(below, false));
            Assert.True(CommonProvider.CheckFilePathFilters(_root, true));
        }

        [Fact]
        public void ExistenceChecksWithAndWithoutTimeout()
        {
            string file = Path.Combine(_root, "a.txt");
            File.WriteAllText(file, "a");

            Assert.Equal(true, CommonProvider.CheckPathExistWithTimeout(_root, 5));
            Assert.Equal(false, CommonProvider.CheckPathExistWithTimeout(Path.Combine(_root, "none"), 5));
            Assert.True(CommonProvider.Directory.Exists(_root, 0));
            Assert.True(CommonProvider.Directory.Exists(_root, 5));
            Assert.False(CommonProvider.Directory.Exists(file));
            Assert.True(CommonProvider.File.Exists(file, 5));
            Assert.False(CommonProvider.File.Exists(_root, 0));
        }
    }
}
