using System;
using System.Threading;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.Events;

namespace Ralveto.Components
{
    /// <summary>
    /// Camera on top of an <see cref="ICameraDataProvider"/> (the Controller), which runs the
    /// capture loop. Start and stop go to the controller; every frame it delivers is counted, its
    /// timestamp kept, and it is passed on with this camera as the sender.
    /// </summary>
    public abstract class CameraController : ICameraDataProvider, IDisposable
    {
        #region Fields

        private ICameraDataProvider controller;
        private long frameCount;

        /// <summary>
        /// Timestamps of the latest frame and of the one before, as the controller gives them;
        /// derived classes turn them into a frame rate.
        /// </summary>
        protected uint curTimestampt;
        protected uint prevTimestampt;

        #endregion

        #region Events

        public event EventHandler<ImageReceivedEventArgs> ImageTransaction;

        public event EventHandler<InterruptEventArgs> Interrupt;

        #endregion

        #region Properties

        /// <summary>
        /// The device driver that delivers the frames. Setting it moves the event subscriptions
        /// from the previous one, which is not disposed here.
        /// </summary>
        public ICameraDataProvider Controller
        {
            get { return controller; }
            set
            {
                if (controller != null)
                {
                    controller.ImageTransaction -= OnImageTransaction;
                    controller.Interrupt -= OnInterrupt;
                }
                controller = value;
                if (controller != null)
                {
                    controller.ImageTransaction += OnImageTransaction;
                    controller.Interrupt += OnInterrupt;
                }
            }
        }

        /// <summary>
        /// Width of the captured image.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height of the captured image.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Frames received since the last StartCapture.
        /// </summary>
        public long FrameCount => Interlocked.Read(ref frameCount);

        /// <summary>
        /// Frame rate given by the device's timestamps of the last two frames.
        /// </summary>
        public abstract float FPGAFrameRate { get; }

        public bool IsCapturing => controller?.IsCapturing == true;

        public bool IsConnected => controller?.IsConnected == true;

        #endregion

        #region Methods

        public void StartCapture()
        {
            Interlocked.Exchange(ref frameCount, 0);
            controller.StartCapture();
        }

        public void StopCapture()
        {
            controller?.StopCapture();
        }

        public int ReadRegister(IRegisterPayload payload)
        {
            return controller.ReadRegister(payload);
        }

        public void WriteRegister(IRegisterPayload payload)
        {
            controller.WriteRegister(payload);
        }

        /// <summary>
        /// Runs on the controller's capture thread for each frame.
        /// </summary>
        protected virtual void OnImageTransaction(object sender, ImageReceivedEventArgs e)
        {
            Interlocked.Increment(ref frameCount);
            prevTimestampt = curTimestampt;
            curTimestampt = e.TimeStamp;
            ImageTransaction?.Invoke(this, e);
        }

        private void OnInterrupt(object sender, InterruptEventArgs e)
        {
            Interrupt?.Invoke(this, e);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Detaches from the controller; the controller is disposed by its owner.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Controller = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
