namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// Enlarges the Y size of an image by repeating the pixel value yEnlargeSize times, for each pixel in the image
    /// </summary>
    public class EnlargeYDecorator : VisualDecorator
    {
        /// <summary>
        /// Must be non-zero, because it divides row indices.
        /// </summary>
        public int yEnlargeSize { get; set; }
        public EnlargeYDecorator(GrayImage image, int YSize) :
            base(image)
        {
            this.yEnlargeSize = YSize;
        }

        public override int Height
        {
            get
            {
                // Each source row appears yEnlargeSize times; with 3, a 100-row image reads as 300
                // rows.
                return base.Height * yEnlargeSize;
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                if (j == 0)
                    return base[i / this.yEnlargeSize, j];

                return base[i / this.yEnlargeSize, j];
            }
            set
            {
                if (j == 0)
                {
                    base[i / this.yEnlargeSize, j] = value;
                    return;
                }
                base[i / this.yEnlargeSize, j] = value;
            }
        }

    }
}
