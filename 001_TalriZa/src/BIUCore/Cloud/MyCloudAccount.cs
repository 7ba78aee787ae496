using Ellemex.CloudAccess;
using TalriZa.NLogger;
using TalriZa.ViewModels;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The backup core's view of the program's own cloud account (TalriZa.ViewModels.IMyCloud).
    /// </summary>
    internal class MyCloudAccount : IMyCloud
    {
        private readonly TalriZa.ViewModels.IMyCloud cloud;

        public MyCloudAccount(TalriZa.ViewModels.IMyCloud cloud)
        {
            this.cloud = cloud;
        }

        public ICloudAccount User
        {
            get { return cloud.MyAccount; }
        }

        public bool IsSignedIn
        {
            get { return cloud.MyAccount != null && cloud.MyAccount.IsSignedIn; }
        }

        public bool IsPaidVersion
        {
            get { return cloud.IsPaidVersion; }
        }

        public event CloudNotifyEventHandler Notify
        {
            add { cloud.Notify += value; }
            remove { cloud.Notify -= value; }
        }

        public void SignOut()
        {
            cloud.StartSignOut();
        }

        /// <summary>
        /// The cloud service signs in with e-mail and password only, so a token from the sign-in
        /// web page cannot be used; it is logged and dropped.
        /// </summary>
        public void SetToken(string email, string token)
        {
            LogHelper.UILogger.InfoFormat("SetToken: the cloud service takes no sign-in token, token for '{0}' dropped", email);
        }
    }
}
