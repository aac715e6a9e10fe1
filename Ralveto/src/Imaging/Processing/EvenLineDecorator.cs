namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// A decorator that provides a view over only the even lines of an image.
    /// e.g., lines 0, 2, 4, ...
    /// </summary>
    public class EvenLineDecorator : GenericImageDecorator
    {
        /// <summary>
        /// A view over rows 0, 2, 4 and so on; the halved height drops the last row when the height
        /// is odd.
        /// </summary>
        public EvenLineDecorator(GrayImage image) :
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
                return image[i * 2, j];
            }
            set
            {
                image[i * 2, j] = value;
            }
        }
    }
}
