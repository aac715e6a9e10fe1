namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// A decorator that provides a view over only the odd lines of an image.
    /// e.g., lines 1, 3, 5, ...
    /// </summary>
    public class OddLineDecorator : GenericImageDecorator
    {
        /// <summary>
        /// A view over rows 1, 3, 5 and so on; with odd heights the halved height still keeps every
        /// odd row in range.
        /// </summary>
        public OddLineDecorator(GrayImage image) :
            base(image)
        { }

        public override int Height
        {
            get
            {
                return base.Height / 2;
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                return image[i * 2 + 1, j];
            }
            set
            {
                image[i * 2 + 1, j] = value;
            }
        }
    }
}
