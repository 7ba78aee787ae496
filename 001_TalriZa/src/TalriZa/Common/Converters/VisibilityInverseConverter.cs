/*
 * Inverts a Visibility or bool into a Visibility for WPF bindings. It converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace TalriZa.Common.Converters
{
    public class VisibilityInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility)
            {
                Visibility vis = (Visibility)value;
                // Hidden and Collapsed both become Visible, so the round trip does not restore
                // Hidden.
                return (vis == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (value is bool)
            {
                bool isVisible = (bool)value;
                // True means visible, so it becomes Collapsed.
                return isVisible ? Visibility.Collapsed : Visibility.Visible;
            }

            // Any other type, including null, yields null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
