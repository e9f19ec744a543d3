/*
 * Converts images both ways: encoded bytes become a frozen WPF BitmapImage for display, and a
 * System.Drawing image becomes PNG bytes.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace VeridisBiometrics_Demo
{
    public static class Util
    {
        /// <summary>
        /// Frozen, so the image can be handed from the reader's thread to the windows.
        /// </summary>
        public static BitmapImage ByteArray2Image(byte[] _bytes)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream during EndInit, so the bitmap no longer depends on the
            // stream afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(_bytes);
            image.EndInit();
            image.Freeze();
            return image;
        }

        public static byte[] Drawing2ByteArray(System.Drawing.Image _image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The result is always PNG, whatever format the source image had.
                _image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
