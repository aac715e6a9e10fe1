/*
 * Exposes only even-numbered source columns: column j maps to source column 2j for both reads and
 * writes, and the width is the source width halved, rounding down.
 */
namespace Ralveto.Imaging.Processing
{
    public class EvenColumnDecorator : GenericImageDecorator
    {
        public EvenColumnDecorator (GrayImage image) : base(image) { }
        public override int Width
        {
            get
            {
                return base.Width / 2;
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                return image[i, j * 2];
            }
            set
            {
                image[i, j * 2] = value;
            }
        }
    }
}
