/*
 * Presents a wrapped gray image mirrored top to bottom by reversing the row index on every read
 * and write.
 */
namespace Ralveto.Imaging.Processing
{
    public class FlipVerticalImageDecorator : GenericImageDecorator
    {
        public FlipVerticalImageDecorator(GrayImage image)
            : base(image)
        {
        }

        public override int this[int i, int j]
        {
            get
            {
                // Rows are mirrored, so row 0 reads the last source row.
                return image[image.Height - 1 - i, j];
            }
            set
            {
                // Writes mirror too: on height 8, i = 0 sets source row 7.
                image[image.Height - 1 - i, j] = value;
            }
        }
    }
}
