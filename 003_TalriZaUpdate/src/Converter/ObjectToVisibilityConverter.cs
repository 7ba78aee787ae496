using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalriZaUpdate.Converter
{
    /// <summary>
    /// A value counts as visible unless it is null, false or an empty string. Asked for a bool, it
    /// answers with that bool; otherwise with Visible or Collapsed.
    /// </summary>
    public class ObjectToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool visible = value != null && !false.Equals(value) && !string.Empty.Equals(value);
            if (targetType == typeof(bool))
            {
                return visible;
            }
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
