/*
 * Wraps a single-channel GrayImage and presents it as a 24-bit color image. Width and height come
 * straight from the wrapped image, and subclasses compute each packed ARGB pixel in the indexer.
 * Saving or printing first copies every pixel into a new PPMImage.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Ralveto.Imaging.ColorProcessing
{
    public abstract class ColorReconstructor : ColorImage
    {
        protected GrayImage image;

        public ColorReconstructor(GrayImage image)
        {
            if (image == null)
                throw new ArgumentException("Parameter image cannot be null");
            this.image = image;
            this.BitsPerPixel = 24;
        }

        public override int Width
        {
            get
            {
                return image.Width;
            }
        }
        public override int Height
        {
            get
            {
                return image.Height;
            }
        }
        //Action of converting an RGB pseudocolor to an PPM image
        public static implicit operator PPMImage(ColorReconstructor src)
        {
            // The 24 bits split into 8 per channel. Rows are copied in parallel, so the subclass
            // getter is called from several threads at once.
            PPMImage dst = new PPMImage(src.Width, src.Height, src.BitsPerPixel / 3);
            Parallel.For(0, dst.Height, i =>
            {
                for (int j = 0; j < dst.Width; j++)
                {
                    dst[i, j] = src[i, j];
                }
            });
            return dst;
        }

            public override void Save(string filename)
            {
                ((PPMImage)this).Save(filename);
            }

            public override void Save(Stream stream)
            {
                ((PPMImage)this).Save(stream);
            }

        public abstract override int this[int i, int j] { get; set; }

        public override string ToString()
        {
            return ((PPMImage)this).ToString();
        }
    }
}
