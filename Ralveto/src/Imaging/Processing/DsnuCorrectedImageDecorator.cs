/*
 * Reads each pixel as the light image's value minus the dark image's value at the same position,
 * so results can be negative; the dark image must cover every coordinate of the light one.
 */
namespace Ralveto.Imaging.Processing
{
    public class DsnuCorrectedImageDecorator : GenericImageDecorator
    {
        GrayImage darkImage;
        public DsnuCorrectedImageDecorator(GrayImage midLightImg, GrayImage darkImage)
            : base(midLightImg)
        {
            this.darkImage = darkImage;
        }

        public override int this[int i, int j]
        {
            get { return (image[i, j] - darkImage[i, j]); }
        }
    }
}
