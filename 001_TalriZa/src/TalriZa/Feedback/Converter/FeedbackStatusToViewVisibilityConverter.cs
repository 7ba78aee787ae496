/*
 * Decides which of two feedback panels is shown for a status, chosen by the ConverterParameter.
 * "ActionView" is visible while preparing or sending, and "ResultView" only once sending has
 * completed, so the two are never visible together. The result is Collapsed for an unknown
 * parameter, a value that is not a status, or any caught exception, which is logged.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace TalriZa.Feedback.Converter
{
    /// <summary>
    /// The class has no access modifier, so it is internal to this assembly.
    /// </summary>
    class FeedbackStatusToViewVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed is the fallback whenever neither branch below assigns a value, so a failed
            // conversion hides the panel rather than showing it.
            Visibility returnResult = Visibility.Collapsed;
            try
            {
                if (value.GetType() == typeof(FeedbackViewModel.FeedbackStatus))
                {
                    var status = (FeedbackViewModel.FeedbackStatus)value;
                    // The parameter text is compared ignoring case.
                    if (string.Compare(parameter.ToString(), "ActionView", true) == 0)
                    {
                        returnResult = GetActionViewVisibility(status);
                    }
                    else if (string.Compare(parameter.ToString(), "ResultView", true) == 0)
                    {
                        returnResult = GetResultViewVisibility(status);
                    }
                    
                }
                
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Debug("SendButtonContentConverter exception", ex);
            }

            return returnResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private Visibility GetActionViewVisibility(FeedbackViewModel.FeedbackStatus status)
        {
            Visibility visibility = Visibility.Collapsed;

            // A status outside the three cases keeps the Collapsed default.
            switch (status)
            {
                case FeedbackViewModel.FeedbackStatus.PrepareSend:
                    visibility = Visibility.Visible;
                    break;
                case FeedbackViewModel.FeedbackStatus.Sending:
                    visibility = Visibility.Visible;
                    break;
                case FeedbackViewModel.FeedbackStatus.SendCompleted:
                    visibility = Visibility.Collapsed;
                    break;
            }

            return visibility;
        }

        private Visibility GetResultViewVisibility(FeedbackViewModel.FeedbackStatus status)
        {
            Visibility visibility = Visibility.Collapsed;

            // This switch mirrors GetActionViewVisibility, so for each of the three statuses
            // exactly one of the two methods returns Visible.
            switch (status)
            {
                case FeedbackViewModel.FeedbackStatus.PrepareSend:
                    visibility = Visibility.Collapsed;
                    break;
                case FeedbackViewModel.FeedbackStatus.Sending:
                    visibility = Visibility.Collapsed;
                    break;
                case FeedbackViewModel.FeedbackStatus.SendCompleted:
                    visibility = Visibility.Visible;
                    break;
            }

            return visibility;
        }
    }
}
