using System;
using System.IO;
using System.Threading;
using FolderScannerEngineLib;
using Xunit;

namespace TalriZa.Tests.TalriZa.Backup
{
    /// <summary>
    /// The file backup's automatic search: the scanner, set up as the source page sets it up, walks
    /// the fixed drives and finds the folders that hold files of the checked categories.
    /// </summary>
    public class PathScannerTests
    {
        [Fact]
        public void FindsTheFoldersHoldingCheckedFilesThatAreNotSmall()
        {
            string root = Path.Combine(Path.GetTempPath(), "PathScannerTests-" + Guid.NewGuid().ToString("N"));
            string documents = Directory.CreateDirectory(Path.Combine(root, "documents")).FullName;
            string others = Directory.CreateDirectory(Path.Combine(root, "others")).FullName;
            try
            {
                File.WriteAllBytes(Path.Combine(documents, "report.pdf"), new byte[20 * 1024]);
                File.WriteAllBytes(Path.Combine(others, "note.txt"), new byte[100]);
                File.WriteAllBytes(Path.Combine(others, "data.bin"), new byte[20 * 1024]);

                // The settings' type is an embedded interop type, out of a test's reach but by reflection.
                var scanner = new PathScannerClass();
                Type settingType = typeof(PathScannerClass).Assembly.GetType("FolderScannerEngineLib._tagScanSetting");
                object setting = Activator.CreateInstance(settingType);
                foreach (string flag in new[] { "bAddWindowsLibrary", "bIgnoreSmallFiles", "bNeedScanDocument" })
                {
                    settingType.GetField(flag).SetValue(setting, 1);
                }
                typeof(PathScannerClass).GetMethod("InitializeEX").Invoke(scanner, new[] { setting });
                scanner.SetNumMultimediaFileThreshold(1);
                scanner.StartScanning();
                while (scanner.IsScanning())
                {
                    Thread.Sleep(100);
                }

                string[] found = (string[])scanner.GetFoundMultimediaPaths();
                Assert.Equal(1000, scanner.GetCurrentProgressValue());
                Assert.Contains(documents, found);
                Assert.DoesNotContain(others, found);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
