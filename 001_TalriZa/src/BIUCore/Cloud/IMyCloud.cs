using Ellemex.CloudAccess;
using TalriZa.ViewModels;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The signed-in cloud account as the backup core sees it.
    /// </summary>
    public interface IMyCloud
    {
        /// <summary>
        /// The account; null before the first sign-in.
        /// </summary>
        ICloudAccount User { get; }

        bool IsSignedIn { get; }

        bool IsPaidVersion { get; }

        event CloudNotifyEventHandler Notify;

        void SignOut();

        /// <summary>
        /// Signs in with the token the sign-in web page handed back.
        /// </summary>
        void SetToken(string email, string token);
    }
}
