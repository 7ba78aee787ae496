/*
 * Maps the feedback status to control state for bindings. Parameter "IsEnabled" gives a bool and
 * "Opacity" gives a double, and only the Sending status changes either one. Any other parameter, a
 * value that is not a status, or a null that throws and is logged gives null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace TalriZa.Feedback.Converter
{
    public class FeedbackStatusToUIBehaviorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object returnResult = null;
            try
            {
                if (value.GetType() == typeof(FeedbackViewModel.FeedbackStatus))
                {
                    var status = (FeedbackViewModel.FeedbackStatus)value;
                    // The ConverterParameter text is matched ignoring case. A null parameter
                    // throws and lands in the catch.
                    if (string.Compare(parameter.ToString(), "IsEnabled", true) == 0)
                    {
                        returnResult = GetIsEnabled(status);
                    }
                    else if (string.Compare(parameter.ToString(), "Opacity", true) == 0)
                    {
                        returnResult = GetOpacity(status);
                    }
                    
                }              
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Debug("FeedbackStatusToUIEnabledConverter exception", ex);
            }

            return returnResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private bool GetIsEnabled(FeedbackViewModel.FeedbackStatus status)
        {
            // Only Sending disables the element. PrepareSend and SendCompleted both return true,
            // so the bound element is enabled again once the send completes.
            bool returnValue = true;
            if (status == FeedbackViewModel.FeedbackStatus.Sending)
            {
                returnValue = false;
            }
            else
            {
                returnValue = true;
            }

            return returnValue;
        }

        private double GetOpacity(FeedbackViewModel.FeedbackStatus status)
        {
            double returnValue = 0;
            if (status == FeedbackViewModel.FeedbackStatus.Sending)
            {
                // The value is returned as is, with no scaling: 40 while sending and 100 for every
                // other status.
                returnValue = 40;
            }
            else
            {
                returnValue = 100;
            }

            return returnValue;
        }
    }
}
