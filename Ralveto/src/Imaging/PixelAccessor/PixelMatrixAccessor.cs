namespace Ralveto.Imaging.PixelAccessor
{
    /// <summary>
    /// Base of the accessors that index a two-dimensional pixel map as [row, column].
    /// </summary>
    public abstract class PixelMatrixAccessor<T> : IPixelAccessor<T> where T : struct
    {
        protected T[,] pixelMap;
        protected int width;
        protected int height;

        protected PixelMatrixAccessor(T[,] pixelMap)
        {
            this.pixelMap = pixelMap;
            this.height = pixelMap.GetLength(0);
            this.width = pixelMap.GetLength(1);
        }

        public abstract T this[int i, int j] { get; set; }
    }
}
