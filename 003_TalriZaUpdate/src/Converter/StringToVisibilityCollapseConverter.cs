/*
 * Shows an element only when its bound value has text, and collapses it otherwise.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace TalriZaUpdate.Converter
{
    class StringToVisibilityCollapseConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visible = System.Windows.Visibility.Collapsed;
            // Convert.ToString(null) returns an empty string, so null collapses. Non-strings use
            // their ToString, so 0 becomes "0" and is Visible.
            String str = System.Convert.ToString(value);
            visible = string.IsNullOrEmpty(str) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
