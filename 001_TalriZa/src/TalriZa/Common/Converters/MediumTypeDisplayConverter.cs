/*
 * Maps a backup medium type to the icon shown for it, loading each image by resource name through
 * UtilityFunctions.LoadImageSource. The value must be a boxed Medium_Type, since it is cast
 * directly before the switch. Every branch, default included, assigns valueObj, so the result is
 * whatever the loader returns for the chosen name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using NBEngineLib;

namespace TalriZa.Common.Converters
{
    public class MediumTypeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var medType = (Medium_Type)value;

            object valueObj = null;
            switch (medType)
            {
                case Medium_Type.eHDD:
                    {
                        valueObj = UtilityFunctions.LoadImageSource("HardDiskUnChecked");
                    }
                    break;
                case Medium_Type.eCD:
                    {
                        valueObj = UtilityFunctions.LoadImageSource("DiscUnChecked");
                    }
                    break;
                // FTP and network targets share one icon.
                case Medium_Type.eFTP:
                case Medium_Type.eNetwork:
                        {
                            valueObj = UtilityFunctions.LoadImageSource("networkUnChecked");
                        }
                        break;
                case Medium_Type.eOnlineStorage:
                        {
                             valueObj = UtilityFunctions.LoadImageSource("CloudUnChecked");                           
                        }
                        break;
                case Medium_Type.eRemoveable:
                    {
                        valueObj = UtilityFunctions.LoadImageSource("ExternalDiskUnChecked");
                    }
                    break;
                // Any other Medium_Type value shows the target-missing image instead of returning
                // null.
                default:
                    {
                        valueObj = UtilityFunctions.LoadImageSource("HomeLevel_TargetMissing");
                    }
                    break;
            }

            return valueObj;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
