/*
 * Renders a string binding value as a QR code image. A non-empty value is encoded into a new
 * temporary file, which is then loaded as a BitmapImage. An empty value loads the image resource
 * with an empty name instead. Any exception, including the one thrown for a missing parameter, is
 * written to the trace and the binding gets null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TalriZa.Common.Converters
{
    public class QRCodeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object retval = null;
            try
            {
                var paramName = parameter as string;
                // The parameter only has to be a non-empty string; its value is not otherwise
                // used.
                if (string.IsNullOrEmpty(paramName))
                {
                    throw new ArgumentNullException("Please input the correct parameter for QRCodeDisplayConverter");
                }

                string strValue = (string)value;
                if (!string.IsNullOrEmpty(strValue))
                {
                    
                    // GetTempFileName creates a unique empty file and returns its path, which is
                    // then handed to QRCode.Encoder along with the text.
                    string qrFilePath = Path.GetTempFileName(); 
                    QRCode.Encoder(strValue, qrFilePath);
                    retval = new BitmapImage(new Uri(qrFilePath));
                }
                else
                {
                    retval = UtilityFunctions.LoadImageSource("");
                }
                return retval;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
