/*
 * Presents a wrapped gray image mirrored left to right by reversing the column index on every read
 * and write.
 */
namespace Ralveto.Imaging.Processing
{
    public class FlipHorizontalImageDecorator : GenericImageDecorator
    {
        public FlipHorizontalImageDecorator(GrayImage image)
            : base(image)
        {
        }

        public override int this[int i, int j]
        {
            get
            {
                // Columns are mirrored, so column 0 reads the last source column.
                return image[i, image.Width - 1 - j];
            }
            set
            {
                // Writes mirror too: on width 10, j = 0 sets source column 9.
                image[i, image.Width - 1 - j] = value;
            }
        }
    }
}
