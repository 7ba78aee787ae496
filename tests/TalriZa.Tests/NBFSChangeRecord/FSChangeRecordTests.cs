using System;
using System.Globalization;
using System.Threading;
using NBFSChangeRecord;
using Xunit;

namespace TalriZa.Tests.NBFSChangeRecord
{
    public class FSChangeRecordTests
    {
        private static readonly string Folder = @"C:\Watched\" + Guid.NewGuid().ToString("N");

        [Fact]
        public void RecordsChangesAndReadsThemBack()
        {
            DateTime before = DateTime.Now.AddMinutes(-1);
            string file = Folder + @"\sub\a.txt";
            FSChangeRecord.Instance.AddEntry(file, 1, DateTime.Now);

            Assert.True(FSChangeRecord.Instance.IsFileChanged(file, before));
            Assert.True(FSChangeRecord.Instance.IsAnyFileChanged(Folder, before));
            Assert.False(FSChangeRecord.Instance.IsAnyFileChanged(Folder + "x", before));
            Assert.False(FSChangeRecord.Instance.IsFileChanged(file, DateTime.Now.AddMinutes(1)));

            FSChangeRecord.Instance.RemoveEntries(Folder, DateTime.Now.AddMinutes(1));
            Assert.False(FSChangeRecord.Instance.IsAnyFileChanged(Folder, before));
        }

        [Fact]
        public void ChangesAreFoundUnderACultureWithADotTimeSeparator()
        {
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.DateTimeFormat.TimeSeparator = ".";
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
            try
            {
                string file = Folder + @"\dots\a.txt";
                FSChangeRecord.Instance.AddEntry(file, 1, DateTime.Now);

                Assert.True(FSChangeRecord.Instance.IsFileChanged(file, DateTime.Now.AddMinutes(-1)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
