/*
 * Turns a bool binding value into a Visibility: true gives Visible and false gives Collapsed, and
 * IsInverse swaps the two. Any value that is not a bool gives null, and ConvertBack refuses to
 * convert.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalriZaUpdate.Converter
{
    public class BoolToVisibilityCollapseConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                return null;
            }

            bool param = (bool)value;

            if (IsInverse)
            {
                if (param)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            return param ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This is a plain property on the converter instance, so every binding that shares one
        /// instance from resources gets the same mapping.
        /// </summary>
        public bool IsInverse
        {
            get;
            set;
        }

        #endregion
    }
}
