namespace Ralveto.Drivers.Grabbers
{
    using System;

    using Ralveto.Drivers.Grabbers.Events;

    /// <summary>
    /// Top-most class for all camera implementations. A camera
    /// does something else on top of receiving transactions,
    /// sending and receiving register readings, i.e. it runs
    /// on the top of a <see cref="ICameraDataProvider"/>.
    ///
    /// Therefore all devices, from simulators to real ones,
    /// that user can use as a camera must inherit from <see cref="Camera"/>.
    /// </summary>
    public abstract class MultiChannelCameraWrapper<TChannel> : IMultiChannelCamera<TChannel>, ICameraDataProvider, IDisposable
    {
        /// <summary>
        /// Subclasses release resources here. disposing is false when the finalizer calls this, and
        /// other managed objects must not be touched then.
        /// </summary>
        protected abstract void Dispose(bool disposing);

        ~MultiChannelCameraWrapper()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Width of the requested image
        /// </summary>
        public virtual int Width { get; protected set; }

        /// <summary>
        /// Height of the requested image
        /// </summary>
        public virtual int Height { get; protected set; }

        /// <summary>
        /// Channel variable to control capture mode
        /// </summary>
        public abstract TChannel Channel { get; set; }

        #region Events

        public event EventHandler<ImageReceivedEventArgs> ImageTransaction;

        public event EventHandler<InterruptEventArgs> Interrupt;

        protected virtual void OnImageTransaction(object sender, ImageReceivedEventArgs e)
        {
            // Re-raises every frame with this wrapper as the sender and always as
            // ExtendedImageReceivedEventArgs. For a plain event, the image number becomes 0 and
            // the extended info becomes null.
            ImageTransaction?.Invoke(this, new ExtendedImageReceivedEventArgs(
                e.FrameCount,
                e is ExtendedImageReceivedEventArgs extended ? extended.ImageNumber : 0,
                e.SensorID,
                e.Width,
                e.Height,
                e.BitsPerPixel,
                e.TimeStamp,
                e.PixelData,
                (e as ExtendedImageReceivedEventArgs)?.ExtendedInfo));
        }

        #endregion

        /// <summary>
        ///  Tells us if the camera is capturing or not
        /// </summary>
        public abstract bool IsCapturing { get; }

        /// <summary>
        /// Tells if the camera is connected or not
        /// </summary>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Starts capture mode on the camera. It's necessary to maintain a cumulative counter to avoid stop capturing  from one request  of a thread  and
        /// another thread continue capture .
        /// </summary>
        public abstract void StartCapture();

        /// <summary>
        /// Stops capture mode on the camera
        /// </summary>
        public abstract void StopCapture();

        /// <summary>
        /// Reads a register from the camera
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public abstract int ReadRegister(IRegisterPayload payload);

        /// <summary>
        /// Writes a register on the camera
        /// </summary>
        /// <param name="payload"></param>
        public abstract void WriteRegister(IRegisterPayload payload);
    }
}
