/*
 * Extends the camera data provider with events for processed image data and for exceptions, plus
 * the image height and width.
 */
using System;
using Ralveto.Drivers.Grabbers.Events;

namespace Ralveto.Drivers.Grabbers
{
    public interface IDataProcessed : ICameraDataProvider, IDisposable
    {
        event EventHandler<ImageDataProcessedEventArgs> ImageProcessed;
        event EventHandler<ExceptionEventArgs> Exception;
        int Height { get; }
        int Width { get; }
    }
}
