using System;
using System.Diagnostics;
using Ellemex.License;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using TalriZa.NLogger;
using Utilities.Common;

namespace TalriZa.Infrastructure.CommonUtility
{
    public static class ApplicationUtility
    {
        /// <summary>
        /// The message followed by the error's number, e.g. "Cannot read the backup. (5)".
        /// </summary>
        public static string ComposeErrorStringWithCode(Enum code, string message)
        {
            return string.Format("{0} ({1})", message, Convert.ToInt64(code));
        }

        /// <summary>
        /// Starts Ellemex KnowHow when it is installed; false when it is not, or cannot be started.
        /// </summary>
        public static bool TryToLaunchEllemexKnowHow()
        {
            return TryToLaunch(EllemexApplicationId.NKH);
        }

        /// <summary>
        /// Starts Ellemex KnowHow PLUS when the licence allows it. The live guide is that program's
        /// own mode, chosen there; it is started the same way for both.
        /// </summary>
        public static void TryToLaunchEllemexKnowHowPlus(bool isLiveGuideMode)
        {
            if (!EllemexHelper.IsEllemexKnowHowPlusValid())
            {
                LogHelper.UILogger.DebugFormat("Ellemex KnowHow PLUS is not available (live guide: {0})", isLiveGuideMode);
                return;
            }

            TryToLaunch(EllemexApplicationId.NKH);
        }

        /// <summary>
        /// The product name the licence is for, or the plain product name without a licence.
        /// </summary>
        public static string GetDisplaiedAppNameByLicense()
        {
            IApplicationLicense license = EllemexLicenseManager.Instance.ApplicationLicense;
            return license != null ? license.GetProductName() : StringConstant.DisplayedApplicationName;
        }

        private static bool TryToLaunch(EllemexApplicationId applicationId)
        {
            string path = EllemexHelper.GetEllemexApplicationPath(applicationId);
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                Process.Start(path);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Cannot start " + path, ex);
                return false;
            }
        }
    }
}
