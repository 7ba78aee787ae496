
using ZXing;
using ZXing.Common;

namespace TalriZa.Common.Converters
{
    /// <summary>
    /// Produces a square 165 by 165 pixel PNG with no quiet zone around the symbol.
    /// </summary>
    class QRCode
    {
        //Encodes the content as a QR code image and saves it to the given file.
        public static void Encoder(string content, string fileName)
        {
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions
                {
                    Height = 165,
                    Width = 165,
                    Margin = 0
                }
            };

            // The image is not disposed after saving; an existing file at fileName is overwritten.
            System.Drawing.Image barCodeImage = writer.Write(content);

            //save as picture
            barCodeImage.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
