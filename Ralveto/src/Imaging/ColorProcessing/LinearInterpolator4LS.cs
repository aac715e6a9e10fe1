/*
 * Builds an RGB image from a gray image whose rows cycle in groups of four. In each group the
 * second row holds red, the third green and the fourth blue, and the first is never read. Each
 * output row maps to one such source row and takes that channel directly. The other two channels
 * are filled by linear interpolation down the column from the nearest source rows of those colors.
 * Writes go back only to the channel the source row carries.
 */
namespace Ralveto.Imaging.ColorProcessing
{
    public class LinearInterpolator4LS : ColorReconstructor
    {
        /// <summary>
        /// Right shift that brings samples down to 8 bits, e.g. 4 for a 12-bit image.
        /// </summary>
        private int bits2Discard;

        public LinearInterpolator4LS(GrayImage image)
            : base(image)
        {
            bits2Discard = image.BitsPerPixel - 8;
        }

        public override int Height
        {
            get
            {
                // Three of every four source rows yield an output row: a 10-row source gives 30 /
                // 4 = 7 rows, the last of which reads source row 9.
                return ((3 * this.image.Height) / 4);
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                int pixel = unchecked((int)0xff000000);
                //row in the intensity image, which is taller than this result image
                int sourceRow = ((4 * i + 3) / 3);
                switch (i % 3)
                {
                    // Red row: the green rows lie 3 above and 1 below, so the nearer one weighs 3
                    // and two extra shift bits divide by 4. With 8-bit data, 40 above and 80 below
                    // give (40 + 240) >> 2 = 70. The blue rows lie 2 each way and are simply
                    // averaged. With one neighbour missing the other is copied; with both missing
                    // the channel stays 0.
                    case 0:
                        {
                            //Red component
                            pixel |= (((image[sourceRow, j]) >> bits2Discard) & 0xff) << 16;
                            //Green component
                            if (sourceRow - 3 < 0 && sourceRow + 1 >= image.Height)
                                //Green component will be 0
                                pixel &= unchecked((int)0xffff00ff);
                            else if (sourceRow - 3 < 0)
                                pixel |= (((image[sourceRow + 1, j]) >> bits2Discard) & 0xff) << 8;
                            else if (sourceRow + 1 >= image.Height)
                                pixel |= (((image[sourceRow - 3, j]) >> bits2Discard) & 0xff) << 8;
                            else
                                pixel |= (((image[sourceRow - 3, j] + 3 * image[sourceRow + 1, j]) >> (2 + bits2Discard)) & 0xff) << 8;
                            //Blue component
                            if (sourceRow - 2 < 0 && sourceRow + 2 >= image.Height)
                                //Blue component will be 0
                                pixel &= unchecked((int)0xffffff00);
                            else if (sourceRow - 2 < 0)
                                pixel |= ((image[sourceRow + 2, j]) >> bits2Discard) & 0xff;
                            else if (sourceRow + 2 >= image.Height)
                                pixel |= ((image[sourceRow - 2, j]) >> bits2Discard) & 0xff;
                            else
                                pixel |= (((image[sourceRow - 2, j] + image[sourceRow + 2, j]) >> (1 + bits2Discard)) & 0xff);
                            break;
                        }
                    // Green row: red rows lie 1 above and 3 below (weights 3 and 1), and blue rows
                    // lie 3 above and 1 below (weights 1 and 3).
                    case 1:
                        {
                            //Red component
                            if (sourceRow - 1 < 0 && sourceRow + 3 >= image.Height)
                                //Red component will be 0
                                pixel &= unchecked((int)0xff00ffff);
                            else if (sourceRow - 1 < 0)
                                pixel |= (((image[sourceRow + 3, j]) >> bits2Discard) & 0xff) << 16;
                            else if (sourceRow + 3 >= image.Height)
                                pixel |= (((image[sourceRow - 1, j]) >> bits2Discard) & 0xff) << 16;
                            else
                                pixel |= ((((3 * image[sourceRow - 1, j] + image[sourceRow + 3, j]) >> (2 + bits2Discard)) & 0xff) << 16);
                            //Green component
                            pixel |= (((image[sourceRow, j]) >> bits2Discard) & 0xff) << 8;
                            //Blue component
                            if (sourceRow - 3 < 0 && sourceRow + 1 >= image.Height)
                                //Blue component will be 0
                                pixel &= unchecked((int)0xffffff00);
                            else if (sourceRow - 3 < 0)
                                pixel |= ((image[sourceRow + 1, j]) >> bits2Discard) & 0xff;
                            else if (sourceRow + 1 >= image.Height)
                                pixel |= ((image[sourceRow - 3, j]) >> bits2Discard) & 0xff;
                            else
                                pixel |= ((image[sourceRow - 3, j] + 3 * image[sourceRow + 1, j]) >> (2 + bits2Discard)) & 0xff;
                            break;
                        }
                    // Blue row: red rows lie 2 each way and are averaged; green rows lie 1 above
                    // and 3 below, with weights 3 and 1.
                    case 2:
                        {
                            //Red component
                            if (sourceRow - 2 < 0 && sourceRow + 2 >= image.Height)
                                //Red component will be 0
                                pixel &= unchecked((int)0xff00ffff);
                            else if (sourceRow - 2 < 0)
                                pixel |= (((image[sourceRow + 2, j]) >> bits2Discard) & 0xff) << 16;
                            else if (sourceRow + 2 >= image.Height)
                                pixel |= (((image[sourceRow - 2, j]) >> bits2Discard) & 0xff) << 16;
                            else
                                pixel |= (((image[sourceRow - 2, j] + image[sourceRow + 2, j]) >> (1 + bits2Discard)) & 0xff) << 16;
                            //Green component
                            if (sourceRow - 1 < 0 && sourceRow + 3 >= image.Height)
                                //Green component will be 0
                                pixel &= unchecked((int)0xffff00ff);
                            else if (sourceRow - 1 < 0)
                                pixel |= (((image[sourceRow + 3, j]) >> bits2Discard) & 0xff) << 8;
                            else if (sourceRow + 3 >= image.Height)
                                pixel |= (((image[sourceRow - 1, j]) >> bits2Discard) & 0xff) << 8;
                            else
                                pixel |= ((((3 * image[sourceRow - 1, j] + image[sourceRow + 3, j]) >> (2 + bits2Discard)) & 0xff) << 8);
                            //Blue component
                            pixel |= ((image[sourceRow, j]) >> bits2Discard) & 0xff;
                            break;
                        }
                }
                // Alpha is always 0xff. The edge masks only clear channel bits that are still zero
                // at that point.
                return pixel;
            }
            set
            {
                // Uses the same row mapping as the getter, so the first row of each group of four
                // is never written.
                int sourceRow = ((4 * i + 3) / 3);
                switch (i % 3)
                {
                    // Keeps only the red byte, shifted back up to the sample depth: in a 12-bit
                    // image red 0xAB is stored as 0xAB0.
                    case 0:
                        {
                            //Red component
                            image[sourceRow, j] = ((value >> 16) & 0xff) << bits2Discard;
                            //Green component is currently set as zero
                            break;
                        }
                    case 1:
                        {
                            //Red component currently set as zero
                            //Green component
                            image[sourceRow, j] = ((value >> 8) & 0xff) << bits2Discard;
                            //Blue component currently set as zero
                            break;
                        }
                    // Only the blue byte of value reaches the blue source row.
                    case 2:
                        {
                            //Red component currently set as zero
                            //Green component currently set as zero
                            //Blue component
                            image[sourceRow, j] = (value & 0xff) << bits2Discard;
                            break;
                        }
                }
            }
        }
    }
}
