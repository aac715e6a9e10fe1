/*
 * Measures local variation along rows: each pixel gets the sum of the absolute differences between
 * horizontally adjacent pixels in a rectangular neighbourhood.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class MovingDifferenceDecorator : GenericImageDecorator
    {
        private int kernelWidth, kernelHeight;

        /// <summary>
        /// Calculates the sum of all the modules of vertical differences
        /// </summary>
        /// <param name="image"></param>
        /// <param name="kernelWidth"></param>
        /// <param name="kernelHeight"></param>
        public MovingDifferenceDecorator(GrayImage image, int kernelWidth, int kernelHeight) :
            base(image)
        {
            this.kernelWidth = kernelWidth;
            this.kernelHeight = kernelHeight;
        }

        public override int this[int i, int j]
        {
            get
            {
                int res = 0;
                for (int y = (i - (kernelHeight >> 1)); y <= (i + (kernelHeight >> 1)); y++)
                {
                    // Each step also reads x + 1, so the range stops one column early; a
                    // kernelWidth of 3 takes x = j-1 and j, two differences per row.
                    for (int x = (j - (kernelWidth >> 1)); x <= (j + (kernelWidth >> 1) - 1); x++)
                    {
                        //borders
                        if ((x >= 0) && (x < image.Width - 1) && (y >= 0) && (y < image.Height))
                        {
                            res += Math.Abs(image[y, x] - image[y, x + 1]);
                        }
                    }
                }
                // The sum is not averaged, so it grows with the kernel size and can exceed the bit
                // depth.
                return res;
            }
        }
    }
}
