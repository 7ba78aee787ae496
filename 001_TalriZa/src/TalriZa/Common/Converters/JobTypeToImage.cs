/*
 * Turns a bound NBBackupType value into an image for WPF bindings: drive backups map to a
 * hard-disk picture, the file backup kinds to a file picture, and file sync to a sync picture.
 * Null, values of other types, and enum values the switch does not handle all give null.
 * Conversion is one-way, since ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using NBEngineLib;

namespace TalriZa.Common.Converters
{
    class JobTypeToImage : IValueConverter
    {
        // Convert NBBackupType type to BitmapImage
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            BitmapImage imageSource = null;
            
            // Compares the exact runtime type, so a boxed NBBackupType passes, while an integer or
            // a string falls through to null instead of failing on the cast below.
            if (value.GetType() == typeof(NBBackupType))
            {
                NBBackupType jobTypeValue = (NBBackupType)value;

                switch (jobTypeValue)
                {
                    case NBBackupType.eDriveNormalBackup:
                    case NBBackupType.eDriveIncrementalBackup:
                        imageSource = new BitmapImage(new Uri(@"../../Resources/Images/HardDisk.png", UriKind.Relative));
                        break;

                    case NBBackupType.eFileNormalBackup:
                    case NBBackupType.eFileIncrementalBackup:
                    case NBBackupType.eFileDifferentialBackup:
                    case NBBackupType.eFileSmartBackup:
                    case NBBackupType.eFileUpdateBackup:
                        imageSource = new BitmapImage(new Uri(@"../../Resources/Images/imgFile.png", UriKind.Relative));
                        break;

                    case NBBackupType.eFileSync:
                        imageSource = new BitmapImage(new Uri(@"../../Resources/Images/Synchronize.png", UriKind.Relative));
                        break;
                }

            }

            return imageSource;
        }
        // There is no going back!
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings that use this converter must be OneWay.
            throw new NotSupportedException();
        }
    }
}
