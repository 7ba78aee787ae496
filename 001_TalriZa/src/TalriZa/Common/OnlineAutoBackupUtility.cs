/*
 * Helpers for online automatic backup, built on NBEngineLib COM objects. They locate the job and
 * info files under the engine's files folder, and write online credentials into a job's target
 * profile. They use the task scheduler to check whether an online backup, restore or delete task
 * is running, and they verify an account against the online service. Verifying by e-mail takes two
 * steps: the address is first resolved to a storage subscription ID, then that ID and the password
 * are sent as a login query. Failures come back as false or empty strings rather than exceptions,
 * and fetched COM objects are released through UtilityFunctions.DisposeCOMObject once read.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using TalriZa.WindowsAPI;
using TalriZa.Wrapper.NBBridge;

using NBEngineLib;
using TalriZa.Wizard;

namespace TalriZa.Common
{
	internal class OnlineAutoBackupUtility
	{
		// Online service login Constants
		public const int minPasswordLength = 6;
		public const int maxPasswordLength = 64;

		// Gets online Autobackup job file path
		public static string OnelineAutoBackupFilePath
		{
			// Combines the engine's files-folder preference with the job file name. The preference
			// must be a string, because a null from the as-cast makes Path.Combine throw.
			get
			{
				string path = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
				path = Path.Combine(path, VersionControl.OnlineAutobackupJobFileName);
				return path;
			}
		}

		// Get Online Autobackup info file path
		public static string OnlineAutoBackupInfoFile
		{
			// Same folder as the job file path, combined with the info file name instead.
			get
			{
				string path = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
				path = Path.Combine(path, VersionControl.OnlineAutoBackupInfoFile);
				return path;
			}
		}

		/// <summary>
		/// Returns false for a null job, an empty user name or password, or a job without a target
		/// profile. Callers must pass non-null strings, since Length is read directly. Otherwise it
		/// sets both credentials and the online server type, then writes the profile back into the
		/// job.
		/// </summary>
		public static bool UpdateJobOnlineProfile(ref IJobData jobData, string userName, string password)
		{
			if (jobData == null) return false;

			if (userName.Length <= 0 ||
				password.Length <= 0)
				return false;

			INBProfile targetProfile = jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBProfile;
			if (targetProfile == null)
				return false;

			// determine if changes are really needed
			string profileUserName = targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
			string profilePWord = targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD) as string;

			// String.CompareTo is a case-sensitive, culture-aware comparison, so a name that
			// differs only in case is written again. When both values match, the profile is
			// released and nothing is changed.
			if (userName.CompareTo(profileUserName) == 0 && password.CompareTo(profilePWord) == 0)
			{
				UtilityFunctions.DisposeCOMObject(targetProfile);
				return true;
			}

			// inject account information
			targetProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, userName);
			targetProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD, password);

			targetProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME);
			targetProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SERVERTYPE, SERVER_TYPE.eTypeOnline);

			// Storing the collection again puts the changed profile into the job; only afterwards
			// is the local reference released.
			jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, targetProfile);
			UtilityFunctions.DisposeCOMObject(targetProfile);

			return true;
		}

		#region Online AB account file handling & verification
		/// <summary>
		/// Only null or empty is rejected; any other string, including whitespace, counts as valid.
		/// </summary>
		public static bool IsValidSubscriptionID(string subscriptionID)
		{
			if (subscriptionID == null || subscriptionID == "") return false;

			return true;
		}

		/// <summary>
		/// Same rule as for subscription IDs: only null or empty fails.
		/// </summary>
		public static bool IsValidPassword(string password)
		{
			if (password == null || password == "") return false;

			return true;
		}

		// check if Autobackup job is currently running
		public static bool IsAutobackupProcessRunning(ref RunningProcess eRunningProcessType, ref string runningJobName, ref string runningJobMsg)
		{
			// If attaching to the scheduler fails, the method returns false and leaves the three
			// ref arguments as the caller passed them.
			NBTaskSchedulerWrapper scheduler = new NBTaskSchedulerWrapper();
			if (!scheduler.CreateInstanceAndAttach(false)) return false;

			bool isRunning = false;

			// Check if online Autobackup process running
			string autoBackupJob = VersionControl.OnlineAutobackupJobFileName;
			string autoRestoreJob = VersionControl.OnlineAutoRestoreJobFileName;
			string autoDeleteJob = VersionControl.OnlineAutoDeleteJobFileName;

			// Backup, restore and delete tasks are checked in that order, and the first running
			// one wins. All three report the same IDS_AUTO_BACKUP_RUNNING message; they differ
			// only in job name and RunningProcess value.
			if (scheduler.IsTaskRunning(autoBackupJob))
			{
				runningJobName = autoBackupJob;
				runningJobMsg = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
				eRunningProcessType = RunningProcess.AutoBackup;
				isRunning = true;
			}
			else if (scheduler.IsTaskRunning(autoRestoreJob))
			{
				runningJobName = autoRestoreJob;
				runningJobMsg = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
				eRunningProcessType = RunningProcess.AutoRestore;
				isRunning = true;
			}
			else if (scheduler.IsTaskRunning(autoDeleteJob))
			{
				runningJobName = autoDeleteJob;
				runningJobMsg = UtilityFunctions.LoadString("IDS_AUTO_BACKUP_RUNNING");
				eRunningProcessType = RunningProcess.AutoDelete;
				isRunning = true;
			}
			else
			{
				// No task is running, so the outputs are reset and no stale caller values survive.
				runningJobName = "";
				runningJobMsg = "";
				eRunningProcessType = RunningProcess.None;
				isRunning = false;
			}
			return isRunning;
		}

		// get path for older (e.g. 5.5.x) online AB account info file natively
		public static string GetOnlineAccountFilePath()
		{
			// Any failure below, such as a null folder location or an empty path, turns into an
			// empty return value.
			string strOnlineAccountFilePath = "";

			try
			{
				IntPtr pidl = IntPtr.Zero;
				// Resolves the user's Documents folder (CSIDL_PERSONAL) as an item ID list, then
				// converts it to a path in a 256-character buffer.
				ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_PERSONAL, ref pidl);
				if (pidl == IntPtr.Zero) throw new Exception("Memory error");

				StringBuilder folderPath = new StringBuilder(256); if (folderPath == null)	throw new Exception("Memory error");
				ShellAPI.SHGetPathFromIDList(pidl, folderPath);
				strOnlineAccountFilePath = folderPath.ToString(); if (strOnlineAccountFilePath.Length <= 0) throw new Exception("Memory error");
				strOnlineAccountFilePath = Path.Combine(strOnlineAccountFilePath, VersionControl.OnlineAccountFile);
			}
			catch (Exception)
			{
				strOnlineAccountFilePath = "";
			}
			return strOnlineAccountFilePath;
		}

		// gets (first) active subscription ID of pro account
		public static string GetActiveUserID(ref IOnlineService onlineService, string emailAddress)
		{
			// An invalid address returns an empty string before the service is touched.
			if (!UtilityFunctions.IsValidEmailAddress(emailAddress))
				return "";

			try
			{
				string activeUserID = "";
				// The address is stored on the caller's service object before the subscribed
				// products collection is requested from it.
				onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_EMAIL_ADDRESS, emailAddress);

				INBCollection nbCollection = onlineService.GetCollection(NB_ONLINE_COLLECTION_TYPE.NB_ONLINE_COLLECTION_SUBSCRIBED_PRODUCTS) as INBCollection;
				if (nbCollection == null)
					return "";

				// Scans products in order and stops at the first non-empty storage subscription
				// ID. If no item has one, the value read from the last item is returned, which may
				// be empty or null.
				for (ulong i = 0; i < nbCollection.GetCount(); i++)
				{
					IOnlineServiceData onlineServiceData = nbCollection.At(i) as IOnlineServiceData;

					uint productID = (uint)onlineServiceData.GetProperty(NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_ID);
					activeUserID = (string)onlineServiceData.GetProperty(NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_STORAGE_SUBSCRIPTION_ID);

					// The ID is copied out before the item is released, so the check below still
					// has it.
					UtilityFunctions.DisposeCOMObject(onlineServiceData);
					if (!string.IsNullOrEmpty(activeUserID))
						break;
				}
				UtilityFunctions.DisposeCOMObject(nbCollection);

				return activeUserID;
			}
			catch(Exception)
			{
				// Any exception from the service, including a failed property cast, gives an empty
				// string.
				return "";
			}


		}

		// verify online account by e-mail address and password
		public static bool VerifyUserAccountWithEmail(ref IOnlineService onlineService, string emailAddress, string password)
		{
			bool result = false;

			string wndTitle = App.AppTitle;
			// Trimming makes whitespace-only values count as empty. Callers must pass non-null
			// strings, since Trim runs before the try block.
			emailAddress = emailAddress.Trim();
			password = password.Trim();

			if (string.IsNullOrEmpty(emailAddress) || string.IsNullOrEmpty(password))
			{
				return false;
			}

			try
			{
				// An address with no subscription ID fails verification without a login attempt.
				string subscriptionID = GetActiveUserID(ref onlineService, emailAddress);
				if (string.IsNullOrEmpty(subscriptionID))
				{
					return result;
				}

				// The trimmed password is passed on and trimmed again there, which leaves it
				// unchanged.
				result = VerifyUserAccountWithSubscriptionID(ref onlineService, subscriptionID, password);
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		public static bool VerifyUserAccountWithSubscriptionID(ref IOnlineService onlineService, string subscriptionID, string password)
		{
			string wndTitle = App.AppTitle;
			subscriptionID = subscriptionID.Trim();
			password = password.Trim();

			if (string.IsNullOrEmpty(subscriptionID) || string.IsNullOrEmpty(password))
			{
				return false;
			}

            bool result = false;

            try
            {
                // The ID and password must be set on the caller's service object before
                // ExecuteQuery runs the login query. A false query result or any exception gives
                // false.
                onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID, subscriptionID);
                onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD, password);
                result = onlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_LOGIN_USER);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
		}
		#endregion

		/// <summary>
		/// Maps an account state to a localized label. Unknown shares the Pending label, and the
		/// fraud and abuse states share one Disabled label. New and NewPasswordRequired load engine
		/// resource IDs rather than string keys, and any unlisted state gives an empty string.
		/// </summary>
		public static string GetAcountStateString(AccountState eAccountState)
		{
			string retval;
			switch (eAccountState)
			{
				case AccountState.eAccountStateNew:
					retval = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_NEW);
					break;
				case AccountState.eAccountStateUnknown:
				case AccountState.eAccountStatePending:
					retval = UtilityFunctions.LoadString("IDS_PENDING");
					break;
				case AccountState.eAccountStateActive:
					retval = UtilityFunctions.LoadString("IDS_ACTIVE");
					break;
				case AccountState.eAccountStateCancelled:
					retval = UtilityFunctions.LoadString("IDS_CANCELLED");
					break;
				case AccountState.eAccountStateExpired:
					retval = UtilityFunctions.LoadString("IDS_EXPIRED");
					break;
				case AccountState.eAccountStateDisabledFraud:
				case AccountState.eAccountStateDisabledAbuse:
					retval = UtilityFunctions.LoadString("IDS_DISABLED");
					break;
				case AccountState.eAccountStateNewPasswordRequired:
					retval = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_CHANGE_PASSWORD);
					break;
				default:
					retval = "";
					break;
			}
			return retval;
		}

		/// <summary>
		/// Check whether the input userName(email) is same with the profile user name in nbi file
		/// </summary>
		public static bool VerifyBackupUserID(string nbiFilePath, string userName, ref string lastBackupDateTime)
		{
			// Returns false without touching lastBackupDateTime for empty arguments, a missing
			// file or a failed load. A matching name also sets the last backup time, while a
			// different name clears it.
			if (string.IsNullOrEmpty(nbiFilePath) || string.IsNullOrEmpty(userName))
			{ return false; }

			bool retVal = false;
			JobData job = null;
			INBProfile jobprofile = null;
			try
			{
				job = new JobData();
				if (job != null && File.Exists(nbiFilePath))
				{
					NB_ERROR_CODE nbResult = job.Load(READ_DATA_TYPES.RD_DEFAULT, nbiFilePath, false, true);
					if (nbResult == NB_ERROR_CODE.EC_SUCCESS)
					{
						// make sure the subscription ID is matching
						jobprofile = job.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE) as INBProfile;
						if (jobprofile == null)
						{
							// Thrown as a COMException so the catch below turns it into a false
							// result.
							throw new COMException("Verification failed:  invalid online profile");
						}

						string profileName = jobprofile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
						// The comparison ignores case, so the same e-mail with different
						// capitalization still matches.
						if (string.Compare(userName, profileName, true) == 0)
						{
							// Hour and minute are appended as plain integers without padding, so
							// 9:05 becomes the current culture's short date followed by 9:5.
							DateTime lastDateTime = (DateTime)job.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPDATE);
							StringBuilder datetimeString = new StringBuilder();
							datetimeString.Append(lastDateTime.ToShortDateString());
							datetimeString.Append(' ');
							datetimeString.Append(lastDateTime.Hour);
							datetimeString.Append(':');
							datetimeString.Append(lastDateTime.Minute);
							lastBackupDateTime = datetimeString.ToString();

							retVal = true;
						}
						else
						{
							lastBackupDateTime = "";
							retVal = false;
						}
					}
				}
			}
			catch (COMException)
			{
				retVal = false;
			}

			// Release runs after the try/catch, so it also happens after a caught COMException.
			// Either reference may still be null here.
			UtilityFunctions.DisposeCOMObject(job);
			job = null;

			UtilityFunctions.DisposeCOMObject(jobprofile);
			jobprofile = null;

			return retVal;
		}
	}
}
