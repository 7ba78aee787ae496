/*
 * Static helpers for the online automatic backup: they write subscription credentials into a job's
 * target profile, ask the engine's task scheduler whether the online backup, restore or delete job
 * is running, log a user in through an online service, map account states to display text, and
 * check that a saved job file belongs to a subscription. The target profiles and the task
 * scheduler they fetch from the engine are released through UtilityFunctions.DisposeCOMObject
 * after use. Empty input, a missing profile or a failed query comes back as false, and
 * VerifyUserAccount also tells the user through a message box.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using TalriZa.Common;
using NBEngineLib;
using NBBridgeLib;
using TalriZa.Wizard;

namespace TalriZa.AutoBackup
{
    class OnlineAutoBackupUtility
    {
        public const int minPasswordLength = 6;
        public const int maxPasswordLength = 64;

        /// <summary>
        /// Stores the subscription ID and password as the username and password of the job's target
        /// profile and marks the server type as online. Returns false for a null job, empty
        /// credentials or a job with no target profile, and returns true without writing when both
        /// values already match case-sensitively. A stored null compares as different, so such a
        /// profile gets updated.
        /// </summary>
        public static bool UpdateJobOnlineProfile(ref IJobData jobData, string subscriptionID, string password)
        {
            if (jobData == null ||
                subscriptionID.Length <= 0 || password.Length <= 0)
            {
                return false;
            }

            INBProfile targetProfile = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBProfile;
            if (targetProfile == null)
            {
                return false;
            }

            string subID = targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
            string pwd = targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD) as string;
            if (subscriptionID.CompareTo(subID) == 0 &&
                password.CompareTo(pwd) == 0)
            {
                //don't need update
                UtilityFunctions.DisposeCOMObject(targetProfile);
                return true;
            }

            // Both credentials are overwritten together, then the server type is forced to online
            // before the profile is stored back into the job.
            targetProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, subscriptionID);
            targetProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD, password);

            string strHostName = targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
            targetProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE, SERVER_TYPE.eTypeOnline);

            // Disposal comes after the write-back, so the COM object is still live when it is
            // handed to SetCollection.
            jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, targetProfile);
            UtilityFunctions.DisposeCOMObject(targetProfile);
            return true;
        }
        /// <summary>
        /// Reports which online automatic job the task scheduler is running, if any, through the
        /// three ref values. Jobs are checked in a fixed order (backup, restore, delete), so only
        /// the first running one is reported, and all three share the same running message.
        /// </summary>
        public static bool IsAutobackupProcessRunning(ref RunningProcess eRunningProcessType,
                                                            ref string runningJobName,
                                                            ref string runningJobMsg)
        {
            //initialize
            INBTaskScheduler taskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
            // Without a scheduler it returns false and leaves the ref values untouched, unlike the
            // no-job case below, which clears them.
            if (taskScheduler == null)
            {
                return false;
            }
            
            string autobackupJobFilePath = VersionControl.OnlineAutobackupJobFileName;
            string autorestoreJobFilePath = VersionControl.OnlineAutoRestoreJobFileName;
            string autodeleteJobFilePath = VersionControl.OnlineAutoDeleteJobFileName;

            bool bRet = true;
            if (taskScheduler.IsTaskRunning(autobackupJobFilePath))
            {
                runningJobName = autobackupJobFilePath;
                runningJobMsg = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
                eRunningProcessType = RunningProcess.AutoBackup;
            }
            else if (taskScheduler.IsTaskRunning(autorestoreJobFilePath))
            {
                runningJobName = autorestoreJobFilePath;
                runningJobMsg = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
                eRunningProcessType = RunningProcess.AutoRestore;
            }
            else if (taskScheduler.IsTaskRunning(autodeleteJobFilePath))
            {
                runningJobName = autodeleteJobFilePath;
                runningJobMsg = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
                eRunningProcessType = RunningProcess.AutoDelete;
            }
            else
            {
                // No job is running, so the outputs are reset to empty strings and None, and
                // values the caller passed in don't survive.
                runningJobName = "";
                runningJobMsg = "";
                eRunningProcessType = RunningProcess.None;
                bRet = false;
            }
            UtilityFunctions.DisposeCOMObject(taskScheduler);

            return bRet;
        }

        /// <summary>
        /// Logs in with trimmed credentials through the caller's online service, which keeps the
        /// subscription ID and password set on it afterward. Returns true only when the login query
        /// succeeds.
        /// </summary>
        public static bool VerifyUserAccount(ref IOnlineService onlineService, string userName, string password)
        {
            string strCaption = App.AppTitle;
            string strMsg;
            userName = userName.Trim();
            password = password.Trim();

            // Blank credentials, including ones that are only whitespace before trimming, show the
            // engine's empty-credentials message and never reach the service.
            if (userName.Length <= 0 ||
                password.Length <= 0)
            {
                strMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_USERNAME_PASSWORD_EMPTY);
                CustomMessageBox.Show(strMsg, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            bool bRet = false;
            // The wait cursor stays on for the whole query and is cleared on every exit past this
            // point, including after an exception.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID, userName);
                onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD, password);

                bRet = onlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_LOGIN_USER);

                if (!bRet)
                {
                    // Cleared before the error box so the dialog doesn't appear under the busy
                    // cursor; the reset at the end repeats this without effect.
                    System.Windows.Input.Mouse.OverrideCursor = null;

                    strMsg = onlineService.GetLastErrorMsg();
                    CustomMessageBox.Show(strMsg, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            catch (Exception)
            {
                // Any exception from the service counts as a failed login, with no message shown
                // to the user.
                bRet = false;
            }

            System.Windows.Input.Mouse.OverrideCursor = null;
            return bRet;
        }

        /// <summary>
        /// Maps an account state to display text, taking some strings from the engine's resources
        /// and some from the app's string table.
        /// </summary>
        public static string GetAcountStateString(AccountState eAccountState)
        {
            string accountStateString;
            switch (eAccountState)
            {
                case TalriZa.Wizard.AccountState.eAccountStateNew:
                    accountStateString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEW);
                    break;
                // Unknown is shown the same as Pending.
                case TalriZa.Wizard.AccountState.eAccountStateUnknown:
                case TalriZa.Wizard.AccountState.eAccountStatePending:
                    accountStateString = UtilityFunctions.LoadString("IDS_PENDING");
                    break;
                case TalriZa.Wizard.AccountState.eAccountStateActive:
                    accountStateString = UtilityFunctions.LoadString("IDS_ACTIVE");
                    break;
                case TalriZa.Wizard.AccountState.eAccountStateCancelled:
                    accountStateString = UtilityFunctions.LoadString("IDS_CANCELLED");
                    break;
                case TalriZa.Wizard.AccountState.eAccountStateExpired:
                    accountStateString = UtilityFunctions.LoadString("IDS_EXPIRED");
                    break;
                // Fraud and abuse both display as disabled, so the text alone doesn't tell them
                // apart.
                case TalriZa.Wizard.AccountState.eAccountStateDisabledFraud:
                case TalriZa.Wizard.AccountState.eAccountStateDisabledAbuse:
                    accountStateString = UtilityFunctions.LoadString("IDS_DISABLED");
                    break;
                case TalriZa.Wizard.AccountState.eAccountStateNewPasswordRequired:
                    accountStateString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CHANGE_PASSWORD);
                    break;
                // Any other state gives an empty string, never null.
                default:
                    accountStateString = "";
                    break;
            }
            return accountStateString;
        }

        /// <summary>
        /// The file in the engine's files folder that keeps the subscription ID of the account the
        /// wizard created (PageOnlineBackupCreateAccount writes it).
        /// </summary>
        public static string GetSubscriptionIDFilePath()
        {
            string path = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            // The name is VersionControl's online auto-backup info name with a .sid extension,
            // placed inside the folder the preferences report for files.
            return Path.Combine(path, VersionControl.AppendExtension(VersionControl.OnlineAutoBackupInfo, ".sid"));
        }

        /// <summary>
        /// Match the NBI User ID with the given user ID
        /// </summary>
        /// <returns>returns true if match is found else returns false</returns>
        public static bool VerifyBackupUserID(string nbiFilePath, string subscriptionID, ref string lastBackupDateTime)
        {
            // A null or empty path or ID returns false without touching lastBackupDateTime, and so
            // do a missing file and a failed load below.
            if (string.IsNullOrEmpty(nbiFilePath) ||
                string.IsNullOrEmpty(subscriptionID))
            {
                return false;
            }

            bool bRet = false;
            JobData jobData = null;
            INBProfile targetProfile = null;
            try
            {
                Guid clsid = new Guid("933A7BCF-163B-4E1C-9ACF-D192585F918F");
                jobData = (JobData)Activator.CreateInstance(Type.GetTypeFromCLSID(clsid));
                if (jobData != null)
                {
                    //Check file exist or not
                    if (File.Exists(nbiFilePath))
                    {
                        //Load NBI file
                        NB_ERROR_CODE ret = jobData.Load(READ_DATA_TYPES.RD_DEFAULT, nbiFilePath, false, true);
                        if (ret == NB_ERROR_CODE.EC_SUCCESS)
                        {
                            targetProfile = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBProfile;
                            if (targetProfile == null)
                            {
                                // A job without a target profile is turned into a COMException, so
                                // the catch below converts it into a false return.
                                throw new COMException("Verification failed:  invalid online profile");
                            }

                            //match with the subscription ID
                            string currSubcriptionID = targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
                            // The match ignores case, so IDs that differ only in letter case are
                            // accepted.
                            if (string.Compare(subscriptionID, currSubcriptionID, true) == 0)
                            {
                                //get and format the last backup date time
                                DateTime dateTime = (DateTime)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPDATE);
                                // Formats the current culture's short date, a space, the 24-hour
                                // hour without padding, a colon and a two-digit minute; for
                                // example 9:05 ends in "9:05" and 14:07 ends in "14:07".
                                StringBuilder sb = new StringBuilder();
                                sb.Append(dateTime.ToShortDateString());
                                sb.Append(' ');
                                sb.Append(dateTime.Hour);
                                sb.Append(':');
                                sb.Append(dateTime.Minute.ToString("00"));
                                lastBackupDateTime = sb.ToString();
                                bRet = true;
                            }
                            else
                            {
                                // A mismatch clears the output string, unlike the early-exit
                                // paths, which leave it unchanged.
                                lastBackupDateTime = "";
                                bRet = false;
                            }
                        }
                    }
                }
            }
            catch (COMException)
            {
                bRet = false;
            }

            // Reached after success or a caught COMException, so the profile is released on both
            // paths.
            UtilityFunctions.DisposeCOMObject(targetProfile);
            targetProfile = null;

            return bRet;
        }

    }
}
