using System.Globalization;
using System.Threading;
using global::TalriZa.Common;
using Xunit;

namespace TalriZa.Tests.TalriZa.Common
{
    /// <summary>
    /// The text, path and size rules of the job pages: job names and passwords the backup and
    /// sync settings accept, sync folders that may not lie in each other, sizes as the pages show
    /// them.
    /// </summary>
    public class UtilityFunctionsTests
    {
        [Fact]
        public void JobNamesAndPasswordsHoldOnlyTheCharactersThePagesAccept()
        {
            foreach (char refused in "\\/:*?\"<>|$.")
            {
                Assert.True(UtilityFunctions.ContainsInvalidCharacters("Weekly" + refused + "backup"), refused.ToString());
            }
            Assert.False(UtilityFunctions.ContainsInvalidCharacters("Weekly backup (2)"));
            Assert.False(UtilityFunctions.ContainsInvalidFileExtensionChars("tar.gz"));
            Assert.True(UtilityFunctions.ContainsInvalidFileExtensionChars("m|p3"));

            Assert.False(UtilityFunctions.ContainsNonANSICharacters(" Pa55 w0rd!~"));
            Assert.True(UtilityFunctions.ContainsNonANSICharacters("Paß"));
            Assert.True(UtilityFunctions.ContainsNonANSICharacters("Pa\tss"));
        }

        [Fact]
        public void AFolderIncludesItselfAndItsSubfoldersOnly()
        {
            Assert.True(UtilityFunctions.IsPathIncluded(@"C:\Data", @"c:\data\"));
            Assert.True(UtilityFunctions.IsPathIncluded(@"C:\Data\", @"C:\Data\Photos\2024"));
            Assert.False(UtilityFunctions.IsPathIncluded(@"C:\Data", @"C:\Database"));
            Assert.False(UtilityFunctions.IsPathIncluded(@"C:\Data\Photos", @"C:\Data"));
            Assert.False(UtilityFunctions.IsPathIncluded(@"C:\Data", null));
        }

        [Fact]
        public void SizesShowInTheHighestWholeUnit()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("512 B", UtilityFunctions.GetStringForSizeInHighestUnit(512));
                Assert.Equal("1 KB", UtilityFunctions.GetStringForSizeInHighestUnit(1024));
                Assert.Equal("1.5 MB", UtilityFunctions.GetStringForSizeInHighestUnit(1536L * 1024));
                Assert.Equal("2048 TB", UtilityFunctions.GetStringForSizeInHighestUnit(2048L * 1024 * 1024 * 1024 * 1024));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
