/*
 * Adapts a native Pogoplug component from NBOnlineServiceLib to the ICloudService interface and
 * keeps a cache of signed-in accounts. The constructor creates and initializes the component and
 * throws if that fails. Login and Register turn the returned data pairs into a PogoplugAccount,
 * release the native object at once, and replace any cached account with the same email.
 * QueryPlans and QueryFileInfos copy each item of a native collection into a managed object and
 * release the item. Refresh updates the cached account whose email matches the service's answer,
 * and Dispose releases the accounts and the component.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;


namespace Ellemex.CloudAccess.Pogoplug
{
    /// <summary>
    /// The Pogoplug implementation
    /// </summary>
    class Pogoplug : ICloudService, IDisposable
    {
        /// <summary>
        /// Set to null only by Dispose, since a failed constructor throws. The members that check
        /// it return null, Unkown or a fixed message once it is gone.
        /// </summary>
        private NBOnlineServiceLib.INBPogoplug _pogoplug;

        /// <summary>
        /// Login and Register call RemoveAccount before adding, so this list holds one entry per
        /// login email. Refresh updates entries in place rather than adding new ones.
        /// </summary>
        private readonly List<ICloudAccount> _accounts = new List<ICloudAccount>();

        /// <summary>
        /// Gets the type of the cloud service.
        /// </summary>
        public CloudService.Type CloudServiceType { get { return CloudService.Type.Pogoplug; } }

        /// <summary>
        /// Gets the last error code.
        /// </summary>
        public ErrorCode LastErrorCode
        {
            get
            {
                // After Dispose there is no component to ask, so the error is reported as Unkown.
                if (null == _pogoplug)
                {
                    return ErrorCode.Unkown;
                }
                NBOnlineServiceLib.E_POGOPLUG_ERROR_CODE errorCode = _pogoplug.GetLastErrorCode();
                ErrorCode code = ErrorCode.Success;
                // Only four native codes are mapped; any other value, including ones added to the
                // native enum later, becomes Unkown.
                switch (errorCode)
                {
                    case (NBOnlineServiceLib.E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_NEED_TO_AGREE_NEW_TERMS):
                        code = ErrorCode.NeedTermsPolicy;
                        break;
                    case (NBOnlineServiceLib.E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_CONNECTION_FAILED):
                        code = ErrorCode.InternetConnectionIssues;
                        break;
                    case (NBOnlineServiceLib.E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_NO_ENOUGH_SPACE):
                        code = ErrorCode.NoEnoughSpace;
                        break;
                    case (NBOnlineServiceLib.E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_SUCCESS):
                        code = ErrorCode.Success;
                        break;
                    default:
                        code = ErrorCode.Unkown;
                        break;
                }
                return code;
            }
        }

        /// <summary>
        /// Gets the last error.
        /// </summary>
        public string LastError
        {
            get
            {
                if (null == _pogoplug)
                {
                    // Fixed message for the disposed state, because the native error string can't
                    // be read without the component.
                    return "Failed to load the local pogoplug components.";
                }
                return _pogoplug.GetLastErrorString();
            }
        }
        /// <summary>
        /// Gets the accounts.
        /// </summary>
        public IEnumerable<ICloudAccount> Accounts
        {
            get
            {
                return _accounts;
            }
        }

        /// <summary>
        /// Logins the specified email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <param name="retryAcceptPolice">if set to <c>true</c> [retry accept police].</param>
        /// <returns></returns>
        public ICloudAccount Login(string email, string password, bool retryAcceptPolice = false)
        {
            if (null == _pogoplug)
            {
                return null;
            }
            // When retryAcceptPolice is true, the terms are accepted for this email before logging
            // in. If acceptance fails, null is returned without a login attempt.
            if (retryAcceptPolice && !_pogoplug.AcceptTOS(email))
            {
                return null;
            }
            // A null result means the login failed; the reason can then be read from LastError and
            // LastErrorCode.
            NBOnlineServiceLib.INBDataPaires loginInfo = _pogoplug.Login(email, password);
            if (null == loginInfo)
            {
                return null;
            }
            PogoplugAccount account = new PogoplugAccount(loginInfo);

            // The account has already copied what it needs from loginInfo in its constructor, so
            // the native object is released right away.
            CloudService.DisposeCOMObject(loginInfo);
            loginInfo = null;

            account.LastSignedDateTime = DateTime.Now;
            account.IsSignedIn = true;

            // Any cached account with the same email is disposed and removed, so a second login
            // for one email leaves one entry, not two. The match uses the email passed in, not the
            // email stored in the returned data.
            RemoveAccount(email);
            _accounts.Add(account);
            return account;
        }

        /// <summary>
        /// Registers the specified email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public ICloudAccount Register(string email, string password)
        {
            if (null == _pogoplug || string.IsNullOrEmpty(email))
            {
                return null;
            }

            // The country code comes from the current UI culture. For example, "en-US" gives
            // region "US", which becomes "us". A neutral culture such as "fr" is first turned into
            // a specific culture by CreateSpecificCulture.
            string countryISOCode = new RegionInfo(CultureInfo.CreateSpecificCulture(Thread.CurrentThread.CurrentUICulture.Name).Name).TwoLetterISORegionName;
            countryISOCode = countryISOCode.ToLower();

            NBOnlineServiceLib.NBDataPaires accountInfo = new NBOnlineServiceLib.NBDataPaires();
            accountInfo.SetData((short)CloudService.Pogoplug.AccountBasicDataPairNames.POGOPLUG_ACCOUNT_BASIC_DATAPAIR_EMAIL, email);
            accountInfo.SetData((short)CloudService.Pogoplug.AccountBasicDataPairNames.POGOPLUG_ACCOUNT_BASIC_DATAPAIR_PASSWORD, password);
            // First and last names are sent as empty strings; only email, password and country
            // carry values.
            accountInfo.SetData((short)CloudService.Pogoplug.AccountBasicDataPairNames.POGOPLUG_ACCOUNT_BASIC_DATAPAIR_FIRST_NAME, "");
            accountInfo.SetData((short)CloudService.Pogoplug.AccountBasicDataPairNames.POGOPLUG_ACCOUNT_BASIC_DATAPAIR_COUNTRY_ISO_CODE, countryISOCode);
            accountInfo.SetData((short)CloudService.Pogoplug.AccountBasicDataPairNames.POGOPLUG_ACCOUNT_BASIC_DATAPAIR_LAST_NAME, "");
            // A null result means the account was not created. Otherwise the new account is
            // treated as signed in, just as after Login.
            NBOnlineServiceLib.INBDataPaires newAccountDetails = _pogoplug.CreateAccount(accountInfo);
            if (null == newAccountDetails)
            {
                return null;
            }
            PogoplugAccount account = new PogoplugAccount(newAccountDetails);
            CloudService.DisposeCOMObject(newAccountDetails);
            newAccountDetails = null;

            account.LastSignedDateTime = DateTime.Now;
            account.IsSignedIn = true;

            RemoveAccount(email);
            _accounts.Add(account);
            return account;
        }
        /// <summary>
        /// Logouts this instance.
        /// </summary>
        /// <returns></returns>
        public bool Logout()
        {
            // The cached accounts are neither removed nor marked as signed out here.
            return _pogoplug.Logout();
        }
        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public bool DeleteFile(string fileName)
        {
            return _pogoplug.DeletePogoplugFile(fileName);
        }
        
        /// <summary>
        /// Queries the plans.
        /// </summary>
        /// <returns></returns>
        public List<ICloudPlan> QueryPlans()
        {
            // Returns null when the service gives no collection. Otherwise it returns a list,
            // which may be empty.
            List<ICloudPlan> planList = null;
            //  to be consistent with pogoplug's cloud env, we send the currency symbol to get available plan list which currency is matched user current country characters.
            string currency = new RegionInfo(CultureInfo.CreateSpecificCulture(Thread.CurrentThread.CurrentUICulture.Name).Name).ISOCurrencySymbol;
            // The currency also comes from the UI culture. For example, "de-DE" gives "EUR".
            NBOnlineServiceLib.INBDataCollection nbParis = _pogoplug.GetPlanList(currency);
            if (null != nbParis)
            {
                planList = new List<ICloudPlan>();
                // Each plan copies its values from the data pairs in its constructor, so each item
                // is released right after conversion and the collection after the loop.
                for (int i = 0; i < nbParis.GetCount(); i++)
                {
                    NBOnlineServiceLib.INBDataPaires paires = nbParis.At((UInt32)i);
                    planList.Add(new PogoplugPlan(paires));
                    CloudService.DisposeCOMObject(paires);
                }
                CloudService.DisposeCOMObject(nbParis);
            }
            return planList;
        }

        /// <summary>
        /// Queries the file infos.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="attricutes">The attributes.</param>
        /// <returns></returns>
        public List<ICloudFileInfo> QueryFileInfos(string path, CloudFileAttributes attricutes)
        {
            if (null == _pogoplug)
            {
                return null;
            }
            List<ICloudFileInfo> fileInfoCollection = new List<ICloudFileInfo>();
            // BOTH is the default and is kept when both flags are set or when neither is set.
            NBOnlineServiceLib.E_POGOPLUG_FILE_TYPE pogoplugFileType = NBOnlineServiceLib.E_POGOPLUG_FILE_TYPE.POGOPLUG_FILE_TYPE_BOTH;
            //  We can't use flag to get both file and dictionary data.
            if (!attricutes.HasFlag(CloudFileAttributes.File) || !attricutes.HasFlag(CloudFileAttributes.Directory))
            {

                // The type is narrowed only when exactly one flag is set. File alone gives FILE
                // and Directory alone gives DIR, while File|Directory and an empty value both keep
                // BOTH.
                if (attricutes.HasFlag(CloudFileAttributes.File))
                {
                    pogoplugFileType = NBOnlineServiceLib.E_POGOPLUG_FILE_TYPE.POGOPLUG_FILE_TYPE_FILE;
                }
                else if (attricutes.HasFlag(CloudFileAttributes.Directory))
                {
                    pogoplugFileType = NBOnlineServiceLib.E_POGOPLUG_FILE_TYPE.POGOPLUG_FILE_TYPE_DIR;
                }
            }
            NBOnlineServiceLib.INBDataCollection fileInfoList = _pogoplug.GetFileList(
                path,
                pogoplugFileType,
                0,
                0);
            // Any exception during iteration is swallowed, and the entries collected so far are
            // returned. The finally block still releases the collection.
            try
            {
                for (UInt32 i = 0; i < fileInfoList.GetCount(); i++)
                {
                    NBOnlineServiceLib.INBDataPaires paires = fileInfoList.At(i);
                    // Null items are skipped instead of ending the loop.
                    if (paires != null)
                    {
                        fileInfoCollection.Add(new PogoplugFileInfo(paires));
                        CloudService.DisposeCOMObject(paires);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloudService.DisposeCOMObject(fileInfoList);
            }
            return fileInfoCollection;
        }
        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        /// <returns></returns>
        public ICloudAccount Refresh()
        {
            if (null == _pogoplug)
            {
                return null;
            }
            ICloudAccount account = null;
            try
            {
                NBOnlineServiceLib.INBDataPaires accountInfo = _pogoplug.GetAccountInfo(true);
                if (null == accountInfo)
                {
                    // The exception only routes control to the logging catch below, so the method
                    // returns null.
                    throw new OperationCanceledException("Failed to get account information.");
                }
                string email = accountInfo.GetData((short)CloudService.Pogoplug.AccountBasicDataPairNames.POGOPLUG_ACCOUNT_BASIC_DATAPAIR_EMAIL);
                // The email reported by the service picks the cached account. If none matches, the
                // fetched info is released and null is returned, and no new entry is added.
                IEnumerable<ICloudAccount> accountsQuery = _accounts.Where(Item => Item.Email == email);
                if (null != accountsQuery && accountsQuery.Count() > 0)
                {
                    // Takes the first match; RemoveAccount keeps at most one entry per login
                    // email.
                    PogoplugAccount refreshedAccount = accountsQuery.ElementAt(0) as PogoplugAccount;
                    if (null == refreshedAccount)
                    {
                        throw new OperationCanceledException("Something wrong with code, should can be converted to PogoplugAccount.");
                    }
                    // Updating in place means callers already holding this account object see the
                    // refreshed data.
                    refreshedAccount.Assign(accountInfo);
                    account = refreshedAccount;
                }
                CloudService.DisposeCOMObject(accountInfo);
            }
            catch (OperationCanceledException ex)
            {
                Trace.TraceError(ex.Message);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
           return account;
        }
        #region IDisposable - Part of the dispose pattern, this is the implementation of the interface
        public void Dispose()
        {
            // Pass true to say that we are disposing, as the finalizer must pass false
            // when executing Dispose(bool).
            Dispose(true);
            // For efficiencies sake, if you never created a finalizer
            // (i.e. never created a destructor, then tell the garbage
            // collector not to run it
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposing flag is not read. Cached accounts are disposed and cleared before the
        /// component they came from is released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            foreach (var acc in _accounts)
            {
                var disp = acc as IDisposable;
                if (null != disp)
                {
                    disp.Dispose();
                }
            }
            _accounts.Clear();

            CloudService.DisposeCOMObject(_pogoplug);
            _pogoplug = null;
        }
        #endregion IDisposable


        /// <summary>
        /// hostAddress and logPath are passed unchanged to Initial, and either may be null.
        /// </summary>
        public Pogoplug(string hostAddress = null, string logPath = null)
        {
            _pogoplug = new NBOnlineServiceLib.NBPogoplug();
            bool success = _pogoplug.Initial(false, hostAddress, logPath);
            if (!success)
            {
                // The component is released before throwing, so no instance exists with a
                // half-initialized native object.
                CloudService.DisposeCOMObject(_pogoplug);
                _pogoplug = null;
                throw new ArgumentNullException("Can't load the pogoplug component.");
            }
        }

        /// <summary>
        /// Returns the first cached account with this email, or null when none matches.
        /// </summary>
        private ICloudAccount FindCloudAccount(string email)
        {
            if (null == _accounts)
            {
                return null;
            }
            var query = _accounts.Where(Item => Item.Email == email);
            if (null == query || query.Count() <= 0)
            {
                return null;
            }
            return query.First();
        }
        private int RemoveAccount(string email)
        {
            if (null == _accounts)
            {
                return 0;
            }
            int removedCount = 0;
            // The index only moves forward when nothing is removed, because RemoveAt shifts the
            // next element into slot i. For example, with emails [a, b, a] and email a, index 0 is
            // removed, b moves to 0, i becomes 1, and that a is removed, so the method returns 2.
            for (int i = 0; i < _accounts.Count; )
            {
                if (_accounts[i].Email == email)
                {
                    // Each removed account is disposed if it implements IDisposable.
                    IDisposable disp = _accounts[i] as IDisposable;
                    if (null != disp)
                    {
                        disp.Dispose();
                    }
                    _accounts.RemoveAt(i);
                    ++removedCount;
                    continue;
                }
                ++i;
            }
            return removedCount;
        }
    }
}
