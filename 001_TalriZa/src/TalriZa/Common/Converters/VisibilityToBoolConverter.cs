/*
 * Converts a Visibility into a bool that is true when the element is not visible. Any input that
 * is not a Visibility, null included, gives false. Converting back is not supported and throws.
 */
using System;
using System.Windows.Data;
using System.Windows;
namespace TalriZa.Common.Converters
{
    public class VisibilityToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;

            if (value is Visibility)
            {
                // Visible gives false, while Hidden and Collapsed both give true.
                result = ((Visibility)value == Visibility.Visible) ? false : true;
                return result;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
