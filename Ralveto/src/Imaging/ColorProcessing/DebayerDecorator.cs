/*
 * Reconstructs full RGB pixels from a single-channel Bayer mosaic on every read, without keeping
 * an output buffer. The indexer combines row and column parity with the chosen Pattern to decide
 * which color was sampled at a site, then picks one of four builders. Each builder keeps the
 * sampled value, scaled to 8 bits, and estimates the two missing channels by running weighted
 * kernels from the static tables through RunKernel.
 */
using System;

namespace Ralveto.Imaging.ColorProcessing
{
    public class DebayerDecorator : ColorReconstructor
    {
        /// <summary>
        /// Tile order read row by row from the top-left pixel: GRBG puts green at (0,0), red at
        /// (0,1), blue at (1,0) and green at (1,1).
        /// </summary>
        public enum Pattern
        {
            RGGB, GRBG, BGGR, GBRG
        }

        private Int32 discardedBitsQnty;
        private Int32 truncateTo8Bit;
        private Pattern pattern;

        /// <summary>
        /// Each entry is (row offset, column offset, weight) around the center. Green-top tables
        /// serve green sites in a row with red, and green-bottom tables serve green sites in a row
        /// with blue.
        /// </summary>
        private static Tuple<Int32, Int32, Int32>[] greenKernelAtRedPixel;
        private static Tuple<Int32, Int32, Int32>[] greenKernelAtBluePixel;
        private static Tuple<Int32, Int32, Int32>[] redKernelAtGreenTopPixel;
        private static Tuple<Int32, Int32, Int32>[] blueKernelAtGreenBottomPixel;
        private static Tuple<Int32, Int32, Int32>[] redKernelAtGreenBottomPixel;
        private static Tuple<Int32, Int32, Int32>[] blueKernelAtGreenTopPixel;
        private static Tuple<Int32, Int32, Int32>[] redKernelAtBluePixel;
        private static Tuple<Int32, Int32, Int32>[] blueKernelAtRedPixel;

        static DebayerDecorator()
        {
            // Green at a red or blue site: the four direct neighbours weigh 4, corrected by the
            // center (8) and by the same-color samples two away (-2).
            Tuple<Int32, Int32, Int32>[] kernel = { 
                                               Tuple.Create(-2, 0, -2), 
                                               Tuple.Create(-1, 0, 4),
                                               Tuple.Create(0, -2, -2),
                                               Tuple.Create(0, -1, 4),
                                               Tuple.Create(0, 0, 8),
                                               Tuple.Create(0, 1, 4),
                                               Tuple.Create(0, 2, -2),
                                               Tuple.Create(1, 0, 4),
                                               Tuple.Create(2, 0, -2), };
            // Each pair of fields holds one shared array, so editing one table's contents also
            // edits the other.
            greenKernelAtBluePixel = greenKernelAtRedPixel = kernel;

            // Used when the wanted color lies left and right of the green site; the next table is
            // its vertical counterpart.
            kernel = new Tuple<int, int, int>[]{
                                               Tuple.Create(-2, 0, 1), 
                                               Tuple.Create(-1, -1, -2),
                                               Tuple.Create(-1, 1, -2),
                                               Tuple.Create(0, -2, -2),
                                               Tuple.Create(0, -1, 8),
                                               Tuple.Create(0, 0, 10),
                                               Tuple.Create(0, 1, 8),
                                               Tuple.Create(0, 2, -2),
                                               Tuple.Create(1, -1, -2),
                                               Tuple.Create(1, 1, -2),
                                               Tuple.Create(2, 0, 1), };
            blueKernelAtGreenBottomPixel = redKernelAtGreenTopPixel = kernel;

            kernel = new Tuple<int, int, int>[]{
                                               Tuple.Create(-2, 0, -2),
                                               Tuple.Create(-1, -1, -2),
                                               Tuple.Create(-1, 0, 8),
                                               Tuple.Create(-1, 1, -2),
                                               Tuple.Create(0, -2, 1),
                                               Tuple.Create(0, 0, 10),
                                               Tuple.Create(0, 2, 1),
                                               Tuple.Create(1, -1, -2),
                                               Tuple.Create(1, 0, 8),
                                               Tuple.Create(1, 1, -2),
                                               Tuple.Create(2, 0, -2), };
            blueKernelAtGreenTopPixel = redKernelAtGreenBottomPixel = kernel;

            // Red at a blue site or blue at a red site: four diagonal neighbours (4), the center
            // (12) and the same-color samples two away (-3).
            kernel = new Tuple<int, int, int>[]{
                                               Tuple.Create(-2, 0, -3),
                                               Tuple.Create(-1, -1, 4),
                                               Tuple.Create(-1, 1, 4),
                                               Tuple.Create(0, -2, -3),
                                               Tuple.Create(0, 0, 12),
                                               Tuple.Create(0, 2, -3),
                                               Tuple.Create(1, -1, 4),
                                               Tuple.Create(1, 1, 4),
                                               Tuple.Create(2, 0, -3) };
            blueKernelAtRedPixel = redKernelAtBluePixel = kernel;
        }

        public DebayerDecorator(GrayImage image, Pattern pattern) : base(image)
        {
            this.pattern = pattern;
            discardedBitsQnty = 4;
            // The weights of all four tables add up to 16, so 4 bits undo the weighting and the
            // rest of the shift drops the extra sample bits. For a 12-bit image truncateTo8Bit is
            // 4 and the shift is 8: a flat area of 0xABC gives 16 * 0xABC >> 8 = 0xAB, matching
            // the sampled channel's 0xABC >> 4.
            discardedBitsQnty += truncateTo8Bit = image.BitsPerPixel - 8;
        }

        public override int this[int i, int j] 
        {
            get
            {
                // i is the row and j the column, since RunKernel checks them against Height and
                // Width. For RGGB, (4, 7) has an even row and an odd column, so it is a green site
                // in a red row.
                bool ifIsEven = (i % 2) == 0, jfIsEven = (j % 2) == 0;
                switch (pattern)
                {
                    case Pattern.GRBG:
                        {
                            if (ifIsEven && jfIsEven)
                                return ArgbFromGreenTopPixel(i, j);
                            else if(ifIsEven)
                                return ArgbFromRedPixel(i, j);
                            else if (!ifIsEven && jfIsEven)
                                return ArgbFromBluePixel(i, j);
                            else
                                return ArgbFromGreenBottomPixel(i, j);
                        }
                    case Pattern.BGGR:
                        {
                            if (ifIsEven && jfIsEven)
                                return ArgbFromBluePixel(i, j);
                            else if(ifIsEven)
                                return ArgbFromGreenBottomPixel(i, j);
                            else if (!ifIsEven && jfIsEven)
                                return ArgbFromGreenTopPixel(i, j);
                            else
                                return ArgbFromRedPixel(i, j);
                        }
                    case Pattern.GBRG:
                        {
                            if (ifIsEven && jfIsEven)
                                return ArgbFromGreenBottomPixel(i, j);
                            else if(ifIsEven)
                                return ArgbFromBluePixel(i, j);
                            else if (!ifIsEven && jfIsEven)
                                return ArgbFromRedPixel(i, j);
                            else
                                return ArgbFromGreenTopPixel(i, j);
                        }
                    case Pattern.RGGB:
                    // Any other Pattern value is decoded as RGGB.
                    default:
                        {
                            if (ifIsEven && jfIsEven)
                                return ArgbFromRedPixel(i, j);
                            else if (ifIsEven)
                                return ArgbFromGreenTopPixel(i, j);
                            else if (!ifIsEven && jfIsEven)
                                return ArgbFromGreenBottomPixel(i, j);
                            else
                                return ArgbFromBluePixel(i, j);
                        }
                }
            }
            set
            {
                // Colors are derived from the gray image on each read, so an assigned value has
                // nowhere to go.
                throw new InvalidOperationException("Assignment operation is not permitted");
            }
        }

        /// <summary>
        /// Sums weight times gray sample over the kernel's offsets. Taps outside the image are
        /// skipped while the full shift is still applied, so at the border only part of the weights
        /// contribute.
        /// </summary>
        private int RunKernel(int i, int j, Tuple<Int32, Int32, Int32>[] kernel)
        {
            Int32 acc = 0, y, x;
            for (int k = 0; k < kernel.Length; k++)
            {
                Tuple<Int32, Int32, Int32> item = kernel[k];
                y = i + item.Item1;
                x = j + item.Item2;
                if (y >= 0 && x >= 0 && y < image.Height && x < image.Width)
                    acc += item.Item3 * image[y, x];
            }
            int res = acc >> discardedBitsQnty;
            // Negative weights can push the result below 0 or above 255, so it is clamped: -3
            // becomes 0 and 300 becomes 255.
            return res > 0xff ? 0xff : (res < 0 ? 0 : res);
        }

        private int ArgbFromRedPixel(int i, int j)
        {
            // Packs the pixel as 0xAARRGGBB with opaque alpha; unchecked lets the 0xff000000
            // literal become a negative int. The sampled channel is shifted down by truncateTo8Bit
            // and masked to a byte.
            return /*alpha*/unchecked((int)0xff000000) | /*red*/((image[i, j] >> truncateTo8Bit) & 0xff) << 16
                | /*green*/RunKernel(i, j, greenKernelAtRedPixel) << 8 | /*blue*/RunKernel(i, j, blueKernelAtRedPixel);
        }

        private int ArgbFromGreenTopPixel(int i, int j)
        {
            // Green in a row with red: red comes from the horizontal table and blue from the
            // vertical one.
            return /*alpha*/unchecked((int)0xff000000) | /*red*/RunKernel(i, j, redKernelAtGreenTopPixel) << 16
                | /*green*/((image[i, j] >> truncateTo8Bit) & 0xff) << 8 | /*blue*/RunKernel(i, j, blueKernelAtGreenTopPixel);
        }

        private int ArgbFromBluePixel(int i, int j)
        {
            return /*alpha*/unchecked((int)0xff000000) | /*red*/RunKernel(i, j, redKernelAtBluePixel) << 16
                | /*green*/RunKernel(i, j, greenKernelAtBluePixel) << 8 | /*blue*/((image[i, j] >> truncateTo8Bit) & 0xff);
        }

        private int ArgbFromGreenBottomPixel(int i, int j)
        {
            // Green in a row with blue: the roles swap, so red uses the vertical table and blue
            // the horizontal one.
            return /*alpha*/unchecked((int)0xff000000) | /*red*/RunKernel(i, j, redKernelAtGreenBottomPixel) << 16
                | /*green*/((image[i, j] >> truncateTo8Bit) & 0xff) << 8 | /*blue*/RunKernel(i, j, blueKernelAtGreenBottomPixel);
        }
    }
}
