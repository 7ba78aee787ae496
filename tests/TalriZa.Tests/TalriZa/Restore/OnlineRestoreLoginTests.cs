using System;
using System.Collections.Generic;
using NBEngineLib;
using Xunit;
using OnlineAutoBackupUtility = global::TalriZa.AutoBackup.OnlineAutoBackupUtility;

namespace TalriZa.Tests.TalriZa.Restore
{
    /// <summary>
    /// The online restore sign-in (the backup list's Login, UserControlBackupSelection.buttonLogin_Click,
    /// and the restore source page's login) writes the account into the job's online target profile
    /// before the restore task is saved and run.
    /// </summary>
    public class OnlineRestoreLoginTests
    {
        [Fact]
        public void ANewAccountIsWrittenToTheOnlineTargetProfile()
        {
            Profile profile = new Profile("old-id", "old-password");
            Job job = new Job(profile);
            IJobData jobData = job;

            Assert.True(OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData, "SUB-1", "secret"));

            Assert.Equal("SUB-1", profile.Values[NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME]);
            Assert.Equal("secret", profile.Values[NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD]);
            Assert.Equal(SERVER_TYPE.eTypeOnline, profile.Values[NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE]);
            Assert.Same(profile, job.TargetProfileSet);
        }

        [Fact]
        public void TheSameAccountOrAMissingValueOrProfileLeavesTheJobAlone()
        {
            Profile profile = new Profile("SUB-1", "secret");
            Job job = new Job(profile);
            IJobData jobData = job;
            Assert.True(OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData, "SUB-1", "secret"));
            Assert.False(profile.Values.ContainsKey(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE));
            Assert.Null(job.TargetProfileSet);

            Assert.False(OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData, "SUB-2", string.Empty));

            IJobData withoutProfile = new Job(null);
            Assert.False(OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref withoutProfile, "SUB-2", "secret"));
        }

        private class Profile : INBProfile
        {
            public readonly Dictionary<NB_PROFILE_PROPERTY_TYPE, object> Values = new Dictionary<NB_PROFILE_PROPERTY_TYPE, object>();

            public Profile(string userName, string password)
            {
                Values[NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME] = userName;
                Values[NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD] = password;
                Values[NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME] = "online";
            }

            public dynamic GetProperty(NB_PROFILE_PROPERTY_TYPE eType)
            {
                object value;
                return Values.TryGetValue(eType, out value) ? value : null;
            }

            public void SetProperty(NB_PROFILE_PROPERTY_TYPE eType, object vValue)
            {
                Values[eType] = vValue;
            }

            public object GetCollection(NB_PROFILE_COLLECTION_TYPE eType)
            {
                throw new NotSupportedException();
            }

            public void SetCollection(NB_PROFILE_COLLECTION_TYPE eType, object pCollection)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A job holding only its online target profile.
        /// </summary>
        private class Job : EngineJob
        {
            private readonly INBProfile targetProfile;

            public Job(INBProfile targetProfile)
            {
                this.targetProfile = targetProfile;
            }

            public object TargetProfileSet { get; private set; }

            public override dynamic GetCollection(NB_JOBDATA_COLLECTION_TYPE eType)
            {
                Assert.Equal(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, eType);
                return targetProfile;
            }

            public override void SetCollection(NB_JOBDATA_COLLECTION_TYPE eType, object pCollection)
            {
                Assert.Equal(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, eType);
                TargetProfileSet = pCollection;
            }
        }
    }
}
