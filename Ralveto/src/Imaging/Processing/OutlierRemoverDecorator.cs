using System;
using System.Linq;

namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// OutlierRemover applies median filter to the image. 
    /// Than, pixels in image that deviate from median filter by more than the defined deviation value will be replaced by median value.
    /// </summary>
    public class OutlierRemoverDecorator : GenericImageDecorator
    {
        private GrayImage medianImage;
        private float deviation;

        public OutlierRemoverDecorator(GrayImage image, GrayImage medianImage, float deviation) :
            base(image)
        {
            this.medianImage = medianImage;
            // Precedence applies the minus 1 after the multiplication; deviation 0.1 at 8 bits
            // gives 0.1 x 256 - 1 = 24.6.
            this.deviation = deviation * (1 << this.BitsPerPixel) - 1;
        }

        public override int this[int i, int j]
        {
            get
            {
                // Pixels farther from the median than the deviation are replaced by the median;
                // the rest pass through.
                if (Math.Abs(medianImage[i, j] - base[i, j]) > deviation)
                    return medianImage[i, j];
                return base[i, j];
            }
            set
            {
                throw new InvalidOperationException("Not allowed to set pixel value");
            }
        }
    }
}
