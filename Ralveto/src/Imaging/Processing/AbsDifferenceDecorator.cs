/*
 * Shows the per-pixel absolute difference between two gray images, or the first image unchanged
 * when the second is null.
 */
using System;

namespace Ralveto.Imaging.Processing
{
    public class AbsDifferenceDecorator : GenericImageDecorator
    {
        GrayImage prevImage;

        public AbsDifferenceDecorator(GrayImage image1, GrayImage image2) :
            base(image1)
        {
            prevImage = image2;
            // The view uses the larger of the two bit depths, so 8 and 12 give 12; with no second
            // image the first image's depth is kept.
            BitsPerPixel = image2 != null ? (image2.BitsPerPixel > image1.BitsPerPixel ? image2.BitsPerPixel : image1.BitsPerPixel) : image1.BitsPerPixel;
        }

        public override int this[int i, int j]
        {
            get
            {
                return prevImage != null ? Math.Abs(image[i, j] - prevImage[i, j]) : image[i, j];
            }
            set
            {
                // Writing stores 0 in the second image, so reading the pixel back gives the
                // absolute value of what was written.
                if (prevImage != null)
                    prevImage[i, j] = 0;

                image[i, j] = value;
            }
        }

    }
}
