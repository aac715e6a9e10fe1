/*
 * Reads and writes pixels of value type T by two integer indices.
 */
namespace Ralveto.Imaging.PixelAccessor {
    public interface IPixelAccessor<T> where T : struct {
        T this[int i, int j] { get; set; }
    }
}
