using Ralveto.Imaging;
using Ralveto.Imaging.Processing;

namespace Ralveto.Utilities
{
    public static class ImageExtensions
    {
        /// <summary>
        /// The width x height region of the image whose top left pixel is (x, y).
        /// </summary>
        public static GrayImage SubImage(this GrayImage image, int x, int y, int width, int height) => new SubImageDecorator(image, x, y, width, height);
    }
}
