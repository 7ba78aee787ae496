/*
 * Folds a multi-binding's values into one bool, with the converter parameter naming the operator
 * (OR when null, matched case-insensitively through ToUpper). AND and OR read a bool as itself and
 * a string as true when non-empty, and skip other types; != and == compare each value with the
 * first non-null one. Null entries are skipped in every mode, so if all values are null the result
 * stays false. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace TalriZa.Common.Converters
{
    public class MultiArithmeticConverter : IMultiValueConverter
    {
        public object  Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or empty values array throws instead of giving a default result.
            if (values == null || values.Length <= 0)
            {
                throw new ArgumentNullException("You have to binding value for MultiObjectToVisibilityConverter.");
            }

            // A parameter that is not a string throws InvalidCastException at this cast.
            string op = parameter == null ? "OR" : (string)parameter;
            op = op.ToUpper();
            // isInited lets the first non-null value set the operator's starting result: true for
            // AND and ==, false for OR and !=.
            bool isInited = false;
            bool result = false;
            object objValueComp = null;
            foreach (object o in values)
            {
                if (o != null)
                {
                    switch (op)
                    {
                        case "AND":
                        case "&":
                        case "&&":
                            {
                                if (!isInited)
                                {
                                    isInited = true;
                                    result = true;
                                }

                                // Only exact bool and string types count, e.g. {true, "x", 5}
                                // gives true because 5 is ignored, while {true, ""} gives false.
                                if (o.GetType() == typeof(bool))
                                {
                                    result &= (bool)o;
                                }
                                else if (o.GetType() == typeof(string))
                                {
                                    result &= !string.IsNullOrEmpty((string)o);
                                }
                            }
                            break;
                        case "OR":
                        case "|":
                        case "||":
                            {
                                if (!isInited)
                                {
                                    isInited = true;
                                    result = false;
                                }

                                // Example: {false, "", null} stays false; a single true or
                                // non-empty string makes the result true.
                                if (o.GetType() == typeof(bool))
                                {
                                    result |= (bool)o;
                                }
                                else if (o.GetType() == typeof(string))
                                {
                                    result |= !string.IsNullOrEmpty((string)o);
                                }
                            }
                            break;
                        case "!=":
                            {
                                if (!isInited)
                                {
                                    isInited = true;
                                    result = false;
                                }

                                // The first non-null value becomes the reference and is compared
                                // with itself once; its type decides whether later values are
                                // compared as bool or as string.
                                if (objValueComp == null)
                                {
                                    objValueComp = o;
                                }

                                // Once a difference has been found, the remaining values are
                                // skipped.
                                if (result)
                                {
                                    continue;
                                }

                                if (objValueComp.GetType() == typeof(bool))
                                {
                                    if ((bool)o != (bool)objValueComp)
                                    {
                                        result = true;
                                    }
                                }
                                else if (objValueComp.GetType() == typeof(string))
                                {
                                    // Compared through ToString, e.g. {"a", "b"} gives true and
                                    // {"a", "a"} gives false.
                                    if (o.ToString() != objValueComp.ToString())
                                    {
                                        result = true;
                                    }
                                }
                            }
                            break;
                        case "==":
                            {
                                if (!isInited)
                                {
                                    isInited = true;
                                    result = true;
                                }

                                if (objValueComp == null)
                                {
                                    objValueComp = o;
                                }

                                // Once a mismatch has been found, the remaining values are
                                // skipped.
                                if (!result)
                                {
                                    continue;
                                }

                                if (objValueComp.GetType() == typeof(bool))
                                {
                                    if ((bool)o != (bool)objValueComp)
                                    {
                                        result = false;
                                    }
                                }
                                else if (objValueComp.GetType() == typeof(string))
                                {
                                    // Example: {"a", "a"} stays true, {"a", "b"} turns false.
                                    if ((string)o != (string)objValueComp)
                                    {
                                        result = false;
                                    }
                                }
                            }
                            break;
                        // Any other operator throws on the first non-null value; when every value
                        // is null this line is never reached and false is returned.
                        default:
                            throw new ArgumentNullException("You input an un-support operator for MultiObjectToVisibilityConverter.");
                    }
                }
            }
 
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
