/*
 * Puts a System.Drawing bitmap into a WPF Image by encoding it to PNG in memory and decoding that
 * stream as a BitmapImage.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace CommLibs.SimpleTap
{
    public static class ImageUtilities
    {
        /// <summary>Shows a System.Drawing bitmap in a WPF Image.</summary>
        public static void setImage(ref System.Windows.Controls.Image img, System.Drawing.Bitmap bmp)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                img.Source = image;
            }
        }
    }
}
