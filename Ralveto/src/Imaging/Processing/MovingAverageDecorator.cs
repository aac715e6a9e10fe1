/*
 * Replaces each pixel with the rounded mean of a rectangular neighbourhood. Only neighbours inside
 * the image count, so border pixels average over fewer values; writes throw.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// MeanFilter decorator will return an average value for pixel - 
    /// neighborhood defined by kernelWidth and kernelHeight. It can be used for noise suppression.
    /// </summary>
    public class MovingAverageDecorator : GenericImageDecorator
    {
        private int kernelWidth, kernelHeight;

        public MovingAverageDecorator(GrayImage image, int kernelWidth, int kernelHeight) :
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
                int div = 0, sum = 0;
                // The window extends kernelHeight >> 1 rows each side, so a height of 4 covers
                // five rows.
                for (int y = (i - (kernelHeight >> 1)); y <= (i + (kernelHeight >> 1)); y++)
                {
                    for (int x = (j - (kernelWidth >> 1)); x <= (j + (kernelWidth >> 1)); x++)
                    {
                        if ((x >= 0) && (x < image.Width) && (y >= 0) && (y < image.Height))
                        {
                            // div counts only the neighbours inside the image: a 3x3 kernel gives
                            // 9 at an interior pixel and 4 at a corner.
                            div++;
                            sum += image[y, x];
                        }
                    }
                }
                // Math.Round rounds halves to even by default, so a mean of 2.5 gives 2 and 3.5
                // gives 4.
                return (int)Math.Round((float)sum / (float)div);
            }
            set
            {
                throw new InvalidOperationException("Not allowed to set pixel value on MeanFilterDecorator");
            }
        }
    }
}
