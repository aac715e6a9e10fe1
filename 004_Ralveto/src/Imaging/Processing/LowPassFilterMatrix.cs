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
            // Box kernel of squareSize squared equal weights; for squareSize 3 that is nine
            // weights of 1/9 each.
            matrix.AddRange(Enumerable.Repeat<float>(1 / (float)(squareSize * squareSize), (int)(squareSize * squareSize)).ToList());
        }

        public LowPassFilterMatrix(GrayImage image, float[] matrix) :
            base(image)
        {
            if (matrix.Length <= 4)
                throw new ArgumentException("Invalid matrix!");

            // A non-square length is truncated by the square root, so a 10-element matrix is read
            // as 3x3.
            squareSize = (uint)Math.Sqrt(matrix.Length);
            this.matrix = matrix.ToList();
        }

        public override int this[int i, int j]
        {
            get
            {
                // The window spans from i - (squareSize - 1) up to i, so the current pixel sits at
                // the bottom-right corner, not the centre.
                if (i < squareSize - 1 || j < squareSize - 1 || i > Height - squareSize - 1 || j > Width - squareSize - 1)
                    return image[i, j];

                int res = 0;
                int k = 0;
                for (int y = i - ((int)squareSize - 1); y < i - (squareSize - 1) + squareSize; y++)
                    for (int x = j - ((int)squareSize - 1); x < j - (squareSize - 1) + squareSize; x++)
                    {
                        // Each product is truncated before summing, so the result can be slightly
                        // below the true weighted sum.
                        res += (int)(matrix[k] * image[y, x]);
                        k++;
                    }
                return res;
            }
        }
    }
}
