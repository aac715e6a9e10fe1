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
                // Writes are not mirrored and go to the unflipped position.
                image[i, j] = value;
            }
        }
    }
}
