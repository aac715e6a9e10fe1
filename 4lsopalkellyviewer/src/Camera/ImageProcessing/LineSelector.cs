using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using System;
using System.Linq;

namespace _4lsopalkellyviewer.Camera.ImageProcessing
{
    /// <summary>
    /// Extracts the numerical values of a select line from an interlaced Visual area.
    /// </summary>
    public class LineSelector : GenericImageDecorator
    {
        private string line;

        /// <summary>
        /// Selects one of the lines of an interlaced visual image.
        /// </summary>
        /// <param name="image">Source Image.</param>
        /// <param name="line">Visual description of the line.</param>
        public LineSelector(FourLSVisualDecorator image, string line)
            : base(image)
        {
            this.line = line;
            // Any label that is not exactly Line0Description, including an unknown one, selects
            // line 1.
            this.LineIndex = line == image.Line0Description ? 0 : 1;
        }

        public override int Width
        {
            get
            {
                return image.Width;
            }
        }

        public override int Height
        {
            get
            {
                // Integer division: with an odd source height the last source row is never
                // reached.
                return image.Height / 2;
            }
        }

        public int LineIndex { get; }

        public override int this[int i, int j] 
        { 
            get
            {
                // Output row i reads source row 2i+LineIndex. For example, with LineIndex 1, row 3
                // reads source row 7.
                return image[(i * 2) + LineIndex, j];
            }
            set                
            { 
                // The view is read-only, so pixel writes throw.
                throw new InvalidOperationException("Not supported");
            } 
        }
    }
}
