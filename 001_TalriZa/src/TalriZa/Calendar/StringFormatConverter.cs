using System;
using System.Globalization;
using System.Windows.Data;

namespace TalriZa.Calendar
{
    /// <summary>
    /// Shows a value through the format string given as the converter parameter, e.g. "{0}".
    /// </summary>
    public class StringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string format = parameter as string;
            return string.IsNullOrEmpty(format) ? value : string.Format(culture, format, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
