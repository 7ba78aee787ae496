/*
 * Combines several bound values into one Visibility. Each value is turned into a bool by
 * ObjectToVisibilityConverter, and the results are folded with the AND or OR operator given as the
 * parameter. A true result gives Visible and a false one gives Collapsed.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace TalriZaUpdate.Converter
{
    public class MultiObjectToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length <= 0)
            {
                throw new ArgumentNullException("You have to binding value for MultiObjectToVisibilityConverter.");
            }

            ObjectToVisibilityConverter objectToVisibilityConverter = new ObjectToVisibilityConverter();
            // A null parameter means OR. Upper-casing lets "and" and "or" work too.
            String op_str = parameter == null ? "OR" : (String)parameter;
            op_str = op_str.ToUpper();
            // AND folds start from true and OR folds start from false, so one false or one true
            // decides the result. For example, [true, false] gives Collapsed with AND and Visible
            // with OR.
            bool result = op_str != "OR" && op_str != "|" && op_str != "||";

            foreach (Object obj in values)
            {
                // The operator string is also passed on to the inner converter as its parameter.
                // An unsupported operator throws on the first value.
                bool bResult = (bool)objectToVisibilityConverter.Convert(obj, typeof(bool), parameter, culture);
                
                switch (op_str)
                {
                    case "AND":
                    case "&":
                    case "&&":
                        result &= bResult;
                        break;
                    case "OR":
                    case "|":
                    case "||":
                        result |= bResult;
                        break;
                    default:
                        throw new ArgumentNullException("You input an un-support operator for MultiObjectToVisibilityConverter.");
                }
            }

            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
