using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace WNBUtility
{
    public class ImageTrans
    {
        public static byte[] BitmapToByte(System.Drawing.Bitmap bmp)
        {
            // Always encodes as JPEG, which is lossy and drops transparency.
            MemoryStream ms = new MemoryStream();
            //以JPEG格式存入記憶體
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            return ms.ToArray();
        }
        public static System.Drawing.Image BufferToImage(Byte[] Buffer)
        {
            if (Buffer == null || Buffer.Length == 0) return null;
            System.Drawing.Image img = null;
            System.Drawing.Bitmap bitMap = null;
            System.IO.MemoryStream ms;
            Byte[] bufferTmp = (Byte[])Buffer.Clone();
            try
            {
                ms = new System.IO.MemoryStream(Buffer);
                ms.Position = 0;
                img = System.Drawing.Image.FromStream(ms);
                // Copying into a new Bitmap frees the result from the stream, which GDI+ otherwise
                // needs for the whole life of the image.
                bitMap = new System.Drawing.Bitmap(img);
            }
            catch
            {
                throw;
            }
            return bitMap;
        }

        public static System.Drawing.Bitmap ByteToImageByte(byte[] bytedata)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bytedata);
            // The returned bitmap may still read from ms, so the stream must stay alive while the
            // bitmap is used.
            System.Drawing.Bitmap imgs = (Bitmap)Bitmap.FromStream(ms);
            return imgs;
        }

        public static BitmapImage loadPic(string path, out double dWidth, out double dHeight)
        {

            BitmapImage img = new BitmapImage();

            dWidth = 0; dHeight = 0;
            try
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                img.BeginInit();
                img.StreamSource = fs;
                // OnLoad decodes the whole file during EndInit, so the file can be closed right
                // after; Freeze then lets other threads use the image.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                fs.Close();
                img.Freeze();
                dWidth = img.PixelWidth; dHeight = img.PixelHeight;
            }
            catch (Exception)
            {
            }
            // On failure the image comes back uninitialized and both sizes stay 0.
            return img;
        }

        public static BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap, System.Drawing.Imaging.ImageFormat imgFormat)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, imgFormat);
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad is required because the stream is disposed when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }
    }
}
