/*
 * Builds a string-resource key from an LCID's culture name and loads that string.
 */
using System;
using System.Diagnostics;
using System.Globalization;


namespace TalriZa.Common.Converters
{
	public class LCIDToLocalizedLanguageHelper
	{
		public const string IDS_TOKEN = "IDS_LANGUAGE_{0}";

		public static string LCIDToLocalizedString(int LCID)
		{
			// Loaded first as the fallback. If the LCID has no culture, or any later step throws,
			// the message is traced and this value is returned.
			string localizedString = UtilityFunctions.LoadString("IDS_LANGUAGE_EN_US");
			try
			{
				CultureInfo culture = new CultureInfo(LCID);
				string cultureNameUnderscored = culture.Name.Replace('-', '_');
				string cultureNameUppercased = cultureNameUnderscored.ToUpperInvariant();
				// For culture name pt-BR the steps give pt_BR, then PT_BR, then the key
				// IDS_LANGUAGE_PT_BR.
				string resourceIDStr = string.Format(IDS_TOKEN, cultureNameUppercased);
				localizedString = UtilityFunctions.LoadString(resourceIDStr);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return localizedString;
		}
	}


}
