/*
 * Turns a bound bool into the image for a detail toggle button: true gives the close image and
 * false gives the open image. Each is loaded from a relative resource URI into a new BitmapImage.
 * A null value gives null, so no image is shown. Conversion runs one way only, and ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TalriZa.Backup
{
    class DetailButtonSourceConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            String imageUri = String.Empty;
            if (value.GetType() == typeof(bool))
            {
                bool serverIsEnabled = (bool)value;

                if (serverIsEnabled == true)
                {
                    imageUri = "/Resources/Images/Detail_Close.png";                    
                }
                else
                {
                    imageUri = "/Resources/Images/Detail_Open.png";
                }

            }

            Uri uriSource = new Uri(imageUri, UriKind.Relative);
            return new BitmapImage(uriSource);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
