/*
 * Holds a user name and password, left empty by the parameterless constructor or copied from an
 * INBProfile, which must not be null.
 */
using System;
using NBEngineLib;

namespace TalriZa.Models
{
    public class NBProfileWrapper : ModelBase
    {
        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public NBProfileWrapper()
        {

        }

        public NBProfileWrapper(INBProfile iNBProfile)
        {
            if (iNBProfile == null)
            {
                throw new ArgumentNullException("Can't input a null parameter of class PathItemWrapper constructor.");
            }

            // The user name is read with as, so a non-string property gives null, while the
            // password uses a direct cast, which throws for a non-string value.
            UserName = iNBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
            Password = (string)iNBProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD);
        }
    }
}
