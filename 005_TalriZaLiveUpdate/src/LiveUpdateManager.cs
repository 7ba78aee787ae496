using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using Microsoft.Win32;

namespace TalriZa.LiveUpdate
{
    /// <summary>
    /// Live Update user setting
    /// </summary>
    public enum LiveUpdateOption
    {
        /// <summary>
        /// None also means "nothing stored". A stored 0 is treated like a missing value and falls
        /// through to the next registry hive.
        /// </summary>
        None = 0,
        Automatically,
        DefineWhenToInstall,
        DefineWhenToDownload,
        Manually,
        /// <summary>
        /// Never check for updates. Appended so the stored numbers of the options above stay.
        /// </summary>
        Never
    }

    /// <summary>
    /// Process-wide singleton that runs one check at a time. StartCheck discards the previous
    /// native handle and result, and every outcome is reported only through LiveUpdateState.
    /// </summary>
    public class LiveUpdateManager
    {
        /// <summary>
        /// Holds skipped versions joined by ';'. CheckSkipVersion also accepts ',' as a separator
        /// when reading.
        /// </summary>
        private const string KEYNAME_LIVE_UPDATE_SKIPPED_VERSION = "LiveUpdateSkippedVersion";
        /// <summary>
        /// Get manager instance
        /// </summary>
        public static LiveUpdateManager Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        /// <summary>
        /// Live Update Process call back 
        /// </summary>
        public Action<LiveUpdateProcess> LiveUpdateState = d => { };

        /// <summary>
        /// Cancel Flag
        /// </summary>
        public bool IsCancelled
        {
            get { return isCancelled; }
            set { isCancelled = value; }
        }

        /// <summary>
        /// user sid，
        /// </summary>
        public String SID { get; set; }
        /// <summary>
        /// LiveUpdateProduct
        /// </summary>
        public LiveUpdateProduct LiveUpdateProduct
        {
            get { return liveUpdateProduct; }
            private set { liveUpdateProduct = value; }
        }
        /// <summary>
        /// 忽略当前版本
        /// </summary>
        public bool SkipThisVersion()
        {
            // Nothing can be skipped before a check has produced a product.
            if (liveUpdateProduct == null)
                return false;

            // Already listed, so nothing is appended; this also avoids duplicate entries.
            if (CheckSkipVersion(liveUpdateProduct) == true)
                return true;

            try
            {
                // The write always goes to HKCU, whether or not the check ran from the service.
                RegistryKey key = Registry.CurrentUser;
                RegistryKey newSubKey = key.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA, true);
                if (newSubKey == null)
                {
                    newSubKey = key.CreateSubKey(REGISTRY_ELLEMEX_TALRIZA);
                }

                if (newSubKey != null)
                {
                    // 每次忽略，记得添加分号
                    string skipValues = string.Empty;
                    object o = newSubKey.GetValue(KEYNAME_LIVE_UPDATE_SKIPPED_VERSION, "");
                    if (o != null)
                        skipValues = o.ToString();
                    // The separator goes only between entries. An empty value becomes "2.1"; "2.1"
                    // becomes "2.1;2.2".
                    if (string.IsNullOrEmpty(skipValues) == false)
                        skipValues += ";";
                    skipValues += liveUpdateProduct.NewestVersion;

                    newSubKey.SetValue(KEYNAME_LIVE_UPDATE_SKIPPED_VERSION, skipValues, RegistryValueKind.String);

                    liveUpdateProduct.IsSkipVersion = true;
                    newSubKey.Close();
                }
                key.Close();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.Write(@"SetUserOption Failed, {0}", e.Message);
            }

            // Also returns true when the registry write threw. IsSkipVersion is set only when the
            // value was actually written.
            return true;
        }

        /// <summary>
        /// 获取正确的用户LiveUpdate选项，会检测HKCU HKLM
        /// </summary>
        public LiveUpdateOption GetUserOption()
        {
            LiveUpdateOption opt = LiveUpdateOption.None;

            // The per-user setting wins. HKLM is read only when HKCU has no key, no value, a
            // non-numeric value, or 0.
            RegistryKey hkcu = Registry.CurrentUser;
            opt = GetUserOptionByRegKey(hkcu);
            if (opt == LiveUpdateOption.None)
            {
                RegistryKey hklm = Registry.LocalMachine;
                opt = GetUserOptionByRegKey(hklm);
            }

            // 均不存在，则改为Manually
            if (opt == LiveUpdateOption.None)
                opt = LiveUpdateOption.Manually;
            
            hkcu.Close();

            return opt;
        }
        /// <summary>
        /// 设置用户选项
        /// </summary>
        public void SetUserOption(LiveUpdateOption opt)
        {
            RegistryKey key = Registry.CurrentUser;
            try
            {
                RegistryKey newSubKey = key.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA, true);
                if (newSubKey == null)
                {
                    newSubKey = key.CreateSubKey(REGISTRY_ELLEMEX_TALRIZA);
                }

                if (newSubKey != null)
                {
                    // Stored as a DWORD of the enum number, e.g. Manually is 4.
                    // GetUserOptionByRegKey parses it back through ToString.
                    newSubKey.SetValue(KEYNAME_LIVE_UPDATE_OPTION, (int)opt, RegistryValueKind.DWord);
                    newSubKey.Close();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.Write(@"SetUserOption Failed, {0}", e.Message);
            }

            key.Close();
        }
        /// <summary>
        /// Returns None when the key or value is missing or not a number; a missing value makes
        /// ToString throw, which is caught. Any other integer is cast as is, so a value outside 0–5
        /// passes through unnamed.
        /// </summary>
        private static LiveUpdateOption GetUserOptionByRegKey(RegistryKey key)
        {
            LiveUpdateOption opt = LiveUpdateOption.None;
            try
            {
                RegistryKey newSubKey = key.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                if (newSubKey != null)
                {
                    int ropt = Convert.ToInt32(newSubKey.GetValue(KEYNAME_LIVE_UPDATE_OPTION).ToString());
                    opt = (LiveUpdateOption)ropt;
                    newSubKey.Close();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.Write(@"GetUserOptionByRegKey Failed, {0}", e.Message);
            }

            return opt;
        }
        /// <summary>
        /// Start Checking, asynchronous
        /// </summary>
        /// <param name="isNTService">is call from service</param>
        /// <returns>Succeed or Failed</returns>
        public bool StartCheck(bool isNTService)
        {
            // Must be set before the thread starts, because CheckSkipVersion later reads it to
            // choose the registry hive.
            isCallFromNTService = isNTService;

            Trace.WriteLine("StartCheck");

            // Clears a Cancel left from an earlier run, which would otherwise stop this one at its
            // first check.
            IsCancelled = false;
            if (localLiveUpdateWrapper != null)
            {
                // Frees the previous native handle before the wrapper is replaced. Destory zeroes
                // the handle, so the old wrapper's finalizer does not free it again.
                localLiveUpdateWrapper.Destory();
            }

            // Cleared so readers do not see the previous result while the new check runs.
            LiveUpdateProduct = null;
            localLiveUpdateWrapper = new NLiveUpdateWrapper();
            taskThread = new Thread(ThreadProc);
            taskThread.Name = "Ellemex TalriZa Live Update Task Thread";
            taskThread.SetApartmentState(ApartmentState.STA);
            taskThread.Start();

            // Always true. Success or failure of the check arrives later through LiveUpdateState.
            return true;
        }
        /// <summary>
        /// Destory the manager
        /// </summary>
        public void Destory()
        {
            if (localLiveUpdateWrapper != null)
            {
                localLiveUpdateWrapper.Destory();
            }
        }

        /// <summary>
        /// Cancel all Live Update opertions
        /// </summary>
        public void Cancel()
        {
            // ThreadProc reads this flag only between steps. The wrapper Cancel asks the native
            // side to abort the step in progress.
            IsCancelled = true;

            if (localLiveUpdateWrapper != null)
            {
                localLiveUpdateWrapper.Cancel();
            }
        }
        /// <summary>
        /// After Check Update, Can Download the updated files
        /// Process in Thread, asynchronous
        /// </summary>
        public void Download()
        {
            Trace.WriteLine("Download");
            LiveUpdateProcess process = new LiveUpdateProcess();
            // 设置准备下载的产品信息
            if (localLiveUpdateWrapper.SetDownloadProduct(liveUpdateProduct) == false)
            {
                process.IsSuccess = false;
                process.State = enumLiveUpdateProcessState.StateDownloadEnd;
                LiveUpdateState(process);
                return;
            }

            // Subscribed before the download starts so no progress change is missed. Each Download
            // call on the same product adds another handler, so every change is then reported once
            // per call.
            liveUpdateProduct.PropertyChanged += liveUpdateProduct_PropertyChanged;
            process.State = enumLiveUpdateProcessState.StateDownloading;
            LiveUpdateState(process);
            // Returns as soon as the download has started. The final result comes from the
            // IsDownloadSuccess change raised by the native callback.
            if (localLiveUpdateWrapper.Download() == false)
            {
                process.IsSuccess = false;
                process.State = enumLiveUpdateProcessState.StateDownloadEnd;
                LiveUpdateState(process);
            }
        }

        /// <summary>
        /// 进度更新等
        /// </summary>
        private void liveUpdateProduct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // pull
            if (e.PropertyName == "Progress")
            {
                // Carries no percentage; listeners read LiveUpdateProduct.Progress themselves.
                LiveUpdateProcess process = new LiveUpdateProcess();
                process.IsSuccess = true;
                process.State = enumLiveUpdateProcessState.StateDownloading;
                LiveUpdateState(process);
            }
            else if (e.PropertyName == "IsDownloadSuccess")
            {
                LiveUpdateProcess process = new LiveUpdateProcess();
                process.IsSuccess = liveUpdateProduct.IsDownloadSuccess;
                process.State = enumLiveUpdateProcessState.StateDownloadEnd;
                LiveUpdateState(process);
            }
        }

        /// <summary>
        /// Launch Update Setup
        /// Process in Thread, asynchronous
        /// </summary>
        public void Launch()
        {
            LiveUpdateProcess process = new LiveUpdateProcess();
            if (localLiveUpdateWrapper.Launch() == false)
            {
                process.IsSuccess = false;
                process.State = enumLiveUpdateProcessState.StateLaunchEnd;
                LiveUpdateState(process);
                return;
            }

            process.IsSuccess = true;
            process.State = enumLiveUpdateProcessState.StateLaunchEnd;
            LiveUpdateState(process);
        }

        /// <summary>
        /// Steps run in a fixed order: network, handle creation, config download, product lookup,
        /// skip check. A failing step reports its own state with IsSuccess false and stops. Cancel
        /// is honoured only at the two checks between steps.
        /// </summary>
        private void ThreadProc()
        {
            // Live Update Begin
            LiveUpdateProcess process = new LiveUpdateProcess();
            process.IsSuccess = true;
            process.State = enumLiveUpdateProcessState.StatePending;
            LiveUpdateState(process);

            // 检查网络
            process.State = enumLiveUpdateProcessState.StateCheckNetwork;
            // Runs before Init because it needs no handle, so an offline machine never creates
            // one.
            if (localLiveUpdateWrapper.CheckNetwork() == false)
            {
                process.IsSuccess = false;
                LiveUpdateState(process);
                return;
            }
            LiveUpdateState(process);

            // Init
            process.State = enumLiveUpdateProcessState.StateInitialize;
            if (localLiveUpdateWrapper.Init(isCallFromNTService) == false)
            {
                process.IsSuccess = false;
                LiveUpdateState(process);
                return;
            }

            LiveUpdateState(process);

            if (IsCancelled)
            {
                process.State = enumLiveUpdateProcessState.StateUserCancel;
                LiveUpdateState(process);

                return;
            }
            
            Trace.WriteLine("DownloadConfigFile");

            // Check Update
            process.State = enumLiveUpdateProcessState.StateCheckLiveUpdate;
            if (localLiveUpdateWrapper.DownloadConfigFile() == false)
            {
                process.IsSuccess = false;
                LiveUpdateState(process);
                
                return;
            }

            if (IsCancelled)
            {
                process.State = enumLiveUpdateProcessState.StateUserCancel;
                LiveUpdateState(process);

                return;
            }

            // Null means no App-type product was listed. It is reported as a failed
            // StateCheckLiveUpdate, while the last line reports the same state with IsSuccess
            // true.
            liveUpdateProduct = localLiveUpdateWrapper.GetLiveUpdateProduct();
            if (liveUpdateProduct == null)
            {
                process.IsSuccess = false;
                LiveUpdateState(process);

                return;
            }

            // Marks IsSkipVersion before the final report, so listeners can hide a skipped
            // version.
            CheckSkipVersion(liveUpdateProduct);

            // Found Update
            process.State = enumLiveUpdateProcessState.StateCheckLiveUpdate;
            LiveUpdateState(process);
        }

        /// <summary>
        /// Check if this version is in SkippedVersion List
        /// </summary>
        /// <param name="pro"></param>
        private bool CheckSkipVersion(LiveUpdateProduct pro)
        {
            if (pro == null)
                return false;

            bool isSkip = false;

            RegistryKey keyCurrentUser = Registry.CurrentUser;
            RegistryKey keyCurrentUsers = Registry.Users;

            try
            {

                RegistryKey keyHKCU = null;
                RegistryKey keyHKU = null;
                //Service Call
                if (isCallFromNTService) // Service
                {
                    string domain = string.Empty;
                    string sid = NTGetUserSID(ref domain);
                    if (string.IsNullOrEmpty(sid) == false) // Running
                    {
                        keyHKU = keyCurrentUsers.OpenSubKey(sid);
                        if (keyHKU != null)
                        {
                            keyHKCU = keyHKU.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                        }
                    }
                }
                else // Last user
                {

                    keyHKCU = keyCurrentUser.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                }

                if (keyHKCU != null)
                {
                    // 每次忽略，记得添加分号
                    object o = keyHKCU.GetValue(KEYNAME_LIVE_UPDATE_SKIPPED_VERSION, "");
                    if (o != null)
                    {
                        string[] skipedVersions 
                            = o.ToString().Split(new char[] { ';', ',' } );
                        foreach (string v in skipedVersions)
                        {
                            if (string.Compare(pro.NewestVersion, v, true) == 0)
                            {
                                pro.IsSkipVersion = true;
                                isSkip = true;
                                break;
                            }
                        }
                    }

                    keyHKCU.Close();
                }

                if (keyHKU != null)
                {
                    keyHKU.Close();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.Write(@"CheckSkipVersion Failed, {0}", e.Message);
            }

            keyCurrentUser.Close();
            keyCurrentUsers.Close();
            return isSkip;
        }

        /* --------------------------------------------------------------------- */
        #region NT Services
        public static string NTGetUserSID(ref string userDomain)
        {
            return NLiveUpdateWrapper.NTGetUserSID(ref userDomain);
        }
        public static bool NTLaunchAsUser(string workingDir, string exeFullPath, string cmdLine)
        {
            return NLiveUpdateWrapper.NTLaunchAsUser(
                workingDir, exeFullPath, cmdLine);
        }

        /// <summary>
        /// Same HKCU, then HKLM, then Manually order as GetUserOption, but read from the session
        /// user's hive. With no SID or no loaded hive it returns None, not Manually.
        /// </summary>
        public static LiveUpdateOption NTGetLiveUpdateOpt()
        {
            LiveUpdateOption opt = LiveUpdateOption.None;

            try
            {

                // Get Service SID
                string domain = string.Empty;
                string sid = NLiveUpdateWrapper.NTGetUserSID(ref domain);
                Trace.WriteLine("SID={0}", sid);
                if (string.IsNullOrEmpty(sid) == false)
                {
                    RegistryKey keyUsers = Registry.Users;
                    RegistryKey keyCurrent = keyUsers.OpenSubKey(sid);
                    if (keyCurrent != null)
                    {
                        opt = GetUserOptionByRegKey(keyCurrent);
                        if (opt == LiveUpdateOption.None)
                        {
                            RegistryKey hklm = Registry.LocalMachine;
                            opt = GetUserOptionByRegKey(hklm);
                        }

                        // 均不存在，则改为Manually
                        if (opt == LiveUpdateOption.None)
                            opt = LiveUpdateOption.Manually;

                        keyCurrent.Close();
                    }

                    keyUsers.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(@"ex={0}", e.Message);
            }

            return opt;
        }

        /// <summary>
        /// Read as a number. A missing key or value gives 0.
        /// </summary>
        const string KEYNAM_JOB_MIGIRATION = "JobMigiration";
        /// <summary>
        /// 迁移备份作业
        /// 0--刚安装完成后升级首次安装，会检测是否需要迁移任务；
        /// 1--从备份加载备份任务时，
        /// 2--迁移过备份任务后，常规备份配置的默认初始化都不会进行
        /// </summary>
        public static int GetCurrentUserJobMigrationFlag()
        {
            // Stays 0 when no SID, hive, key or value is found, or the value is not numeric.
            int flag = 0;
            try
            {
                // Get Current User Sid
                string domain = string.Empty;
                string sid = NLiveUpdateWrapper.NTGetUserSID(ref domain);
                Trace.WriteLine("SID={0}", sid);
                if (string.IsNullOrEmpty(sid) == false)
                {
                    RegistryKey keyUsers = Registry.Users;
                    RegistryKey keyCurrent = keyUsers.OpenSubKey(sid);
                    if (keyCurrent != null)
                    {
                        RegistryKey keyNBISub
                            = keyCurrent.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                        if (keyNBISub != null)
                        {
                            flag = Convert.ToInt32(keyNBISub.GetValue(KEYNAM_JOB_MIGIRATION).ToString());
                            keyNBISub.Close();
                        }

                        keyCurrent.Close();
                    }

                    keyUsers.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(@"ex={0}", e.Message);
            }

            return flag;
        }

        /// <summary>
        /// 迁移备份标记
        /// </summary>
        public static int GetLocalMachineJobMigrationFlag()
        {
            int flag = 0;
            try
            {
                RegistryKey keyLocalMachine = Registry.LocalMachine;
                if (keyLocalMachine != null)
                {
                    RegistryKey keyNBISub
                        = keyLocalMachine.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA);
                    if (keyNBISub != null)
                    {
                        flag = Convert.ToInt32(keyNBISub.GetValue(KEYNAM_JOB_MIGIRATION).ToString());
                        keyNBISub.Close();
                    }

                    keyLocalMachine.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(@"ex={0}", e.Message);
            }

            return flag;
        }

        #endregion
        /* --------------------------------------------------------------------- */
        #region Safety

        public LiveUpdateManager()
        {
        }
        /// <summary>
        /// Cancels before destroying so a running native operation is stopped first. If the wrapper
        /// was finalized earlier, its handle is already zero and both calls do nothing.
        /// </summary>
        ~LiveUpdateManager()
        {
            if (localLiveUpdateWrapper != null)
            {
                localLiveUpdateWrapper.Cancel();
                localLiveUpdateWrapper.Destory();
            }
        }
        #endregion

        /// <summary>
        /// The instance is created on first access to Instance, by the runtime's type
        /// initialisation.
        /// </summary>
        class Nested
        {
            internal static readonly LiveUpdateManager instance 
                = new LiveUpdateManager();
        }

        private const string KEYNAME_LIVE_UPDATE_OPTION = "LiveUpdateOption";
        private const string REGISTRY_ELLEMEX_TALRIZA = @"SOFTWARE\Ellemex\Ellemex TalriZa";

        /// <summary>
        /// Only the latest thread is referenced. An earlier thread is never joined and may still be
        /// reporting.
        /// </summary>
        private Thread taskThread;
        private bool isCancelled = false;
        private bool isCallFromNTService = false;
        /// <summary>
        /// Written by the check thread and read by callers; null until a check finds a product.
        /// </summary>
        private LiveUpdateProduct liveUpdateProduct = null;
        private NLiveUpdateWrapper localLiveUpdateWrapper = null;
    }
}
