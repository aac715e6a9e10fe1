/*
 * Applies the horizontal Sobel kernel to each interior pixel and returns the absolute response,
 * capped at the largest value for the bit depth. Border pixels pass through, and writes throw.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class HorizontalSobelFilterDecorator : GenericImageDecorator
    {
        /// <summary>
        /// The top row is positive and the bottom row negative, so a row above at 10 and a row
        /// below at 0 give 40.
        /// </summary>
        private double[] sobel3x3Horizontal = { 1, 2, 1,
                                                0, 0, 0,
                                               -1, -2, -1};

        public HorizontalSobelFilterDecorator(GrayImage image) :
            base(image)
        { }

        public override int this[int i, int j]
        {
            get
            {
                if (i < 1 || j < 1 || i > Height - 2 || j > Width - 2)
                    return image[i, j];

                int res = 0;
                int k = 0;
                for (int y = i - 1; y < i + 2; y++)
                    for (int x = j - 1; x < j + 2; x++)
                    {
                        // The weights are whole numbers, so truncating each product loses nothing.
                        res += (int)(sobel3x3Horizontal[k] * image[y, x]);
                        k++;
                    }

                res = Math.Abs(res);

                if (res < 0)
                    res = 0;
                // For 8 bits the cap is 255.
                if (res > (1 << image.BitsPerPixel) - 1)
                    res = (1 << image.BitsPerPixel) - 1;

                return res;
            }
            set
            {
                throw new InvalidOperationException("Cannot use set in BinaryFilter");
            }
        }
    }
}
