using System;

namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// Converts the dynamic range of the image as if it was a different bit depth. The image remains in the same bit depth
    /// Example: a 12 bit image can be converted to 16 bit normalization to have as an input for PGMDarkDSNU result 
    /// that needs to be normalized to the original 16bit 
    /// </summary>
    public class NormalizeDecorator : GenericImageDecorator
    {
        private int newMin, newMax, oldMin, oldMax;

        public NormalizeDecorator(PGMImage image, int newMin, int newMax) :
            base(image)
        {
            this.newMin = newMin;
            this.newMax = newMax;
            // The old range is taken once, at construction, so later changes to the source are not
            // reflected in it.
            oldMin = image.MinGreyValue;
            oldMax = image.MaxGreyValue;
        }

        public override int this[int i, int j]
        {
            get
            {
                // Linear remap; for an old range of 0..4095 onto 0..65535, 2048 maps to about
                // 32776. Equal old minimum and maximum divide by zero.
                float computedVal = (image[i, j] - oldMin) * ((newMax - newMin) * 1.0f / (oldMax - oldMin)) + newMin;
                // Clamped to newMin..newMax, then truncated toward zero.
                return (int)(computedVal >= newMax ? newMax : (computedVal <= newMin ? newMin : computedVal));
            }
            set
            {
                throw new InvalidOperationException("Not allowed to set pixel value on NormalizeDecorator");
            }
        }
    }
}
