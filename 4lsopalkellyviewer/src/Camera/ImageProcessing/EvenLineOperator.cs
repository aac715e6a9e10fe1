/*
 * Wraps each input image in an EvenLineDecorator and returns that decorator as the result, keeping
 * the input in lastImage.
 */
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;

namespace _4lsopalkellyviewer.Camera.ImageProcessing
{
    class EvenLineOperator : ISpatialOperator
    {
        GrayImage lastImage = new PGMImage(10, 10, 16);
        public RawImage ProcessImage(GrayImage newImage)
        {
            EvenLineDecorator evenFilterLine = new EvenLineDecorator(newImage);
            lastImage = newImage;
            return evenFilterLine;
        }
    }
}
