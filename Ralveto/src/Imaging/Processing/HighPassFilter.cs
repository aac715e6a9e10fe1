/*
 * Keeps fine detail by subtracting a median-filtered copy of the image from it, adding a fixed
 * offset and clamping the result to the pixel range.
 */
namespace Ralveto.Imaging.Processing
{
    public class HighPassFilter : GenericImageDecorator
    {
        private int offset;
        private MedianDecorator medianImg;

        public HighPassFilter(GrayImage image, int offset, int kernelWidth, int kernelHeight) :
            base(image)
        {
            this.offset = offset;
            medianImg = new MedianDecorator(image, kernelWidth, kernelHeight);
        }

        public override int this[int i, int j]
        {
            get
            {
                // The largest pixel value for the bit depth; for 8 bits it is 255.
                int maxValue = (1 << image.BitsPerPixel) - 1;
                // Pixel 120 with median 100 and offset 10 gives 30; a sum of 0 or below reads as
                // 0.
                int res = image[i, j] - medianImg[i, j];
                res += offset;
                return res <= 0 ? 0 : (res <= maxValue ? res : maxValue);
            }
        }
    }
}
