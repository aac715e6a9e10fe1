/*
 * Contract for turning one gray image into a processed raw image.
 */
using Ralveto.Imaging;

namespace _4lsopalkellyviewer.Camera.ImageProcessing
{
    public interface ISpatialOperator
    {
        RawImage ProcessImage(GrayImage image);
    }
}
