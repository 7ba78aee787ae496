using System;
using System.Linq;
using NBEngineLib;
using Xunit;
using MonthlyType = TalriZa.Backup.PageSettingsViewModel.MonthlyType;
using WeeklyType = TalriZa.Backup.PageSettingsViewModel.WeeklyType;

namespace TalriZa.Tests.TalriZa.Backup
{
    /// <summary>
    /// The backup and sync settings write a weekly or monthly schedule's flags under the ids their
    /// WeeklyType and MonthlyType values stand for; the schedule window and UIJobData read the days
    /// back as the JOB_ON_* properties.
    /// </summary>
    public class ScheduleFlagIdsTests
    {
        [Fact]
        public void DayFlagsAreTheJobOnPropertiesAndNoOtherPropertySharesAFlagId()
        {
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Monday);
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Tuesday);
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Wednesday);
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Thursday);
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Friday);
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Saturday);
            Assert.Equal(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY, (NB_JOBDATA_PROPERTY_TYPE)WeeklyType.Sunday);

            // Only the day flags and their SCHEDULE_* spellings may stand on a day or week flag's id.
            var flagIds = Enum.GetValues(typeof(WeeklyType)).Cast<int>().Concat(Enum.GetValues(typeof(MonthlyType)).Cast<int>()).ToList();
            var others = Enum.GetNames(typeof(NB_JOBDATA_PROPERTY_TYPE))
                .Where(name => flagIds.Contains((int)Enum.Parse(typeof(NB_JOBDATA_PROPERTY_TYPE), name)))
                .Where(name => !name.Contains("_JOB_ON_") && !name.Contains("_SCHEDULE_"));
            Assert.Empty(others);
        }
    }
}
