/*
 * Adds RemoveOutliers, which wraps the image in an OutlierRemoverDecorator built from it, a
 * MedianDecorator of it with the given kernel size, and the deviation.
 */
using Ralveto.Imaging.ColorProcessing;
using Ralveto.Imaging.Processing;

namespace Ralveto.Imaging.Statistics
{
    public static class ImageProcessing
    {
        public static GrayImage RemoveOutliers(this GrayImage image, int kernelWidth, int kernelHeight, float deviation)
        {
            return new OutlierRemoverDecorator(image, new MedianDecorator(image, kernelWidth, kernelHeight, 0), deviation);
        }
    }
}
