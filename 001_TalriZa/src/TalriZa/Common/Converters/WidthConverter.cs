/*
 * Turns a bound double width into that width minus a fixed 110-unit right margin, never going
 * below zero; this is a one-way conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    public class WidthConverter : IValueConverter
    {
        private const int rightMargin = 110;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is adjusted: 300 becomes 190 and 80 becomes 0. A value of any
            // other type yields the int 0.
            if (value.GetType() == typeof(double))
            {
                double width = (double)value - rightMargin;
                return width > 0d ? width : 0d;
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
