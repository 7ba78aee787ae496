using System;
using System.Globalization;
using System.Windows.Data;
using System.Diagnostics;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// int is ok, no negative values
    /// </summary>
    public class FileSizeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert from value to the target format(file size).
        /// </summary>
        /// <param name="value">The value of the binding source.</param>
        /// <param name="targetType"> This parameter is not used </param>
        /// <param name="parameter"> This parameter is not used </param>
        /// <param name="culture"> This parameter is not used </param>
        /// <returns> The data formated as string </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture passed in is ignored; output always uses the current UI thread culture.
            culture = CultureInfo.CurrentCulture;
            if (value == null)
            {
                return string.Empty;
            }

            ulong lval = 0;
            try
            {
                // Negative numbers and text that cannot be parsed raise OverflowException or
                // InvalidCastException and give an empty string; other exceptions, such as
                // FormatException, are not caught.
                lval = System.Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException ex)
            {
                Trace.TraceInformation(ex.Message);
                return string.Empty;
            }
            catch (OverflowException ex)
            {
                Trace.TraceInformation(ex.Message);
                return string.Empty;
            }

            // Values under 1024 are shown as whole bytes, for example 1023 becomes "1023" followed
            // by the bytes unit.
            if (lval < 1024)
            {
                return string.Format(culture, "{0} {1}", lval.ToString(culture), UtilityFunctions.LoadString("IDS_UNIT_BYTES"));
            }

            string[] sizes = { UtilityFunctions.LoadString("IDS_UNIT_KB"), UtilityFunctions.LoadString("IDS_UNIT_MB"), UtilityFunctions.LoadString("IDS_UNIT_GB"), UtilityFunctions.LoadString("IDS_UNIT_TB"), UtilityFunctions.LoadString("IDS_UNIT_PB") };
            double dval = (double)lval;
            // lval is divided by 1024 with integer division to choose the unit, and dval keeps the
            // fraction for display. For example, 1536 gives lval 1 and dval 1.5, which is shown as
            // "1.50 KB".
            foreach (string size in sizes)
            {
                lval /= 1024;
                dval /= 1024;
                if (lval < 1024)
                {
                    return string.Format(culture, "{0:F2} {1}", dval, size);
                }
            }

            // too large, return in PB
            return string.Format(culture, "{0:F2} {1}", dval, UtilityFunctions.LoadString("IDS_UNIT_PB"));
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The Edit Box Text</param>
        /// <param name="targetType">The value of the binding source.</param>
        /// <param name="parameter"> This parameter is not used </param>
        /// <param name="culture"> This parameter is not used </param>
        /// <returns> Nothing; always throws </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Parse the given object as UInt64 value and return a formatted string for display purposes.
        /// </summary>
        /// <param name="value">integer value for file size</param>
        /// <returns> file size formatted in string with units</returns>
        public static string Parse(object value)
        {
            // Creates a throwaway converter, so callers outside bindings get the same formatting.
            return ((string)(new FileSizeToStringConverter()).Convert(value, null, null, CultureInfo.CurrentCulture));
        }
    }
}
