using System;
using System.Globalization;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// One-way converter. The bound value is ignored, and the resource id comes from
    /// ConverterParameter.
    /// </summary>
    public class NBEngineStringConverter : IValueConverter
    {
        /// <summary>
        /// Conversion from source to target.
        /// </summary>
        /// <param name="value">Source value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Does not take a parameter.</param>
        /// <param name="culture">Its format information.</param>
        /// <returns>Display text.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Code specific to visual confirmation tool.
            // Resource IDs are not valid in visual confirmation tool (assumes to be 0.)
            if ((bool)DesignerProperties.IsInDesignModeProperty.
                                GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                return String.Empty;
            }

            // The parameter must convert to Int32, e.g. "1042" or a boxed int. A null parameter
            // gives 0, and a non-numeric string throws FormatException.
            Int32 nResID = System.Convert.ToInt32(parameter);
            // The cast does not check that the number is a defined member of the enumeration.
            NBEngineLib.NBRES_RESID resID = (NBEngineLib.NBRES_RESID)nResID;
            return UtilityFunctions.LoadString(resID);

        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value">N/A</param>
        /// <param name="targetType">N/A</param>
        /// <param name="parameter">N/A</param>
        /// <param name="culture">N/A</param>
        /// <returns>N/A</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A TwoWay binding using this converter throws here when the target changes.
            throw new NotSupportedException();
        }
    }
}
