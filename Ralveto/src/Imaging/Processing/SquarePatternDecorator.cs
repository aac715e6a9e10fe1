/*
 * Overlays a grid of two-pixel-thick lines at half the full scale on an image. The constructor
 * fills a dictionary with the line indices once, and the getter returns the overlay value for any
 * pixel whose row or column is in it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Ralveto.Imaging.Processing
{
    public class SquarePatternDecorator : GenericImageDecorator
    {
        private int width, height;
        private Dictionary<int, int> edges;
        private int distanceMiddleEndSquare;
        private int midScaleValue;

        public SquarePatternDecorator(GrayImage image, int distanceMiddleEndSquare)
            : base(image)
        {
            this.image = image;
            this.width = image.Width;
            this.height = image.Height;
            this.distanceMiddleEndSquare = distanceMiddleEndSquare;
            // The start point lies just outside the top-left corner of a centred square of
            // half-side d; width 100 and d 10 give X = 39.
            Point middleWhiteSquare1 = new Point(width / 2 - this.distanceMiddleEndSquare - 1,
                height / 2 - this.distanceMiddleEndSquare - 1);

            midScaleValue = (1 << image.BitsPerPixel) / 2;

            edges = new Dictionary<int, int>();
            //start adding the square lines 
            if (distanceMiddleEndSquare > 0)
            {
                // Walking left marks x and x - 1, then skips a 2d gap; with X = 39 and d 10 it
                // marks 39, 38, 17 and 16.
                for (int x = middleWhiteSquare1.X; x >= 0; x--, x -= distanceMiddleEndSquare * 2)
                {
                    // The key check avoids the exception Dictionary.Add throws on a duplicate key;
                    // both branches store the same value.
                    if (!edges.ContainsKey(x))
                        edges.Add(x, midScaleValue);
                    else
                        edges[x] = midScaleValue;
                    x--;
                    if (!edges.ContainsKey(x))
                        edges.Add(x, midScaleValue);
                    else
                        edges[x] = midScaleValue;
                }
                // Walking right starts 2d + 1 past the start point, so the square's centre gap is
                // 2d wide; with X = 39 and d 10 it marks 60, 61, 82 and 83.
                for (int x = middleWhiteSquare1.X + distanceMiddleEndSquare * 2 + 1; x <= width; x++,
                    x += distanceMiddleEndSquare * 2)
                {
                    if (!edges.ContainsKey(x))
                        edges.Add(x, midScaleValue);
                    else
                        edges[x] = midScaleValue;
                    x++;
                    if (!edges.ContainsKey(x))
                        edges.Add(x, midScaleValue);
                    else
                        edges[x] = midScaleValue;
                }
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                // The same index set, built from the width, is tested against both the row and the
                // column.
                if (edges.ContainsKey(i))
                    return edges[i];
                if (edges.ContainsKey(j))
                    return edges[j];
                return image[i, j];
            }
        }
        /// <summary>
        /// Exposes the overlay value so callers can pick out the grid pixels.
        /// </summary>
        public int EdgesValueDN { get { return midScaleValue; } }
    }
}
