/*
 * Loads an image file into a frozen BitmapImage. OnLoad caching reads all pixels during EndInit,
 * so the stream can close afterwards, and Freeze allows the bitmap to be used from other threads.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace MiteRex.Utils
{
    public static class FileHelper
    {
        public static BitmapImage CreateBitmapImage(string imagePath)
        {
            BitmapImage bmp = new BitmapImage();

            using (FileStream fs = File.OpenRead(imagePath))
            {
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = fs;
                bmp.EndInit();
                bmp.Freeze();
                fs.Close();
            }

            return bmp;
        }
    }
}
