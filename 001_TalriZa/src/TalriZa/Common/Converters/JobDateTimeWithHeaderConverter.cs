/*
 * Turns a job timestamp value into display text with a localized header in front. The header's
 * resource name comes from the binding's converter parameter, and the header is added only when
 * the parsed text is non-empty. The conversion is one-way.
 */
using System;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// Convert DateTime Ticks to DateTime and concat header 
    /// </summary>
    public class JobDateTimeWithHeaderConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = string.Empty;
            string tmpResult = string.Empty;

            try
            {
                // Get value
                tmpResult = JobDateTimeConverter.Parse(value);

                // Set value
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    // For example, if the parameter names a header resource and Parse returns a
                    // date string, the result is that header followed by the date. If the
                    // parameter is null, ToString throws and the catch leaves the header empty.
                    result = UtilityFunctions.LoadString(parameter.ToString());
                }
            }
            catch
            {
            }

            // Whatever succeeded before an exception is still returned. If Parse throws, both
            // parts are empty and the result is an empty string.
            return result + tmpResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
