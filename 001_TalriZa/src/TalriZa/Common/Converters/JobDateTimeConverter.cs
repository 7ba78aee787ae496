using System;
using System.Globalization;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// Converts a job's date (a DateTime, or DateTime ticks) to its text in the current culture,
    /// short date and short time. DateTime.MinValue and DateTime.MaxValue mean "no date" and give
    /// an empty string.
    /// </summary>
    public class JobDateTimeConverter : IValueConverter
    {
        public static string Parse(object value)
        {
            DateTime dateTime;
            if (value is DateTime)
            {
                dateTime = (DateTime)value;
            }
            else if (value is long)
            {
                long ticks = (long)value;
                if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
                {
                    return string.Empty;
                }
                dateTime = new DateTime(ticks);
            }
            else
            {
                return string.Empty;
            }

            if (dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue)
            {
                return string.Empty;
            }
            return dateTime.ToString("g", CultureInfo.CurrentCulture);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Parse(value);
        }

        /// <summary>
        /// The converter is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
