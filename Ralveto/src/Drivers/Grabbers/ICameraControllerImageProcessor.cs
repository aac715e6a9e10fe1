using System;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;

namespace Ralveto.Drivers.Grabbers
{
    /// <summary>
    ///   Interface of the camera/framegrabber.
    ///   Data processed is a grayscale image type.
    /// </summary>
    public interface ICameraControllerImageProcessor : ICameraDataProvider
    {
        #region events

        /// <summary>
        ///   Notifies when an image was processed!
        /// </summary>
        event EventHandler<ImageProcessedEventArgs> ImageProcessed;

        #endregion events

        #region attributes

        /// <summary>
        ///   User defined function to apply to the captured image.
        /// </summary>
        Func<GrayImage, GrayImage> ApplyImageProcessing { get; set; }

        /// <summary>
        ///   Width of the captured image.
        /// </summary>
        int Width { get; }

        /// <summary>
        ///   Height of the captured image.
        /// </summary>
        int Height { get; }

        #endregion attributes
    }
}
