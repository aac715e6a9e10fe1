namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// Adds a certain value to the value of the input pixel
    /// It also ensures the result is within the bit depth of the image
    /// </summary>
    public class PixelValueAddition : GenericImageDecorator
    {
        /// <summary>
        /// maxDn is the largest value for the bit depth, and both directions clamp to 0..maxDn.
        /// </summary>
        private int adition, maxDn;

        public PixelValueAddition(GrayImage image, int adition) :
            base(image)
        {
            this.adition = adition;
            maxDn = (1 << image.BitsPerPixel) - 1;
        }

        public override int this[int i, int j]
        {
            get
            {
                int res = base[i, j] + adition;
                return res > maxDn ? maxDn : (res < 0 ? 0 : res);
            }
            set
            {
                // The setter subtracts the addition so that reading the pixel back returns the
                // written value, unless clamping altered it.
                int res = value - adition;
                base[i, j] = res > maxDn ? maxDn : (res < 0 ? 0 : res);
            }
        }
    }
}
