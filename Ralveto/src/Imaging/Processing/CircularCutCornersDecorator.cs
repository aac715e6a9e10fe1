/*
 * Masks an image to a circle of the given radius centred on the image middle; pixels outside the
 * circle read as 0 and are written as 0.
 */
using Ralveto.Imaging.Statistics;

namespace Ralveto.Imaging.Processing
{
    public class CircularCutCornersDecorator : GenericImageDecorator
    {
        private int width, height;
        private long radius;

        public CircularCutCornersDecorator(GrayImage image, long radius) :
            base(image)
        {
            // The view's dimensions are copied once, when the decorator is built.
            this.width = image.Width;
            this.height = image.Height;
            this.radius = radius;
        }

        public override int Width { get { return width; } }
        public override int Height { get { return height; } }
        public long Radius { get { return radius; } }
        public override int this[int i, int j]
        {
            get
            {
                // The centre uses integer halves, so a 101 by 101 image has centre (50, 50); the
                // column j is passed before the row i.
                if (ImageStatistics.IsPointWithinCircle(radius, image.Width / 2, image.Height / 2, j, i))
                    return image[i, j];
                return 0;
            }
            set
            {
                // A write outside the circle still reaches the inner image, but it stores 0
                // instead of the given value.
                if (ImageStatistics.IsPointWithinCircle(radius, image.Width / 2, image.Height / 2, j, i))
                    image[i, j] = value;
                else
                    image[i, j] = 0;
            }
        }
    }
}
