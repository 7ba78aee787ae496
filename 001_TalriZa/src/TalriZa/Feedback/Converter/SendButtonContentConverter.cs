/*
 * Produces the send button's caption from the feedback status. It loads a send-message string
 * while preparing and a sending string while the send runs, both by resource key.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Utilities.Common;

namespace TalriZa.Feedback.Converter
{
    public class SendButtonContentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The empty string is the default, so SendCompleted, which has no case below, and any
            // value that is not a status give an empty caption.
            string returnResult = string.Empty;
            try
            {
                if (value.GetType() == typeof(FeedbackViewModel.FeedbackStatus))
                {
                    var status = (FeedbackViewModel.FeedbackStatus)value;
                    // No ConverterParameter is read here, unlike the sibling converters, so the
                    // caption depends on the status alone.
                    switch (status)
                    {
                        case FeedbackViewModel.FeedbackStatus.PrepareSend:
                            returnResult = ResourceProvider.LoadString("IDS_SEND_MESSAGE");
                            break;
                        case FeedbackViewModel.FeedbackStatus.Sending:
                            returnResult = ResourceProvider.LoadString("IDS_SENDING");
                            break;
                        
                    }
                }
                
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Debug("SendButtonContentConverter exception", ex);
                returnResult = ex.InnerException.Message;
            }

            return returnResult; 
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
