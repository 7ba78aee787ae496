using System;
using System.Collections.Generic;
using System.IO;
using Utilities.Extensions;
using Xunit;

namespace TalriZa.Tests.Utilities
{
    public class ExtensionTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Contains" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GetContainsCountsEverythingBelowTheFolderButTheExcludedFiles()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Sub", "Deeper"));
            File.WriteAllText(Path.Combine(folder, "Log.log"), "12345");
            File.WriteAllText(Path.Combine(folder, "Log.log.1"), "123");
            File.WriteAllText(Path.Combine(folder, "Sub", "Deeper", "old.log"), "1234567");

            var excluded = new List<string> { Path.Combine(folder, "Log.log").ToLower() };
            Tuple<int, int, long> contains = Extension.GetContains(new DirectoryInfo(folder), excluded);

            Assert.Equal(2, contains.Item1);
            Assert.Equal(2, contains.Item2);
            Assert.Equal(10, contains.Item3);
            Assert.Equal(Tuple.Create(0, 0, 0L), Extension.GetContains(new DirectoryInfo(Path.Combine(folder, "Missing")), null));
        }
    }
}
