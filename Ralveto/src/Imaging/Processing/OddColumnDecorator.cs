/*
 * Shows only the odd columns 1, 3, 5 of an image at half its width; writes go to the matching
 * column.
 */
namespace Ralveto.Imaging.Processing
{
    public class OddColumnDecorator : GenericImageDecorator
    {
        public OddColumnDecorator(GrayImage image) :
            base(image)
        { }

        public override int Width
        {
            get
            {
                // The width is halved with integer division: width 7 gives 3 columns, which map to
                // 1, 3 and 5.
                return base.Width / 2;
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                return image[i, j * 2 + 1];
            }
            set
            {
                image[i, j * 2 + 1] = value;
            }
        }
    }
}
