using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriZa.Common;
using Ellemex.CloudAccess;
using NBEngineLib;

namespace TalriZa.ViewModels
{
    public delegate void CloudNotifyEventHandler(object sender, CloudNotifyEventArgs e);
    /// <summary>
    /// Sign-in, sign-up, sign-out and refresh return an operation id at once and report later
    /// through Notify, except StartRefresh, which fires nothing. DeleteFile, QueryFileInfos and
    /// IsLicenseLimited return their answers directly.
    /// </summary>
    public interface IMyCloud
    {
        /// <summary>
        /// Indicates whether it's during working
        /// </summary>
        bool IsBusy { get; }
        /// <summary>
        /// Indicates whether it has a paid subscription.(not free scription)
        /// </summary>
        bool IsPaidVersion { get; }

        bool IsCacheSubscription { get; }
        /// <summary>
        /// The cloud account
        /// </summary>
        ICloudAccount MyAccount { get; }
        /// <summary>
        /// The plans bought by account
        /// </summary>
        ObservableCollection<ICloudPlan> Plans { get; }

        /// <summary>
        /// This event is raised when any cloud notification is encountered
        /// </summary>
        event CloudNotifyEventHandler Notify;

        /// <summary>
        /// Starts the sign in. <see cref="StartSignIn"/> returns immediately. When the request has been completed, 
        /// <see cref="Notify"/> will be fired.
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <param name="dataContext">The additional data will be passed back in CloudNotifyEventArgs.DataContext.</param>
        /// <param name="retryAcceptPolice">whether it retry to accpet the polics</param>
        /// <returns>Operation Id</returns>
        uint StartSignIn(string email, string password, object dataContext = null, bool retryAcceptPolice = false);

        /// <summary>
        /// Starts the sign up. <see cref="StartSignIn"/> returns immediately. When the request has been completed, <see cref="Notify"/> will be fired.
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <param name="dataContext">The additional data will be passed back in CloudNotifyEventArgs.DataContext.</param>
        /// <returns>Operation Id</returns>
        uint StartSignUp(string email, string password, object dataContext = null);

        /// <summary>
        /// Starts the sign out.  <see cref="StartSignOut"/> returns immediately. When the request has been completed, <see cref="Notify"/> will be fired.
        /// </summary>
        /// <returns>Operation Id</returns>
        uint StartSignOut();

        /// <summary>
        /// This method will try to sign in with the last sucessfully inputted username and password. 
        /// No notification will be fired during the process.
        /// </summary>
        /// <returns>Operation Id</returns>
        uint StartRefresh();

        /// <summary>
        /// Download the account and plan informtion from server.
        /// </summary>
        /// <returns></returns>
        uint StartRefreshOnce();

        /// <summary>
        /// Returns a uint operation id in the same way as the Start methods.
        /// </summary>
        uint LoadPlanList();

        /// <summary>
        /// Unlike the Start methods, the outcome is the returned TalriZaResult rather than an
        /// operation id.
        /// </summary>
        TalriZaResult DeleteFile(string fileName);

        /// <summary>
        /// Returns the list itself instead of an operation id, so the caller waits for the answer.
        /// </summary>
        List<ICloudFileInfo> QueryFileInfos(string path, CloudFileAttributes attricutes);

        /// <summary>
        /// Checks one limitation type per call, so each limited feature is asked about separately.
        /// </summary>
        bool IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE type);
    }
}
