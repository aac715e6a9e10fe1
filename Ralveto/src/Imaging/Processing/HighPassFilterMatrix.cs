/*
 * Sharpens an image with a 3x3 convolution kernel scaled by an integer factor. Each interior
 * pixel's weighted sum is rounded and clamped to the bit depth, and border pixels pass through
 * unchanged.
 */
using System;
using System.Linq;

namespace Ralveto.Imaging.Processing
{
    public class HighPassFilterMatrix : GenericImageDecorator
    {
        /// <summary>
        /// Default kernel: centre 2, the four direct neighbours -0.25 each, corners 0; the weights
        /// sum to 1, so a flat area keeps its value.
        /// </summary>
        private float[] matrix = new float[] { 0, -0.25f, 0, -0.25f, 2, -0.25f, 0, -0.25f, 0 };

        public HighPassFilterMatrix(GrayImage image, int factor = 1) :
            base(image)
        {
            if (factor < 1)
                throw new ArgumentException("Factor value needs to be 1 or higher!");

            // The factor scales every weight, so factor 2 gives a centre of 4 and neighbours of
            // -0.5.
            matrix = matrix.Select(x => x * factor).ToArray();
        }

        public HighPassFilterMatrix(GrayImage image, float[] matrix, int factor = 1) :
            base(image)
        {
            if (matrix.Length != 9)
                throw new ArgumentException("Matrix is expected to have 9 components!");

            if (factor < 1)
                throw new ArgumentException("Factor value needs to be 1 or higher!");

            // The scaled copy replaces the reference, so the caller's array is left unmodified.
            this.matrix = matrix;
            this.matrix = matrix.Select(x => x * factor).ToArray();
        }

        public override int this[int i, int j]
        {
            get
            {
                // The first and last rows and columns lack a full 3x3 neighbourhood.
                if (i < 1 || j < 1 || i > Height - 2 || j > Width - 2)
                    return image[i, j];

                float res = 0;
                int k = 0;
                // k runs 0 to 8 row by row, matching the kernel's row-major layout.
                for (int y = i - 1; y < i + 2; y++)
                    for (int x = j - 1; x < j + 2; x++)
                    {
                        res += matrix[k] * image[y, x];
                        k++;
                    }

                // The rounded sum is clamped to the bit depth, as an edge can take it below 0 or
                // above the largest value.
                int maxDn = (1 << image.BitsPerPixel) - 1;
                return res < 0 ? 0 : (res > maxDn ? maxDn : (int)Math.Round(res));
            }
        }
    }
}
