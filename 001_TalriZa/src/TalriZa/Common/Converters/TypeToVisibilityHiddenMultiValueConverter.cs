/*
 * Turns a pair of bound values, a name and a backup type, into a Visibility for a multi-binding.
 * The name is checked first: a match with App.DefaultJob hides the element. Otherwise the element
 * can be collapsed only when the parameter is "Restore" or "Copy" and the type is a drive backup
 * or file sync; every other case stays visible.
 */
using System;
using System.Windows;
using NBEngineLib;

namespace TalriZa.Common.Converters
{
    class TypeToVisibilityHiddenMultiValueConverter : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visible = Visibility.Visible;

            // Any other count of bound values, including zero, leaves the element visible instead
            // of failing.
            if (values.Length != 2)
                return visible;

            string name = (string)values[0];
            if (name == App.DefaultJob)
                return visible = Visibility.Hidden;

            if (parameter.ToString().Equals("Restore") || parameter.ToString().Equals("Copy"))
            {
                // An exact type check, so a second value of any other type skips the switch and
                // the result stays Visible.
                if (values[1].GetType() == typeof(NBBackupType))
                {
                    NBBackupType backupType = (NBBackupType)values[1];
                    switch (backupType)
                    {
                        case NBBackupType.eFileNormalBackup:
                        case NBBackupType.eFileIncrementalBackup:
                        case NBBackupType.eFileUpdateBackup:
                        case NBBackupType.eFileDifferentialBackup:
                        case NBBackupType.eNoBackup:
                            break;
                        case NBBackupType.eDriveIncrementalBackup:
                        case NBBackupType.eDriveNormalBackup:
                        case NBBackupType.eFileSync:
                            // Collapsed also frees the element's layout space, unlike the Hidden
                            // returned for the default job.
                            visible = Visibility.Collapsed;
                            break;
                        default:
                            break;
                    }
                }

            }
            return visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
