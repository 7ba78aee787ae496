/*
 * Data-contract plan type for the cloud plan interface. Only ID and IsFree are marked DataMember,
 * so only those two are read or written by the serializer, and they are also the only values
 * Assign copies from another plan. The price, currency, upgrade and capacity properties have
 * private setters and stay at their defaults because nothing in this class sets them.
 */
using Ellemex.CloudAccess;
using System.Runtime.Serialization;

namespace TalriZa.ViewModels
{
    [DataContract]
    class JsonPlan : ICloudPlan
    {
        [DataMember]
        public string ID
        {
            get;
            set;
        }

	    
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The setter is private, but DataContractSerializer can still fill it because the property
        /// is a DataMember.
        /// </summary>
        [DataMember]
        public bool IsFree
        {
            get;
            private set;
        }

        public string MonthlyPriceSescription
        {
            get;
            private set;
        }

        public string YearlyPriceSescription
        {
            get;
            private set;
        }

        public string SavePrice
        {
            get;
            private set;
        }

        public string Currency
        {
            get;
            private set;
        }

        public string Upgrades
        {
            get;
            private set;
        }

        public string UpgradeUrl
        {
            get;
            private set;
        }

        public string CapacityDescription
        {
            get;
            private set;
        }

        public JsonPlan()
        {

        }

        public JsonPlan(ICloudPlan r)
        {
            Assign(r);
        }

        /// <summary>
        /// A null source returns at once and leaves the current values in place.
        /// </summary>
        public void Assign(ICloudPlan r)
        {
            if (r == null)
            {
                return;
            }
            ID = r.ID;
            IsFree = r.IsFree;
        }
    }
}
