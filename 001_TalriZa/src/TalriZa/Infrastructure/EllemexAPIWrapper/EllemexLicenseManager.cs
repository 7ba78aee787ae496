using System.Globalization;
using System.Windows;
using Ellemex.License;
using TalriZa.NLogger;

namespace TalriZa.Infrastructure.EllemexAPIWrapper
{
    /// <summary>
    /// The application's side of the Ellemex licence service, which grants the licence, activates
    /// limited features, reports the subscription and offers updates. No licence service answers
    /// here (its stand-in refuses every request), so no licence is ever granted: every validation
    /// and activation fails, and a failed validation closes the application.
    /// </summary>
    public sealed class EllemexLicenseManager
    {
        private static readonly EllemexLicenseManager instance = new EllemexLicenseManager();

        /// <summary>
        /// The licence the service granted; it grants none here.
        /// </summary>
        private IApplicationLicense applicationLicense;

        private EllemexLicenseManager()
        {
        }

        public static EllemexLicenseManager Instance
        {
            get { return instance; }
        }

        public EllemexApplicationId ApplicationId
        {
            get { return EllemexApplicationId.TalriZa; }
        }

        public EllemexApplicationId EllemexLauncherAppId
        {
            get { return EllemexApplicationId.EllemexLauncher; }
        }

        public IApplicationLicense ApplicationLicense
        {
            get { return applicationLicense; }
        }

        /// <summary>
        /// The page the Ellemex KnowHow information links to.
        /// </summary>
        public string EllemexKnowhowUrl
        {
            get { return "https://www.vendor.example"; }
        }

        /// <summary>
        /// True while a licence window is open; this manager opens none.
        /// </summary>
        public bool IsLicenseWindowPopup { get; private set; }

        /// <summary>
        /// Set once a licence check has failed: the application is being closed because of it.
        /// </summary>
        public bool IsClosedByLicense { get; private set; }

        /// <summary>
        /// The program runs under an Ellemex 365 subscription, which only a granted licence can say.
        /// </summary>
        public bool IsProductEllemex365
        {
            get { return false; }
        }

        public bool IsVolumeLicense()
        {
            return false;
        }

        /// <summary>
        /// The disc (burning) features are offered only under a licence.
        /// </summary>
        public bool IsVisiableForODDFeature()
        {
            return applicationLicense != null;
        }

        /// <summary>
        /// The licence includes Ellemex KnowHow PLUS.
        /// </summary>
        public bool IsValidForNKH()
        {
            return applicationLicense != null;
        }

        public bool IsEllemex365StatusDialogExist()
        {
            return false;
        }

        /// <summary>
        /// Checks the licence; without one the check fails and marks the application as closed by
        /// the licence.
        /// </summary>
        public bool CheckingApplicationLicenseValidation(Window owner)
        {
            if (applicationLicense == null)
            {
                LogHelper.UILogger.Info("Licence validation failed: no licence granted");
                IsClosedByLicense = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the licence service for a licence (activation or trial) for the owner window. The
        /// service refuses, so this returns false and the application is to close.
        /// </summary>
        public bool ShowLicenseWindow(Window owner)
        {
            return CheckingApplicationLicenseValidation(owner);
        }

        public void CloseLicenseWindow(Window owner)
        {
            IsLicenseWindowPopup = false;
        }

        /// <summary>
        /// An Ellemex 365 subscription that has ended; without a subscription there is none.
        /// </summary>
        public bool IsEllemex365Expired(Window owner)
        {
            return IsProductEllemex365 && applicationLicense == null;
        }

        public bool ActivateLicenseLimitation(LicenseLimitationId limitationId)
        {
            return SimpleActivateLicenseLimitation(limitationId, GetLimitation_Flag.ELLEMEX_ASSUME_WINDOW_ACTIVE_AND_REMEMBER);
        }

        /// <summary>
        /// Activates a limited feature through the licence service, which refuses.
        /// </summary>
        public bool SimpleActivateLicenseLimitation(LicenseLimitationId limitationId, GetLimitation_Flag flag)
        {
            LogHelper.UILogger.InfoFormat("Activation of {0} refused: no licence granted", limitationId);
            return false;
        }

        /// <summary>
        /// The trademark notice the licence service supplies in the culture's language; empty when
        /// the service gives none.
        /// </summary>
        public string GetTrademarkDisclaimer(CultureInfo culture)
        {
            return string.Empty;
        }

        /// <summary>
        /// Asks the licence service which version is offered. With no answer there is nothing to
        /// report: false, and the out values empty.
        /// </summary>
        public bool GetUpdateState(out string version, out string releaseNote, out bool isForceUpdate)
        {
            version = null;
            releaseNote = null;
            isForceUpdate = false;
            return false;
        }
    }
}
