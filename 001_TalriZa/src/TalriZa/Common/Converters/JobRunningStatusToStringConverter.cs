/*
 * Converts a job running status into its status-line text, loaded through
 * UtilityFunctions.LoadString. Text comes back only when the parameter is "Description", ignoring
 * case; any other or missing parameter, and a null value, gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    public class JobRunningStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            string retString = null;
            var jobStatus = (ViewModels.PageWelcomeViewModel.JobRunningStatus)value;
            string parameterString = (string)parameter;

            if (!string.IsNullOrEmpty(parameterString) && String.Compare(parameterString, "Description", true) == 0)
            {
                switch (jobStatus)
                {
                    // A stopped job gets no description, so the result stays null.
                    case ViewModels.PageWelcomeViewModel.JobRunningStatus.Stopped:
                        break;
                    case ViewModels.PageWelcomeViewModel.JobRunningStatus.Stopping:
                        retString = UtilityFunctions.LoadString("IDS_CANCELLING_JOB");
                        break;
                    // Every status other than Stopped and Stopping shows the backing-up string.
                    default:
                        retString = UtilityFunctions.LoadString("IDS_HOME_BACKING_UP");
                        break;
                }
            }
            return retString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
