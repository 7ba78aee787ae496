/*
 * Maps a bool to a double for binding and back: true becomes 50 and false becomes 0, while
 * ConvertBack treats 25 or more as true.
 */
using System.Globalization;
using System.Windows.Data;

namespace TalriZa.Common.Converters
{
    internal class BoolToValueConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
                return null;
            double returnValue = 0.00;
            if(value.GetType() == typeof(bool))
            {
                returnValue = ((bool) value)? 1 : 0;
                // The value is first set to 1 or 0, then 1 is swapped for 50, so true yields 50.0
                // and false yields 0.0; any other non-null type yields 0.0.
                if(returnValue.Equals(1))
                    returnValue = 50;
            }
            return returnValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
                return null;
            bool returnValue = false;
            if(value.GetType() == typeof(double))
            {
                var val = (double) value;
                // 25 is halfway between 0 and 50, so both values Convert produces round-trip: 50
                // gives true and 0 gives false. Any value that is not a boxed double gives false.
                returnValue = (val >= 25)? true : false;
            }
            return returnValue;
        }
    }
}
