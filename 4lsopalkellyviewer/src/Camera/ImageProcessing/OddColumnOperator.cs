/*
 * Wraps each input image in an OddColumnDecorator and returns that decorator as the result,
 * keeping the input in lastImage.
 */
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;

namespace _4lsopalkellyviewer.Camera.ImageProcessing
{
    class OddColumnOperator : ISpatialOperator
    {
        GrayImage lastImage = new PGMImage(10, 10, 16);
        public RawImage ProcessImage(GrayImage newImage)
        {
            OddColumnDecorator oddFilterColumn = new OddColumnDecorator(newImage);
            lastImage = newImage;
            return oddFilterColumn;
        }
    }
}
