using System;
using System.Threading.Tasks;
using System.IO;
using System.Drawing.Imaging;
using System.IO.MemoryMappedFiles;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// Base decorator that forwards size and pixels to the wrapped image; subclasses override only
    /// what they change.
    /// </summary>
    public class GenericImageDecorator : GrayImage
    {
        protected GrayImage image;

        public GenericImageDecorator(GrayImage image)
        {
            if (image == null)
                throw new ArgumentException("Parameter image cannot be null");
            this.image = image;
            // Bit depth is copied once; subclasses may overwrite it afterwards.
            this.BitsPerPixel = image.BitsPerPixel;
        }

        public override int Width
        {
            get { return image.Width; }
        }

        public override int Height
        {
            get { return image.Height; }
        }


        public override int this[int i, int j]
        {
            get
            {
                return image[i, j];
            }
            set
            {
                image[i, j] = value;
            }
        }

        /// <summary>
        /// Materialises the full decorator chain, one row per parallel task; each row writes
        /// distinct pixels, so no locking is needed.
        /// </summary>
        public static implicit operator PGMImage(GenericImageDecorator src)
        {
            PGMImage dst = new PGMImage(src.Width, src.Height, src.BitsPerPixel);
            Parallel.For(0, dst.Height, (i) =>
            {
                for (int j = 0; j < dst.Width; j++)
                    dst[i, j] = src[i, j];
            });
            return dst;
        }

        /// <summary>
        ///  Saves an image in a pgm format, no matter what kind of image it is
        /// </summary>
        /// <param name="filename">Name of the file where to save the image</param>
        public override void Save(string filename)
        {
            ((PGMImage)this).Save(filename);
        }

        /// <summary>
        /// Saves an image in a pgm format, no matter what kind of image it is
        /// </summary>
        /// <param name="stream">Output stream where the image will be written to</param>
        public override void Save(Stream stream)
        {
            ((PGMImage)this).Save(stream);
        }


        /// <summary>
        /// Converts this image into a generic bitmap image (uses non-blittable GDI+ call, so the performance will be reasonable.
        /// May not work if the bitmap is too big).
        /// </summary>
        /// <returns></returns>
        public override Bitmap ConvertToBitmap()
        {
            int width = this.Width;
            int height = this.Height;
            // Largest value for the bit depth, used to scale pixels down to 0..255.
            var dynrange = (1 << this.BitsPerPixel) - 1;
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            System.Drawing.Imaging.BitmapData bmpData =
                bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite,
                bitmap.PixelFormat);

            IntPtr ptr = bmpData.Scan0;

            // Stride can exceed 3 x width because of row padding, so the buffer is sized from
            // stride times height.
            int bytes = Math.Abs(bmpData.Stride) * bitmap.Height;
            byte[] rgbValues = new byte[bytes];

            Parallel.For(0, height, (i) =>
            {

                byte curval;
                int idx;
                for (int j = 0, k = 0; j < width; j++, k += 3)
                {
                    // Scaled to 8 bits before the cast; for 12 bits, 4095 maps to 255 and 2048 to
                    // 127. Values above the bit depth wrap when cast to byte.
                    curval = (byte)((this[i, j] * 255) / dynrange);
                    // Rows are addressed by stride so that padding bytes stay untouched.
                    idx = i * bmpData.Stride + k;
                    // All three channels get the same byte, giving grey.
                    rgbValues[idx] = curval;
                    rgbValues[idx + 1] = curval;
                    rgbValues[idx + 2] = curval;
                }
            });

            // One copy into the locked bits after all rows are filled; UnlockBits must follow
            // before the bitmap is used.
            Marshal.Copy(rgbValues, 0, ptr, bytes);
            bitmap.UnlockBits(bmpData);

            return bitmap;
        }

        public override string ToString()
        {
            return ((PGMImage)this).ToString();
        }
    }
}
