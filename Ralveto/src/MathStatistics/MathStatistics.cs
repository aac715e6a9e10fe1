/*
 * Fits a least-squares line to the point pairs from inclusiveStart up to exclusiveEnd, returning
 * slope, intercept and squared correlation. One pass accumulates raw sums; the centered sums and
 * the results are derived from them in double precision before being narrowed to float.
 */
using System;
using System.Collections.Generic;

namespace Ralveto.MathStatistics
{    
    /// <summary>
    /// Math library between different assemblies
    /// </summary>
    public static class MathStatistics
    {

        public static void LinearRegression(List<float> xVals, List<float> yVals, int inclusiveStart,int exclusiveEnd,out float rsquared, out float yintercept, out float slope)
        {
            if (xVals.Count != yVals.Count) {
                throw new System.ArgumentException("Arrays size must be equal");
            }

            double Sx = 0;
            double Sy = 0;
            double Sxx = 0;
            double Syy = 0;
            double Sxy = 0;

            double ssxx = 0;
            double ssxy = 0;

            double meanX = 0;
            double meanY = 0;

            double num;
            double denom;

            // An empty range makes n zero, so the divisions below give NaN or infinity rather than
            // throwing.
            double n = exclusiveEnd - inclusiveStart;

            for (int ii = inclusiveStart; ii < exclusiveEnd; ii++)
            {
                double x = xVals[ii];
                double y = yVals[ii];

                Sxy = Sxy + (x * y);
                Sx = Sx + x;

                Sy = Sy + y;
                Sxx = Sxx + (x * x);
                Syy = Syy + (y * y);
            }

            ssxx = Sxx - ((Sx * Sx) / n);

            var ssyyVar = Syy - ((Sy * Sy) / n);

            ssxy = Sxy - ((Sx * Sy) / n);

            meanX = Sx / n;
            meanY = Sy / n;
            num = (n * Sxy) - (Sx * Sy);
            denom = Math.Sqrt((n * Sxx - Sx * Sx) * (n * Syy - Sy * Sy));
            var r = num / denom;
            rsquared = Convert.ToSingle(r * r);
            // Example: points (0,1), (1,3), (2,5) give ssxx 2 and ssxy 4, so slope 2, intercept 3
            // - 2*1 = 1, and r = 12/12 = 1.
            yintercept = Convert.ToSingle(meanY - ((ssxy / ssxx) * meanX));
            slope = Convert.ToSingle(ssxy / ssxx);

        }
    }
}
