using System;
using Ellemex.CloudAccess;
using System.Runtime.Serialization;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// The cloud account as CloudSetting keeps it between runs: who it is, its plan and its
    /// dates. Password and session are not kept, and a kept account is not signed in.
    /// </summary>
    [DataContract]
    class JsonAccount : ICloudAccount
    {
        [DataMember]
        public string Name { get; private set; }

        public bool IsSignedIn { get; set; }

        [DataMember]
        public string Email { get; private set; }

        public string Password { get; private set; }

        public string SessionID { get; private set; }

        [DataMember]
        public string UserID { get; private set; }

        [DataMember]
        public string AffiliateID { get; private set; }

        [DataMember]
        public string PlanID { get; private set; }

        [DataMember]
        public string PlanName { get; private set; }

        [DataMember]
        public bool PlanFeature { get; private set; }

        [DataMember]
        public long UsedSpace { get; private set; }

        [DataMember]
        public long TotalSpace { get; private set; }

        [DataMember]
        public DateTime ExpireDateTime { get; private set; }

        [DataMember]
        public DateTime LastSignedDateTime { get; private set; }

        [DataMember]
        public DateTime CreateDateTime { get; private set; }

        [DataMember]
        public string WebClientUrl { get; private set; }

        public JsonAccount()
        {
        }

        public JsonAccount(ICloudAccount r)
        {
            Name = r.Name;
            Email = r.Email;
            UserID = r.UserID;
            AffiliateID = r.AffiliateID;
            PlanID = r.PlanID;
            PlanName = r.PlanName;
            PlanFeature = r.PlanFeature;
            UsedSpace = r.UsedSpace;
            TotalSpace = r.TotalSpace;
            ExpireDateTime = r.ExpireDateTime;
            LastSignedDateTime = r.LastSignedDateTime;
            CreateDateTime = r.CreateDateTime;
            WebClientUrl = r.WebClientUrl;
        }
    }
}
