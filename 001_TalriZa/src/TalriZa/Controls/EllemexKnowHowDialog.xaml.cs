/*
 * Dialog that shows HTML text from resources, with a link target filled in from the licence
 * manager, and opens store pages for the Windows, Android and iOS apps when their links are
 * clicked. Each link handler builds a URL tagged with "PC" plus the entry assembly's major version
 * and hands it to Process.Start, so the shell opens it. The iOS handler also asks the nested
 * LanguageHelper for a country code taken from the app culture. A failure in any handler is logged
 * at debug level and leaves the click unhandled.
 */
using TalriZa.NLogger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using Utilities.Common;

namespace TalriZa.Controls
{
    /// <summary>
    /// Interaction logic for EllemexKnowHowDialog.xaml
    /// </summary>
    public partial class EllemexKnowHowDialog : Theme.CustomControl.NormalWindow
    {
        public string DisplayedTitle
        {
            get
            {
                return "Ellemex TalriZa";
            }
        }

        public EllemexKnowHowDialog()
        {
            InitializeComponent();
            this.DataContext = this;

            // Owning the main window keeps this dialog above it; with no current application or
            // main window the dialog has no owner.
            if (System.Windows.Application.Current != null &&
                Application.Current.MainWindow != null)
            {
                this.Owner = Application.Current.MainWindow;
            }

            // The ELLEMEX_HOME_URL placeholder in the resource HTML is replaced with the know-how
            // URL from the licence manager.
            txtHtml.Html = ResourceProvider.LoadString("IDS_NEROKNOWHOW_INFO2")
                .Replace("ELLEMEX_HOME_URL", EllemexLicenseManager.Instance.EllemexKnowhowUrl);
        }

        private class LanguageHelper
        {
            /// <summary>
            /// Keys are lowercase culture names, which matches the ToLower call in
            /// GetCurrentLanguage; values are the country segment put into the iOS store path.
            /// </summary>
            private static Dictionary<string, string> LanguageMap = new Dictionary<string, string>()
            {
                { "en-us", "us"},
                { "cs-cz", "cz"},
                { "de-de", "de"},
                { "es-es", "es"},
                { "fr-fr", "fr"},
                { "it-it", "it"},
                { "ja-jp", "jp"},
                { "ko-kr", "kr"},
                { "nl-nl", "nl"},
                { "pl-pl", "pl"},
                { "pt-br", "br"},
                { "pt-pt", "pt"},
                { "ru-ru", "ru"},
                { "sv-se", "se"},
                { "zh-cn", "cn"},
                { "zh-tw", "tw"},
            };

            public static string GetCurrentLanguage()
            {
                // Example: culture de-DE gives the key "de-de" and the result "de"; a culture
                // missing from the map, such as en-GB, gives an empty string.
                string key = Utilities.Settings.LanguageSetting.GetAppCulture().Name.ToLower();

                string result;
                if (LanguageMap.TryGetValue(key, out result))
                {
                    return result;
                }

                return string.Empty;
            }
        }

        private void WindowsLink_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                string windowsStoreLink = string.Empty;
                // An entry assembly whose major version is 3 gives 3 here, so the store link
                // carries cid=PC3.
                var businessVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.Major;
                // Windows 10 and later open the store app through its protocol, and earlier
                // versions get the web store page.
                if (Utility.IsWindowsVersionOrGreater(10, 0))
                {
                    windowsStoreLink = string.Format("ms-windows-store://pdp/?ProductId=STORE_PRODUCT_ID&cid=PC{0}", businessVersion);
                }
                else
                {
                    windowsStoreLink = string.Format("https://www.microsoft.com/store/apps/ellemex-knowhow/STORE_PRODUCT_ID?cid=PC{0}", businessVersion);
                }
                System.Diagnostics.Process.Start(new ProcessStartInfo(windowsStoreLink));
                // The click is marked handled only after the process starts; an exception skips
                // this line and is logged below.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("WindowsLink_MouseUp:", ex);
            }
        }

        private void AndroidLink_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                int businessVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.Major; ;
                Process.Start(new ProcessStartInfo(
                    string.Format("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID"
                    + "&referrer=utm_source%3DPC{0}%26utm_medium%3Ddescription%26utm_campaign%3DPopup", businessVersion)));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("AndroidLink_MouseUp:", ex);
            }
        }

        private void IosLink_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                int businessVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.Major;
                // Empty when the app culture is not in LanguageHelper's map.
                string maybeCountryPrefix = LanguageHelper.GetCurrentLanguage();
                string iosStoreLink;

                var format = @"https://itunes.apple.com/{0}app/apple-store/idAPP_STORE_ID?pt=PROVIDER_TOKEN&ct=PC{1}&mt=8";
                // With a code such as "jp", the path gets "jp/" before "app"; with no code, {0}
                // becomes empty and the path starts at "app".
                if (maybeCountryPrefix != string.Empty)
                {
                    iosStoreLink = string.Format(format, maybeCountryPrefix + "/", businessVersion);
                }
                else
                {
                    iosStoreLink = string.Format(format, maybeCountryPrefix, businessVersion);
                }

                Process.Start(new ProcessStartInfo(iosStoreLink));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("IosLink_MouseUp:", ex);
            }
        }
    }
}
