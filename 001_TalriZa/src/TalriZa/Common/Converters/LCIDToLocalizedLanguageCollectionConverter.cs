/*
 * Turns a list of LCIDs into a StringCollection of localized language names for WPF binding,
 * asking LCIDToLocalizedLanguageHelper once per ID. Converting back is not supported.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Data;
using System.Collections.Generic;


namespace TalriZa.Common.Converters
{
	internal class LCIDToLocalizedLanguageCollectionConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			StringCollection localizedLanguageStrings = new StringCollection();
			// The value must be a List<int>. Any other type fails this cast, and a null value
			// fails in the loop below.
			IList<int> lcids = (List<int>)value;
			foreach(int lcid in lcids)
			{
				string localized = LCIDToLocalizedLanguageHelper.LCIDToLocalizedString(lcid);
				// Empty names are dropped, so the result can be shorter than the input list.
				if(0 < localized.Length)
				{
					localizedLanguageStrings.Add(localized);
				}
			}
			return localizedLanguageStrings; 
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
