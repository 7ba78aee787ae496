/*
 * Turns a byte count into display text through UtilityFunctions.GetStringForSizeInHighestUnit, but
 * only when the value is an Int64 and the parameter is "Size" in any letter case. Any other
 * non-null value gives an empty string, a null value gives null, and ConvertBack always returns
 * null.
 */
using System;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// Convert the Backup and Destination size
    /// to highest unit accordingly.
    /// </summary>
    public class SizeToHighestUnitConverter : IValueConverter
    {
        #region IValueConverter members
        #region Public methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strReturnValue = string.Empty;
            if (value == null)
            {
                return null;
            }
            // The parameter is read only when the value is a boxed Int64, so a boxed Int32 gives
            // an empty string. In that Int64 case a null parameter throws NullReferenceException,
            // and a non-string parameter throws InvalidCastException.
            if (value.GetType() == typeof(Int64) && ((string)parameter).Equals("Size", StringComparison.OrdinalIgnoreCase))
            {
                Int64 llValue = (Int64)value; //Size is in bytes
                strReturnValue = UtilityFunctions.GetStringForSizeInHighestUnit(llValue);
            }
            return strReturnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion Public methods
        #endregion IValueConverter members
    }
}
