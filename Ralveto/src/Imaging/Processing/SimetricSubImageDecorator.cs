/*
 * Shows a read-only window of the image turned 180 degrees. Each view pixel reads the inner pixel
 * mirrored in both rows and columns, after the offsets are added.
 */
using System;
using System.Linq;

namespace Ralveto.Imaging.Processing
{
    public class SimetricSubImageDecorator : GenericImageDecorator
    {
        private int xOff, yOff;
        private int width, height;

        public SimetricSubImageDecorator(GrayImage image, int xOff, int yOff, int width, int height)
            : base(image)
        {
            // Offset and size must be non-negative and fit the image: xOff 10 with width 95 on a
            // 100-wide image is rejected.
            if (Math.Min(xOff, width) < 0 || xOff + width > image.Width)
                throw new ArgumentException("Incorrect combination for xOff and width parameter");
            if (Math.Min(yOff, height) < 0 || yOff + height > image.Height)
                throw new ArgumentException("Incorrect combination for yOff and height parameter");

            this.xOff = xOff;
            this.yOff = yOff;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Width and Height give the window size; base.Width and base.Height still give the inner
        /// image size.
        /// </summary>
        public override int Width
        {
            get { return width; }
        }

        public override int Height
        {
            get { return height; }
        }

        public override int this[int i, int j]
        {
            get
            {
                // Inner height 100 and yOff 10 map view row 0 to inner row 89, and row 1 to 88.
                int newRow = base.Height - (i + yOff) - 1;
                int newCol = base.Width - (j + xOff) - 1;


                if (newRow < 0 || newCol < 0 || newRow > (yOff + base.Height) || newCol > (xOff + base.Width))
                    throw new InvalidOperationException("Index out of bounds");
                else
                    return image[newRow, newCol];
            }
        }
    }
}
