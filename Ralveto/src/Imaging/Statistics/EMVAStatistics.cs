/*
 * Computes camera characterisation figures from stacks of dark, mid-light and saturated grey
 * images. Each method averages its stack per pixel through ImageStatistics, checks the mean
 * image's illumination class with IsDark, IsMidLight or IsSaturated, and throws
 * InvalidOperationException when the class is wrong. The class tests compare the spatial mean
 * against fractions of the full-scale value for the image's bit depth. Stacks are enumerated
 * several times, so a lazily produced sequence is rebuilt on each pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ralveto.Imaging.Statistics
{
    /// <summary>
    /// EMVA 1288 - camera characterization
    /// </summary>
    public static class EMVAStatistics
    {
        /// <summary>
        /// Spatial standard deviation of one dark image, taken from the sample variance over its
        /// pixels.
        /// </summary>
        public static double DSNUrms(this GrayImage image)
        {
            if (!image.IsDark())
                throw new InvalidOperationException("Images must be dark for DSNU calculation");

            return Math.Sqrt(ImageStatistics.VarianceDN(image));
        }

        public static double DSNUpp(this IEnumerable<GrayImage> darkImages)
        {
            //calculating the dark signal
            var darkMean = ImageStatistics.MeanImage(darkImages);

            if (!darkMean.IsDark())
                throw new InvalidOperationException("Images must be dark for DSNU calculation");

            // Peak-to-peak spread of the temporally averaged dark image.
            return darkMean.MaxGreyValue - darkMean.MinGreyValue;
        }

        public static double DarkNoise(this IEnumerable<GrayImage> darkImages)
        {
            //calculating the dark signal
            var darkMean = ImageStatistics.MeanImage(darkImages);

            if (!darkMean.IsDark())
                throw new InvalidOperationException("Images must be dark for Dark Noise calculation");

            // Temporal noise: each pixel's sample variance across the stack, averaged over the
            // image and then square-rooted.
            return Math.Sqrt(ImageStatistics.MeanDN(ImageStatistics.VarianceImage(darkImages)));
        }

        public static double PRNUrms(this IEnumerable<GrayImage> midLightImages)
        {
            var midLightMean = ImageStatistics.MeanImage(midLightImages);

            if (!midLightMean.IsMidLight())
                throw new InvalidOperationException("Images must be mid light for PRNU calculation");

            // Spatial standard deviation as a percentage of the spatial mean; a mean of 100 with a
            // deviation of 2 gives 2.
            return Math.Sqrt(ImageStatistics.VarianceDN(midLightMean)) / ImageStatistics.MeanDN(midLightMean) * 100;
        }

        public static double PRNUpp(this IEnumerable<GrayImage> midLightImages)
        {
            var midLightMean = ImageStatistics.MeanImage(midLightImages);

            if (!midLightMean.IsMidLight())
                throw new InvalidOperationException("Images must be mid light for PRNU calculation");

            // Peak-to-peak spread as a percentage of the spatial mean: a spread of 30 over a mean
            // of 150 gives 20.
            return ((double)midLightMean.MaxGreyValue - midLightMean.MinGreyValue) / ImageStatistics.MeanDN(midLightMean) * 100;
        }

        public static double Responsivity(
            IEnumerable<GrayImage> darkImages
            , IEnumerable<GrayImage> midLightImages
            , double irradiance
            , double exposureTime)
        {

            var darkMean = ImageStatistics.MeanImage(darkImages);
            var midLightMean = ImageStatistics.MeanImage(midLightImages);

            if (!darkMean.IsDark())
                throw new InvalidOperationException("Please check illumination for the dark images");

            if (!midLightMean.IsMidLight())
                throw new InvalidOperationException("Please check illumination for the mid light images");

            // Dark-corrected mean signal per unit of irradiance times exposure time.
            return (ImageStatistics.MeanDN(midLightMean) - ImageStatistics.MeanDN(darkMean)) / (irradiance * exposureTime);
        }

        public static double K(
            IEnumerable<GrayImage> darkImages
            , IEnumerable<GrayImage> midLightImages)
        {
            // Reading the first element throws InvalidOperationException on an empty mid-light
            // stack before any averaging starts.
            midLightImages.First();

            var darkMean = ImageStatistics.MeanImage(darkImages);
            var darkVar = ImageStatistics.VarianceImage(darkImages);
            var midLightMean = ImageStatistics.MeanImage(midLightImages);
            var midLightVar = ImageStatistics.VarianceImage(midLightImages);

            if (!darkMean.IsDark())
                throw new InvalidOperationException("Please check illumination for the dark images");

            if (!midLightMean.IsMidLight())
                throw new InvalidOperationException("Please check illumination for the mid light images");

            // Gain is the rise in mean temporal variance divided by the rise in mean signal
            // between the two stacks. Example: a mid-light mean of 150 with variance 75 and a dark
            // mean of 10 with variance 5 give 70 / 140 = 0.5.
            return (ImageStatistics.MeanDN(midLightVar) - ImageStatistics.MeanDN(darkVar)) / (ImageStatistics.MeanDN(midLightMean) - ImageStatistics.MeanDN(darkMean));
        }

        public static double QuantumEfficiency(
           IEnumerable<GrayImage> darkImages
           , IEnumerable<GrayImage> midLightImages
           , double irradiance
           , double exposureTime)
        {
            var darkMean = ImageStatistics.MeanImage(darkImages);
            var darkVar = ImageStatistics.VarianceImage(darkImages);
            var midLightMean = ImageStatistics.MeanImage(midLightImages);
            var midLightVar = ImageStatistics.VarianceImage(midLightImages);

            if (!darkMean.IsDark())
                throw new InvalidOperationException("Please check illumination for the dark images");

            if (!midLightMean.IsMidLight())
                throw new InvalidOperationException("Please check illumination for the mid light images");

            // Responsivity divided by the same gain expression as K; with the numbers above and
            // irradiance × exposure time of 20, responsivity is 7 and the result is 7 / 0.5 = 14.
            return (ImageStatistics.MeanDN(midLightMean) - ImageStatistics.MeanDN(darkMean)) / (irradiance * exposureTime) /
                ((ImageStatistics.MeanDN(midLightVar) - ImageStatistics.MeanDN(darkVar)) / (ImageStatistics.MeanDN(midLightMean) - ImageStatistics.MeanDN(darkMean)));
        }

        public static double DynamicRange(
            IEnumerable<GrayImage> darkImages
            , IEnumerable<GrayImage> saturatedImages)
        {

            var darkMean = ImageStatistics.MeanImage(darkImages);
            var satMean = ImageStatistics.MeanImage(saturatedImages);

            if (!darkMean.IsDark())
                throw new InvalidOperationException("Please check illumination for the dark images");

            if (!satMean.IsSaturated())
                throw new InvalidOperationException("Please check illumination for the saturated images");

            // DarkNoise averages the dark stack again and repeats the dark check before computing
            // the divisor.
            return (ImageStatistics.MeanDN(satMean) - ImageStatistics.MeanDN(darkMean)) / DarkNoise(darkImages);
        }

        #region Private Methods

        private static bool IsDark(this GrayImage image)
        {
            // A dark image has a spatial mean at or below full scale shifted right by two, about a
            // quarter, which is 63 for 8-bit images.
            if (ImageStatistics.MeanDN(image) > (((1 << image.BitsPerPixel) - 1) >> 2))
                return false;

            return true;
        }

        private static bool IsMidLight(this GrayImage image)
        {
            var meandn = ImageStatistics.MeanDN(image);
            // Mid-light spans from that quarter mark to half plus a quarter of 2^bits, which is 63
            // to 192 at 8 bits. Both ends are inclusive, so a mean of exactly 63 also counts as
            // dark and a mean of 192 also counts as saturated.
            if (meandn < (((1 << image.BitsPerPixel) - 1) >> 2)
                || meandn > (int)(Math.Pow(2, image.BitsPerPixel - 1) + Math.Pow(2, image.BitsPerPixel - 2)))
                return false;

            return true;
        }

        private static bool IsSaturated(this GrayImage image)
        {
            if (ImageStatistics.MeanDN(image) < (int)(Math.Pow(2, image.BitsPerPixel - 1) + Math.Pow(2, image.BitsPerPixel - 2)))
                return false;

            return true;
        }


        #endregion

    }
}
