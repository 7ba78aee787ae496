/*
 * Returns one third of a double width, e.g. 300 becomes 100, so a binding can size an element to a
 * third of its source; any other value type yields int 0.
 */
using System;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    public class WidthDevideConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.GetType() == typeof(double))
            {
                return (double)value / 3;
            }
            return 0;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
