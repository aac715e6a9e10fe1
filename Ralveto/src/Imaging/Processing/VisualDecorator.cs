/*
 * Adjusts pixels for display. A read extracts bits by input format, multiplies by the contrast,
 * adds the brightness and clamps to 0..65535, and a write runs the steps in reverse. The format
 * also sets BitsPerPixel from a lookup table.
 */
namespace Ralveto.Imaging.Processing
{
    public class VisualDecorator : GenericImageDecorator
    {
        InputFormat format;
        /// <summary>
        /// Indexed by format value: for even formats an entry is an AND mask, and for odd formats
        /// it is a right-shift count.
        /// </summary>
        static int[] masks = { 0xF, 0xC, 0x0FF, 0x8, 0x3FF, 0x6, 0xFFF, 0x4, 0x3FFF, 0x2, 0xFFFF };
        /// <summary>
        /// Uses the same indexing as masks, so both tables need a format value from 0 to 10.
        /// </summary>
        static byte[] bitTable = { 4, 4, 8, 8, 10, 10, 12, 12, 14, 14, 16 };

        public InputFormat InFormat
        {
            get { return this.format; }
            set
            {
                // BitsPerPixel is recomputed only when the format actually changes.
                if (this.format != value)
                {
                    this.format = value;
                    this.BitsPerPixel = GetPixelBitsFromFormat(value);
                }
            }
        }


        public override int this[int i, int j]
        {
            get
            {
                int result;
                // The low bit of the format value chooses masking when it is 0 and shifting when
                // it is 1.
                if (((int)this.format & 0x1) == 0)
                    result = image[i, j] & masks[(int)this.format];
                else
                    result = image[i, j] >> masks[(int)this.format];
                result *= scale;
                result += offset;
                // The clamp is to 16 bits whatever the bit depth: 40000 with contrast 2 reads as
                // 65535.
                return (result <= 0) ? 0 : ((result >= 65535) ? 65535 : result);
            }
            set
            {
                int val;
                // The setter reverses the getter in the opposite order, subtracting first then
                // dividing; a contrast of 0 divides by zero.
                val = value - offset;
                val /= scale;
                if (((int)this.format & 0x1) == 0)
                    image[i, j] = (val > 0) ? ((val < masks[(int)this.format]) ? val : masks[(int)this.format]) : 0;
                else
                {
                    // For shift formats the largest storable value is 65535 shifted right by the
                    // count; the clamped value is shifted back left so it lands in the bits the
                    // getter reads.
                    int maxData = (65535 >> masks[(int)this.format]);
                    image[i, j] = (val > 0) ? ((val < maxData) ? val : maxData) << masks[(int)this.format] : 0;
                }
            }
        }

        private int scale;

        public int Contrast { get { return scale; } set { scale = value; } }

        private int offset;
        public int Brightness { get { return offset; } set { offset = value; } }

        public static int GetPixelBitsFromFormat(InputFormat format)
        {
            return bitTable[(int)format];
        }

        public VisualDecorator(GrayImage image) :
            base(image)
        {
            // Contrast 1 and brightness 0 leave the bit extraction as the only change on reads.
            this.scale = 1;
            this.offset = 0;
            this.InFormat = InputFormat.SixteenBits;
        }

    }
}
