using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using stdole;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Converts Office pictures (ribbon icons) to images. Image.FromHbitmap drops the alpha
    /// channel, so the pixels are copied one by one.
    /// </summary>
    internal static class IPictureDispConverter
    {
        /// <summary>
        /// Type 1 is a bitmap picture; any other picture gives null.
        /// </summary>
        public static Image ConvertPixelByPixel(IPictureDisp picture)
        {
            if (picture == null || picture.Type != 1)
            {
                return null;
            }

            using (Bitmap source = Image.FromHbitmap(new IntPtr(picture.Handle), new IntPtr(picture.hPal)))
            {
                if (Image.GetPixelFormatSize(source.PixelFormat) < 32)
                {
                    return new Bitmap(source);
                }

                var result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
                BitmapData data = source.LockBits(new Rectangle(Point.Empty, source.Size), ImageLockMode.ReadOnly, source.PixelFormat);
                try
                {
                    for (int y = 0; y < data.Height; y++)
                    {
                        for (int x = 0; x < data.Width; x++)
                        {
                            result.SetPixel(x, y, Color.FromArgb(Marshal.ReadInt32(data.Scan0, y * data.Stride + x * 4)));
                        }
                    }
                }
                finally
                {
                    source.UnlockBits(data);
                }

                return result;
            }
        }
    }
}
