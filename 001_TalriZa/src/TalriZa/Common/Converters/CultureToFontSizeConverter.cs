/*
 * Returns 8 as the font size for any non-null bound value when the application's UI culture is
 * ja-jp, and otherwise passes the value through unchanged; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ellemex.Framework.Wpf;

namespace TalriZa.Common.Converters
{
    internal class CultureToFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // The culture argument of Convert is ignored, because the application's current UI
            // culture decides.
            if (EllemexApplication.Current.UICulture.Equals(new CultureInfo("ja-jp")))
                value = 8d;

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
