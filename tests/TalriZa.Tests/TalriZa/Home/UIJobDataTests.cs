using global::TalriZa.Home;
using NBEngineLib;
using Xunit;

namespace TalriZa.Tests.TalriZa.Home
{
    /// <summary>
    /// The job lists' Run now and Enable/Disable find a job's task by UIJobData.JobFileName, the
    /// plain "Name.nji" the backup settings create every scheduled task under. Its encryption type
    /// is the job's own algorithm.
    /// </summary>
    public class UIJobDataTests
    {
        [Fact]
        public void OnceNoScheduleAndDirectoryChangeJobsGiveTheirTaskName()
        {
            foreach (JobType type in new[] { JobType.eJobOnce, JobType.eJobNoType, JobType.eJobOnDirChange })
            {
                Assert.Equal("Docs.nji", new UIJobData(new Job(type), true).JobFileName);
            }
        }

        [Fact]
        public void EncryptionTypeIsTheJobsAlgorithm()
        {
            Assert.Equal(CRYPT_ALGO_TYPE.CRYPT_ALGO_AES, new UIJobData(new Job(JobType.eJobOnce), true).EncryptionType);
        }

        /// <summary>
        /// A job holding only its name, its type and its encryption algorithm as the engine
        /// gives them.
        /// </summary>
        private class Job : EngineJob
        {
            private readonly JobType type;

            public Job(JobType type)
            {
                this.type = type;
            }

            public override dynamic GetProperty(NB_JOBDATA_PROPERTY_TYPE eType)
            {
                switch (eType)
                {
                    case NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_NAME:
                        return "Docs";
                    case NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_TYPE:
                        return type;
                    case NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CRYPTALGOTYPE:
                        return CRYPT_ALGO_TYPE.CRYPT_ALGO_AES;
                    default:
                        return null;
                }
            }
        }
    }
}
