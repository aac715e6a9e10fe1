/*
 * Presents one colour plane of a 2×2 Bayer mosaic held in a grey image as its own read-only image
 * of half the width and height. Each of the four sites in a cell has an (X, Y) offset inside the
 * cell; the constructors set these from the chosen pattern, GRBG by default, and then toggle them
 * for odd crop offsets. The indexer maps a plane coordinate (i, j) to source row 2i plus the
 * site's Y offset and column 2j plus its X offset.
 */
using System;
using Ralveto.Imaging.ColorProcessing;
using Ralveto.Imaging.PixelAccessor;

namespace Ralveto.Imaging.Processing
{
    public class BayerPatternFilter : GenericImageDecorator
    {
        /// <summary>
        /// Selects which of the four sites the indexer reads; any other value makes reads throw.
        /// </summary>
        private Ralveto.Imaging.PixelAccessor.BayerPixelSelector filter;
        DebayerDecorator.Pattern pixelStructure = DebayerDecorator.Pattern.GRBG;
        /// <summary>
        /// These initialisers encode the GRBG layout, which stays in force for the constructors
        /// that take no pattern and for pattern values the switch does not list.
        /// </summary>
        private int greenTopX, greenTopY;
        private int redX = 1, redY;
        private int blueX, blueY = 1;
        private int greenBottomX = 1, greenBottomY = 1;

        public BayerPatternFilter(GrayImage image, BayerPixelSelector filter)
            : base(image)
        {
            this.filter = filter;
        }

        public BayerPatternFilter(GrayImage image, BayerPixelSelector filter, int xOff, int yOff)
            : this(image, filter)
        {
            UpdateRelativePixelPosition(xOff, yOff);
        }

        public BayerPatternFilter(GrayImage image, BayerPixelSelector filter, int xOff, int yOff, DebayerDecorator.Pattern pixelStructure)
            : this(image, filter)
        {
            this.pixelStructure = pixelStructure;

            // Each name gives the first row then the second, so RGGB puts red at (0, 0), the
            // greens at (1, 0) and (0, 1), and blue at (1, 1).
            switch (pixelStructure)
            {
                case DebayerDecorator.Pattern.RGGB:
                    greenTopX = 1;
                    greenTopY = 0;
                    redX = 0;
                    redY = 0;
                    blueX = 1;
                    blueY = 1;
                    greenBottomX = 0;
                    greenBottomY = 1;
                    break;
                case DebayerDecorator.Pattern.GRBG:
                    greenTopX = 0;
                    greenTopY = 0;
                    redX = 1;
                    redY = 0;
                    blueX = 0;
                    blueY = 1;
                    greenBottomX = 1;
                    greenBottomY = 1;
                    break;
                case DebayerDecorator.Pattern.BGGR:
                    greenTopX = 0;
                    greenTopY = 1;
                    redX = 1;
                    redY = 1;
                    blueX = 0;
                    blueY = 0;
                    greenBottomX = 1;
                    greenBottomY = 0;
                    break;
                case DebayerDecorator.Pattern.GBRG:
                    greenTopX = 1;
                    greenTopY = 1;
                    redX = 0;
                    redY = 1;
                    blueX = 1;
                    blueY = 0;
                    greenBottomX = 0;
                    greenBottomY = 0;
                    break;
                default:
                    break;
            }

            // Runs after the switch so the parity toggle acts on the chosen layout; toggling first
            // would be overwritten by the switch.
            UpdateRelativePixelPosition(xOff, yOff);
        }

        private void UpdateRelativePixelPosition(int xOff, int yOff)
        {
            // An odd offset means the source starts mid-cell, so the mosaic phase shifts by one on
            // that axis and every site's offset on it toggles between 0 and 1, while an even
            // offset changes nothing. A negative odd offset leaves a remainder of −1 and also
            // counts as odd. Example: GRBG with xOff 1 moves red from X 1 to X 0 and the top green
            // to X 1, giving an RGGB arrangement.
            var isEvenPosX = (xOff % 2 == 0);
            var isEvenPosY = (yOff % 2 == 0);

            redX = ((!(isEvenPosX) && (redX == 0)) ? 1 : (!(isEvenPosX) && (redX != 0)) ? 0 : redX);
            redY = ((!(isEvenPosY) && (redY == 0)) ? 1 : (!(isEvenPosY) && (redY != 0)) ? 0 : redY);

            greenTopX = ((!(isEvenPosX) && (greenTopX == 0)) ? 1 : (!(isEvenPosX) && (greenTopX != 0)) ? 0 : greenTopX);
            greenTopY = ((!(isEvenPosY) && (greenTopY == 0)) ? 1 : (!(isEvenPosY) && (greenTopY != 0)) ? 0 : greenTopY);

            blueX = ((!(isEvenPosX) && (blueX == 0)) ? 1 : (!(isEvenPosX) && (blueX != 0)) ? 0 : blueX);
            blueY = ((!(isEvenPosY) && (blueY == 0)) ? 1 : (!(isEvenPosY) && (blueY != 0)) ? 0 : blueY);

            greenBottomX = ((!(isEvenPosX) && (greenBottomX == 0)) ? 1 : (!(isEvenPosX) && (greenBottomX != 0)) ? 0 : greenBottomX);
            greenBottomY = ((!(isEvenPosY) && (greenBottomY == 0)) ? 1 : (!(isEvenPosY) && (greenBottomY != 0)) ? 0 : greenBottomY);
        }

        public override int Width
        {
            // Integer halving drops a trailing odd column, so every site of every reported cell
            // exists in the source.
            get { return base.Width / 2; }
        }

        public override int Height
        {
            get { return base.Height / 2; }
        }

        public override int this[int i, int j]
        {
            get
            {
                int row, column;

                switch (filter)
                {
                    case BayerPixelSelector.GreenTop:
                        // Example: GRBG with no offset, reading Red at (3, 5) takes source row 6,
                        // column 11.
                        row = (i * 2) + greenTopY;
                        column = (j * 2) + greenTopX;
                        break;
                    case BayerPixelSelector.Red:
                        row = (i * 2) + redY;
                        column = (j * 2) + redX;
                        break;
                    case BayerPixelSelector.GreenBottom:
                        row = (i * 2) + greenBottomY;
                        column = (j * 2) + greenBottomX;
                        break;
                    case BayerPixelSelector.Blue:
                        row = (i * 2) + blueY;
                        column = (j * 2) + blueX;
                        break;
                    default:
                        throw new InvalidOperationException("Inavalid filter parametrization");
                }
                return image[row, column];
            }
            set
            {
                throw new InvalidOperationException("Write to pixel not supported");
            }
        }
    }
}
