/*
 * Event payload carrying one captured grayscale image.
 */
using Ralveto.Imaging;
using System;

namespace SensorTestFramework.TestSystem
{
    public class ImageCapturedEventArgs : EventArgs
    {
        public GrayImage Image { get; set; }
    }
}
