/*
 * Describes a job's schedule from its UIJobData, with the parameter choosing what comes back.
 * "Description" gives a sentence about when the job runs, "Image" gives the schedule icon, and any
 * other parameter gives the localized schedule name. Strings come from UtilityFunctions.LoadString
 * and images from UtilityFunctions.LoadImageSource. A value that is not a UIJobData, and any job
 * type not named in the chosen switch, yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using NBEngineLib;
using TalriZa.Home;

namespace TalriZa.Common.Converters
{
    public class ScheduleTypeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var uiJobData = value as UIJobData;
            if (uiJobData == null)
            {
                return null;
            }
            var param = parameter as string;
            // A null or empty parameter is normalised to empty, which matches neither keyword and
            // so selects the schedule-name branch.
            if (String.IsNullOrEmpty(param))
            {
                param = string.Empty;
            }

           object resObj = null;

            // Deal with the description
            if (param == "Description")
            {
                switch (uiJobData.JobType)
                {
                    case JobType.eJobOnce:
                        resObj = UtilityFunctions.LoadString("IDS_YOU_CAN_ONLY_MANUALLY");
                        break;
                    // All recurring schedules share one description built from the next run time;
                    // monthly-by-day-of-week is treated like monthly here and in the other two
                    // switches.
                    case JobType.eJobDaily:
                    case JobType.eJobWeekly:
                    case JobType.eJobMonthly:
                    case JobType.eJobMonthlyDOW:
                        {
                            // If JobDateTimeConverter.Parse gives null or empty for NextRun, the
                            // break leaves resObj null, so no label without a time is shown.
                            // Example: a parsed value T gives the next-run label, one space, then
                            // T.
                            var nextRun = JobDateTimeConverter.Parse(uiJobData.NextRun);
                            if (String.IsNullOrEmpty(nextRun))
                            {
                                break;
                            }
                            resObj = UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_NEXT_RUN") + " " + nextRun;
                        }
                        break;
                    case JobType.eJobContinuousFileBackup:
                        resObj = UtilityFunctions.LoadString("IDS_AUTOMATICALLY_BACKUP");
                        break;
                }
            }
            else if (param == "Image")
            {
                switch (uiJobData.JobType)
                {
                    // These names are resource keys passed to LoadImageSource, and only the five
                    // job types listed have an icon.
                    case JobType.eJobOnce:
                        resObj = UtilityFunctions.LoadImageSource("Manually_Home");
                        break;
                    case JobType.eJobDaily:
                        resObj = UtilityFunctions.LoadImageSource("Daily_Home");
                        break;
                    case JobType.eJobWeekly:
                        resObj = UtilityFunctions.LoadImageSource("Weekly_Home");
                        break;
                    case JobType.eJobMonthly:
                    case JobType.eJobMonthlyDOW:
                        resObj = UtilityFunctions.LoadImageSource("Monthly_Home");
                        break;
                    case JobType.eJobContinuousFileBackup:
                        resObj = UtilityFunctions.LoadImageSource("Continous_Home");
                        break;
                }
            }
            else
            {
                switch (uiJobData.JobType)
                {
                    case JobType.eJobOnce:
                        resObj = UtilityFunctions.LoadString("IDS_MANUALLY");
                        break;
                    case JobType.eJobDaily:
                        resObj = UtilityFunctions.LoadString("IDS_JOB_TYPE_DAILY");
                        break;
                    case JobType.eJobWeekly:
                        resObj = UtilityFunctions.LoadString("IDS_JOB_TYPE_WEEKLY");
                        break;
                    case JobType.eJobMonthly:
                    case JobType.eJobMonthlyDOW:
                        resObj = UtilityFunctions.LoadString("IDS_JOB_TYPE_MONTHLY");
                        break;
                    case JobType.eJobContinuousFileBackup:
                        resObj = UtilityFunctions.LoadString("IDS_CONTINOUS");
                        break;
                }
            }

            return resObj;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
