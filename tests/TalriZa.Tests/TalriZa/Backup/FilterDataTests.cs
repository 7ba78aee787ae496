using TalriZa.Filters;
using Xunit;

namespace TalriZa.Tests.TalriZa.Backup
{
    /// <summary>
    /// The expert options remove a job's filter by the index FilterData finds for its name.
    /// </summary>
    public class FilterDataTests
    {
        [Fact]
        public void FindsTheFirstFilterOfExactlyThatName()
        {
            using (var filterData = new FilterData())
            {
                filterData.FiltersCollection.Add(new BackupFilter { Name = "Music" });
                filterData.FiltersCollection.Add(new BackupFilter { Name = "Temp" });
                filterData.FiltersCollection.Add(new BackupFilter { Name = "Temp" });

                Assert.Equal(1, filterData.FindFileFilterProfile(false, "Temp"));
                Assert.Equal(-1, filterData.FindFileFilterProfile(false, "temp"));
                Assert.Equal(-1, filterData.FindFileFilterProfile(true, "Temp"));
            }
        }
    }
}
