/*
 * Describes one received frame: its counter, size, bit depth, timestamp, raw pixels and sensor id.
 * The capture helpers read Width, Height, BitsPerPixel and PixelData to build a PGMImage for each
 * frame. Every field is set only in the constructor.
 */
using System;

namespace Ralveto.Drivers.Grabbers.Events {
    public class ImageReceivedEventArgs : EventArgs {

        private byte frameCtr;
        private int width;
        private int height;
        private byte bitsPerPixel;
        private uint timeStamp;
        private byte[] image;
        private int sensorID;

        /// <summary>
        /// The sensor id defaults to 0 when it is omitted. The pixel array is stored by reference,
        /// not copied.
        /// </summary>
        public ImageReceivedEventArgs(byte frameCtr, int width, int height, byte bitsPerPixel, uint timeStamp, byte[] image, int sensorID = 0) {
            this.frameCtr = frameCtr;
            this.width = width;
            this.height = height;
            this.bitsPerPixel = bitsPerPixel;
            this.timeStamp = timeStamp;
            this.image = image;
            this.sensorID = sensorID;
        }

        /// <summary>
        /// Returns the byte frame counter exactly as passed in, so its value lies between 0 and
        /// 255.
        /// </summary>
        public byte FrameCount {
            get {
                return frameCtr;
            }
        }

        public int Width {
            get {
                return width;
            }
        }

        public int Height {
            get {
                return height;
            }
        }

        public byte BitsPerPixel {
            get {
                return bitsPerPixel;
            }
        }

        public uint TimeStamp {
            get {
                return timeStamp;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so every handler of the same event sees the same bytes
        /// and any change one of them makes.
        /// </summary>
        public byte[] PixelData {
            get {
                return image;
            }
        }

        public int SensorID {
            get {
                return sensorID;
            }
        }
    }
}
