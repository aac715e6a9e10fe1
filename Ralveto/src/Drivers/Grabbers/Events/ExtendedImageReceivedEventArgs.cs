/*
 * Frame event data that adds an image number and extra-info bytes to the base frame fields. The
 * sensor id is passed to the base constructor in its final position.
 */
namespace Ralveto.Drivers.Grabbers.Events {
    public class ExtendedImageReceivedEventArgs : ImageReceivedEventArgs {
        public ExtendedImageReceivedEventArgs(byte frameCtr, int imageNumber, int sensorID, int width, int height, byte bitsPerPixel, uint timeStamp, byte[] image, byte[] extraInfo)
          : base(frameCtr, width, height, bitsPerPixel, timeStamp, image, sensorID) {
            this.ImageNumber = imageNumber;
            // The caller's array is kept by reference, so changes the caller makes later show
            // through ExtendedInfo.
            ExtendedInfo = extraInfo;
        }

        public int ImageNumber { get; private set; }

        public byte[] ExtendedInfo { get; private set; }
    }
}
