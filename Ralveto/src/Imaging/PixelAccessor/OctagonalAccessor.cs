using System;

namespace Ralveto.Imaging.PixelAccessor
{
    /// <summary>
    /// This PixelAccessor is used to iterate through octagonal images.
    /// It also has a square index accession for an easier way of iteraring with for for cycles
    /// </summary>
    public class OctagonalAccessor<T> : PixelMatrixAccessor<T> where T : struct
    {
        private int maxPixCut;

        public OctagonalAccessor(T[,] pixelMap, int maxPixCut) :
            base(pixelMap)
        {
            this.maxPixCut = maxPixCut;
        }

        public override T this[int i, int j]
        {
            get
            {
                if (TestForInvalidCoordinates(i, j))
                    throw new IndexOutOfRangeException("Invalid pixel coordinates");
                else
                    return pixelMap[i, j];
            }
            set
            {
                if (TestForInvalidCoordinates(i, j))
                    throw new IndexOutOfRangeException("Invalid pixel coordinates");
                else
                    pixelMap[i, j] = value;
            }
        }

        private bool TestForInvalidCoordinates(int i, int j)
        {
            // The four corner triangles of maxPixCut pixels are invalid, giving an octagon. Each
            // condition tests one corner's diagonal.
            return
            (i < this.maxPixCut && (j < this.maxPixCut && (j - this.maxPixCut + i) < 0)) //1 quadrant
            || (i < this.maxPixCut && (j >= this.width - this.maxPixCut && (j + this.maxPixCut - i) >= this.width))  //2 quadrant
             || (i >= this.height - this.maxPixCut && (j < this.maxPixCut && (j + this.height - i) <= this.maxPixCut)) //3 quadrant
            || (i >= this.height - this.maxPixCut && (j >= this.width - this.maxPixCut && !(j + i + this.maxPixCut < this.width + this.height - 1))); //4 quadrant
        }
    }
}
