using System;
using System.Diagnostics;
using System.IO;
using TalriZa.LiveUpdate;
using Microsoft.Win32;
using System.Timers;

namespace NBService
{
    /// <summary>
    /// Waits for a user logon, checks for updates once after the configured interval, and launches
    /// the updater after the download when the main app is closed.
    /// </summary>
    public class AutoLiveUpdate
    {
        private const string REGISTRY_ELLEMEX_TALRIZA = @"SOFTWARE\Ellemex\Ellemex TalriZa";
        private const int RUN_INTERVAL_TEN_MIN = 600000; // 10 min
        private bool isAlreadyRun = false;

        public bool IsAlreadyRun
        {
            get { return isAlreadyRun; }
            set { isAlreadyRun = value; }
        }

        Timer checkLoginTimer = new Timer();
        Timer runLiveUpdateProcessTimer;
        Timer checkingMainAppProcessTimer;
        bool isCancelled;

        public AutoLiveUpdate()
        {

        }

        /// <summary>
        /// Initialize and check whether login user exist.
        /// </summary>
        public void Init()
        {
            // The logon state is polled every 3 seconds until a user is logged on.
            checkLoginTimer.Interval = 3000;
            checkLoginTimer.Enabled = true;
            checkLoginTimer.Elapsed += new ElapsedEventHandler(checkLoginTimer_Elapsed);
            LiveUpdateManager.Instance.LiveUpdateState += LiveUpdateCallback;
        }

        /// <summary>
        /// Cancel all timer and download package.
        /// </summary>
        public void Cancel()
        {
            // The flag is set first so timer ticks already queued return without starting new
            // work.
            isCancelled = true;
            LiveUpdateManager.Instance.Cancel();
            LiveUpdateManager.Instance.Destory();

            // checkLoginTimer is null once a login was detected, so it is only torn down while it
            // is still set.
            if (checkLoginTimer != null)
            {
                lock (checkLoginTimer)
                {
                    checkLoginTimer.Enabled = false;
                    checkLoginTimer.Dispose();
                    checkLoginTimer = null;
                }
            }

            if (runLiveUpdateProcessTimer != null)
            {
                runLiveUpdateProcessTimer.Enabled = false;
                runLiveUpdateProcessTimer.Dispose();
                runLiveUpdateProcessTimer = null;
            }

            if (checkingMainAppProcessTimer != null)
            {
                checkingMainAppProcessTimer.Enabled = false;
                checkingMainAppProcessTimer.Dispose();
                checkingMainAppProcessTimer = null;
            }

            // The callback is unhooked last, so downloads cancelled above cannot report back to
            // this instance.
            LiveUpdateManager.Instance.LiveUpdateState -= LiveUpdateCallback;
        }

        /// <summary>
        /// After logon window user existed, delete checkLoginTimer and add runLiveUpdateProcessTimer
        /// </summary>
        private void checkLoginTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (isCancelled)
            {
                return;
            }

            if (TSControl.IsWindowsUserLogin())
            {
                // The lock shares checkLoginTimer with Cancel; the timer is set to null inside it
                // so later calls see it is gone.
                lock (checkLoginTimer)
                {
                    checkLoginTimer.Enabled = false;
                    checkLoginTimer.Dispose();
                    checkLoginTimer = null;
                }

                // The update timer is created only once a Windows user is logged on, so checks
                // never run at the logon screen.
                runLiveUpdateProcessTimer = new Timer();
                runLiveUpdateProcessTimer.Interval = GetLiveUpdateInterval();
                runLiveUpdateProcessTimer.Enabled = true;
                runLiveUpdateProcessTimer.Elapsed += new ElapsedEventHandler(runLiveUpdateProcessTimer_Elapsed);
            }
        }
        private double GetLiveUpdateInterval()
        {
            double interval = RUN_INTERVAL_TEN_MIN;

            try
            {
                RegistryKey localKey = Registry.LocalMachine;
                // The key is opened writable, so the read fails and falls through to the catch
                // when the process lacks write access.
                RegistryKey softwareKey = localKey.OpenSubKey(REGISTRY_ELLEMEX_TALRIZA, true);

                if (softwareKey != null)
                {
                    // The value is read in milliseconds; a missing value returns the default 0,
                    // which the range check below replaces.
                    object value = softwareKey.GetValue("CheckLiveUpdateInterval", 0);
                    if (value != null)
                    {
                        interval = Convert.ToDouble(value);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("=======GetLiveUpdateInterval=======" + ex.Message);
            }

            // Registry values at or below 1000 ms or above 3600000 ms fall back to 10 minutes, so
            // a missing value (read as 0) or a bad one gives 600000.
            if (interval <= 1000 || interval > 3600000)
            {
                interval = RUN_INTERVAL_TEN_MIN;
            }

            Trace.WriteLine("=======GetLiveUpdateInterval====Return=" + interval);
            return interval;
        }

        /// <summary>
        /// Liveupdate callback implement(Check/Download)
        /// </summary>
        /// <param name="process"></param>
        private void LiveUpdateCallback(LiveUpdateProcess process)
        {
            switch (process.State)
            {
                case enumLiveUpdateProcessState.StateCheckLiveUpdate:
                    // A download starts only when a product was found and its version is not
                    // marked to skip.
                    if (LiveUpdateManager.Instance.LiveUpdateProduct != null && !LiveUpdateManager.Instance.LiveUpdateProduct.IsSkipVersion)
                    {
                        Trace.WriteLine("=======StateCheckLiveUpdate=======");
                        LiveUpdateManager.Instance.Download();
                    }
                    break;

                case enumLiveUpdateProcessState.StateDownloading:
                    Trace.TraceInformation("=======StateDownloading==Progress:{0}==Total:{1}==Doenloaded{2}=",
                        LiveUpdateManager.Instance.LiveUpdateProduct.Progress,
                        LiveUpdateManager.Instance.LiveUpdateProduct.PackageSize,
                        LiveUpdateManager.Instance.LiveUpdateProduct.DownloadedSize);
                    break;

                case enumLiveUpdateProcessState.StateDownloadEnd:
                    if (process.IsSuccess)
                    {
                        // The updater is not launched while NBCore or TalriZa is running; it is
                        // retried every 10 minutes until both have exited.
                        if (IsMainAppRunning())
                        {
                            checkingMainAppProcessTimer = new Timer();
                            checkingMainAppProcessTimer.Interval = RUN_INTERVAL_TEN_MIN;
                            checkingMainAppProcessTimer.Enabled = true;
                            checkingMainAppProcessTimer.Elapsed += new ElapsedEventHandler(checkingMainAppProcessTimer_Elapsed);
                            Trace.WriteLine("=======NBCore or TalriZa is running, Delay Live Update=======");
                        }
                        else
                        {
                            LiveUpdateManager.Instance.Launch();
                            Trace.WriteLine("=======Launch=======");
                        }
                    }
                    break;
            }
        }
        private void checkingMainAppProcessTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (isCancelled)
            {
                return;
            }

            if (IsMainAppRunning())
            {
                return;
            }

            // The timer is stopped before Launch so that a later tick cannot launch the updater a
            // second time.
            checkingMainAppProcessTimer.Enabled = false;
            checkingMainAppProcessTimer.Dispose();
            checkingMainAppProcessTimer = null;
            LiveUpdateManager.Instance.Launch();
            Trace.WriteLine("=======Launch=======");
        }

        private void runLiveUpdateProcessTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is disabled at the start of each tick, so only one check runs per login;
            // after that only a download or launch keeps the cycle going.
            runLiveUpdateProcessTimer.Enabled = false;
            if (isCancelled)
            {
                return;
            }

            if (TSControl.IsWindowsUserLogin())
            {
                Trace.WriteLine("==============");
                try
                {
                    LiveUpdateOption option = LiveUpdateManager.NTGetLiveUpdateOpt();
                    if (option == LiveUpdateOption.Automatically)
                    {
                        Trace.WriteLine("========xxxxxx======");
                        LiveUpdateManager.Instance.StartCheck(true);
                    }
                    else
                    {
                        try
                        {
                            string appFolder = AppDomain.CurrentDomain.BaseDirectory;
                            // The base directory ends with a backslash, so the search starts at
                            // the last character and cuts back to the next backslash, giving the
                            // parent folder. "C:\A\Svc\" becomes "C:\A\Svc" (the trailing
                            // separator is dropped).
                            appFolder = appFolder.Substring(0, appFolder.LastIndexOf("\\", appFolder.Length - 1));
                            string app = Path.Combine(appFolder, @"TalriZaUpdate.exe");
                            Trace.WriteLine(app);
                            // When updates are not automatic, the update UI is started in the
                            // user's session instead of checking silently.
                            LiveUpdateManager.NTLaunchAsUser(appFolder, app, "Caller:Background");
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex);
                        }

                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// True when any process named NBCore or TalriZa exists, in any session.
        /// </summary>
        private bool IsMainAppRunning()
        {
            Process[] processes = Process.GetProcessesByName(@"NBCore");
            if (processes != null && processes.Length > 0)
            {
                return true;
            }

            processes = Process.GetProcessesByName(@"TalriZa");
            if (processes != null && processes.Length > 0)
            {
                return true;
            }

            return false;
        }
    }
}
