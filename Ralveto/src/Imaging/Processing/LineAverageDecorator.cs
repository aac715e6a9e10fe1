/*
 * Collapses a grey image to a single column in which each row reads as its own average; writes
 * throw.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class LineAverageDecorator : GenericImageDecorator
    {
        public LineAverageDecorator(GrayImage image) : base(image) {}
        public override int Width
        {
            get
            {
                return 1;
            }
        }
        
        public override int this[int i, int j]
        {
            get
            {
                // The column index j is ignored; the sum of row i is integer-divided by the width,
                // so the values 3 and 4 average to 3.
                int result = 0;
                int count = 0;
                for (int x = 0; x < image.Width; x++)
                {
                    result += image[i, x];
                    count++;
                }
                return result / count;
            }
            set
            {
                throw new InvalidOperationException("Cannot use set in this decorator");
            }
        }
    }
}
