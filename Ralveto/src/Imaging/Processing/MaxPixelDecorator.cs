/*
 * Replaces each pixel with the largest value in a rectangular neighbourhood, skipping positions
 * outside the image; writes throw.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class MaxPixelDecorator : GenericImageDecorator
    {
        private int kernelWidth, kernelHeight;

        public MaxPixelDecorator(GrayImage image, int kernelWidth, int kernelHeight) :
            base(image)
        {
            if (kernelWidth < 0)
                throw new ArgumentException("Incorrect value for kernelWidth parameter");
            if (kernelHeight < 0)
                throw new ArgumentException("Incorrect value for kernelHeight parameter");
            this.kernelWidth = kernelWidth;
            this.kernelHeight = kernelHeight;
        }

        public override int this[int i, int j]
        {
            get
            {
                // The maximum starts at 0, so a neighbourhood with no value above 0 yields 0.
                int max = 0;
                // The window extends size >> 1 each side, so sizes 2 and 3 both give three rows or
                // columns, and 0 or 1 gives only the pixel itself.
                for (int y = (i - (kernelHeight >> 1)); y <= (i + (kernelHeight >> 1)); y++)
                {
                    for (int x = (j - (kernelWidth >> 1)); x <= (j + (kernelWidth >> 1)); x++)
                    {
                        // Out-of-image neighbours are skipped, not padded, so border windows hold
                        // fewer values.
                        if ((x >= 0) && (x < image.Width) && (y >= 0) && (y < image.Height))
                        {
                            if (image[y, x] > max)
                                max = image[y, x];
                        }
                    }
                }
                return max;
            }
            set
            {
                throw new InvalidOperationException("Cannot use set in BinaryFilter");
            }
        }
    }
}
