/*
 * Gives each pixel the unnormalised sum of all values in a rectangular neighbourhood, skipping
 * positions outside the image, so results can exceed the bit depth.
 */
namespace Ralveto.Imaging.Processing
{
    public class MovingSumDecorator : GenericImageDecorator
    {
        private int kernelWidth, kernelHeight;

        public MovingSumDecorator(GrayImage image, int kernelWidth, int kernelHeight) :
            base(image)
        {
            this.kernelWidth = kernelWidth;
            this.kernelHeight = kernelHeight;
        }

        public override int this[int i, int j]
        {
            get
            {
                int res = 0;
                // Value 10 everywhere gives 90 for an interior pixel with a 3x3 kernel and 40 at a
                // corner.
                for (int y = (i - (kernelHeight >> 1)); y <= (i + (kernelHeight >> 1)); y++)
                {
                    for (int x = (j - (kernelWidth >> 1)); x <= (j + (kernelWidth >> 1)); x++)
                    {
                        if ((x >= 0) && (x < image.Width) && (y >= 0) && (y < image.Height))
                        {
                            res += image[y, x];
                        }
                    }
                }
                return res;
            }
        }
    }
}
