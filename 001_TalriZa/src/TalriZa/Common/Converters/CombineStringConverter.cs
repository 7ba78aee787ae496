/*
 * Joins the values of a WPF multi-binding into one string, placing the ConverterParameter, or a
 * single space when no string parameter is given, between them. It converts one way only.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    public class CombineStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StringBuilder result = new StringBuilder(100);

            string delimeter = parameter as string;
            if (delimeter == null)
            {
                delimeter = " ";
            }

            // A delimiter follows every value, including null ones and the last. For example, "a",
            // null and 5 with "," give "a,,5,".
            foreach (object value in values)
            {
                if (value != null)
                {
                    string strValue = value as string;
                    if (strValue != null && strValue.Length > 0)
                    {
                        result.Append(strValue);
                    }
                    else
                    {
                        // Non-string values use their own ToString, and the culture argument is
                        // ignored.
                        result.Append(value.ToString());
                    }
                }
                result.Append(delimeter);
            }

            return result.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
