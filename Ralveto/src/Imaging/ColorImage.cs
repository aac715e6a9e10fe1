using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Ralveto.Imaging
{
    /// <summary>
    /// Represents any image that is composed of Red, Green and Blue channels.
    /// 
    /// <para>This class is the base for PPM and CSIR file formats.</para>
    /// 
    /// <para>Allowed values for <see cref="BitsPerPixel"/> property are:
    ///  multiples of 3 that are superior to 24 and inferior to 48 (16 + 16 + 16)
    ///  since there are only 3 channels.
    /// </para>
    /// </summary>
    public abstract class ColorImage : RawImage
    {
        /// <summary>
        /// Defaults to 8 bits per channel until a subclass sets another depth.
        /// </summary>
        private int bitsPerPixel = 24;

        /// <summary>
        /// Gets or sets the bits per pixel of this image.
        /// </summary>
        /// <remarks>
        /// Value provided must be multiple of 3, since there are 3 color channels.
        /// Must be inferior to 48 and superior to 24, since RGB images are implemented as:
        /// 
        /// <para>8 Red channel bits + 8 Green channel bits + 8 Blue channel bits.</para>
        /// 
        /// <para>16 Red channel bits + 16 Green channel bits + 16 Blue channel bits.</para>
        /// </remarks>
        public override sealed int BitsPerPixel
        {
            get
            {
                return bitsPerPixel;
            }
            protected set
            {

                // Accepts only multiples of 3 from 24 to 48, for example 24, 36 or 48.
                if (value % 3 != 0 || value > 48 || value < 24)
                    throw new ArgumentException("Invalid number of bytes per pixel.");
                bitsPerPixel = value;
            }
        }

        /// <summary>
        /// Creates a <see cref="Bitmap"/> containing a copy of the contents of the <see cref="RawImage"/>.
        /// 
        /// <para>This operation will dereference any previous bitmap that was bound to this raw image.</para>
        /// </summary>
        /// <returns>The constructed bitmap.</returns>
        public override Bitmap ConvertToBitmap()
        {
            int width = this.Width;
            int height = this.Height;

            Bitmap res = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            Rectangle rect = new Rectangle(0, 0, res.Width, res.Height);
            BitmapData data = res.LockBits(rect, ImageLockMode.ReadWrite, res.PixelFormat);

            IntPtr ptr = data.Scan0;
            int sz = Math.Abs(data.Stride) * res.Height;
            byte[] rgbValues = new byte[sz];

            // Rows are filled in parallel; each row writes only its own stride-sized slice of
            // rgbValues, so no locking is needed.
            Parallel.For(0, height, i =>
            {
                // k steps three bytes per pixel because the bitmap is 24 bits per pixel.
                for (int j = 0, k = 0; j < width; j++, k += 3)
                {
                    int index = i * data.Stride + k;
                    // The low byte of the value goes first, which is the blue-green-red byte order
                    // of Format24bppRgb for a value laid out as 0xAARRGGBB.
                    rgbValues[index++] = (byte)this[i, j];
                    rgbValues[index++] = (byte)(this[i, j] >> 8);
                    rgbValues[index] = (byte)(this[i, j] >> 16);
                }
            });

            // The stride may include padding bytes at the end of each row; those stay zero in the
            // copied buffer.
            Marshal.Copy(rgbValues, 0, ptr, sz);
            res.UnlockBits(data);

            return res;
        }

        /// <summary>
        /// Creates a file containing information for this <see cref="RawImage"/> in a very specific format.
        /// </summary>
        /// <param name="filename">Name of the file to create.</param>
        /// <param name="compressed">If image is 12 bits per pixel, compress the pixel data to use 1.5 bytes per pixel.</param>
        /// <exception cref="ArgumentException">ColorImage does not define a standard for RAW files.
        /// This method will always throw an exception.
        /// </exception>
        public override void ConvertToRaw(string filename, bool compressed = false)
        {
            throw new ArgumentException("Brimera RAW format does not have a standard for color images.");
        }
    }
}
