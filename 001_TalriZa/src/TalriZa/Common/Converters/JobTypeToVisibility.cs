/*
 * Converts a backup job type to a WPF Visibility. With the converter parameter "Restore", an
 * eFileSync job is collapsed; every other value or parameter stays visible. Converting back is not
 * supported.
 */
namespace TalriZa.Common.Converters {
  using System;
  using System.Windows;
  using System.Windows.Data;

  using NBEngineLib;

  internal class JobTypeToVisibility : IValueConverter {

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      // A null value gives null instead of a Visibility, so the binding falls back to its own
      // handling.
      if (value == null) {
        return null;
      }

      var visibility = Visibility.Visible;

      // Only a "Restore" parameter gets past this test.
      if (parameter.ToString().Equals("Run") == false && parameter.ToString().Equals("Restore")) {
        if (value.GetType() == typeof(NBBackupType)) {
          var jobType = (NBBackupType)value;
          switch (jobType) {
          case NBBackupType.eFileSync:
            visibility = Visibility.Collapsed;
            break;
          }        
        }
      }

      return visibility;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
