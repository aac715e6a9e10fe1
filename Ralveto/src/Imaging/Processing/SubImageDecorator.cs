using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ralveto.Imaging.Processing
{
    /// <summary>
    /// Extracts a sub image from an image
    /// </summary>
    public class SubImageDecorator : GenericImageDecorator
    {
        private int xOff, yOff;
        private int width, height;
        /// <summary>
        /// Each edge property fills its own list the first time it is read.
        /// </summary>
        private List<Point> subImagesEdges = new List<Point>(), subImagesInsideEdges = new List<Point>();

        public SubImageDecorator(GrayImage image, int xOff, int yOff, int width, int height) :
            base(image)
        {
            if (Math.Min(xOff, width) < 0 || xOff + width > image.Width)
                throw new ArgumentException("Incorrect combination for xOff and width parameter");
            if (Math.Min(yOff, height) < 0 || yOff + height > image.Height)
                throw new ArgumentException("Incorrect combination for yOff and height parameter");

            this.xOff = xOff;
            this.yOff = yOff;
            this.width = width;
            this.height = height;
        }

        public override int Width
        {
            get { return width; }
        }

        public override int Height
        {
            get { return height; }
        }

        /// <summary>
        /// It provides a collection of points that will give the max amplitude of the subimage outside the subimage edges. 
        /// Necessary for DSNU.
        /// </summary>
        public List<Point> SubImageOutsideEdges
        {
            get
            {
                if (subImagesEdges.Count == 0)
                {
                    // Outer edges.
                    for (int j = xOff - 1; j <= width + xOff; j++)
                    {
                        // The Point is stored as row in X and column in Y.
                        subImagesEdges.Add(new Point(yOff - 1, j));
                        subImagesEdges.Add(new Point(height + yOff, j));
                    }

                    for (int i = yOff - 1; i <= height + yOff; i++)
                    {
                        subImagesEdges.Add(new Point(i, xOff - 1));
                        subImagesEdges.Add(new Point(i, width + xOff));
                    }
                }

                // Drops points with a negative coordinate, at the top or left edge of the source;
                // right and bottom overflow are kept.
                subImagesEdges.RemoveAll(x => x.X < 0 || x.Y < 0);
                return subImagesEdges;
            }
        }

        /// <summary>
        /// It provides a collection of points that will give the max amplitude of the subimage inside the subimage edges.
        /// Necessary for DSNU.
        /// </summary>
        public List<Point> SubImageInsideEdges
        {
            get
            {
                if (subImagesInsideEdges.Count == 0)
                {
                    // Inner limits.
                    for (int j = xOff; j < width + xOff; j++)
                    {
                        subImagesInsideEdges.Add(new Point(yOff, j));
                        subImagesInsideEdges.Add(new Point(height + yOff - 1, j));
                    }

                    for (int i = yOff; i < height + yOff; i++)
                    {
                        subImagesInsideEdges.Add(new Point(i, xOff));
                        subImagesInsideEdges.Add(new Point(i, width + xOff - 1));
                    }
                }

                subImagesInsideEdges.RemoveAll(x => x.X < 0 || x.Y < 0);
                return subImagesInsideEdges;
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                int newRow = i + yOff;
                int newCol = j + xOff;
                // The upper checks allow indices equal to the size, so index-by-one reads reach
                // the source without an error here.
                if (newRow < 0 || newCol < 0 || newRow > (yOff + height) || newCol > (xOff + width))
                    throw new InvalidOperationException("Index out of bounds");
                else
                    return image[i + yOff, j + xOff];
            }
            set
            {
                // The setter has no bounds check and writes straight through with the offsets
                // added.
                image[i + yOff, j + xOff] = value;
            }
        }
    }
}
