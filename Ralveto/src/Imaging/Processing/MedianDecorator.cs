using System;
using System.Collections.Generic;

namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// MedianDecorator will return a median value for pixel - 
    /// neighborhood defined by kernelWidth and kernelHeight. It can be used for noise suppression.
    /// Pixel values on the edges are just passed through (if neigborhood does not fit).
    /// </summary>
    public class MedianDecorator : GenericImageDecorator
    {
        /// <summary>
        /// Pixels are replaced only when they differ from the median by more than threshold; 0
        /// replaces any differing pixel.
        /// </summary>
        private int kernelWidth, kernelHeight, threshold;
        /// <param name="image">The base image - needs to have at least that kernelWidth x kernelHeight dimension</param>
        /// <param name="kernelWidth">width of the neighborhood</param>
        /// <param name="kernelHeight">height of the neigborhood</param>
        public MedianDecorator(GrayImage image, int kernelWidth, int kernelHeight, int threshold = 0) :
            base(image)
        {
            if (kernelWidth < 0)
                throw new ArgumentException("Incorrect value for kernelWidth parameter");
            if (kernelHeight < 0)
                throw new ArgumentException("Incorrect value for kernelHeight parameter");
            this.kernelWidth = kernelWidth;
            this.kernelHeight = kernelHeight;
            this.threshold = threshold;
        }

        public override int this[int i, int j]
        {
            get
            {
                // Window size comes from the shifted half-widths, so an even kernel reads one
                // extra row or column.
                List<int> values = new List<int>(kernelHeight * kernelWidth);
                for (int y = (i - (kernelHeight >> 1)); y <= (i + (kernelHeight >> 1)); y++)
                {
                    for (int x = (j - (kernelWidth >> 1)); x <= (j + (kernelWidth >> 1)); x++)
                    {
                        //borders
                        if ((x >= 0) && (x < image.Width) && (y >= 0) && (y < image.Height))
                        {
                            values.Add(image[y, x]);
                        }
                    }
                }
                values.Sort();
                // With an even count, the two middle values are averaged by shift; 4 and 7 give 5.
                int retv = (values.Count % 2 == 0 ? (values[values.Count >> 1] + values[(values.Count >> 1) - 1]) >> 1 : values[values.Count >> 1]);
                // The threshold keeps nearby values unchanged and replaces only outliers.
                if (Math.Abs(image[i, j] - retv) > threshold)
                    return retv;
                else
                    return image[i, j];
            }
            set
            {
                throw new InvalidOperationException("Not allowed to set pixel value on MedianDecorator");
            }
        }
    }
}
