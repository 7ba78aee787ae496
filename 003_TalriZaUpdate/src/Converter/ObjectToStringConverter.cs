using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace TalriZaUpdate.Converter
{
    /// <summary>
    /// ObjectToStringConverter
    /// if target does not exist, return NULL, else return a valid string
    /// </summary>
    public class ObjectToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <param name="value">binding obj, should be a String</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only non-empty strings pass through. Null, "" and every non-string value all come
            // back as null.
            if (value == null)
            {
                return null;
            }
            else if (value is String)
            {
                String strValue = value.ToString();
                if (!String.IsNullOrEmpty(strValue))
                {
                    return strValue;
                }
                return null;
            }

            /** Not support convert */
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
