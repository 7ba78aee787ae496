/*
 * WPF value converter that shows or collapses an element from a PhoneInfo's state. With the
 * parameter "Running" the element is visible while the phone is connected or restoring; otherwise
 * it is visible while connected or removing, and a null phone always collapses it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using TalriZa.ViewModels;

namespace TalriZa.Common.Converters
{
    public class PhoneStateDisplayConverter  : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A direct cast, so any bound value that is not a PhoneInfo throws here; null passes
            // through and is handled below.
            PhoneInfo phoneInfo = (PhoneInfo)value;
            
            if(phoneInfo == null )
            {
                return Visibility.Collapsed;
            }
            // Any parameter other than the string "Running", including null, selects the
            // connected-or-removing rule.
            bool checkRunning = (parameter != null && parameter.Equals("Running"));
            PhoneState phoneState = phoneInfo.State;

            bool isStateRunning = (PhoneState.StateIsConnnected == phoneState || PhoneState.StateIsRestoring == phoneState);
            if (checkRunning)
                return (isStateRunning) ? Visibility.Visible : Visibility.Collapsed;

            return (PhoneState.StateIsConnnected == phoneState || PhoneState.StateIsRemoving == phoneState) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only; binding it two-way throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
