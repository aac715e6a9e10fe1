namespace Ralveto.Drivers.Grabbers.Events {
    /// <summary>
    /// Image event that also carries processed image data, the board id and timing.
    /// </summary>
    public class ImageDataProcessedEventArgs : ImageReceivedEventArgs {
        private int boardId;
        private float framesTime;        // Time between frames, in miliseconds
        private float processingTime;    // Processing time since LECs, in miliseconds
        private ImageData imageData;

        /// <summary>
        /// Shared by every instance, so each frame's args read the timestamp of the frame before;
        /// the process's first frame reports its own timestamp.
        /// </summary>
        private static uint preTimeStamp;       // Last frame timestamp to calulate time between frames

        public int BoardId {
            get {
                return boardId;
            }
        }

        // Time between frames, in miliseconds
        public float FramesTime {
            get {
                return framesTime;
            }
        }
        // Processing time since LECs, in miliseconds
        public float ProcessingTime {
            get {
                return processingTime;
            }
        }

        public ImageData ImageData {
            get {
                return imageData;
            }
        }

        public ImageDataProcessedEventArgs(byte frameCtr, int width, int height, byte bitsPerPixel, uint timeStamp, float processingTime, ImageData imageData, int senId, int boardId) :
          base(frameCtr, width, height, bitsPerPixel, timeStamp, imageData.ProcessedDataRGBByte, senId) {
            this.processingTime = processingTime;
            this.imageData = imageData;
            this.boardId = boardId;
            // The uint difference is converted to float.
            this.framesTime = timeStamp - preTimeStamp;
            preTimeStamp = timeStamp;
        }
    }
}
