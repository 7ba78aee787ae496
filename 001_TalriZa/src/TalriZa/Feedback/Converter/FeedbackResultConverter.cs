/*
 * Turns a ZendeskError send result into one of three display values for WPF bindings, chosen by
 * the ConverterParameter: an image for "Icon", a main message for "Info", or an action label for
 * "ActionInfo". Each helper checks only whether the error type is Success, and loads its value
 * from ResourceProvider by resource key. Anything unexpected yields null: a value of another type,
 * an unknown parameter, or a null value or parameter, whose exception is caught and logged.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using TalriZa.Infrastructure.Helper.ZendeskHelper;
using Utilities.Common;

namespace TalriZa.Feedback.Converter
{
    public class FeedbackResultConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object  returnResult = null;
            try
            {
                // The comparison is on the exact type, so only a ZendeskError itself passes, not a
                // derived type. A null value throws here and ends in the catch.
                if (value.GetType() == typeof(ZendeskError))
                {
                    var result = (ZendeskError)value;
                    // Parameter matching ignores case, so "icon" and "ICON" both select the image.
                    if (string.Compare(parameter.ToString(), "Icon", true) == 0)
                    {
                        returnResult = GetIconByResult(result);
                    }
                    else if (string.Compare(parameter.ToString(), "Info", true) == 0)
                    {
                        returnResult = GetMainInfoByResult(result);
                    }
                    else if (string.Compare(parameter.ToString(), "ActionInfo", true) == 0)
                    {
                        returnResult = GetActionInfoByResult(result);
                    }
                }

            
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Debug("FeedbackResultConverter exception", ex);
            }

            return returnResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported, because converting back always throws.
            throw new NotImplementedException();
        }

        private ImageSource GetIconByResult(ZendeskError zendeskError)
        {
            ImageSource imageSource = null;

            // Every type other than Success, whatever the failure, gets the same failed image.
            switch (zendeskError.Type)
            {
                case ZendeskErrorType.Success:
                    imageSource = ResourceProvider.LoadImageSource("IMG_FEEDBACK_SUCCESSFULLY");
                    break;
                default:
                    imageSource = ResourceProvider.LoadImageSource("IMG_FEEDBACK_FAILED");
                    break;
            }

            return imageSource;
        }

        private string GetMainInfoByResult(ZendeskError zendeskError)
        {
            string result = string.Empty;

            switch (zendeskError.Type)
            {
                case ZendeskErrorType.Success:
                    result = ResourceProvider.LoadString("IDS_FEEDBACK_SUCCESSEDINSEND");
                    break;
                default:
                    result = ResourceProvider.LoadString("IDS_FEEDBACK_FAILEDINSEND");
                    break;
            }

            return result;
        }

        private string GetActionInfoByResult(ZendeskError zendeskError)
        {
            string result = string.Empty;

            // This method splits on the same test as the other two helpers, so the icon, message
            // and action text for one result always agree on success or failure.
            switch (zendeskError.Type)
            {
                case ZendeskErrorType.Success:
                    result = ResourceProvider.LoadString("IDS_OK_PASCAL");
                    break;
                default:
                    result = ResourceProvider.LoadString("IDS_TRYLATER");
                    break;
            }

            return result;
        }
    }
}
