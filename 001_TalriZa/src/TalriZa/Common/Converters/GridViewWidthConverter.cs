/*
 * Converts a bound width to that width minus 50. A null value gives 0, and ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// Reduce a grid view width
    /// by a fixed margin.
    /// </summary>
    public class GridViewWidthConverter : IValueConverter
    {
      
        #region IValueConverter members
        #region Public methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            double dwidth = 0;
            // On a parse failure TryParse leaves dwidth at 0, so the result is -50. Parsing uses
            // the current culture, not the culture argument. Example: 300 gives 250.
            double.TryParse(value.ToString(), out dwidth);
            
            return  dwidth-50;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
          throw new NotSupportedException();
        }
        #endregion Public methods
        #endregion IValueConverter members
    }
}
