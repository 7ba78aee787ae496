/*
 * Maps a plan job ID, bound as a string, to a background brush that is loaded by resource key, for
 * one-way WPF bindings. A null value gets the not-default-job brush. The IDs "1001" to "1004" each
 * get their own brush. Converting back is not supported.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;
using TalriZa.Common; 

namespace TalriZa.ViewModels
{
    /// <summary>
    /// Plan job ID to brush coverter
    /// </summary>
    public class IDToBrushConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Convert
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value needs its own check here because a null cannot be switched on as an ID.
            if (value == null)
            {       
                return (Brush)UtilityFunctions.LoadResource("NotDefaultJob_Background_Brush");
            }

            string pid = (string)value;
            Brush brush2 = null;
            if (value is string)
            {
                // A string outside the four listed IDs falls to default and leaves brush2 null, so
                // the binding receives null instead of a fallback brush.
                switch (pid)
                {
                    case "1001":
                        brush2 = (Brush)UtilityFunctions.LoadResource("Free_Background_Brush");
                        break;
                    case "1002":
                        brush2 = (Brush)UtilityFunctions.LoadResource("Basic_Background_Brush");
                        break;
                    case "1003":
                        brush2 = (Brush)UtilityFunctions.LoadResource("Advanced_Background_Brush");
                        break;
                    case "1004":
                        brush2 = (Brush)UtilityFunctions.LoadResource("Platinum_Background_Brush");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                brush2 = (Brush)UtilityFunctions.LoadResource("NotDefaultJob_Background_Brush");
            }

            return brush2;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work with this converter; any binding that writes back to its
            // source gets NotImplementedException.
            throw new NotImplementedException();
        }

        #endregion // IValueConverter Members
    }
}
