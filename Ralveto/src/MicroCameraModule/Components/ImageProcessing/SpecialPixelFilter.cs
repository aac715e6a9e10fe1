/*
 * Passes pixel reads through to a wrapped gray image, except that the first four pixels of the top
 * row and the last four of the bottom row are read from four columns inward.
 */
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using System.Runtime.CompilerServices;

namespace MicroCameraModule.Components.ImageProcessing
{
    public class SpecialPixelFilter : GenericImageDecorator
    {
        const int calibLeft = 4;
        const int calibRight = 4;

        public SpecialPixelFilter(GrayImage image)
            : base(image)
        {

        }

        public override int this[int i, int j]
        {
            get
            {
                // Example: (0, 2) reads (0, 6).
                if (i == 0 && j < calibLeft)
                    return image[i, j + calibLeft];
                else if (i == image.Height - 1 && j >= image.Width - calibRight)
                    return image[i, j - calibRight];
                return image[i, j];
            }
        }
    }
}
