/*
 * Provides per-pixel statistics across stacks of same-sized images, and statistics, histograms and
 * profiles over single images. Stack methods parallelise over rows, and each row iteration writes
 * only its own row of the result, so no locking is needed. Results for grey stacks are built as
 * double arrays and turned into a PGMImage with the source bit depth. Region methods first check a
 * Rectangle against the image bounds and index the image as [row, column].
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Ralveto.Imaging.ColorProcessing;
using Ralveto.Imaging.Processing;

namespace Ralveto.Imaging.Statistics
{
    /// <summary>
    /// A set of statistic methods used for calculation of main metrics, as mean, variance, etc
    /// </summary>
    public static class ImageStatistics
    {
        /// <summary>
        /// Calculates the images' mean using multithread. 
        /// </summary>
        /// <param name="images">Images to calculate the mean over. It is assumed all of the same dimension.</param>
        /// <returns>Image with the mean pixels</returns>
        public static PPMImage MeanImage(IEnumerable<ColorImage> images)
        {
            // Width, height and depth come from the first image, and First throws on an empty
            // sequence; 24 bits per pixel gives 8 per channel.
            int width = images.First().Width;
            int height = images.First().Height;
            int totalImages = images.Count();
            int bitsPerColorChannel = images.First().BitsPerPixel / 3;

            var outputImage = new PPMImage(width, height, bitsPerColorChannel);

            Parallel.For(0, height, (i) =>
            {
                for (int j = 0; j < width; j++)
                {
                    double red = 0;
                    double green = 0;
                    double blue = 0;
                    // Each channel is divided by the image count before it is summed, so the
                    // running totals never exceed the channel maximum. Any exception while reading
                    // a pixel is swallowed, so that image adds nothing to this pixel yet still
                    // counts in the divisor.
                    foreach (var image in images)
                    {
                        try
                        {
                            int r = (image[i, j] & 0x00FF0000) >> 16;
                            int g = (image[i, j] & 0x0000FF00) >> 8;
                            int b = image[i, j] & 0x000000FF;
                                                        
                            red += (double)r / totalImages;
                            green += (double)g / totalImages;
                            blue += (double)b / totalImages;
                            
                        }
                        catch { }
                    }

                    // Repacks the channels with the top byte set to 0xFF. Convert.ToInt32 rounds
                    // half to even, so channel values 100 and 101 average to 100.5 and are stored
                    // as 100.
                    outputImage[i, j] = unchecked((int)0xFF000000) | (Convert.ToInt32(red) << 16) | (Convert.ToInt32(green) << 8) | (Convert.ToInt32(blue)<<0);
                }
            });
            return outputImage;
        }

        /// <summary>
        /// Calculates the images' mean using multithread.
        /// </summary>
        /// <param name="images">Images to calculate the mean over. It is assumed all of the same dimension.</param>
        /// <returns>Image with pixels in floating point.</returns>
        public static PGMImage MeanImage(IEnumerable<GrayImage> images)
        {
            var tmp = images.First();
            int width = tmp.Width;
            int height = tmp.Height;
            int bitsPerPixel = tmp.BitsPerPixel;
            int totalImages = images.Count();
            // Indexed [row, column]; Parallel.For gives each row to one task, so the += below
            // never races.
            double[,] meanImg = new double[height, width];

            Parallel.For(0, height, i =>
            {
                for (int j = 0; j < width; j++)
                {
                    foreach (var image in images)
                    {
                        try
                        {
                            // A swallowed read failure leaves that image out of this pixel's sum
                            // while it still counts in the divisor.
                            meanImg[i, j] += (double)image[i, j] / totalImages;
                        }
                        catch { }
                    }
                }
            });
            return PGMImage.From2DArray<double>(meanImg, bitsPerPixel);
        }

        /// <summary>
        /// Calculates the images' variance using multithreading.
        /// </summary>
        /// <param name="images">Images to calculate variance over. It is assumed all of the same dimension.</param>
        /// <returns>Image with pixels as floating point.</returns>
        public static PGMImage VarianceImage(IEnumerable<GrayImage> images)
        {
            var tmp = images.First();
            int width = tmp.Width;
            int height = tmp.Height;
            int bitsPerPixel = tmp.BitsPerPixel;
            int totalImages = images.Count();
            // Materialised once so the inner loop indexes the images instead of re-enumerating the
            // sequence.
            var imgArray = images.ToArray();


            double[,] varImg = new double[height, width];
            Parallel.For(0, height, (i) =>
            {
                for (int j = 0; j < width; j++)
                {
                    double meanOfSquares = 0;
                    double mean = 0;
                    for (int l = 0; l < totalImages; l++)
                    {
                        try
                        {
                            // A single pass builds both the mean and the mean of squares, with
                            // each term pre-divided by the count.
                            mean += ((double)imgArray[l][i, j] / totalImages);
                            meanOfSquares += (double)imgArray[l][i, j] * (double)imgArray[l][i, j] / totalImages;
                        }
                        catch { }
                    }
                    // Variance is E[x²] − E[x]², scaled by n/(n−1) to give the sample variance.
                    // Example: the values 2 and 4 give 10 − 9 = 1, times 2 = 2. With one image the
                    // factor is 1/0, which is infinity in double arithmetic, so the pixels come
                    // out NaN or infinite rather than throwing.
                    varImg[i, j] = meanOfSquares;                                              // somatório do quadrado
                    varImg[i, j] -= ((mean) * (mean));                                        //Somatório^2
                    varImg[i, j] *= ((double)totalImages / ((double)totalImages - 1));       //*5/4
                }
            });
            return PGMImage.From2DArray(varImg, bitsPerPixel);
        }


        public static double MeanDN(this GrayImage image)
        {
            // Each parallel row writes only its own slot, so there is no shared accumulator, and
            // the slots are summed at the end. An image with no rows returns 0.
            double[] mean = new double[image.Height];
            int totalPixels = image.Width * image.Height;

            Parallel.For(0, image.Height, (i) =>
            {
                for (int j = 0; j < image.Width; j++)
                {
                    mean[i] += (double)image[i, j] / totalPixels;
                }
            });

            return mean.Sum(); //final accumulation
        }

        public static double MedianDN(this GrayImage image)
        {
            int[] array = new int[image.Height * image.Width];
            int count = 0;
            for (int v = 0; v < image.Height; v++)
            {
                for (int u = 0; u < image.Width; u++)
                {
                    array[count++] = image[v, u];
                }
            }
            // Sorts a flat copy of every pixel. An even count averages the two middle values, so
            // 1, 3, 5, 7 gives 4. An image with no pixels takes the even branch and indexes −1,
            // which throws.
            Array.Sort(array);

            if (array.Length % 2 == 0)
            {
                return (array[array.Length / 2 - 1] + array[array.Length / 2]) / 2.0;
            }
            else
            {
                return (array[array.Length / 2]);
            }

        }

        public static double VarianceDN(this GrayImage image)
        {
            double meanOfSquares = 0;
            double mean = 0;
            int totalPixels = image.Width * image.Height;

            // A single pixel returns 0 because the n/(n−1) factor below would divide by zero.
            // Otherwise this is the same sample-variance formula as VarianceImage, taken over the
            // pixels of one image.
            if (totalPixels == 1)
                return 0;

            for (int i = 0; i < image.Height; i++)
                for (int j = 0; j < image.Width; j++)
                {
                    meanOfSquares += Math.Pow(image[i, j], 2) / totalPixels;
                    mean += (double)image[i, j] / totalPixels;
                }

            return (meanOfSquares - (mean * mean)) * (totalPixels / ((double)totalPixels - 1));
        }

        public static Tuple<float[], float[], float[]> Histogram(PPMImage image, Rectangle bounds, out float maxRed, out float maxGreen, out float maxBlue)
        {
            if (!Rectangle.FromLTRB(0, 0, image.Width, image.Height).Contains(bounds))
                throw new ArgumentException("The Rectangle bounds is outiside the image dimensions");
            
            // One bin per channel value, so 24 bits per pixel gives 2^8 = 256 bins each. The
            // channels are taken from bits 16–23, 8–15 and 0–7 of the packed pixel.
            float[] red = new float[(int)Math.Pow(2, image.BitsPerPixel / 3)];
            float[] green = new float[(int)Math.Pow(2, image.BitsPerPixel / 3)];
            float[] blue = new float[(int)Math.Pow(2, image.BitsPerPixel / 3)];

            // The maxima track the tallest bin as the counts grow, and they stay at negative
            // infinity when bounds is empty.
            maxRed = float.NegativeInfinity;
            maxGreen = float.NegativeInfinity;
            maxBlue = float.NegativeInfinity;

            // Top and Left are inclusive and Bottom and Right exclusive, matching Rectangle, so
            // bounds equal to the whole image passes the containment check.
            for (int i = bounds.Top; i < bounds.Bottom; i++)
            {
                for (int j = bounds.Left; j < bounds.Right; j++)
                {
                    red[(image[i, j] >> 16) & 0xFF]++;
                    green[(image[i, j] >> 8) & 0xFF]++;
                    blue[(image[i, j] >> 0) & 0xFF]++;

                    if (maxRed < red[(image[i, j] >> 16) & 0xFF])
                        maxRed = red[(image[i, j] >> 16) & 0xFF];

                    if (maxGreen < green[(image[i, j] >> 8) & 0xFF])
                        maxGreen = green[(image[i, j] >> 8) & 0xFF];

                    if (maxBlue < blue[(image[i, j] >> 0) & 0xFF])
                        maxBlue = blue[(image[i, j] >> 0) & 0xFF];
                }
            }

            return new Tuple<float[], float[], float[]>(red, green, blue);
        }

        public static float[] Histogram(GrayImage image, Rectangle bounds, out float max)
        {
            if (!Rectangle.FromLTRB(0, 0, image.Width, image.Height).Contains(bounds))
                throw new ArgumentException("The Rectangle bounds is outiside the image dimensions");
            
            // Allocates 2^BitsPerPixel bins indexed directly by pixel value, so each value has to
            // lie in 0 to 2^BitsPerPixel − 1.
            float[] tmp = new float[(int)Math.Pow(2, image.BitsPerPixel)];
            max = float.NegativeInfinity;

            for (int i = bounds.Top; i < bounds.Bottom; i++)
            {
                for (int j = bounds.Left; j < bounds.Right; j++)
                {
                    tmp[image[i, j]]++;

                    if (max < tmp[image[i, j]])
                        max = tmp[image[i, j]];
                }
            }

            return tmp;
        }

        public static void BuildLineProfile(GrayImage image, Rectangle bounds, ICollection<Tuple<int, float>> lineProfile)
        {
            if (!Rectangle.FromLTRB(0, 0, image.Width, image.Height).Contains(bounds))
                throw new ArgumentException("The Rectangle bounds is outiside the image dimensions");
            
            // A one-row bounds yields (column, value) pairs along its row, and a one-column bounds
            // yields (row, value) pairs down its column. A wider box yields a diagonal, and a 1×1
            // or empty box adds nothing.
            if (bounds.Height == 1 && bounds.Width > 1)
            {
                for (int i = bounds.Left; i < bounds.Right; i++)
                {
                    lineProfile.Add(new Tuple<int, float>(i, image[bounds.Top, i]));
                }
            }
            else if (bounds.Width == 1 && bounds.Height > 1)
            {
                for (int i = bounds.Top; i < bounds.Bottom; i++)
                {
                    lineProfile.Add(new Tuple<int, float>(i, image[i, bounds.Left]));
                }
            }
            else if (bounds.Width > 1 && bounds.Height > 1)
            {
                // The diagonal runs from the top-left corner with slope Height/Width, taking one
                // sample per column and truncating the row. Example: Left 10, Top 20, Width 4 and
                // Height 2 give m = 0.5 and b = 15, so columns 10 to 13 read rows 20, 20, 21 and
                // 21.
                float m = (float)bounds.Height / bounds.Width;
                float b = bounds.Top - m * bounds.Left;
                for (int i = bounds.Left; i < bounds.Right; i++)
                {
                    var r = (int)(i * m + b);
                    if (r <= bounds.Bottom)
                    {
                        lineProfile.Add(new Tuple<int, float>(i, image[r, i]));
                    }
                }
            }
        }

        public static void BuildColumnsMean(GrayImage image, Rectangle bounds, ICollection<Tuple<int, float>> colsMean)
        {
            if (!Rectangle.FromLTRB(0, 0, image.Width, image.Height).Contains(bounds))
                throw new ArgumentException("The Rectangle bounds is outiside the image dimensions");

            float result;
            // Adds one (absolute column, mean) pair per bounds column, left to right; each pixel
            // is divided by the height before summing, in float.
            for (int i = 0; i < bounds.Width; i++)
            {
                result = 0;
                for (int j = 0; j < bounds.Height; j++)
                {
                    result += (float)image[bounds.Top + j, bounds.Left + i] / bounds.Height;
                }

                colsMean.Add(new Tuple<int, float>( bounds.Left + i, result));
            }
        }

        public static void BuildColumnsVariance(GrayImage image, Rectangle bounds, ICollection<Tuple<int, float>> colsVar)
        {
            if (!Rectangle.FromLTRB(0, 0, image.Width, image.Height).Contains(bounds))
                throw new ArgumentException("The Rectangle bounds is outiside the image dimensions");
            
            float pixel, meanOfSquares, mean, temp;
            for (int i = 0; i < bounds.Width; i++)
            {
                meanOfSquares = 0;
                mean = 0;
                for (int j = 0; j < bounds.Height; j++)
                {
                    // Uses the same one-pass sample variance as VarianceImage, but per column of
                    // the bounds and in float. A bounds of height 1 divides by zero, giving NaN or
                    // infinity rather than an exception.
                    pixel = image[bounds.Top + j, bounds.Left + i];
                    mean += pixel / bounds.Height;
                    meanOfSquares += pixel * pixel / bounds.Height;
                }

                temp = meanOfSquares;
                
                temp -= (mean * mean);                                      //Somatório^2
                temp *= (float)bounds.Height / (float)(bounds.Height - 1);  //*5/4

                colsVar.Add(new Tuple<int, float>(bounds.Left + i, temp));
            }
        }

        /// <summary>
        /// Adds one image's share, its value divided by totalImages, to each cell of a caller-owned
        /// array. Calling this once per image, with the same totalImages and a zeroed array of at
        /// least [Height, Width], leaves the stack mean without keeping every image in memory.
        /// </summary>
        public static void SequentialMeanImage(double[,] meanImageArray, GrayImage image, int totalImages)
        {
            int width = image.Width;
            int height = image.Height;

            Parallel.For(0, height, (i) =>
            {
                for (int j = 0; j < width; j++)
                {
                    meanImageArray[i, j] += (double)image[i, j] / (double)totalImages;
                }
            });
        }
        /// <summary>
        /// Same per-image accumulation with squared values, so repeated calls build the mean of
        /// squares.
        /// </summary>
        private static void SequentialSquaredMeanImage(double[,] meanSquaredImageArray, GrayImage image, int totalImages)
        {
            int width = image.Width;
            int height = image.Height;

            Parallel.For(0, height, (i) =>
            {
                for (int j = 0; j < width; j++)
                {
                    meanSquaredImageArray[i, j] += (double)image[i, j] * (double)image[i, j] / totalImages;
                }
            });
        }

        /// <summary>
        ///check if a point is in the range of a circle mean
        /// </summary>
        public static bool IsPointWithinCircle(double circleRadius, double circleCenterPointX, double circleCenterPointY, double pointToCheckX, double pointToCheckY)
        {
            // The boundary counts as inside: radius 5 about (0, 0) includes (3, 4), since 9 + 16 =
            // 25.
            return (Math.Pow(pointToCheckX - circleCenterPointX, 2) + Math.Pow(pointToCheckY - circleCenterPointY, 2)) <= Math.Pow(circleRadius, 2);
        }

        /// <summary>
        /// counts each pixel in a given image, if a given function for the pixel value matches a conditon set in the func
        /// </summary>
        /// <returns>
        /// counter: returns the total number of pixels that meets func conditions
        /// </returns>
        public static int ImagePixelCounter(RawImage image, Func<int, bool> func)
        {
            int counter = 0;
            var imageWidth = image.Width;
            var imageHeight = image.Height;

            for (int y = 0; y < imageHeight; y++)
            {
                for (int x = 0; x < imageWidth; x++)
                {
                    // Calls the predicate once per pixel in row-major order, passing the raw pixel
                    // value.
                    if (func.Invoke(image[y, x]))
                    {
                        counter++;
                    }
                }
            }

            return counter;
        }

        /// <summary>
        /// get the min-max value for a given sub section
        /// </summary>
        public static (int min, int max) GetMaxMinRegion(GrayImage image, int xOff, int yOff, int width, int height)
        {
            // Scans a SubImageDecorator view of the region. An empty region leaves the seeds
            // unchanged and returns (int.MaxValue, int.MinValue).
            var imageTemp = new SubImageDecorator(image, xOff, yOff, width, height);
            int max = int.MinValue;
            int min = int.MaxValue;

            for (int y = 0; y < imageTemp.Height; y++)
            {
                for (int x = 0; x < imageTemp.Width; x++)
                {
                    if (imageTemp[y, x] < min)
                    {
                        min = imageTemp[y, x];
                    }
                    if (imageTemp[y, x] > max)
                    {
                        max = imageTemp[y, x];
                    }
                }
            }

            return (min, max);
        }
    }
}
