/*
 * Two WPF value converters for NBSyncType. SyncTypeConverter compares a sync type with an integer
 * passed as the converter parameter, and turns that parameter back into a sync type.
 * SyncIconConverter maps a sync type to a BitmapImage looked up by key in the application
 * resources.
 */
using NBEngineLib;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TalriZa.Common.Converters
{
    public class SyncTypeConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (null == value || null == parameter)
            {
                return false;
            }

            int result = 0;
            // If the parameter cannot be parsed, result stays 0, so a parameter of "x" matches
            // only the NBSyncType whose integer value is 0.
            int.TryParse(parameter.ToString(), out result);
            return (int)((NBSyncType) value) == result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (null == parameter)
            {
                return NBSyncType.eNBSyncNone;
            }

            int result = 0;
            // The value is ignored and the parameter becomes the enum, so "2" gives (NBSyncType)2
            // and unparsable text gives (NBSyncType)0.
            int.TryParse(parameter.ToString(), out result);
            return (NBSyncType) result;
        }

        #endregion
    }

    public class SyncIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (null == value)
            {
                return false;
            }

            NBSyncType type = NBSyncType.eNBSyncSynchronize;
            // When parsing fails, Enum.TryParse sets type to the enum's default, so the
            // eNBSyncSynchronize initializer is overwritten in every case.
            Enum.TryParse(value.ToString(), out type);
            string resourceName = "Sync11";

            switch (type)
            {
                case NBSyncType.eNBSyncSynchronize:
                    resourceName = "Sync11";
                    break;
                case NBSyncType.eNBSyncContribute:
                    resourceName = "SyncToRight";
                    break;
                case NBSyncType.eNBSyncReverseContribute:
                    resourceName = "SyncToLeft";
                    break;
                // Combine and every value without its own case keep the "Sync11" key.
                case NBSyncType.eNBSyncCombine:
                    break;
                default:
                    break;
            }

            // WARNING: Application.Current can be NULL in a project that does not contain Application...
            BitmapImage icon = Application.Current.TryFindResource(resourceName) as BitmapImage;
            return icon;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
