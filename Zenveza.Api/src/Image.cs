/*
 * Decodes an image from a stream with System.Drawing and reports its pixel size, resolution in ppi
 * and format as an ImageInfo. The ImageInfo setters are internal, so only this assembly fills it
 * in. The format is translated into the library's own ImageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Zenveza.Api
{
    public class ImageInfo
    {
        public int WidthPx { get; internal set; }
        public double WidthPpi { get; internal set; }

        public int HeightPx { get; internal set; }
        public double HeightPpi { get; internal set; }

        public ImageFormat Format { get; internal set; }
    }

    internal static class ImageHelper
    {
        /// <summary>
        /// Compares by Guid because the RawFormat of a decoded image is a separate instance from
        /// the static format properties. Only JPEG, PNG, GIF and BMP are mapped, so an image in any
        /// other format, such as TIFF, makes GetImageInfo throw ArgumentOutOfRangeException.
        /// </summary>
        private static ImageFormat ToImageFormat(this System.Drawing.Imaging.ImageFormat fmt)
        {
            if (fmt.Guid.Equals(System.Drawing.Imaging.ImageFormat.Jpeg.Guid))
                return ImageFormat.Jpeg;
            else if (fmt.Guid.Equals(System.Drawing.Imaging.ImageFormat.Png.Guid))
                return ImageFormat.Png;
            else if (fmt.Guid.Equals(System.Drawing.Imaging.ImageFormat.Gif.Guid))
                return ImageFormat.Gif;
            else if (fmt.Guid.Equals(System.Drawing.Imaging.ImageFormat.Bmp.Guid))
                return ImageFormat.Bmp;

            throw new ArgumentOutOfRangeException("fmt", "Unsupported image format: " + fmt.ToString());
        }

        /// <summary>
        /// Get image information such as resolution (ppi), width/height (px),....
        /// </summary>
        /// <param name="imageStream">The stream to get image information for. The stream will be restored to its original position</param>
        public static ImageInfo GetImageInfo(Stream imageStream)
        {
            var sPos = imageStream.Position;
            ImageInfo result = new ImageInfo();
            using (var img = Image.FromStream(imageStream))
            {
                result.WidthPx = img.Width;
                // Resolution values come from the image metadata as dots per inch and are widened
                // from float to double.
                result.WidthPpi = img.HorizontalResolution;
                result.HeightPx = img.Height;
                result.HeightPpi = img.VerticalResolution;
                result.Format = ToImageFormat(img.RawFormat);
            }
            // Decoding moves the stream; a non-seekable stream is left wherever decoding stopped.
            if (imageStream.CanSeek)
                imageStream.Position = sPos;

            return result;
        }
    }
}
