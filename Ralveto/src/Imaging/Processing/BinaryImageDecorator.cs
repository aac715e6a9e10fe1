/*
 * Thresholds a grey image on read: a pixel at or below the threshold reads as 0, and anything
 * above it reads as the largest value for the image's bit depth, such as 255 at 8 bits; writes
 * throw.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class BinaryImageDecorator : GenericImageDecorator
    {
        int threshold;

        public BinaryImageDecorator(GrayImage image, int threshold)
            : base(image)
        {
            this.threshold = threshold;
        }

        public override int this[int i, int j]
        {
            get
            {
                if (image[i, j] <= threshold)
                {
                    return 0;
                }
                return ((1 << image.BitsPerPixel) - 1);
            }
            set
            {
                throw new InvalidOperationException("Cannot modify the pixels' value for BinaryImage");
            }
        }
    }
}
