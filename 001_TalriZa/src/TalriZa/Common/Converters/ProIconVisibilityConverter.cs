/*
 * Multi-binding converter that shows the pro icon only when the first bound value is true and the
 * current account is not on a pro plan. An account counts as pro when it exists, is signed in or
 * has a cached subscription, and has PlanID 1002, 1003 or 1004.
 */
using System;
using System.Windows.Data;
using System.Windows;


namespace TalriZa.Common.Converters
{
    class ProIconVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Any exception is swallowed. If values[0] fails to cast, the result is Collapsed; if a
        /// later step fails, values[0] alone decides. Example: true with plan 1001 gives Visible,
        /// and with plan 1003 gives Collapsed.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isProIconVisible = false;
            bool isPro = false;
            try
            {
                isProIconVisible = (bool)values[0];
                bool isPAExist = (bool)values[1];
               if( TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount != null)
               {
                   if (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.IsSignedIn || TalriZa.ViewModels.DataManager.MyCloudInstance.IsCacheSubscription)
                       {
                           switch (TalriZa.ViewModels.DataManager.MyCloudInstance.MyAccount.PlanID)
                           {
                               case "1002":
                               case "1003":
                               case "1004":
                                   isPro = true;
                                   break;                        
                           }
                       }
               }
            }
            catch (Exception)
            {

            }

            return (isProIconVisible && !isPro) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
