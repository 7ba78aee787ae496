/*
 * Converts a boxed int to its string form for one-way binding; a null value passes through
 * unchanged.
 */
using System;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    public class IntToStringConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
            {
                // The unboxing cast needs exactly a boxed int, so other numeric types are not
                // accepted here.
                return ((int)value).ToString();
            }
            return value;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
