using System;
using Ralveto.Drivers.Grabbers.Events;

namespace Ralveto.Drivers.Grabbers
{
    /// <summary>
    ///   Interface defining the minimum set of methods a camera must implement
    ///   in order to be used and controlled by the ImageProcessing framework.
    /// </summary>
    public interface ICameraDataProvider : IDisposable
    {
        #region events

        /// <summary>
        ///   The event all that use this interface must subscribe
        ///   in order to know when image was received.
        /// </summary>
        event EventHandler<ImageReceivedEventArgs> ImageTransaction;

        /// <summary>
        ///   The event all that use this interface must subscribe
        ///   in order to know when the camera has generated ant interrupt.
        /// </summary>
        event EventHandler<InterruptEventArgs> Interrupt;

        #endregion events

        #region members

        /// <summary>
        ///   Indicates if the camera is capturing
        /// </summary>
        bool IsCapturing { get; }

        /// <summary>
        ///   Indicates if the camera is already connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        ///   Starts the capture mode.
        /// </summary>
        void StartCapture();

        /// <summary>
        ///   Stops the capture mode.
        /// </summary>
        void StopCapture();

        /// <summary>
        ///   Writes a camera register.
        /// </summary>
        /// <param name = "payload">
        ///   Payload containing the information about the data.
        /// </param>
        void WriteRegister(IRegisterPayload payload);

        /// <summary>
        ///   Reads a camera register.
        /// </summary>
        /// <param name = "payload">
        ///   Payload containing the information about the data.
        /// </param>
        int ReadRegister(IRegisterPayload payload);

        #endregion members
    }
}
