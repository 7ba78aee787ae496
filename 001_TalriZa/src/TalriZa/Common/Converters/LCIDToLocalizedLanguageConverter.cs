/*
 * Binding converter that maps one boxed int LCID to its localized language name through
 * LCIDToLocalizedLanguageHelper. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
	internal class LCIDToLocalizedLanguageConverter : IValueConverter
	{

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string retVal = LCIDToLocalizedLanguageHelper.LCIDToLocalizedString((int)value); ;
			return retVal;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
