/*
 * Gives the top margin for the home page's middle button from whether the menu button is visible:
 * 88 when true, 45 when false, and null for any value that is not a bool.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    public class MarginConverterForHomeMiddleButton : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                return null;
            }
            var isMenuButtonVisible = (bool)value;
            return isMenuButtonVisible ? new Thickness(0, 88, 0, 0) : new Thickness(0, 45, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
