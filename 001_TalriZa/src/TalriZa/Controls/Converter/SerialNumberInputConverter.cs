/*
 * Converts serial-number text for binding. Convert passes strings through unchanged. ConvertBack
 * appends a dash when the typed length reaches a group boundary. Unset or non-string values yield
 * an empty string, and any exception is swallowed, returning what was built so far.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace TalriZa.Controls.Converter
{
    public class SerialNumberInputConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var plainSerialStr = string.Empty;
            try
            {
                // An unset binding value maps to an empty string rather than null.
                if (value == DependencyProperty.UnsetValue)
                {
                    return plainSerialStr;
                }
                if (value is string)
                {
                    plainSerialStr = value as string;
                }
            }
            catch
            {
            }

            return plainSerialStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var plainSerialStr = string.Empty;
            try
            {
                if (value == DependencyProperty.UnsetValue)
                {
                    return plainSerialStr;
                }
                if (value is string)
                {
                    plainSerialStr = value as string;
                    int iInputLen = plainSerialStr.Length;
                    for (int i = 0; i < indexTobeDash.Length; i++)
                    {
                        // A dash is appended when the input is one character short of a dash
                        // position. For example, "ABCD" (length 4) matches 5 - 1 and becomes
                        // "ABCD-". Likewise "ABCD-EFGH" (length 9) matches 10 - 1 and becomes
                        // "ABCD-EFGH-". At most one dash is added per call.
                        if (indexTobeDash[i] - 1 == iInputLen)
                        {
                            plainSerialStr += "-";
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return plainSerialStr;
        }

        /// <summary>
        /// 1-based positions where a dash belongs. This gives four-character groups separated by
        /// dashes, up to the sixth dash.
        /// </summary>
        private int[] indexTobeDash = new int[] { 5, 10, 15, 20, 25, 30 };
    }
}
