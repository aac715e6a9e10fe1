/*
 * Smooths an image by weighting a square window around each pixel and rounding the sum. The kernel
 * is a uniform average of a given side or a square kernel the caller supplies, and pixels whose
 * window does not fit pass through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralveto.Imaging.Processing
{
    public class LowPassFilterMatrix : GenericImageDecorator
    {
        private List<float> matrix = new List<float>();
        private uint squareSize;

        public LowPassFilterMatrix(GrayImage image, uint squareSize) :
            base(image)
        {
            this.squareSize = squareSize;
            // Side n gives n*n weights of 1/(n*n); for n = 3 that is nine weights of 1/9.
            matrix.AddRange(Enumerable.Repeat<float>(1 / (float)(squareSize * squareSize), (int)(squareSize * squareSize)).ToList());
        }

        public LowPassFilterMatrix(GrayImage image, float[] matrix) :
            base(image)
        {
            if (matrix.Length <= 4)
                throw new ArgumentException("Invalid matrix!");

            // The side is the truncated square root, so 9 entries give 3; arrays of 4 or fewer
            // entries are rejected.
            squareSize = (uint)Math.Sqrt(matrix.Length);
            this.matrix = matrix.ToList();
        }

        public override int this[int i, int j]
        {
            get
            {
                // The window spans from i - h to i - h + squareSize - 1, centred on the pixel;
                // pixels whose window leaves the image are returned unfiltered.
                int h = ((int)squareSize - 1) / 2;
                if (i < h || j < h || i > Height - squareSize + h || j > Width - squareSize + h)
                    return image[i, j];

                float res = 0;
                int k = 0;
                // Even sides extend one further after the pixel: n = 4 gives h = 1, so rows i-1 to
                // i+2 are used.
                for (int y = i - h; y < i - h + squareSize; y++)
                    for (int x = j - h; x < j - h + squareSize; x++)
                    {
                        res += matrix[k] * image[y, x];
                        k++;
                    }
                return (int)Math.Round(res);
            }
        }
    }
}
