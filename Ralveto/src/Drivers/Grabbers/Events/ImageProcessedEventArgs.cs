/*
 * Event data that wraps one GrayImage. The capture helpers queue or collect that same image
 * object.
 */
using System;

using Ralveto.Imaging;
namespace Ralveto.Drivers.Grabbers.Events {
    public class ImageProcessedEventArgs : EventArgs {
        private GrayImage image;

        public ImageProcessedEventArgs(GrayImage image) {
            this.image = image;
        }

        public GrayImage Image {
            get { return image; }
        }
    }
}
