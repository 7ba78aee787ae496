/*
 * Builds a list box label from a job overview: the job name, a space, then the parsed next run
 * time for scheduled tasks or the last executed time string for any other job.
 */
using System;
using System.Windows.Data;
using TalriZa.Home.Models;

namespace TalriZa.Common.Converters
{
    class ListBoxNameConvertor : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var data = value as JobOverviewData;

            return data.Name + " " + (data.IsScheduledTask
                                          ? JobDateTimeConverter.Parse(data.NextRun)
                                          : data.LastExecutedTimeString);
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always yields null.
            return null;
        }
    }
}
