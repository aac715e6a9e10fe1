/*
 * Overlays the two diagonals of a centred square on an image, and pixels on them read as half the
 * full scale. The constructor computes the diagonal pixels once, as (column, row, value) tuples,
 * and every read searches that list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ralveto.Imaging.Processing
{
    public class DiagonalMiddleSquareDecorator : GenericImageDecorator
    {
        private int width, height;
        private List<Tuple<int, int, int>> centerDiagonals;
        int distanceMiddleEndSquare;
        int midScaleValue;

        public DiagonalMiddleSquareDecorator(GrayImage image, int distanceMiddleEndSquare)
            : base(image)
        {
            this.image = image;
            this.width = image.Width;
            this.height = image.Height;
            this.distanceMiddleEndSquare = distanceMiddleEndSquare;

            // Half the range of the bit depth: 8 bits give 256 / 2 = 128.
            midScaleValue = (1 << image.BitsPerPixel) / 2;

            centerDiagonals = new List<Tuple<int, int, int>>();
            //start adding the square lines 
            if (distanceMiddleEndSquare > 0)
            {
                // For a distance d the square spans from the centre minus d to the centre plus d -
                // 1, a side of 2d; width 100 and d 10 give columns 40 to 59.
                Point start1 = new Point(width / 2 - distanceMiddleEndSquare, height / 2 - distanceMiddleEndSquare);
                Point end1 = new Point(width / 2 + distanceMiddleEndSquare - 1, height / 2 + distanceMiddleEndSquare - 1);
                for (int i = start1.X, j = start1.Y; i != end1.X + 1 && j != end1.Y + 1; i++, j++)
                {
                    Tuple<int, int, int> newPoint = new Tuple<int, int, int>(i, j, midScaleValue);
                    // Tuples compare by value, so a repeated position is skipped; the getter's
                    // SingleOrDefault would throw if a position appeared twice.
                    if (!centerDiagonals.Contains(newPoint))
                        centerDiagonals.Add(new Tuple<int, int, int>(i, j, midScaleValue));
                }

                // Shifting the start down and the end up by 2d - 1 swaps the rows, so the second
                // diagonal runs bottom-left to top-right; with height 100 and d 10, rows go 59
                // down to 40.
                start1.Y += distanceMiddleEndSquare * 2 - 1;
                end1.Y -= distanceMiddleEndSquare * 2 - 1;
                for (int i = start1.X, j = start1.Y; i != end1.X + 1 && j != end1.Y - 1; i++, j--)
                {
                    Tuple<int, int, int> newPoint = new Tuple<int, int, int>(i, j, midScaleValue);
                    if (!centerDiagonals.Contains(newPoint))
                        centerDiagonals.Add(new Tuple<int, int, int>(i, j, midScaleValue));
                }
            }
        }

        public override int this[int i, int j]
        {
            get
            {
                // Item1 holds the column and Item2 the row, so j is matched against Item1; each
                // read scans the whole list.
                Tuple<int, int, int> point = centerDiagonals.SingleOrDefault(x => x.Item1 == j && x.Item2 == i);
                if (point != null)
                    return point.Item3;
                else
                    return image[i, j];
            }
        }
        /// <summary>
        /// Exposes the overlay value so callers can pick out the diagonal pixels.
        /// </summary>
        public int EdgesValueDN { get { return midScaleValue; } }
    }
}
