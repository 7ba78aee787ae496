using System.Globalization;
using System.Linq;
using System.Threading;

namespace Utilities.Settings
{
    /// <summary>
    /// The user-interface languages of the product, as Windows language ids (LCIDs), in the order the
    /// options page lists them.
    /// </summary>
    public static class LanguageSetting
    {
        public static readonly int[] SupportedLanguageCodes =
        {
            1033, // en-US
            1029, // cs-CZ
            1031, // de-DE
            3082, // es-ES
            1036, // fr-FR
            1040, // it-IT
            1041, // ja-JP
            1042, // ko-KR
            1043, // nl-NL
            1045, // pl-PL
            1046, // pt-BR
            2070, // pt-PT
            1049, // ru-RU
            1053, // sv-SE
            2052, // zh-CN
            1028, // zh-TW
        };

        private const int DefaultLanguageCode = 1033;

        /// <summary>
        /// The culture the application shows itself in: the thread's user-interface culture when the
        /// product has that language, else English (United States).
        /// </summary>
        public static CultureInfo GetAppCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (SupportedLanguageCodes.Contains(culture.LCID))
            {
                return culture;
            }

            return new CultureInfo(DefaultLanguageCode);
        }
    }
}
