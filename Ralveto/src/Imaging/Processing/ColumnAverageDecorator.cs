/*
 * Collapses a grey image to one row of column averages, each being the integer sum of a column
 * divided by its pixel count.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class ColumnAverageDecorator :GenericImageDecorator
    {
        public ColumnAverageDecorator (GrayImage image) : base(image) { }
        public override int Height
        {
            get
            {
                return 1;
            }
        }

        public double[] AllData
        {
            get
            {
                // Holds one entry per column plus two extra entries that stay zero. The integer
                // division truncates, so a column of 1, 2 and 2 averages to 1, not 1.67.
                double[] returnData = new double[image.Width + 2];

                for (int i = 0; i < image.Width; i++)
                {
                    int result = 0;
                    int count = 0;
                    for (int j = 0; j < image.Height; j++)
                    {
                        result += image[j, i];
                        count++;
                    }
                    returnData[i] = result / count;
                }

                return returnData;
            }
        }
        public double[] AllDataSubtracted
        {
            get
            {
                double[] allData = AllData;
                double[] returnData = new double[allData.Length];

                // Entry i becomes column i+1 minus column i; the last column's slot and the two
                // extra slots stay zero.
                for (int i = 0; i < image.Width - 1; i++)
                {
                    returnData[i] = allData[i + 1] - allData[i];
                }

                return returnData;
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                // The row index i is not used, so every row reports the same truncated average for
                // column j.
                int result = 0;
                int count = 0;
                for (int x = 0; x < image.Height; x++)
                {
                    result += image[x, j];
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
