using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Ellemex.CloudAccess;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// The cloud account and its plans, kept in a JSON file between runs so that the cached
    /// subscription is known before the service is asked again.
    /// </summary>
    [DataContract]
    class CloudSetting : ICloudSetting
    {
        [DataMember(Name = "Account")]
        private JsonAccount account;

        [DataMember(Name = "Plans")]
        private List<JsonPlan> plans;

        public ICloudAccount MyAccount
        {
            get { return account; }
            set { account = value == null ? null : new JsonAccount(value); }
        }

        public IEnumerable<ICloudPlan> MyPlans
        {
            get { return plans; }
            set { plans = value == null ? null : value.Select(plan => new JsonPlan(plan)).ToList(); }
        }

        public bool Save(string filePath)
        {
            try
            {
                using (FileStream stream = File.Create(filePath))
                {
                    CreateSerializer().WriteObject(stream, this);
                }

                return true;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (SerializationException)
            {
            }

            return false;
        }

        /// <summary>
        /// Null when the file is missing or is no saved setting.
        /// </summary>
        public static ICloudSetting LoadFromJson(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                using (FileStream stream = File.OpenRead(filePath))
                {
                    return CreateSerializer().ReadObject(stream) as CloudSetting;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (SerializationException)
            {
            }

            return null;
        }

        /// <summary>
        /// Dates are written as round-trip text, which also holds an account that never expires
        /// (DateTime.MaxValue).
        /// </summary>
        private static DataContractJsonSerializer CreateSerializer()
        {
            return new DataContractJsonSerializer(typeof(CloudSetting),
                new DataContractJsonSerializerSettings { DateTimeFormat = new DateTimeFormat("o") });
        }
    }
}
