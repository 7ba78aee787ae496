/*
 * Static helpers for the desktop app that open the KnowHow tools and the About window, route F1,
 * and check for and offer application updates. CheckAndShowUpgradeDialog asks HasNewAppVersion,
 * which queries the license manager, compares versions with IsNeedUpdate and publishes the result
 * as an event. It then limits the prompt to once a day unless the update is forced or the check is
 * manual, stores the shown version, and shows a single upgrade dialog on the UI dispatcher.
 * Accepting the dialog stops running jobs, starts the launcher and shuts the app down.
 */
using System;
using System.Linq;
using TalriZa.Controls;
using System.Windows;
using TalriZa.NLogger;
using System.Windows.Controls;
using TalriZa.Theme;
using Microsoft.Practices.ServiceLocation;
using Utilities.Common;
using Microsoft.Practices.Prism.Events;
using Utilities.Extensions;
using TalriZa.Infrastructure.Events;
using TalriZa.Infrastructure;
using TalriZa.Theme.CustomControl;
using static BIUCore.DataManager;
using System.IO;
using TalriZa.Infrastructure.CommonUtility;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using System.Diagnostics;
using AnalyticsHelper = TalriZa.Common.AnalyticsHelper;

namespace TalriZa
{
	class Helper
	{
        internal static bool IsAutoLanuchFromStartup { get; set; }

        /// <summary>
        /// Persisted in app settings under LatestDateTimeToCheckUpgrade. A read failure yields
        /// MinValue, which lets the next daily check pass.
        /// </summary>
        public static DateTime LastTimeToTryUpgrade
        {
            get
            {
                try
                {
                    return Utilities.AppSettings.Instance.GetDateTime("LatestDateTimeToCheckUpgrade", DateTime.MinValue);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }

            private set
            {
                try
                {
                    Utilities.AppSettings.Instance.SetSetting("LatestDateTimeToCheckUpgrade", value);
                }
                catch
                {
                    // If storing the given value fails, the current time is stored instead.
                    Utilities.AppSettings.Instance.SetSetting("LatestDateTimeToCheckUpgrade", DateTime.Now);
                }
            }
        }

        public static string EllemexStartArguments
        {
            get
            {
                // Passed to the launcher to open its update page for this application's numeric
                // id.
                return "\"--ns-arguments={'type':'open', 'page':'update','appid':'" + 
                    (int)EllemexLicenseManager.Instance.ApplicationId + "'}\"";
            }
        
        }

        internal static void OpenEllemexKnowHow()
        {
            AnalyticsHelper.TrackEvent("Level 2", "Click Ellemex KnowHow", "EllemexKnowHow", 1);
            // The dialog is shown only when the launch attempt reports failure.
            if (!ApplicationUtility.TryToLaunchEllemexKnowHow())
            {
                EllemexKnowHowDialog ellemexKnowHow = new EllemexKnowHowDialog();
                ellemexKnowHow.ShowDialog();
            }
        }

        internal static void OpenEllemexKnowHowPlus(bool isLiveGuideMode = false)
        {
            AnalyticsHelper.TrackEvent("Level 2", "Click Ellemex KnowHow PLUS", "EllemexKnowHow", 1);
            ApplicationUtility.TryToLaunchEllemexKnowHowPlus(isLiveGuideMode);
        }

        internal static void OpenAbout()
		{
            About.About aboutWindow = new global::TalriZa.About.About();
            try
            {
                // The owner is set in its own try, so a failure there is logged and the dialog is
                // still shown.
                try
                {
                    aboutWindow.Owner = Application.Current.MainWindow;
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Error("OnAbout Exception:", ex);
                }

                aboutWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnAbout Exception:", ex);
            }
		}
        
        /// <summary>
        /// With the guide unavailable, or when SendEllemexGuideStatusChanged returns false, F1
        /// opens About.
        /// </summary>
        internal static void F1Pressed()
        {
            if (!SendEllemexGuideStatusChanged(EllemexGuideStatus.EllemexGuide))
            {
                OpenAbout();
            }
        }

        internal static bool SendEllemexGuideStatusChanged(EllemexGuideStatus status)
        {
            // Publishing happens only when KnowHow Plus is valid. The result is then true even if
            // no aggregator is found.
            if (!EllemexHelper.IsEllemexKnowHowPlusValid())
                return false;
            var eventAgg = ServiceLocator.Current.GetInstance<IEventAggregator>();

            if (eventAgg != null)
            {
                eventAgg.GetEvent<EllemexGuideStatusEvent>().Publish(new EllemexGuideStatusEventArgs { Status = status });
            }

            return true;
        }

        /// <summary>
        /// Non-null while an upgrade dialog is open, so a second request on the dispatcher returns
        /// without opening another.
        /// </summary>
        static Theme.CustomControl.UpgradeDialog upgradeDialog;

        internal static void CheckAndShowUpgradeDialog(bool isManuallyCheck = false)
        {
            string version;
            string releaseNote;
            bool isForceUpdate = false;

            if (!HasNewAppVersion(out version, out releaseNote, ref isForceUpdate))
                return;

            // Automatic checks of an unforced update run at most once per day. Example: a last
            // check 20 hours ago is under one day, so this returns. A manual check or a forced
            // update skips this wait.
            if (!isForceUpdate && DateTime.Now - LastTimeToTryUpgrade < TimeSpan.FromDays(1) && !isManuallyCheck)
                return;

            // Stamped before the dialog is shown, so a declined prompt still counts toward the
            // one-day wait.
            LastTimeToTryUpgrade = DateTime.Now;

            var lastShowUpdateVersion = Utility.GetLastShowUpdateVersion();
            if (!version.Equals(lastShowUpdateVersion))
            {
                Utility.SetLastShowUpdateVersion(version);
            }
            // Without an application or dispatcher no dialog can be shown, but the check time and
            // version are already stored.
            if (Application.Current.IsNull() ||
                Application.Current.Dispatcher.IsNull())
                return;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (upgradeDialog != null)
                    return;

                upgradeDialog = new Theme.CustomControl.UpgradeDialog("Ellemex TalriZa",
                     version, releaseNote, isForceUpdate);
                           
                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // acceptance.
                if (true == upgradeDialog.ShowDialog())
                {
                    //for ellemex launcher nl-16543, check the running job should be stopped or not
                    BIUCore.DataManager.UIJobManagerInstance.ForceStopRunningJob(null);
                    var ellemexLaucherPath = EllemexHelper.GetEllemexApplicationPath(EllemexLicenseManager.Instance.EllemexLauncherAppId);

                    // Shutdown happens only when the launcher file exists; otherwise the app keeps
                    // running after acceptance.
                    if (!string.IsNullOrEmpty(ellemexLaucherPath) && File.Exists(ellemexLaucherPath))
                    {
                        Process.Start(ellemexLaucherPath, EllemexStartArguments);
                        Application.Current.Shutdown();
                    }
                }

                // Cleared after the dialog closes so a later check can show it again.
                upgradeDialog = null;
                
            }));
        }

        internal static bool HasNewAppVersion(out string version, out string releaseNote,
            ref bool isForceUpdate)
        {
            bool hasNewVersion = false;
            // This out call overwrites isForceUpdate, whatever the caller passed in.
            bool checkingSuccess = EllemexLicenseManager.Instance.GetUpdateState(out version
                , out releaseNote, out isForceUpdate);
            bool needUpdate = IsNeedUpdate(version, Utility.GetProductVersion());

            if (checkingSuccess && needUpdate && !string.IsNullOrEmpty(version))
            {
                hasNewVersion = true;
            }

            // The event is published whether or not a new version was found, and it carries the
            // values returned by the query.
            var eventAgg = ServiceLocator.Current.GetInstance<IEventAggregator>();
            if (eventAgg != null)
            {
                eventAgg.GetEvent<CheckNewVersionEvent>().Publish(new NewVersionEventArgs
                    (hasNewVersion, version, releaseNote, isForceUpdate));
            }
            return hasNewVersion;
        }

        /// <summary>
        /// Compares dot-separated numeric parts from left to right. The first larger part returns
        /// true, a smaller part returns false, and equal parts continue. Example: "2.1.0" against
        /// "2.0.5" returns true at the second part. Parts that fail to parse are skipped, and equal
        /// versions return false.
        /// </summary>
        private static bool IsNeedUpdate(string newVersion, string curVersion)
        {
            if (string.IsNullOrEmpty(newVersion) || string.IsNullOrEmpty(curVersion))
            {
                return false;
            }

            string[] arrVersionNew = newVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string[] arrVersionCur = curVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < Math.Min(arrVersionNew.Length, curVersion.Length); i++)
            {
                try
                {
                    int iNew = int.Parse(arrVersionNew[i]);
                    int iCur = int.Parse(arrVersionCur[i]);
                    if (iNew > iCur)
                    {
                        return true;
                    }

                    if (iNew < iCur)
                    {
                        return false;
                    }
                }
                catch
                {}
            }

            return false;
        }
    }
}
