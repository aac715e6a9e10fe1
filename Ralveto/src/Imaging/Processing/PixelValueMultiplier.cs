namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// Multiplies the value of the image by a factor
    /// </summary>
    public class PixelValueMultiplier : GenericImageDecorator
    {
        public double multiply { get; set; }

        /// <summary>
        /// Image to multiply
        /// </summary>
        /// <param name="image">Image for the value to be multiplied</param>
        /// <param name="multiply">Multiplication factor</param>
        public PixelValueMultiplier(GrayImage image, double multiply) :
            base(image)
        {
            this.multiply = multiply;
        }

        public override int this[int i, int j]
        {
            get
            {
                // Truncated toward zero and not clamped to the bit depth.
                return (int)(base[i, j] * multiply);
            }
            set
            {
                // The setter divides so that reading the pixel back gives roughly the written
                // value; a factor of 0 divides by zero.
                base[i, j] = (int)(value / multiply);
            }
        }
    }
}
